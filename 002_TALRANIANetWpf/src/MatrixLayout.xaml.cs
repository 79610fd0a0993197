using System;
using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The order matrix grid of OrderMatrix, a placeholder: the screen is written in a later
    /// issue, so for now it is an empty control with the members OrderMatrix calls.
    /// </summary>
    public partial class MatrixLayout : UserControl
    {
        public MatrixLayout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The total lot of the matrix that SetMatrix built.
        /// </summary>
        public int TotalLot { get; private set; }

        /// <summary>
        /// Builds the matrix and returns the sum of price × lot over its rows. OrderMatrix.Fill_Click
        /// multiplies it by the lot size for the amount and divides it by TotalLot for the average
        /// price.
        /// </summary>
        public double SetMatrix(int priceLow, int priceUp, int split, int lot)
        {
            return 0;
        }

        public void SendMatrix(string clientId, string stockId, int priceLow, int priceUp, int split, int lot,
                               DateTime orderTime, int orderExpire, string buySell, double limit, double balance)
        {
        }
    }
}
