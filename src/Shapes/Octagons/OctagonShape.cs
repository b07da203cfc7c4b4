/*
 * Builds an eight-sided outline by cutting each corner of the rectangle with a diagonal whose two
 * legs both equal a radius taken from the first shape option, placed at the offsets ihn and iho.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Shapes.Octagons
{
	internal class OctagonShape:bjf.ShapeBase
	{
		internal OctagonShape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagram.Shape shape) : base(context, offsetX, offsetY, shape) {}

		internal override System.Drawing.Drawing2D.GraphicsPath CreateOctagonPath(System.Drawing.RectangleF r)
		{
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            float radius = 0f;
			
            // The radius scales the smaller side: width 200, height 100 and value 5400 give 100 ×
            // 5400 / 21600 = 25. Without an option, the radius is 0.3 of the smaller side, which
            // is 30 here.
            if (this.ShapeData.selection.iil.Count > 0)
                radius = System.Math.Min(r.Width,r.Height)*(System.Convert.ToSingle(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue())/21600.0f);
            else
                radius = System.Math.Min(r.Width,r.Height)*0.3f;

            // in certain cases radius is 0 - make this more robust
            if (radius <= 0.0f)
            {
                // This fallback keeps r's own location rather than the ihn and iho offsets used
                // below.
                path.AddRectangle(r);
                path.CloseFigure();
                return path;
            }

            PointF[] pts = new PointF[8];
            pts[0] = new PointF(radius   + this.ihn, 0.0f + this.iho);
            pts[1] = new PointF(r.Width  - radius + this.ihn, 0.0f + this.iho);
            pts[2] = new PointF(r.Width  + this.ihn, radius + this.iho);
            pts[3] = new PointF(r.Width  + this.ihn, r.Height - radius + this.iho);

            pts[4] = new PointF(r.Width  - radius + this.ihn, r.Height + this.iho);
            pts[5] = new PointF(radius   + this.ihn, r.Height + this.iho);
            pts[6] = new PointF(0.0f     + this.ihn, r.Height - radius + this.iho);
            pts[7] = new PointF(0.0f     + this.ihn, radius + this.iho);
            
            // The eight lines run clockwise from the top edge, each cut corner joining one side to
            // the next.
            path.AddLine(pts[0],pts[1]);
            path.AddLine(pts[1],pts[2]);
            path.AddLine(pts[2],pts[3]);
            path.AddLine(pts[3],pts[4]);
            
            path.AddLine(pts[4],pts[5]);
            path.AddLine(pts[5],pts[6]);
            path.AddLine(pts[6],pts[7]);
            path.AddLine(pts[7],pts[0]);
            
            path.CloseFigure();
            return path;
        }
	}
}
