using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;

namespace GenericClass
{
    public static class Utils
    {
        public static string TipoDb { get; set; }
        public static string CadenaConexion { get; set; }

        /// <summary>
        /// Toma la cadena de conexion del proyecto (connectionStrings, nombre "Proyecto" + id).
        /// </summary>
        public static void ConexionBd(int proyectoId)
        {
            var conexion = ConfigurationManager.ConnectionStrings["Proyecto" + proyectoId];
            if (conexion == null)
            {
                throw new ConfigurationErrorsException("No existe la cadena de conexion del proyecto " + proyectoId);
            }
            TipoDb = conexion.ProviderName;
            CadenaConexion = conexion.ConnectionString;
        }

        /// <summary>
        /// Campos del tipo y de sus tipos base.
        /// </summary>
        public static IEnumerable<FieldInfo> GetAllFieldsNested(Type tipo)
        {
            for (var t = tipo; t != null; t = t.BaseType)
            {
                foreach (var campo in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    yield return campo;
                }
            }
        }

        /// <summary>
        /// Cadena aleatoria de la longitud indicada (hasta 32 caracteres).
        /// </summary>
        public static string RandomGuid(int length)
        {
            return Guid.NewGuid().ToString("N").Substring(0, length);
        }
    }
}
