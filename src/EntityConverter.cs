/*
 * Converts parsed glyph contours into painter-side character objects, one method per outline
 * format. The OpenType path keeps only on-curve points and attaches each one's neighbouring
 * control points as handles. The TrueType path copies every point and inserts a synthesized
 * on-curve midpoint between consecutive control points. Both methods drop contours that yield no
 * points, and neither keeps state.
 */
using System.Drawing;
using FontParserEntity;
using iHawkAppLibrary;
using FontParserPainter.Entity;

namespace FontParserPainter
{
    /// <summary>
    /// Convert entity to entity only used for painting
    /// </summary>
    class EntityConverter
    {
        /// <summary>
        /// When a neighbour is on-curve, the point's own coordinates stand in as that handle,
        /// giving a zero-length handle on that side.
        /// </summary>
        public static OtfCharacter Parser2Painter4Otf(CharInfo charInfo)
        {
            OtfCharacter character = new OtfCharacter();
            foreach (ContourInfo tmpContourInfo in charInfo.ContourInfo)
            {
                OtfContour otfContour = new OtfContour();
                for (int i = 0; i < tmpContourInfo.PointCount; i++)
                {
                    PtInfo pt = tmpContourInfo.PtInfo[i];
                    if (pt.PtType == (int)OTFPointType.OnCurve)
                    {
                        // Neighbour indices wrap modulo PointCount; with 5 points, i=0 gives
                        // predecessor (0-1+5)%5=4 and successor 1.
                        PtInfo prePt = tmpContourInfo.PtInfo[(i - 1 + tmpContourInfo.PointCount) % tmpContourInfo.PointCount];
                        PtInfo nextPt = tmpContourInfo.PtInfo[(i + 1) % tmpContourInfo.PointCount];
                        OtfPoint point = new OtfPoint(new PointF(pt.X, pt.Y),
                            prePt.PtType == (int)OTFPointType.OnCurve ? new PointF(pt.X, pt.Y) : new PointF(prePt.X, prePt.Y),
                            nextPt.PtType == (int)OTFPointType.OnCurve ? new PointF(pt.X, pt.Y) : new PointF(nextPt.X, nextPt.Y));
                        otfContour.Add(point);
                    }
                }
                // A contour whose points are all off-curve, or which has no points, produces
                // nothing and is skipped.
                if (otfContour.Count > 0)
                {
                    character.Add(otfContour);
                }
            }
            return character;
        }

        public static TtfCharacter Parser2Painter4Ttf(CharInfo charInfo)
        {
            TtfCharacter character = new TtfCharacter();
            foreach (ContourInfo tmpContourInfo in charInfo.ContourInfo)
            {
                TtfContour ttfContour = new TtfContour();
                for (int i = 0; i < tmpContourInfo.PointCount; i++)
                {
                    PtInfo pt = tmpContourInfo.PtInfo[i];
                    ttfContour.Add(new TtfPoint(pt.X, pt.Y, pt.PtType));
                    // Two consecutive control points imply an on-curve point halfway between them,
                    // added right after the current point; e.g. (0,0) and (10,20) insert (5,10).
                    if (pt.PtType == (int)TTFPointType.Bezier)
                    {
                        // Wraps, so the last point is paired with point 0.
                        PtInfo nextPt = tmpContourInfo.PtInfo[(i + 1) % tmpContourInfo.PointCount];
                        if (nextPt.PtType == (int)TTFPointType.Bezier)
                        {
                            PointF midPoint = Calculator.GetMidPointF(pt.X, pt.Y, nextPt.X, nextPt.Y);
                            ttfContour.Add(new TtfPoint(midPoint.X, midPoint.Y, (int)TTFPointType.OnCurve));
                        }
                    }
                }
                if (ttfContour.Count > 0)
                {
                    character.Add(ttfContour);
                }
            }
            return character;
        }
    }
}
