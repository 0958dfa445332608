using System;
using System.Configuration;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

// SinClave cambia la configuracion que comparten todas las pruebas: corren una a la vez.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    // net48 no trae este atributo; el compilador lo reconoce por su nombre.
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace Pruebas
{
    /// <summary>
    /// La configuracion de Mono vista desde las pruebas.
    /// </summary>
    internal static class Configuracion
    {
        private static readonly FieldInfo Sistema = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Al crear el primer proxy SOAP, System.Web de Mono pone su propio sistema de configuracion, que en el dominio de
        /// las pruebas (sin ensamblado de entrada) solo lee machine.config. Se provoca ese cambio antes de las pruebas y se
        /// devuelve el sistema que lee el .config de las pruebas; System.Web no lo vuelve a cambiar.
        /// </summary>
        [ModuleInitializer]
        internal static void Inicia()
        {
            var original = Sistema.GetValue(null);
            new INEVerificationService().Dispose();
            Sistema.SetValue(null, original);
        }

        /// <summary>
        /// Ejecuta la accion sin la clave de appSettings y la devuelve despues. Cada lectura de AppSettings se arma de la
        /// configuracion que Mono guarda en memoria; de ahi se quita la clave.
        /// </summary>
        internal static void SinClave(string clave, Action accion)
        {
            var sistema = Sistema.GetValue(null);
            var ajustes = ((System.Configuration.Configuration)sistema.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sistema)).AppSettings.Settings;
            string valor = ajustes[clave].Value;
            ajustes.Remove(clave);
            try
            {
                accion();
            }
            finally
            {
                ajustes.Add(clave, valor);
            }
        }
    }
}
