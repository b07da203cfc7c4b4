/*
 * Builds a closed four-sided outline with one corner cut off, sized to rect but offset by
 * TextInsetTop on X and TextInsetRight on Y. CreatePath returns an empty path when atbg(12180) is
 * true. Otherwise it derives a vertical cut from rect.Height and a horizontal cut from rect.Width,
 * both scaled by the same Format.extra.kcd[0] factor. Format.ZOrder picks which corner is cut, and
 * a non-positive vertical cut gives a right triangle instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CutCornerShapes
{
    /// <summary>
    ///  通過 GraphicsPath 繪圖對象來描繪截角圖形
    ///  </summary>
    internal class CutCornerShape : ShapeRendering5.ShapeRenderer
    {

        /// <summary>
        ///  構造方法  
        ///  </summary>
        internal CutCornerShape(Graphics2.RenderContext gdiGraphics, float lx, float ly, Diagramming.DiagramShape rectBound) : base(gdiGraphics, lx, ly, rectBound)
        {
        }

        /// <summary>
        ///  返回截角圖形的 GraphicsPath 對象線段
        /// </summary>
        /// <param name="rect">矩形 </param>
        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            // GraphicsPath 對象 
            GraphicsPath path = new GraphicsPath();

            // PointF[] curvePoints 對象,聲明時不分配內存 
            PointF[] curvePoints = null;

            #region 部 屬

            // Vertical cut length. Example: Height 80 and kcd[0] = 25000 give 80 * 25000 / 100000
            // = 20. With no extra, or an empty kcd, it falls back to half the height, 40.
            float _efficiency_angle_cutting = 0.0f; // 截角尺寸

            // 旗標成立時不繪製
            if (Config2.FeatureFlags.atbg(12180))
            {
                // This path holds no figures, so callers get an empty outline.
                return path;
            }

            path = new GraphicsPath(); 
            curvePoints = new PointF[4]; 

            // 調整型態定位
            if (this.Format.extra != null)
                if (this.Format.extra.kcd.Count > 0)
                    _efficiency_angle_cutting = rect.Height * System.Convert.ToSingle(this.Format.extra.kcd[0]) / 100000f;
                else
                    _efficiency_angle_cutting = rect.Height * 0.5f;
            else
                _efficiency_angle_cutting = rect.Height * 0.5f;

            // Horizontal cut length, derived like the vertical one but from the width: Width 120
            // and kcd[0] = 25000 give 30, otherwise 60.
            float _find_side_cutting_arrow = 0.0f;
            if (this.Format.extra != null)
                if (this.Format.extra.kcd.Count > 0)
                    _find_side_cutting_arrow = rect.Width * System.Convert.ToSingle(this.Format.extra.kcd[0]) / 100000f;
                else
                    _find_side_cutting_arrow = rect.Width * 0.5f;
            else
                _find_side_cutting_arrow = rect.Width * 0.5f;
            // The cut is zero or negative when kcd[0] <= 0 or the height is not positive. The
            // triangle fills only three of the four array slots.
            if (_efficiency_angle_cutting <= 0.0f)
            {
                // 如果截角值為0,則用三角形代替
                curvePoints[0] = new PointF(this.TextInsetTop, this.TextInsetRight);
                curvePoints[1] = new PointF(rect.Width + this.TextInsetTop, this.TextInsetRight);
                curvePoints[2] = new PointF(this.TextInsetTop, rect.Height + this.TextInsetRight);
                path.AddLine(curvePoints[0], curvePoints[1]);
                path.AddLine(curvePoints[1], curvePoints[2]);
                path.AddLine(curvePoints[2], curvePoints[0]);
                path.CloseFigure();
                return path;
            }

            // 依方向定位
            switch (this.Format.ZOrder)
            {
                // The examples use zero offsets, W = 120, H = 80, vertical cut 20 and horizontal
                // cut 30. Case 1 yields (0,20), (30,0), (120,0), (0,80), cutting the top-left
                // corner; the closing edge runs diagonally back down to the bottom-left.
                case 1: // 左上截角
                    curvePoints[0].X = this.TextInsetTop;
                    curvePoints[0].Y = _efficiency_angle_cutting + this.TextInsetRight; // 截角尺寸 
                    curvePoints[1].X = _find_side_cutting_arrow + this.TextInsetTop;
                    curvePoints[1].Y = this.TextInsetRight;
                    curvePoints[2].X = rect.Width + this.TextInsetTop;
                    curvePoints[2].Y = this.TextInsetRight;
                    curvePoints[3].X = this.TextInsetTop;
                    curvePoints[3].Y = rect.Height + this.TextInsetRight;
                    break;
                // Case 2 yields (0,0), (120,80), (30,80), (0,60) in the example, so the
                // bottom-left corner is cut.
                case 2: // 左下截角
                    curvePoints[0].X = this.TextInsetTop;
                    curvePoints[0].Y = this.TextInsetRight;
                    curvePoints[1].X = rect.Width + this.TextInsetTop;
                    curvePoints[1].Y = rect.Height + this.TextInsetRight;
                    curvePoints[2].X = _find_side_cutting_arrow + this.TextInsetTop;
                    curvePoints[2].Y = rect.Height + this.TextInsetRight;
                    curvePoints[3].X = this.TextInsetTop;
                    curvePoints[3].Y = rect.Height - _efficiency_angle_cutting + this.TextInsetRight; // 截角尺寸
                    break;
                // Case 3 yields (120,0), (120,60), (90,80), (0,80) in the example, cutting the
                // bottom-right corner.
                case 3: // 右下截角
                    curvePoints[0].X = rect.Width + this.TextInsetTop;
                    curvePoints[0].Y = this.TextInsetRight;
                    curvePoints[1].X = rect.Width + this.TextInsetTop;
                    curvePoints[1].Y = rect.Height - _efficiency_angle_cutting + this.TextInsetRight; // 截角尺寸 
                    curvePoints[2].X = rect.Width - _find_side_cutting_arrow + this.TextInsetTop;
                    curvePoints[2].Y = rect.Height + this.TextInsetRight;
                    curvePoints[3].X = this.TextInsetTop;
                    curvePoints[3].Y = rect.Height + this.TextInsetRight;
                    break;
                // Case 4 yields (0,0), (90,0), (120,20), (120,80) in the example, cutting the
                // top-right corner.
                case 4: // 右上截角
                    curvePoints[0].X = this.TextInsetTop;
                    curvePoints[0].Y = this.TextInsetRight;
                    curvePoints[1].X = rect.Width - _find_side_cutting_arrow + this.TextInsetTop; // 截角尺寸
                    curvePoints[1].Y = this.TextInsetRight;
                    curvePoints[2].X = rect.Width + this.TextInsetTop;
                    curvePoints[2].Y = _efficiency_angle_cutting + this.TextInsetRight; // 截角尺寸
                    curvePoints[3].X = rect.Width + this.TextInsetTop;
                    curvePoints[3].Y = rect.Height + this.TextInsetRight;
                    break;
            }

            // ZOrder values other than 1 to 4 match no case and leave all four points at their
            // default (0,0). The lines run in array order, and CloseFigure ends the figure.
            path.AddLine(curvePoints[0], curvePoints[1]);
            path.AddLine(curvePoints[1], curvePoints[2]);
            path.AddLine(curvePoints[2], curvePoints[3]);
            path.AddLine(curvePoints[3], curvePoints[0]);
            path.CloseFigure(); 
            return path;
            #endregion
        }
    }
}
