using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The income statement page as a WS06 panel (WS06.OpenIncomeStatement).
    /// </summary>
    public partial class IncomeStatementLayout : UserControl
    {
        public IncomeStatementLayout(string code = "AALI")
        {
            InitializeComponent();
            wbView.IncomeStatement(code);
        }
    }
}
