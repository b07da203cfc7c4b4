namespace any
{
    /// <summary>
    /// Dash pattern of a shape's outline.
    /// </summary>
    internal enum DashKind
    {
        Solid = 0,
        Dash = 1,
        DashDot = 2,
        Dot = 3,
        RoundDot = 4,
        SquareDot = 5,
        SystemDot = 6,
        LongDot = 7,
        LongDash = 8,
        LongDashDot = 9,
        LongDashDotDot = 10
    }
}
