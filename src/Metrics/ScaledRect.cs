/*
 * Stores a pixel rectangle together with horizontal and vertical resolutions, and converts the
 * pixel width and height to points at those resolutions. The static factories differ in how they
 * get the resolution: it is passed in directly, defaulted to 96, or derived by dividing pixel size
 * by a physical size converted from EMU to inches. Every field has a setter, so an instance can
 * change after it is created.
 */
using Measurement2;

namespace Metrics
{
    internal class ScaledRect
    {
        private int left;
        private int top;
        private int width;
        private int height;
        private double horizontalDpi;
        private double verticalDpi;

        public static ScaledRect CreateDefault()
        {
            // Zero-sized at 96 by 96 dpi, with its origin at 0,0.
            return CreateWithDpi(0, 0, 96.0, 96.0);
        }

        public static ScaledRect CreateWithDpi(int width, int height, double horizontalDpi, double verticalDpi)
        {
            return new ScaledRect(0, 0, width, height, horizontalDpi, verticalDpi);
        }

        public static ScaledRect CreateFromBounds(int left, int top, int right, int bottom, double horizontalDpi, double verticalDpi)
        {
            // Width is right minus left, so left 10 and right 110 give 100. A bottom above top
            // gives a negative height, and nothing checks for it.
            int width = right - left;
            int height = bottom - top;
            return new ScaledRect(left, top, width, height, horizontalDpi, verticalDpi);
        }

        public static ScaledRect CreateFromBoundsScaled(int left, int top, int right, int bottom, int horizontalSize, int verticalSize)
        {
            int width = right - left;
            int height = bottom - top;
            double horizontalUnits = UnitConverter.EmuToInches(horizontalSize);
            double verticalUnits = UnitConverter.EmuToInches(verticalSize);
            // Resolution is pixels per inch along each axis: a width of 200 over a size that
            // converts to 2 inches gives 100 dpi. If the converted size is zero, the double
            // division yields infinity or NaN instead of throwing.
            double horizontalDpi = ((double) width) / horizontalUnits;
            double verticalDpi = ((double) height) / verticalUnits;
            return new ScaledRect(left, top, width, height, horizontalDpi, verticalDpi);
        }

        private ScaledRect()
        {
        }

        private ScaledRect(int left, int top, int width, int height, double horizontalDpi, double verticalDpi)
        {
            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
            this.horizontalDpi = horizontalDpi;
            this.verticalDpi = verticalDpi;
        }

        public int Width()
        {
            return this.width;
        }

        public void SetWidth(int value)
        {
            this.width = value;
        }

        public int Height()
        {
            return this.height;
        }

        public void SetHeight(int value)
        {
            this.height = value;
        }

        public double HorizontalDpi()
        {
            return this.horizontalDpi;
        }

        public void SetHorizontalDpi(double value)
        {
            this.horizontalDpi = value;
        }

        public double VerticalDpi()
        {
            return this.verticalDpi;
        }

        public void SetVerticalDpi(double value)
        {
            this.verticalDpi = value;
        }

        // The natural size in points under the names the page renderer uses.

        public double ScaledWidth()
        {
            return UnitConverter.ToPointsAtResolution(this.width, this.horizontalDpi);
        }

        public double ScaledHeight()
        {
            // Uses the vertical resolution with the height, matching the way ScaledWidth pairs
            // width with the horizontal resolution.
            return UnitConverter.ToPointsAtResolution(this.height, this.verticalDpi);
        }
    }
}
