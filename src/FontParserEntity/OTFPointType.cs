namespace FontParserEntity
{
    /// <summary>
    /// The point types of an OpenType (cubic) outline.
    /// </summary>
    public enum OTFPointType
    {
        OnCurve,
        OffCurve,
    }
}
