/*
 * Checks the settings loader, the database version check, the reporting of connection failures,
 * and client loading against the test database. Most tests first call
 * BancoTeste.CarregarConfiguracoes, so each one starts from the sample file whatever earlier tests
 * left in the shared static state.
 */
using System;
using System.IO;
using Localization;
using PathConfig;
using Xunit;

namespace Cliente_Saldo.Tests
{
    public class ConfiguracaoEBancoTests
    {
        [Fact]
        public void ArquivoDeExemplo_DefineServidorEBanco()
        {
            BancoTeste.CarregarConfiguracoes();

            Assert.Equal("127.0.0.1", AppPaths.GetDatabaseServer());
            Assert.Equal("aet_teste", AppPaths.GetDatabaseName());
        }

        [Fact]
        public void ChaveVazia_DeixaServidorEBancoSemValor()
        {
            // Writes a file whose only line is the key with an empty value. The names are cleared
            // beforehand, so null afterwards cannot be a value left over from an earlier load.
            File.WriteAllText(AppPaths.configFilePath, StringTable.Get(0) + "=\n");
            AppPaths.SetDatabaseServer(null);
            AppPaths.SetDatabaseName(null);

            new Config.ConfigDecryptor().LoadSettingsFile();

            Assert.Null(AppPaths.GetDatabaseServer());
            Assert.Null(AppPaths.GetDatabaseName());
        }

        [Fact]
        public void ChaveQueNaoEBase64_Lanca()
        {
            File.WriteAllText(AppPaths.configFilePath, StringTable.Get(0) + "=isto não é base64\n");

            // Text outside the Base64 alphabet makes the loader throw FormatException rather than
            // skip the key.
            Assert.Throws<FormatException>(() => new Config.ConfigDecryptor().LoadSettingsFile());
        }

        /// <summary>
        /// Expected outcomes: 'AET 5.4' and 'AET 6.0' are accepted, and 'Outro sistema 1.0' is
        /// refused.
        /// </summary>
        [Theory]
        [InlineData("AET 5.4", true)]
        [InlineData("AET 6.0", true)]
        [InlineData("Outro sistema 1.0", false)]
        public void CheckDatabaseVersion_AceitaSoOsDoisMarcadores(string versao, bool aceito)
        {
            BancoTeste.CarregarConfiguracoes();
            try
            {
                BancoTeste.Executar("UPDATE versao_banco SET versao = @valor", versao);

                Assert.Equal(aceito, new Dados().CheckDatabaseVersion());
            }
            finally
            {
                // Restores the version the other tests rely on and closes the shared connection,
                // even when the assertion failed.
                BancoTeste.Executar("UPDATE versao_banco SET versao = 'AET 6.0'");
                ConexaoNqgSql.FecharConexao();
            }
        }

        [Fact]
        public void BancoInexistente_LancaErroDeConexao()
        {
            BancoTeste.CarregarConfiguracoes();
            AppPaths.SetDatabaseName("aet_inexistente");
            ConexaoNqgSql.CriarConexao();

            // Assert.Throws requires the exact type Exception, so a subclass such as
            // NpgsqlException would fail this test. The message must also begin with string table
            // text 490.
            var erro = Assert.Throws<Exception>(() => ConexaoNqgSql.Ativa_Testar_Conexao());

            Assert.StartsWith(StringTable.Get(490), erro.Message);
        }

        [Fact]
        public void LoadClients_DevolveOsClientesDaTabela()
        {
            BancoTeste.CarregarConfiguracoes();
            // Row 9 has a NULL document and a NULL class, which LoadClients must return as empty
            // strings. The integer code and class come back as text, for example 7 as "7".
            BancoTeste.Executar("DELETE FROM cliente; INSERT INTO cliente VALUES (7, 'Mercado Sol', '11144477735', 2, false), (9, 'Padaria Lua', NULL, NULL, true)");

            var clientes = new Dados().LoadClients();

            Assert.Equal(2, clientes.Count);
            Assert.Equal(new[] { "7", "Mercado Sol", "11144477735", "2" }, new[] { clientes[0].codigo, clientes[0].nome, clientes[0].cnpj_cpf, clientes[0].id_classe_cliente });
            Assert.Equal(new[] { "9", "Padaria Lua", "", "" }, new[] { clientes[1].codigo, clientes[1].nome, clientes[1].cnpj_cpf, clientes[1].id_classe_cliente });
        }
    }
}
