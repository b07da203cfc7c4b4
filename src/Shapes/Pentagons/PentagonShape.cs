/*
 * Builds a five-sided outline from the rectangle's size, placed at the offsets ihn and iho. It
 * points down for index 2 or 3 and up for index 1 or 4.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Shapes.Pentagons
{
	internal class PentagonShape:bjf.ShapeBase
	{
		internal PentagonShape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagram.Shape shape) : base(context, offsetX, offsetY, shape) {}

		internal override System.Drawing.Drawing2D.GraphicsPath CreatePentagonPath(System.Drawing.RectangleF r)
		{
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

            PointF[] pts = new PointF[5];
            switch (this.ShapeData.index) 
            {
                case 2:
                case 3:
                    // Pointing down: the flat top runs from 0.19 to 0.81 of the width (W/2 × 0.38
                    // and W/2 + W/2 × 0.62). The side corners sit at 0.62 of the height, and the
                    // tip is at the bottom centre.
                    pts[0] = new PointF(this.ihn + r.Width/2.0f*0.38f, this.iho);  
                    pts[1] = new PointF(r.Width/2.0f + r.Width/2.0f*0.62f + this.ihn, this.iho);  
                    pts[2] = new PointF(r.Width + this.ihn, r.Height/2.0f+r.Height/2.0f*0.24f + this.iho);
                    pts[3] = new PointF(r.Width/2.0f + this.ihn, this.iho + r.Height);
                    pts[4] = new PointF(this.ihn, r.Height/2.0f+r.Height/2.0f*0.24f + this.iho);
                    break;
                case 1:
                case 4:
                    // Pointing up: for a 100 by 100 box, the points are (50, 0), (100, 38), (81,
                    // 100), (19, 100) and (0, 38).
                    pts[0] = new PointF(r.Width/2.0f + this.ihn, this.iho);  
                    pts[1] = new PointF(r.Width+ this.ihn, r.Height/2.0f-r.Height/2.0f*0.24f + this.iho);  
                    pts[2] = new PointF(r.Width/2.0f + r.Width/2.0f*0.62f + this.ihn, r.Height + this.iho);
                    pts[3] = new PointF(r.Width/2.0f - r.Width/2.0f*0.62f + this.ihn, r.Height + this.iho);
                    pts[4] = new PointF(this.ihn, r.Height/2.0f-r.Height/2.0f*0.24f + this.iho);
                    break;
            }
            path.AddLine(pts[0],pts[1]);
            path.AddLine(pts[1],pts[2]);
            path.AddLine(pts[2],pts[3]);
            path.AddLine(pts[3],pts[4]);

            path.AddLine(pts[4],pts[0]);
            
            path.CloseFigure();
            return path;
        }
	}
}
