namespace bqi
{
    /// <summary>
    /// The side of a shape that a connection site or adjust handle faces.
    /// </summary>
    internal enum AdjustHandle
    {
        Top = 0,
        Left = 1,
        Bottom = 2,
        Right = 3
    }
}
