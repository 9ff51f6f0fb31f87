/*
 * Helpers that share one PostgreSQL database with the code under test. CarregarConfiguracoes loads
 * the sample settings file into the program's static state. Executar and Situacoes change and read
 * the tables on their own short-lived connections, separate from the connection managed by
 * ConexaoNqgSql.
 */
using System.IO;
using Npgsql;

namespace Cliente_Saldo.Tests
{
    /// <summary>
    /// Banco de teste (aet_teste em 127.0.0.1, criado por .ci/run) e o arquivo de configurações de
    /// exemplo, posto onde o programa o procura.
    /// </summary>
    internal static class BancoTeste
    {
        internal const string UrlProvedor = "http://127.0.0.1:5080/api/v2/";

        private const string ConnectionString = "Host=127.0.0.1;Database=aet_teste;Username=nqgsynchro;Password=nqgsynchro";

        /// <summary>
        /// Resets global state in this order: copy the sample file over the program's config path,
        /// and clear the server and database names so that values from an earlier test cannot
        /// survive a load that sets nothing. Then reload the file, rebuild the connection, point
        /// the provider URL at the local service, and clear any stop request a previous test left
        /// set.
        /// </summary>
        internal static void CarregarConfiguracoes()
        {
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(BancoTeste).Assembly.Location), "NQgSynchro.cfg"), PathConfig.AppPaths.configFilePath, true);
            PathConfig.AppPaths.SetDatabaseServer(null);
            PathConfig.AppPaths.SetDatabaseName(null);
            new Config.ConfigDecryptor().LoadSettingsFile();
            ConexaoNqgSql.CriarConexao();
            Properties.Settings.Default["UrlProvedor"] = UrlProvedor;
            PathConfig.AppPaths.SetStopRequested(false);
        }

        internal static void Executar(string sql, string valor = null)
        {
            using (var conexao = new NpgsqlConnection(ConnectionString))
            {
                conexao.Open();
                using (var comando = new NpgsqlCommand(sql, conexao))
                {
                    // The parameter is added on every call, so sql may use @valor. A null valor is
                    // sent as DBNull.
                    comando.Parameters.AddWithValue("valor", (object)valor ?? System.DBNull.Value);
                    comando.ExecuteNonQuery();
                }
            }
        }

        /// <summary>situacao_provedor de cada cliente, em ordem de código: "true,false,...".</summary>
        internal static string Situacoes()
        {
            using (var conexao = new NpgsqlConnection(ConnectionString))
            {
                conexao.Open();
                using (var comando = new NpgsqlCommand("SELECT string_agg(situacao_provedor::text, ',' ORDER BY codigo) FROM cliente", conexao))
                {
                    // On an empty table string_agg gives NULL. ExecuteScalar then returns DBNull,
                    // whose ToString is an empty string.
                    return comando.ExecuteScalar().ToString();
                }
            }
        }
    }
}
