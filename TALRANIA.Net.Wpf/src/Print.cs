/*
 * Builds three HTML reports from the application's shared data set: a trade list grouped by
 * client, a list of all orders, and one client's portfolio. Each report is written to a fixed file
 * name in the working directory and then opened with Process.Start. Each public print method
 * deletes the old file, opens a write stream, emits the page one line at a time through DoWrite,
 * then closes the writer and launches the file; any exception is logged and reported through
 * App.Message. The trade list calls PrintHeaderCompany once, PrintHeaderClientID once per client,
 * and SelectTradeByMarketOrderID once per filled order. That last helper merges same-price fills
 * into one row and numbers rows through the shared autoNo counter.
 */
using System;
using System.Linq;
using TALRANIA.Net.Data;
using System.IO;
using TALRANIA.Net.Util;
using System.Windows.Controls;
using System.Security;
using System.Collections.Generic;
using TALRANIA.Net.Communication;
using TALRANIA.Net.Common.Message.RegularTrading;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// Apart from autoNo the class holds no state, so each report method stands alone except that
    /// printTradeList and its helper share that counter.
    /// </summary>
    class Print
    {
        /// <summary>
        /// Running row number for the trade list. printTradeList resets it to zero and
        /// SelectTradeByMarketOrderID adds one per printed row, so numbering runs on across all
        /// clients instead of restarting for each.
        /// </summary>
        private int autoNo = 0;

        /// <summary>
        /// Writes PrintTradeList.html: a company header, then for each client found in RT_Trade a
        /// table of that client's filled buy orders followed by its filled sell orders, a
        /// per-client Buy/Sell/Total summary, and finally grand totals over all clients.
        /// </summary>
        public void printTradeList()
        {
            string sNamafile = "PrintTradeList.html";
            // FileMode.OpenOrCreate does not truncate an existing file, so removing the old report
            // first keeps a shorter new report from ending with leftover bytes of the previous
            // one.
            if (System.IO.File.Exists(sNamafile))
            {
                System.IO.File.Delete(sNamafile);
            }
            // Declared outside the try so the catch can still close the stream if writing fails
            // part way.
            System.IO.FileStream fs = null;
            try
            {
                fs = new System.IO.FileStream(sNamafile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                System.IO.TextWriter tw = new System.IO.StreamWriter(fs);
                PrintHeaderCompany(tw);
                S21DSet.OrderRow[] RowArr;
                // Orders sorted by client then stock. The array is scanned twice per client below,
                // once for buys and once for sells, so each client's section lists all buys before
                // any sells.
                RowArr = (S21DSet.OrderRow[])App.DSetTALRANIA.Order.Select("OrderID>0", "ClientID,StockID ASC");
                autoNo = 0;
                S21DSet.RT_TradeRow[] RowArrTrade;
                // Trades are read here only to decide which clients get a section; a client with
                // orders but no trade row whose MarketOrderID is above zero is left out of the
                // report.
                RowArrTrade = (S21DSet.RT_TradeRow[])App.DSetTALRANIA.RT_Trade.Select("MarketOrderID>0", "ClientID,StockID ASC");
                // Distinct client IDs in first-seen order. Because the trades are sorted by
                // ClientID the list comes out sorted too, and the Contains check keeps a client
                // with many trades from being added more than once.
                List<string> ClientIDs = new List<string>();
                foreach (var x in RowArrTrade)
                {
                    if (ClientIDs.Contains(x.ClientID)) continue;
                    ClientIDs.Add(x.ClientID);
                }

                // The first two hold one client's sums; they are added into the report-wide totals
                // at the end of each client's pass and then reset to zero.
                double totalBuyAmount = 0.00;
                double totalSellAmount = 0.00;
                double totalBuyAmountAll = 0.00;
                double totalSellAmountAll = 0.00;
                double totalBuySellAmountAll = 0.00;

                for (int j = 0; j < ClientIDs.Count; j++)
                {
                    // Writes this client's label and column header; the trade rows written next go
                    // into the nested table it opens.
                    PrintHeaderClientID(tw, ClientIDs[j]);
                    for (int i = 0; i < RowArr.Length; i++)
                    {
                        if (RowArr[i].ClientID != ClientIDs[j]) continue;
                        if (RowArr[i].BuySell != "B") continue;
                        // Only orders with some filled lots are looked up. Each lookup writes that
                        // order's trade rows and returns the summed trade Amount, which is added
                        // to the buy total here and to the sell total in the loop below.
                        if (RowArr[i].DoneLot > 0)
                        {
                            totalBuyAmount += SelectTradeByMarketOrderID(tw, RowArr[i].MarketOrderID);
                        }
                    }
                    // A spacer row separates buys from sells, written only when this client's buy
                    // amount is above zero.
                    if (totalBuyAmount > 0) DoWrite("<tr><td><br></td></tr>", tw);
                    for (int i = 0; i < RowArr.Length; i++)
                    {
                        if (RowArr[i].ClientID != ClientIDs[j]) continue;
                        if (RowArr[i].BuySell != "S") continue;
                        if (RowArr[i].DoneLot > 0)
                        {
                            totalSellAmount += SelectTradeByMarketOrderID(tw, RowArr[i].MarketOrderID);
                        }
                    }

                    // Per-client summary. The "#,##0" format rounds to whole units with group
                    // separators, e.g. 1234567.6 prints as 1,234,568. Total is buy plus sell, so
                    // both sides add to the figure rather than offsetting.
                    DoWrite("<tr><td style='font-size: 1px' colspan='13'><hr></td></tr>", tw);
                    DoWrite("<table border='0' width='100%'>", tw);
                    DoWrite("<tr>", tw);
                    DoWrite("<td width='25%' style='font-size: 12px; font-weight: bold'>Buy : </td>", tw);
                    DoWrite("<td width='75%' style='font-size: 12px;'>" + totalBuyAmount.ToString("#,##0") + "</td>", tw);
                    DoWrite("</tr><tr>", tw);
                    DoWrite("<td style='font-size: 12px; font-weight: bold'>Sell : </td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + totalSellAmount.ToString("#,##0") + "</td>", tw);
                    DoWrite("</tr><tr>", tw);
                    DoWrite("<td style='font-size: 12px; font-weight: bold'>Total : </td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + (totalBuyAmount + totalSellAmount).ToString("#,##0") + "</td>", tw);
                    DoWrite("</tr>", tw);
                    DoWrite("</table>", tw);

                    // This client's sums must be carried into the report totals before they are
                    // cleared for the next client; clearing first would lose them.
                    totalBuyAmountAll += totalBuyAmount;
                    totalSellAmountAll += totalSellAmount;
                    
                    totalBuyAmount = 0.00;
                    totalSellAmount = 0.00;
                }
                // These closing tags end the last nested table and then the cell and outer table
                // that PrintHeaderCompany left open.
                DoWrite("<tr><td style='font-size: 1px' colspan='13'><hr></td></tr>", tw);
                DoWrite("</table>", tw);
                DoWrite("</td></tr>", tw);
                DoWrite("</table>", tw);
                totalBuySellAmountAll = totalBuyAmount + totalSellAmount;
                DoWrite("<table border='0' width='100%'>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='25%' style='font-size: 12px; font-weight: bold'>Total Buy : </td>", tw);
                // Grand totals come from the accumulated ...All values. For example, client A buys
                // 500 and sells 300 and client B buys 200: Total Buy 700, Total Sell 300, Grand
                // Total 1,000.
                DoWrite("<td width='75%' style='font-size: 12px;'>" + totalBuyAmountAll.ToString("#,##0") + "</td>", tw);
                DoWrite("</tr><tr>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Total Sell : </td>", tw);
                DoWrite("<td style='font-size: 12px;'>" + totalSellAmountAll.ToString("#,##0") + "</td>", tw);
                DoWrite("</tr><tr>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Grand Total : </td>", tw);
                DoWrite("<td style='font-size: 12px;'>" + (totalBuyAmountAll + totalSellAmountAll).ToString("#,##0") + "</td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("</table>", tw);
                DoWrite("</BODY>", tw);
                DoWrite("</HTML>", tw);
                // Closing the writer also closes fs. Setting fs to null afterwards keeps the catch
                // from closing it a second time if Process.Start throws.
                tw.Close();
                fs = null;
                // Started only after the writer is closed, so the opened file is complete.
                System.Diagnostics.Process.Start(sNamafile);
            }
            catch (Exception ex)
            {
                // Any failure is written to the console and shown to the user. The file is
                // closed; no report is opened, and the part already written stays on disk.
                Console.WriteLine("Exception GenerateCode = " + ex);
                if (fs != null) fs.Close();
                fs = null;
                App.Message("Print", ex.Message);
            }
        }
        /// <summary>
        /// Looks up the trades with the given MarketOrderID, writes them as 13-cell rows into the
        /// current client table, and returns the sum of Amount over every matched trade. It returns
        /// zero and writes nothing when none match. Consecutive trades at one price are merged into
        /// a single row whose lot is the sum of their lots, while the times and IDs shown are those
        /// of the group's first trade.
        /// </summary>
        private double SelectTradeByMarketOrderID(TextWriter writer, string MarketOrderID)
        {
            string ClientID = "";
            string StockID = "";
            string BuySell = "";
            string OrderTime = "";
            string TradeTime = "";
            string OrderID = "";
            string MarketOrderID2 = "";
            string CounterPartBrokerID = "";
            // Amount2 adds every matched row, merged or not, so the returned value does not depend
            // on how rows are grouped for printing.
            double Amount2 = 0;
            double TradePrice2 = 0;
            double TradeLot2 = 0;
            S21DSet.RT_TradeRow[] rows;
            // No sort order is given, so rows come in table order. Only neighbouring rows are
            // merged, so trades at 100, 105, 100 print as three rows, not two.
            rows = (S21DSet.RT_TradeRow[])App.DSetTALRANIA.RT_Trade.Select("MarketOrderID = " + MarketOrderID);
            if (rows != null && rows.Length > 0)
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    Amount2 += rows[i].Amount;
                    // An empty ClientID means no group has started yet; the first row then fills
                    // every group field.
                    if (ClientID == "")
                    {
                        ClientID = rows[i].ClientID;
                        StockID = rows[i].StockID;
                        BuySell = rows[i].BuySell;
                        TradePrice2 = rows[i].TradePrice;
                        TradeLot2 = rows[i].TradeLot;
                        OrderTime = rows[i].OrderTime;
                        TradeTime = rows[i].TradeTime;
                        OrderID = rows[i].OrderID.ToString("N0");
                        MarketOrderID2 = rows[i].MarketOrderID;
                        CounterPartBrokerID = rows[i].CounterPartBrokerID;
                    }
                    else if (TradePrice2 == rows[i].TradePrice) // Price Sama dia akan tambah lot 
                    {
                        TradeLot2 += rows[i].TradeLot;
                    }

                    // A group is printed when the price changes or the last row is reached. Rows
                    // are merged only while consecutive rows share the group's price. For example,
                    // trades at 100 x 5 and 100 x 3 print one row of 100 with 8 lots. A last row
                    // at another price starts a group of its own, printed on a second pass.
                    bool printed = false;
                    while (!printed && (i == rows.Length - 1 || TradePrice2 != rows[i].TradePrice))
                    {
                        // Numbering carries on from the last row written anywhere in the report,
                        // because autoNo is a field reset only by printTradeList.
                        autoNo++;
                        DoWrite("<tr>", writer);
                        DoWrite("<td style='font-size: 12px;'>" + autoNo.ToString() + "</td>", writer);
                        DoWrite("<td style='font-size: 12px;'>" + ClientID + "</td>", writer);
                        DoWrite("<td style='font-size: 12px;'>" + StockID + "</td>", writer);
                        DoWrite("<td style='font-size: 12px;'>" + BuySell + "</td>", writer);
                        DoWrite("<td style='font-size: 12px;'>" + TradePrice2.ToString("N0") + "</td>", writer);
                        DoWrite("<td style='font-size: 12px;'>" + TradeLot2.ToString("N0") + "</td>", writer);
                        DoWrite("<td style='font-size: 12px;'>" + TradeLot2.ToString("N0") + "</td>", writer);
                        // The status cell is always the literal M.
                        DoWrite("<td style='font-size: 12px;'>M</td>", writer);
                        DoWrite("<td style='font-size: 12px;'>" + OrderTime + "</td>", writer);
                        DoWrite("<td style='font-size: 12px;'>" + TradeTime + "</td>", writer);
                        DoWrite("<td style='font-size: 12px;'>" + OrderID + "</td>", writer);
                        DoWrite("<td style='font-size: 12px;'>" + MarketOrderID2 + "</td>", writer);
                        DoWrite("<td style='font-size: 12px;'>" + CounterPartBrokerID + "</td>", writer);
                        DoWrite("</tr>", writer);
                        // Done unless this is the last row and it was not in the group just printed.
                        printed = i < rows.Length - 1 || TradePrice2 == rows[i].TradePrice;
                        // After printing, the group restarts from the current row, so a row with a
                        // new price becomes the first member of the next group.
                        ClientID = rows[i].ClientID;
                        StockID = rows[i].StockID;
                        BuySell = rows[i].BuySell;
                        TradePrice2 = rows[i].TradePrice;
                        TradeLot2 = rows[i].TradeLot;
                        OrderTime = rows[i].OrderTime;
                        TradeTime = rows[i].TradeTime;
                        OrderID = rows[i].OrderID.ToString("N0");
                        MarketOrderID2 = rows[i].MarketOrderID;
                        CounterPartBrokerID = rows[i].CounterPartBrokerID;
                    }
                }
            }
            return Amount2;
        }
        /// <summary>
        /// Writes the page head, the TRADE LIST title with the current time, spacer rows and a
        /// Draft Only note, then leaves a table cell open. The caller must close it with the
        /// closing tags written after the client loop.
        /// </summary>
        private void PrintHeaderCompany(TextWriter writer)
        {
            DoWrite("<HTML><HEAD><TITLE>", writer);
            DoWrite("TradeList Listing", writer);
            DoWrite("</TITLE></HEAD>", writer);
            DoWrite("<BODY style='font-size: 12pt'>", writer);
            DoWrite("<table border='0' width='100%'>", writer);
            DoWrite("<tr>", writer);
            DoWrite("<td width='50%'>&nbsp;<b><font size='4'></font></b></td>", writer);
            DoWrite("<td width='50%' rowspan='2' align='right'><b><font size='7'>TRADE LIST</font></b></td>", writer);
            DoWrite("</tr>", writer);
            DoWrite("<tr>", writer);
            DoWrite("<td width='50%'><b><font size='4'>&nbsp; </font></b></td>", writer);
            DoWrite("</tr>", writer);
            DoWrite("<tr>", writer);
            DoWrite("<td width='50%'>&nbsp; </td>", writer);
            // Shows the local time when the report is built: day, short month name, four-digit
            // year, then 24-hour time with seconds.
            DoWrite("<td width='50%' align='right' style='font-size: 12px; font-weight: bold'>" + DateTime.Now.ToString("dd MMM yyyy - HH:mm:ss") + "</td>", writer);
            DoWrite("</tr>", writer);
            DoWrite("<tr>", writer);
            DoWrite("<td width='50%'>&nbsp;</td>", writer);
            DoWrite("<td width='50%'>&nbsp;</td>", writer);
            DoWrite("</tr>", writer);
            DoWrite("<tr>", writer);
            DoWrite("<td width='50%'>&nbsp;</td>", writer);
            DoWrite("<td width='50%'>&nbsp;</td>", writer);
            DoWrite("</tr>", writer);
            DoWrite("<tr>", writer);
            DoWrite("<td width='50%'>&nbsp;</td>", writer);
            DoWrite("<td width='50%'>&nbsp;</td>", writer);
            DoWrite("</tr>", writer);
            DoWrite("<tr>", writer);
            DoWrite("<td width='50%'>&nbsp;</td>", writer);
            DoWrite("<td width='50%'>&nbsp;</td>", writer);
            DoWrite("</tr>", writer);
            DoWrite("<tr>", writer);
            DoWrite("<td width='100%' colspan='2' align='right' style='font-size: 10px; font-face:arial;font-weight:bold'>Draft Only</td>", writer);
            DoWrite("</tr>", writer);
            DoWrite("<tr>", writer);
            DoWrite("<td width='100%' colspan='2'>", writer);
        }
        /// <summary>
        /// Writes a "Client ID : x" row, then opens a nested table with a rule, the 13 column
        /// headings and a second rule. The headings match, in order, the cells
        /// SelectTradeByMarketOrderID writes, and the table is left open for those trade rows.
        /// </summary>
        private void PrintHeaderClientID(TextWriter writer, string ClientID)
        {
            DoWrite("<tr><td><br></td></tr>", writer);
            DoWrite("<tr>", writer);
            DoWrite("<td width='50%'>&nbsp;Client ID&nbsp; : " + ClientID + "</td>", writer);
            DoWrite("</tr>", writer);
            DoWrite("<tr>", writer);
            DoWrite("<td width='100%' colspan='2'>", writer);
            DoWrite("<table border='0' width='100%'>", writer);
            DoWrite("<tr>", writer);
            // colspan 13 equals the number of columns, so the rule spans the full table width.
            DoWrite("<td style='font-size: 1px' colspan='13'><hr></td>", writer);
            DoWrite("</tr>", writer);
            DoWrite("<tr>", writer);
            DoWrite("<td style='font-size: 12px; font-weight: bold'>No.</td>", writer);
            DoWrite("<td style='font-size: 12px; font-weight: bold'>Client ID</td>", writer);
            DoWrite("<td style='font-size: 12px; font-weight: bold'>Stock</td>", writer);
            DoWrite("<td style='font-size: 12px; font-weight: bold'>B/S</td>", writer);
            DoWrite("<td style='font-size: 12px; font-weight: bold'>Price</td>", writer);
            DoWrite("<td style='font-size: 12px; font-weight: bold'>Lot</td>", writer);
            DoWrite("<td style='font-size: 12px; font-weight: bold'>Done Lot</td>", writer);
            DoWrite("<td style='font-size: 12px; font-weight: bold'>Sts</td>", writer);
            DoWrite("<td style='font-size: 12px; font-weight: bold'>Entry Time</td>", writer);
            DoWrite("<td style='font-size: 12px; font-weight: bold'>Match Time</td>", writer);
            DoWrite("<td style='font-size: 12px; font-weight: bold'>OrderID</td>", writer);
            DoWrite("<td style='font-size: 12px; font-weight: bold'>Mrkt OrderID</td>", writer);
            DoWrite("<td style='font-size: 12px; font-weight: bold'>Counter Part</td>", writer);
            DoWrite("</tr>", writer);
            DoWrite("<tr>", writer);
            DoWrite("<td style='font-size: 1px' colspan='13'><hr></td>", writer);
            DoWrite("</tr>", writer);
            DoWrite("</tr>", writer);
        }
        /// <summary>
        /// Writes PrintAllOrder.html listing every order with OrderID above zero, whatever its
        /// status or fill. The list is sorted by client, stock and entry time, has a rule between
        /// clients and one running number across the whole list. Error handling and file handling
        /// follow printTradeList.
        /// </summary>
        public void printAllOrder()
        {
            string sNamafile = "PrintAllOrder.html";
            if (System.IO.File.Exists(sNamafile))
            {
                System.IO.File.Delete(sNamafile);
            }
            System.IO.FileStream fs = null;
            try
            {
                fs = new System.IO.FileStream(sNamafile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                System.IO.TextWriter tw = new System.IO.StreamWriter(fs);
                DoWrite("<HTML><HEAD><TITLE>", tw);
                DoWrite("All Order Listing", tw);
                DoWrite("</TITLE></HEAD>", tw);
                DoWrite("<BODY style='font-size: 12pt'>", tw);
                DoWrite("<table border='0' width='100%'>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='50%'>&nbsp;<b><font size='4'></font></b></td>", tw);
                DoWrite("<td width='50%' rowspan='2' align='right'><b><font size='7'>ORDER LIST</font></b></td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='50%'><b><font size='4'>&nbsp;</font></b></td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("<td width='50%' align='right' style='font-size: 12px; font-weight: bold'>" + DateTime.Now.ToString("dd MMM yyyy - HH:mm:ss") + "</td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='100%' colspan='2' align='right' style='font-size: 10px; font-face:arial;font-weight:bold'>Draft Only</td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='100%' colspan='2'>", tw);
                DoWrite("<table border='0' width='100%'><tr>", tw);
                DoWrite("<td style='font-size: 1px' colspan='13'><hr></td></tr><tr>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>No.</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Client ID</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Stock</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>B/S</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Price</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Lot</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Sts</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Outs Lot</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Done Lot</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Entry Time</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Match Time</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>OrderID</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Mrkt OrderID</td>", tw);
                DoWrite("</tr><tr><td style='font-size: 1px' colspan='13'><hr></td>", tw);
                DoWrite("</tr>", tw);
                S21DSet.OrderRow[] RowArr;
                // The EntryTime sort key keeps each client's orders for one stock in the order
                // they were entered.
                RowArr = (S21DSet.OrderRow[])App.DSetTALRANIA.Order.Select("OrderID > 0", "ClientID,StockID,EntryTime ASC");
                int indx = 0;
                string ClientID = "";
                for (int i = 0; i < RowArr.Length; i++)
                {
                    // An empty ClientID marks the first row. After that, a change of ClientID
                    // between consecutive rows writes a separator rule; this relies on the rows
                    // being sorted by client.
                    if (ClientID == "")
                    {
                        ClientID = RowArr[i].ClientID;
                    }
                    else if (ClientID != RowArr[i].ClientID)
                    {
                        DoWrite("</tr><tr><td style='font-size: 1px' colspan='13'><hr></td>", tw);
                        DoWrite("</tr>", tw);
                        ClientID = RowArr[i].ClientID;
                    }
                    indx++;
                    // indx is never reset, so numbering runs across clients. For example, a second
                    // client's first order that follows three orders of the first client is number
                    // 4.
                    DoWrite("<td style='font-size: 12px;'>" + indx.ToString() + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].ClientID + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].StockID + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].BuySell + "</td>", tw);
                    // Values here use plain ToString with no grouping or rounding, unlike the N0
                    // format used in the trade and portfolio reports.
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].OrderPrice.ToString() + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].OrderLot.ToString() + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].OrderStatus + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].OutstandingLot.ToString() + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].DoneLot.ToString() + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].EntryTime + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].MatchTime + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].OrderID.ToString() + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].MarketOrderID + "</td>", tw);
                    DoWrite("</tr>", tw);
                }
                DoWrite("<tr><td style='font-size: 1px' colspan='13'><hr></td></tr>", tw);
                DoWrite("</table>", tw);
                DoWrite("</td></tr>", tw);
                DoWrite("</table>", tw);
                DoWrite("</BODY>", tw);
                DoWrite("</HTML>", tw);
                tw.Close();
                fs = null;
                System.Diagnostics.Process.Start(sNamafile);
            }
            catch (Exception ex)
            {
                // Same handling as in printTradeList: log the exception, close the stream if it is
                // still open, and show the message.
                Console.WriteLine("Exception GenerateCode = " + ex);
                if (fs != null) fs.Close();
                fs = null;
                App.Message("Print", ex.Message);
            }
        }
        /// <summary>
        /// Writes PrintPortfolio.html with the Client_Stock holdings of the given client, one row
        /// per stock sorted by stock. Each row shows average and market price, volume taken from
        /// NetBalance, stock and market value, and the unrealized result.
        /// </summary>
        public void printPortfolio(string ClientID)
        {
            string sNamafile = "PrintPortfolio.html";
            if (System.IO.File.Exists(sNamafile))
            {
                System.IO.File.Delete(sNamafile);
            }
            System.IO.FileStream fs = null;
            try
            {
                fs = new System.IO.FileStream(sNamafile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                System.IO.TextWriter tw = new System.IO.StreamWriter(fs);
                DoWrite("<HTML><HEAD><TITLE>", tw);
                DoWrite("Portfolio", tw);
                DoWrite("</TITLE></HEAD>", tw);
                DoWrite("<BODY style='font-size: 12pt'>", tw);
                DoWrite("<table border='0' width='100%'>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='50%'>&nbsp;<b><font size='4'></font></b></td>", tw);
                DoWrite("<td width='50%' rowspan='2' align='right'><b><font size='7'>Client Portfolio</font></b></td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='50%'><b><font size='4'>&nbsp;</font></b></td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("<td width='50%' align='right' style='font-size: 12px; font-weight: bold'>" + DateTime.Now.ToString("dd MMM yyyy - HH:mm:ss") + "</td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("<td width='50%'>&nbsp;</td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='100%' colspan='2' align='right' style='font-size: 10px; font-face:arial;font-weight:bold'>Draft Only</td>", tw);
                DoWrite("</tr>", tw);
                DoWrite("<tr>", tw);
                DoWrite("<td width='100%' colspan='2'>", tw);
                DoWrite("<table border='0' width='100%'><tr>", tw);
                DoWrite("<td style='font-size: 1px' colspan='13'><hr></td></tr><tr>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>No.</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>ClientID</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Stock</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Avg Price</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Market Price</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Volume</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Stock Value</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Market Value</td>", tw);
                DoWrite("<td style='font-size: 12px; font-weight: bold'>Unrealize</td>", tw);
                DoWrite("</tr><tr><td style='font-size: 1px' colspan='9'><hr></td>", tw);
                DoWrite("</tr>", tw);
                S21DSet.Client_StockRow[] RowArr;
                // In a DataTable filter, a single quote inside a string literal is written as two,
                // so doubling them keeps an ID such as A'B a literal value. A null ID is turned
                // into an empty one, which only matches rows whose ClientID is empty.
                RowArr = (S21DSet.Client_StockRow[])App.DSetTALRANIA.Client_Stock.Select("ClientID ='" + (ClientID ?? "").Replace("'", "''") + "'", "ClientID,StockID ASC");
                int indx = 0;
                string ClientID2 = "";
                for (int i = 0; i < RowArr.Length; i++)
                {
                    // Tracks the previous row's client so that a rule is written when it changes,
                    // as in printAllOrder.
                    if (ClientID2 == "")
                    {
                        ClientID2 = RowArr[i].ClientID;
                    }
                    else if (ClientID2 != RowArr[i].ClientID)
                    {
                        DoWrite("</tr><tr><td style='font-size: 1px' colspan='13'><hr></td>", tw);
                        DoWrite("</tr>", tw);
                        ClientID2 = RowArr[i].ClientID;
                    }
                    indx++;
                    DoWrite("<td style='font-size: 12px;'>" + indx.ToString() + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].ClientID + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].StockID + "</td>", tw);
                    // N0 rounds to whole units and adds group separators, e.g. 1234.6 prints as
                    // 1,235 in a culture that groups with commas.
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].AvgPrice.ToString("N0") + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].MarketPrice.ToString("N0") + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].NetBalance.ToString("N0") + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].StockVal.ToString("N0") + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].MarketVal.ToString("N0") + "</td>", tw);
                    DoWrite("<td style='font-size: 12px;'>" + RowArr[i].Unrealized.ToString("N0") + "</td>", tw);
                    DoWrite("</tr>", tw);
                }
                DoWrite("<tr><td style='font-size: 1px' colspan='13'><hr></td></tr>", tw);
                DoWrite("</table>", tw);
                DoWrite("</td></tr>", tw);
                DoWrite("</table>", tw);
                DoWrite("</BODY>", tw);
                DoWrite("</HTML>", tw);
                tw.Close();
                fs = null;
                System.Diagnostics.Process.Start(sNamafile);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception GenerateCode = " + ex);
                if (fs != null) fs.Close();
                fs = null;
                App.Message("Print", ex.Message);
            }
        }

        /// <summary>
        /// Every page line passes through here. Flushing after each line means all text written
        /// before an exception is already in the file when a catch closes the stream.
        /// </summary>
        private void DoWrite(string line, TextWriter writer)
        {
            writer.WriteLine(line);
            writer.Flush();
        }
    }
}
