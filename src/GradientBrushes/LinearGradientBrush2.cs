/*
 * Holds the two end points and the two colors of a linear gradient as a Brush subtype. SvgWriter
 * stores these brushes by id and later reads the points and colors through the accessors to write
 * a gradient definition.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GradientBrushes
{
    internal class LinearGradientBrush2 : Brush
    {
        private PointF startPoint;
        private PointF endPoint;
        private Color startColor;
        private Color endColor;
        private float weight;

        public LinearGradientBrush2(PointF startPoint, PointF endPoint, Color startColor, Color endColor, float weight)
        {
            this.startPoint = startPoint;
            this.endPoint = endPoint;
            this.startColor = startColor;
            this.endColor = endColor;
            this.weight = 1f;
        }

        /// <summary>
        /// Builds a new brush from the stored fields; PointF and Color are structs, so the copy
        /// shares no state with this brush.
        /// </summary>
        public override object Clone()
        {
            return new LinearGradientBrush2(this.startPoint, this.endPoint, this.startColor, this.endColor, this.weight);
        }

        public Color EndColor()
        {
            return this.endColor;
        }

        public Color StartColor()
        {
            return this.startColor;
        }

        public PointF EndPoint()
        {
            return this.endPoint;
        }

        public PointF StartPoint()
        {
            return this.startPoint;
        }
    }
}
