/*
 * Builds a slanted four-sided outline whose top and bottom edges are shifted against each other by
 * a size taken from the first shape option. It also places the text label inside the shape's
 * bounds, with padding that depends on alignment. Cases 1 and 3 slant one way and cases 2 and 4
 * the other. A size of zero or less falls back to the plain rectangle.
 */
using System.Drawing;
using Shapes8;

namespace Shapes.CutRectangles
{
	internal class CutCornerShape:bjf.ShapeBase
	{
		internal CutCornerShape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagram.Shape shape) : base(context, offsetX, offsetY, shape) {}
		
		internal override System.Drawing.Drawing2D.GraphicsPath CreateCutCornerPath(System.Drawing.RectangleF r)
		{
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            float size = 0.0f;

            // The option value is a fraction of 21600 applied to the width: width 216 and value
            // 5400 give size 54. With no option, a width of 100 gives 25.444445.
            if (this.ShapeData.selection.iil.Count > 0)
                size = r.Width*System.Convert.ToSingle(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue())/21600.0f;
            else
                size = r.Width*0.25444445f;

            // in certain cases radius is 0 - make this more robust
            if (size <= 0.0f)
            {
                // This fallback rectangle keeps r's own X and Y, while the slanted path below is
                // placed at ihn and iho.
                path.AddRectangle(r);
                path.CloseFigure();
                return path;
            }

            PointF[] pts = new PointF[4];

            switch (this.ShapeData.index) 
            {
                // Cases 3 and 1 are identical: the top edge starts size in from the left, and the
                // bottom edge ends size short of the right side.
                case 3:
                    pts[0] = new PointF(size + this.ihn , this.iho);
                    pts[1] = new PointF(r.Width + this.ihn , this.iho);
                    pts[2] = new PointF(r.Width - size + this.ihn , r.Height + this.iho);
                    pts[3] = new PointF(this.ihn , r.Height + this.iho);
                    break;
                // Cases 4 and 2 are identical and slant the other way: the top edge stops size
                // short of the right, and the bottom edge stops at size.
                case 4:
                    pts[0] = new PointF(this.ihn , this.iho);
                    pts[1] = new PointF(r.Width - size + this.ihn , this.iho);
                    pts[2] = new PointF(r.Width + this.ihn , r.Height + this.iho);
                    pts[3] = new PointF(size + this.ihn , r.Height + this.iho);
                    break;
                case 1:
                    pts[0] = new PointF(size + this.ihn , this.iho);
                    pts[1] = new PointF(r.Width + this.ihn , this.iho);
                    pts[2] = new PointF(r.Width - size + this.ihn , r.Height + this.iho);
                    pts[3] = new PointF(this.ihn , r.Height + this.iho);
                    break;
                case 2:
                    pts[0] = new PointF(this.ihn , this.iho);
                    pts[1] = new PointF(r.Width - size + this.ihn , this.iho);
                    pts[2] = new PointF(r.Width + this.ihn , r.Height + this.iho);
                    pts[3] = new PointF(size + this.ihn , r.Height + this.iho);
                    break;
            }

            path.AddLine(pts[0],pts[1]);
            path.AddLine(pts[1],pts[2]);
            path.AddLine(pts[2],pts[3]);
            path.AddLine(pts[3],pts[0]);
            
            path.CloseFigure();
            return path;
        }

		internal override void DrawLabel()
		{
            this.GraphicsCanvas.Reset();

            // Get the local coordinates
			System.Drawing.RectangleF r = this.ShapeData.GetBounds();

            // Shrinking by half the outline width on each side keeps the label within the stroke;
            // with no outline the rectangle is unchanged.
            float half_line_offset = 0f;
            if( !this.ShapeData.GetOutlineStyle().IsNone() )
                half_line_offset = this.ShapeData.GetOutlineStyle().GetWidth()/2f;
            r.Inflate(-half_line_offset,-half_line_offset);

            RectangleF notUsed = this.ShapeData.GetBounds();
            // The quarter width comes from bounds read before shrinking, so bounds 200 wide give
            // 50.
            float size = notUsed.Width/4;

            float rotationAngle =  Diagram.Rendering2.ShapeRenderer.GetFontPadding(this.ShapeData.GetFont());
           
            // For left or justify-left alignment, the GetFontPadding value plus the quarter width
            // moves the whole rectangle right without narrowing it. For the right alignments, only
            // the width shrinks.
            if(this.ShapeData.GetStartArrow() == TextAlignment.Left || this.ShapeData.GetStartArrow() == TextAlignment.JustifyLeft)
            {
                r.X += rotationAngle + size;
            }
            else if(this.ShapeData.GetStartArrow() == TextAlignment.Right || this.ShapeData.GetStartArrow() == TextAlignment.JustifyRight)
            {
                r.Width -= rotationAngle + size;
                
            }

            // The tooltip X and Y are added last, as a plain offset after the alignment padding.
            r.X += this.ShapeData.GetTooltip().GetX();
            r.Y += this.ShapeData.GetTooltip().GetY();

			Diagram.Rendering2.ShapeRenderer.DrawLabel(this.GraphicsCanvas, this.ShapeData, r, this.ShapeData.GetText(), this.ShapeData.GetFillStyle(), this.ShapeData.GetFont(), this.ShapeData.GetColor(), this.ShapeData.GetStartArrow(), this.ShapeData.GetEndArrow() );
		}
	}
}
