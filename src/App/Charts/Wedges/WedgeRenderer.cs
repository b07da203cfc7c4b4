/*
 * Draws a filled rectangle and a two-segment line through three points, each taken from kcd values
 * or from fixed fractions of the shape size, then draws the label. The line may go past the shape
 * box, so the code takes the bounding box of all three points, shifts the rectangle by the
 * overshoot, and mirrors x or y across the shape when flipped or grouped. DrawText repeats the
 * point and margin math so the label box gets the same shift.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;

namespace App.Charts.Wedges {
internal class WedgeRenderer : ShapeRendering5.ShapeRenderer {
    internal WedgeRenderer(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
    {
    }

    /// <summary>
    /// Returns at once when atbg(12528) is true, so neither the shape nor the label is drawn.
    /// </summary>
    internal override  void Draw() {
        if(Config2.FeatureFlags.atbg(12528))return;GraphicsPath path=new GraphicsPath();
        float left=Format.Left();float top=Format.Top();float width=Format.Width();float height=Format.Height();
        float X1=0,Y1=0,X2=0,Y2=0,X3=0,Y3=0;
            // A non-empty kcd list must hold six entries. X values come from indexes 5, 1 and 3
            // scaled by jun, and Y values from 4, 0 and 2 scaled by Height.
            if(Format.juh!=null)if(Format.juh.kcd.Count>0){X1=Convert.ToSingle(Format.juh.kcd[5])/100000f*Format.Width();Y1=Convert.ToSingle(Format.juh.kcd[4])/100000f*Format.Height();X2=Convert.ToSingle(Format.juh.kcd[1])/100000f*Format.Width();Y2=Convert.ToSingle(Format.juh.kcd[0])/100000f*Format.Height();X3=Convert.ToSingle(Format.juh.kcd[3])/100000f*Format.Width();Y3=Convert.ToSingle(Format.juh.kcd[2])/100000f*Format.Height();}else{X1=-0.46667f*Format.Width();Y1=1.125f*Format.Height();X2=-0.08333f*Format.Width();Y2=0.1875f*Format.Height();X3=-0.16667f*Format.Width();Y3=0.1875f*Format.Height();}else{X1=-0.46667f*Format.Width();Y1=1.125f*Format.Height();X2=-0.08333f*Format.Width();Y2=0.1875f*Format.Height();X3=-0.16667f*Format.Width();Y3=0.1875f*Format.Height();}
            // The min and max of the first two points, widened by the third, give the bounding box
            // of all three. With the defaults and a 120×80 shape, the x values are about -56, -10
            // and -20 and the y values are 90, 15 and 15.
            float tx1=X1>X2?X2:X1;float ty1=X1<X2?X2:X1;float tx2=Y1>Y2?Y2:Y1;float ty2=Y1<Y2?Y2:Y1;
            float X=X3>tx1?tx1:X3;float Wx=X3<ty1?ty1:X3;float Y=Y3>tx2?tx2:Y3;float Wy=Y3<ty2?ty2:Y3;
            float fx=0,fwx=0,fy=0,fwy=0;
            // That example gives fx of about 56 and fwy of 10, with fwx and fy at 0, so the box
            // moves right by about 56.
            if(X<0)fx=-X;if(Wx>width)fwx=Wx-width;if(Wy>height)fwy=Wy-height;if(Y<0)fy=-Y;
            // Flipping mirrors all three x values, to about 176, 130 and 140 in the example, and
            // takes the right margin fwx, here 0, as the offset.
            if(Format.IsFlipped()){
                X1=-X1+width;X2=-X2+width;X3=-X3+width;fx=fwx;}
                if(Format.IsGrouped()){Y1=-Y1+height;Y2=-Y2+height;Y3=-Y3+height;fy=fwy;}
                RectangleF r=new RectangleF(left+fx,top+fy,width,height);
                GraphicsPath gp=new GraphicsPath();gp.AddRectangle(r);
                Brush b=DiagramRenderer.CreatePathBrush(Format.Style(),gp);
                Pen p=DiagramRenderer.CreateLinePen(Format.Stroke());
                if(!Format.Style().GetIsNone()){path.AddRectangle(r);
                    Graphics.FillPath(b,path);}
                    // The line runs from point 1 to point 3 and then to point 2, so point 3 is the
                    // shared vertex. Both segments use the same pen and offsets as the rectangle.
                    Graphics.imethod_16(p,left+X1+fx,top+Y1+fy,left+X3+fx,top+Y3+fy);Graphics.imethod_16(p,left+X3+fx,top+Y3+fy,left+X2+fx,top+Y2+fy);DrawText();}
                    /// <summary>
                    /// Runs its body only when atbg(12532) returns true. Here Y1 and Y2 hold the
                    /// width-scaled values and X1 and X2 the height-scaled ones, the reverse of
                    /// Draw's names, while X3 and Y3 keep Draw's roles. The min/max steps pair them
                    /// the same way, so the margins still match Draw.
                    /// </summary>
                    internal override  void DrawText() {
                        if(Config2.FeatureFlags.atbg(12532)){float left=Format.Left();float top=Format.Top();float width=Format.Width();float height=Format.Height();
                            float Y1=0,X1=0,Y2=0,X2=0,X3=0,Y3=0;
                                if(Format.juh!=null&&Format.juh.kcd.Count>0){Y1=Convert.ToSingle(Format.juh.kcd[5])/100000f*Format.Width();X1=Convert.ToSingle(Format.juh.kcd[4])/100000f*Format.Height();Y2=Convert.ToSingle(Format.juh.kcd[1])/100000f*Format.Width();X2=Convert.ToSingle(Format.juh.kcd[0])/100000f*Format.Height();X3=Convert.ToSingle(Format.juh.kcd[3])/100000f*Format.Width();Y3=Convert.ToSingle(Format.juh.kcd[2])/100000f*Format.Height();}else{Y1=-0.46667f*Format.Width();X1=1.125f*Format.Height();Y2=-0.08333f*Format.Width();X2=0.1875f*Format.Height();X3=-0.16667f*Format.Width();Y3=0.1875f*Format.Height();}
                                    float tx1=Y1>Y2?Y2:Y1;float ty1=Y1<Y2?Y2:Y1;float tx2=X1>X2?X2:X1;float ty2=X1<X2?X2:X1;
                                    float X=X3>tx1?tx1:X3;float Wx=X3<ty1?ty1:X3;float Y=Y3>tx2?tx2:Y3;float Wy=Y3<ty2?ty2:Y3;
                                    float fx=0,fwx=0,fy=0,fwy=0;
                                    if(X<0)fx=-X;if(Wx>width)fwx=Wx-width;if(Wy>height)fwy=Wy-height;if(Y<0)fy=-Y;
                                    if(Format.IsFlipped()){
                                        Y1=-Y1+width;Y2=-Y2+width;X3=-X3+width;fx=fwx;}
                                        if(Format.IsGrouped()){X1=-X1+height;X2=-X2+height;Y3=-Y3+height;fy=fwy;}
                                        // A stroke of width 4 shrinks a 120×80 box by 2 on each
                                        // side before the font-spacing shift.
                                        RectangleF rect=new RectangleF(left+fx,top+fy,width,height);if(!Format.Stroke().IsEmpty())rect.Inflate(-(Format.Stroke().Width()/2f),-(Format.Stroke().Width()/2f));
                                        float RotationByAdj=DiagramRenderer.GetFontSpacing(Format.Font());
                                        if(Format.StartArrow()==(Shapes8.TextAlignment)7||Format.StartArrow()==(Shapes8.TextAlignment)9){rect.X+=RotationByAdj;} else{ if(Format.StartArrow()== (Shapes8.TextAlignment)0||Format.StartArrow()== (Shapes8.TextAlignment)8){rect.Width-=RotationByAdj;}}
                                            DiagramRenderer.DrawLabel(Graphics,Format,rect,Format.Text(),Format.Shadow(),Format.Font(),Format.Color(),Format.StartArrow(),Format.EndArrow());
                                            }
                                            }
}
}
