using System.Collections.Generic;

namespace FontParserEntity
{
    /// <summary>
    /// A parsed font: its head info and its glyphs.
    /// </summary>
    public class CharsInfo
    {
        /// <summary>
        /// "TrueType" or "OpenType"
        /// </summary>
        public string Type { get; set; }

        public HeadInfo HeadInfo { get; set; }

        public List<CharInfo> CharInfo { get; set; } = new List<CharInfo>();
    }
}
