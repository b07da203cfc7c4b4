namespace sp
{
    /// <summary>
    /// How a shape's line is split into parallel lines. NotCompound (Single) is one band.
    /// </summary>
    internal enum CompoundStyleCode
    {
        NotCompound = 0,
        Single = 0,
        DoubleLine = 1,
        Double = 1,
        ThickThin = 2,
        ThinThick = 3,
        ThickBetweenThin = 4,
        Triple = 4
    }
}
