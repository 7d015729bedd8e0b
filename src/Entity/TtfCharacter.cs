/*
 * Each outline point has plain coordinates and an integer flag, and contours and characters are
 * lists of these points. MainPainter reads the flag to join neighbouring points either by a
 * straight line or by a quadratic curve.
 */
using System.Collections.Generic;

namespace FontParserPainter.Entity
{
    class TtfCharacter : List<TtfContour> { }

    class TtfContour : List<TtfPoint> { }

    class TtfPoint
    {
        /// <summary>
        /// 横坐标
        /// </summary>
        public float X { get; }

        /// <summary>
        /// 纵坐标
        /// </summary>
        public float Y { get; }

        /// <summary>
        /// 坐标标记
        /// <para>0x01：直线点</para>
        /// <para>0x00：贝塞尔点</para>
        /// </summary>
        public int PointType { get; }

        public TtfPoint(float x, float y, int pointType)
        {
            X = x;
            Y = y;
            PointType = pointType;
        }
    }
}
