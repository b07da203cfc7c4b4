namespace bnt
{
    /// <summary>
    /// The kind of one segment of a shape's path (Collections2.ItemCollection). The importer
    /// and the path painter name the kinds differently; Start, Line, Curve, Arc and Close are
    /// MoveTo, LineTo, CurveTo, ArcTo and CloseFigure.
    /// </summary>
    internal enum LayoutInfo
    {
        MoveTo = 0,
        Start = 0,
        LineTo = 1,
        Line = 1,
        CurveTo = 2,
        Curve = 2,
        ArcTo = 3,
        Arc = 3,
        CloseFigure = 4,
        Close = 4,
        Escape = 5,
        Unknown = 6
    }
}
