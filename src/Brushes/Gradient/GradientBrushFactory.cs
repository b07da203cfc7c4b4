/*
 * Builds a GDI+ brush that fills a given rectangle from a stored start and end color. CreateBrush
 * returns a white brush for empty bounds and swaps the two colors when reverse is set. It then
 * either maps the stored style and direction to a fixed angle and bell-curve focus, or, when
 * useCustomAngle is set, uses the stored angle and sigma values directly. A stored ColorBlend,
 * when present, replaces the bell falloff. Every call builds a new brush, and a style/direction
 * pair that matches no case yields a solid brush in the first color.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Brushes.Gradient
{
    /// <summary>
    /// 线性渐变画笔渐变参数
    /// </summary>
    internal class GradientBrushFactory
    {
        /// <summary>
        /// Color at the start of the blend; CreateBrush swaps it with endColor when it is called
        /// with reverse set.
        /// </summary>
        private Color startColor;

        private Color endColor;

        /// <summary>
        /// Together with gradientDirection, this picks one of sixteen fixed angle, color-order and
        /// focus combinations in CreateBrush; both are ignored when useCustomAngle is set.
        /// </summary>
        private bgs.GradientStyle gradientStyle;

        private mc.GradientDirection gradientDirection;

        /// <summary>
        /// When not null, this is assigned to InterpolationColors after the brush is built,
        /// replacing the two-color bell blend with its own colors and positions.
        /// </summary>
        private ColorBlend colorBlend;

        /// <summary>
        /// Angle in degrees, used only on the useCustomAngle path, where it is passed without
        /// scaling to the rectangle's aspect ratio.
        /// </summary>
        private int angle;

        /// <summary>
        /// Focus and scale for SetSigmaBellShape on the useCustomAngle path; the fixed styles use a
        /// focus of 1 or 0.5 and a scale of 1 instead.
        /// </summary>
        private float sigmaFocus;

        private float sigmaScale;

        private bool useCustomAngle;

        public Brush CreateBrush(RectangleF bounds, bool reverse)
        {
            Brush solidBrush;
            // A width or height of zero or less gives a plain white brush, because
            // LinearGradientBrush rejects an empty rectangle; the negated height test also sends a
            // NaN height here.
            if (bounds.Width <= 0f || !(bounds.Height > 0f))
            {
                solidBrush = new SolidBrush(Color.White);
                return solidBrush;
            }
            Color firstColor = this.startColor;
            Color secondColor = this.endColor;
            // Reverse only swaps the colors, while the angle and focus chosen below stay the same.
            // For example, a Horizontal FromStart brush then blends from endColor to startColor,
            // left to right.
            if (reverse)
            {
                firstColor = this.endColor;
                secondColor = this.startColor;
            }
            // This stays null when the style or direction has no matching case, which leads to the
            // solid fallback below.
            LinearGradientBrush gradientBrush = null;
            if (!this.useCustomAngle)
            {
                // Every fixed case uses TileFlipXY and isAngleScaleable true, so the angle is
                // adjusted to the rectangle's proportions; the cases differ only in angle, color
                // order and bell focus.
                switch (this.gradientStyle)
                {
                    case bgs.GradientStyle.DiagonalDown:
                        {
                            switch (this.gradientDirection)
                            {
                                case mc.GradientDirection.FromStart:
                                    {
                                        // DiagonalDown uses -45 degrees, which runs toward the
                                        // upper right in screen coordinates. All four of its
                                        // directions pass the colors in the opposite order to the
                                        // same direction in the other three styles.
                                        gradientBrush = new LinearGradientBrush(bounds, secondColor, firstColor, -45f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        // A focus of 1 with a scale of 1 puts the full
                                        // second-passed color at the far end of the gradient line,
                                        // giving a one-way blend along the angle.
                                        gradientBrush.SetSigmaBellShape(1f, 1f);
                                        break;
                                    }
                                case mc.GradientDirection.FromEnd:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, firstColor, secondColor, -45f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        gradientBrush.SetSigmaBellShape(1f, 1f);
                                        break;
                                    }
                                case mc.GradientDirection.FromCenter:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, secondColor, firstColor, -45f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        // A focus of 0.5 puts the second-passed color in the
                                        // middle and the first-passed color at both edges, so
                                        // FromCenter and ToCenter differ only by color order.
                                        gradientBrush.SetSigmaBellShape(0.5f, 1f);
                                        break;
                                    }
                                case mc.GradientDirection.ToCenter:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, firstColor, secondColor, -45f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        gradientBrush.SetSigmaBellShape(0.5f, 1f);
                                        break;
                                    }
                            }
                            break;
                        }
                    // DiagonalUp uses 45 degrees, measured clockwise from the x-axis, so the blend
                    // runs from the upper left toward the lower right on screen.
                    case bgs.GradientStyle.DiagonalUp:
                        {
                            switch (this.gradientDirection)
                            {
                                case mc.GradientDirection.FromStart:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, firstColor, secondColor, 45f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        gradientBrush.SetSigmaBellShape(1f, 1f);
                                        break;
                                    }
                                case mc.GradientDirection.FromEnd:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, secondColor, firstColor, 45f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        gradientBrush.SetSigmaBellShape(1f, 1f);
                                        break;
                                    }
                                case mc.GradientDirection.FromCenter:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, firstColor, secondColor, 45f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        gradientBrush.SetSigmaBellShape(0.5f, 1f);
                                        break;
                                    }
                                case mc.GradientDirection.ToCenter:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, secondColor, firstColor, 45f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        gradientBrush.SetSigmaBellShape(0.5f, 1f);
                                        break;
                                    }
                            }
                            break;
                        }
                    // Vertical uses 90 degrees, so the first-passed color sits at the top and the
                    // blend runs downward.
                    case bgs.GradientStyle.Vertical:
                        {
                            switch (this.gradientDirection)
                            {
                                case mc.GradientDirection.FromStart:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, firstColor, secondColor, 90f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        gradientBrush.SetSigmaBellShape(1f, 1f);
                                        break;
                                    }
                                case mc.GradientDirection.FromEnd:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, secondColor, firstColor, 90f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        gradientBrush.SetSigmaBellShape(1f, 1f);
                                        break;
                                    }
                                case mc.GradientDirection.FromCenter:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, firstColor, secondColor, 90f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        gradientBrush.SetSigmaBellShape(0.5f, 1f);
                                        break;
                                    }
                                case mc.GradientDirection.ToCenter:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, secondColor, firstColor, 90f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        gradientBrush.SetSigmaBellShape(0.5f, 1f);
                                        break;
                                    }
                            }
                            break;
                        }
                    // Horizontal uses 0 degrees, so the blend runs from left to right.
                    case bgs.GradientStyle.Horizontal:
                        {
                            switch (this.gradientDirection)
                            {
                                case mc.GradientDirection.FromStart:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, firstColor, secondColor, 0f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        gradientBrush.SetSigmaBellShape(1f, 1f);
                                        break;
                                    }
                                case mc.GradientDirection.FromEnd:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, secondColor, firstColor, 0f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        gradientBrush.SetSigmaBellShape(1f, 1f);
                                        break;
                                    }
                                case mc.GradientDirection.FromCenter:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, firstColor, secondColor, 0f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        gradientBrush.SetSigmaBellShape(0.5f, 1f);
                                        break;
                                    }
                                case mc.GradientDirection.ToCenter:
                                    {
                                        gradientBrush = new LinearGradientBrush(bounds, secondColor, firstColor, 0f, true);
                                        gradientBrush.WrapMode = WrapMode.TileFlipXY;
                                        gradientBrush.SetSigmaBellShape(0.5f, 1f);
                                        break;
                                    }
                            }
                            break;
                        }
                }
            }
            else
            {
                // On the custom path the stored angle is passed with isAngleScaleable false, so it
                // is applied as given without adjusting to the rectangle's aspect ratio; colors go
                // first then second here.
                gradientBrush = new LinearGradientBrush(bounds, firstColor, secondColor, (float)this.angle, false);
                gradientBrush.WrapMode = WrapMode.TileFlipXY;
                // Unlike the fixed cases, the focus and scale come from sigmaFocus and sigmaScale.
                gradientBrush.SetSigmaBellShape(this.sigmaFocus, this.sigmaScale);
            }
            if (gradientBrush != null)
            {
                if (this.colorBlend != null)
                {
                    // Setting InterpolationColors discards the falloff set by SetSigmaBellShape,
                    // so the blend's colors and positions come wholly from colorBlend; the angle
                    // and wrap mode are kept.
                    gradientBrush.InterpolationColors = this.colorBlend;
                }
                solidBrush = gradientBrush;
            }
            else
            {
                // This is reached only when no case matched; it uses firstColor, so the reverse
                // flag still decides which stored color is shown.
                solidBrush = new SolidBrush(firstColor);
            }
            return solidBrush;
        }
    }
}
