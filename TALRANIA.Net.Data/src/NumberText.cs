using System.Globalization;

namespace TALRANIA.Net.Util
{
    /// <summary>
    /// Numbers as the frames carry them: invariant text, group separators allowed ("1,250").
    /// Empty or unreadable text is 0.
    /// </summary>
    internal static class NumberText
    {
        public static double Parse(string text)
        {
            double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double x);
            return x;
        }

        public static string Format(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
