namespace bpd
{
    /// <summary>
    /// A command of a shape path segment. MoveTo and LineTo take two operands, ArcTo and
    /// QuadBezierTo four, CubicBezierTo six and Close none.
    /// </summary>
    internal enum PointKind
    {
        Close = 0,
        MoveTo = 1,
        LineTo = 2,
        ArcTo = 3,
        QuadBezierTo = 4,
        CubicBezierTo = 5
    }
}
