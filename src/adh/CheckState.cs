namespace adh
{
    /// <summary>
    /// State of a check box or option button shape.
    /// </summary>
    internal enum CheckState
    {
        Unchecked = 0,
        Checked = 1,
        const_1 = 1,
        Mixed = 2,
        const_2 = 2
    }
}
