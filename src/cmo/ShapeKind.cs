namespace cmo
{
    /// <summary>
    /// Kind of a Diagram.Shape, numbered as the object types of the drawing records; Shape.Draw
    /// paints by these, and Custom (30) further by draw style. The names after Custom are kinds
    /// that are not painted.
    /// </summary>
    internal enum ShapeKind
    {
        Group = 0,
        Connector = 1,
        Line = 1,
        RoundedRectangle = 2,
        Rectangle = 2,
        Ellipse = 3,
        Chart = 5,
        TextBlock = 6,
        ThreeDimensional = 7,
        Button = 7,
        Picture = 8,
        Polyline = 9,
        Freeform = 9,
        TextRectangle3D = 11,
        CheckBox = 11,
        TextEllipse3D = 12,
        RadioButton = 12,
        Heptagon = 14,
        Callout = 18,
        ListBox = 18,
        Star = 19,
        Octagon = 20,
        ComboBox = 20,
        EmbeddedPicture = 24,
        Note = 25,
        Custom = 30,
        Point = 40,
        Marker = 41,
        Label = 42,
        Hexagon = 43,
        Triangle = 44,
        Pentagon = 45,
        Cross = 46,
        Frame = 47,
        Bracket = 48,
        Brace = 49,
        Table = 50,
        Container = 51,
        Placeholder = 52,
        Diagram = 53,
        Filter = 54,
        Page = 55,
        Zone = 56,
        Unknown = 57
    }
}
