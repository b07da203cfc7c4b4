namespace Interaction
{
    /// <summary>
    /// State of a check box or option button drawn for a Diagram.Shape.
    /// </summary>
    internal enum CheckState
    {
        Unchecked = 0,
        Checked = 1,
        Indeterminate = 2
    }
}
