/*
 * Checks that the main form shows and is disposed on Close, and that AttachDecimalInput accepts a
 * comma only when the box does not already contain one.
 */
using System.Reflection;
using System.Windows.Forms;
using ErrorFormatting;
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
            // DoEvents processes the messages queued by Show before Visible is checked.
            Application.DoEvents();
            Assert.True(tela.Visible);

            tela.Close();

            // A modeless form shown with Show is disposed by Close.
            Assert.True(tela.IsDisposed);
        }

        [Theory]
        [InlineData("15", false)]
        [InlineData("1,5", true)]
        public void CampoDecimal_AceitaUmaSoVirgula(string texto, bool recusada)
        {
            var campo = new TextBox { Text = texto };
            campo.AttachDecimalInput();
            var tecla = new KeyPressEventArgs(',');

            // OnKeyPress is protected, so it is invoked by reflection to raise KeyPress with a
            // comma. Handled set to true means the key was refused.
            typeof(TextBox).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(campo, new object[] { tecla });

            Assert.Equal(recusada, tecla.Handled);
        }
    }
}
