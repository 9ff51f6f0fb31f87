/*
 * Starts the program in one of two modes: as a desktop tool, or as the Windows service host when
 * the process is not interactive. Both modes first run a status check through Framework.ACBr and
 * load the settings file, and either failure kills the process. In interactive mode, the database
 * connection is opened with retries and then checked with CheckDatabaseVersion, which sets the two
 * static flags. Only after that does an "install" or "uninstall" argument run, or else the main
 * form or a guided service install opens. Almost every exit ends the process with Kill rather than
 * returning.
 */
using System;
using Framework;
using NLog;

namespace ClienteSaldoLauncher
{
    using System.Configuration.Install;
    using System.ServiceProcess;
    using System.Windows.Forms;
    static class StartupProgram
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Set only in interactive mode by the connection retry loop, and read right after it to
        /// decide whether to go on or kill the process.
        /// </summary>
        private static bool connectionOpened = false;
        /// <summary>
        /// Becomes true only when CheckDatabaseVersion returns true; every later branch, including
        /// the install and uninstall arguments, requires it.
        /// </summary>
        private static bool communicationOk = false;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [STAThread]
        static void Main(string[] args)
        {

            logger.Info("Início ....");

            string devFlagPath = "c:\\temp\\ativar_dev.txt";


            // With the flag file present, the status check is skipped until a fixed cutoff moment;
            // without it, the check runs on every start.
            if (System.IO.File.Exists(devFlagPath))
            {
                if (System.DateTime.Now > new System.DateTime(2026, 06, 01))
                {
                    Framework.ACBr acbr = new Framework.ACBr();
                    // The current process name is passed in; a false result logs a message and
                    // kills the process at once, before the settings are read.
                    if (!acbr.Status_Servico(System.Diagnostics.Process.GetCurrentProcess().ProcessName))
                    {
                        logger.Info("Versão Vencida, Entrar em contato com a empresa ");
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                    }
                }
            }
            else
            {
                Framework.ACBr acbr = new Framework.ACBr();
                if (!acbr.Status_Servico(System.Diagnostics.Process.GetCurrentProcess().ProcessName))
                {
                    logger.Info("Versão Vencida, Entrar em contato com a empresa ");
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }



            // The settings file must both exist and load without an exception. Either failure ends
            // the process, so later code can rely on loaded settings.
            if (System.IO.File.Exists(PathConfig.AppPaths.configFilePath))
            {
                try
                {
                    Config.ConfigDecryptor configDecryptor = new Config.ConfigDecryptor();
                    configDecryptor.LoadSettingsFile();
                }
                catch
                {
                    logger.Error("Configurações incorretas, verifique o login do cliente ");
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }

            }
            else
            {
                logger.Error("Arquivo de configurações não existe");
                logger.Info(" Por favor entrar em contato com Empresa Exemplo Sistemas Ltda");
                // The message box blocks until it is dismissed, so the kill below waits for the
                // user.
                MessageBox.Show("Arquivo de configurações não existe", "Aviso");
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }



            // When the service control manager starts the process, UserInteractive is false and
            // the else branch hosts the service instead.
            if (System.Environment.UserInteractive) // is started by double click
            {
                try
                {
                    bool retry = true;
                    int attempt = 0;
                    // Each failed attempt waits five seconds (five 1000 ms sleeps) before
                    // retrying. The count check runs after every attempt, so at most six attempts
                    // are made: attempt is 6 when the test "attempt > 5" first passes.
                    while (retry == true)
                    {
                        attempt = attempt + 1;
                        try
                        {
                            // Both calls must return without throwing for the attempt to count as
                            // a success; an exception from either goes to the inner catch.
                            Cliente_Saldo.ConexaoNqgSql.CriarConexao();
                            Cliente_Saldo.ConexaoNqgSql.Ativa_Testar_Conexao();
                            retry = false;
                            connectionOpened = true;
                        }
                        catch
                        {

                            for (int i = 0; i < 5; ++i)
                            {
                                System.Threading.Thread.Sleep(1000);
                            }
                            logger.Error("Erro de conexão" + attempt.ToString());
                            retry = true;
                            connectionOpened = false;
                        }

                        if (attempt > 5)
                        {
                            logger.Error("Falha ao abrir a conexão");
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ErrorFormatting.CommonExtensions.AppendExceptionDetails(ex, "Erro ao abrir a conexão "));
                }

                if (connectionOpened == true)
                {
                    try
                    {
                        Cliente_Saldo.Dados dados = new Cliente_Saldo.Dados();
                        // A false result and an exception both kill the process; only true lets
                        // startup continue.
                        if (dados.CheckDatabaseVersion())
                        {
                            communicationOk = true;
                            logger.Info("Conexão ok");
                        }
                        else
                        {
                            logger.Info("nao conectado");
                            logger.Info("Apperto em uma tecla para sair");
                            // A one second pause comes before the kill.
                            System.Threading.Thread.Sleep(1000);
                            System.Diagnostics.Process.GetCurrentProcess().Kill();
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ErrorFormatting.CommonExtensions.AppendExceptionDetails(ex, "Falha na comunicação"));
                        logger.Info("Apperto em uma tecla para sair");
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                    }

                }
                else
                {
                    logger.Info("fechando a aplicação.");
                    System.Threading.Thread.Sleep(1000);
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }



                // Arguments are honored only after the database check passes, so installing or
                // uninstalling needs a working connection. An unknown first argument matches no
                // case and the method simply returns.
                if (args.Length > 0 && communicationOk == true)
                {

                    switch (args[0])
                    {
                        case "install":
                            // ManagedInstallerClass.InstallHelper runs the installers found in
                            // this executable; the "/u" switch below runs them in uninstall mode.
                            ManagedInstallerClass.InstallHelper(new[] { System.Reflection.Assembly.GetExecutingAssembly().Location });
                            logger.Info("Serviço instalado");
                            break;
                        case "uninstall":
                            ManagedInstallerClass.InstallHelper(new[] { "/u", System.Reflection.Assembly.GetExecutingAssembly().Location });
                            logger.Info("Serviço desinstalado");
                            break;

                    }
                    // The process ends here, so a parent waiting on "install" goes on.
                    return;

                }
                else if (communicationOk == true)
                {
                    logger.Info("Entrando na modo de aplicação");
                    // The same fixed name is used for the lookup before and after the install
                    // attempt and for starting the service.
                    string serviceName = "nqgsynchro";
                    if (Cliente_Saldo.ServicosWin.Servico_Existe(serviceName))
                    {
                        logger.Info("Serviço do NQgSynchro Instalado ");
                        logger.Info("Entrando na modo de aplicação");
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        // Application.Run blocks until the main form closes; execution then falls
                        // through to the kill at the end of this branch.
                        Application.Run(new Cliente_Saldo.Tela_Principal());
                    }
                    else
                    {
                        logger.Info("Serviço do NQgSynchro nao instalado ");


                        DialogResult installAnswer = MessageBox.Show("Serviço " + serviceName + " nao instalado, Deseja instalar agora ? ", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (installAnswer == DialogResult.Yes)
                        {
                            logger.Info(" Entrando na modo de instalação ");
                            string executablePath = Application.ExecutablePath;
                            // The child process repeats every startup check before it handles
                            // "install". The service is looked up again only after it exits.
                            System.Diagnostics.Process.Start(executablePath, "install").WaitForExit();
                        }
                        // The lookup is repeated whether the user answered Yes or No, so a service
                        // installed elsewhere is still offered a start.
                        if (Cliente_Saldo.ServicosWin.Servico_Existe(serviceName))
                        {
                            logger.Info("Serviço do NQgSynchro Instalado ");

                            try
                            {
                                logger.Info("Serviço Existe, Iniciar");
                                DialogResult startAnswer = MessageBox.Show("Serviço " + serviceName + " Instalado, com sucesso, Deseja iniciar o serviço  ? ", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                if (startAnswer == DialogResult.Yes)
                                {
                                    // An exception from starting is shown in a message box, with
                                    // the inner exception appended, instead of ending the process
                                    // early.
                                    Cliente_Saldo.ServicosWin.StartService(serviceName, 20000);
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Erro ao iniciar o serviço " + ex.Message + System.Environment.NewLine + ex.InnerException, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            logger.Info("Serviço do NQgSynchro nao instalado ");
                            MessageBox.Show("Serviço do NQgSynchro nao instalado," + System.Environment.NewLine + "Por favor instalar o serviço ! " , "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }

                    }


                    logger.Info(" ");
                    // A 100 ms pause comes before the kill, which ends the process after the form,
                    // the install flow or the start prompt is finished.
                    System.Threading.Thread.Sleep(100);
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
                else
                {

                    logger.Info("Fechar a aplicação.");
                    logger.Info("Apperto em uma tecla para sair");
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
            else
            {

                // Only the status check and the settings load run in this mode. The connection
                // flags stay false and are never consulted here.
                logger.Info("Entrando na modo de serviço");
                ServiceBase[] servicesToRun =
                    {
                        new Cliente_Saldo.IntegracaoService()
                    };
                // This blocks while the service runs. Startup checks in this mode stop at the
                // settings load; the connection is not tested here. Once the service stops, the
                // process ends.
                ServiceBase.Run(servicesToRun);
                return;
            }
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
