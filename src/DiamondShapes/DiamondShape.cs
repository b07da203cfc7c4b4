/*
 * Builds a diamond outline through the midpoints of a rectangle's four edges and draws the shape's
 * label in the middle of its layout bounds. CreatePath returns an empty path when atbg(12184) is
 * true. DrawText does work only when atbg(12188) is true. It takes the central 40 percent of the
 * layout bounds, trims it by the stroke width, and adjusts it for the font spacing and the value
 * of StartArrow(). It then shifts the box by the matrix offsets and hands it to DrawLabel.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DiamondShapes
{
    /// <summary>
    ///  通過GraphicsPath繪圖對象來描繪菱形對象
    ///  </summary>
    internal class DiamondShape : ShapeRendering5.ShapeRenderer
    {
        /// <summary>
        ///  構造方法 
        ///  </summary>
        internal DiamondShape(Graphics2.RenderContext gdiGraphics, float lx, float ly, Diagramming.DiagramShape rectBound) : base(gdiGraphics, lx, ly, rectBound)
        {
        }

        /// <summary> 
        ///  返回菱形對象的GraphicsPath對象線段
        /// </summary>
        /// <param name="rect">矩形</param> 
        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            // GraphicsPath對象 
            GraphicsPath path = new GraphicsPath();

            // PointF[] curvePoints對象,聲明時不分配內存 
            PointF[] curvePoints = null;

            // 旗標成立時不繪製
            if (Config2.FeatureFlags.atbg(12184))
            {
                // This path has no figures, so nothing is drawn from it.
                return path;
            } 

            path = new GraphicsPath(); 
            // 建構方法 
            curvePoints = new PointF[4];
            // Top, right, bottom and left midpoints in clockwise order. With width 100, height 60
            // and zero offsets they are (50,0), (100,30), (50,60), (0,30).
            curvePoints[0] = new PointF(rect.Width / 2f  + this.TextInsetTop, this.TextInsetRight);
            curvePoints[1] = new PointF(rect.Width  + this.TextInsetTop, rect.Height / 2f  + this.TextInsetRight);
            curvePoints[2] = new PointF(rect.Width / 2 + this.TextInsetTop, rect.Height  + this.TextInsetRight);
            curvePoints[3] = new PointF(this.TextInsetTop, rect.Height / 2 + this.TextInsetRight); path.AddLine(curvePoints[0], curvePoints[1]); path.AddLine(curvePoints[1], curvePoints[2]); path.AddLine(curvePoints[2], curvePoints[3]); path.AddLine(curvePoints[3], curvePoints[0]); path.CloseFigure();
            return path;
        }

        /// <summary> 
        ///  在圖形中央區域繪出文字
        /// </summary>
        internal override void DrawText()
        {
            // Note the polarity: the text is drawn only when this flag is true, unlike the path
            // checks, which skip drawing when theirs is true.
            if (Config2.FeatureFlags.atbg(12188))
            {
                // The box starts 30 percent in from the left and top and spans 40 percent of each
                // side: bounds (0,0,100,50) give (30,15,40,20).
                RectangleF tempRect = new RectangleF(this.Format.GetLayoutBounds().X + this.Format.GetLayoutBounds().Width * 0.3f, this.Format.GetLayoutBounds().Y + this.Format.GetLayoutBounds().Height * 0.3f, this.Format.GetLayoutBounds().Width * 0.4f, this.Format.GetLayoutBounds().Height * 0.4f);
                if (this.Format.Stroke().IsEmpty() == false)
                {
                    float m_width = this.Format.Stroke().Width();
                    // Negative inflation trims half the stroke width from every side: a width of 4
                    // turns (30,15,40,20) into (32,17,36,16).
                    tempRect.Inflate(-m_width / 2, -m_width / 2);
                }

                float space = App.Diagrams.Rendering.DiagramRenderer.GetFontSpacing(this.Format.Font());
                // Left alignments move the box right by the spacing without narrowing it; right
                // alignments narrow it from the right instead.
                if (this.Format.StartArrow() == Shapes8.TextAlignment.Left || this.Format.StartArrow() == Shapes8.TextAlignment.BottomLeft)
                {
                    tempRect.X = tempRect.X + space;
                }
                else if (this.Format.StartArrow() == Shapes8.TextAlignment.Right || this.Format.StartArrow() == Shapes8.TextAlignment.BottomRight)
                {
                    tempRect.Width = tempRect.Width - space;
                }

                // The matrix offsets are added last, after the trimming and spacing adjustments.
                tempRect.X += (float)this.Format.GetMatrix().GetLeft();
                tempRect.Y += (float)this.Format.GetMatrix().GetTop();
                App.Diagrams.Rendering.DiagramRenderer.DrawLabel(this.Graphics, this.Format, tempRect, this.Format.Text(), this.Format.Shadow(),
                this.Format.Font(), this.Format.Color(), this.Format.StartArrow(), this.Format.EndArrow());
            }
        }
    }
}
