/*
 * Writes the sample font's 'O' as an SVG file and as a PNG bounded by 200 x 200 into the folder
 * given as the first argument. It then draws a character, a string and a two-line paragraph onto a
 * white 400 x 400 canvas, saves that too, and prints the lookup index for 'O' and for 'X'. The
 * index for 'O' is found once and reused for both glyph outputs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using FontParserEntity;

namespace FontParserPainter.Example
{
    /// <summary>
    /// Draws the sample font with MainPainter into the folder named by the first argument.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // With no argument the files go to the current directory.
            string folder = args.Length > 0 ? args[0] : ".";
            // CreateDirectory does nothing when the folder already exists, so repeated runs still
            // work.
            Directory.CreateDirectory(folder);

            CharsInfo font = SampleFont.TrueType();
            var painter = new MainPainter(font);
            int oIndex = Common.GetCharInfoIndexByCha(font, "O");

            painter.GetGlyphSvgFile(oIndex, Path.Combine(folder, "O.svg"));
            // The image is disposed after saving because a GDI+ image holds unmanaged resources.
            using (Image image = painter.GetGlyphImage(oIndex, new SizeF(200, 200)))
            {
                image.Save(Path.Combine(folder, "O.png"), ImageFormat.Png);
            }

            using (var canvas = new Bitmap(400, 400))
            using (Graphics graphics = Graphics.FromImage(canvas))
            {
                graphics.Clear(Color.White);
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                painter.DrawChar(graphics, "L", new RectangleF(20, 20, 100, 100), Color.Black);
                painter.DrawString(graphics, "LOL", new RectangleF(140, 20, 240, 100), Color.Blue);
                painter.DrawParagraph(graphics, new List<string> { "LO", "OL L" }, new RectangleF(20, 150, 360, 230), 90, 70, Color.Green);
                canvas.Save(Path.Combine(folder, "canvas.png"), ImageFormat.Png);
            }

            Console.WriteLine("GetCharInfoIndexByCha(\"O\") = " + oIndex);
            // The sample font has no glyph for 'X'; the tests expect -1 here.
            Console.WriteLine("GetCharInfoIndexByCha(\"X\") = " + Common.GetCharInfoIndexByCha(font, "X"));
        }
    }
}
