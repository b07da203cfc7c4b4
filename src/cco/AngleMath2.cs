namespace cco
{
    /// <summary>
    /// Angle conversion for the shape renderers; the same conversion as AngleMath.AngleConverter.
    /// </summary>
    internal static class AngleMath2
    {
        /// <summary>
        /// Degrees to radians.
        /// </summary>
        internal static double DegreesToRadians(double degrees)
        {
            return AngleMath.AngleConverter.DegreesToRadians(degrees);
        }
    }
}
