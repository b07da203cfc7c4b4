namespace anx
{
    /// <summary>
    /// Dash pattern of a shape's line (bhf.LineStyle).
    /// </summary>
    internal enum DashStyleCode
    {
        Solid = 0,
        Dash = 1,
        DashDot = 2,
        DashDotDot = 3,
        Dot = 4,
        RoundDot = 5,
        LongDash = 6,
        LongDashDot = 7,
        LongDashDotDot = 8,
        SmallDashedLargeDash = 9,
        LongDashDotMix = 10
    }
}
