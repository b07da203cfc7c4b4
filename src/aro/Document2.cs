namespace aro
{
    /// <summary>
    /// The drawing a Diagram.Shape belongs to. Shapes are made without one (null) by the
    /// renderers; nothing is read from it.
    /// </summary>
    internal class Document2
    {
    }
}
