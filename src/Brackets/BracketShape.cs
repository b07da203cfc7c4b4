/*
 * Builds the closed outline of a shape whose top and bottom edges are double waves, for a renderer
 * that asks for its geometry through CreatePath. CreatePath reads position and size from Format
 * and hands them to CreateBracketPath. That method turns the shape's adjust values into a wave
 * depth and a horizontal shift. It then adds four Bezier curves, two across the top and two back
 * across the bottom, and closes the figure. Whether the shape is flipped, compared with whether it
 * is grouped, picks which end each wave starts from.
 */
using System;
using Graphics2;
using System.Drawing.Drawing2D;
using System.Drawing;
using Config2;
using Diagramming;
using ShapeRendering5;

namespace Brackets
{
    internal class BracketShape : ShapeRenderer
    {
        internal BracketShape( RenderContext newLabel, float newTextLeft, float newTextTop, DiagramShape newTextbox )
            : base( newLabel, newTextLeft, newTextTop, newTextbox )
        {
        }
 

        internal override GraphicsPath CreatePath( RectangleF newRectangle )
        {
            float x = Format.Left();
            float y = Format.Top();
            float totalw = Format.Width();
            float totalh = Format.Height();  

            return CreateBracketPath( x, y, totalw, totalh );
        }  

        public GraphicsPath CreateBracketPath(    float newX, float newY,   float newWidth,  float newHeight )
        {
            GraphicsPath    graphpath1 = null; 
            // With flag 12960 set nothing is built, so graphpath1 stays null and null is returned.
            if( FeatureFlags.IsEnabled( 12960 ) )
            {
            }
            else
            {
                graphpath1 = new GraphicsPath();
                float m1 = 0;
                float n1 = 0;
     
                if( Format.extra != null ) 
                {
                    if( Format.extra.AdjustValues.Count > 0 )
                    {
                        // Adjust values are in 1/100000 of the side. For example, 6520 on a height
                        // of 200 gives m1 = 13.04. A missing second entry falls back to 0.
                        m1 = Convert.ToSingle(Format.extra.AdjustValues[0])*newHeight/100000;
                        n1 = (Format.extra.AdjustValues.Count > 1 ? Convert.ToSingle(Format.extra.AdjustValues[1]) : 0)*newWidth/100000;
                    }
                    else
                    {
                        // Without adjust values the default 6520 sets the wave depth, and n1 is 0,
                        // so both waves span the full width.
                        m1 = 6520*newHeight/100000;
                        n1 = 0*newWidth/100000;
                    }
                }
                else
                {
                    m1 = 6520*newHeight/100000;
                    n1 = 0*newWidth/100000;
                }
     
                // difw is the width each wave covers, and the shifted wave moves over by 2*|n1| so
                // that both stay inside the shape. Example: width 400 and n1 = -20 give difw 360,
                // so one wave covers 0..360 and the other covers 40..400.
                float difw = newWidth-2*Math.Abs(n1);

                // When the flip and group flags are equal, the top wave runs left to right and the
                // bottom wave right to left. Otherwise both directions are mirrored, and either
                // way the four curves form one loop.
                if(Format.IsFlipped()==Format.IsGrouped())
                {
                    // A zero or positive n1 keeps the top wave at the left edge and shifts the
                    // bottom wave right by 2*|n1|. A negative n1 swaps which wave is shifted.
                    if(n1>=0)
                    {
                        // Each half wave runs from y+m1 back to y+m1, with control points at
                        // y-2*m1 and y+4*m1, so it swings above and below that baseline. With
                        // height 200 and m1 = 13.04, the controls sit at y-26.08 and y+52.16.
                        graphpath1.AddBezier(newX,newY+m1,newX+difw/4,newY-2*m1,newX+1*difw/4,newY+4*m1,newX+difw/2,newY+m1);
                        graphpath1.AddBezier(newX+1*difw/2,newY+m1,newX+1*difw/2+difw/4,newY-2*m1,newX+1*difw/2+difw/4,newY+4*m1,newX+difw,newY+m1);
                        // This curve starts at the right edge rather than where the previous one
                        // ended, so GraphicsPath joins them with a straight segment that forms the
                        // right side.
                        graphpath1.AddBezier(newX+newWidth,newY+newHeight-m1,newX+2*Math.Abs(n1)+3*difw/4,newY+newHeight+2*m1,newX+2*Math.Abs(n1)+3*difw/4,newY+newHeight-4*m1,newX+2*Math.Abs(n1)+difw/2,newY+newHeight-m1);
                        graphpath1.AddBezier(newX+2*Math.Abs(n1)+difw/2,newY+newHeight-m1,newX+2*Math.Abs(n1)+1*difw/4,newY+newHeight+2*m1,newX+2*Math.Abs(n1)+1*difw/4,newY+newHeight-4*m1,newX+2*Math.Abs(n1),newY+newHeight-m1);
                    }
                    else
                    {
                        graphpath1.AddBezier(newX+2*Math.Abs(n1),newY+m1,newX+2*Math.Abs(n1)+difw/4,newY-2*m1,newX+2*Math.Abs(n1)+1*difw/4,newY+4*m1,newX+2*Math.Abs(n1)+difw/2,newY+m1);
                        graphpath1.AddBezier(newX+2*Math.Abs(n1)+1*difw/2,newY+m1,newX+2*Math.Abs(n1)+1*difw/2+difw/4,newY-2*m1,newX+2*Math.Abs(n1)+1*difw/2+1*difw/4,newY+4*m1,newX+newWidth,newY+m1);
                        graphpath1.AddBezier(newX+difw,newY+newHeight-m1,newX+3*difw/4,newY+newHeight+2*m1,newX+3*difw/4,newY+newHeight-4*m1,newX+difw/2,newY+newHeight-m1);
                        graphpath1.AddBezier(newX+difw/2,newY+newHeight-m1,newX+1*difw/4,newY+newHeight+2*m1,newX+1*difw/4,newY+newHeight-4*m1,newX,newY+newHeight-m1);
                    }
                    // CloseFigure adds the left side by joining the last point back to the first.
                    graphpath1.CloseFigure();
                }
                else
                {
                    // In the mirrored case the top wave starts at the right and the bottom wave
                    // starts at the left.
                    if(n1>=0)
                    {
                        graphpath1.AddBezier(newX+newWidth,newY+m1,newX+2*Math.Abs(n1)+3*difw/4,newY-2*m1,newX+2*Math.Abs(n1)+3*difw/4,newY+4*m1,newX+2*Math.Abs(n1)+difw/2,newY+m1);
                        graphpath1.AddBezier(newX+2*Math.Abs(n1)+1*difw/2,newY+m1,newX+2*Math.Abs(n1)+difw/4,newY-2*m1,newX+2*Math.Abs(n1)+difw/4,newY+4*m1,newX+2*Math.Abs(n1),newY+m1);
                        graphpath1.AddBezier(newX,newY+newHeight-m1,newX+difw/4,newY+newHeight+2*m1,newX+difw/4,newY+newHeight-4*m1,newX+difw/2,newY+newHeight-m1);
                        graphpath1.AddBezier(newX+difw/2,newY+newHeight-m1,newX+3*difw/4,newY+newHeight+2*m1,newX+3*difw/4,newY+newHeight-4*m1,newX+difw,newY+newHeight-m1);
                        graphpath1.CloseFigure();         
                    }
                    else
                    {
                        graphpath1.AddBezier(newX+difw,newY+m1,newX+3*difw/4,newY-2*m1,newX+3*difw/4,newY+4*m1,newX+difw/2,newY+m1);
                        graphpath1.AddBezier(newX+difw/2,newY+m1,newX+difw/4,newY-2*m1,newX+difw/4,newY+4*m1,newX,newY+m1);
                        graphpath1.AddBezier(newX+2*Math.Abs(n1),newY+newHeight-m1,newX+2*Math.Abs(n1)+difw/4,newY+newHeight+2*m1,newX+2*Math.Abs(n1)+difw/4,newY+newHeight-4*m1,newX+2*Math.Abs(n1)+difw/2,newY+newHeight-m1);
                        graphpath1.AddBezier(newX+2*Math.Abs(n1)+difw/2,newY+newHeight-m1,newX+2*Math.Abs(n1)+3*difw/4,newY+newHeight+2*m1,newX+2*Math.Abs(n1)+3*difw/4,newY+newHeight-4*m1,newX+newWidth,newY+newHeight-m1);
                        graphpath1.CloseFigure();
                    }
                }     
            }
            return graphpath1;        
        }
    }
}
