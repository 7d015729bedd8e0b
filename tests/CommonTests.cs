/*
 * Checks, for both the TrueType and the OpenType sample font, that lookup finds 'L' at index 0,
 * finds the "79|927" glyph by hex 039F (927), and gives -1 for 'X'.
 */
using Xunit;

namespace FontParserPainter.Tests
{
    public class CommonTests
    {
        [Theory]
        [InlineData("TrueType")]
        [InlineData("OpenType")]
        public void FindsGlyphByCharacterOrByHexCodeInsideAList(string type)
        {
            var font = TestFonts.Font(type);

            Assert.Equal(0, Common.GetCharInfoIndexByCha(font, "L"));
            Assert.Equal(1, Common.GetCharInfoIndexByUnicode(font, "039F"));
            Assert.Equal(-1, Common.GetCharInfoIndexByCha(font, "X"));
        }
    }
}
