/*
 * Holds one shape's fill settings (a solid color, a "none" flag and an optional brush provider)
 * and decides from them whether the fill counts as absent. The alias methods further down forward
 * to the same getters and setters.
 */
using System.Drawing;

namespace Fill
{
    class FillStyle
    {
        internal FillStyle(Diagramming.DiagramShape shape)
        {
            // A new style starts with an empty color, no provider and isNone false.
            this.fillColor = System.Drawing.Color.Empty;
            this.shape = shape;
        }

        /// <summary>
        /// True when the color is empty and GetPaint yields null; in every other case the stored
        /// isNone flag is the answer.
        /// </summary>
        public bool GetIsNone()
        {
            if (Drawing.ColorHelper.IsEmpty(this.fillColor) && this.GetPaint() == null)
            {
                return true;
            }
            return this.isNone;
        }

        public void SetIsNone(bool isNone)
        {
            this.isNone = isNone;
        }

        public Color GetFillColor()
        {
            return this.fillColor;
        }

        public void SetFillColor(Color color)
        {
            this.fillColor = color;
        }

        /// <summary>
        /// With no provider set, a fresh BrushProvider built from this style is returned on each
        /// call and is not stored. Repeated calls therefore give different instances, and HasPaint
        /// stays false.
        /// </summary>
        public Brushes2.BrushProvider GetPaint()
        {
            if (this.paint == null)
            {
                return new Brushes2.BrushProvider(this);
            }
            return this.paint;
        }

        public void SetPaint(Brushes2.BrushProvider paint)
        {
            this.paint = paint;
        }

        /// <summary>
        /// Reads the field directly, so it reports only a provider given through SetPaint, never
        /// one created by GetPaint.
        /// </summary>
        public bool HasPaint()
        {
            if (this.paint == null)
            {
                return false;
            }
            return true;
        }

        // The shape painters call the members above by other names as well; each one below only
        // forwards.

        public bool IsNone()
        {
            return this.GetIsNone();
        }

        public bool IsEmpty()
        {
            return this.GetIsNone();
        }

        public bool IsTransparent()
        {
            return this.GetIsNone();
        }

        public bool HasNoFill()
        {
            return this.GetIsNone();
        }

        public void SetNoFill(bool isNone)
        {
            this.SetIsNone(isNone);
        }

        public void SetColor(Color color)
        {
            this.SetFillColor(color);
        }

        public Brushes2.BrushProvider GetBrushProvider()
        {
            return this.GetPaint();
        }

        public void SetBrushProvider(Brushes2.BrushProvider paint)
        {
            this.SetPaint(paint);
        }

        private bool isNone;
        private Color fillColor;
        private Brushes2.BrushProvider paint;
        private Diagramming.DiagramShape shape;
    }
}
