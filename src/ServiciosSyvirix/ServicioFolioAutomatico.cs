using GenericClass;
using Syvirix.WsConsultas;
using System.Data;

namespace ServiciosSyvirix
{
    public class ServicioFolioAutomatico
    {
        /// <summary>
        /// Asigna el siguiente folio del grupo y lo registra con el expediente, el usuario y el proveedor.
        /// </summary>
        public AjaxResponse FolioAutomatico(int proyectoId, int expId, int grupoId, string user, string proveedor)
        {
            LoggerManager.LogInfo("Folio automatico del grupo {0}", grupoId);
            Utils.ConexionBd(proyectoId);
            using (DataSet ds = new BussinesConsultas(Utils.TipoDb, Utils.CadenaConexion).ExecuteDataSet("FolioAutomatico_ins", expId, grupoId, Consultas.Texto(user), Consultas.Texto(proveedor)))
            {
                return new AjaxResponse
                {
                    Mensaje = "Folio asignado",
                    Success = true,
                    ReturnedObject = ds.Tables[0].Rows[0]["Folio"]
                };
            }
        }
    }
}
