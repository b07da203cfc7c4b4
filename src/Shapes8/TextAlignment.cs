namespace Shapes8
{
    /// <summary>
    /// Horizontal and vertical text alignment of a shape's label. The renderers treat 7 and 9
    /// as left aligned (the label box moves right by the font padding) and 0 and 8 as right
    /// aligned (the box loses the padding on the right); the copies of that code name these
    /// values differently, so several names below share a value (the vertical ones too:
    /// Middle is Center, VerticalJustify Justify and VerticalDistributed Distributed).
    /// </summary>
    internal enum TextAlignment
    {
        const_0 = 0,
        Right = 0,
        Horizontal = 0,
        None = 0,
        RightToLeft = 0,
        icn = 0,

        const_1 = 1,
        Center = 2,
        Middle = 2,
        Justify = 3,
        VerticalJustify = 3,
        Top = 4,
        Bottom = 5,
        General = 6,

        const_7 = 7,
        Left = 7,
        Vertical = 7,
        FlipH = 7,
        BottomToTop = 7,
        icr = 7,

        const_8 = 8,
        BottomRight = 8,
        RightBottom = 8,
        JustifyRight = 8,
        RightJustified = 8,
        RightOutside = 8,
        TopRight = 8,
        Far = 8,
        Default = 8,
        VerticalRotated = 8,
        FlipV = 8,
        LeftToRight90 = 8,
        icq = 8,

        const_9 = 9,
        BottomLeft = 9,
        LeftBottom = 9,
        JustifyLeft = 9,
        LeftJustified = 9,
        LeftOutside = 9,
        TopLeft = 9,
        Near = 9,
        Distributed = 9,
        VerticalStacked = 9,
        FlipHV = 9,
        TopToBottom90 = 9,
        VerticalDistributed = 9,
        ics = 9,

        Fill = 10,
        CenterAcross = 11
    }
}
