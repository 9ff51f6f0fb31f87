/*
 * Runs BalanceSynchronizer and IntegracaoService end to end. Each test loads the settings, fills
 * the cliente table, runs a synchronization, and compares situacao_provedor per client in code
 * order. Sincronizar starts SyncAllAsync on a pool task so that a test can act while the run is in
 * progress, and Aguardar polls the database until an expected state appears. Private members of
 * IntegracaoService are reached by reflection to start, watch and stop its worker thread. The stop
 * flag in AppPaths is shared static state, and CarregarConfiguracoes in the constructor clears it
 * before every test.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CustomerBalanceSync;
using PathConfig;
using Xunit;

namespace Cliente_Saldo.Tests
{
    /// <summary>
    /// Sincronização contra o PostgreSQL e o stand-in do provedor (stubs/ProviderApi, porta 5080),
    /// cujo clientes.txt tem 11144477735 e 52998224725 ACTIVE e 11222333000181 INACTIVE.
    /// </summary>
    public class SincronizacaoTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the settings and the provider URL are
        /// reloaded before every test.
        /// </summary>
        public SincronizacaoTests()
        {
            BancoTeste.CarregarConfiguracoes();
        }

        private static readonly BindingFlags naoPublico = BindingFlags.NonPublic | BindingFlags.Instance;

        private static void Sincronizar(string clientes, Action durante = null, BalanceSynchronizer sincronizador = null)
        {
            BancoTeste.Executar("DELETE FROM cliente; INSERT INTO cliente VALUES " + clientes);
            // When sincronizador is given, the same instance can be reused across runs; otherwise
            // a new one is built each time.
            var tarefa = Task.Run(() => (sincronizador ?? new BalanceSynchronizer()).SyncAllAsync());
            durante?.Invoke();
            if (!tarefa.Wait(60000))
            {
                // A parada encerra uma execução que não terminou.
                AppPaths.SetStopRequested(true);
                Assert.Fail("A sincronização não terminou em 60 s");
            }

            // Cleared after a normal finish, so a stop set by durante does not affect later runs.
            AppPaths.SetStopRequested(false);
        }

        private static void Aguardar(Func<bool> condicao)
        {
            // Polls at most 600 times, 50 ms apart (about 30 s), and then returns without failing.
            // The caller's assertions catch a state that was never reached.
            for (var i = 0; i < 600 && !condicao(); i++)
            {
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void SyncAllAsync_GravaASituacaoDoProvedor()
        {
            // Expected by document: 11144477735 is ACTIVE and becomes true, and 11222333000181 is
            // INACTIVE and becomes false. The blank document keeps its stored true and the unknown
            // document keeps its stored false, giving "true,false,true,false".
            Sincronizar("(1, 'Ativo', '11144477735', 1, false), (2, 'Inativo', '11222333000181', 1, true), " +
                        "(3, 'Sem documento', ' ', 1, true), (4, 'Desconhecido', '99999999999', 1, false)");

            Assert.Equal("true,false,true,false", BancoTeste.Situacoes());
        }

        [Fact]
        public void PedidoDeParada_EncerraAntesDoProximoCliente()
        {
            Sincronizar("(1, 'Primeiro', '11144477735', 1, false), (2, 'Segundo', '52998224725', 1, false)", () =>
            {
                // The stop is requested once client 1 reads true while client 2 is still false.
                // The final "true,false" therefore shows client 2 was never updated.
                Aguardar(() => BancoTeste.Situacoes() == "true,false");
                AppPaths.SetStopRequested(true);
            });

            Assert.Equal("true,false", BancoTeste.Situacoes());
        }

        [Fact]
        public void ClienteDaClasseSemConexao_NaoEAtualizado()
        {
            // Clients of class -1 keep their stored value whatever the provider says: client 1
            // stays false despite ACTIVE, and client 3 stays true despite INACTIVE. Only client 2
            // changes.
            Sincronizar("(1, 'Sem conexão', '11144477735', -1, false), (2, 'Com conexão', '52998224725', 1, false), " +
                        "(3, 'Sem conexão inativo', '11222333000181', -1, true)");

            Assert.Equal("false,true,true", BancoTeste.Situacoes());
        }

        [Fact]
        public void ProvedorRespondendoErro_NaoRepeteOClienteSemFim()
        {
            // A base path the provider does not serve makes every request return an error body.
            // The run must still finish within 60 s and leave the client false.
            Properties.Settings.Default["UrlProvedor"] = "http://127.0.0.1:5080/outro/";

            Sincronizar("(1, 'Ativo', '11144477735', 1, false)");

            Assert.Equal("false", BancoTeste.Situacoes());
        }

        [Fact]
        public void BancoIndisponivel_NaoImpedeAsProximasSincronizacoes()
        {
            var sincronizador = new BalanceSynchronizer();
            AppPaths.SetDatabaseName("aet_inexistente");
            ConexaoNqgSql.CriarConexao();
            // The first run fails on the missing database. Reusing the same instance afterwards
            // shows the failure leaves it able to run again.
            Assert.ThrowsAny<Exception>(() => sincronizador.SyncAllAsync().Wait());

            BancoTeste.CarregarConfiguracoes();
            Sincronizar("(1, 'Ativo', '11144477735', 1, false)", null, sincronizador);

            Assert.Equal("true", BancoTeste.Situacoes());
        }

        private static Thread IniciarServico(IntegracaoService servico)
        {
            // The worker is fetched and made a background thread before OnStart is invoked.
            var worker = (Thread)typeof(IntegracaoService).GetField("workerThread", naoPublico).GetValue(servico);
            // Em segundo plano, uma thread que não termine não segura o processo de teste.
            worker.IsBackground = true;
            // OnStart is invoked on a pool task, so an OnStart that blocks fails the test after 10
            // s instead of hanging it.
            var inicio = Task.Run(() => typeof(IntegracaoService).GetMethod("OnStart", naoPublico).Invoke(servico, new object[] { new string[0] }));
            Assert.True(inicio.Wait(10000), "OnStart não retornou");
            return worker;
        }

        [Fact]
        public void Servico_OnStartSincronizaEOnStopEncerraAThread()
        {
            BancoTeste.Executar("DELETE FROM cliente; INSERT INTO cliente VALUES (1, 'Ativo', '11144477735', 1, false), (2, 'Inativo', '11222333000181', 1, true)");
            var servico = new IntegracaoService();
            // synchronizer is read so the test can watch isRunning and call OnStop only after a
            // full pass has finished.
            var sincronizador = (BalanceSynchronizer)typeof(IntegracaoService).GetField("synchronizer", naoPublico).GetValue(servico);

            var worker = IniciarServico(servico);
            Aguardar(() => BancoTeste.Situacoes() == "true,false" && !sincronizador.isRunning);
            typeof(IntegracaoService).GetMethod("OnStop", naoPublico).Invoke(servico, null);

            Assert.Equal("true,false", BancoTeste.Situacoes());
            // Join checks that OnStop makes the worker end, not just that the data was written.
            Assert.True(worker.Join(10000), "A thread de integração não terminou após OnStop");
        }

        [Fact]
        public void ServicoSemBanco_OnStartRetornaEOnStopEncerraAThread()
        {
            // The database name is set before the service is built, so OnStart and the worker both
            // see a database that does not exist.
            AppPaths.SetDatabaseName("aet_inexistente");
            var servico = new IntegracaoService();

            var worker = IniciarServico(servico);
            // WaitSleepJoin shows the worker has reached a sleep or wait before OnStop is sent.
            Aguardar(() => (worker.ThreadState & ThreadState.WaitSleepJoin) != 0);
            typeof(IntegracaoService).GetMethod("OnStop", naoPublico).Invoke(servico, null);

            Assert.True(worker.Join(10000), "A thread de integração não terminou após OnStop");
        }
    }
}
