/*
 * Builds and labels a box with one straight leader from (d1, d3) to (d2, d5), plus a vertical line
 * at d1 across the box height. The points come from Adjustments in 1/100000 of Format.Width() and
 * Format.Height(), or from defaults. CreatePath and DrawText compute the same spill offsets, so
 * when the leader reaches past an edge, the outline and the text rectangle shift by the same
 * amount. That holds after IsFlipped or IsGrouped mirrors the points too.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;

namespace Shapes.Markers
{
    internal class MarkerShape : ShapeRendering5.ShapeRenderer
    {
        internal MarkerShape(Graphics2.RenderContext ctx, float width, float height, Diagramming.DiagramShape shape)
            : base(ctx, width, height, shape)
        {
        }


       /// <summary>
       /// The box and leader are offset by (h, p1), the leader's spill past the left and top edges.
       /// After mirroring, these become the right spill p and the bottom spill h1.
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
           GraphicsPath g=new GraphicsPath();
           if(Format.extra!=null)
            if(Format.extra.Adjustments.Count>0)
            {
                d1=(Format.extra.Adjustments.Count>1?Convert.ToSingle(Format.extra.Adjustments[1]):-8333f)/100000f*Format.Width();
                d2=(Format.extra.Adjustments.Count>3?Convert.ToSingle(Format.extra.Adjustments[3]):-38333f)/100000f*Format.Width();
                // Count > 0 was checked above, so index 0 (the start y) is read directly and has
                // no default.
                d3=Convert.ToSingle(Format.extra.Adjustments[0])/100000f*Format.Height();
                d5=(Format.extra.Adjustments.Count>2?Convert.ToSingle(Format.extra.Adjustments[2]):112500f)/100000f*Format.Height();
            }
            else
            {
                d1=-0.08333f*Format.Width();
                d2=-0.38333f*Format.Width();
                d3=0.1875f*Format.Height();
                d5=1.125f*Format.Height();
            }
        else
        {
            d1=-0.08333f*Format.Width();
            d2=-0.38333f*Format.Width();
            d3=0.1875f*Format.Height();
            d5=1.125f*Format.Height();
        }
        float temp1=Math.Min(d1,d2);
        float temp2=Math.Max(d1,d2);
        float temp3=Math.Min(d3,d5);
        float temp4=Math.Max(d3,d5);
        // d4 holds only the larger y, compared with the height to get the bottom spill h1.
        d4=temp4;
        float h=0;
        float p=0;
        float h1=0;
        float p1=0;
        // Defaults on a 100 x 80 shape: d2 = -38.333 gives h = 38.333, d5 = 90 gives h1 = 10, and
        // p and p1 stay 0. Flipped, d1 and d2 become 108.333 and 138.333 and h becomes 0.
        if(temp1<0)
            h=-temp1;
        if(temp2>width)
            p=temp2-width;
        if(d4>height)
            h1=d4-height;
        if(temp3<0)
            p1=-temp3;
        if(Format.IsFlipped())
        {
            d1=(-d1+width);
            d2=(-d2+width);
            h=p;
        }
        if(Format.IsGrouped())
        {
            d3=(-d3+height);
            d5=(-d5+height);
            p1=h1;
        }
        RectangleF nw =new RectangleF(x+h,y+p1,width,height);
        g.AddRectangle(nw);
        // The leader, then a separate figure: a vertical line at the start x over the shifted box
        // height.
        g.AddLine(x+d1+h,y+d3+p1,x+d2+h,y+d5+p1);
   	    g.StartFigure();
        g.AddLine(x+d1+h,y+p1,x+d1+h,y+height+p1);
        return g;
    }
	/// <summary>
	/// Repeats CreatePath's point and spill arithmetic on Format's left, top, width and height. The
	/// shifted box is then inset by half the stroke and adjusted for rotated alignments before the
	/// label is drawn.
	/// </summary>
	internal override void DrawText()
	{		
        float gstr =Format.Left() , ltr=Format.Top() , rtl=Format.Width() , btt=Format.Height();
        float d1=0;
        float d2=0;
        float d3=0;
        float d5=0;
        // Entries Adjustments lacks take the defaults below.
        if(Format.extra!=null)
        {
            d1=(Format.extra.Adjustments.Count>1?Convert.ToSingle(Format.extra.Adjustments[1]):-8333f)/100000f*Format.Width();
            d2=(Format.extra.Adjustments.Count>3?Convert.ToSingle(Format.extra.Adjustments[3]):-38333f)/100000f*Format.Width();
            d3=Convert.ToSingle(Format.extra.Adjustments[0])/100000f*Format.Height();
            d5=(Format.extra.Adjustments.Count>2?Convert.ToSingle(Format.extra.Adjustments[2]):112500f)/100000f*Format.Height();
        }
        else
        {
            d1=-0.08333f*Format.Width();
            d2=-0.38333f*Format.Width();
            d3=0.1875f*Format.Height();
            d5=1.125f*Format.Height();
        }
        float temp1=Math.Min(d1,d2);
        float temp2=Math.Max(d1,d2);
        float temp3=Math.Min(d3,d5);
        float temp4=Math.Max(d3,d5);
        float h=0;
        float p=0;
        float h1=0;
        float p1=0;
        if(temp1<0)
            h=-temp1;
        if(temp2>rtl)
            p=temp2-rtl;
        if(temp4>btt)
            h1=temp4-btt;
        if(temp3<0)
            p1=-temp3;
        if (Format.IsFlipped())
        {
            d1=(-d1+rtl);
            d2=(-d2+rtl);
            h=p;
        }
        if (Format.IsGrouped())
        {
            d3=(-d3+btt);
            d5=(-d5+btt);
            p1=h1;
        }
        RectangleF rc=new RectangleF(gstr+h,ltr+p1,rtl,btt);
        if(!Format.Stroke().IsEmpty())
            rc.Inflate(-(Format.Stroke().Width()/2),-(Format.Stroke().Width()/2));
		// For the first two alignments tested, the width shrinks by the font spacing; for the
		// other two, the rectangle moves right by it.
		float num=DiagramRenderer.GetFontSpacing(Format.Font());
        if(Format.StartArrow()==Shapes8.TextAlignment.BottomToTop||Format.StartArrow()==Shapes8.TextAlignment.TopToBottom90)
        {
            rc.Width-=num;        
        }
        if(Format.StartArrow()==Shapes8.TextAlignment.RightToLeft|| Format.StartArrow()==Shapes8.TextAlignment.LeftToRight90)	
            rc.X+=num;	
        DiagramRenderer.DrawLabel(Graphics, Format, rc, Format.Text(), Format.Shadow(), Format.Font(), Format.Color(), Format.StartArrow(), Format.EndArrow());
	}
    }
}
