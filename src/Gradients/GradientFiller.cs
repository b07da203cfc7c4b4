/*
 * Turns a list of color stops into a GDI+ brush for a path. CreateBrush may widen the path by a
 * pen and then measures the path's bounds. It builds a ColorBlend from the stops sorted by offset
 * and scaled by brightness. It then returns one of three brushes: a linear gradient at the stored
 * angle, a path gradient over a rectangle or ellipse from CreateShapePath for the rectangular and
 * radial kinds, or, for any other kind, a path gradient over the path itself.
 */
using System;
using System.Drawing;
using chx;
using GradientCollections;
using cdq;

namespace Gradients
{
    class GradientFiller
    {
        public GradientFillType GetGradientKind() => this.gradientKind;
        public void SetGradientKind(GradientFillType kind)
        {
            this.gradientKind = kind;
        }

        public float GetAngle() => this.angle;
        public void SetAngle(float angle)
        {
            this.angle = angle;
        }

        public GradientStopCollection GetStops() => this.stops;
        public GradientFocus GetShapeKind() => this.shapeKind;
        public void SetShapeKind(GradientFocus kind)
        {
            this.shapeKind = kind;
        }

        /// <summary>
        /// A new filler is linear, at angle 0, centered, and has no stops.
        /// </summary>
        internal GradientFiller()
        {
            this.gradientKind = GradientFillType.Linear;
            this.angle = 0f;
            this.stops = new GradientStopCollection();
            this.shapeKind = GradientFocus.Center;
        }

        internal Brush CreateBrush(System.Drawing.Drawing2D.GraphicsPath path, Pen pen, bool option, float brightness)
        {
            // Widen changes the caller's path in place, so later users of that path see the
            // widened outline.
            if (pen != null)
            {
                path.Widen(pen);
            }
            System.Drawing.RectangleF rect = GraphicsUtilities.GraphicsHelper.GetBounds(path);
            // A zero or negative width, or a height that is not positive (a NaN height included),
            // returns a solid Color.Empty brush instead of a gradient; having no stops does the
            // same.
            if (rect.Width <= 0f || !(rect.Height > 0f))
            {
                return new SolidBrush(Color.Empty);
            }
            if (this.stops.Count == 0)
            {
                return new SolidBrush(Color.Empty);
            }
            System.Drawing.Drawing2D.ColorBlend interpolationColors = this.CreateColorBlend(brightness);
            switch (this.GetGradientKind())
            {
                case GradientFillType.Linear:
                    System.Drawing.Drawing2D.LinearGradientBrush linearGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, Color.Red, Color.Green, this.GetAngle());
                    linearGradientBrush.InterpolationColors = interpolationColors;
                    return linearGradientBrush;
                case GradientFillType.Rectangular:
                case GradientFillType.Radial:
                    System.Drawing.Drawing2D.GraphicsPath shapePath = this.CreateShapePath(rect);
                    System.Drawing.Drawing2D.PathGradientBrush pathGradientBrush = new System.Drawing.Drawing2D.PathGradientBrush(shapePath);
                    pathGradientBrush.InterpolationColors = interpolationColors;
                    return pathGradientBrush;
                default:
                    System.Drawing.Drawing2D.PathGradientBrush outlineGradientBrush = new System.Drawing.Drawing2D.PathGradientBrush(path);
                    outlineGradientBrush.InterpolationColors = interpolationColors;
                    return outlineGradientBrush;
            }
        }

        /// <summary>
        /// Sorts a copy of the stops, so the collection keeps its insertion order. Each color has
        /// R, G and B multiplied by brightness and its alpha kept. Color.FromArgb throws
        /// ArgumentException if a result leaves 0–255, for example brightness 1.5 on R=200 gives
        /// 300.
        /// </summary>
        private System.Drawing.Drawing2D.ColorBlend CreateColorBlend(float brightness)
        {
            System.Collections.ArrayList sorted = new System.Collections.ArrayList();
            for (int i = 0; i < this.stops.Count; i++)
            {
                sorted.Add(this.stops[i]);
            }
            sorted.Sort(new Sorting6.GradientStopComparer());
            int count = sorted.Count;
            System.Collections.ArrayList colors = new System.Collections.ArrayList();
            System.Collections.ArrayList positions = new System.Collections.ArrayList();
            for (int j = 0; j < count; j++)
            {
                GradientData.GradientStop stop = (GradientData.GradientStop)sorted[j];
                byte a = stop.GetStopColor().A;
                int r = (int)(stop.GetStopColor().R * brightness);
                int g = (int)(stop.GetStopColor().G * brightness);
                Color stopColor = stop.GetStopColor();
                Color color = Color.FromArgb((int)a, r, g, (int)(stopColor.B * brightness));
                float position = (float)(stop.GetOffset() / 100f);
                colors.Add(color);
                positions.Add(position);
                // InterpolationColors requires the first position to be 0 and the last to be 1, so
                // the end colors are repeated there. For example, stops at offsets 20 and 70 give
                // positions [0, 0.2, 0.7, 1]. A single stop at 50 gets both pads, giving [0, 0.5,
                // 1] in one color.
                if (j == 0 && position != 0f)
                {
                    colors.Insert(0, color);
                    positions.Insert(0, 0);
                }
                if (j == count - 1 && position != 1f)
                {
                    colors.Add(color);
                    positions.Add(1f);
                }
            }
            Color[] colorArray = new Color[colors.Count];
            float[] positionArray = new float[positions.Count];
            // In a path gradient, position 0 lies on the boundary and 1 at the center. So for
            // every non-linear kind the order is reversed and the positions mirrored, which puts
            // the first stop at the center. For example, [0, 0.2, 1] becomes [0, 0.8, 1] with the
            // colors reversed.
            bool reversed = this.GetGradientKind() != GradientFillType.Linear;
            for (int k = 0; k < colors.Count; k++)
            {
                int index = k;
                if (reversed)
                {
                    index = colors.Count - 1 - k;
                }
                Color blendColor = (Color)colors[index];
                float blendPosition = (float)Convert.ToDouble(positions[index]);
                blendPosition = ((!reversed) ? blendPosition : (1f - blendPosition));
                colorArray[k] = blendColor;
                positionArray[k] = blendPosition;
            }
            return new System.Drawing.Drawing2D.ColorBlend
            {
                Colors = colorArray,
                Positions = positionArray
            };
        }

        /// <summary>
        /// For the centered rectangular kind the path is the bounds themselves. For the centered
        /// radial kind it is a circle whose radius is half the diagonal, so it reaches the corners:
        /// a 60x80 box gives a radius of 50.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath CreateShapePath(RectangleF bounds)
        {
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            if (this.GetShapeKind() == GradientFocus.Center)
            {
                if (this.GetGradientKind() == GradientFillType.Rectangular)
                {
                    graphicsPath.AddRectangle(bounds);
                }
                else
                {
                    float radius = (float)Math.Sqrt((double)(bounds.Width / 2f * bounds.Width / 2f + bounds.Height / 2f * bounds.Height / 2f));
                    PointF center = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
                    graphicsPath.AddEllipse(center.X - radius, center.Y - radius, 2f * radius, 2f * radius);
                }
                return graphicsPath;
            }
            // TopRight and any value not listed both land in the default case.
            PointF pointF = PointF.Empty;
            switch (this.GetShapeKind())
            {
                case GradientFocus.BottomLeft:
                    pointF = new PointF(bounds.Left, bounds.Bottom);
                    break;
                case GradientFocus.BottomRight:
                    pointF = new PointF(bounds.Right, bounds.Bottom);
                    break;
                case GradientFocus.TopLeft:
                    pointF = new PointF(bounds.Left, bounds.Top);
                    break;
                default:
                    pointF = new PointF(bounds.Right, bounds.Top);
                    break;
            }
            // The rectangle is doubled and centered on the chosen corner. For example, BottomRight
            // on (0, 0, 60, 80) gives (0, 0, 120, 160). The radial circle uses the full diagonal
            // as its radius (100 for a 60x80 box), so it reaches the opposite corner.
            if (this.GetGradientKind() == GradientFillType.Rectangular)
            {
                RectangleF empty = RectangleF.Empty;
                empty.X = pointF.X - bounds.Width;
                empty.Y = pointF.Y - bounds.Height;
                empty.Width = 2f * bounds.Width;
                empty.Height = 2f * bounds.Height;
                graphicsPath.AddRectangle(empty);
            }
            else
            {
                float radius = (float)Math.Sqrt((double)(bounds.Width * bounds.Width + bounds.Height * bounds.Height));
                graphicsPath.AddEllipse(pointF.X - radius, pointF.Y - radius, 2f * radius, 2f * radius);
            }
            return graphicsPath;
        }

        private GradientFillType gradientKind;
        private float angle;
        private GradientStopCollection stops;
        private GradientFocus shapeKind;
    }
}
