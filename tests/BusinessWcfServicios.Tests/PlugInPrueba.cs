/*
 * Plug-in class that ServicioDinamicoTests loads by path and method name. Each method returns an
 * AjaxResponse whose ReturnedObject covers one case: a formatted greeting, a null property, or a
 * list.
 */
using GenericClass;
using System.Collections.Generic;

namespace Pruebas
{
    /// <summary>
    /// Plug-in que carga ServicioDinamico en las pruebas.
    /// </summary>
    public class PlugInPrueba
    {
        public AjaxResponse Saluda(string usuario, int edad)
        {
            return new AjaxResponse { Success = true, Mensaje = "Saludo enviado", ReturnedObject = new { Saludo = "Hola " + usuario + ", " + edad } };
        }

        public AjaxResponse SinSaludo()
        {
            // A null Saludo checks that the service maps a missing value to an empty string.
            return new AjaxResponse { Success = true, ReturnedObject = new { Saludo = (string)null } };
        }

        public AjaxResponse Lista()
        {
            return new AjaxResponse { Success = true, ReturnedObject = new List<string> { "uno" } };
        }
    }
}
