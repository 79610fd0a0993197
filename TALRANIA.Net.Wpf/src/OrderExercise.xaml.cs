using System.Windows;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The Exercise Right window: a titled empty window, as the client holds nothing of what it
    /// shows and no request for its data.
    /// </summary>
    public partial class OrderExercise : Window
    {
        public OrderExercise()
        {
            InitializeComponent();
        }
    }
}
