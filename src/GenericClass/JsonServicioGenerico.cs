/*
 * Request and reply shape of the dynamic service. Each parameter in pin.method, pin.system and
 * pout has a name, paramname, order, datatype and value, the value held as text. response reports
 * both the outcome of the call and the service's own outcome.
 */
using System.Collections.Generic;

namespace GenericClass
{
    /// <summary>
    /// Peticion y respuesta del servicio dinamico (ServicioDinamico).
    /// </summary>
    public class JsonServicioGenerico
    {
        public string id { get; set; }
        public string initialmethod { get; set; }
        public string assemblypath { get; set; }
        public JsonResponseGenerico response { get; set; }
        public JsonPInGenerico pin { get; set; }
        public List<JsonParameterGenerico> pout { get; set; }
        public Dictionary<string, object> data { get; set; }
    }

    public class JsonResponseGenerico
    {
        public bool success { get; set; }
        public string error { get; set; }
        public string servicemessage { get; set; }
        public bool servicesuccess { get; set; }
    }

    public class JsonPInGenerico
    {
        /// <summary>
        /// Both lists start empty rather than null, so a pin built without them can still be
        /// iterated.
        /// </summary>
        public List<JsonParameterGenerico> method { get; set; } = new List<JsonParameterGenerico>();
        public List<JsonParameterGenerico> system { get; set; } = new List<JsonParameterGenerico>();
    }

    public class JsonParameterGenerico
    {
        public string name { get; set; }
        public string paramname { get; set; }
        public int order { get; set; }
        public string datatype { get; set; }
        public string value { get; set; }
    }
}
