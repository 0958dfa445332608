/*
 * Tests for InterfaceDinamico against the test database: consecutive folios per group, postal-code
 * lookup, face comparison and the SaasSirh lookup. Some entry points get a typed object, an
 * anonymous object or a JSON string, and the tests expect the same result shape from each. Tests
 * that read rows seed them first through BaseDatos.Ejecuta, which binds its arguments to @p0, @p1
 * and so on in order.
 */
using BusinessWcfServicios;
using GenericClass;
using System;
using System.Data;
using Xunit;

namespace Pruebas
{
    public class InterfaceDinamicoTests
    {
        [Fact]
        public void FolioAutomaticoDaElSiguienteFolioDelGrupo()
        {
            // Both calls use group 501, and the second passes a JSON string, so the typed and
            // string entry points must share one folio sequence.
            var primero = InterfaceDinamico.FolioAutomatico(new FolioAutomaticoResult { ProyectoID = 1, ExpId = 10, GrupoId = 501, User = "ana", Proveedor = "INE" });
            var segundo = InterfaceDinamico.FolioAutomatico("{\"ProyectoID\":1,\"ExpId\":11,\"GrupoId\":501,\"User\":\"luis\",\"Proveedor\":\"INE\"}");

            Assert.True(primero.Success, primero.Mensaje);
            // Folios within a group are consecutive: if the first call returns 41, the second must
            // return 42.
            Assert.Equal(Convert.ToInt32(primero.ReturnedObject) + 1, Convert.ToInt32(segundo.ReturnedObject));
            // The folio row keeps the user who asked for it, so the second folio belongs to luis
            // and not to ana.
            Assert.Equal("luis", BaseDatos.Ejecuta("SELECT Usuario FROM FolioAutomatico WHERE GrupoId = 501 AND Folio = @p0", segundo.ReturnedObject));
        }

        [Fact]
        public void ObtenerCodigoPostalDaLasFilasOElMensaje()
        {
            // The five values fill every column of CodigoPostal in table order, so the statement
            // names no columns.
            BaseDatos.Ejecuta("INSERT INTO CodigoPostal VALUES (@p0, @p1, @p2, @p3, @p4)", "06700", "Roma Norte", "Cuauhtemoc", "Ciudad de Mexico", "Ciudad de Mexico");

            var encontrado = InterfaceDinamico.ObtenerCodigoPostal(new { CodigoPostal = "06700" });
            var desconocido = InterfaceDinamico.ObtenerCodigoPostal(new { CodigoPostal = "99999" });

            Assert.True(encontrado.Success, encontrado.Mensaje);
            Assert.Equal("Roma Norte", ((DataTable)encontrado.ReturnedObject).Rows[0]["Asentamiento"]);
            Assert.False(desconocido.Success);
            // On a miss, Success is false and the message ends with the code that was searched
            // for.
            Assert.Equal("No existe el codigo postal 99999", desconocido.Mensaje);
        }

        [Fact]
        public void CompareFacesPasaPorRostros()
        {
            // Two images from the same gray level count as identical, so the comparison has to
            // score 100.
            var r = InterfaceDinamico.CompareFaces(new CompareFacesResult { Provedor = "FacePlusPlus", Rostro1 = RostrosTests.Gris(90), Rostro2 = RostrosTests.Gris(90) });

            Assert.True(r.Success, r.Mensaje);
            // ReturnedObject comes back as a JObject, and Score is read as the string "100", not
            // as a number.
            Assert.Equal("100", (string)((Newtonsoft.Json.Linq.JObject)r.ReturnedObject)["Score"]);
        }

        [Fact]
        public void ObtieneSaasSirhDaElRegistro()
        {
            // REPLACE INTO overwrites any earlier row with the same key, so the seed holds up on
            // repeated runs.
            BaseDatos.Ejecuta("REPLACE INTO SaasSirh VALUES (@p0, @p1)", "S-01", "Nomina central");

            var r = InterfaceDinamico.ObtieneSaasSirh("{\"ProyectoID\":1,\"Sirh\":\"S-01\"}");

            Assert.True(r.Success, r.Mensaje);
            Assert.Equal("Nomina central", ((DataTable)r.ReturnedObject).Rows[0]["Nombre"]);
        }
    }
}
