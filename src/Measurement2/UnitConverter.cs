/*
 * Converts lengths between points, hundredths of a millimetre, inches, millimetres, EMU and
 * pixels, using 72 points per inch as the common base; the rounded variants pass the double result
 * to ConversionHelper.RoundToInt.
 */
global using bke = Measurement2;
using ImageIO;

using ByteUtils;

namespace Measurement2
{
    /// <summary>
    /// Статический класс с функциями перевода единиц измерения.
    /// </summary>
    internal class UnitConverter
    {
        /// <summary>
        /// The private constructor blocks instantiation, since every member is static.
        /// </summary>
        private UnitConverter()
        {
        }

        public static double PointsToHundredthsMm(double value)
        {
            // For example, 72 points (one inch) gives about 25400.
            return value / 0.002834645882776876;
        }

        public static int PointsToRoundedHundredthsMm(double value)
        {
            return ConversionHelper.RoundToInt(PointsToHundredthsMm(value));
        }

        public static double ToPointsAtDefaultResolution(double value)
        {
            return ToPointsAtResolution(value, ImageFormats2.DefaultResolution);
        }

        /// <param name="dpi">Точек на дюйм.</param>
        public static double ToPointsAtResolution(double value, double dpi)
        {
            // For example, 96 pixels at 96 dpi gives 72 points; a dpi of zero yields infinity or
            // NaN.
            return value / dpi * 72d;
        }

        public static double PointsToInches(double value)
        {
            return value / 72d;
        }

        public static double MillimetresToPoints(double value)
        {
            return value * 2.834645669291339;
        }

        public static int PointsToRoundedEmu(double value)
        {
            // One point is 12700 EMU.
            return ConversionHelper.RoundToInt(value * 12700d);
        }

        public static double EmuToInches(int value)
        {
            // For example, 914400 gives 1.0 inch.
            return value / 914400d;
        }

        // The same conversions by the names the exporters call them.

        public static double FromPixels(double value)
        {
            return ToPointsAtDefaultResolution(value);
        }
    }
}
