/*
 * Paints a shape whose corners are rounded with quarter arcs of radius join. join is the box
 * height times the first kcd entry over 100000, or 0.24 of the height by default. The fill and the
 * outline build separate paths. The fill is one closed figure of four arcs joined by straight
 * edges. The outline keeps only the left and right sides as open figures, so the top and bottom
 * edges are not stroked. A join of zero or less turns both paths into two vertical lines. The
 * SmoothingMode returned by imethod_54 goes back to imethod_55 after the text is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;

namespace Shapes.Corner2
{
    /// <summary>   Corner round painter.  </summary>
    /// <seealso cref="T:ShapeRendering5.ShapeRenderer"/>
    internal class CornerRoundPainter : ShapeRendering5.ShapeRenderer
    {

        /// <summary>   Initializes a new instance of the <see cref="CornerRoundPainter"/> class.
        /// </summary>
        /// <param name="x">        The render context. </param>
        /// <param name="y">        The y. </param>
        /// <param name="xishu">    The xishu. </param>
        /// <param name="shapeInfo">The shape. </param>
        internal CornerRoundPainter(Graphics2.RenderContext x, float y, float xishu, Diagramming.DiagramShape shapeInfo)
            : base(x, y, xishu, shapeInfo)
        {
        }

        /// <summary> Draws the shape .  </summary>
        internal override void Draw()
        {
            SmoothingMode mode = Graphics.imethod_54();
            Graphics.imethod_55(SmoothingMode.AntiAlias);//消除锯齿

            Pen pen = DiagramRenderer.CreateLinePen(this.Format.Stroke());
            if (this.Format.Style().GetIsNone() == false)
            {
                GraphicsPath path = new GraphicsPath();
                PointF[] pointF = new PointF[4];

                //圆弧的起始值
                float join = 0.0f;
                // Example: a height of 100 with no kcd gives join 24, so each corner arc sits in a
                // 48 by 48 box. A kcd[0] of 50000 gives join 50, and the arcs then span the whole
                // height.
                if (this.Format.extra != null)
                    if (this.Format.extra.kcd.Count > 0)
                        join = this.Format.Bounds().Height * Convert.ToSingle(Format.extra.kcd[0]) / 100000f;
                    else
                        join = this.Format.Bounds().Height * 0.24f;
                else
                    join = this.Format.Bounds().Height * 0.24f;

                // Negative kcd values also land here. The two vertical lines are separate open
                // figures that enclose no area.
                if (join <= 0)
                {
                    pointF[0] = new PointF(TextInsetTop, TextInsetRight);
                    pointF[1] = new PointF(TextInsetTop, this.Format.Bounds().Height + TextInsetRight);
                    pointF[2] = new PointF(this.Format.Bounds().Width + TextInsetTop, TextInsetRight);
                    pointF[3] = new PointF(this.Format.Bounds().Width + TextInsetTop, this.Format.Bounds().Height + TextInsetRight);
                    path.AddLine(pointF[0], pointF[1]);
                    path.StartFigure();
                    path.AddLine(pointF[2], pointF[3]);
                }
                else
                {
                    float ellipseWidthHigh = join * 2;
                    SizeF size = new SizeF(ellipseWidthHigh, ellipseWidthHigh);
                    PointF point = new PointF(TextInsetTop, TextInsetRight);
                    RectangleF rectangle = new RectangleF(point, size);
                    // Fill arcs are placed against the Right, Bottom, Left and Top of
                    // Format.Bounds(). The arc box moves clockwise from corner to corner by
                    // changing only X or Y, and AddArc joins each arc to the previous one with a
                    // straight edge.
                    rectangle.X = this.Format.Bounds().Right - ellipseWidthHigh;
                    path.AddArc(rectangle, 270, 90);
                    rectangle.Y = this.Format.Bounds().Bottom - ellipseWidthHigh;
                    path.AddArc(rectangle, 0f, 90);
                    rectangle.X = this.Format.Bounds().Left;
                    path.AddArc(rectangle, 90, 90);
                    rectangle.Y = this.Format.Bounds().Top;
                    path.AddArc(rectangle, 180, 90);
                    path.CloseFigure();
                }

                Brush brush = DiagramRenderer.CreatePathBrush(this.Format.Style(), path);
                this.Graphics.FillPath(brush, path);
            }
            //为去掉跟rect相交处的黑线
            if (this.Format.Stroke().IsEmpty() == false)
            {
                // This path is built even when the fill style is none, and its figures differ from
                // the fill path's.
                GraphicsPath path = new GraphicsPath();
                PointF[] pointF = new PointF[4];
                float join = 0.0f;
                if (this.Format.extra != null && this.Format.extra.kcd.Count > 0)
                    join = this.Format.Bounds().Height * Convert.ToSingle(Format.extra.kcd[0]) / 100000f;
                else
                    join = this.Format.Bounds().Height * 0.24f;

                if (join <= 0)
                {
                    pointF[0] = new PointF(TextInsetTop, TextInsetRight);
                    pointF[1] = new PointF(TextInsetTop, this.Format.Bounds().Height + TextInsetRight);
                    pointF[2] = new PointF(this.Format.Bounds().Width + TextInsetTop, TextInsetRight);
                    pointF[3] = new PointF(this.Format.Bounds().Width + TextInsetTop, this.Format.Bounds().Height + TextInsetRight);
                    path.AddLine(pointF[0], pointF[1]);
                    path.StartFigure();
                    path.AddLine(pointF[2], pointF[3]);
                }
                else
                {
                    float ellipseWidthHigh = join * 2;
                    SizeF size = new SizeF(ellipseWidthHigh, ellipseWidthHigh);
                    PointF point = new PointF(TextInsetTop, TextInsetRight);
                    RectangleF rectangle = new RectangleF(point, size);
                    // These arcs are positioned from TextInsetTop and TextInsetRight plus the box
                    // size. The two right-hand arcs form one figure: top-right arc, right edge,
                    // bottom-right arc.
                    rectangle.X = this.Format.Bounds().Width - ellipseWidthHigh + TextInsetTop;
                    path.AddArc(rectangle, 270, 90);
                    rectangle.Y = this.Format.Bounds().Height - ellipseWidthHigh + TextInsetRight;
                    path.AddArc(rectangle, 0, 90);
                    // StartFigure splits off the left side, so no line is added along the bottom
                    // between the right and left arcs. The final StartFigure leaves the left side
                    // open at the top.
                    path.StartFigure();
                    rectangle.X = TextInsetTop;
                    path.AddArc(rectangle, 90, 90);
                    rectangle.Y = TextInsetRight;
                    path.AddArc(rectangle, 180, 90);
                    path.StartFigure();
                }
                this.Graphics.imethod_18(pen, path);
            }


            base.DrawText();

            Graphics.imethod_55(mode);//执行操作后，恢复原模式
        }
    }
}
