using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Time and trade as its own window.
    /// </summary>
    public partial class Time_n_Trade : Window
    {
        public Time_n_Trade()
        {
            InitializeComponent();
        }
    }
}
