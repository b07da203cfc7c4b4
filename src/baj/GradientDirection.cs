namespace baj
{
    /// <summary>
    /// The corner a diagonal, corner or radial gradient starts from.
    /// </summary>
    internal enum GradientDirection
    {
        TopLeft = 0,
        TopRight = 1,
        BottomLeft = 2,
        BottomRight = 3
    }
}
