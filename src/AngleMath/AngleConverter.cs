/*
 * Converts angles between degrees and radians; the first factor is pi/180, so 180 degrees gives pi
 * radians.
 */
namespace AngleMath
{
    internal struct AngleConverter
    {
        internal static double DegreesToRadians(double degrees)
        {
            return 0.017453292519943295 * degrees;
        }

        internal static double RadiansToDegrees(double radians)
        {
            return 180.0 * radians / 3.1415926535897931;
        }
    }
}
