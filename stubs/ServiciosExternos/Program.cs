// Reemplazo local de los servidores externos (Face++, FIMPE verificaDatos y CECOBAN): un solo programa que
// atiende en las URLs del appSettings del archivo de configuracion del host que recibe como argumento.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace ServiciosExternos
{
    public class Program
    {
        private static readonly Dictionary<string, Func<string, string>> Servicios = new Dictionary<string, Func<string, string>>
        {
            { "APiUrl_FacePlusPlus", FacePlusPlus.Compara },
            { "UrlFIMPE", Fimpe.VerificaDatos },
            { "URL_CECOBAN_ValidarCURP", Cecoban.ValidarCURP },
            { "URL_CECOBAN_ValidarCPV_TSA", Cecoban.ValidarCPV_TSA }
        };

        public static void Main(string[] args)
        {
            var rutas = XDocument.Load(args[0]).Descendants("appSettings").Elements("add")
                .Where(z => Servicios.ContainsKey((string)z.Attribute("key")))
                .ToDictionary(z => new Uri((string)z.Attribute("value")), z => Servicios[(string)z.Attribute("key")]);
            var listener = new HttpListener();
            foreach (var prefijo in rutas.Keys.Select(z => z.GetLeftPart(UriPartial.Authority) + "/").Distinct())
            {
                listener.Prefixes.Add(prefijo);
            }
            listener.Start();
            Console.WriteLine("Escuchando en " + string.Join(", ", listener.Prefixes));
            while (true)
            {
                var contexto = listener.GetContext();
                var ruta = rutas.Where(z => z.Key.AbsolutePath == contexto.Request.Url.AbsolutePath).Select(z => z.Value).FirstOrDefault();
                string peticion;
                using (var lector = new StreamReader(contexto.Request.InputStream, Encoding.UTF8))
                {
                    peticion = lector.ReadToEnd();
                }
                string respuesta = ruta == null ? "" : ruta(peticion);
                contexto.Response.StatusCode = ruta == null ? 404 : 200;
                contexto.Response.ContentType = respuesta.StartsWith("<") ? "text/xml; charset=utf-8" : "application/json";
                byte[] bytes = Encoding.UTF8.GetBytes(respuesta);
                contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
                contexto.Response.Close();
            }
        }
    }
}
