/*
 * Builds an SVG document holding one glyph's outline from parsed font data. The font bounding box
 * from MaxRect sets the initial size. Each contour is first flipped vertically by the private
 * coordinate helpers, then walked point by point to emit move, line, curve and close segments:
 * quadratic for TrueType, cubic for OpenType. Width and view box are then refitted to the glyph's
 * advance width and section rectangle. The list overload renders each distinct index once through
 * the single-glyph overload.
 */
using FontParserEntity;
using iHawkAppLibrary;
using Svg;
using Svg.Pathing;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace FontParserPainter
{
    static class FontSvgConverter
    {
        /// <summary>
        /// Parse char info to svg using char info and glyph index
        /// </summary>
        /// <param name="charsInfo">the object of the chars info</param>
        /// <param name="glyphIndex">the glyph index</param>
        /// <returns>Svg document</returns>
        public static SvgDocument FontParserEntity2Svg(CharsInfo charsInfo, int glyphIndex)
        {
            // Out-of-range indices give null, so callers must check.
            if ((glyphIndex < 0) || (glyphIndex >= charsInfo.CharInfo.Count)) return null;
            // Four comma-separated integers read as x, y, width, height; int.Parse throws on
            // malformed text and list[3] throws if fewer than four values exist.
            List<int> list = charsInfo.HeadInfo.MaxRect.Split(',').Select(int.Parse).ToList();
            Rectangle fontBoundingBox = new Rectangle(list[0], list[1], list[2], list[3]);

            SvgDocument svgDocument = new SvgDocument
            {
                X = 0,
                Y = 0,
                Width = fontBoundingBox.Width,
                Height = fontBoundingBox.Height,
                ViewBox = new SvgViewBox(0f, 0f, fontBoundingBox.Width, fontBoundingBox.Height),
            };//init font svg document

            CharInfo charInfo = charsInfo.CharInfo[glyphIndex];
            // This early return keeps the font-box width rather than the advance width.
            if (charInfo.ContourCount <= 0) return svgDocument;//nothing to add

            SvgPath svgPath = new SvgPath { PathData = new SvgPathSegmentList() };
            // Any other Type value leaves the path empty, yet it is still attached below.
            switch (charsInfo.Type)
            {
                case "TrueType":
                    foreach (ContourInfo tempContourInfo in charInfo.ContourInfo)
                    {
                        ContourInfo contourInfo = ConvertCoordinateForTrueType(tempContourInfo, fontBoundingBox.Y, fontBoundingBox.Height);
                        // The path starts at the first on-curve point, since a contour may begin
                        // with a control point; point 0 is read when there is none, so every
                        // contour must have at least one point.
                        PtInfo startPt = contourInfo.PtInfo.FirstOrDefault(pt => pt.PtType == (int)TTFPointType.OnCurve) ?? contourInfo.PtInfo[0];
                        svgPath.PathData.Add(new SvgMoveToSegment(new PointF(startPt.X, startPt.Y)));

                        // Only on-curve points emit segments: a line when the next point is
                        // on-curve, a quadratic when it is a control point. Since midpoints were
                        // inserted, a control point is always followed by an on-curve point, so
                        // the check below normally passes.
                        for (int i = 0; i < contourInfo.PointCount; i++)
                        {
                            PtInfo curPt = contourInfo.PtInfo[i];
                            PtInfo nextPt = contourInfo.PtInfo[(i + 1) % contourInfo.PointCount];
                            if ((curPt.PtType == (int)TTFPointType.OnCurve) && (nextPt.PtType == (int)TTFPointType.OnCurve))
                            {
                                svgPath.PathData.Add(new SvgLineSegment(new PointF(curPt.X, curPt.Y), new PointF(nextPt.X, nextPt.Y)));
                            }
                            else if ((curPt.PtType == (int)TTFPointType.OnCurve) && (nextPt.PtType == (int)TTFPointType.Bezier))
                            {
                                PtInfo nextNextPt = contourInfo.PtInfo[(i + 2) % contourInfo.PointCount];
                                if (nextNextPt.PtType == (int)TTFPointType.OnCurve)
                                {
                                    svgPath.PathData.Add(new SvgQuadraticCurveSegment(new PointF(curPt.X, curPt.Y), new PointF(nextPt.X, nextPt.Y), new PointF(nextNextPt.X, nextNextPt.Y)));
                                    // Together with the loop's increment this skips the control
                                    // point, so its end point becomes the next current point.
                                    i += 1;
                                }
                            }
                        }
                        svgPath.PathData.Add(new SvgClosePathSegment());
                    }
                    break;
                case "OpenType":
                    foreach (ContourInfo tempContourInfo in charInfo.ContourInfo)
                    {
                        ContourInfo contourInfo = ConvertCoordinateForOpenType(tempContourInfo, fontBoundingBox.Y, fontBoundingBox.Height);
                        // The path is moved to point 0 whatever its type.
                        svgPath.PathData.Add(new SvgMoveToSegment(new PointF(contourInfo.PtInfo[0].X, contourInfo.PtInfo[0].Y)));
                        for (int i = 0; i < contourInfo.PointCount; i++)
                        {
                            PtInfo curPt = contourInfo.PtInfo[i];
                            PtInfo nextPt = contourInfo.PtInfo[(i + 1) % contourInfo.PointCount];
                            if ((curPt.PtType == (int)OTFPointType.OnCurve) && (nextPt.PtType == (int)OTFPointType.OnCurve))
                            {
                                svgPath.PathData.Add(new SvgLineSegment(new PointF(curPt.X, curPt.Y), new PointF(nextPt.X, nextPt.Y)));
                            }
                            else if ((curPt.PtType == (int)OTFPointType.OnCurve) && (nextPt.PtType == (int)OTFPointType.OffCurve))
                            {
                                // A cubic takes two control points and an end point, all wrapping;
                                // with 4 points and i=1, indices are 2, 3 and 0.
                                PtInfo thirdPt = contourInfo.PtInfo[(i + 2) % contourInfo.PointCount];
                                PtInfo fourthPt = contourInfo.PtInfo[(i + 3) % contourInfo.PointCount];
                                svgPath.PathData.Add(new SvgCubicCurveSegment(new PointF(curPt.X, curPt.Y), new PointF(nextPt.X, nextPt.Y), new PointF(thirdPt.X, thirdPt.Y), new PointF(fourthPt.X, fourthPt.Y)));
                                // Skips both control points so the end point starts the next
                                // segment.
                                i += 2;
                            }
                        }
                        svgPath.PathData.Add(new SvgClosePathSegment());
                    }
                    break;
                default:
                    break;
            }
            //set svg document Size and ViewBox for the glyph
            svgDocument.Width = charInfo.AdWidth;
            // Section is parsed the same way as MaxRect. The view box starts at the smaller of 0
            // and the section's x, so outlines left of the origin stay visible, and spans the
            // larger of advance width and section width. Example: AdWidth 500, section
            // "-20,0,540,700" gives view box x -20, width 540, font-box height.
            list = charInfo.Section.Split(',').Select(int.Parse).ToList();
            Rectangle section = new Rectangle(list[0], list[1], list[2], list[3]);
            svgDocument.ViewBox = new SvgViewBox(
                System.Math.Min(svgDocument.X, section.X),
                svgDocument.Y, System.Math.Max(svgDocument.Width, section.Width),
                svgDocument.Height);

            // The path is wrapped in a group that becomes the document's child.
            SvgGroup svgGroup = new SvgGroup();
            svgGroup.Children.Add(svgPath);
            svgDocument.Children.Add(svgGroup);
            return svgDocument;
        }

        /// <summary>
        /// Empty list gives null; repeated indices are rendered once because the dictionary key is
        /// checked first.
        /// </summary>
        public static SvgDocument FontParserEntity2Svg(CharsInfo charsInfo, List<int> glyphIndexList)
        {
            if (glyphIndexList.Count == 0) return null;

            SvgDocument svgDocument = new SvgDocument();
            Dictionary<int, SvgDocument> dictionary = new Dictionary<int, SvgDocument>();
            foreach (int index in glyphIndexList)
            {
                if (!dictionary.ContainsKey(index))
                {
                    dictionary.Add(index, FontParserEntity2Svg(charsInfo, index));
                }
            }
            return svgDocument;
        }

        /// <summary>
        /// Flips every point and inserts an on-curve midpoint between each pair of consecutive
        /// control points, including the wrap from last to first. Rounding adds 0.5 then truncates,
        /// which rounds halves up for positive values but moves negatives toward zero, e.g. -2.7
        /// becomes -2.
        /// </summary>
        private static ContourInfo ConvertCoordinateForTrueType(ContourInfo contourInfo, int ymin, int height)
        {
            ContourInfo result = new ContourInfo();
            for (int i = 0; i < contourInfo.PointCount; i++)
            {
                PtInfo curPt = contourInfo.PtInfo[i];
                PointF point = Convert(curPt.X, curPt.Y, ymin, height);
                result.PtInfo.Add(new PtInfo()
                {
                    PtType = curPt.PtType,
                    X = (int)(point.X + 0.5),
                    Y = (int)(point.Y + 0.5),
                });
                if (curPt.PtType != (int)TTFPointType.OnCurve)
                {
                    PtInfo nextPt = contourInfo.PtInfo[(i + 1) % contourInfo.PointCount];
                    if (nextPt.PtType != (int)TTFPointType.OnCurve)
                    {
                        // The midpoint is taken from unflipped coordinates; the flip is linear, so
                        // this equals the midpoint of the flipped points.
                        point = Convert(Calculator.GetMidPointF(curPt.X, curPt.Y, nextPt.X, nextPt.Y), ymin, height);
                        result.PtInfo.Add(new PtInfo()
                        {
                            PtType = (int)TTFPointType.OnCurve,
                            X = (int)(point.X + 0.5),
                            Y = (int)(point.Y + 0.5),
                        });
                    }
                }
            }

            // Reset because inserted midpoints make the list longer than the source PointCount.
            result.PointCount = result.PtInfo.Count;
            return result;
        }

        /// <summary>
        /// Same flip and rounding with no point insertion; iterates the whole PtInfo list rather
        /// than PointCount.
        /// </summary>
        private static ContourInfo ConvertCoordinateForOpenType(ContourInfo contourInfo, int ymin, int height)
        {
            ContourInfo result = new ContourInfo();
            foreach (var pt in contourInfo.PtInfo)
            {
                var point = Convert(pt.X, pt.Y, ymin, height);
                result.PtInfo.Add(new PtInfo()
                {
                    PtType = pt.PtType,
                    X = (int)(point.X + 0.5),
                    Y = (int)(point.Y + 0.5),
                });
            }

            result.PointCount = result.PtInfo.Count;
            return result;
        }

        private static PointF Convert(PointF point, int ymin, int height)
        {
            return Convert(point.X, point.Y, ymin, height);
        }

        /// <summary>
        /// Maps font y (upward) to SVG y (downward): y' = height - (y - ymin). With ymin -200 and
        /// height 1000, y=800 maps to 0 (top) and y=-200 maps to 1000 (bottom).
        /// </summary>
        private static PointF Convert(float x, float y, int ymin, int height)
        {
            return new PointF(x, height - (y - ymin));
        }
    }
}
