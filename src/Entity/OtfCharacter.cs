/*
 * Each outline point is an anchor with two control handles, and a handle counts as present
 * whenever it differs from the anchor in X or Y. A character is a list of contours, and a contour
 * is a list of points. MainPainter turns each pair of neighbouring points into a cubic Bezier when
 * either facing handle exists, and into a straight line when neither does.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FontParserPainter.Entity
{
    class OtfCharacter : List<OtfContour> { }

    class OtfContour : List<OtfPoint> { }

    class OtfPoint
    {
        /// <summary>
        /// 主点坐标
        /// </summary>
        public PointF Anchor { get; }

        /// <summary>
        /// 左侧控制点坐标
        /// </summary>
        public PointF LeftHand { get; }

        /// <summary>
        /// 右侧控制点坐标
        /// </summary>
        public PointF RightHand { get; }

        /// <summary>
        /// 判断是否存在左侧控制点
        /// </summary>
        public bool HasLeftHand => Math.Abs(LeftHand.X - Anchor.X) > 0 || Math.Abs(LeftHand.Y - Anchor.Y) > 0;

        /// <summary>
        /// 判断是否存在右侧控制点
        /// </summary>
        public bool HasRightHand => Math.Abs(RightHand.X - Anchor.X) > 0 || Math.Abs(RightHand.Y - Anchor.Y) > 0;

        /// <summary>
        /// Lets a point be built from three PointF values; it copies their coordinates into the
        /// float constructor.
        /// </summary>
        public OtfPoint(PointF anchor, PointF leftHand, PointF rightHand) : this(anchor.X, anchor.Y, leftHand.X, leftHand.Y, rightHand.X, rightHand.Y) { }

        /// <summary>
        /// A handle passed equal to the anchor means that handle is absent, because HasLeftHand and
        /// HasRightHand compare each handle against Anchor.
        /// </summary>
        public OtfPoint(float anchorX, float anchorY, float leftHandX, float leftHandY, float rightHandX, float rightHandY)
        {
            Anchor = new PointF(anchorX, anchorY);
            LeftHand = new PointF(leftHandX, leftHandY);
            RightHand = new PointF(rightHandX, rightHandY);
        }
    }
}
