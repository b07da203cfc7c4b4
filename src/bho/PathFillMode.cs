namespace bho
{
    /// <summary>
    /// How a shape path segment is filled: not at all, with the shape's fill, or with the fill
    /// lightened or darkened.
    /// </summary>
    internal enum PathFillMode
    {
        None = 0,
        Normal = 1,
        Lighten = 2,
        LightenLess = 3,
        Darken = 4,
        DarkenLess = 5
    }
}
