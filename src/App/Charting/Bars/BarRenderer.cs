/*
 * Draws a data bar for one cell. The lower and upper limits come from the settings' minimum and
 * maximum through RendererBase.ComputeValue over the scale extent. The cell's value is placed
 * between those limits as a fraction, and that fraction sets how wide the bar is. The bar is built
 * from gradient shapes that run from the opaque fill color to white, and they are clipped to the
 * bar rectangle. Any exception along the way makes Render return null.
 */
namespace App.Charting.Bars
{
    /// <summary>
    /// Draws a data bar whose width reflects where the cell's value falls between the two limits.
    /// That position is mapped into the GetMinLength..GetMaxLength percentage range of the cell width.
    /// </summary>
    class BarRenderer : App.Charting6.RendererBase
    {
        /// <summary>
        /// Supplies the limits, the length percentages and the fill color. Its IsValueShown flag is
        /// what CanRender reports.
        /// </summary>
        internal awh.BarSettings settings;
        internal EngineRouter.EngineWrapper engine;
        /// <summary>
        /// The cell whose GetDoubleValue is placed between the limits; it is also the cell
        /// ComputeValue evaluates the limit formulas against.
        /// </summary>
        internal Evaluation2.Cell series;
        /// <summary>
        /// Range handed to ComputeValue when a limit is derived from the cells it covers.
        /// </summary>
        internal Geometry3.Extent scale;
        
        public BarRenderer(awh.BarSettings settings, EngineRouter.EngineWrapper engine, Evaluation2.Cell series, Geometry3.Extent scale): base()
        {
            this.settings = settings;
            this.engine = engine;
            this.series = series;
            this.scale = scale;
        }
        
        public override zw.DrawingGroup Render(System.Drawing.RectangleF bounds, double[] values, rv.LineStyle lineStyle)
        {
            try
            {
                double upperLimit = (double)App.Charting6.RendererBase.ComputeValue(this.series, this.settings.GetMaximum(), this.scale, this.engine);
                double lowerLimit = (double)App.Charting6.RendererBase.ComputeValue(this.series, this.settings.GetMinimum(), this.scale, this.engine);
                float fraction = 0;
                // Equal limits would divide by zero. Instead, a value equal to them lands in the
                // middle (0.5), a value above them gets the full end (1) and a value below gets
                // the empty end (0).
                if (upperLimit == lowerLimit)
                {
                    if (this.series.GetDoubleValue() == upperLimit)
                    {
                        fraction = (float)0.5;
                    }
                    else
                    {
                        if (this.series.GetDoubleValue() > upperLimit)
                        {
                            fraction = 1;
                        }
                        else
                        {
                            fraction = 0;
                        }
                    }
                }
                else
                {
                    // Example: limits 0 and 200 with value 50 give 0.25, and with lengths 10 and
                    // 90 the mapping below turns that into (0.25*80+10)/100 = 0.3 of the width. If
                    // the lower limit is above the upper one, the direction is reversed.
                    fraction = (float)((this.series.GetDoubleValue() - lowerLimit) / (upperLimit - lowerLimit));
                }
                // Example: GetMinLength 10, GetMaxLength 90 and fraction 0.5 give (0.5*80+10)/100 = 0.5 of the
                // width. Values beyond the limits are clamped to 0.1..0.9 below. If GetMinLength exceeds
                // GetMaxLength, the GetMinLength clamp is applied last and wins.
                fraction = (((float)(((fraction * (this.settings.GetMaxLength() - this.settings.GetMinLength())) + this.settings.GetMinLength()))) / (float)100);
                if (fraction > (this.settings.GetMaxLength() / (float)100))
                {
                    fraction = this.settings.GetMaxLength() / (float)100;
                }
                if (fraction < (this.settings.GetMinLength() / (float)100))
                {
                    fraction = this.settings.GetMinLength() / (float)100;
                }
                // FromArgb with alpha 255 keeps the resolved fill color's red, green and blue but
                // forces it fully opaque; the fade end is opaque white.
                System.Drawing.Color barColor = System.Drawing.Color.FromArgb(((int)(0xff)), this.settings.GetResolvedFillColor());
                System.Drawing.Color fadeColor = System.Drawing.Color.FromArgb(((int)(0xff)), 255, 255, 255);
                // The bar starts at the cell's left edge, is inset by one unit at both top and
                // bottom, and spans the final fraction of the full width.
                System.Drawing.RectangleF barBounds = new System.Drawing.RectangleF(new System.Drawing.PointF(bounds.Location.X,(bounds.Location.Y + 1)), new System.Drawing.SizeF((bounds.Width * fraction), (bounds.Height - 2)));
                System.Collections.ArrayList shapes = aqc.BarFactory.CreateGradientShapes(barColor, fadeColor, barBounds, (kp.GradientKind)5, 1);
                zw.DrawingGroup group = new zw.DrawingGroup();
                // The bar rectangle is passed to SetClip so the gradient shapes are bounded by the
                // bar rather than the whole cell.
                group.SetClip(new xe.BoundedShape(barBounds));
                foreach (xe.BoundedShape shape in shapes)
                {
                    group.AddChild(shape);
                }
                return group;
            }
            catch
            {
                // Callers get null instead of an exception, including when a computed limit cannot
                // be cast to double.
                return null;
            }
        }
        
        public override bool CanRender()
        {
            // Whether anything is drawn depends only on the settings' IsValueShown flag.
            return this.settings.IsValueShown();
        }

    }
}
