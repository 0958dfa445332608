// Reemplazo local de CECOBAN: ValidarCURP y ValidarCPV_TSA revisan la forma de los datos recibidos y responden
// en JSON si son validos y por que no.
using GenericClass;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ServiciosExternos
{
    public static class Cecoban
    {
        private const string Curp = @"^[A-Z][AEIOUX][A-Z]{2}\d{2}(0[1-9]|1[0-2])(0[1-9]|[12]\d|3[01])[HM]"
            + @"(AS|BC|BS|CC|CL|CM|CS|CH|DF|DG|GT|GR|HG|JC|MC|MN|MS|NT|NL|OC|PL|QT|QR|SP|SL|SR|TC|TS|TL|VZ|YN|ZS|NE)"
            + @"[B-DF-HJ-NP-TV-Z]{3}[A-Z\d]\d$";

        private static readonly Dictionary<string, string> FormaCredencial = new Dictionary<string, string>
        {
            { "ocr", @"^\d{13}$" },
            { "cic", @"^\d{9}$" },
            { "nombre", @"\S" },
            { "apellidoPaterno", @"\S" },
            { "apellidoMaterno", @"\S" },
            { "anioRegistro", @"^\d{4}$" },
            { "anioEmision", @"^\d{4}$" },
            { "numeroEmision", @"^\d{2}$" },
            { "claveElector", @"^[A-Z]{6}\d{8}[HM]\d{3}$" },
            { "curp", Curp }
        };

        public static string ValidarCURP(string peticion)
        {
            string curp = JsonConvert.DeserializeObject<ValidarCURP_Request>(peticion)?.curp ?? "";
            string motivo = curp.Length != 18 ? "La CURP debe tener 18 caracteres"
                : Regex.IsMatch(curp, Curp) ? null : "La CURP no tiene la forma oficial";
            return JsonConvert.SerializeObject(new { valido = motivo == null, motivo });
        }

        public static string ValidarCPV_TSA(string peticion)
        {
            string motivo = ErroresCredencial(JsonConvert.DeserializeObject<ValidarCPV_TSA_Request>(peticion) ?? new ValidarCPV_TSA_Request());
            return JsonConvert.SerializeObject(new { valido = motivo.Length == 0, motivo = motivo.Length == 0 ? null : motivo });
        }

        /// <summary>
        /// Los campos de la credencial que faltan o no tienen su forma, separados por coma; vacio si todos estan bien.
        /// </summary>
        public static string ErroresCredencial(DatosCliente cliente)
        {
            return string.Join(", ", FormaCredencial
                .Where(z => !Regex.IsMatch(typeof(DatosCliente).GetProperty(z.Key).GetValue(cliente) as string ?? "", z.Value))
                .Select(z => "Campo invalido: " + z.Key));
        }
    }
}
