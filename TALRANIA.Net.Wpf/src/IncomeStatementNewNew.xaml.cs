using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The income statement page as its own window, used outside the WS06 workspaces.
    /// </summary>
    public partial class IncomeStatementNewNew : Window
    {
        public IncomeStatementNewNew()
        {
            InitializeComponent();
            wbView.IncomeStatement();
        }
    }
}
