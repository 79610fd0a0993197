using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Withdraw Cash window, a placeholder: the screen is written in a later issue, so for now
    /// it is a titled empty window.
    /// </summary>
    public partial class WithdrawCash : Window
    {
        public WithdrawCash()
        {
            InitializeComponent();
        }
    }
}
