// Reemplazo local del servicio SOAP verificaDatos del FIMPE: lee el JSON de la peticion (arg0) y responde
// codigoRespuesta "00" cuando datosCliente trae los campos de la credencial bien formados y el consentimiento.
using GenericClass;
using Newtonsoft.Json;
using System.Linq;
using System.Xml.Linq;

namespace ServiciosExternos
{
    public static class Fimpe
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Servicio = "http://servicios.ine/";

        public static string VerificaDatos(string sobre)
        {
            string arg0 = XDocument.Parse(sobre).Descendants(Servicio + "verificaDatos").Elements("arg0").Select(z => z.Value).FirstOrDefault();
            var cliente = JsonConvert.DeserializeObject<FIMPERequest>(arg0 ?? "{}")?.datosCliente ?? new DatosCliente();
            // Unlike the real service, which checks the data against the registry, this stub
            // answers only from the shape of the fields and the consentimiento text.
            string errores = Cecoban.ErroresCredencial(cliente);
            FIMPEResponse respuesta;
            if (errores.Length > 0)
            {
                respuesta = new FIMPEResponse { codigoRespuesta = "01", descripcionRespuesta = errores, respuestaServicio = "false" };
            }
            else if (cliente.consentimiento != "true")
            {
                respuesta = new FIMPEResponse { codigoRespuesta = "02", descripcionRespuesta = "Sin consentimiento del cliente", respuestaServicio = "false" };
            }
            else
            {
                respuesta = new FIMPEResponse { codigoRespuesta = "00", descripcionRespuesta = "Datos verificados", respuestaServicio = "true" };
            }
            return new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(Soap + "Body", new XElement(Servicio + "verificaDatosResponse",
                    new XElement("return", JsonConvert.SerializeObject(respuesta)))))).ToString();
        }
    }
}
