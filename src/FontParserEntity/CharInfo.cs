using System.Collections.Generic;

namespace FontParserEntity
{
    /// <summary>
    /// One glyph of a parsed font.
    /// </summary>
    public class CharInfo
    {
        /// <summary>
        /// The decimal code points mapped to the glyph, several separated by '|'
        /// </summary>
        public string Unicode { get; set; }

        /// <summary>
        /// The glyph bounds as "x,y,width,height" in font units
        /// </summary>
        public string Section { get; set; }

        /// <summary>
        /// The advance width in font units
        /// </summary>
        public int AdWidth { get; set; }

        public int ContourCount { get; set; }

        public List<ContourInfo> ContourInfo { get; set; } = new List<ContourInfo>();
    }
}
