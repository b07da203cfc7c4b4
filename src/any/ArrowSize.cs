namespace any
{
    /// <summary>
    /// Length of an arrow head at a line end.
    /// </summary>
    internal enum ArrowSize
    {
        Small = 0,
        Short = 0,
        Medium = 1,
        Large = 2,
        Long = 2
    }
}
