/*
 * Parameter and result records of the internal services and of the INE query. IneResult carries
 * the credential into INE.ConsultaINE and, as the tests read it, comes back in ReturnedObject with
 * IneValido, Referencia and the answer fields set.
 */
namespace GenericClass
{
    /// <summary>
    /// Same fields as the parameters of ServicioFolioAutomatico.FolioAutomatico.
    /// </summary>
    public class FolioAutomaticoResult
    {
        public int ProyectoID { get; set; }
        public int ExpId { get; set; }
        public int GrupoId { get; set; }
        public string User { get; set; }
        public string Proveedor { get; set; }
    }

    public class SepomexResult
    {
        public string CodigoPostal { get; set; }
    }

    /// <summary>
    /// Same pair as the parameters of ServiciosOtros.ObtieneSaasSirh.
    /// </summary>
    public class SaasSirhResult
    {
        public int ProyectoID { get; set; }
        public string Sirh { get; set; }
    }

    public class CompareFacesResult
    {
        public string Provedor { get; set; }
        public string Rostro1 { get; set; }
        public string Rostro2 { get; set; }
        public string ApiKey { get; set; }
        public string ApiSecret { get; set; }
        public string ApiUrl { get; set; }
        public string NomImg1 { get; set; }
        public string NomImg2 { get; set; }
        public string RespuestaServicio { get; set; }
        public string DescripcionRespuesta { get; set; }
        public string Score { get; set; }
    }

    public class IneResult
    {
        public int ProyectoID { get; set; }
        /// <summary>
        /// Spelled Provedor. The tests choose INE, CECOBAN, SYVIRIX or FIMPE here, and expect "No
        /// se encontro el Proveedor para consultar al INE" for any other value, such as OTRO.
        /// </summary>
        public string Provedor { get; set; }
        public string Ocr { get; set; }
        public string Cic { get; set; }
        public string Nombre { get; set; }
        public string ApellidoPaterno { get; set; }
        public string ApellidoMaterno { get; set; }
        public string AnioRegistro { get; set; }
        public string AnioEmision { get; set; }
        public string NumeroEmision { get; set; }
        public string ClaveElector { get; set; }
        public string Curp { get; set; }
        /// <summary>
        /// A bool here, while DatosCliente.consentimiento is the string "true" or something else.
        /// </summary>
        public bool Consentimiento { get; set; }
        public string Latitud { get; set; }
        public string Longitud { get; set; }
        public string CodigoPostal { get; set; }
        public string Ciudad { get; set; }
        public string Estado { get; set; }
        public string Referencia { get; set; }
        /// <summary>
        /// The tests expect true for a well-formed credential and false when Syvirix finds no row
        /// or FIMPE gets no consent.
        /// </summary>
        public bool IneValido { get; set; }
        public string RespuestaServicio { get; set; }
        public string DescripcionRespuesta { get; set; }
    }

    public class FacePlusPlusResponse
    {
        public string request_id { get; set; }
        /// <summary>
        /// The local Face++ stub gives 0 to 100, rounded to three decimals, and 0 when an image
        /// cannot be read.
        /// </summary>
        public double confidence { get; set; }
        public string error_message { get; set; }
        public object[] faces1 { get; set; }
        public object[] faces2 { get; set; }
    }
}
