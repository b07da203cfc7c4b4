/*
 * Builds a closed twelve-sided outline inside a rectangle of rect's size. When atbg(12192) is
 * true, CreatePath returns an empty path. Otherwise each vertex sits at a fixed fraction (0, 0.14,
 * 0.37, 0.63, 0.86 or 1) of the width and height, and the points are joined in order.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DodecagonShapes
{
    /// <summary>
    ///  通過 GraphicsPath 繪圖對象來描繪十二邊形
    ///  </summary>
    internal class DodecagonShape : ShapeRendering5.ShapeRenderer
    {
        /// <summary> 
        ///  構造方法  
        ///  </summary>
        internal DodecagonShape(Graphics2.RenderContext gdiGraphics, float lx, float ly, Diagramming.DiagramShape rectBound) : base(gdiGraphics, lx, ly, rectBound)
        {
        }

        /// <summary>
        ///  返回十二邊形的 GraphicsPath 對象線段
        /// </summary>
        /// <param name="rect">矩形</param> 
        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            // GraphicsPath 對象 
            GraphicsPath path = new GraphicsPath();

            // PointF[] curvePoints 對象,聲明時不分配內存
            PointF[] curvePoints = null;

            // 旗標成立時不繪製
            if (Config2.FeatureFlags.atbg(12192))
            {
                // This path has no figures, so nothing is drawn from it.
                return path;
            }

            path = new GraphicsPath(); 
            // 向量 
            float lx = this.TextInsetTop;
            // Both offsets are added to every vertex, so the outline sits at (TextInsetTop,
            // TextInsetRight) rather than at rect.X and rect.Y.
            float ly = this.TextInsetRight;

            // width,height 一個矩形的寬度與高度
            float width = rect.Width;
            float height = rect.Height;  
            curvePoints = new PointF[12];
            // Vertices run clockwise from the top edge, two on each side and one on each corner
            // diagonal. Example with width 200, height 100 and zero offsets: (74,0), (126,0),
            // (172,14), (200,37), (200,63), and so on around to (28,14).
            curvePoints[0] = new PointF(lx + 0.37f * width, ly);
            curvePoints[1] = new PointF(lx + 0.63f * width, ly);
            curvePoints[2] = new PointF(lx + 0.86f * width, ly + 0.14f * height);
            curvePoints[3] = new PointF(lx + width, ly + 0.37f * height);
            curvePoints[4] = new PointF(lx + width, ly + 0.63f * height);
            curvePoints[5] = new PointF(lx + 0.86f * width, ly + 0.86f * height);
            curvePoints[6] = new PointF(lx + 0.63f * width, ly + height);
            curvePoints[7] = new PointF(lx + 0.37f * width, ly + height);
            curvePoints[8] = new PointF(lx + 0.14f * width, ly + 0.86f * height);
            curvePoints[9] = new PointF(lx, ly + 0.63f * height);
            curvePoints[10] = new PointF(lx, ly + 0.37f * height);
            curvePoints[11] = new PointF(lx + 0.14f * width, ly + 0.14f * height);
            // Consecutive vertices are joined, and vertex 11 connects back to vertex 0 before
            // CloseFigure ends the figure.
            path.AddLine(curvePoints[0], curvePoints[1]);
            path.AddLine(curvePoints[1], curvePoints[2]);
            path.AddLine(curvePoints[2], curvePoints[3]);
            path.AddLine(curvePoints[3], curvePoints[4]);
            path.AddLine(curvePoints[4], curvePoints[5]);
            path.AddLine(curvePoints[5], curvePoints[6]);
            path.AddLine(curvePoints[6], curvePoints[7]);
            path.AddLine(curvePoints[7], curvePoints[8]);
            path.AddLine(curvePoints[8], curvePoints[9]);
            path.AddLine(curvePoints[9], curvePoints[10]);
            path.AddLine(curvePoints[10], curvePoints[11]);
            path.AddLine(curvePoints[11], curvePoints[0]);
            path.CloseFigure();
            return path;
        }
    }
}
