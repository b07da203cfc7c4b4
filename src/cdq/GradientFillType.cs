namespace cdq
{
    /// <summary>
    /// How a Gradients.GradientFiller spreads its colours: along a line, or outwards across a
    /// circle, the shape's own path or a rectangle.
    /// </summary>
    internal enum GradientFillType
    {
        Linear = 0,
        Radial = 1,
        Rectangular = 2,
        Path = 3
    }
}
