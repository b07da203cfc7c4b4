namespace Interaction
{
    /// <summary>
    /// State of a check box or option button drawn for a Diagram.Shape; 0 is unchecked.
    /// </summary>
    internal enum CheckState
    {
        Checked = 1,
        Indeterminate = 2
    }
}
