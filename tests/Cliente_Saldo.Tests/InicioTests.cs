/*
 * Runs the built executable under mono as a separate process and checks its log files for the
 * expired-version message that ends startup.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Cliente_Saldo.Tests
{
    public class InicioTests
    {
        [Fact]
        public void Inicio_TerminaNaRecusaDaLicenca()
        {
            var exe = typeof(Dados).Assembly.Location;
            var pasta = Path.GetDirectoryName(exe);
            var logs = Path.Combine(pasta, "logs");
            // Old logs are deleted first, so a match can only come from this run.
            if (Directory.Exists(logs))
            {
                Directory.Delete(logs, true);
            }

            var inicio = new ProcessStartInfo("mono", "\"" + exe + "\"") { WorkingDirectory = pasta, UseShellExecute = false };
            // MONO_IOMAP=all makes mono resolve file paths case-insensitively and accept backslash
            // separators.
            inicio.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var processo = Process.Start(inicio))
            {
                // The test fails if the process has not exited within 60000 ms.
                Assert.True(processo.WaitForExit(60000));
            }

            var log = string.Concat(Directory.GetFiles(logs, "*.log").Select(File.ReadAllText));
            Assert.Contains("Versão Vencida, Entrar em contato com a empresa", log);
        }
    }
}
