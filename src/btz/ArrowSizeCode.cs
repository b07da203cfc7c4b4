namespace btz
{
    /// <summary>
    /// Length code of an arrow head: 2, 3 or 5 line widths. Other copies of the code call the
    /// three sizes Short, Medium and Long.
    /// </summary>
    internal enum ArrowSizeCode
    {
        Sq_End = 0,
        Short = 0,
        Oval_End = 1,
        Medium = 1,
        Round_End = 2,
        Long = 2
    }
}
