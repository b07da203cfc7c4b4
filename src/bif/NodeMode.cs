namespace bif
{
    /// <summary>
    /// What one node of a custom geometry path does: start a figure, draw a line, a Bezier
    /// curve or an arc to its points, or close the figure (End and Close are the same).
    /// </summary>
    internal enum NodeMode
    {
        MoveTo = 0,
        LineTo = 1,
        CurveTo = 2,
        ArcTo = 3,
        End = 4,
        Close = 4,
        Unknown = 5
    }
}
