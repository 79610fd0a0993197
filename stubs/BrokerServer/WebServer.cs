// A stand-in for the broker's web server that the TALRANIA client opens, used for development; it
// is not the real site. Program starts it beside the TCP stand-in, on the same market: HTTPS on
// 127.0.0.1:443 for trading.example, reports.example and portal.example (with a self-signed
// certificate it makes on its first run), HTTP on 127.0.0.1:80 for vendor-ip.example.
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace BrokerServer
{
    /// <summary>
    /// Answers the addresses the app asks: order tracking and company profile as JSON, the
    /// Browser pages, reports and forgot pages as plain HTML, vendor-ip as plain text.
    /// </summary>
    internal class WebServer
    {
        private static readonly string[] HostNames = { "trading.example", "reports.example", "portal.example" };

        /// <summary>The empty OrderTrack, spaced as Intraday.WebConsole_GetOrderTrack tests for it.</summary>
        private const string EmptyTrack = "{  }\r\n";

        private readonly StandInServer _server;
        private readonly JsonArray _profiles;

        private WebServer(StandInServer server, JsonArray profiles)
        {
            _server = server;
            _profiles = profiles;
        }

        private Market Market => _server.Market;

        /// <summary>Starts serving (profiles.json and the certificate beside the program) until the process ends.</summary>
        public static void Start(StandInServer server)
        {
            string folder = AppContext.BaseDirectory;
            var web = new WebServer(server, JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "profiles.json")))["profiles"].AsArray());
            X509Certificate2 certificate = Certificate(folder);
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.AddSingleton<IHostLifetime, ProcessLifetime>();
            builder.WebHost.ConfigureKestrel(kestrel =>
            {
                kestrel.Listen(IPAddress.Loopback, 443, listen => listen.UseHttps(certificate));
                kestrel.Listen(IPAddress.Loopback, 80);
            });
            WebApplication app = builder.Build();
            app.Run(web.Handle);
            app.Start();
        }

        /// <summary>The kept certificate (BrokerServer-web.pfx), or a new one for the three names, with its public part in BrokerServer-web.cer (PEM).</summary>
        private static X509Certificate2 Certificate(string folder)
        {
            string pfx = Path.Combine(folder, "BrokerServer-web.pfx");
            if (File.Exists(pfx))
            {
                X509Certificate2 kept = X509CertificateLoader.LoadPkcs12FromFile(pfx, null);
                if (kept.NotAfter > DateTime.Now)
                    return kept;
            }
            using RSA key = RSA.Create(2048);
            var request = new CertificateRequest("CN=BrokerServer stand-in", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var names = new SubjectAlternativeNameBuilder();
            foreach (string host in HostNames)
                names.AddDnsName(host);
            request.CertificateExtensions.Add(names.Build());
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
            using X509Certificate2 made = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(2));
            File.WriteAllBytes(pfx, made.Export(X509ContentType.Pfx));
            File.WriteAllText(Path.ChangeExtension(pfx, ".cer"), made.ExportCertificatePem());
            return X509CertificateLoader.LoadPkcs12FromFile(pfx, null);
        }

        /// <summary>Leaves Ctrl+C and SIGTERM to end the process, as they do without the web part.</summary>
        private class ProcessLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }

        private async Task Handle(HttpContext context)
        {
            HttpRequest request = context.Request;
            string address = (request.IsHttps ? "https://" : "http://") + request.Host.Host.ToLowerInvariant() + request.Path;
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " web " + request.Method + " " + address + request.QueryString);
            (int status, string type, string body) answer;
            lock (_server.Sync)
                answer = Answer(context, address);
            context.Response.StatusCode = answer.status;
            context.Response.ContentType = answer.type + "; charset=utf-8";
            await context.Response.WriteAsync(answer.body);
        }

        private (int, string, string) Answer(HttpContext context, string address)
        {
            IQueryCollection q = context.Request.Query;
            switch (address)
            {
                case "http://vendor-ip.example/":
                    return (200, "text/plain", context.Connection.RemoteIpAddress?.ToString() ?? "");
                case "https://trading.example/WebConsole/Intraday/OrderTracking2":
                    return (200, "application/json", OrderTrack(q));
                case "https://trading.example/Data/cp":
                    JsonNode profile = Profile(q["code"]);
                    return (200, "application/json", profile == null ? "[]" : new JsonArray(profile.DeepClone()).ToJsonString());
                case "https://trading.example/HTML_EMBED/All/charting.html":
                    return ChartPage(q["StockID"].ToString().Trim(), q["IsIntraday"] == "true", q["UserID"]);
                case "https://trading.example/HeatMap":
                    return HeatMapPage();
                case "https://trading.example/CompanyProfile":
                    return ProfilePage("Company profile", q["StockID"], q["UserID"]);
                case "https://trading.example/IncomeStatement":
                    return ProfilePage("Income statement", q["StockID"], q["UserID"]);
                case "https://reports.example/WTReport/clientStatement.html":
                case "https://reports.example/WTReport/clientStockActivity.html":
                case "https://reports.example/WTReport/clientTradeActivity.html":
                    return ReportPage(context.Request.Path, q["userID"]);
                case "https://trading.example/hint/ForgetUserID.aspx":
                    return ForgotPage("Forgot user ID", "");
                case "https://portal.example/hint/ForgetPIN.aspx":
                    return ForgotPage("Forgot PIN", q["uid"]);
                case "https://portal.example/hint/ForgetPassword.aspx":
                    return ForgotPage("Forgot password", "");
                default:
                    return (404, "text/html", Page("Not found", P("The stand-in does not serve " + address + ".")));
            }
        }

        /// <summary>
        /// The queue at one price level (that of the order asked, or stock, side and price): the
        /// seed's volume there, then this run's open orders at that price in arrival order.
        /// </summary>
        private string OrderTrack(IQueryCollection q)
        {
            Stock stock;
            string side;
            decimal price;
            string orderId = q["marketOrderID"];
            if (!string.IsNullOrEmpty(orderId))
            {
                Order order = Market.Orders.FirstOrDefault(o => o.MarketOrderId == orderId);
                if (order == null)
                    return EmptyTrack;
                stock = Market.FindStock(order.StockId);
                side = order.BuySell;
                price = order.Price;
            }
            else
            {
                stock = Market.FindStock(q["stock"]);
                side = q["side"];
                if (stock == null || (side != "B" && side != "S") || !Num.TryParse(q["price"], out price))
                    return EmptyTrack;
            }

            bool buy = side == "B";
            var data = new List<object>();
            long cumVol = 0, cumOrds = 0;
            decimal[] level = (buy ? stock.Bids : stock.Offers).FirstOrDefault(l => l[0] == price);
            if (level != null)
            {
                long shares = (long)level[1] * stock.LotSize;
                data.Add(new { orderID = "", volume = shares, outstanding = shares, orderTime = "" });
                cumVol += shares;
                cumOrds += (long)level[2];
            }
            foreach (Order order in Market.Orders.Where(o => o.IsOpen && o.StockId == stock.Id && o.IsBuy == buy && o.Price == price))
            {
                data.Add(new { orderID = order.MarketOrderId, volume = order.Volume, outstanding = order.OutstandingVolume, orderTime = order.EntryTime });
                cumVol += order.OutstandingVolume;
                cumOrds++;
            }
            return JsonSerializer.Serialize(new { stockID = stock.Id, side, price, data, cumVol, cumVal = cumVol * price, cumOrds });
        }

        private JsonNode Profile(string code)
        {
            return _profiles.FirstOrDefault(p => string.Equals((string)p["StockID"], code, StringComparison.OrdinalIgnoreCase));
        }

        private (int, string, string) ChartPage(string code, bool intraday, string userId)
        {
            string title = (intraday ? "Intraday " : "Chart ") + code;
            Stock stock = Market.FindStock(code);
            MarketIndex index = stock == null ? Market.FindIndex(code) : null;
            if (stock == null && index == null)
                return (404, "text/html", Page(title, P("Unknown stock or index " + code + ".")));
            string name = stock?.Name ?? index.Name;
            decimal[] ohlc = stock != null ? new[] { stock.PrevClose, stock.Open, stock.High, stock.Low, stock.Last } : new[] { index.PrevClose, index.Open, index.High, index.Low, index.Last };
            decimal change = ohlc[4] - ohlc[0];
            var body = new StringBuilder(P("User ID: " + userId));
            body.Append(Table(new[] { "Code", "Name", "Previous", "Open", "High", "Low", "Last", "Change", "Change %", "Volume", "Value", "Frequency" },
                new[] { new[] { code, name, N(ohlc[0]), N(ohlc[1]), N(ohlc[2]), N(ohlc[3]), N(ohlc[4]), N(change), Pct(change, ohlc[0]),
                    N(stock?.Volume ?? index.Volume), N(stock?.Value ?? index.Value), N(stock?.Frequency ?? index.Frequency) } }));
            body.Append("<h2>Trades of this run</h2>");
            body.Append(Table(new[] { "Time", "Trade", "B/S", "Price", "Lots", "Shares", "Counterpart" },
                Market.Trades.Where(t => t.StockId == stock?.Id).Select(t => new[] { t.Time.ToString("HH:mm:ss", CultureInfo.InvariantCulture),
                    N(t.TradeNumber), t.BuySell, N(t.Price), N(t.Lots), N(t.Shares), t.CounterpartBroker })));
            return (200, "text/html", Page(title, body.ToString()));
        }

        private (int, string, string) HeatMapPage()
        {
            var body = new StringBuilder("<table><tr><th>Stock</th><th>Name</th><th>Last</th><th>Change</th><th>Change %</th></tr>");
            foreach (Stock stock in Market.Seed.Stocks.OrderByDescending(Market.Change))
            {
                decimal change = stock.Last - stock.PrevClose;
                string colour = change > 0 ? "#b6e3b6" : change < 0 ? "#f2b8b8" : "#e0e0e0";
                body.Append("<tr style=\"background:" + colour + "\"><td>" + E(stock.Id) + "</td><td>" + E(stock.Name) + "</td><td>" + N(stock.Last)
                    + "</td><td>" + N(change) + "</td><td>" + Pct(change, stock.PrevClose) + "</td></tr>");
            }
            return (200, "text/html", Page("Heat map", body.Append("</table>").ToString()));
        }

        /// <summary>The stock asked and its seed profile (the seed holds no income-statement figures).</summary>
        private (int, string, string) ProfilePage(string what, string code, string userId)
        {
            Stock stock = Market.FindStock(code);
            if (stock == null)
                return (404, "text/html", Page(what + " " + code, P("Unknown stock " + code + ".")));
            var body = new StringBuilder(P(stock.Id + ": " + stock.Name + ". User ID: " + userId));
            JsonNode profile = Profile(code);
            if (what != "Company profile")
                body.Append(P("The stand-in's seed holds no income-statement figures; its profile of the stock follows."));
            if (profile == null)
                body.Append(P("The stand-in's seed holds no profile of " + stock.Id + "."));
            foreach (KeyValuePair<string, JsonNode> part in profile?.AsObject() ?? new JsonObject())
            {
                if (part.Key == "StockID")
                    continue;
                body.Append("<h2>" + E(part.Key) + "</h2>");
                if (part.Value is JsonArray rows)
                {
                    string[] columns = rows.SelectMany(r => r.AsObject().Select(f => f.Key)).Distinct().ToArray();
                    body.Append(Table(columns, rows.Select(r => columns.Select(c => r[c]?.ToString() ?? "").ToArray())));
                }
                else
                    body.Append(P(part.Value?.ToString() ?? ""));
            }
            return (200, "text/html", Page(what + " " + stock.Id, body.ToString()));
        }

        /// <summary>
        /// A report of the user's clients, as the RT client list gives them. The statement shows cash and holdings, the activities this run's trades.
        /// </summary>
        private (int, string, string) ReportPage(string path, string userId)
        {
            string report = Path.GetFileNameWithoutExtension(path);
            var body = new StringBuilder(P("User ID: " + userId));
            foreach (Client client in Market.ClientsOf(userId))
            {
                body.Append("<h2>" + E(client.Id + " " + client.Name) + "</h2>");
                List<Trade> trades = Market.Trades.Where(t => t.ClientId == client.Id).ToList();
                if (report == "clientStatement")
                {
                    decimal cash = client.Deposit + client.Ac + client.TodaySell - client.TodayBuy - client.Interest;
                    body.Append(Table(new[] { "Deposit", "AC", "Interest", "Bought today (T+2)", "Sold today (T+2)", "Cash at T+2", "Trade limit" },
                        new[] { new[] { N(client.Deposit), N(client.Ac), N(client.Interest), N(client.TodayBuy), N(client.TodaySell), N(cash), N(Market.TradeLimit(client)) } }));
                    body.Append(Table(new[] { "Stock", "Shares", "Avg price", "Last", "Market value", "Unrealized" },
                        client.Holdings.Where(h => h.Shares != 0).Select(h =>
                        {
                            decimal last = Market.FindStock(h.Stock)?.Last ?? 0;
                            return new[] { h.Stock, N(h.Shares), N(h.AvgPrice), N(last), N(h.Shares * last), N(h.Shares * (last - h.AvgPrice)) };
                        })));
                }
                else if (report == "clientStockActivity")
                {
                    body.Append(Table(new[] { "Stock", "Bought shares", "Bought value", "Sold shares", "Sold value", "Net shares" },
                        trades.GroupBy(t => t.StockId).Select(g =>
                        {
                            long bought = g.Where(t => t.BuySell == "B").Sum(t => t.Shares), sold = g.Where(t => t.BuySell != "B").Sum(t => t.Shares);
                            return new[] { g.Key, N(bought), N(g.Where(t => t.BuySell == "B").Sum(t => t.Amount)), N(sold), N(g.Where(t => t.BuySell != "B").Sum(t => t.Amount)), N(bought - sold) };
                        })));
                }
                else
                {
                    body.Append(Table(new[] { "Time", "Trade", "Order", "B/S", "Stock", "Price", "Lots", "Shares", "Amount", "Counterpart" },
                        trades.Select(t => new[] { t.Time.ToString("HH:mm:ss", CultureInfo.InvariantCulture), N(t.TradeNumber), t.OrderId, t.BuySell, t.StockId,
                            N(t.Price), N(t.Lots), N(t.Shares), N(t.Amount), t.CounterpartBroker })));
                }
            }
            return (200, "text/html", Page(report, body.ToString()));
        }

        private static (int, string, string) ForgotPage(string title, string userId)
        {
            return (200, "text/html", Page(title, P(string.IsNullOrEmpty(userId) ? "No user ID was asked." : "User ID: " + userId)
                + P("The stand-in resets nothing.")));
        }

        private static string Page(string title, string body)
        {
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + E(title) + "</title>"
                + "<style>body{font-family:sans-serif}table{border-collapse:collapse}td,th{border:1px solid #999;padding:2px 6px}</style></head><body>"
                + "<p><i>BrokerServer stand-in: a development page, not the broker's site.</i></p><h1>" + E(title) + "</h1>" + body + "</body></html>";
        }

        private static string Table(string[] headers, IEnumerable<string[]> rows)
        {
            var html = new StringBuilder("<table><tr>");
            foreach (string header in headers)
                html.Append("<th>" + E(header) + "</th>");
            html.Append("</tr>");
            foreach (string[] row in rows)
                html.Append("<tr>" + string.Concat(row.Select(cell => "<td>" + E(cell) + "</td>")) + "</tr>");
            return html.Append("</table>").ToString();
        }

        private static string P(string text) => "<p>" + E(text) + "</p>";
        private static string E(string text) => WebUtility.HtmlEncode(text ?? "");
        private static string N(decimal value) => value.ToString("#,0.##", CultureInfo.InvariantCulture);
        private static string Pct(decimal change, decimal previous) => Num.Pct(Market.Percent(change, previous));
    }
}
