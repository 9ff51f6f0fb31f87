/*
 * Wraps the service controller for two tasks: checking whether a service with an exact name is
 * installed, and starting a service and then blocking until it runs.
 */
using System;
using System.Linq;
using System.ServiceProcess;

namespace Cliente_Saldo
{
    /// <summary>
    /// Consulta e inicia serviços do Windows pelo gerenciador de serviços.
    /// </summary>
    public static class ServicosWin
    {
        public static bool Servico_Existe(string nomeServico)
        {
            // Compares ServiceName with ==, so the match is case-sensitive and a display name
            // never matches.
            return ServiceController.GetServices().Any(servico => servico.ServiceName == nomeServico);
        }

        public static void StartService(string nomeServico, int timeoutMilissegundos)
        {
            using (var servico = new ServiceController(nomeServico))
            {
                servico.Start();
                // WaitForStatus throws a TimeoutException if Running is not reached within the
                // timeout. Start throws InvalidOperationException when the service cannot be
                // started, for instance when it is already running.
                servico.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(timeoutMilissegundos));
            }
        }
    }
}
