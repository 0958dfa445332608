/*
 * Data shapes of the FIMPE verificaDatos exchange and of the INE fingerprint comparison answer.
 * FIMPERequest carries versionJSON and datosMAFI, together with a DatosCliente and a
 * DatosInstitucion. The local FIMPE stub reads that request back from arg0 and answers with a
 * FIMPEResponse serialized to JSON. DatosCliente also serves as the base of the CECOBAN credential
 * request.
 */
namespace GenericClass
{
    /// <summary>
    /// Peticion al servicio verificaDatos del FIMPE.
    /// </summary>
    public class FIMPERequest
    {
        public string versionJSON { get; set; }
        public object datosMAFI { get; set; }
        public DatosCliente datosCliente { get; set; }
        public DatosInstitucion datosInstitucion { get; set; }
    }

    /// <summary>
    /// Property names must match the keys of the stub's FormaCredencial table, which looks each one
    /// up by name with GetProperty; a renamed property yields a null PropertyInfo there.
    /// </summary>
    public class DatosCliente
    {
        public string ocr { get; set; }
        public string cic { get; set; }
        public string nombre { get; set; }
        public string apellidoPaterno { get; set; }
        public string apellidoMaterno { get; set; }
        public string anioRegistro { get; set; }
        public string anioEmision { get; set; }
        public string numeroEmision { get; set; }
        public string claveElector { get; set; }
        public string curp { get; set; }
        /// <summary>
        /// This is a string, not a bool: the FIMPE stub takes only the exact text "true" as
        /// consent.
        /// </summary>
        public string consentimiento { get; set; }
    }

    public class DatosInstitucion
    {
        public string idInstitucion { get; set; }
        public string idEstacion { get; set; }
        public string fechaHora { get; set; }
        public string referencia { get; set; }
        public string latitud { get; set; }
        public string longitud { get; set; }
        public string codigoPostal { get; set; }
        public string ciudad { get; set; }
        public string estado { get; set; }
    }

    public class FIMPEResponse
    {
        public string codigoRespuesta { get; set; }
        public string descripcionRespuesta { get; set; }
        /// <summary>
        /// Also text: the stub sends "true" with code "00" and "false" with "01" or "02".
        /// </summary>
        public string respuestaServicio { get; set; }
    }

    /// <summary>
    /// Valor del parametro DATOS_FIMPE_ValidaINE (CFG.CatParametros); datosMAFI se envia tal como se lee.
    /// </summary>
    public class DATOSFIMPEValidaINE
    {
        public string versionJSON { get; set; }
        public object datosMAFI { get; set; }
    }

    /// <summary>
    /// Respuesta del INE que recibe Similitud (se lee con DataContractJsonSerializer).
    /// </summary>
    public class INERequest
    {
        public RespuestaINE respuestaINE { get; set; }
    }

    public class RespuestaINE
    {
        public MinutiaeResponse minutiaeResponse { get; set; }
        public DataResponse dataResponse { get; set; }
    }

    public class MinutiaeResponse
    {
        /// <summary>
        /// The tests send "80" or null here; for null they expect codigoRespuesta "301" from
        /// Similitud.
        /// </summary>
        public string similitud2 { get; set; }
        public string similitud7 { get; set; }
    }

    public class DataResponse
    {
        public RespuestaComparacion respuestaComparacion { get; set; }
    }

    public class RespuestaComparacion
    {
        public bool nombre { get; set; }
        public bool apellidoPaterno { get; set; }
        public bool apellidoMaterno { get; set; }
    }
}
