namespace cnc
{
    /// <summary>
    /// The head drawn at one end of a line (bhf.LineStyle). The two copies of the drawing code
    /// name the heads differently, so each value has two names: a plain line end (5) is pulled
    /// back from the corner, the two arrow heads and the plain end step back along the line.
    /// </summary>
    internal enum ArrowKind
    {
        SNone = 0,
        None = 0,
        OutArrow = 1,
        Open = 1,
        InArrow = 2,
        Stealth = 2,
        Diamond = 3,
        Circle = 4,
        Oval = 4,
        Line = 5,
        Triangle = 5
    }
}
