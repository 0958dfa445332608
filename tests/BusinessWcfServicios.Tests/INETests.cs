/*
 * End-to-end tests of INE.ConsultaINE, VerifyIneByFinger and Similitud, which all take and return
 * JSON text. Credencial builds one well-formed credential for project 1 with a chosen provider,
 * and Consulta serializes it, calls the service and reads back the AjaxResponse. The SYVIRIX and
 * FIMPE cases also read the BitacoraServicio row found by the returned Referencia. FimpeSinUrl
 * runs with a configuration key removed.
 */
using BusinessWcfServicios.Servicios;
using GenericClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text;
using Xunit;

namespace Pruebas
{
    public class INETests
    {
        private static IneResult Credencial(string proveedor)
        {
            // Every field matches the stub patterns, including ClaveElector and Curp. The
            // apostrophe in D'ANGELO checks that quoting survives the round trip.
            return new IneResult
            {
                ProyectoID = 1, Provedor = proveedor, Ocr = "4455667788990", Cic = "112233445", Nombre = "MARIA",
                ApellidoPaterno = "D'ANGELO", ApellidoMaterno = "RUIZ", AnioRegistro = "2008", AnioEmision = "2018",
                NumeroEmision = "02", ClaveElector = "DNRZMR85020309M200", Curp = "DARM850203MDFNZR05", Consentimiento = true
            };
        }

        private static AjaxResponse Consulta(IneResult ine)
        {
            return JsonConvert.DeserializeObject<AjaxResponse>(INE.ConsultaINE(JsonConvert.SerializeObject(ine)));
        }

        [Fact]
        public void FaltaUnCampoRequerido()
        {
            var ine = Credencial("INE");
            // The expected message names the property as it is written in IneResult.
            ine.Ocr = null;

            var r = Consulta(ine);

            Assert.False(r.Success);
            Assert.Equal("Falta especificar Ocr", r.Mensaje);
        }

        [Theory]
        [InlineData("INE")]
        [InlineData("CECOBAN")]
        public void ProveedoresQueRespondenComoEstaCodificado(string proveedor)
        {
            var r = Consulta(Credencial(proveedor));
            // ReturnedObject is typed object, so Json.NET gives a JObject that must be converted.
            var ine = ((JObject)r.ReturnedObject).ToObject<IneResult>();

            Assert.True(r.Success);
            Assert.True(ine.IneValido);
            Assert.Equal("Transaccion Exitosa", ine.DescripcionRespuesta);
        }

        [Fact]
        public void SyvirixBuscaEnDigifeYRegistraLaBitacora()
        {
            var c = Credencial("SYVIRIX");
            // Inserts the credential into Digife by position, ten values in the table's column
            // order, so the SYVIRIX lookup finds a row.
            BaseDatos.Ejecuta("INSERT INTO Digife VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                c.Ocr, c.Cic, c.Nombre, c.ApellidoPaterno, c.ApellidoMaterno, c.AnioRegistro, c.AnioEmision, c.NumeroEmision, c.ClaveElector, c.Curp);
            var otra = Credencial("SYVIRIX");
            // Only the CURP differs, so no Digife row matches this credential.
            otra.Curp = "XXXX850203MDFNZR05";

            var existe = ((JObject)Consulta(c).ReturnedObject).ToObject<IneResult>();
            var noExiste = ((JObject)Consulta(otra).ReturnedObject).ToObject<IneResult>();

            Assert.True(existe.IneValido);
            Assert.False(noExiste.IneValido);
            Assert.Equal("No hubo coincidencia", noExiste.DescripcionRespuesta);
            // Expects IdProveedor 4, Respuesta false, the description, and 1 because IdExpediente
            // IS NULL holds for a query made without an expediente.
            Assert.Equal("4|false|No hubo coincidencia|1", BaseDatos.Ejecuta(
                "SELECT CONCAT_WS('|', IdProveedor, Respuesta, Descripcion, IdExpediente IS NULL) FROM BitacoraServicio WHERE Referencia = @p0", noExiste.Referencia));
        }

        /// <summary>
        /// Adds the location fields that the FIMPE case supplies, on top of the base credential.
        /// </summary>
        private static IneResult Fimpe(bool consentimiento)
        {
            var ine = Credencial("FIMPE");
            ine.Consentimiento = consentimiento;
            ine.Latitud = "19.4326077";
            ine.Longitud = "-99.133208";
            ine.CodigoPostal = "06000";
            ine.Ciudad = "Ciudad de Mexico";
            ine.Estado = "CDMX";
            return ine;
        }

        [Fact]
        public void FimpeVerificaDatosYRegistraLaBitacora()
        {
            var valida = ((JObject)Consulta(Fimpe(true)).ReturnedObject).ToObject<IneResult>();
            // With consent false, the FIMPE stub answers code "02", so IneValido is expected to be
            // false.
            var sinConsentimiento = ((JObject)Consulta(Fimpe(false)).ReturnedObject).ToObject<IneResult>();

            Assert.True(valida.IneValido);
            Assert.False(sinConsentimiento.IneValido);
            // IdProveedor 1 for FIMPE, and the stub's descripcionRespuesta is expected in
            // Descripcion.
            Assert.Equal("1|true|Datos verificados", BaseDatos.Ejecuta(
                "SELECT CONCAT_WS('|', IdProveedor, Respuesta, Descripcion) FROM BitacoraServicio WHERE Referencia = @p0", valida.Referencia));
        }

        [Fact]
        public void FimpeSinUrl()
        {
            // With UrlFIMPE removed, the service is expected to answer with a message, not an
            // exception.
            Configuracion.SinClave("UrlFIMPE", () => Assert.Equal("Falta la Url del Proveedor FIMPE", Consulta(Fimpe(true)).Mensaje));
        }

        [Fact]
        public void ProveedorDesconocido()
        {
            Assert.Equal("No se encontro el Proveedor para consultar al INE", Consulta(Credencial("OTRO")).Mensaje);
        }

        [Fact]
        public void VerifyIneByFingerDevuelveLaCredencial()
        {
            var r = JsonConvert.DeserializeObject<AjaxResponse>(INE.VerifyIneByFinger(JsonConvert.SerializeObject(Credencial("INE"))));

            Assert.True(r.Success);
            Assert.Equal("D'ANGELO", ((JObject)r.ReturnedObject).ToObject<IneResult>().ApellidoPaterno);
        }

        [Theory]
        [InlineData("\"80\"", "true", "0")]
        [InlineData("\"80\"", "false", "110")]
        [InlineData("null", "true", "301")]
        public void SimilitudSegunHuellasYNombres(string similitud, string nombre, string codigo)
        {
            // The similitud text is pasted raw into the JSON, so "\"80\"" becomes a JSON string
            // and "null" a JSON null.
            var json = "{\"respuestaINE\":{\"minutiaeResponse\":{\"similitud2\":" + similitud + ",\"similitud7\":\"75\"},"
                + "\"dataResponse\":{\"respuestaComparacion\":{\"nombre\":" + nombre + ",\"apellidoPaterno\":true,\"apellidoMaterno\":true}}}}";

            var r = JsonConvert.DeserializeObject<FIMPEResponse>(INE.Similitud(new MemoryStream(Encoding.UTF8.GetBytes(json))));

            // Expected codes: 80 with all names matching gives "0", a mismatched nombre gives
            // "110", and a null similitud2 gives "301".
            Assert.Equal(codigo, r.codigoRespuesta);
        }
    }
}
