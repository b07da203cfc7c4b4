namespace baj
{
    /// <summary>
    /// How App.Drawing.Gradients.GradientBrushFactory lays a two-colour gradient over a shape.
    /// </summary>
    internal enum GradientStyle
    {
        Horizontal = 0,
        Vertical = 1,
        ForwardDiagonal = 2,
        BackwardDiagonal = 3,
        Radial = 4,
        Corner = 5
    }
}
