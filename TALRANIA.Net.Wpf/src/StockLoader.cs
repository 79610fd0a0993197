using TALRANIA.Net.Communication;
using TALRANIA.Net.Common.Message.RegularTrading;
using TALRANIA.Net.Data;
using System;
using System.IO;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Fills the shared Stock table from the local cache and asks the server for stocks.
    /// </summary>
    public class StockLoader
    {
        /// <summary>
        /// Holds the VersionRevision of the last cached row read. It stays -10 when no cached row
        /// was loaded, and that is the value GetAllStocks then sends.
        /// </summary>
        public static int versionStock = -10;
        public static void LoadStockLocal()
        {
            // The table is cleared first, so a missing or unreadable file never leaves the
            // previous list in place.
            App.DSetTALRANIA.Stock.Clear();
            if (File.Exists(Environment.CurrentDirectory + "\\Stock.XML"))
            {
                try
                {
                    App.DSetTALRANIA.Stock.ReadXml(Environment.CurrentDirectory + "\\Stock.XML");
                }
                catch
                {
                    // A file that fails to load is removed, so the next start does not try it
                    // again, and the rows read before the failure are dropped.
                    File.Delete(Environment.CurrentDirectory + "\\Stock.XML");
                    App.DSetTALRANIA.Stock.Clear();
                }
                if (App.DSetTALRANIA.Stock.Rows.Count > 0)
                {
                    for (int i = 0; i < App.DSetTALRANIA.Stock.Rows.Count; i++)
                    {
                        S21DSet.StockRow r = (S21DSet.StockRow)App.DSetTALRANIA.Stock.Rows[i];
                        App.InsertQuote(r.StockID, r.StockName, r.ClosePrice);
                        // Each row overwrites the value, so the last row in the file decides it.
                        versionStock = r.VersionRevision;
                        r.Notifikasi = Remarks2.GetNotasiKhusus(r.Remarks2);
                        // Pipe characters become spaces and the ends are trimmed; for example,
                        // "A|B|" becomes "A B".
                        r.NotifikasiDetail = Remarks2.GetNotasiKhususRemark(r.Notifikasi).Replace('|', ' ').Trim();
                        // Accepting after writing the computed fields stops them from showing as
                        // pending row changes.
                        App.DSetTALRANIA.Stock.AcceptChanges();
                    }
                }
            }
        }


        public static void GetAllStocks(string Count = "300")
        {
            // LoadStockLocal should run first; otherwise the version sent is -10 or whatever was
            // loaded before.
            App.RTradeComm.RequestAllStock(StockLoader.versionStock, App.DSetTALRANIA.ProgressSendStock.ToString(), Count);
        }

        /// <summary>
        /// This compares only the two counters; they differ until the first stock list end
        /// arrives.
        /// </summary>
        public static bool IsHasAllStock { get { return App.DSetTALRANIA.ProgressSendStock == App.DSetTALRANIA.TotalSendStock; } }

    }
}
