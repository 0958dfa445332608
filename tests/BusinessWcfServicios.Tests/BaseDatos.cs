/*
 * Runs one SQL statement against the Proyecto1 MySQL database to set up or check test data. It
 * binds each value to @p0, @p1 and so on in order, and returns the first column of the first row,
 * which is null for an INSERT.
 */
using MySqlConnector;
using System.Configuration;

namespace Pruebas
{
    /// <summary>
    /// Filas propias de las pruebas en la base del proyecto 1.
    /// </summary>
    internal static class BaseDatos
    {
        internal static object Ejecuta(string sql, params object[] valores)
        {
            using (var conexion = new MySqlConnection(ConfigurationManager.ConnectionStrings["Proyecto1"].ConnectionString))
            using (var comando = new MySqlCommand(sql, conexion))
            {
                for (int i = 0; i < valores.Length; i++)
                {
                    comando.Parameters.AddWithValue("@p" + i, valores[i]);
                }
                conexion.Open();
                return comando.ExecuteScalar();
            }
        }
    }
}
