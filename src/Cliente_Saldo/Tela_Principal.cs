/*
 * Main window; its size, title and centred position are set in InitializeComponent.
 */
using System.Windows.Forms;

namespace Cliente_Saldo
{
    public partial class Tela_Principal : Form
    {
        public Tela_Principal()
        {
            InitializeComponent();
        }
    }
}
