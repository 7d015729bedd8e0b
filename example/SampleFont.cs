using System.Collections.Generic;
using System.Linq;
using FontParserEntity;

namespace FontParserPainter.Example
{
    /// <summary>
    /// A small TrueType font built by hand, as a font parser would fill it.
    /// </summary>
    public static class SampleFont
    {
        /// <summary>
        /// Em 1000: an 'L' of straight lines and an 'O' of quadratic curves with a hole, the 'O'
        /// also standing for the Greek capital Omicron (927)
        /// </summary>
        public static CharsInfo TrueType()
        {
            const int on = (int)TTFPointType.OnCurve, off = (int)TTFPointType.Bezier;
            return new CharsInfo
            {
                Type = "TrueType",
                HeadInfo = new HeadInfo { MaxRect = "0,-200,1000,1000", Em = 1000 },
                CharInfo = new List<CharInfo>
                {
                    Glyph("76", "100,0,500,700", 600,
                        Contour(100, 0, on, 100, 700, on, 200, 700, on, 200, 100, on, 600, 100, on, 600, 0, on)),
                    // Two control points in a row imply the on-curve point halfway between them.
                    Glyph("79|927", "50,0,700,700", 800,
                        Contour(400, 0, on, 50, 0, off, 50, 700, off, 400, 700, on, 750, 700, off, 750, 0, off),
                        Contour(400, 150, on, 600, 150, off, 600, 550, off, 400, 550, on, 200, 550, off, 200, 150, off)),
                },
            };
        }

        public static CharInfo Glyph(string unicode, string section, int adWidth, params ContourInfo[] contours)
        {
            return new CharInfo
            {
                Unicode = unicode,
                Section = section,
                AdWidth = adWidth,
                ContourCount = contours.Length,
                ContourInfo = contours.ToList(),
            };
        }

        /// <summary>
        /// A contour from x, y, point type triples
        /// </summary>
        public static ContourInfo Contour(params int[] xyTypes)
        {
            var contour = new ContourInfo();
            for (int i = 0; i < xyTypes.Length; i += 3)
            {
                contour.PtInfo.Add(new PtInfo { X = xyTypes[i], Y = xyTypes[i + 1], PtType = xyTypes[i + 2] });
            }
            contour.PointCount = contour.PtInfo.Count;
            return contour;
        }
    }
}
