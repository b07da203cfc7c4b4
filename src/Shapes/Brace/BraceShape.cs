/*
 * Draws a curly brace, filling the area between the brace curve and its straight back edge and
 * then stroking the curve. Two vertical distances come from the shape's options, given in a
 * 21600-unit space and scaled to the shape height: the radius of each corner arc and the height of
 * the central tip. The index picks the orientation: 1 and 2 put the tip on the left edge, 3 and 4
 * on the right. Anti-aliasing is on while drawing, and the earlier smoothing mode is put back
 * after the text is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ayg;
using bjf;
using Diagram;
using Diagram.Rendering2;

namespace Shapes.Brace
{
	internal class BraceShape:ShapeBase
	{
		internal BraceShape(Graphics2.RenderContext context,float x,float y,Shape shape)
			:base(context,x,y,shape)
		{
		}

		internal override void Draw()
		{
			float xPos=xOrigin;
			float yPos=yOrigin;
			
			float width=ShapeData.GetBounds().Width;
			float height=ShapeData.GetBounds().Height;

            // The current mode is saved here and restored as the last step, so other shapes drawn
            // on the same canvas keep their own smoothing mode.
            SmoothingMode savedMode=GraphicsCanvas.GetSmoothingMode();
            GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);

			//Build the rectangle	
			RectangleF ghostRect=new RectangleF(xOrigin,yOrigin,width,height);
			
			// The fill brush is sized from the full bounding rectangle rather than from the brace
			// path.
			Brush outerFill =ShapeRenderer.CreateRectBrush(ShapeData.GetLineStyle(),ghostRect);
			Pen borderPen=ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle());

			// Adjustment1 is the vertical radius of the four corner arcs and Adjustment2 is the
			// distance from the top to the tip. Both map an option value v to height*v/21600, so
			// with height 216 a value of 1800 gives 18.
			float Adjustment1=0,Adjustment2=0;
			// With two options, the first always feeds Adjustment1 and the second Adjustment2, in
			// that order, and their property ids are not checked.
			if(ShapeData.selection.Options.Count==2)
			{
				Adjustment1=height*Convert.ToSingle(((ShapeOption)(ShapeData.selection.Options[0]))
					.GetValue())/21600;
				Adjustment2=height*Convert.ToSingle(((ShapeOption)(ShapeData.selection.Options[1]))
					.GetValue())/21600;
			}
			else if(ShapeData.selection.Options.Count==1)
			{
				// A single option counts only if its property id matches: 327 sets the arc radius
				// and 328 the tip position, and whichever one is not set falls back to its
				// default.
				if(((ShapeOption)(ShapeData.selection.Options[0]))
					.GetPropertyId()==327)
					Adjustment1=height*Convert.ToSingle(((ShapeOption)(ShapeData.selection.Options[0]))
						.GetValue())/21600;
				else
					Adjustment1=height/10;

				if(((ShapeOption)(ShapeData.selection.Options[0]))
					.GetPropertyId()==328)
					Adjustment2=height*Convert.ToSingle(((ShapeOption)(ShapeData.selection.Options[0]))
						.GetValue())/21600;
				else
					Adjustment2=3*height/6;
			}
			else
			{
				// The defaults put the arcs at a tenth of the height and the tip at the middle.
				// For height 200 that is 20 and 100, giving arcs over 0-20, 80-100, 100-120 and
				// 180-200 with straight runs between them.
				Adjustment1=height/10;
				Adjustment2=3*height/6;
			}

			// Any other index draws no brace, only the text.
			switch(ShapeData.index)
			{
				case 1:
				case 2:
                {
                    if(!ShapeData.GetLineStyle().IsNone())
                    {
                        // Each arc's ellipse is width wide and 2*Adjustment1 tall. Arcs centred on
                        // the right edge reach back to the spine at xPos+width/2, and arcs centred
                        // on the left edge meet at the tip (xPos, yPos+Adjustment2). The straight
                        // runs only go downward while Adjustment2 and height-Adjustment2 are each
                        // at least 2*Adjustment1.
                        GraphicsPath path=new GraphicsPath();
                        path.AddArc(xPos+(width/2),yPos,width,2*Adjustment1,270F,-90);
                        path.AddLine(xPos+width/2,yPos+Adjustment1,xPos+width/2,yPos+Adjustment2-Adjustment1);
                        path.AddArc(xPos-(width/2),yPos+Adjustment2-(2*Adjustment1),width,2*Adjustment1,0,90);
                        path.AddArc(xPos-(width/2),yPos+Adjustment2,width,2*Adjustment1,270F,90F);
                        path.AddLine(xPos+width/2,yPos+Adjustment2+Adjustment1,xPos+width/2,yPos+height-Adjustment1);
                        path.AddArc(xPos+(width/2),yPos+height-(2*Adjustment1),width,2*Adjustment1,180,-90);
                        // Closing the figure adds a straight edge from the bottom end back up to
                        // the top end along the right side, and that edge bounds the filled area;
                        // the outline below never strokes it.
                        path.CloseFigure();
                        GraphicsCanvas.FillPath(outerFill,path);

                    }

                    // The outline repeats the same four arcs and two lines as separate strokes, so
                    // only the curve itself is drawn.
                    if(!ShapeData.GetOutlineStyle().IsNone())
                    {
                        GraphicsCanvas.DrawArc(borderPen,xPos+width/2,yPos,width,2*Adjustment1,270F,-90);
                        GraphicsCanvas.DrawArc(borderPen,xPos-(width/2),yPos+Adjustment2-(2*Adjustment1),width,2*Adjustment1,0,90);
                        GraphicsCanvas.DrawArc(borderPen,xPos-(width/2),yPos+Adjustment2,width,2*Adjustment1,270F,90F);
                        GraphicsCanvas.DrawArc(borderPen,xPos+width/2,yPos+height-(2*Adjustment1),width,2*Adjustment1,180,-90);

                        GraphicsCanvas.DrawLine(borderPen,xPos+width/2,yPos+Adjustment1,xPos+width/2,yPos+Adjustment2-Adjustment1);
                        GraphicsCanvas.DrawLine(borderPen,xPos+width/2,yPos+Adjustment2+Adjustment1,xPos+width/2,yPos+height-Adjustment1);
                    }
				}
					break;
				case 3:
				case 4:
				{
                    if(!ShapeData.GetLineStyle().IsNone())
                    {
                        // This mirrors the case above: the end arcs are centred on the left edge
                        // and the tip arcs on the right edge, so the tip sits at xPos+width and
                        // the closing edge runs along the left side.
                        GraphicsPath path=new GraphicsPath();
                        path.AddArc(xPos-(width/2),yPos,width,2*Adjustment1,270F,90);
                        path.AddLine(xPos+width/2,yPos+Adjustment1,xPos+width/2,yPos+Adjustment2-Adjustment1);
                        path.AddArc(xPos+(width/2),yPos+Adjustment2-(2*Adjustment1),width,2*Adjustment1,180,-90);
                        path.AddArc(xPos+(width/2),yPos+Adjustment2,width,2*Adjustment1,270F,-90);
                        path.AddLine(xPos+width/2,yPos+Adjustment2+Adjustment1,xPos+width/2,yPos+height-Adjustment1);
                        path.AddArc(xPos-(width/2),yPos+height-(2*Adjustment1),width,2*Adjustment1,0,90);
                        path.CloseFigure();
                        GraphicsCanvas.FillPath(outerFill,path);
                    }

                    if(!ShapeData.GetOutlineStyle().IsNone())
                    {
                        GraphicsCanvas.DrawArc(borderPen,xPos-(width/2),yPos,width,2*Adjustment1,270F,90);
                        GraphicsCanvas.DrawArc(borderPen,xPos+(width/2),yPos+Adjustment2-(2*Adjustment1),width,2*Adjustment1,180,-90);
                        GraphicsCanvas.DrawArc(borderPen,xPos+(width/2),yPos+Adjustment2,width,2*Adjustment1,270F,-90);
                        GraphicsCanvas.DrawArc(borderPen,xPos-(width/2),yPos+height-(2*Adjustment1),width,2*Adjustment1,0,90);

                        GraphicsCanvas.DrawLine(borderPen,xPos+width/2,yPos+Adjustment1,xPos+width/2,yPos+Adjustment2-Adjustment1);
                        GraphicsCanvas.DrawLine(borderPen,xPos+width/2,yPos+Adjustment2+Adjustment1,xPos+width/2,yPos+height-Adjustment1);
                    }
				}
					break;
			}
			base.DrawText ();
            GraphicsCanvas.SetSmoothingMode (savedMode);
		}
	}
}
