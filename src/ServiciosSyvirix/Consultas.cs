using GenericClass;
using System.Data;

namespace ServiciosSyvirix
{
    internal static class Consultas
    {
        /// <summary>
        /// Texto entre comillas, como lo lee BussinesConsultas.
        /// </summary>
        internal static string Texto(string valor)
        {
            return valor == null ? "NULL" : "'" + valor.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Las filas encontradas, o Success false con el mensaje.
        /// </summary>
        internal static AjaxResponse Filas(DataSet ds, string sinFilas)
        {
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                LoggerManager.LogInfo(sinFilas);
                return new AjaxResponse { Mensaje = sinFilas };
            }
            return new AjaxResponse { Mensaje = "Consulta exitosa", Success = true, ReturnedObject = ds.Tables[0] };
        }
    }
}
