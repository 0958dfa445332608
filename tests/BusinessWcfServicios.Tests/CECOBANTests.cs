/*
 * Tests of CECOBAN.ValidarCURP and ValidarCPV_TSA against the local CECOBAN stub. Success shows
 * the call got an answer, while ReturnedObject is the server's JSON text, whose valido and motivo
 * fields are checked. The last test removes the URL key and expects the exception message.
 */
using BusinessWcfServicios.Servicios;
using GenericClass;
using Newtonsoft.Json.Linq;
using System;
using Xunit;

namespace Pruebas
{
    public class CECOBANTests
    {
        [Fact]
        public void ValidarCURPDevuelveLaRespuestaDelServidor()
        {
            var valida = CECOBAN.ValidarCURP(new ValidarCURP_Request { curp = "DARM850203MDFNZR05" });
            var corta = CECOBAN.ValidarCURP(new ValidarCURP_Request { curp = "DARM850203" });

            Assert.True(valida.Success, valida.Mensaje);
            Assert.True((bool)JObject.Parse((string)valida.ReturnedObject)["valido"]);
            // Ten characters, so the stub gives the length reason before it tries the pattern.
            Assert.Equal("La CURP debe tener 18 caracteres", (string)JObject.Parse((string)corta.ReturnedObject)["motivo"]);
        }

        [Fact]
        public void ValidarCPV_TSADevuelveLaRespuestaDelServidor()
        {
            var r = CECOBAN.ValidarCPV_TSA(new ValidarCPV_TSA_Request
            {
                ocr = "4455667788990", cic = "1122", nombre = "MARIA", apellidoPaterno = "RUIZ", apellidoMaterno = "SOTO",
                anioRegistro = "2008", anioEmision = "2018", numeroEmision = "02", claveElector = "RZSTMR85020309M200", curp = "RUSM850203MDFZTR05"
            });

            Assert.True(r.Success, r.Mensaje);
            // Only cic is malformed, with four digits where nine are required, so motivo names
            // just that field.
            Assert.Equal("Campo invalido: cic", (string)JObject.Parse((string)r.ReturnedObject)["motivo"]);
        }

        [Fact]
        public void SinLaClaveDeLaUrlFallaConSuMensaje()
        {
            Configuracion.SinClave("URL_CECOBAN_ValidarCURP", () =>
            {
                // SinClave removes the key only while this lambda runs and puts it back
                // afterwards.
                var error = Assert.Throws<Exception>(() => CECOBAN.ValidarCURP(new ValidarCURP_Request { curp = "DARM850203MDFNZR05" }));
                Assert.Equal("No existe la clave: [URL_CECOBAN_ValidarCURP] en el archivo de configuración", error.Message);
            });
        }
    }
}
