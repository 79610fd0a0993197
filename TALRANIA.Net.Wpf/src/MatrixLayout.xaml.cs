using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The order matrix of OrderMatrix: one order per price level between a low and an up price,
    /// each of the same lot. Fill shows it (SetMatrix) and Send sends it (SendMatrix).
    /// </summary>
    public partial class MatrixLayout : UserControl
    {
        public MatrixLayout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The total lot of the matrix last laid out: levels × lot.
        /// </summary>
        public int TotalLot { get; private set; }

        /// <summary>
        /// Lays out the matrix, shows it and returns the sum of price × lot over its levels.
        /// OrderMatrix.Fill_Click multiplies that by the lot size for the amount and divides it by
        /// TotalLot for the average price.
        /// </summary>
        public double SetMatrix(int priceLow, int priceUp, int split, int lot)
        {
            List<Level> levels = ShowLevels(priceLow, priceUp, split, lot);
            return levels.Sum(l => l.Price * l.Lot);
        }

        /// <summary>
        /// Sends the matrix SetMatrix lays out for the same entries: one App.SendOrder per level,
        /// a level above App.MaxLotPerOrder split as QuickOrderLayout splits. orderExpire is the
        /// number of days the orders live (0 = a day order, n > 0 = expiry "6" with n days, as
        /// App.GetExpireTime reads it). An orderTime later than now makes them basket orders sent at
        /// that time. OrderMatrix has already checked the limit (buy) or balance (sell).
        /// </summary>
        public void SendMatrix(string clientId, string stockId, int priceLow, int priceUp, int split, int lot,
                               DateTime orderTime, int orderExpire, string buySell, double limit, double balance)
        {
            List<Level> levels = ShowLevels(priceLow, priceUp, split, lot);
            if (lot <= 0) return;

            if (App.IsConfirmOrder)
            {
                ConfirmOrder conOrder = new ConfirmOrder();
                string prices = levels.Count == 1
                    ? levels[0].Price.ToString("N0")
                    : levels[0].Price.ToString("N0") + " - " + levels[levels.Count - 1].Price.ToString("N0");
                conOrder.SetMessage(buySell, stockId, prices, TotalLot.ToString("N0"), clientId);
                if (conOrder.ShowDialog() == false) return;
            }

            string expire = orderExpire > 0 ? "6" : "0";
            bool basket = orderTime > DateTime.Now;
            string basketTime = basket ? orderTime.ToString("HH:mm:ss") : "00:00:00";
            int orders = levels.Sum(l => App.GetSplitMaxLot(l.Lot).Length);

            foreach (Level level in levels)
            {
                foreach (double piece in App.GetSplitMaxLot(level.Lot))
                {
                    App.SendOrder(clientId, buySell, stockId, level.Price.ToString("N0"), piece.ToString(),
                        limit.ToString(), balance.ToString(), expire, orderExpire.ToString(), orders.ToString(),
                        basket, basketTime);
                }
            }
        }

        private List<Level> ShowLevels(int priceLow, int priceUp, int split, int lot)
        {
            List<Level> levels = BuildLevels(priceLow, priceUp, split, lot);
            theGrid.ItemsSource = levels;
            TotalLot = levels.Count * lot;
            return levels;
        }

        /// <summary>
        /// split levels evenly spaced from priceLow to priceUp, both ends kept as entered and the
        /// levels between rounded down onto the tick grid (App.FloorPriceFraksi). With a tick of 10
        /// from 2,000: 2,000 to 2,200 in 5 gives 2,000, 2,050, 2,100, 2,150 and 2,200,
        /// a sum of 10,500 at one lot and so the average 2,100 of OrderMatrix's example; in 4 it
        /// gives 2,000, 2,060, 2,130 and 2,200. A split of 1 gives the single level priceLow. When
        /// the range holds fewer ticks than levels, neighbouring levels share a price, so the total
        /// lot stays split × lot.
        /// </summary>
        private static List<Level> BuildLevels(int priceLow, int priceUp, int split, int lot)
        {
            if (split < 1) split = 1;
            List<Level> levels = new List<Level>();
            for (int i = 0; i < split; i++)
            {
                double price;
                if (i == 0)
                    price = priceLow;
                else if (i == split - 1)
                    price = priceUp;
                else
                {
                    // The product is taken in integers so an exact level (2,100) is not missed by
                    // a rounding error below it.
                    price = Math.Floor(App.FloorPriceFraksi(priceLow + (double)(i * (priceUp - priceLow)) / (split - 1)));
                }
                levels.Add(new Level { No = i + 1, Price = price, Lot = lot });
            }
            return levels;
        }

        public class Level
        {
            public int No { get; set; }
            public double Price { get; set; }
            public double Lot { get; set; }
        }
    }
}
