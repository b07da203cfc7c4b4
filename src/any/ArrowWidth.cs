namespace any
{
    /// <summary>
    /// Width of an arrow head at a line end.
    /// </summary>
    internal enum ArrowWidth
    {
        Narrow = 0,
        Medium = 1,
        Wide = 2
    }
}
