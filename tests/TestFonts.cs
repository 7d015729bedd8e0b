/*
 * Supplies the fonts and the pixel reading that the painter tests share. Font gives the example's
 * TrueType font for "TrueType" and an OpenType copy for any other string. In that copy the 'L' is
 * unchanged and the 'O' has cubic outlines, with two off-curve points between on-curve points.
 * Draw runs a drawing action on a new transparent canvas under the de-DE culture. Ink then
 * measures where that action left pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using FontParserEntity;
using FontParserPainter.Example;

namespace FontParserPainter.Tests
{
    /// <summary>
    /// The example's TrueType font, the same glyphs as an OpenType font, and a reader of drawn ink.
    /// </summary>
    internal static class TestFonts
    {
        public static CharsInfo Font(string type)
        {
            // Any string other than "TrueType", including null, gives the OpenType font.
            return type == "TrueType" ? SampleFont.TrueType() : OpenType();
        }

        private static CharsInfo OpenType()
        {
            // Here OnCurve is 0 and OffCurve is 1, the reverse of TTFPointType's values, so the
            // same Contour helper stores different numbers for the same role.
            const int on = (int)OTFPointType.OnCurve, off = (int)OTFPointType.OffCurve;
            // Each side of the O is split at (50, 350), (400, 700) and (750, 350), so every
            // segment runs on, off, off, on; the last two off-curve points close back to (400, 0).
            return new CharsInfo
            {
                Type = "OpenType",
                HeadInfo = new HeadInfo { MaxRect = "0,-200,1000,1000", Em = 1000 },
                CharInfo = new List<CharInfo>
                {
                    SampleFont.Glyph("76", "100,0,500,700", 600,
                        SampleFont.Contour(100, 0, on, 100, 700, on, 200, 700, on, 200, 100, on, 600, 100, on, 600, 0, on)),
                    SampleFont.Glyph("79|927", "50,0,700,700", 800,
                        SampleFont.Contour(400, 0, on, 200, 0, off, 50, 150, off, 50, 350, on, 50, 550, off, 200, 700, off,
                            400, 700, on, 600, 700, off, 750, 550, off, 750, 350, on, 750, 150, off, 600, 0, off),
                        SampleFont.Contour(400, 150, on, 520, 150, off, 600, 230, off, 600, 350, on, 600, 470, off, 520, 550, off,
                            400, 550, on, 280, 550, off, 200, 470, off, 200, 350, on, 200, 230, off, 280, 150, off)),
                },
            };
        }

        /// <summary>
        /// A transparent 400 x 320 canvas after draw has painted on it, in a culture whose list separator is ';'
        /// </summary>
        public static Bitmap Draw(Action<Graphics> draw)
        {
            var bitmap = new Bitmap(400, 320);
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes ',' as its decimal separator, so drawing is exercised under a culture
            // unlike the invariant one.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    draw(graphics);
                }
            }
            finally
            {
                // Restoring in finally resets the thread's culture even when draw throws, so other
                // tests keep their own culture.
                CultureInfo.CurrentCulture = culture;
            }
            // The bitmap is not disposed here; the caller owns it, and the tests wrap it in using.
            return bitmap;
        }

        /// <summary>
        /// The bounds of the pixels that are not transparent in rows top to bottom - 1; empty when there are none
        /// </summary>
        public static Rectangle Ink(Bitmap bitmap, int top = 0, int bottom = int.MaxValue)
        {
            // right stays -1 when no pixel is found, and that value marks the empty result.
            int left = int.MaxValue, right = -1, inkTop = int.MaxValue, inkBottom = -1;
            // bottom is exclusive and is clipped to the bitmap height, so the default int.MaxValue
            // scans every remaining row.
            for (int y = top; y < Math.Min(bottom, bitmap.Height); y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    // Any alpha above 0 counts as ink, including faint anti-aliased edge pixels.
                    if (bitmap.GetPixel(x, y).A > 0)
                    {
                        left = Math.Min(left, x);
                        right = Math.Max(right, x);
                        inkTop = Math.Min(inkTop, y);
                        inkBottom = Math.Max(inkBottom, y);
                    }
                }
            }
            // The +1 makes right and bottom exclusive; a single pixel at (5, 7) gives a 1 x 1
            // rectangle at (5, 7).
            return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, inkTop, right + 1, inkBottom + 1);
        }
    }
}
