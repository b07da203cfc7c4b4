namespace bgd
{
    /// <summary>
    /// Width code of an arrow head: 2, 3 or 5 line widths. Other copies of the code call the
    /// three sizes Narrow, Medium and Wide.
    /// </summary>
    internal enum CapSizeCode
    {
        Shor_End = 0,
        Narrow = 0,
        Medm_End = 1,
        Medium = 1,
        Long_End = 2,
        Wide = 2
    }
}
