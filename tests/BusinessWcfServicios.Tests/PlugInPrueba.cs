using GenericClass;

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
    }
}
