namespace bv
{
    /// <summary>
    /// The page a Diagramming.DiagramShape belongs to. Shapes are made without one (null) by
    /// the exporters; nothing is read from it.
    /// </summary>
    internal class Page2
    {
    }
}
