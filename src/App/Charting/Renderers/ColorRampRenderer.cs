/*
 * Fills a cell's rectangle with one solid color chosen by where the cell's value lies among limits
 * taken from a SeriesFormat. Render uses a two-color blend when the format has no percent cell and
 * a three-color blend otherwise. Both blends derive their limits through RendererBase.ComputeValue
 * over the extent and mix the format's colors channel by channel. Any exception yields null
 * instead of a drawing.
 */
namespace App.Charting.Renderers
{
    class ColorRampRenderer : App.Charting6.RendererBase
    {
        internal App.Charting.Styles.SeriesFormat format;
        internal EngineRouter.EngineWrapper evaluator;
        internal Evaluation2.Cell cell;
        internal Geometry3.Extent extent;
        
        public ColorRampRenderer(App.Charting.Styles.SeriesFormat format, EngineRouter.EngineWrapper evaluator, Evaluation2.Cell cell, Geometry3.Extent extent): base()
        {
            this.format = format;
            this.evaluator = evaluator;
            this.cell = cell;
            this.extent = extent;
        }
        
        private zw.DrawingGroup RenderTwoColors(System.Drawing.RectangleF bounds, double[] values, rv.LineStyle lineStyle)
        {
            // The source cell gives lowLimit and the primary cell gives highLimit. The ratio below
            // is 0 at highLimit, which gives ColorLow, and 1 at lowLimit, which gives ColorHigh.
            double lowLimit = (double)App.Charting6.RendererBase.ComputeValue(this.cell, this.format.GetSourceCell(), this.extent, this.evaluator);
            double highLimit = (double)App.Charting6.RendererBase.ComputeValue(this.cell, this.format.GetPrimaryCell(), this.extent, this.evaluator);
            double ratio = 0;
            try
            {
                if (lowLimit == highLimit)
                {
                    // Equal limits would divide by zero. Instead, values at or above the shared
                    // limit take ColorHigh and values below it take ColorLow.
                    if (this.cell.GetDoubleValue() >= lowLimit)
                    {
                        ratio = 1;
                    }
                    else
                    {
                        ratio = 0;
                    }
                }
                else
                {
                    // Example: lowLimit 0, highLimit 100 and value 25 give (25-100)/(0-100) =
                    // 0.75, so a red channel blended from 0 to 200 becomes 150. The ratio is not
                    // clamped. If a channel leaves 0..255, Color.FromArgb throws and the catch
                    // returns null.
                    ratio = (float)((this.cell.GetDoubleValue() - highLimit) / (lowLimit - highLimit));
                }
                int red = (int)((double)(((this.format.GetColorHigh().R - this.format.GetColorLow().R) * ratio)) + this.format.GetColorLow().R);
                int green = (int)((double)(((this.format.GetColorHigh().G - this.format.GetColorLow().G) * ratio)) + this.format.GetColorLow().G);
                int blue = (int)((double)(((this.format.GetColorHigh().B - this.format.GetColorLow().B) * ratio)) + this.format.GetColorLow().B);
                System.Drawing.Color fillColor = System.Drawing.Color.FromArgb(((int)(0xff)), red, green, blue);
                zw.DrawingGroup group = new zw.DrawingGroup();
                // The solid fill covers the whole bounds rectangle.
                xe.BoundedShape shape = new xe.BoundedShape(bounds);
                shape.SetBrush(new System.Drawing.SolidBrush(fillColor));
                group.AddChild(shape);
                return group;
            }
            catch
            {
                return null;
            }
        }
        
        private zw.DrawingGroup RenderThreeColors(System.Drawing.RectangleF bounds, double[] values, rv.LineStyle lineStyle)
        {
            double lowLimit = (double)App.Charting6.RendererBase.ComputeValue(this.cell, this.format.GetSourceCell(), this.extent, this.evaluator);
            double highLimit = (double)App.Charting6.RendererBase.ComputeValue(this.cell, this.format.GetPrimaryCell(), this.extent, this.evaluator);
            // The percent cell supplies the middle limit that splits the range into two bands.
            double midLimit = (double)App.Charting6.RendererBase.ComputeValue(this.cell, this.format.GetPercentCell(), this.extent, this.evaluator);
            double ratio = 0;
            try
            {
                System.Drawing.Color upperColor = this.format.GetColorHigh();
                System.Drawing.Color lowerColor = this.format.GetColorLow();
                // At or above the middle, the band runs from midLimit (used as highLimit) to the
                // source limit, with colors ColorMid to ColorHigh. Below the middle, it runs from
                // the primary limit to midLimit, with colors ColorLow to ColorMid.
                if (this.cell.GetDoubleValue() >= midLimit)
                {
                    highLimit = midLimit;
                    lowerColor = this.format.GetColorMid();
                }
                else
                {
                    lowLimit = midLimit;
                    upperColor = this.format.GetColorMid();
                }
                // Unlike the two-color case, a value equal to a collapsed band lands halfway
                // (0.5), and only values strictly above it take the upper color.
                if (lowLimit == highLimit)
                {
                    if (this.cell.GetDoubleValue() == lowLimit)
                    {
                        ratio = 0.5;
                    }
                    else if (this.cell.GetDoubleValue() > lowLimit)
                    {
                        ratio = 1;
                    }
                    else
                    {
                        ratio = 0;
                    }
                }
                else
                {
                    // Example: source 100, primary 0, middle 50 and value 75 fall in the upper
                    // band, giving (75-50)/(100-50) = 0.5, halfway between ColorMid and ColorHigh.
                    ratio = (float)((this.cell.GetDoubleValue() - highLimit) / (lowLimit - highLimit));
                }
                int red = ((int)(((upperColor.R - lowerColor.R) * ratio) + lowerColor.R));
                int green = ((int)(((upperColor.G - lowerColor.G) * ratio) + lowerColor.G));
                int blue = ((int)(((upperColor.B - lowerColor.B) * ratio) + lowerColor.B));
                System.Drawing.Color fillColor = System.Drawing.Color.FromArgb(((int)(0xff)), red, green, blue);
                zw.DrawingGroup group = new zw.DrawingGroup();
                xe.BoundedShape shape = new xe.BoundedShape(bounds);
                shape.SetBrush(new System.Drawing.SolidBrush(fillColor));
                group.AddChild(shape);
                return group;
            }
            catch
            {
                return null;
            }
        }
        
        public override zw.DrawingGroup Render(System.Drawing.RectangleF bounds, double[] values, rv.LineStyle lineStyle)
        {
            try
            {
                // HasPercent chooses the mode. This outer catch also covers exceptions from
                // computing limits, which both helpers evaluate before entering their own try.
                if (!this.format.HasPercent())
                {
                    return this.RenderTwoColors(bounds, values, lineStyle);
                }
                return this.RenderThreeColors(bounds, values, lineStyle);
            }
            catch
            {
                return null;
            }
        }
        
        public override bool CanRender()
        {
            // Drawing is not gated on any setting.
            return true;
        }

    }
}
