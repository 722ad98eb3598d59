using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MaterialUI
{
    public static class IconDecoder
    {
        #region Members

        private static MatchEvaluator m_MatchEvaluator = m => ((Char)int.Parse(m.Groups["Value"].Value, NumberStyles.HexNumber)).ToString();
        private static Regex m_RegExpression = new Regex(@"\\u(?<Value>[a-fA-F0-9]{4})");

        #endregion

        #region Public Methods

        ///<summary> Decode a string. Use this only if you add unicode value in the inspector. </summary>
        public static string Decode(string value)
        {
            // Null or empty input gives an empty string, never null.
            if (String.IsNullOrEmpty(value))
            {
                return String.Empty;
            }

            return m_RegExpression.Replace(value, m_MatchEvaluator);
        }

        #endregion
    }
}
