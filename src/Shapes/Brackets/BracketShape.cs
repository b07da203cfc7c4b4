/*
 * Builds and labels a box with a bent leader of two segments. The leader's three points come from
 * the Adjustments list, or from fixed defaults, in 1/100000 of Format.Width() or Format.Height(),
 * and they may fall outside the box. CreatePath and DrawText repeat the same point and offset
 * arithmetic. So when the leader reaches past an edge, the drawn box and the text rectangle shift
 * together. That holds for the left or top edge, and for the right or bottom edge once IsFlipped
 * or IsGrouped mirrors the points.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using App.Diagrams.Rendering;

namespace Shapes.Brackets
{
    internal class BracketShape : ShapeRendering5.ShapeRenderer
    {
		/// <summary>
		/// Returns four figures: the box, start-to-knee, knee-to-end, and a vertical line at the
		/// end x that spans the box height. Every coordinate is offset by (h, p1), so a leader that
		/// reaches left of or above the box still lands at non-negative offsets from rect's origin.
		/// </summary>
		internal override GraphicsPath CreatePath(RectangleF rect)
		{
 			float x=rect.X;
            float y=rect.Y;
            float width=rect.Width;
            float height=rect.Height;
            float d1=0;
            float d2=0;
            float d3=0;
            float d4=0;
            float d5=0;
            float d6=0;
            float temp1 =0;
            float temp2 = 0;
            float temp3=0;
            float temp4=0;
            GraphicsPath g=new GraphicsPath();
            if (Format.extra!=null)
                if(Format.extra.Adjustments.Count>0)
                {
                    // Indices 5/4 give the start, 3/2 the knee and 1/0 the end. In each pair the
                    // higher index is x (of Format.Width()) and the lower is y (of
                    // Format.Height()); entries a shorter list lacks take the defaults below.
                    d1=(Format.extra.Adjustments.Count>5?Convert.ToSingle(Format.extra.Adjustments[5]):-46667f)/100000f*Format.Width();
                    d2=(Format.extra.Adjustments.Count>4?Convert.ToSingle(Format.extra.Adjustments[4]):112500f)/100000f*Format.Height();
                    d3=(Format.extra.Adjustments.Count>1?Convert.ToSingle(Format.extra.Adjustments[1]):-8333f)/100000f*Format.Width();
                    // Count > 0 was checked above, so index 0 (the end y) is read directly and has
                    // no default.
                    d4=Convert.ToSingle(Format.extra.Adjustments[0])/100000f*Format.Height();
                    d5=(Format.extra.Adjustments.Count>3?Convert.ToSingle(Format.extra.Adjustments[3]):-16667f)/100000f*Format.Width();
                    d6=(Format.extra.Adjustments.Count>2?Convert.ToSingle(Format.extra.Adjustments[2]):18750f)/100000f*Format.Height();
                }
                else
                {
                    // Used when Adjustments is empty; these are the fallbacks above divided by
                    // 100000.
                    d1=-0.46667f*Format.Width();
                    d2=1.1250f*Format.Height();
                    d3=-0.08333f*Format.Width();
                    d4=0.1875f*Format.Height();
                    d5=-0.16667f*Format.Width();
                    d6=0.1875f*Format.Height();
                }
            else
            {
                d1=-0.46667f*Format.Width();
                d2=1.1250f*Format.Height();
                d3=-0.08333f*Format.Width();
                d4=0.1875f*Format.Height();
                d5=-0.16667f*Format.Width();
                d6=0.1875f*Format.Height();
            }
            // Horizontal and vertical extents of the three points, used to measure how far the
            // leader spills out of the box.
            temp1=Math.Min(Math.Min(d3,d1),d5);
            temp2=Math.Max(Math.Max(d3,d1),d5);
            temp3=Math.Min(Math.Min(d6,d2),d4);
            temp4=Math.Max(Math.Max(d6,d2),d4);
            float h=0;
            float h1=0;
            float p1=0;
            float p2=0;
            // h and p1 are the spill past the left and top edges, h1 and p2 the spill past the
            // right and bottom. With defaults and a 100 x 80 shape: d1 = -46.667 gives h = 46.667,
            // d2 = 90 exceeds 80 and gives p2 = 10, and p1 and h1 stay 0.
            if(temp1<0)
                h=-temp1;
            if(temp3<0)
                p1=-temp3;
            if(temp2>width)
                h1 = temp2 - width;
            if(temp4>height)
                p2=temp4-height;
            // Mirrors the x values about the width, so the leader now spills right and the shift
            // switches to h1. In the example d1 becomes 146.667 and h becomes 0, so the box is no
            // longer pushed right.
            if(Format.IsFlipped())
                {
                    d1=(-d1+width);
                    d3=(-d3+width);
                    d5=(-d5+width);
                    h=h1;
                }
            // Vertical counterpart, which takes the bottom spill p2 as the shift. In the example
            // d2 becomes -10 and p1 becomes 10, so the mirrored start lands at the top of rect.
            if(Format.IsGrouped())
                {
                    d2=(-d2+height);
                    d4=(-d4+height);
                    d6=(-d6+height);
                    p1=p2;
                }
            RectangleF let=new RectangleF(x+h,y+p1,width,height);
		    g.AddRectangle(let);
            g.AddLine(x+d1+h,y+d2+p1,x+d5+h,y+d6+p1);
            g.StartFigure();
            g.AddLine(x+d5+h,y+d6+p1,x+d3+h,y+d4+p1);
            g.StartFigure();
            // Uses the end point's x with the box's shifted top and bottom, not the end y.
            g.AddLine(x+d3+h,y+p1,x+d3+h,y+height+p1);        
            return g;
        }

		/// <summary>
		/// Draws the label in the same shifted box CreatePath outlines, recomputing the shifts from
		/// Format's left, top, width and height instead of from a passed rectangle.
		/// </summary>
		internal override void DrawText()
		{
			float gstr =Format.Left() , ltr=Format.Top() , rtl=Format.Width() , btt=Format.Height();
            float d1=0;
            float d2=0;
            float d3=0;
            float d4=0;
            float d5=0;
            float d6=0;
            // Entries Adjustments lacks take the defaults below.
            if(Format.extra!=null)
            {
                d1=(Format.extra.Adjustments.Count>5?Convert.ToSingle(Format.extra.Adjustments[5]):-46667f)/100000f*Format.Width();
                d2=(Format.extra.Adjustments.Count>4?Convert.ToSingle(Format.extra.Adjustments[4]):112500f)/100000f*Format.Height();
                d3=(Format.extra.Adjustments.Count>1?Convert.ToSingle(Format.extra.Adjustments[1]):-8333f)/100000f*Format.Width();
                d4=Convert.ToSingle(Format.extra.Adjustments[0])/100000f*Format.Height();
                d5=(Format.extra.Adjustments.Count>3?Convert.ToSingle(Format.extra.Adjustments[3]):-16667f)/100000f*Format.Width();
                d6=(Format.extra.Adjustments.Count>2?Convert.ToSingle(Format.extra.Adjustments[2]):18750f)/100000f*Format.Height();
               
            }
            else
            {
                d1=-0.46667f*Format.Width();
                d2=1.1250f*Format.Height();
                d3=-0.08333f*Format.Width();
                d4=0.1875f*Format.Height();
                d5=-0.16667f*Format.Width();
                d6=0.1875f*Format.Height();
            }
            float temp1=Math.Min(Math.Min(d3,d1),d5);
            float temp2=Math.Max(Math.Max(d3,d1),d5);
            float temp3=Math.Min(Math.Min(d6,d2),d4);
            float temp4=Math.Max(Math.Max(d6,d2),d4);
            float h=0;
            float h1=0;
            float p1=0;
            float p2=0;
            if(temp1<0)
                h=-temp1;
            if(temp3<0)
                p1=-temp3;
            if(temp2>rtl)
                h1 = temp2 - rtl;
            if(temp4>btt)
                p2=temp4-btt;
            if(Format.IsFlipped())
            {
                d1=(-d1+rtl);
                d3=(-d3+rtl);
                d5=(-d5+rtl);
                h=h1;
            }
            if (Format.IsGrouped())
            {
                d2=(-d2+btt);
                d4=(-d4+btt);
                d6=(-d6+btt);
                p1=p2;
            }
            RectangleF rc=new RectangleF(gstr+h,ltr+p1,rtl,btt);
            // Insets by half the stroke on every side so the text sits inside the drawn outline.
            if(!Format.Stroke().IsEmpty())
                rc.Inflate(-(Format.Stroke().Width()/2),-(Format.Stroke().Width()/2));
            // Font spacing makes room for rotated text. For the first two alignments tested, the
            // rectangle loses that much width on the right; for the other two, it moves right by
            // that amount and keeps its width.
            float num=DiagramRenderer.GetFontSpacing(Format.Font());
            if(Format.StartArrow()==Shapes8.TextAlignment.BottomToTop||Format.StartArrow()==Shapes8.TextAlignment.TopToBottom90)
            {
                rc.Width-=num;        
            }
            if(Format.StartArrow()==Shapes8.TextAlignment.RightToLeft|| Format.StartArrow()==Shapes8.TextAlignment.LeftToRight90)	
                rc.X+=num;	
            DiagramRenderer.DrawLabel(Graphics, Format, rc, Format.Text(), Format.Shadow(), Format.Font(), Format.Color(), Format.StartArrow(), Format.EndArrow());
		}
		internal BracketShape(Graphics2.RenderContext ctx, float width, float height, Diagramming.DiagramShape shape) :
            base(ctx, width, height, shape)
        {
        }
    }
}
