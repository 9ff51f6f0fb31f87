using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Threading;
using CustomerBalanceSync;
using ErrorFormatting;
using Localization;
using NLog;

namespace Cliente_Saldo
{
    /// <summary>
    /// Windows service whose worker thread connects, checks the database version, then synchronizes
    /// periodically.
    /// </summary>
    public class IntegracaoService : ServiceBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntegracaoService()
        {
            components = null;
            InitializeComponent();
            stopping = false;
            synchronizer = new BalanceSynchronizer();
            // The thread is created once. Starting it a second time throws, and that is caught and
            // logged in OnStart.
            workerThread = new Thread(executarIntegracaoDorrinex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStart(string[] args)
        {
            logger.Info(StringTable.Get(2988));
            try
            {
                PathConfig.AppPaths.SetStopRequested(false);
                if (workerThread != null)
                {
                    workerThread.Start();
                    // Polls every 100 ms while the worker has not started, logging on each poll.
                    // A worker that is already sleeping or has ended counts as started.
                    while ((workerThread.ThreadState & ThreadState.Unstarted) != 0)
                    {
                        logger.Info(string.Format(StringTable.Get(3026), ServiceName));
                        Thread.Sleep(100);
                    }

                    logger.Info(string.Format(StringTable.Get(3092), ServiceName));
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStop()
        {
            try
            {
                // Only sets flags. The worker reads stopping every second while it waits, so it ends
                // within about a second, or once the connection attempt in progress returns.
                PathConfig.AppPaths.SetStopRequested(true);
                logger.Info(string.Format(StringTable.Get(3166), ServiceName));
                stopping = true;
                logger.Info(string.Format(StringTable.Get(3232), ServiceName));
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void executarIntegracaoDorrinex()
        {
            var tentarNovamente = true;
            var conectado = true;
            var versaoAceita = false;
            var tentativa = 0;
            // Retries without limit until a stop request.
            while (tentarNovamente && !stopping)
            {
                tentativa++;
                try
                {
                    ConexaoNqgSql.CriarConexao();
                    ConexaoNqgSql.Ativa_Testar_Conexao();
                    tentarNovamente = false;
                    conectado = true;
                    logger.Info(StringTable.Get(3302));
                }
                catch
                {
                    // 120 × 1000 ms = 2 minutes between attempts, logged with the attempt number. A
                    // stop ends the wait.
                    for (var i = 0; i < 120 && !stopping; i++)
                    {
                        Thread.Sleep(1000);
                    }

                    logger.Error(StringTable.Get(3382) + tentativa);
                    tentarNovamente = true;
                    conectado = false;
                }
            }

            // The version check runs only after a successful connection. If it throws, versaoAceita
            // stays false.
            if (conectado)
            {
                try
                {
                    var dados = new Dados();
                    versaoAceita = dados.CheckDatabaseVersion();
                }
                catch (Exception ex)
                {
                    logger.Error(CommonExtensions.AppendExceptionDetails(ex, StringTable.Get(3460)));
                }
            }

            if (versaoAceita)
            {
                logger.Info(StringTable.Get(3530));
                // A stop requested during the connection or version check is kept.
                stopping = PathConfig.AppPaths.IsStopRequested();
            }
            else
            {
                logger.Info(StringTable.Get(3602));
                // A rejected or unchecked version sets stopping, so the sync loop never runs.
                stopping = true;
            }

            if (workerThread != null)
            {
                while (!stopping)
                {
                    logger.Info(StringTable.Get(3682));
                    // A new sync is not started while the previous one is still running.
                    // SyncAllAsync is not awaited, so the catch only sees exceptions thrown before
                    // it returns.
                    if (!synchronizer.isRunning)
                    {
                        try
                        {
                            synchronizer.SyncAllAsync();
                        }
                        catch (Exception ex)
                        {
                            logger.Error(CommonExtensions.AppendExceptionDetails(ex, StringTable.Get(3764)));
                        }
                    }

                    logger.Info(StringTable.Get(3830));
                    // 10,800 × 1000 ms = 3 hours between sync runs. A stop ends the wait.
                    for (var i = 0; i < 10800 && !stopping; i++)
                    {
                        Thread.Sleep(1000);
                    }
                }

                if (stopping)
                {
                    // The thread then ends, so it does not hold the process open.
                    logger.Info(StringTable.Get(3918));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            // The name goes through the constructor: under Mono the ServiceName setter throws.
            serviceController = new ServiceController(StringTable.Get(3968));
            ServiceName = StringTable.Get(4028);
        }

        private static Logger logger = LogManager.GetCurrentClassLogger();

        private Thread workerThread;

        private bool stopping;

        private BalanceSynchronizer synchronizer;

        private IContainer components;

        private ServiceController serviceController;
    }
}
