namespace FontParserEntity
{
    /// <summary>
    /// The point types of a TrueType (quadratic) outline.
    /// </summary>
    public enum TTFPointType
    {
        Bezier = 0,
        OnCurve = 1,
    }
}
