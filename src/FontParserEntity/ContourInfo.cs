using System.Collections.Generic;

namespace FontParserEntity
{
    /// <summary>
    /// One closed contour of a glyph.
    /// </summary>
    public class ContourInfo
    {
        public int PointCount { get; set; }

        public List<PtInfo> PtInfo { get; set; } = new List<PtInfo>();
    }
}
