/*
 * Renders glyphs from a parsed font in two ways. The first converts a glyph to SVG and returns it
 * as an image, a stream or a file. The second draws outlines directly onto a Graphics: each text
 * character is turned into a decimal code string, and the CharInfo whose Unicode field lists that
 * code is found. That entry becomes a TrueType or OpenType contour list, chosen by the font's Type
 * string, and its contours are merged into one winding-mode path and filled. Every point passes
 * through ConvertPointCoor, which scales by target size over Em, adds the layout offset and flips
 * y around the rectangle's middle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using FontParserEntity;
using FontParserPainter.Entity;
using iHawkAppLibrary;
using Svg;

namespace FontParserPainter
{
    public class MainPainter
    {
        /// <summary>
        /// The parsed font shared by every method; it is set once in the constructor and only read
        /// afterwards.
        /// </summary>
        private readonly CharsInfo _charsInfo;

        public MainPainter(CharsInfo charsInfo)
        {
            _charsInfo = charsInfo;
        }

        /// <summary>
        /// 按最大尺寸绘制字形图片
        /// </summary>
        public Image GetGlyphImage(int glyphIndex, SizeF maxSize)
        {
            var svgDocument = FontSvgConverter.FontParserEntity2Svg(_charsInfo, glyphIndex);
            // No image is returned when the converter yields no document.
            if (svgDocument == null)
            {
                return null;
            }

            //计算出最小比例, 缩小然后进行渲染
            float ratio = Math.Min(maxSize.Width / svgDocument.Width, maxSize.Height / svgDocument.Height);
            // Both sides use the same ratio, so the aspect is kept. For example, maxSize 200x100
            // with a 400x400 document gives min(0.5, 0.25) = 0.25, which renders at 100x100. A
            // ratio above 1 enlarges the image.
            svgDocument.Width *= ratio;
            svgDocument.Height *= ratio;

            return svgDocument.Draw();
        }

        /// <summary>
        /// 获取 svg 文件的流
        /// </summary>
        public Stream GetGlyphSvgStream(int glyphIndex)
        {
            // The stream is returned rewound to its start, ready to read. When the converter
            // returns null, the stream comes back empty.
            Stream svgStream = new MemoryStream();

            var svgDocument = FontSvgConverter.FontParserEntity2Svg(_charsInfo, glyphIndex);
            svgDocument?.Write(svgStream, true);
            svgStream.Position = 0;

            return svgStream;
        }

        /// <summary>
        /// 获取 svg 文件的流
        /// </summary>
        public Stream GetGlyphSvgStream(int glyphIndex, Color fillColor)
        {
            Stream svgStream = new MemoryStream();

            var svgDocument = FontSvgConverter.FontParserEntity2Svg(_charsInfo, glyphIndex);
            if (svgDocument == null)
            {
                // With no document, the new empty stream comes back at position 0, and the colour
                // is ignored.
                return svgStream;
            }

            // The fill colour is set on the root document before it is written, so it goes into
            // the serialized SVG.
            svgDocument.Fill = new SvgColourServer(fillColor);
            svgDocument.Write(svgStream, true);
            svgStream.Position = 0;

            return svgStream;
        }

        /// <summary>
        /// 通过文件的方式绘制图片
        /// </summary>
        public void GetGlyphSvgFile(int glyphIndex, string imgFileName)
        {
            var svgDocument = FontSvgConverter.FontParserEntity2Svg(_charsInfo, glyphIndex);
            // When the converter yields no document, nothing is written and no file is created.
            svgDocument?.Write(imgFileName, true);
        }

        /// <summary>
        /// 将字体库中的单字符绘制到现有画布上
        /// </summary>
        public void DrawChar(Graphics graphics, string cha, RectangleF rectangle, Color fillColor)
        {
            // Null, empty or whitespace-only input draws nothing, not even the placeholder box.
            if (string.IsNullOrWhiteSpace(cha))
            {
                return;
            }

            // Only the first char of the string is drawn.
            if (cha.Length > 1)
            {
                cha = cha.Substring(0, 1);
            }

            int unicode = UniChaConverter.Unicode2Unicode(UniChaConverter.Character2Unicode(cha));
            string unicodeString = unicode.ToString();

            // An entry's Unicode field may list several decimal codes separated by '|', and a
            // match must equal one whole entry. For example, "65|97" matches "97" but not "9". The
            // first matching CharInfo wins.
            var charInfo = _charsInfo.CharInfo.FirstOrDefault(item =>
            {
                return item.Unicode.Contains("|") ? item.Unicode.Split('|').Contains(unicodeString) : item.Unicode == unicodeString;
            });
            // A character with no glyph is drawn as an outlined box with both diagonals in the
            // fill colour, instead of being skipped.
            if (charInfo == null)
            {
                using (Pen pen = new Pen(fillColor))
                {
                    graphics.DrawRectangle(pen, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);

                    //绘制两条对角线
                    graphics.DrawLine(pen, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                    graphics.DrawLine(pen, rectangle.Left, rectangle.Bottom, rectangle.Right, rectangle.Top);
                }
                return;
            }

            // If Section does not parse as a rectangle, nothing is drawn.
            var section = ConvertRectangle(charInfo.Section);
            if (!(section is Rectangle sectionRectangle))
            {
                return;
            }

            // The Em square is fitted into the shorter side. For example, a 100x50 rectangle with
            // Em 1000 gives a scale of 0.05.
            float scaleRatio = Math.Min(rectangle.Width, rectangle.Height) / _charsInfo.HeadInfo.Em;

            // Centres the glyph's section box, then subtracts the section origin so that the box's
            // corner lands on the centred spot. Example: Left 0, Width 100, section X 50, Width
            // 600 and scale 0.05 give 35 - 2.5 = 32.5, so font x 50 maps to 35.
            float offsetX = rectangle.Left + (rectangle.Width - sectionRectangle.Width * scaleRatio) / 2.0f;
            float offsetY = rectangle.Top + (rectangle.Height - sectionRectangle.Height * scaleRatio) / 2.0f;

            offsetX -= sectionRectangle.X * scaleRatio;
            offsetY -= sectionRectangle.Y * scaleRatio;

            // Reflecting y about the rectangle's middle keeps a span that is centred on that
            // middle centred, so the vertical centring above survives the flip.
            float mirrorY = rectangle.Y + rectangle.Height / 2.0f;

            // Type selects the contour conversion, and any value other than these two draws
            // nothing.
            switch (_charsInfo.Type)
            {
                case "TrueType":
                {
                    var ttfCharacter = EntityConverter.Parser2Painter4Ttf(charInfo);
                    // Winding fill applies the nonzero rule to all contours together, so an inner
                    // contour running the opposite way leaves a hole.
                    var totalGraphicsPath = new GraphicsPath(FillMode.Winding);
                    foreach (var ttfContour in ttfCharacter)
                    {
                        var contourGraphicsPath = GetContourGraphicsPath(ttfContour, scaleRatio, offsetX, offsetY, mirrorY);
                        if (contourGraphicsPath != null)
                        {
                            // With connect false, each contour stays its own figure. AddPath
                            // copies the figures, so the contour path can be disposed right after.
                            totalGraphicsPath.AddPath(contourGraphicsPath, false);
                            contourGraphicsPath.Dispose();
                        }
                    }

                    // The merged path and the brush are both disposed once the fill is done.
                    using (totalGraphicsPath)
                    using (var brush = new SolidBrush(fillColor))
                    {
                        graphics.FillPath(brush, totalGraphicsPath);
                    }
                    break;
                }
                case "OpenType":
                {
                    var otfCharacter = EntityConverter.Parser2Painter4Otf(charInfo);
                    // This branch does the same as the TrueType branch, but its contours carry
                    // cubic control handles.
                    var totalGraphicsPath = new GraphicsPath(FillMode.Winding);
                    foreach (var otfContour in otfCharacter)
                    {
                        var contourGraphicsPath = GetContourGraphicsPath(otfContour, scaleRatio, offsetX, offsetY, mirrorY);
                        if (contourGraphicsPath != null)
                        {
                            totalGraphicsPath.AddPath(contourGraphicsPath, false);
                            contourGraphicsPath.Dispose();
                        }
                    }

                    using (totalGraphicsPath)
                    using (var brush = new SolidBrush(fillColor))
                    {
                        graphics.FillPath(brush, totalGraphicsPath);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// 将字体库中的段落绘制到现有画布上
        /// </summary>
        public void DrawParagraph(Graphics graphics, List<string> paragraph, RectangleF rectangle, float lineHeight, float chaHeight, Color fillColor)
        {
            // A null or empty list draws nothing.
            if (paragraph == null || paragraph.Count == 0)
            {
                return;
            }

            // Blank lines are dropped before layout, and characters without a glyph are silently
            // dropped from their line. No placeholder box is drawn here, unlike in DrawChar.
            var charInfos = paragraph
                .Where(line => !string.IsNullOrWhiteSpace(line))
                .Select(line => line
                    .Select(s => UniChaConverter.Unicode2Unicode(UniChaConverter.Character2Unicode(s.ToString())).ToString())
                    .Select(unicode => _charsInfo.CharInfo.FirstOrDefault(item =>
                    {
                        return item.Unicode.Contains("|") ? item.Unicode.Split('|').Contains(unicode) : item.Unicode == unicode;
                    }))
                    .Where(charInfo => charInfo != null)
                    .ToList()
                )
                .ToList();

            // The Em square is scaled to chaHeight, so every glyph shares one scale whatever its
            // own box is.
            float scaleRatio = chaHeight / _charsInfo.HeadInfo.Em;

            // The block height n*chaHeight + (n-1)*(lineHeight-chaHeight) equals chaHeight +
            // (n-1)*lineHeight. For example, 3 lines, chaHeight 20, lineHeight 30, Top 0 and
            // Height 200 give (200 - 80)/2 = 60.
            float offsetY = rectangle.Top + (rectangle.Height - (paragraph.Count * chaHeight + (paragraph.Count - 1) * (lineHeight - chaHeight))) / 2.0f;

            // Subtracting the font-wide MaxRect Y moves the lowest extent of the font onto the
            // block edge. If MaxRect does not parse, this shift is skipped.
            var maxRect = ConvertRectangle(_charsInfo.HeadInfo.MaxRect);
            if (maxRect is Rectangle maxRectangle)
            {
                offsetY -= maxRectangle.Y * scaleRatio;
            }

            // 渲染行
            for (int i = 0; i < charInfos.Count; i++)
            {
                // Line i is placed i*lineHeight below the first line, so dropped blank lines do
                // not leave gaps; the y mirror turns a larger offset into a higher line, so the
                // first line gets the largest.
                DrawString(graphics, charInfos[i], rectangle, scaleRatio, offsetY + (charInfos.Count - 1 - i) * lineHeight, fillColor);
            }
        }

        /// <summary>
        /// 将字库信息绘制到现有图形上下文中， 仅限一行内容
        /// </summary>
        private void DrawString(Graphics graphics, IReadOnlyList<CharInfo> charInfoList, RectangleF rectangle, float scaleRatio, float desY, Color fillColor)
        {
            int totalAdWidth = charInfoList.Sum(charInfo => charInfo.AdWidth);
            // The summed advances are centred horizontally. For example, advances 500 and 600 at
            // scale 0.02 total 22 px, so in a rectangle with Left 0 and Width 100 the line starts
            // at 39.
            float offsetX = rectangle.Left + (rectangle.Width - totalAdWidth * scaleRatio) / 2.0f;

            //文字的横坐标
            var charLeftListX = new List<float> {offsetX};
            for (int i = 1; i < charInfoList.Count; i++)
            {
                // Each pen position is the previous one plus the previous glyph's advance, which
                // gives 39 and then 49 in the example above. Outline x values are added as they
                // are, so each glyph's own side bearing is kept.
                charLeftListX.Add(charLeftListX[i - 1] + charInfoList[i - 1].AdWidth * scaleRatio);
            }

            // All glyphs on the line share one mirror axis and one desY, so they share one
            // baseline.
            float mirrorY = rectangle.Y + rectangle.Height / 2.0f;

            switch (_charsInfo.Type)
            {
                case "TrueType":
                {
                    for (int i = 0; i < charInfoList.Count; i++)
                    {
                        var ttfCharacter = EntityConverter.Parser2Painter4Ttf(charInfoList[i]);

                        var totalGraphicsPath = new GraphicsPath(FillMode.Winding);
                        foreach (var ttfContour in ttfCharacter)
                        {
                            // The pen x of glyph i is used as its x offset, and the y offset is
                            // the same for the whole line.
                            var contourGraphicsPath = GetContourGraphicsPath(ttfContour, scaleRatio, charLeftListX[i], desY, mirrorY);
                            if (contourGraphicsPath != null)
                            {
                                totalGraphicsPath.AddPath(contourGraphicsPath, false);
                                contourGraphicsPath.Dispose();
                            }
                        }

                        //绘制当前字符
                        using (totalGraphicsPath)
                        using (var brush = new SolidBrush(fillColor))
                        {
                            graphics.FillPath(brush, totalGraphicsPath);
                        }
                    }
                    break;
                }
                case "OpenType":
                {
                    for (int i = 0; i < charInfoList.Count; i++)
                    {
                        var otfCharacter = EntityConverter.Parser2Painter4Otf(charInfoList[i]);

                        var totalGraphicsPath = new GraphicsPath(FillMode.Winding);
                        foreach (var otfContour in otfCharacter)
                        {
                            // Same as the TrueType loop, but it uses the cubic-handle contour
                            // overload.
                            var contourGraphicsPath = GetContourGraphicsPath(otfContour, scaleRatio, charLeftListX[i], desY, mirrorY);
                            if (contourGraphicsPath != null)
                            {
                                totalGraphicsPath.AddPath(contourGraphicsPath, false);
                                contourGraphicsPath.Dispose();
                            }
                        }

                        //绘制当前字符
                        using (totalGraphicsPath)
                        using (var brush = new SolidBrush(fillColor))
                        {
                            graphics.FillPath(brush, totalGraphicsPath);
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// 将字体库中的句子绘制到现有画布上，仅限一行
        /// </summary>
        public void DrawString(Graphics graphics, string text, RectangleF rectangle, Color fillColor)
        {
            // Null, empty or whitespace-only text draws nothing.
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            // Uses the same '|'-aware lookup as DrawChar, and drops characters that have no glyph.
            var charInfos = text
                .Select(s => UniChaConverter.Unicode2Unicode(UniChaConverter.Character2Unicode(s.ToString())).ToString())
                .Select(unicode => _charsInfo.CharInfo.FirstOrDefault(item =>
                {
                    return item.Unicode.Contains("|") ? item.Unicode.Split('|').Contains(unicode) : item.Unicode == unicode;
                }))
                .Where(charInfo => charInfo != null)
                .ToList();

            // If no character has a glyph, nothing is drawn.
            if (charInfos.Count == 0)
            {
                return;
            }

            // Gathers the summed advance widths for horizontal centring and the tallest parsed
            // section height for vertical centring. A section that does not parse adds nothing to
            // the height.
            int totalAdWidth = 0;
            int offsetYHeight = 0;
            foreach (var charInfo in charInfos)
            {
                totalAdWidth += charInfo.AdWidth;

                var section = ConvertRectangle(charInfo.Section);
                if (section is Rectangle sectionRectangle)
                {
                    offsetYHeight = Math.Max(offsetYHeight, sectionRectangle.Height);
                }
            }

            // Scale comes from the height alone. When the line is wider than the rectangle,
            // offsetX falls below Left and the line spills out equally on both sides.
            float scaleRatio = rectangle.Height / _charsInfo.HeadInfo.Em;
            float offsetX = rectangle.Left + (rectangle.Width - totalAdWidth * scaleRatio) / 2.0f;

            //文字的横坐标
            var charLeftListX = new List<float> {offsetX};
            for (int i = 1; i < charInfos.Count; i++)
            {
                charLeftListX.Add(charLeftListX[i - 1] + charInfos[i - 1].AdWidth * scaleRatio);
            }

            // Centres a span as tall as the tallest section. Glyph y values are added as they are,
            // and the section Y is not subtracted. For example, Top 0, Height 100, scale 0.1 and a
            // tallest section of 700 give (100 - 70)/2 = 15.
            float desY = rectangle.Top + (rectangle.Height - offsetYHeight * scaleRatio) / 2.0f;
            // Reflection about the rectangle's middle turns font y, which grows upward, into
            // screen y, which grows downward.
            float mirrorY = rectangle.Y + rectangle.Height / 2.0f;

            switch (_charsInfo.Type)
            {
                case "TrueType":
                {
                    for (int i = 0; i < charInfos.Count; i++)
                    {
                        var ttfCharacter = EntityConverter.Parser2Painter4Ttf(charInfos[i]);

                        var totalGraphicsPath = new GraphicsPath(FillMode.Winding);
                        foreach (var ttfContour in ttfCharacter)
                        {
                            var contourGraphicsPath = GetContourGraphicsPath(ttfContour, scaleRatio, charLeftListX[i], desY, mirrorY);
                            if (contourGraphicsPath != null)
                            {
                                totalGraphicsPath.AddPath(contourGraphicsPath, false);
                                contourGraphicsPath.Dispose();
                            }
                        }

                        //绘制当前字符
                        using (totalGraphicsPath)
                        using (var brush = new SolidBrush(fillColor))
                        {
                            graphics.FillPath(brush, totalGraphicsPath);
                        }
                    }
                    break;
                }
                case "OpenType":
                {
                    for (int i = 0; i < charInfos.Count; i++)
                    {
                        var otfCharacter = EntityConverter.Parser2Painter4Otf(charInfos[i]);

                        var totalGraphicsPath = new GraphicsPath(FillMode.Winding);
                        foreach (var otfContour in otfCharacter)
                        {
                            var contourGraphicsPath = GetContourGraphicsPath(otfContour, scaleRatio, charLeftListX[i], desY, mirrorY);
                            if (contourGraphicsPath != null)
                            {
                                totalGraphicsPath.AddPath(contourGraphicsPath, false);
                                contourGraphicsPath.Dispose();
                            }
                        }

                        //绘制当前字符
                        using (totalGraphicsPath)
                        using (var brush = new SolidBrush(fillColor))
                        {
                            graphics.FillPath(brush, totalGraphicsPath);
                        }
                    }
                    break;
                }
            }
        }


        #region 转换成图形

        /// <summary>
        /// Joins each point to the next one, and the last point wraps to the first so the contour
        /// closes. A pair becomes a straight line when neither facing handle exists. Otherwise it
        /// becomes a cubic Bezier whose controls are the left point's RightHand and the right
        /// point's LeftHand, and an absent handle then equals its anchor. An empty contour returns
        /// null, which callers skip.
        /// </summary>
        private static GraphicsPath GetContourGraphicsPath(OtfContour contour, float scaleRatio, float offsetX, float offsetY, float mirrorY)
        {
            if (contour.Count == 0)
            {
                return null;
            }

            var contourGraphicsPath = new GraphicsPath(FillMode.Winding);

            for (int i = 0; i < contour.Count; i++)
            {
                var leftPoint = contour[i];
                var rightPoint = contour[(i + 1) % contour.Count];

                var leftPointF = ConvertPointCoor(leftPoint.Anchor, scaleRatio, offsetX, offsetY, mirrorY);
                var rightPointF = ConvertPointCoor(rightPoint.Anchor, scaleRatio, offsetX, offsetY, mirrorY);

                if (!leftPoint.HasRightHand && !rightPoint.HasLeftHand)
                {
                    contourGraphicsPath.AddLine(leftPointF, rightPointF);
                }
                else
                {
                    var leftHandPointF = ConvertPointCoor(leftPoint.RightHand, scaleRatio, offsetX, offsetY, mirrorY);
                    var rightHandPointF = ConvertPointCoor(rightPoint.LeftHand, scaleRatio, offsetX, offsetY, mirrorY);
                    contourGraphicsPath.AddBezier(leftPointF, leftHandPointF, rightHandPointF, rightPointF);
                }
            }

            return contourGraphicsPath;
        }

        /// <summary>
        /// Only two point patterns add segments: on-curve to on-curve becomes a straight line, and
        /// on-curve, off-curve, on-curve becomes a quadratic curve. Indices wrap with modulo, so
        /// the last points can pair with the first ones. An empty contour returns null.
        /// </summary>
        private static GraphicsPath GetContourGraphicsPath(TtfContour contour, float scaleRatio, float offsetX, float offsetY, float mirrorY)
        {
            if (contour.Count == 0)
            {
                return null;
            }

            var contourGraphicsPath = new GraphicsPath(FillMode.Winding);

            for (int i = 0; i < contour.Count; i++)
            {
                var leftPoint = contour[i];
                var rightPoint = contour[(i + 1) % contour.Count];

                var leftPointF = ConvertPointCoor(leftPoint.X, leftPoint.Y, scaleRatio, offsetX, offsetY, mirrorY);
                var rightPointF = ConvertPointCoor(rightPoint.X, rightPoint.Y, scaleRatio, offsetX, offsetY, mirrorY);

                if (leftPoint.PointType == (int)TTFPointType.OnCurve
                    && rightPoint.PointType == (int)TTFPointType.OnCurve)
                {
                    contourGraphicsPath.AddLine(leftPointF, rightPointF);
                    continue;
                }

                if (leftPoint.PointType == (int)TTFPointType.OnCurve
                    && rightPoint.PointType == (int)TTFPointType.Bezier)
                {
                    var nextRightPoint = contour[(i + 2) % contour.Count];
                    var nextRightPointF = ConvertPointCoor(nextRightPoint.X, nextRightPoint.Y, scaleRatio, offsetX, offsetY, mirrorY);

                    if (nextRightPoint.PointType == (int)TTFPointType.OnCurve)
                    {
                        //将二阶贝塞尔曲线拆分为10段
                        contourGraphicsPath.AddCurve(Calculator.CalcBezierQPoints(leftPointF, rightPointF, nextRightPointF, 10));
                        // Skips the off-curve point. After the loop's own increment, the next
                        // segment starts at the curve's end point. For [A on, B off, C on]: i=0
                        // draws the curve from A through B to C, then i=2 draws a line from C back
                        // to A.
                        i = i + 1;
                    }
                }
            }

            return contourGraphicsPath;
        }

        /// <summary>
        /// Parses a "x, y, width, height" string in any culture; null when it does not parse.
        /// </summary>
        private static object ConvertRectangle(string rectangle)
        {
            try
            {
                // Parsing uses the invariant culture, and any exception during parsing becomes
                // null. Callers test the result with a Rectangle pattern.
                return new RectangleConverter().ConvertFromInvariantString(rectangle);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static PointF ConvertPointCoor(PointF point, float scaleRatio, float offsetX, float offsetY, float mirrorY)
        {
            return ConvertPointCoor(point.X, point.Y, scaleRatio, offsetX, offsetY, mirrorY);
        }

        /// <summary>
        /// Scales the point, adds the offset, then reflects y as y' = 2*mirrorY - y. Values stay in
        /// float. For example, scale 0.1, offsetY 15 and mirrorY 50 map font y 700 to 85 and then
        /// to 15, and y 0 to 15 and then to 85.
        /// </summary>
        private static PointF ConvertPointCoor(float pointX, float pointY, float scaleRatio, float offsetX, float offsetY, float mirrorY)
        {
            //使用整数转换过程中会有点缺失
            float x = pointX * scaleRatio + offsetX;
            float y = pointY * scaleRatio + offsetY;

            y = mirrorY * 2 - y;

            return new PointF(x, y);
        }

        #endregion
    }
}
