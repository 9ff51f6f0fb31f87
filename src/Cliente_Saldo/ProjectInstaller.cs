/*
 * Registers the service to run under the LocalSystem account and start automatically. The
 * constructor builds the process installer and the service installer and adds both to Installers,
 * so install and uninstall act on them together.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Cliente_Saldo
{
    /// <summary>
    /// Instalador do serviço nqgsynchro, executado por ManagedInstallerClass.InstallHelper nos
    /// argumentos install e uninstall.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            serviceProcessInstaller = new ServiceProcessInstaller();
            serviceInstaller = new ServiceInstaller();
            serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            serviceInstaller.ServiceName = "nqgsynchro";
            serviceInstaller.DisplayName = "NQgSynchro";
            serviceInstaller.StartType = ServiceStartMode.Automatic;
            Installers.AddRange(new Installer[] { serviceProcessInstaller, serviceInstaller });
        }

        private ServiceProcessInstaller serviceProcessInstaller;

        private ServiceInstaller serviceInstaller;
    }
}
