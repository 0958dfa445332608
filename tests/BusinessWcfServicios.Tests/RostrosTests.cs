using BusinessWcfServicios.Servicios;
using GenericClass;
using Syvirix.WsConsultas;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using Xunit;

namespace Pruebas
{
    public class RostrosTests
    {
        [Fact]
        public void ImagenABase64YDeRegreso()
        {
            var original = new Bitmap(4, 3);
            original.SetPixel(2, 1, Color.FromArgb(255, 10, 200, 30));

            var copia = Rostros.Base64ToImage(new Rostros().ImageToBase64(original, ImageFormat.Png));

            Assert.Equal(new Size(4, 3), copia.Size);
            Assert.Equal(Color.FromArgb(255, 10, 200, 30), copia.GetPixel(2, 1));
        }

        [Fact]
        public void ObtieneParametroJsonLeeCatParametros()
        {
            var conexion = ConfigurationManager.ConnectionStrings["Proyecto1"];

            var parametro = Rostros.ObtieneParametroJson<DATOSFIMPEValidaINE>(new BussinesConsultas(conexion.ProviderName, conexion.ConnectionString), "DATOS_FIMPE_ValidaINE");

            Assert.Equal("1.0", parametro.versionJSON);
        }
    }
}
