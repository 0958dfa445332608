using GenericClass;
using Syvirix.WsConsultas;
using System.Configuration;
using System.Data;

namespace ServiciosSyvirix
{
    public class ServicioSepomex
    {
        /// <summary>
        /// Busca el codigo postal en el catalogo de la cadena de conexion Sepomex.
        /// </summary>
        public AjaxResponse ValidaCodigoPostal(string codigoPostal)
        {
            var conexion = ConfigurationManager.ConnectionStrings["Sepomex"];
            using (DataSet ds = new BussinesConsultas(conexion.ProviderName, conexion.ConnectionString).ExecuteDataSet("Sepomex_sel", Consultas.Texto(codigoPostal)))
            {
                return Consultas.Filas(ds, "No existe el codigo postal " + codigoPostal);
            }
        }
    }
}
