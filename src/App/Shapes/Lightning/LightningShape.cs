/*
 * Builds a zigzag lightning-bolt outline as an eleven-point polygon. Each point is a fixed
 * fraction of the box's width and height plus the TextInsetTop and TextInsetRight offsets, so the
 * bolt stretches with the box. ZOrder picks one of four mirror-image orientations.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace App.Shapes.Lightning
{
    class LightningShape : ShapeRenderer
    {
        internal LightningShape(RenderContext context, float left, float top, DiagramShape shape) : base(context, left, top, shape)
        {
        }
        /// <summary>
        /// No adjustments are read; the outline depends only on the box size, the two offsets and
        /// ZOrder.
        /// </summary>
        internal override GraphicsPath CreatePath(RectangleF rectangle_0)
        {
                GraphicsPath result = new GraphicsPath();
                // num is added to every x and num2 to every y.
                float num = TextInsetTop;
                float num2 = TextInsetRight;
                float width = rectangle_0.Width;
                float height = rectangle_0.Height;
                // A ZOrder outside 1 to 4 leaves all eleven points at (0,0), giving a polygon with
                // no area.
                PointF[] array = new PointF[11];
                switch (Format.ZOrder)
                {
                    // Starts at the top-left corner and zigzags down to the tip at (0.6 * width,
                    // height). On a 100 x 100 box with zero offsets the first three points are
                    // (0,0), (30,40) and (23,44).
                    case 3:
                        array[0] = new PointF(num, num2);
                        array[1] = new PointF(num + 0.3f * width, num2 + 0.4f * height);
                        array[2] = new PointF(num + 0.23f * width, num2 + 0.44f * height);
                        array[3] = new PointF(num + 0.49f * width, num2 + 0.68f * height);
                        array[4] = new PointF(num + 0.4f * width, num2 + 0.72f * height);
                        array[5] = new PointF(num + 0.6f * width, num2 + height);
                        array[6] = new PointF(num + width, num2 + 0.82f * height);
                        array[7] = new PointF(num + 0.65f * width, num2 + 0.6f * height);
                        array[8] = new PointF(num + 0.76f * width, num2 + 0.54f * height);
                        array[9] = new PointF(num + 0.41f * width, num2 + 0.35f * height);
                        array[10] = new PointF(num + 0.53f * width, num2 + 0.3f * height);
                        break;
                    // Top-bottom mirror of case 3, with the points visited in reverse order: case
                    // 3's (width, 0.82 * height) becomes (width, 0.18 * height) here, and its tip
                    // (0.6 * width, height) becomes (0.6 * width, 0).
                    case 4:
                        array[0] = new PointF(num + width, num2 + 0.18f * height);
                        array[1] = new PointF(num + 0.6f * width, num2);
                        array[2] = new PointF(num + 0.4f * width, num2 + 0.28f * height);
                        array[3] = new PointF(num + 0.49f * width, num2 + 0.32f * height);
                        array[4] = new PointF(num + 0.23f * width, num2 + 0.56f * height);
                        array[5] = new PointF(num + 0.3f * width, num2 + 0.6f * height);
                        array[6] = new PointF(num, num2 + height);
                        array[7] = new PointF(num + 0.53f * width, num2 + 0.7f * height);
                        array[8] = new PointF(num + 0.41f * width, num2 + 0.65f * height);
                        array[9] = new PointF(num + 0.76f * width, num2 + 0.46f * height);
                        array[10] = new PointF(num + 0.65f * width, num2 + 0.4f * height);
                        break;
                    // Left-right mirror of case 4 in the same point order: each x becomes width
                    // minus x, so (0.49 * width, 0.32 * height) there is (0.51 * width, 0.32 *
                    // height) here.
                    case 1:
                        array[0] = new PointF(num, num2 + 0.18f * height);
                        array[1] = new PointF(num + 0.4f * width, num2);
                        array[2] = new PointF(num + 0.6f * width, num2 + 0.28f * height);
                        array[3] = new PointF(num + 0.51f * width, num2 + 0.32f * height);
                        array[4] = new PointF(num + 0.77f * width, num2 + 0.56f * height);
                        array[5] = new PointF(num + 0.7f * width, num2 + 0.6f * height);
                        array[6] = new PointF(num + width, num2 + height);
                        array[7] = new PointF(num + 0.47f * width, num2 + 0.7f * height);
                        array[8] = new PointF(num + 0.59f * width, num2 + 0.65f * height);
                        array[9] = new PointF(num + 0.24f * width, num2 + 0.46f * height);
                        array[10] = new PointF(num + 0.35f * width, num2 + 0.4f * height);
                        break;
                    // Left-right mirror of case 3 in the same point order: it starts at the
                    // top-right corner and its tip lands at (0.4 * width, height).
                    case 2:
                        array[0] = new PointF(num + width, num2);
                        array[1] = new PointF(num + 0.7f * width, num2 + 0.4f * height);
                        array[2] = new PointF(num + 0.77f * width, num2 + 0.44f * height);
                        array[3] = new PointF(num + 0.51f * width, num2 + 0.68f * height);
                        array[4] = new PointF(num + 0.6f * width, num2 + 0.72f * height);
                        array[5] = new PointF(num + 0.4f * width, num2 + height);
                        array[6] = new PointF(num, num2 + 0.82f * height);
                        array[7] = new PointF(num + 0.35f * width, num2 + 0.6f * height);
                        array[8] = new PointF(num + 0.24f * width, num2 + 0.54f * height);
                        array[9] = new PointF(num + 0.59f * width, num2 + 0.35f * height);
                        array[10] = new PointF(num + 0.47f * width, num2 + 0.3f * height);
                        break;
                }
                // AddPolygon joins the last point back to the first, so the list needs no repeat
                // of the starting point.
                result.AddPolygon(array);
                result.CloseFigure();
                return result;
        }
    }
}
