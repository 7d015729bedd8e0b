namespace FontParserEntity
{
    /// <summary>
    /// One outline point in font units; PtType holds a TTFPointType or an OTFPointType.
    /// </summary>
    public class PtInfo
    {
        public int X { get; set; }

        public int Y { get; set; }

        public int PtType { get; set; }
    }
}
