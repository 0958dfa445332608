// Reemplazo local de la API compare de Face++: no detecta rostros; toma cada imagen valida como un rostro que la
// ocupa toda y calcula confidence (0 a 100) de la diferencia de brillo de las dos imagenes reducidas a 16x16.
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;

namespace ServiciosExternos
{
    public static class FacePlusPlus
    {
        private const int Lado = 16;

        public static string Compara(string formulario)
        {
            var campos = formulario.Split('&').Select(z => z.Split(new[] { '=' }, 2))
                .ToDictionary(z => z[0], z => z.Length > 1 ? WebUtility.UrlDecode(z[1]) : "");
            string requestId = Guid.NewGuid().ToString();
            var faltante = new[] { "api_key", "api_secret", "image_base64_1", "image_base64_2" }
                .FirstOrDefault(z => !campos.ContainsKey(z) || string.IsNullOrWhiteSpace(campos[z]));
            if (faltante != null)
            {
                return JsonConvert.SerializeObject(new { request_id = requestId, error_message = "MISSING_ARGUMENTS: " + faltante });
            }
            var brillo1 = Brillo(campos["image_base64_1"]);
            var brillo2 = Brillo(campos["image_base64_2"]);
            double confidence = brillo1 == null || brillo2 == null ? 0
                : 100 - brillo1.Zip(brillo2, (a, b) => Math.Abs(a - b)).Average() * 100 / 255;
            return JsonConvert.SerializeObject(new
            {
                request_id = requestId,
                confidence = Math.Round(confidence, 3),
                faces1 = Rostros(brillo1),
                faces2 = Rostros(brillo2)
            });
        }

        private static object[] Rostros(double[] brillo)
        {
            return brillo == null ? new object[0] : new object[] { new { face_token = Guid.NewGuid().ToString("N") } };
        }

        /// <summary>
        /// Brillo de cada pixel de la imagen reducida a 16x16, o null si no es una imagen.
        /// </summary>
        private static double[] Brillo(string base64)
        {
            try
            {
                using (var imagen = Image.FromStream(new MemoryStream(Convert.FromBase64String(base64))))
                using (var reducida = new Bitmap(imagen, Lado, Lado))
                {
                    return Enumerable.Range(0, Lado * Lado).Select(i => reducida.GetPixel(i % Lado, i / Lado))
                        .Select(c => 0.299 * c.R + 0.587 * c.G + 0.114 * c.B).ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
