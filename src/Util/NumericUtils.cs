using System;
using System.Globalization;

namespace QuavoRix.Util
{
    class NumericUtils
    {
        /// <summary>
        /// Parses en-US text and formats it en-US with thousands separators and two decimals:
        /// "1234.5" gives "1,234.50".
        /// </summary>
        public static string StringNumberFormat(string val)
        {
            CultureInfo ci = new CultureInfo("en-US");
            return Double.Parse(val, ci.NumberFormat).ToString("N2", ci);
        }

        /// <summary>
        /// As StringNumberFormat, as an amount: "1234.5" gives "$1,234.50".
        /// </summary>
        public static string StringCurrencyFormat(string val)
        {
            CultureInfo ci = new CultureInfo("en-US");
            return Double.Parse(val, ci.NumberFormat).ToString("C2", ci);
        }
    }
}
