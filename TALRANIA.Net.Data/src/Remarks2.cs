using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TALRANIA.Net.Common.Message.RegularTrading;

namespace TALRANIA.Net.Data
{
    /// <summary>
    /// Reads a stock's Remarks2 text: its special-notation letters, then '|', then the id of its
    /// sub-industry (for example "X|B121").
    /// </summary>
    public static class Remarks2
    {
        public class SubIndustry
        {
            public SubIndustry(string id, string value)
            {
                Id = id;
                Value = value;
            }

            public string Id { get; }
            public string Value { get; }
        }

        /// <summary>The sub-industries a stock can be filtered by; filled by ListSubIndustry_Init.</summary>
        public static List<SubIndustry> ListSubIndustry { get; } = new List<SubIndustry>();

        public static void ListSubIndustry_Init()
        {
            ListSubIndustry.Clear();
            foreach (var entry in StockRemarks.SubIndustries)
                ListSubIndustry.Add(new SubIndustry(entry.Key, entry.Value));
        }

        /// <summary>The special-notation letters of a Remarks2 text; "" when it has none.</summary>
        public static string GetNotasiKhusus(string remarks2)
        {
            string notation = (remarks2 ?? "").Split('|')[0];
            return new string(notation.Where(StockRemarks.Notations.ContainsKey).ToArray());
        }

        /// <summary>The meaning of each notation letter, each followed by '|'.</summary>
        public static string GetNotasiKhususRemark(string notasi)
        {
            var text = new StringBuilder();
            foreach (char letter in notasi ?? "")
                if (StockRemarks.Notations.TryGetValue(letter, out string meaning))
                    text.Append(meaning).Append('|');
            return text.ToString();
        }
    }

    public static class S21plus
    {
        /// <summary>
        /// HMAC-SHA256 of text keyed with key, as upper-case hex.
        /// </summary>
        public static string EncryptHash(string text, string key)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key ?? "")))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
                var hex = new StringBuilder();
                foreach (byte b in hash)
                    hex.Append(b.ToString("X2"));
                return hex.ToString();
            }
        }
    }
}

namespace TALRANIA.Net.Common.Message.RegularTrading
{
    /// <summary>
    /// The code tables behind Remarks2: the exchange's special-notation letters and the
    /// sub-industry ids.
    /// </summary>
    internal static class StockRemarks
    {
        public static readonly Dictionary<char, string> Notations = new Dictionary<char, string>
        {
            ['B'] = "Bankruptcy petition against the company",
            ['M'] = "Moratorium of debt payment",
            ['E'] = "Negative equity in the latest financial report",
            ['A'] = "Adverse opinion on the latest financial report",
            ['D'] = "Disclaimer opinion on the latest financial report",
            ['L'] = "Late submission of the financial report",
            ['S'] = "Latest financial report shows no revenue",
            ['C'] = "Lawsuit against the company",
            ['Q'] = "Restriction on trading activity",
            ['Y'] = "No public expose held in the last 6 months",
            ['F'] = "Light administrative sanction",
            ['G'] = "Medium administrative sanction",
            ['V'] = "Heavy administrative sanction",
            ['X'] = "Watchlist: full call auction",
        };

        public static readonly Dictionary<string, string> SubIndustries = new Dictionary<string, string>
        {
            ["A111"] = "Oil & Gas Production & Refinery",
            ["A211"] = "Coal Production",
            ["B111"] = "Basic Chemicals",
            ["B121"] = "Metal & Mineral Production",
            ["C111"] = "Food & Beverages",
            ["D111"] = "Banks",
            ["E111"] = "Telecommunication Service",
            ["F111"] = "Automobiles & Components",
            ["G111"] = "Plantation & Crops",
        };
    }
}
