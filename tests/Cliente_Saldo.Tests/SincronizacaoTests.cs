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
        public SincronizacaoTests()
        {
            BancoTeste.CarregarConfiguracoes();
        }

        private static void Sincronizar(string clientes, Action durante = null)
        {
            BancoTeste.Executar("DELETE FROM cliente; INSERT INTO cliente VALUES " + clientes);
            var tarefa = Task.Run(() => new BalanceSynchronizer().SyncAllAsync());
            durante?.Invoke();
            if (!tarefa.Wait(60000))
            {
                // Erros repetem o mesmo cliente sem fim; só a parada encerra a execução.
                AppPaths.SetStopRequested(true);
                Assert.Fail("A sincronização não terminou em 60 s");
            }

            AppPaths.SetStopRequested(false);
        }

        private static void Aguardar(Func<bool> condicao)
        {
            for (var i = 0; i < 600 && !condicao(); i++)
            {
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void SyncAllAsync_GravaASituacaoDoProvedor()
        {
            Sincronizar("(1, 'Ativo', '11144477735', 1, false), (2, 'Inativo', '11222333000181', 1, true), " +
                        "(3, 'Sem documento', ' ', 1, true), (4, 'Desconhecido', '99999999999', 1, false)");

            Assert.Equal("true,false,true,false", BancoTeste.Situacoes());
        }

        [Fact]
        public void PedidoDeParada_EncerraAntesDoProximoCliente()
        {
            Sincronizar("(1, 'Primeiro', '11144477735', 1, false), (2, 'Segundo', '52998224725', 1, false)", () =>
            {
                Aguardar(() => BancoTeste.Situacoes() == "true,false");
                AppPaths.SetStopRequested(true);
            });

            Assert.Equal("true,false", BancoTeste.Situacoes());
        }

        [Fact]
        public void ClienteDaClasseSemConexao_NaoEAtualizado()
        {
            Sincronizar("(1, 'Sem conexão', '11144477735', -1, false), (2, 'Com conexão', '52998224725', 1, false)");

            Assert.Equal("false,true", BancoTeste.Situacoes());
        }

        [Fact]
        public void Servico_OnStartSincronizaEOnStopPedeParada()
        {
            BancoTeste.Executar("DELETE FROM cliente; INSERT INTO cliente VALUES (1, 'Ativo', '11144477735', 1, false), (2, 'Inativo', '11222333000181', 1, true)");
            var servico = new IntegracaoService();
            var naoPublico = BindingFlags.NonPublic | BindingFlags.Instance;
            var sincronizador = (BalanceSynchronizer)typeof(IntegracaoService).GetField("synchronizer", naoPublico).GetValue(servico);

            typeof(IntegracaoService).GetMethod("OnStart", naoPublico).Invoke(servico, new object[] { new string[0] });
            // A thread dorme três horas entre sincronizações; em segundo plano, não segura o teste.
            ((Thread)typeof(IntegracaoService).GetField("workerThread", naoPublico).GetValue(servico)).IsBackground = true;
            Aguardar(() => BancoTeste.Situacoes() == "true,false" && !sincronizador.isRunning);
            typeof(IntegracaoService).GetMethod("OnStop", naoPublico).Invoke(servico, null);

            Assert.Equal("true,false", BancoTeste.Situacoes());
            Assert.True(AppPaths.IsStopRequested());
            Assert.True((bool)typeof(IntegracaoService).GetField("stopping", naoPublico).GetValue(servico));
            AppPaths.SetStopRequested(false);
        }
    }
}
