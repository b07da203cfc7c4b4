/*
 * Draws a rectangle with one corner folded over: a five-sided background with that corner cut off
 * on a diagonal, and a small triangular flap over the cut. The option value, read in 21600 units,
 * sets how far the cut reaches in from the corner, and the index picks which corner folds. The
 * background is filled with a path brush and then the flap with a second brush, in that order, so
 * the flap sits on top; both polygons are outlined afterwards. Anti-aliasing is on while drawing,
 * and the earlier smoothing mode is restored after the text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ayg;
using bjf;
using Diagram;
using Diagram.Rendering2;

namespace Shapes.Corner
{
	class CornerShape :ShapeBase
	{
        internal CornerShape(
			Graphics2.RenderContext context,
		float x,
		float y,Shape shape
			):base(context,x,y,shape)
	    {
		}
	
		internal override void Draw()
		{
            // Positions come from xOffSet and yOffSet, while width and height come from the shape
            // bounds.
            float xPos=xOffSet;
            float yPos=yOffSet;

            float width=ShapeData.GetBounds().Width;
            float height=ShapeData.GetBounds().Height;
            float minVal=0;

            // minVal is the cut size as a fraction of the width. An option value v gives
            // 1-v/21600, so 18000 gives about 0.167; with no option it is 0.17.
            if(ShapeData.selection.Options.Count>0)
                minVal=1-Convert.ToSingle(((ShapeOption)(ShapeData.selection.Options[0]))
                    .GetValue())/21600;
            else
                minVal=0.17f;

            Pen borderPen=ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle());
            // The cut length uses the width for both axes, so the diagonal always runs at 45
            // degrees. With width 100 and minVal 0.17, the cut is 17 units along each edge.
            float innerEdge=minVal*width;
        
            SmoothingMode savedMode=GraphicsCanvas.GetSmoothingMode();
            GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);

            // These hold five corners for the cut rectangle and three for the flap, and the switch
            // below fills both.
            PointF [] backgroundPath=new PointF[5];
            PointF [] foregroundPath=new PointF[3];


            switch(ShapeData.index)
            {
                // Index 1 folds the bottom-right corner, 2 the top-right, 3 the top-left and 4 the
                // bottom-left. For any other index, both arrays keep their default points.
                case 1:
                {
                    PointF point1=new PointF(xPos,yPos);
                    PointF point2=new PointF(xPos+width,yPos);
                    PointF point3=new PointF(xPos+width,yPos+height-innerEdge);
                    PointF point4=new PointF(xPos+width-innerEdge,yPos+height);
                    PointF point5=new PointF(xPos,yPos+height);
                    
                    // The flap's third point sits 0.8 of the cut length in from the corner on both
                    // axes. With width 100, height 80 and a cut of 17, the cut ends at (100,63)
                    // and (83,80), and this point lands at (86.4,66.4), all relative to the
                    // offset.
                    PointF point6=new PointF(xPos+ width-0.8f*innerEdge ,
                        yPos +height- 0.8f*innerEdge);

                    backgroundPath[0]=point1;
                    backgroundPath[1]=point2;
                    backgroundPath[2]=point3;
                    backgroundPath[3]=point4;
                    backgroundPath[4]=point5;

                    // The flap shares the two ends of the cut edge with the background, so it lies
                    // exactly over the diagonal.
                    foregroundPath[0]=point3;
                    foregroundPath[1]=point4;
                    foregroundPath[2]=point6;
                }
                    break;
                case 2:
                {
                    PointF point1=new PointF(xPos,yPos);
                    PointF point2=new PointF(xPos+width-innerEdge
                        ,yPos);
                    PointF point3=new PointF(xPos+width,yPos+innerEdge);
                    PointF point4=new PointF(xPos+width,yPos+height);
                    PointF point5=new PointF(xPos,yPos+height);

                    PointF point6=new PointF(xPos+ width-0.8f*innerEdge 
                        ,yPos +0.8f*innerEdge);

                    backgroundPath[0]=point1;
                    backgroundPath[1]=point2;
                    backgroundPath[2]=point3;
                    backgroundPath[3]=point4;
                    backgroundPath[4]=point5;

                    foregroundPath[0]=point2;
                    foregroundPath[1]=point3;
                    foregroundPath[2]=point6;
                }
                    break;
                case 3:
                {
                    PointF point1=new PointF(xPos+innerEdge,yPos);
                    PointF point2=new PointF(xPos+width,yPos);
                    PointF point3=new PointF(xPos+width,yPos+height);
                    PointF point4=new PointF(xPos,yPos+height);
                    PointF point5=new PointF(xPos,yPos+innerEdge);
                    
                    PointF point6=new PointF (xPos +0.8f * innerEdge
                        ,yPos +0.8f*innerEdge);

                    backgroundPath[0]=point1;
                    backgroundPath[1]=point2;
                    backgroundPath[2]=point3;
                    backgroundPath[3]=point4;
                    backgroundPath[4]=point5;

                    foregroundPath[0]=point1;
                    foregroundPath[1]=point5;
                    foregroundPath[2]=point6;
                }
                    break;
                case 4:
                {
                    PointF point1=new PointF(xPos,yPos);
                    PointF point2=new PointF(xPos+width,yPos);
                    PointF point3=new PointF(xPos+width,yPos+height);
                    PointF point4=new PointF(xPos+innerEdge,yPos+height);
                    PointF point5=new PointF(xPos,yPos+height-innerEdge);
                    
                    PointF point6=new PointF (xPos +0.8f * innerEdge ,
                        yPos+height - 0.8f * innerEdge);

                    backgroundPath[0]=point1;
                    backgroundPath[1]=point2;
                    backgroundPath[2]=point3;
                    backgroundPath[3]=point4;
                    backgroundPath[4]=point5;
               
                    foregroundPath[0]=point4;
                    foregroundPath[1]=point5;
                    foregroundPath[2]=point6;
                }
                    break;
            }

            // Both fills depend on the line style. The background is painted first so the flap
            // drawn after it stays visible.
            if (!ShapeData.GetLineStyle().IsNone())
            {
                GraphicsPath gp=new GraphicsPath();
                gp.AddPolygon (backgroundPath);
                Brush backgroundBrush =ShapeRenderer.CreatePathBrush (ShapeData.GetLineStyle(),gp);
                GraphicsCanvas.FillPolygon (backgroundBrush,backgroundPath);

                GraphicsPath gp1=new GraphicsPath();
                gp1.AddPolygon(foregroundPath);
                // The flap's brush is built from its own triangle path, not from the background
                // path.
                Brush foregroundBrush=ShapeRenderer.CreatePathGradientBrush (ShapeData.GetLineStyle(),gp1,0.8f, 0.0f);
                GraphicsCanvas.FillPolygon (foregroundBrush , foregroundPath);
            }
            
            // Outlines are drawn after the fills so neither fill covers them, and the flap outline
            // traces the fold line.
            if(!ShapeData.GetOutlineStyle().IsNone())
            {
                GraphicsCanvas.DrawPolygon(borderPen,backgroundPath );
                GraphicsCanvas.DrawPolygon(borderPen , foregroundPath);
            }
            base.DrawText ();
            GraphicsCanvas.SetSmoothingMode (savedMode);
		}
	}
}
