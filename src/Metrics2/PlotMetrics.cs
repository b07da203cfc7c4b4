/*
 * Stores two lengths and two ratios as integers and converts them on every get and set. Width and
 * height are kept in DateConstants.EmuPerPoint units per point, and thickness and depth in
 * thousandths, so each setter rounds and each getter divides back. The brush style and anchor are
 * stored as given, and the internal getters return the same values under other names.
 */
using System.Runtime.InteropServices;
using brf;
using clq;
using DateSystem;

namespace Metrics2
{
    [ComVisible(true)]
    public class PlotMetrics
    {
        private int width;

        private int height;

        private int thickness;

        private int depth;

        private BrushStyle brushStyle;

        private AnchorPosition anchorPosition;

        public double GetWidth()
        {
            return width / (double)DateConstants.EmuPerPoint;
        }

        public void SetWidth(double value)
        {
            // Adding 0.5 before the cast rounds a non-negative product to the nearest unit, but a
            // negative product is truncated toward zero after the shift instead. The stored
            // product must fit in an int.
            width = (int)(value * (double)DateConstants.EmuPerPoint + 0.5);
        }

        public double GetHeight()
        {
            return height / (double)DateConstants.EmuPerPoint;
        }

        public void SetHeight(double value)
        {
            height = (int)(value * (double)DateConstants.EmuPerPoint + 0.5);
        }

        public double GetThickness()
        {
            return thickness / 1000.0;
        }

        public void SetThickness(double value)
        {
            // Kept to three decimals: SetThickness(37.5) stores 37500 and reads back 37.5, while
            // 0.0004 becomes 0.4 + 0.5 = 0.9 before the cast and stores 0.
            thickness = (int)(value * 1000.0 + 0.5);
        }

        public double GetDepth()
        {
            return depth / 1000.0;
        }

        public void SetDepth(double value)
        {
            depth = (int)(value * 1000.0 + 0.5);
        }

        public BrushStyle GetBrushStyle()
        {
            return brushStyle;
        }

        public void SetBrushStyle(BrushStyle value)
        {
            brushStyle = value;
        }

        public AnchorPosition GetAnchorPosition()
        {
            return anchorPosition;
        }

        public void SetAnchorPosition(AnchorPosition value)
        {
            anchorPosition = value;
        }

        /// <summary>
        /// The tile offsets, scales and alignment under the names the shape export reads them
        /// by: horizontal and vertical offset in points, horizontal and vertical scale in per
        /// cent, and the anchor.
        /// </summary>
        internal double GetOffsetX() => GetWidth();

        internal double GetOffsetY() => GetHeight();

        internal double GetPercentStart() => GetThickness();

        internal double GetPercentEnd() => GetDepth();

        internal AnchorPosition GetAnchor() => GetAnchorPosition();

        internal void CopyFrom(PlotMetrics lineEnds)
        {
            // Copies the raw integers, so no value is rounded again.
            width = lineEnds.width;
            thickness = lineEnds.thickness;
            height = lineEnds.height;
            depth = lineEnds.depth;
            brushStyle = lineEnds.brushStyle;
            anchorPosition = lineEnds.anchorPosition;
        }

        public PlotMetrics()
            : base()
        {
            // A new instance reads back 100.0 for thickness and depth, 0 for width and height, and
            // Bottom for the anchor.
            thickness = 100000;
            depth = 100000;
            anchorPosition = AnchorPosition.Bottom;
        }
    }
}
