/*
 * Tests for Rostros face comparison, image Base64 conversion and JSON parameter reading. Requests
 * are serialized CompareFacesResult objects, and CompareFaces and CompararRostros both take them.
 * CompareFaces returns the outcome in a CompareFacesResult inside ReturnedObject. CompararRostros
 * reports it in Mensaje and Success. Sample images are small uniform gray PNGs, so equal
 * brightness means identical faces.
 */
using BusinessWcfServicios.Servicios;
using GenericClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syvirix.WsConsultas;
using System;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Pruebas
{
    public class RostrosTests
    {
        /// <summary>
        /// Valid Base64 that does not decode to an image, used to make face detection fail on the
        /// second image.
        /// </summary>
        private static readonly string NoEsImagen = Convert.ToBase64String(Encoding.UTF8.GetBytes("no es una imagen"));

        /// <summary>
        /// Builds an 8x8 PNG filled with one gray level. brillo must be between 0 and 255, or
        /// Color.FromArgb throws.
        /// </summary>
        internal static string Gris(int brillo)
        {
            var imagen = new Bitmap(8, 8);
            using (var g = Graphics.FromImage(imagen))
            {
                g.Clear(Color.FromArgb(brillo, brillo, brillo));
            }
            return new Rostros().ImageToBase64(imagen, ImageFormat.Png);
        }

        private static string Peticion(string proveedor, string rostro1, string rostro2)
        {
            // NomImg2 is set because CompararRostros names the second image by this value in its
            // failure message.
            return JsonConvert.SerializeObject(new CompareFacesResult { Provedor = proveedor, Rostro1 = rostro1, Rostro2 = rostro2, NomImg2 = "foto2.png" });
        }

        private static CompareFacesResult Resultado(string respuesta)
        {
            // The response JSON puts the result in ReturnedObject, which deserializes as a JObject
            // and is then converted to CompareFacesResult.
            return ((JObject)JsonConvert.DeserializeObject<AjaxResponse>(respuesta).ReturnedObject).ToObject<CompareFacesResult>();
        }

        [Fact]
        public void CompareFacesDaElScoreDeDosImagenes()
        {
            var iguales = Resultado(Rostros.CompareFaces(Peticion("FacePlusPlus", Gris(100), Gris(100))));
            // Brightness 100 against 200 must give a partial match: strictly between 1 and 99,
            // never 0 or 100.
            var distintas = Resultado(Rostros.CompareFaces(Peticion("FacePlusPlus", Gris(100), Gris(200))));

            Assert.Equal("100", iguales.Score);
            Assert.InRange(double.Parse(distintas.Score), 1, 99);
        }

        [Fact]
        public void CompareFacesSinRostroSinProveedorOSinImagen()
        {
            var sinRostro = Resultado(Rostros.CompareFaces(Peticion("FacePlusPlus", Gris(100), NoEsImagen)));
            var otroProveedor = Resultado(Rostros.CompareFaces(Peticion("OtroProveedor", Gris(100), Gris(100))));
            var sinImagen = JsonConvert.DeserializeObject<AjaxResponse>(Rostros.CompareFaces(Peticion("FacePlusPlus", null, Gris(100))));

            // The message starts with a comma and a space. CompareFaces names the failed image by
            // position ("imagen 2"), not by NomImg2.
            Assert.Equal(", No se encontro rostro en la imagen 2", sinRostro.DescripcionRespuesta);
            // An unknown provider is reported in RespuestaServicio, while CompararRostros reports
            // it in Mensaje with Success false.
            Assert.Equal("No existe el proveedor", otroProveedor.RespuestaServicio);
            Assert.Equal("Falta especificar Rostro1", sinImagen.Mensaje);
            // A null Rostro1 is rejected before any comparison, and no result object is built.
            Assert.False(sinImagen.Success);
        }

        [Fact]
        public async Task CompararRostrosDaElScoreOElMotivo()
        {
            var iguales = JsonConvert.DeserializeObject<AjaxResponse>(await Rostros.CompararRostros(Peticion("FacePlusPlus", Gris(50), Gris(50))));
            var sinRostro = JsonConvert.DeserializeObject<AjaxResponse>(await Rostros.CompararRostros(Peticion("FacePlusPlus", Gris(50), NoEsImagen)));
            var otroProveedor = JsonConvert.DeserializeObject<AjaxResponse>(await Rostros.CompararRostros(Peticion("OtroProveedor", Gris(50), Gris(50))));

            Assert.Equal("Score: 100", iguales.Mensaje);
            // Here the failed image is named by NomImg2, foto2.png, unlike the positional name in
            // CompareFaces.
            Assert.Equal(", No se encontro rostro en la imagen foto2.png", sinRostro.Mensaje);
            Assert.Equal("No se encontro el Proveedor para consultar", otroProveedor.Mensaje);
            Assert.True(iguales.Success);
            Assert.False(otroProveedor.Success);
        }

        [Fact]
        public async Task UnaUrlPropiaSinClavesNoRecibeLasDeLaConfiguracion()
        {
            // The request carries its own ApiUrl but no keys, and the configured keys must not be
            // filled in for it.
            var peticion = JsonConvert.SerializeObject(new CompareFacesResult { Provedor = "FacePlusPlus", Rostro1 = Gris(100), Rostro2 = Gris(100), ApiUrl = ConfigurationManager.AppSettings["APiUrl_FacePlusPlus"] });

            // Both entry points must pass on the MISSING_ARGUMENTS error from the provider
            // unchanged.
            Assert.Equal("MISSING_ARGUMENTS: api_key", Resultado(Rostros.CompareFaces(peticion)).DescripcionRespuesta);
            Assert.Equal("MISSING_ARGUMENTS: api_key", JsonConvert.DeserializeObject<AjaxResponse>(await Rostros.CompararRostros(peticion)).Mensaje);
        }

        [Fact]
        public void ImagenABase64YDeRegreso()
        {
            var original = new Bitmap(4, 3);
            original.SetPixel(2, 1, Color.FromArgb(255, 10, 200, 30));

            // PNG is lossless, so the round trip must keep the 4x3 size and the exact color of the
            // one set pixel.
            var copia = Rostros.Base64ToImage(new Rostros().ImageToBase64(original, ImageFormat.Png));

            Assert.Equal(new Size(4, 3), copia.Size);
            Assert.Equal(Color.FromArgb(255, 10, 200, 30), copia.GetPixel(2, 1));
        }

        [Fact]
        public void ObtieneParametroJsonLeeCatParametros()
        {
            var conexion = ConfigurationManager.ConnectionStrings["Proyecto1"];

            // The parameter is looked up by the key "DATOS_FIMPE_ValidaINE" through a
            // BussinesConsultas built from the "Proyecto1" connection string, and its JSON is read
            // as DATOSFIMPEValidaINE.
            var parametro = Rostros.ObtieneParametroJson<DATOSFIMPEValidaINE>(new BussinesConsultas(conexion.ProviderName, conexion.ConnectionString), "DATOS_FIMPE_ValidaINE");

            Assert.Equal("1.0", parametro.versionJSON);
        }
    }
}
