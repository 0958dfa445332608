/*
 * Looks up a project's SaaS SIRH row by its key.
 */
using GenericClass;
using Syvirix.WsConsultas;
using System.Data;

namespace ServiciosSyvirix
{
    public class ServiciosOtros
    {
        /// <summary>
        /// Registro SaaS SIRH del proyecto con esa clave.
        /// </summary>
        public AjaxResponse ObtieneSaasSirh(int proyectoId, string sirh)
        {
            // Sets the shared Utils.TipoDb and CadenaConexion that the next line reads. A project
            // without a connection string throws ConfigurationErrorsException.
            Utils.ConexionBd(proyectoId);
            using (DataSet ds = new BussinesConsultas(Utils.TipoDb, Utils.CadenaConexion).ExecuteDataSet("SaasSirh_sel", Consultas.Texto(sirh)))
            {
                return Consultas.Filas(ds, "No existe el SIRH " + sirh);
            }
        }
    }
}
