/*
 * Builds a closed ten-sided outline inside a rectangle of rect's size, with its origin shifted by
 * TextInsetTop on X and TextInsetRight on Y. When atbg(12176) is true, CreatePath returns an empty
 * path. Otherwise every vertex is a fixed fraction of the width and height, so the outline
 * stretches with the rectangle instead of keeping equal sides.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DecagonShapes
{
    /// <summary>
    ///  通過GraphicsPath 繪圖對象來描繪十邊形 
    /// </summary>
    internal class DecagonShape : ShapeRendering5.ShapeRenderer
    {

        /// <summary>
        ///  構造方法  
        ///  </summary>
        internal DecagonShape(Graphics2.RenderContext gdiGraphics, float lx, float ly, Diagramming.DiagramShape rectBound) : base(gdiGraphics, lx, ly, rectBound)
        {
        }


        /// <summary> 
        ///  返回十邊形的 GraphicsPath 對象線段
        /// </summary>
        /// <param name="rect">矩形</param> 
        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            // GraphicsPath 對象 
            GraphicsPath path = new GraphicsPath();

            // PointF[] curvePoints 對象,聲明時不分配內存
            PointF[] curvePoints = null;

            // 旗標成立時不繪製
            if (Config2.FeatureFlags.atbg(12176))
            {
                // This path has no figures, so nothing is drawn from it.
                return path;
            }

            path = new GraphicsPath();
            // 向量
            float lx = this.TextInsetTop;
            // rect.X and rect.Y are never read; only the two offsets position the outline.
            float ly = this.TextInsetRight;
            curvePoints = new PointF[10];
            float start_x = lx;
            float start_y = ly;
            float xx = rect.Width;
            float yy = rect.Height;
            // 十個頂點
            curvePoints[0] = new PointF(start_x + 0.34f * xx, start_y);
            curvePoints[1] = new PointF(start_x + 0.66f * xx, start_y);
            curvePoints[2] = new PointF(start_x + 0.9f * xx, start_y + 0.19f * yy);
            curvePoints[3] = new PointF(start_x + xx, start_y + 0.5f * yy);
            curvePoints[4] = new PointF(start_x + 0.9f * xx, start_y + 0.81f * yy);
            curvePoints[5] = new PointF(start_x + 0.66f * xx, start_y + yy);
            curvePoints[6] = new PointF(start_x + 0.34f * xx, start_y + yy);
            curvePoints[7] = new PointF(start_x + 0.1f * xx, start_y + 0.81f * yy);
            curvePoints[8] = new PointF(start_x, start_y + 0.5f * yy);
            curvePoints[9] = new PointF(start_x + 0.1f * xx, start_y + 0.19f * yy);
            // Each line joins consecutive vertices, and the last returns from vertex 9 to vertex 0
            // before the figure is closed.
            path.AddLine(curvePoints[0], curvePoints[1]);
            path.AddLine(curvePoints[1], curvePoints[2]);
            path.AddLine(curvePoints[2], curvePoints[3]);
            path.AddLine(curvePoints[3], curvePoints[4]);
            path.AddLine(curvePoints[4], curvePoints[5]);
            path.AddLine(curvePoints[5], curvePoints[6]);
            path.AddLine(curvePoints[6], curvePoints[7]);
            path.AddLine(curvePoints[7], curvePoints[8]);
            path.AddLine(curvePoints[8], curvePoints[9]);
            path.AddLine(curvePoints[9], curvePoints[0]);
            path.CloseFigure();  return path;
        }

    }
}
