namespace Fills4
{
    /// <summary>
    /// The direction of a shape's text: horizontal, stacked (one character per row) or turned a
    /// quarter either way. The two copies of the label code name the values differently, so
    /// some names share a value; Normal and Standard are the horizontal default. The importers
    /// also store the text box's overflow setting here (Single to Exact, or Overflow to
    /// Ellipsis).
    /// </summary>
    internal enum BorderStyle2
    {
        Standard = 0,
        Normal = 0,
        Horizontal = 0,
        HorzAnticlockwise = 0,
        Stack = 1,
        Stacked = 1,
        const_2 = 2,
        VertFareast = 3,
        Vertical = 3,
        Vert270 = 4,
        VerticalFlipped = 4,
        Single = 5,
        Overflow = 5,
        OneAndHalf = 6,
        Clip = 6,
        Double = 7,
        Wrap = 7,
        Exact = 8,
        Ellipsis = 8,
        Transparent = 9
    }
}
