/*
 * Holds a fill's gradient settings (style, angle, stops, and an anchor for path gradients) and
 * turns them into GDI+ brushes. CreateGradientBrush measures the target path and builds a
 * ColorBlend from the stops sorted by position. It then returns a linear brush, or a path gradient
 * brush whose outline comes from CreateGradientPath or from the path itself. CreateBrush instead
 * returns a solid brush in the first stop color of another FillStyle's format, shifted by
 * lightness and scaled by opacity.
 */
namespace FillFormatting
{
    using agf;
    using bdu;
    using ColorStops;
    using Comparers;
    using GradientStops;
    using GraphicsUtilities;
    using Rendering4;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal class FillFormat
    {
        private GradientStyle gradShadeType;

        private float gradAngle;

        private GradientStopCollection gradientStops;

        private GradientShapeKind gradPath;

        public GradientStyle GetStyle() => gradShadeType;

        public void SetStyle(GradientStyle value) => gradShadeType = value;

        public float GetAngle() => gradAngle;

        public void SetAngle(float value) => gradAngle = value;

        public GradientStopCollection GetStops() => gradientStops;

        public GradientShapeKind GetShape() => gradPath;

        public void SetShape(GradientShapeKind value) => gradPath = value;

        /// <summary>
        /// The stop list starts empty, so CreateGradientBrush returns an empty-color brush until
        /// stops are added.
        /// </summary>
        internal FillFormat()
        {
            gradShadeType = GradientStyle.Linear;
            gradAngle = 0f;
            gradientStops = new GradientStopCollection();
            gradPath = GradientShapeKind.Center;
        }

        /// <summary>
        /// Adds lightnessMod, truncated to an integer, to each of red, green and blue, clamps to
        /// 0..255, then scales by opacity, keeping alpha. For example, R 250 with lightnessMod 10.7
        /// and opacity 0.5 gives 260, clamped to 255, times 0.5 is 127.5, stored as 127. Reading
        /// index 0 throws if that format has no stops.
        /// </summary>
        private static Color GetFirstStopColor(FillStyle fillStyle, float opacity, float lightnessMod)
        {
            Color color = fillStyle.GetEffect().GetFormat().GetStops().GetStop(0).GetColor();
            float num = color.A;
            float num2 = color.R + (int)lightnessMod;
            num2 = (float)(Math.Max(0f, Math.Min(num2, 255f)) * opacity);
            float num3 = color.G + (int)lightnessMod;
            num3 = (float)(Math.Max(0f, Math.Min(num3, 255f)) * opacity);
            float num4 = color.B + (int)lightnessMod;
            num4 = (float)(Math.Max(0f, Math.Min(num4, 255f)) * opacity);
            return Color.FromArgb((int)num, (int)num2, (int)num3, (int)num4);
        }

        internal Brush CreateBrush(FillStyle fillStyle, GraphicsPath graphicsPath, float opacity, float lightnessMod)
        {
            // A path with zero width or height gets an empty-color brush instead of the stop
            // color.
            RectangleF bounds = GraphicsHelper.GetBounds(graphicsPath);
            if (bounds.Width <= 0f || bounds.Height <= 0f)
                return new SolidBrush(Color.Empty);
            return new SolidBrush(GetFirstStopColor(fillStyle, opacity, lightnessMod));
        }

        internal Brush CreateGradientBrush(GraphicsPath path, Pen pen, bool flip, float opacity)
        {
            // Widen changes the caller's path in place. The bounds then cover the stroked outline,
            // and the last branch fills this widened path.
            if (pen != null)
                path.Widen(pen);
            RectangleF bounds = GraphicsHelper.GetBounds(path);
            if (bounds.Width <= 0f || bounds.Height <= 0f)
                return new SolidBrush(Color.Empty);
            // With no stops there is no blend to build.
            if (gradientStops.Count == 0)
                return new SolidBrush(Color.Empty);
            var colorBlend = CreateColorBlend(opacity);
            if (GetStyle() == GradientStyle.Linear)
            {
                // Setting InterpolationColors replaces the two placeholder colors, so red and
                // green never show.
                var linearGradientBrush = new LinearGradientBrush(bounds, Color.Red, Color.Green, GetAngle())
                {
                    InterpolationColors = colorBlend
                };
                return linearGradientBrush;
            }

            if (GetStyle() == GradientStyle.Rectangular)
            {
                // For the rectangular style, CreateGradientPath returns a rectangle placed by the
                // anchor.
                var rectanglePath = CreateGradientPath(bounds);
                var rectangleBrush = new PathGradientBrush(rectanglePath)
                {
                    InterpolationColors = colorBlend
                };
                return rectangleBrush;
            }

            GraphicsPath graphicsPath;
            PathGradientBrush pathGradientBrush;
            if (GetStyle() == GradientStyle.Radial)
            {
                graphicsPath = CreateGradientPath(bounds);
                pathGradientBrush = new PathGradientBrush(graphicsPath)
                {
                    InterpolationColors = colorBlend
                };
                return pathGradientBrush;
            }

            // Any other style uses the path itself, widened if a pen was given, as the gradient
            // outline.
            var pathGradientBrush2 = new PathGradientBrush(path)
            {
                InterpolationColors = colorBlend
            };
            return pathGradientBrush2;
        }

        /// <summary>
        /// Copies and sorts the stops, scales each color's red, green and blue by opacity, and
        /// divides each position by 100. When the first or last color is missing at 0 or 1, it is
        /// repeated there, because a ColorBlend must start at 0 and end at 1. For example, stops A
        /// at 20 and B at 80 give A,A,B,B at 0,0.2,0.8,1. A single stop at 50 gives its color at 0,
        /// 0.5 and 1.
        /// </summary>
        private ColorBlend CreateColorBlend(float opacity)
        {
            var arrayList = new ArrayList();
            for (int i = 0; i < gradientStops.Count; i++)
                arrayList.Add(gradientStops.GetStop(i));
            var sorter = new GradientStopComparer();
            arrayList.Sort(sorter);
            int count = arrayList.Count;
            var arrayList2 = new ArrayList();
            var arrayList3 = new ArrayList();
            for (int j = 0; j < count; j++)
            {
                var colorStop = (ColorStop)arrayList[j];
                var alpha = colorStop.GetColor().A;
                int red = (int)(colorStop.GetColor().R * opacity);
                int green = (int)(colorStop.GetColor().G * opacity);
                var color = Color.FromArgb((int)alpha, red, green, (int)(colorStop.GetColor().B * opacity));
                var num = (float)(colorStop.GetPosition() / 100f);
                arrayList2.Add(color);
                arrayList3.Add(num);
                if (j == 0 && num != 0f)
                {
                    arrayList2.Insert(0, color);
                    arrayList3.Insert(0, 0);
                }

                if (j == count - 1 && num != 1f)
                {
                    arrayList2.Add(color);
                    arrayList3.Add(1);
                }
            }

            var array = new Color[arrayList2.Count];
            var array2 = new float[arrayList3.Count];
            // A path gradient brush puts position 0 on the outline and 1 at the center, so
            // non-linear styles reverse the order and mirror each position. A,A,B,B at 0,0.2,0.8,1
            // becomes B,B,A,A at 0,0.2,0.8,1, which puts the first stop at the center.
            var flag = GetStyle() != GradientStyle.Linear;
            for (int k = 0; k < arrayList2.Count; k++)
            {
                int num2 = k;
                if (flag)
                    num2 = arrayList2.Count - 1 - k;
                var color2 = (Color)arrayList2[num2];
                var num3 = (float)Convert.ToDouble(arrayList3[num2]);
                num3 = flag ? 1f - num3 : num3;
                array[k] = color2;
                array2[k] = num3;
            }

            var result = new ColorBlend
            {
                Colors = array,
                Positions = array2
            };
            return result;
        }

        /// <summary>
        /// Builds the outline a path gradient fades across. With the center anchor, the rectangular
        /// style uses the rectangle itself. Other styles use a circle around the rectangle's center
        /// with half the diagonal as radius, so it passes through the corners; a 200 by 100
        /// rectangle gives a radius of about 111.8.
        /// </summary>
        private GraphicsPath CreateGradientPath(RectangleF mRect)
        {
            var graphicsPath = new GraphicsPath();
            if (GetShape() == GradientShapeKind.Center)
            {
                if (GetStyle() == GradientStyle.Rectangular)
                    graphicsPath.AddRectangle(mRect);
                else
                {
                    var num3 = (float)Math.Sqrt((double)((mRect.Width / 2f * (mRect.Width / 2f) + mRect.Height / 2f * (mRect.Height / 2f))));
                    var pointF = new PointF(mRect.Left + mRect.Width / 2f, mRect.Top + mRect.Height / 2f);
                    graphicsPath.AddEllipse(pointF.X - num3, pointF.Y - num3, 2f * num3, 2f * num3);
                }
            }
            else
            {
                // Any anchor not matched below is treated as the top-right corner.
                var pointF2 = PointF.Empty;
                if (GetShape() == GradientShapeKind.BottomLeft)
                    pointF2 = new PointF(mRect.Left, mRect.Bottom);
                else if (GetShape() == GradientShapeKind.BottomRight)
                    pointF2 = new PointF(mRect.Right, mRect.Bottom);
                else if (GetShape() == GradientShapeKind.TopLeft)
                    pointF2 = new PointF(mRect.Left, mRect.Top);
                else
                    pointF2 = new PointF(mRect.Right, mRect.Top);
                // A rectangle twice the size, centered on the anchor corner, so the original
                // rectangle fills one quarter of it.
                if (GetStyle() == GradientStyle.Rectangular)
                {
                    var rectangleF = RectangleF.Empty;
                    rectangleF.X = pointF2.X - mRect.Width;
                    rectangleF.Y = pointF2.Y - mRect.Height;
                    rectangleF.Width = 2f * mRect.Width;
                    rectangleF.Height = 2f * mRect.Height;
                    graphicsPath.AddRectangle(rectangleF);
                }
                else
                {
                    // A circle centered on the corner with the full diagonal as radius reaches the
                    // opposite corner; a 30 by 40 rectangle gives a radius of 50.
                    var num5 = (float)Math.Sqrt((double)(mRect.Width * mRect.Width + mRect.Height * mRect.Height));
                    graphicsPath.AddEllipse(pointF2.X - num5, pointF2.Y - num5, 2f * num5, 2f * num5);
                }
            }
            return graphicsPath;
        }
    }
}
