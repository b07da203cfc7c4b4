namespace bjs
{
    /// <summary>
    /// Angle conversion for the arc and curve builders; the same conversions as
    /// AngleMath.AngleConverter.
    /// </summary>
    internal static class MathUtil
    {
        /// <summary>
        /// Degrees to radians.
        /// </summary>
        internal static double DegreesToRadians(double degrees)
        {
            return AngleMath.AngleConverter.DegreesToRadians(degrees);
        }

        /// <summary>
        /// Radians to degrees.
        /// </summary>
        internal static double RadiansToDegrees(double radians)
        {
            return AngleMath.AngleConverter.RadiansToDegrees(radians);
        }
    }
}
