// Replacement of the maker's iHawkAppLibrary (not to be had): only the members FontParserPainter calls.
using System.Drawing;

namespace iHawkAppLibrary
{
    /// <summary>
    /// Geometry helpers for glyph outlines.
    /// </summary>
    public static class Calculator
    {
        /// <summary>
        /// The point halfway between (x1, y1) and (x2, y2)
        /// </summary>
        public static PointF GetMidPointF(float x1, float y1, float x2, float y2)
        {
            return new PointF((x1 + x2) / 2.0f, (y1 + y2) / 2.0f);
        }

        /// <summary>
        /// The segmentCount + 1 points of the quadratic Bezier curve p0, p1, p2 at t = 0, 1/segmentCount, ..., 1
        /// </summary>
        public static PointF[] CalcBezierQPoints(PointF p0, PointF p1, PointF p2, int segmentCount)
        {
            var points = new PointF[segmentCount + 1];
            for (int i = 0; i <= segmentCount; i++)
            {
                float t = (float)i / segmentCount;
                float u = 1 - t;
                points[i] = new PointF(
                    u * u * p0.X + 2 * u * t * p1.X + t * t * p2.X,
                    u * u * p0.Y + 2 * u * t * p1.Y + t * t * p2.Y);
            }
            return points;
        }
    }
}
