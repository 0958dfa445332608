/*
 * Runs a stored procedure through the ADO.NET provider named by the invariant name tipoDb. Each
 * argument becomes a parameter @p0, @p1 and so on, whose value LeeArgumento reads the way EXEC
 * reads its literals. The call text is CALL proc(@p0, @p1) for MySqlConnector and EXEC proc @p0,
 * @p1 otherwise. ExecuteDataSet fills a DataSet from that command, while ExecuteNonQuery returns
 * the count of affected rows.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace Syvirix.WsConsultas
{
    /// <summary>
    /// Acceso a datos: ejecuta procedimientos almacenados con el proveedor de DbProviderFactories.
    /// Los argumentos llegan como en un EXEC de T-SQL ('texto', [texto], palabras, NULL y numeros);
    /// se leen como los lee EXEC y se envian como parametros del comando.
    /// </summary>
    public class BussinesConsultas
    {
        private readonly string _tipoDb;
        private readonly string _cadenaConexion;
        private readonly DbProviderFactory _factory;

        public BussinesConsultas(string tipoDb, string cadenaConexion)
        {
            _tipoDb = tipoDb;
            _cadenaConexion = cadenaConexion;
            // An invariant name with no registered provider throws here, at construction.
            _factory = DbProviderFactories.GetFactory(tipoDb);
        }

        public DataSet ExecuteDataSet(string procedimiento, params object[] p)
        {
            return Ejecuta(procedimiento, p, comando =>
            {
                var ds = new DataSet();
                using (var adaptador = _factory.CreateDataAdapter())
                {
                    adaptador.SelectCommand = comando;
                    adaptador.Fill(ds);
                }
                return ds;
            });
        }

        public int ExecuteNonQuery(string procedimiento, params object[] p)
        {
            return Ejecuta(procedimiento, p, comando => comando.ExecuteNonQuery());
        }

        private T Ejecuta<T>(string procedimiento, object[] p, Func<DbCommand, T> accion)
        {
            using (var conexion = _factory.CreateConnection())
            using (var comando = conexion.CreateCommand())
            {
                conexion.ConnectionString = _cadenaConexion;
                // Parameters are numbered by position. Procedure parameters are bound in order, so
                // the order of the arguments in p must match the procedure's signature.
                for (int i = 0; i < p.Length; i++)
                {
                    var parametro = comando.CreateParameter();
                    parametro.ParameterName = "@p" + i;
                    parametro.Value = LeeArgumento(p[i]);
                    comando.Parameters.Add(parametro);
                }
                string nombres = string.Join(", ", comando.Parameters.Cast<DbParameter>().Select(z => z.ParameterName));
                // For example, Sepomex_sel with one argument gives "EXEC Sepomex_sel @p0", or
                // "CALL Sepomex_sel(@p0)" under MySqlConnector.
                comando.CommandText = _tipoDb == "MySqlConnector"
                    ? string.Format("CALL {0}({1})", procedimiento, nombres)
                    : string.Format("EXEC {0} {1}", procedimiento, nombres);
                // The connection opens only after the command is built, and it is disposed when
                // accion returns, so accion must finish reading inside the callback.
                conexion.Open();
                return accion(comando);
            }
        }

        private static object LeeArgumento(object argumento)
        {
            // Non-string arguments such as ints pass through unchanged, and null becomes DBNull.
            var texto = (argumento as string)?.Trim();
            if (texto == null)
            {
                return argumento ?? DBNull.Value;
            }
            // "'D''ANGELO'" gives D'ANGELO. Length > 1 keeps a lone quote character from being
            // stripped to nothing.
            if (texto.Length > 1 && texto[0] == '\'' && texto[texto.Length - 1] == '\'')
            {
                return texto.Substring(1, texto.Length - 2).Replace("''", "'");
            }
            if (texto.Length > 1 && texto[0] == '[' && texto[texto.Length - 1] == ']')
            {
                return texto.Substring(1, texto.Length - 2).Replace("]]", "]");
            }
            if (texto.Equals("NULL", StringComparison.OrdinalIgnoreCase))
            {
                return DBNull.Value;
            }
            decimal numero;
            // Unquoted digits become decimals, so an unquoted 06000 would arrive as 6000.
            // Consultas.Texto quotes text to keep it as a string. Exponents and thousands
            // separators are not accepted here.
            if (decimal.TryParse(texto, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out numero))
            {
                return numero;
            }
            // Unquoted text with inner whitespace cannot be one EXEC argument, so it throws; a
            // single bare word is returned as text.
            if (texto.Any(char.IsWhiteSpace))
            {
                throw new ArgumentException("Sintaxis incorrecta: EXEC no lee como un argumento la palabra sin comillas " + texto);
            }
            return texto;
        }
    }
}
