namespace blx
{
    /// <summary>
    /// The preset a ShapeStyling.ShapeStyle fill or shadow effect matches: 0 when there is no
    /// effect, 1 when the effect matches no preset, 2 to 24 the presets ShapeStyle knows.
    /// </summary>
    public enum PresetKind
    {
    }
}
