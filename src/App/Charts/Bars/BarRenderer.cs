/*
 * Draws a filled rectangle and one straight line whose end points come from four kcd values or
 * from fixed fractions of the shape size, then draws the label. The line may reach past the shape
 * box, so Draw and DrawText each measure the overshoot at every edge and shift the rectangle by
 * it, which keeps box and line in one frame. A flip mirrors x across the width and grouping
 * mirrors y across the height, and each one swaps which margin becomes the offset.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;

namespace App.Charts.Bars {
internal class BarRenderer : ShapeRendering5.ShapeRenderer {
    internal BarRenderer(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
    {
    }

    /// <summary>
    /// Draws only when atbg(12516) returns true; otherwise neither the shape nor the label appears.
    /// </summary>
    internal override  void Draw() {
        if(Config2.FeatureFlags.atbg(12516)){GraphicsPath path=new GraphicsPath();
            float left=Format.Left();
            float top=Format.Top();
            float width=Format.Width();
            float height=Format.Height();
            float x1=0,y1=0,x2=0,y2=0;
            // A non-empty kcd list must hold four entries. Indexes 0 and 2 scale by Height and
            // indexes 1 and 3 by jun. For example, 18750 with Height 80 gives 15. Values from indexes
            // 1 and 3 then become the x pair, and values from 0 and 2 the y pair.
            if(Format.juh!=null)if(Format.juh.kcd.Count>0){x1=Convert.ToSingle(Format.juh.kcd[0])/100000f*Format.Height();y1=Convert.ToSingle(Format.juh.kcd[1])/100000f*Format.Width();x2=Convert.ToSingle(Format.juh.kcd[2])/100000f*Format.Height();y2=Convert.ToSingle(Format.juh.kcd[3])/100000f*Format.Width();}else{x1=0.1875f*Format.Height();y1=-0.08333f*Format.Width();x2=1.125f*Format.Height();y2=-0.38333f*Format.Width();}else{x1=0.1875f*Format.Height();y1=-0.08333f*Format.Width();x2=1.125f*Format.Height();y2=-0.38333f*Format.Width();}float tx1=y1;float ty1=y2;float tx2=x1;float ty2=x2;
            // Bounding box of the line. With the defaults and a 120×80 shape, the x values are
            // about -10 and -46 and the y values are 15 and 90.
            float minX=tx1>ty1?ty1:tx1;float maxX=tx1<ty1?ty1:tx1;float minY=tx2>ty2?ty2:tx2;float maxY=tx2<ty2?ty2:tx2;
            float dx=0,dwx=0,dy=0,dwy=0;
            // Each margin is the overshoot past one edge. In the example dx is about 46 and dwy is
            // 10 (90 against a height of 80), while dwx and dy stay 0.
            if(minX<0)dx=-minX;if(maxX>width)dwx=maxX-width;if(maxY>height)dwy=maxY-height;if(minY<0)dy=-minY;
            // Mirroring turns left overshoot into right overshoot, so dwx replaces dx. In the
            // example x becomes about 130 and 166, and dx drops to 0.
            if(Format.IsFlipped()){
                tx1=-tx1+width;ty1=-ty1+width;dx=dwx;}
                if(Format.IsGrouped()){tx2=-tx2+height;ty2=-ty2+height;dy=dwy;}
                RectangleF r=new RectangleF(left+dx,top+dy,width,height);
                Pen p=DiagramRenderer.CreateLinePen(Format.Stroke());
                GraphicsPath gp=new GraphicsPath();gp.AddRectangle(r);
                Brush b=DiagramRenderer.CreatePathBrush(Format.Style(),gp);
                if(!Format.Style().GetIsNone()){path.AddRectangle(r);
                    Graphics.FillPath(b,path);}
                    // The line uses the same dx and dy as the rectangle and is drawn even when the
                    // style is none.
                    Graphics.imethod_16(p,left+tx1+dx,top+tx2+dy,left+ty1+dx,top+ty2+dy);DrawText();}
                    }
    /// <summary>
    /// Skipped when atbg(12520) returns true. It recomputes Draw's end points and margins itself,
    /// so any change to that math must be made in both methods to keep the label on the box.
    /// </summary>
    internal override  void DrawText() {
        if(Config2.FeatureFlags.atbg(12520))return;
        float left=Format.Left();float top=Format.Top();float width=Format.Width();float height=Format.Height();
        float X1=0,Y1=0,X2=0,Y2=0;
            if(Format.juh!=null&&Format.juh.kcd.Count>0){X1=Convert.ToSingle(Format.juh.kcd[0])/100000f*Format.Height();Y1=Convert.ToSingle(Format.juh.kcd[1])/100000f*Format.Width();X2=Convert.ToSingle(Format.juh.kcd[2])/100000f*Format.Height();Y2=Convert.ToSingle(Format.juh.kcd[3])/100000f*Format.Width();}else{X1=0.1875f*Format.Height();Y1=-0.08333f*Format.Width();X2=1.125f*Format.Height();Y2=-0.38333f*Format.Width();}
            float fy1=Y1;float fy2=Y2;float fx1=X1;float fx2=X2;
            float minX=fy1>fy2?fy2:fy1;float maxX=fy1<fy2?fy2:fy1;float minY=fx1>fx2?fx2:fx1;float maxY=fx1<fx2?fx2:fx1;
            float dx=0,dwx=0,dy=0,dwy=0;
            if(minX<0)dx=-minX;if(maxX>width)dwx=maxX-width;if(maxY>height)dwy=maxY-height;if(minY<0)dy=-minY;
            if(Format.IsFlipped()){
            fy1=-fy1+width;fy2=-fy2+width;dx=dwx;}
            if(Format.IsGrouped()){fx1=-fx1+height;fx2=-fx2+height;dy=dwy;}
            RectangleF rect=new RectangleF(left+dx,top+dy,width,height);
            // A stroke of width 4 shrinks a 120×80 box at (10,10) to 116×76 at (12,12).
            if(!Format.Stroke().IsEmpty())rect.Inflate(-(Format.Stroke().Width()/2f),-(Format.Stroke().Width()/2f));
                float RotationByAdj=DiagramRenderer.GetFontSpacing(Format.Font());
                if(Format.StartArrow()==(Shapes8.TextAlignment)7||Format.StartArrow()==(Shapes8.TextAlignment)9){rect.X+=RotationByAdj;} else{ if(Format.StartArrow()== (Shapes8.TextAlignment)0||Format.StartArrow()== (Shapes8.TextAlignment)8){rect.Width-=RotationByAdj;}}
                    DiagramRenderer.DrawLabel(Graphics,Format,rect,Format.Text(),Format.Shadow(),Format.Font(),Format.Color(),Format.StartArrow(),Format.EndArrow());
                    }
}
}
