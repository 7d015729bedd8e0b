/*
 * Tests each MainPainter output against both sample fonts: the SVG file and stream, the bitmap
 * image, and drawing a character, a string and a paragraph onto a canvas. Drawn results are read
 * back through TestFonts.Ink, which bounds the non-transparent pixels. The assertions therefore
 * check placement and size in pixels, not exact rendering. Index 2 and index -1 lie outside the
 * two-glyph fonts and are used to check the empty outcomes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace FontParserPainter.Tests
{
    public class MainPainterTests
    {
        [Theory]
        [InlineData("TrueType")]
        [InlineData("OpenType")]
        public void GetGlyphSvgFileWritesFlippedPathAndNothingForMissingIndex(string type)
        {
            var painter = new MainPainter(TestFonts.Font(type));
            string fileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".svg");
            string missingFileName = fileName + ".missing.svg";

            painter.GetGlyphSvgFile(0, fileName);
            painter.GetGlyphSvgFile(2, missingFileName);

            XElement path = XDocument.Load(fileName).Root.Element(XName.Get("g", "http://www.w3.org/2000/svg")).Elements().Single();
            // Each y is expected as 800 - y, so (100, 0) becomes M100 800 and (100, 700) becomes
            // L100 100; the path then returns to its start and closes with z.
            Assert.Equal("M100 800 L100 100 L200 100 L200 700 L600 700 L600 800 L100 800 z", path.Attribute("d").Value);
            // A missing index is expected to write no file at all.
            Assert.False(File.Exists(missingFileName));
            File.Delete(fileName);
        }

        [Theory]
        [InlineData("TrueType", "Q")]
        [InlineData("OpenType", "C")]
        public void GetGlyphSvgStreamReturnsReadableSvgAndEmptyStreamForMissingIndex(string type, string curveCommand)
        {
            var painter = new MainPainter(TestFonts.Font(type));

            string svg = new StreamReader(painter.GetGlyphSvgStream(1)).ReadToEnd();
            string filledSvg = new StreamReader(painter.GetGlyphSvgStream(1, Color.FromArgb(10, 20, 30))).ReadToEnd();

            // The O starts at (400, 0), which is flipped to 400 800; the next command is quadratic
            // for TrueType and cubic for OpenType.
            Assert.Contains("<path d=\"M400 800 " + curveCommand, svg);
            // The colour (10, 20, 30) appears in hex as 0A 14 1E.
            Assert.Contains("fill:#0A141E", filledSvg);
            // A missing index gives a zero-length stream rather than null or an exception.
            Assert.Equal(0, painter.GetGlyphSvgStream(2).Length);
            Assert.Equal(0, painter.GetGlyphSvgStream(-1, Color.Red).Length);
        }

        [Theory]
        [InlineData("TrueType")]
        [InlineData("OpenType")]
        public void GetGlyphImageFitsMaxSizeAndKeepsTheHoleOpen(string type)
        {
            var painter = new MainPainter(TestFonts.Font(type));

            using (var image = (Bitmap)painter.GetGlyphImage(1, new SizeF(100, 100)))
            {
                // The O's document is 800 x 1000 units; its centre (400, 350) lies at (40, 45).
                Assert.Equal(new Size(80, 100), image.Size);
                Assert.Equal(0, image.GetPixel(40, 45).A);
                // x = 12 maps to 120 units, which lies between the outer edge at 50 and the hole
                // at 200, so it must be inked.
                Assert.Equal(255, image.GetPixel(12, 45).A);
            }
        }

        [Theory]
        [InlineData("TrueType")]
        [InlineData("OpenType")]
        public void DrawCharInksGlyphInsideRectangleAndBoxesMissingCharacter(string type)
        {
            var painter = new MainPainter(TestFonts.Font(type));
            var rectangle = new RectangleF(10, 10, 100, 100);
            var malformedFont = TestFonts.Font(type);
            malformedFont.CharInfo[0].Section = "100,0,500";
            using (var glyph = TestFonts.Draw(graphics => painter.DrawChar(graphics, "L", rectangle, Color.Black)))
            using (var missing = TestFonts.Draw(graphics => painter.DrawChar(graphics, "X", rectangle, Color.Black)))
            using (var empty = TestFonts.Draw(graphics => painter.DrawChar(graphics, "", rectangle, Color.Black)))
            using (var malformed = TestFonts.Draw(graphics => new MainPainter(malformedFont).DrawChar(graphics, "L", rectangle, Color.Black)))
            {
                Rectangle ink = TestFonts.Ink(glyph);
                Assert.False(ink.IsEmpty);
                Assert.True(Rectangle.Round(rectangle).Contains(ink), ink.ToString());
                // The L is 500 x 700 units, 50 x 70 pixels centred in the rectangle.
                Assert.InRange(ink.Width, 49, 52);
                // The top is (100 - 70) / 2 = 15 pixels below the rectangle's top at 10, so 25,
                // with one pixel of slack either way.
                Assert.InRange(ink.Top, 24, 26);
                // A missing character is expected to leave ink at the rectangle's centre and at
                // its left edge, but not at (60, 30).
                Assert.Equal(255, missing.GetPixel(60, 60).A);
                Assert.Equal(255, missing.GetPixel(10, 60).A);
                Assert.Equal(0, missing.GetPixel(60, 30).A);
                Assert.True(TestFonts.Ink(empty).IsEmpty);
                Assert.True(TestFonts.Ink(malformed).IsEmpty);
            }
        }

        [Theory]
        [InlineData("TrueType")]
        [InlineData("OpenType")]
        public void DrawStringCentresLineInRectangleAndDrawsNothingForBlankText(string type)
        {
            var painter = new MainPainter(TestFonts.Font(type));
            var rectangle = new Rectangle(20, 100, 360, 60);
            using (var line = TestFonts.Draw(graphics => painter.DrawString(graphics, "LOL", rectangle, Color.Black)))
            using (var blank = TestFonts.Draw(graphics => painter.DrawString(graphics, " ", rectangle, Color.Black)))
            {
                Rectangle ink = TestFonts.Ink(line);
                Assert.True(rectangle.Contains(ink), ink.ToString());
                // The top and bottom margins may differ by at most 2 pixels, which means the line
                // is centred vertically.
                Assert.InRange((ink.Top - rectangle.Top) - (rectangle.Bottom - ink.Bottom), -2, 2);
                // A text of only a space draws nothing.
                Assert.True(TestFonts.Ink(blank).IsEmpty);
            }
        }

        [Theory]
        [InlineData("TrueType")]
        [InlineData("OpenType")]
        public void DrawParagraphDrawsFirstLineAboveTheNext(string type)
        {
            var painter = new MainPainter(TestFonts.Font(type));
            var rectangle = new Rectangle(10, 10, 300, 300);
            using (var paragraph = TestFonts.Draw(graphics => painter.DrawParagraph(graphics, new List<string> { "L", "", "O" }, rectangle, 80, 60, Color.Black)))
            {
                Rectangle ink = TestFonts.Ink(paragraph);
                Assert.True(rectangle.Contains(ink), ink.ToString());
                // The L is 500 units wide and the O 700: 30 and 42 pixels.
                int middle = ink.Top + ink.Height / 2;
                // The upper half of the ink has the L's width and the lower half the O's width, so
                // the first line lies above the last; the empty middle line draws nothing.
                Assert.InRange(TestFonts.Ink(paragraph, 0, middle).Width, 29, 32);
                Assert.InRange(TestFonts.Ink(paragraph, middle).Width, 41, 44);
            }
        }
    }
}
