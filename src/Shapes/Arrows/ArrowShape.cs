/*
 * Produces a closed eleven-point polygon in one of four mirrored layouts chosen by
 * ShapeData.index. Every point is a fraction of the rectangle's width and height, shifted by the
 * base-class offsets ihn and iho. Cases 1 and 4 are left-right mirrors, cases 2 and 3 are
 * left-right mirrors, and case 2 is case 1 flipped top to bottom, so the four layouts differ only
 * in orientation.
 */
using System.Drawing;

namespace Shapes.Arrows
{
	internal class ArrowShape:bjf.ShapeBase
	{
		internal ArrowShape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagram.Shape shape) : base(context, offsetX, offsetY, shape) {}

		internal override System.Drawing.Drawing2D.GraphicsPath CreateArrowPath(System.Drawing.RectangleF r)
		{
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			
            // The origin comes from ihn and iho, not from r.X and r.Y, so r supplies only the
            // size. For example, ihn 10, iho 20 and r 100 by 50 put case 1's far corner pts[6] at
            // (110, 70).
            float x0 = this.ihn ;
            float y0 = this.iho;
            float x1 = r.Width;
            float y1 = r.Height;

            // Each of the four cases fills all eleven slots, which AddPolygon later joins in index
            // order.
            System.Drawing.PointF[] pts = new System.Drawing.PointF[11];

            switch (this.ShapeData.index)
            {
                // Case 3 starts at the top-left corner. It is case 2 mirrored left to right, each
                // x fraction f becoming 1 − f, so 0.7 becomes 0.3.
                case 3:
                    pts[0] = new PointF(x0, y0);
                    pts[1] = new PointF(x0 + 0.3f * x1, y0 + 0.4f * y1);
                    pts[2] = new PointF(x0 + 0.23f * x1, y0 + 0.44f * y1);
                    pts[3] = new PointF(x0 + 0.49f * x1, y0 + 0.68f * y1);

                    pts[4] = new PointF(x0 + 0.4f * x1, y0 + 0.72f * y1);
                    pts[5] = new PointF(x0 + 0.6f * x1, y0 + y1);
                    pts[6] = new PointF(x0 + x1, y0 + 0.82f * y1);
                    pts[7] = new PointF(x0 + 0.65f * x1, y0 + 0.6f * y1);

                    pts[8] = new PointF(x0 + 0.76f * x1, y0 + 0.54f * y1);
                    pts[9] = new PointF(x0 + 0.41f * x1, y0 + 0.35f * y1);
                    pts[10] = new PointF(x0 + 0.53f * x1, y0 + 0.3f * y1);
                    break;
                // Case 4 is case 1 mirrored left to right: pts[1], at 0.4 of the width in case 1,
                // sits at 0.6 here.
                case 4:
                    pts[0] = new PointF(x0 + x1, y0 + 0.18f * y1);
                    pts[1] = new PointF(x0 + 0.6f * x1, y0);
                    pts[2] = new PointF(x0 + 0.4f * x1, y0 + 0.28f * y1);
                    pts[3] = new PointF(x0 + 0.49f * x1, y0 + 0.32f * y1);
                    pts[4] = new PointF(x0 + 0.23f * x1, y0 + 0.56f * y1);
                    pts[5] = new PointF(x0 + 0.3f * x1, y0 + 0.6f * y1);
                    pts[6] = new PointF(x0, y0 + y1);
                    pts[7] = new PointF(x0 + 0.53f * x1, y0 + 0.7f * y1);
                    pts[8] = new PointF(x0 + 0.41f * x1, y0 + 0.65f * y1);
                    pts[9] = new PointF(x0 + 0.76f * x1, y0 + 0.46f * y1);
                    pts[10] = new PointF(x0 + 0.65f * x1, y0 + 0.4f * y1);

                    break;
                case 1:
                    pts[0] = new PointF(x0, y0 + 0.18f * y1);
                    pts[1] = new PointF(x0 + 0.4f * x1, y0);
                    pts[2] = new PointF(x0 + 0.6f * x1, y0 + 0.28f * y1);
                    pts[3] = new PointF(x0 + 0.51f * x1, y0 + 0.32f * y1);

                    pts[4] = new PointF(x0 + 0.77f * x1, y0 + 0.56f * y1);
                    pts[5] = new PointF(x0 + 0.7f * x1, y0 + 0.6f * y1);
                    pts[6] = new PointF(x0 + x1, y0 + y1);
                    pts[7] = new PointF(x0 + 0.47f * x1, y0 + 0.7f * y1);

                    pts[8] = new PointF(x0 + 0.59f * x1, y0 + 0.65f * y1);
                    pts[9] = new PointF(x0 + 0.24f * x1, y0 + 0.46f * y1);
                    pts[10] = new PointF(x0 + 0.35f * x1, y0 + 0.4f * y1);

                    break;
                // Case 2 is case 1 flipped top to bottom with the point order reversed: case 1's
                // pts[1] at (0.4, 0) becomes pts[5] at (0.4, 1).
                case 2:
                    pts[0] = new PointF(x0 + x1, y0);
                    pts[1] = new PointF(x0 + 0.7f * x1, y0 + 0.4f * y1);
                    pts[2] = new PointF(x0 + 0.77f * x1, y0 + 0.44f * y1);
                    pts[3] = new PointF(x0 + 0.51f * x1, y0 + 0.68f * y1);

                    pts[4] = new PointF(x0 + 0.6f * x1, y0 + 0.72f * y1);
                    pts[5] = new PointF(x0 + 0.4f * x1, y0 + y1);
                    pts[6] = new PointF(x0, y0 + 0.82f * y1);
                    pts[7] = new PointF(x0 + 0.35f * x1, y0 + 0.6f * y1);

                    pts[8] = new PointF(x0 + 0.24f * x1, y0 + 0.54f * y1);
                    pts[9] = new PointF(x0 + 0.59f * x1, y0 + 0.35f * y1);
                    pts[10] = new PointF(x0 + 0.47f * x1, y0 + 0.3f * y1);
                    break;
            }

            // AddPolygon already joins the last point to the first; CloseFigure ends the figure so
            // anything added to the path afterwards starts a new one.
            path.AddPolygon(pts);
            path.CloseFigure();
            return path;
        }
	}
}
