/*
 * Tests for ServicioDinamico.InterpretaJsonDinamicoString, which takes a JSON descriptor of a
 * plug-in call and returns it with its response filled in. The call is given either as an
 * initialmethod of the form Namespace.Class.Method in an assemblypath, or as an id registered in
 * PlugInManager. Parameters come from pin and are ordered by their order field. Dispatch errors
 * show in response.success and response.error. The plug-in's own AjaxResponse shows in
 * servicesuccess and servicemessage, and its properties appear in data and in the requested pout
 * values.
 */
using BusinessWcfServicios;
using GenericClass;
using Newtonsoft.Json;
using System;
using System.IO;
using Xunit;

namespace Pruebas
{
    public class ServicioDinamicoTests
    {
        /// <summary>
        /// CodeBase is a file URI, and Uri.LocalPath turns it into the DLL path on disk. The
        /// plug-ins live in this same test assembly.
        /// </summary>
        private static readonly string Dll = new Uri(typeof(PlugInPrueba).Assembly.CodeBase).LocalPath;

        /// <summary>
        /// usuario (order 1) and edad (order 2) match the parameter order of PlugInPrueba.Saluda.
        /// edad is sent as the string "30" with datatype int, so the service has to convert it.
        /// </summary>
        private static JsonServicioGenerico Interpreta(string id, string initialmethod, string assemblypath = null, string usuario = "Ana")
        {
            var json = JsonConvert.SerializeObject(new
            {
                id,
                initialmethod,
                assemblypath = assemblypath ?? Dll,
                pin = new
                {
                    system = new[] { new { name = "usuario", order = 1, datatype = "string", value = usuario } },
                    method = new[] { new { name = "edad", order = 2, datatype = "int", value = "30" } }
                },
                pout = new[] { new { name = "Saludo", order = 1 } }
            });
            return JsonConvert.DeserializeObject<JsonServicioGenerico>(ServicioDinamico.InterpretaJsonDinamicoString(json, 1));
        }

        [Fact]
        public void EjecutaElMetodoIndicadoYMapeaLaRespuesta()
        {
            var r = Interpreta(null, "Pruebas.PlugInPrueba.Saluda");

            Assert.True(r.response.success, r.response.error);
            Assert.True(r.response.servicesuccess);
            Assert.Equal("Saludo enviado", r.response.servicemessage);
            Assert.Equal("Hola Ana, 30", r.pout[0].value);
            Assert.Equal("Hola Ana, 30", r.data["Saludo"]);
        }

        [Fact]
        public void ValorVacioPropiedadNulaYListaDelPlugIn()
        {
            // A null usuario still produces the call, and the greeting simply has nothing where
            // the name goes.
            var sinUsuario = Interpreta(null, "Pruebas.PlugInPrueba.Saluda", usuario: null);
            var sinSaludo = Interpreta(null, "Pruebas.PlugInPrueba.SinSaludo");
            var lista = Interpreta(null, "Pruebas.PlugInPrueba.Lista");

            Assert.Equal("Hola , 30", sinUsuario.pout[0].value);
            Assert.True(sinSaludo.response.success, sinSaludo.response.error);
            Assert.Equal("", sinSaludo.data["Saludo"]);
            Assert.True(lista.response.success, lista.response.error);
            // For a list result, data holds the list's own properties, so Count shows the one
            // element.
            Assert.Equal(1, Convert.ToInt32(lista.data["Count"]));
        }

        [Fact]
        public void MetodoQueNoTieneTresPartesEsUnError()
        {
            // Without a namespace the name has only two dot-separated parts, which is rejected
            // before any DLL is loaded.
            var r = Interpreta(null, "PlugInPrueba.Saluda");

            Assert.False(r.response.success);
            Assert.Equal("Servicio custom no especificado correctamente PlugInPrueba.Saluda", r.response.error);
        }

        [Fact]
        public void DllFueraDeLaCarpetaDelServicioEsUnError()
        {
            // Copying the DLL to the temp folder puts it outside the service folder, which the
            // service must refuse even though the file is valid.
            string copia = Path.Combine(Path.GetTempPath(), Path.GetFileName(Dll));
            File.Copy(Dll, copia, true);

            var r = Interpreta(null, "Pruebas.PlugInPrueba.Saluda", copia);

            Assert.False(r.response.success);
            Assert.Equal("La dll del servicio custom debe estar en la carpeta del servicio " + copia, r.response.error);
        }

        [Fact]
        public void EjecutaElPlugInRegistradoEnLaBase()
        {
            // Row 7 stores the folder, the file name, the class and the method separately, so the
            // id alone is enough to resolve the call.
            BaseDatos.Ejecuta("REPLACE INTO PlugInManager (IdPlugIn, AssemblyPath, AssemblyName, qualifiedName, InitialMethod) VALUES (@p0, @p1, @p2, @p3, @p4)",
                7, Path.GetDirectoryName(Dll), Path.GetFileName(Dll), "Pruebas.PlugInPrueba", "Saluda");

            var registrado = Interpreta("7", null);
            // No row is seeded for id 8, so that lookup has to fail with the unspecified-id error.
            var desconocido = Interpreta("8", null);

            Assert.True(registrado.response.success, registrado.response.error);
            Assert.Equal("Hola Ana, 30", registrado.pout[0].value);
            Assert.False(desconocido.response.success);
            Assert.Equal("Id de servicio no especificado", desconocido.response.error);
        }
    }
}
