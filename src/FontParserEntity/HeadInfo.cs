namespace FontParserEntity
{
    /// <summary>
    /// The font-wide values of a parsed font.
    /// </summary>
    public class HeadInfo
    {
        /// <summary>
        /// The font bounding box as "x,y,width,height" in font units
        /// </summary>
        public string MaxRect { get; set; }

        /// <summary>
        /// Font units per em
        /// </summary>
        public int Em { get; set; }
    }
}
