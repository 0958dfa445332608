using System.Diagnostics;
using System.Linq;

namespace GenericClass
{
    /// <summary>
    /// Bitacora de la aplicacion, escribe por medio de System.Diagnostics.Trace.
    /// Recibe un texto solo, o un formato seguido de sus argumentos.
    /// </summary>
    public static class LoggerManager
    {
        public static void LogInfo(params object[] parametros)
        {
            Trace.TraceInformation(ArmaMensaje(parametros));
        }

        public static void LogError(params object[] parametros)
        {
            Trace.TraceError(ArmaMensaje(parametros));
        }

        private static string ArmaMensaje(object[] parametros)
        {
            if (parametros.Length > 1)
            {
                return string.Format(parametros[0].ToString(), parametros.Skip(1).ToArray());
            }
            return string.Concat(parametros);
        }
    }
}
