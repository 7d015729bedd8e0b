/*
 * Finds the position of a glyph entry in a CharsInfo by matching its Unicode field, which holds
 * one value or a '|'-separated set. The character overload converts to Unicode hex and delegates;
 * -1 means no match.
 */
using iHawkAppLibrary;
using FontParserEntity;
using System.Linq;

namespace FontParserPainter
{
    public class Common
    {
        public static int GetCharInfoIndexByUnicode(CharsInfo charsInfo, string unicodeHex)
        {
            var keyUnicodeChar = UniChaConverter.Unicode2Unicode(unicodeHex).ToString();
            var index = -1;
            foreach (var item in charsInfo.CharInfo)
            {
                // && binds tighter than ||, so an entry matches on exact equality or when any
                // '|'-separated part equals the key.
                if ((!item.Unicode.Contains('|'))
                    && (item.Unicode == keyUnicodeChar)
                    || (item.Unicode.Split('|').Contains(keyUnicodeChar)))
                {
                    index = charsInfo.CharInfo.IndexOf(item);
                    break;
                }
            }

            return index;
        }

        public static int GetCharInfoIndexByCha(CharsInfo charsInfo, string cha)
        {
            return GetCharInfoIndexByUnicode(charsInfo, UniChaConverter.Character2Unicode(cha));
        }
    }
}
