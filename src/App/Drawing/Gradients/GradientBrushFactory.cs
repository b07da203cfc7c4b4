/*
 * Turns stored colours, gradient style, direction and angle settings into a new GDI+ Brush for a
 * given rectangle, which the caller must dispose. CreateBrush returns a white brush for an empty
 * rectangle and swaps the two colours when asked to reverse. It then takes one route: a
 * custom-angle linear brush, a path gradient for Radial or Corner, a linear brush chosen by style
 * and direction for the four straight styles, or a solid brush otherwise. The stored blend is
 * applied only on the style-driven linear route.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using baj;
using ciy;

namespace App.Drawing.Gradients
{
    class GradientBrushFactory
    {
        /// <summary>
        /// Colour at the gradient's start; CreateBrush uses endColor in its place, and the reverse,
        /// when reversed is true.
        /// </summary>
        private Color startColor;

        private Color endColor;

        private GradientStyle style;

        /// <summary>
        /// Chooses the corner for Corner brushes, the colour order for Radial and linear ones, and
        /// the bell focus for linear ones: 1 for the top directions, 0.5 for the bottom ones.
        /// </summary>
        private GradientDirection direction;

        /// <summary>
        /// Optional multi-colour stops; when non-null they replace the bell-shaped blend of
        /// style-driven linear brushes, but the custom-angle branch returns before this is applied.
        /// </summary>
        private ColorBlend blend;

        /// <summary>
        /// Degrees for the custom-angle brush, passed with isAngleScaleable false, so the angle is
        /// used as given and not adjusted to the rectangle's proportions.
        /// </summary>
        private int angle;

        /// <summary>
        /// Position from 0 to 1 along the custom-angle gradient where the end colour peaks;
        /// bellScale sets how fully the peak reaches that colour.
        /// </summary>
        private float bellFocus;

        private float bellScale;

        /// <summary>
        /// When true, style, direction and blend are ignored and the brush follows only angle,
        /// bellFocus and bellScale.
        /// </summary>
        private bool useCustomAngle;

        public Brush CreateBrush(RectangleF bounds, bool reversed)
        {
            Color color;
            Color color2;
            LinearGradientBrush linearGradientBrush;
            // A zero or negative width or height, or a NaN height (which fails the > test),
            // returns a white solid brush before any gradient constructor is given the empty
            // rectangle.
            if (bounds.Width <= 0f || !(bounds.Height > 0f))
            {
                return new SolidBrush(Color.White);
            }
            color = startColor;
            color2 = endColor;
            if (reversed)
            {
                color = endColor;
                color2 = startColor;
            }
            if (useCustomAngle)
            {
                LinearGradientBrush linearGradientBrush2 = null;
                linearGradientBrush2 = new LinearGradientBrush(bounds, color, color2, (float)angle, false);
                // TileFlipXY mirrors the gradient on each repeat, so areas painted outside bounds
                // carry on without a hard seam.
                linearGradientBrush2.WrapMode = WrapMode.TileFlipXY;
                linearGradientBrush2.SetSigmaBellShape(bellFocus, bellScale);
                return linearGradientBrush2;
            }
            if (style != GradientStyle.BackwardDiagonal && style != GradientStyle.ForwardDiagonal && style != GradientStyle.Vertical && style != GradientStyle.Horizontal)
            {
                if (style == GradientStyle.Radial)
                {
                    // Only TopRight changes a radial brush: the colours swap so the second colour
                    // sits at the centre, while the other directions keep the first colour there.
                    if (direction == GradientDirection.TopRight)
                    {
                        Color color3 = color2;
                        color2 = color;
                        color = color3;
                    }
                    // The rectangle's corners form the path; PathGradientBrush puts CenterColor at
                    // the path's centre and blends toward the single surround colour at every edge
                    // point.
                    GraphicsPath graphicsPath = new GraphicsPath();
                    graphicsPath.AddRectangle(bounds);
                    PointF[] pathPoints = graphicsPath.PathPoints;
                    PathGradientBrush pathGradientBrush = new PathGradientBrush(pathPoints);
                    pathGradientBrush.CenterColor = color;
                    Color[] array = new Color[1];
                    array[0] = color2;
                    Color[] surroundColors = array;
                    pathGradientBrush.SurroundColors = surroundColors;
                    return pathGradientBrush;
                }
                if (style == GradientStyle.Corner)
                {
                    // Doubling the rectangle and shifting it makes the chosen corner the centre of
                    // the path. Example: bounds (10, 20, 100, 50) with TopLeft become (-90, -30,
                    // 200, 100), whose centre (10, 20) is the original top-left corner. Any other
                    // direction leaves bounds unchanged, which centres the gradient.
                    switch (direction)
                    {
                        case GradientDirection.TopLeft:
                            bounds.X -= bounds.Width;
                            bounds.Y -= bounds.Height;
                            bounds.Width *= 2f;
                            bounds.Height *= 2f;
                            break;
                        case GradientDirection.TopRight:
                            bounds.Y -= bounds.Height;
                            bounds.Width *= 2f;
                            bounds.Height *= 2f;
                            break;
                        case GradientDirection.BottomLeft:
                            bounds.X -= bounds.Width;
                            bounds.Width *= 2f;
                            bounds.Height *= 2f;
                            break;
                        case GradientDirection.BottomRight:
                            bounds.Width *= 2f;
                            bounds.Height *= 2f;
                            break;
                    }
                    // Only one quarter of the enlarged path overlaps the original rectangle, so
                    // painting there shows the gradient spreading out from the chosen corner.
                    GraphicsPath graphicsPath2 = new GraphicsPath();
                    graphicsPath2.AddRectangle(bounds);
                    PointF[] pathPoints2 = graphicsPath2.PathPoints;
                    PathGradientBrush pathGradientBrush2 = new PathGradientBrush(pathPoints2);
                    pathGradientBrush2.CenterColor = color;
                    Color[] array2 = new Color[1];
                    array2[0] = color2;
                    Color[] surroundColors2 = array2;
                    pathGradientBrush2.SurroundColors = surroundColors2;
                    return pathGradientBrush2;
                }
                return new SolidBrush(color);
            }
            // Stays null if direction is none of the four handled values, which leads to the
            // solid-colour fallback.
            linearGradientBrush = null;
            switch (style)
            {
                // Angle -45 with isAngleScaleable true runs the gradient diagonally, adjusted to
                // the rectangle's aspect ratio; the left directions start from the second colour
                // and the right ones from the first.
                case GradientStyle.BackwardDiagonal:
                    switch (direction)
                    {
                        case GradientDirection.TopLeft:
                            linearGradientBrush = new LinearGradientBrush(bounds, color2, color, -45f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            // Focus 1 gives a single sweep from start colour to end colour; the
                            // bottom directions' focus of 0.5 puts the end colour in the middle
                            // and the start colour at both edges.
                            linearGradientBrush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.TopRight:
                            linearGradientBrush = new LinearGradientBrush(bounds, color, color2, -45f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            linearGradientBrush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.BottomLeft:
                            linearGradientBrush = new LinearGradientBrush(bounds, color2, color, -45f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
                            break;
                        case GradientDirection.BottomRight:
                            linearGradientBrush = new LinearGradientBrush(bounds, color, color2, -45f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
                            break;
                    }
                    break;
                // Angle 45 diagonal; here the left directions start from the first colour and the
                // right ones from the second, the opposite of BackwardDiagonal.
                case GradientStyle.ForwardDiagonal:
                    switch (direction)
                    {
                        case GradientDirection.TopLeft:
                            linearGradientBrush = new LinearGradientBrush(bounds, color, color2, 45f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            linearGradientBrush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.TopRight:
                            linearGradientBrush = new LinearGradientBrush(bounds, color2, color, 45f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            linearGradientBrush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.BottomLeft:
                            linearGradientBrush = new LinearGradientBrush(bounds, color, color2, 45f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
                            break;
                        case GradientDirection.BottomRight:
                            linearGradientBrush = new LinearGradientBrush(bounds, color2, color, 45f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
                            break;
                    }
                    break;
                // Angle 90 runs the gradient from top to bottom; the left directions put the first
                // colour at the top, the right ones put the second colour there.
                case GradientStyle.Vertical:
                    switch (direction)
                    {
                        case GradientDirection.TopLeft:
                            linearGradientBrush = new LinearGradientBrush(bounds, color, color2, 90f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            linearGradientBrush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.TopRight:
                            linearGradientBrush = new LinearGradientBrush(bounds, color2, color, 90f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            linearGradientBrush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.BottomLeft:
                            linearGradientBrush = new LinearGradientBrush(bounds, color, color2, 90f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
                            break;
                        case GradientDirection.BottomRight:
                            linearGradientBrush = new LinearGradientBrush(bounds, color2, color, 90f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
                            break;
                    }
                    break;
                // Angle 0 runs from left to right, with the same colour order and bell focus rule
                // as Vertical.
                case GradientStyle.Horizontal:
                    switch (direction)
                    {
                        case GradientDirection.TopLeft:
                            linearGradientBrush = new LinearGradientBrush(bounds, color, color2, 0f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            linearGradientBrush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.TopRight:
                            linearGradientBrush = new LinearGradientBrush(bounds, color2, color, 0f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            linearGradientBrush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.BottomLeft:
                            linearGradientBrush = new LinearGradientBrush(bounds, color, color2, 0f, true);
                            linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
                            break;
                        case GradientDirection.BottomRight:
                            linearGradientBrush = new LinearGradientBrush(bounds, color2, color, 0f, true);
                            linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
                            linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
                            break;
                    }
                    break;
            }
            if (linearGradientBrush != null)
            {
                // Setting InterpolationColors replaces the sigma bell blend set above with the
                // stored colour stops, so the bell shape no longer applies.
                if (blend != null)
                {
                    linearGradientBrush.InterpolationColors = blend;
                }
                return linearGradientBrush;
            }
            // Reached only when a linear style met a direction value outside the four handled
            // ones.
            return new SolidBrush(color);
        }
    }
}
