using System.Windows.Forms;
using Xunit;

namespace Cliente_Saldo.Tests
{
    public class TelaPrincipalTests
    {
        [Fact]
        public void TelaPrincipal_AbreEFecha()
        {
            var tela = new Tela_Principal();
            tela.Show();
            Application.DoEvents();
            Assert.True(tela.Visible);

            tela.Close();

            Assert.True(tela.IsDisposed);
        }
    }
}
