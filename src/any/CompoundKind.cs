namespace any
{
    /// <summary>
    /// How a shape's outline is split into parallel lines. Single (0) is one solid band.
    /// </summary>
    internal enum CompoundKind
    {
        Single = 0,
        Double = 1,
        ThickThin = 2,
        ThinThick = 3,
        Triple = 4
    }
}
