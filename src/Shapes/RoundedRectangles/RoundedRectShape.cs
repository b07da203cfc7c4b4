/*
 * Builds an outline whose four corners are quarter-circle arcs centred on the rectangle's corners
 * themselves, so each corner is cut inward by a radius taken from the first shape option. The path
 * alternates straight edges and arcs clockwise from the left edge, with ihn and iho as the origin.
 */
using Shapes8;

namespace Shapes.RoundedRectangles
{
	internal class RoundedRectShape:bjf.ShapeBase
	{
		internal RoundedRectShape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagram.Shape shape) : base(context, offsetX, offsetY, shape) {}

		internal override System.Drawing.Drawing2D.GraphicsPath CreateRoundedRectPath(System.Drawing.RectangleF r)
		{
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

            System.Drawing.PointF[] pts = new System.Drawing.PointF[8];

            float radius = 0f;

            // With an option, the radius scales the smaller side by value/21600. Without one, it
            // is 0.13 of the height only; for example, height 60 gives 7.8.
            if (this.ShapeData.selection.iil.Count > 0)
                radius = System.Math.Min(r.Width, r.Height) * System.Convert.ToSingle(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue()) / 21600.0f;
            else
                radius = r.Height * 0.13f;

            if (radius <= 0.0f)
            {
                path.AddRectangle(r);
                path.CloseFigure();
                return path;
            }

            float diameter = radius * 2.0f;
            System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);

            // Moving r's corner to ihn and iho minus the radius makes r.Right and r.Bottom equal
            // the right and bottom corners minus the radius, which is where each later arc box
            // must start. Width and Height stay unchanged for the points.
            r.X = -radius + this.ihn;
            r.Y = -radius + this.iho;

            System.Drawing.RectangleF arc = new System.Drawing.RectangleF(r.Location, size);

            pts[0] = new System.Drawing.PointF(radius + this.ihn, 0.0f + this.iho);                 // top  left
            pts[1] = new System.Drawing.PointF(r.Width - radius + this.ihn, 0.0f + this.iho);       // top  right
            pts[2] = new System.Drawing.PointF(r.Width + this.ihn, radius + this.iho);              // right  top
            pts[3] = new System.Drawing.PointF(r.Width + this.ihn, r.Height - radius + this.iho);   // right  bottom
            pts[4] = new System.Drawing.PointF(r.Width - radius + this.ihn, r.Height + this.iho);   // bottom BR
            pts[5] = new System.Drawing.PointF(radius + this.ihn, r.Height + this.iho);             // bottom BL
            pts[6] = new System.Drawing.PointF(0.0f + this.ihn, r.Height - radius + this.iho);      // left   BL
            pts[7] = new System.Drawing.PointF(0.0f + this.ihn, radius + this.iho);                 // left   TL

            path.AddLine(pts[6], pts[7]);

            // Sweeping from 90 to 0 degrees around the corner (ihn, iho) runs from pts[7] to
            // pts[0], bending toward the inside of the shape.
            path.AddArc(arc, 90, -90);
            path.AddLine(pts[0], pts[1]);       // top  left -> top right
            arc.X = r.Right;
            path.AddArc(arc, 180, -90);

            path.AddLine(pts[2], pts[3]);       // right top -> right  bottom

            arc.Y = r.Bottom;
            path.AddArc(arc, 270, -90);      // BR

            path.AddLine(pts[4], pts[5]);       // bottom BR -> bottom BL

            arc.X = r.Left;
            path.AddArc(arc, 360, -90);

            path.AddLine(pts[6], pts[7]);       // left   BL -> left   TL

            return path;
        }
	}
}
