namespace caw
{
    /// <summary>
    /// Kind of a Diagramming.DiagramShape, numbered as the object types of the drawing records:
    /// DiagramShape.Render paints by these numbers, and AutoShape (30) further by sub-kind.
    /// Kinds with no number there are not painted.
    /// </summary>
    internal enum ShapeType
    {
        None = -1,
        Group = 0,
        Line = 1,
        Connector = 1,
        Shape = 2,
        Arc = 4,
        Chart = 5,
        Picture = 8,
        CheckBox = 11,
        RadioButton = 12,
        Label = 14,
        ListBox = 18,
        DropDown = 20,
        Ole = 24,
        AutoShape = 30,
        Table = 40,
        Page = 41,
        Filter = 42,
        Zone = 43
    }
}
