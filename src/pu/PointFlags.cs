namespace pu
{
    /// <summary>
    /// Marks on a computed guide value: which edges of the shape it was derived from, and
    /// whether it has been resolved.
    /// </summary>
    [System.Flags]
    internal enum PointFlags
    {
        None = 0,
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8,
        Resolved = 16
    }
}
