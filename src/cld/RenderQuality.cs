namespace cld
{
    /// <summary>
    /// Where a PathEngine.ShapeBuilder takes its guide rules and path segments from: Custom
    /// (named Default in some copies of the shape code) uses the tables given to its
    /// constructor, any other value a preset from agu.SourceResolver. Unset is the state of a
    /// builder made without tables.
    /// </summary>
    internal enum RenderQuality
    {
        Unset = -1,
        Custom = 0,
        Default = 0,
        ClockwiseGiveGreater = 1
    }
}
