namespace cdq
{
    /// <summary>
    /// Where a radial or rectangular gradient of a Gradients.GradientFiller is centred: the
    /// middle of the shape or one of its corners.
    /// </summary>
    internal enum GradientFocus
    {
        Default = 0,
        Center = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5
    }
}
