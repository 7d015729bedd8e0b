// Replacement of the maker's iHawkAppLibrary (not to be had): only the members FontParserPainter calls.
using System;

namespace iHawkAppLibrary
{
    /// <summary>
    /// Converts between characters and their Unicode code points.
    /// </summary>
    public static class UniChaConverter
    {
        /// <summary>
        /// The code point of the string's first character in hex, e.g. "A" gives "0041"
        /// </summary>
        public static string Character2Unicode(string cha)
        {
            int codePoint = char.IsSurrogatePair(cha, 0) ? char.ConvertToUtf32(cha, 0) : cha[0];
            return codePoint.ToString("X4");
        }

        /// <summary>
        /// The hex code point as a number, e.g. "0041" gives 65
        /// </summary>
        public static int Unicode2Unicode(string unicodeHex)
        {
            return Convert.ToInt32(unicodeHex, 16);
        }
    }
}
