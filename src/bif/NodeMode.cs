namespace bif
{
    /// <summary>
    /// What one node of a custom geometry path does: start a figure, draw a line or a Bezier
    /// curve to its points, or close the figure.
    /// </summary>
    internal enum NodeMode
    {
        MoveTo = 0,
        LineTo = 1,
        CurveTo = 2,
        End = 3
    }
}
