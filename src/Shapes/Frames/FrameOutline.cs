/*
 * Traces the outline of a hooked arrow. A band d1 thick runs along one side of the box, turns
 * along the top or bottom, and comes back as a shaft of the same thickness that ends in an
 * arrowhead. Five sizes come from Adjustments (1/100000 units) or defaults and are scaled by the
 * shorter side. Format.ZOrder values 1 to 4 pick one of four mirrored layouts. Each layout has
 * three variants, chosen by whether the outer radius d4 is zero and whether the inner radius d4 -
 * d1 is positive. The result is a single closed figure.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace Shapes.Frames
{
    /// <summary>
    /// Supplies only the outline path; no text drawing is defined here.
    /// </summary>
    internal class FrameOutline : ShapeRendering5.ShapeRenderer
    {
        internal FrameOutline(Graphics2.RenderContext ctx, float width, float height, Diagramming.DiagramShape shape)
            : base(ctx, width, height, shape)
        {
        }



        /// <summary>
        /// Returns one figure in rect's coordinates. A ZOrder outside 1 to 4, or a negative d4,
        /// matches no branch, so no points are added before CloseFigure.
        /// </summary>
        internal override GraphicsPath CreatePath(RectangleF rect)
        {
 	        float x =rect.X;
            float y=rect.Y;
            float width=rect.Width;
            float height =rect.Height;
            float d1=0;
            float d2=0;
            float d3=0;
            float d4=0;
            float d5=0;
            float cut;
            float xpos;
            float ypos;
            GraphicsPath g;
            if (Format.extra!=null)
                if(Format.extra.Adjustments.Count>0)
                {
                    // Adjustments are fractions in 1/100000 units. Five entries are read; entries a
                    // shorter list lacks take the defaults below.
                    d1=Convert.ToSingle(Format.extra.Adjustments[0])/100000f;
                    d2=(Format.extra.Adjustments.Count>1?Convert.ToSingle(Format.extra.Adjustments[1]):25000f)/100000f;
                    d3=(Format.extra.Adjustments.Count>2?Convert.ToSingle(Format.extra.Adjustments[2]):25000f)/100000f;
                    d4=(Format.extra.Adjustments.Count>3?Convert.ToSingle(Format.extra.Adjustments[3]):42665f)/100000f;
                    // d5 ends up as a fraction of the height in both branches. When height > width
                    // the shorter side is the width, and dividing by width/height cancels it. For
                    // a 100 x 200 box and 75000, d5 = 100 * 0.75 / 0.5 = 150 = 0.75 * 200.
                    if(height>width)
                        d5=(Format.extra.Adjustments.Count>4?Convert.ToSingle(Format.extra.Adjustments[4]):75000f)/(100000f*(width/height));
                    else
                        d5=(Format.extra.Adjustments.Count>4?Convert.ToSingle(Format.extra.Adjustments[4]):75000f)/100000;
                    d1=Math.Min(width,height)*d1;
                    d2=Math.Min(width,height)*d2;
                    d3=Math.Min(width,height)*d3;
                    d4=Math.Min(width,height)*d4;
                    d5=Math.Min(width,height)*d5;
                }

                else
                {
                    // Defaults for a 200 x 100 box: d1 = d2 = d3 = 25, d4 = 42.665 and d5 = 75,
                    // all in pixels of the shorter side or, for d5, of the height.
                    d1=Math.Min(width,height)*0.25f;
                    d2=Math.Min(width,height)*0.25f;
                    d3=Math.Min(width,height)*0.25f;
                    d4=Math.Min(width,height)*0.42665f;
                    if(height>width)
                        d5=Math.Min(width,height)*(75000f/(100000f*(width/height)));
                    else
                        d5=Math.Min(width,height)*0.75f;
                }
            else
            {
                d1=Math.Min(width,height)*0.25f;
                d2=Math.Min(width,height)*0.25f;
                d3=Math.Min(width,height)*0.25f;
                d4=Math.Min(width,height)*0.42665f;
                if(height>width)
                    d5=Math.Min(width,height)*(75000f/(100000f*(width/height)));
                else
                    d5=Math.Min(width,height)*0.75f;
            }
            // A zero d2 leaves no arrowhead width. The band thickness is replaced by a quarter of
            // the stroke width, whatever the adjustment gave, and the head length d3 is zeroed.
            if(d2==0)
            {
                d1=Format.Stroke().Width()/4;
                d3=0;
            }
            g= new GraphicsPath();
            // xpos is the gap from the outer edge to the shaft. It makes the shaft d1 wide and
            // centred under the tip at width - d2. Its edges sit at width - xpos and width - 2*d2
            // + xpos, which differ by 2*d2 - 2*xpos = d1. With d1 = d2 = 25 in a 200-wide box:
            // xpos = 12.5, the shaft spans 162.5 to 187.5 and the tip is at 175.
            xpos=d2-d1/2;
            // cut is the x where the straight top run ends, chosen so the outer corner arc's box
            // (cut - d4 to cut + d4) ends exactly on the outer shaft edge x + width - xpos.
            // Example: 200 - 42.665 - 12.5 = 144.835 from x.
            cut=x+(width-d4-xpos);
            // ypos is the inner corner radius, the outer radius minus the band thickness, so the
            // two corners are concentric: 42.665 - 25 = 17.665 in the example. A zero d5 forces it
            // to 0, which with a positive d4 selects the square-inner-corner variant.
            ypos=d4-d1;
            if (d5==0)
                ypos=0;
            // Layout 1 has the leg on the left, the band across the top and the arrow on the right
            // pointing down. Layout 2 is layout 1 flipped top to bottom. Layout 3 has the leg on
            // the right, the band along the bottom and the arrow on the left pointing up. Layout 4
            // has the leg on the right, the band across the top and the arrow on the left pointing
            // down.
            switch(Format.ZOrder)
            {
                case (1):
                    // Rounded outer and inner corners. The walk starts on the left edge and takes
                    // the outer top-left arc, the top, and the outer top-right arc. It then goes
                    // down the outer shaft edge, out to the barb at x + width, in to the tip at
                    // (width - d2, d5), and out to the inner barb at width - 2*d2. It returns up
                    // the inner shaft edge, through the two inner arcs, down the inside of the
                    // leg, along its bottom and up its outside.
                    if(d4>0&&ypos>0)
                    {
                        // Arc angles follow GDI+ screen coordinates, with 0 degrees pointing right
                        // and positive sweeps turning clockwise on screen; 180 to 270 is the
                        // top-left quarter.
                        g.AddArc(x,y,d4*2,d4*2,180,90);
                        g.AddLine(x+d4,y,cut,y);
   	                    g.AddArc(cut-d4,y,2*d4,2*d4,270,90);
                        // d5 - d3 is where the head begins: d5 is the tip's depth and d3 the
                        // head's length, so with defaults the head spans y = 50 to 75.
                        g.AddLine(x+(width-xpos),y+d4,x+(width-xpos),y+(d5-d3));
                        g.AddLine(x+(width-xpos),y+(d5-d3),x+(width),y+(d5-d3));
                        g.AddLine (x+width,y+(d5-d3),x+(width-d2),y+d5);
                        g.AddLine (x+(width-d2),y+d5,x+width-2*d2,y+(d5-d3));
                        g.AddLine  (x+width-2*d2,y+(d5-d3),x+(width-2*d2)+xpos,y+(d5-d3));
                        g.AddLine  (x+(width-2*d2)+xpos,y+(d5-d3),x+(width-2*d2)+xpos,y+(d1+ypos));
    	                // Negative sweeps trace the inner corners in reverse. This arc's box ends
    	                // at cut + ypos, which equals the inner shaft edge width - d2 - d1/2
    	                // (162.5 in the example), so it joins the line just drawn.
    	                g.AddArc(cut-ypos,y+d1,2*ypos,2*ypos,0,-90);
    	                g.AddArc(x+d1,y+d1,2*ypos,2*ypos,270,-90);
                        // Inside of the leg, the leg's bottom (d1 wide), then the outside back up
                        // to y + d4, where the first arc began.
                        g.AddLine (x+d1,y+d4,x+d1,y+height);
                        g.AddLine (x+d1,y+height,x,y+height);
                        g.AddLine (x,y+height,x,y+d4);
                    }
                    else
                    if(d4==0)
                    {
                        // Square corners, the same walk with straight joins; the tip x, width -
                        // d1/2 - xpos, reduces to width - d2.
                        g.AddLine (x,y,x+width-xpos,y);
                        g.AddLine (x+width-xpos,y,x+width-xpos,y+d5-d3);
                        g.AddLine (x+width-xpos,y+d5-d3,x+width,y+d5-d3);
                        g.AddLine (x+width,y+d5-d3,x+(width-(d1/2)-xpos),y+d5);
                        g.AddLine(x+(width-d1/2-xpos),y+d5,x+width-2*d2,y+d5-d3);
                        g.AddLine (x+width-2*d2,y+d5-d3,x+width-2*d2+xpos,y+d5-d3);
                        g.AddLine(x+width-2*d2+xpos,y+d5-d3,x+width-2*d2+xpos,y+d1);
                        g.AddLine (x+width-2*d2+xpos,y+d1,x+d1,y+d1);
                        g.AddLine (x+d1,y+d1,x+d1,y+height);
                        g.AddLine (x+d1,y+height,x,y+height);
                        g.AddLine (x,y+height,x,y);
                    }
                    else
                    if(d4>0&&ypos<=0)
                    {
                        // Positive outer radius but no room for an inner one, so the outside is
                        // rounded and the inside corner is square at (width - 2*d2 + xpos, d1).
                        g.AddArc(x,y,d4*2,d4*2,180,90);
                        g.AddLine(x+d4,y,cut,y);
   	                    g.AddArc(cut-d4,y,2*d4,2*d4,270,90);
                        g.AddLine(x+(width-xpos),y+d4,x+(width-xpos),y+d5-d3);
                        g.AddLine(x+(width-xpos),y+d5-d3,x+(width),y+d5-d3);
                        g.AddLine (x+width,y+d5-d3,x+(width-d2),y+d5);
                        g.AddLine (x+(width-d2),y+d5,x+width-2*d2,y+d5-d3);
                        g.AddLine  (x+width-2*d2,y+d5-d3,x+(width-2*d2)+xpos,y+d5-d3);
                        g.AddLine  (x+(width-2*d2)+xpos,y+d5-d3,x+(width-2*d2)+xpos,y+d1);
                        g.AddLine (x+(width-2*d2)+xpos,y+d1,x+d1,y+d1);
                        g.AddLine (x+d1,y+d1,x+d1,y+height);
                        g.AddLine (x+d1,y+height,x,y+height);
                        g.AddLine (x,y+height,x,y+d4);
                    }
                    break;

                case (2):
                    if(d4>0 && ypos>0)
                    {
                        // Layout 1's steps with each y replaced by height minus it, so the sweeps
                        // are negated and the tip points up, d5 above the bottom.
                        g.AddArc(x,y+height-2*d4,d4*2,d4*2,180,-90);
                        g.AddLine(x+d4,y+height,cut,y+height);
   	                    g.AddArc(cut-d4,y+height-2*d4,2*d4,2*d4,90,-90);
                        g.AddLine(x+(width-xpos),y+height-d4,x+(width-xpos),y+height-d5+d3);
                        g.AddLine(x+(width-xpos),y+height-(d5-d3),x+(width),y+(height-(d5-d3)));
                        g.AddLine(x+width,y+height-(d5-d3),x+(width-d2),y+height-d5);
                        g.AddLine(x+(width-d2),y+height-d5,x+width-2*d2,y+height-(d5-d3));
                        g.AddLine(x+width-2*d2,y+height-(d5-d3),x+(width-2*d2)+xpos,y+height-(d5-d3));
                        g.AddLine(x+(width-2*d2)+xpos,y+height-(d5-d3),x+(width-2*d2)+xpos,y+height-(d1+ypos));
                        g.AddArc(cut-ypos,y+height-d1-2*ypos,2*ypos,2*ypos,0,90);
                        g.AddArc(x+d1,y+height-d1-2*ypos,2*ypos,2*ypos,90,90);
                        g.AddLine (x+d1,y+height-d4,x+d1,y);
                        g.AddLine (x+d1,y,x,y);
                        g.AddLine (x,y,x,y+height-d4);
                    }
                    else
                        if(d4==0)
                        {
                            g.AddLine(x,y+height,x+width-xpos,y+height);
                            g.AddLine (x+width-xpos,y+height,x+width-xpos,y+height-d5+d3);
                            g.AddLine(x+width-xpos,y+height-(d5-d3),x+(width),y+height-(d5-d3));
                            g.AddLine (x+width,y+height-(d5-d3),x+(width-(d1/2+xpos)),y+height-d5);
                            g.AddLine (x+width-(d1/2+xpos),y+height-d5,x+width-2*d2,y+height-(d5-d3));
                            g.AddLine(x+width-2*d2,y+height-(d5-d3),x+width-2*d2+xpos,y+height-(d5-d3));
                            g.AddLine(x+width-2*d2+xpos,y+height-(d5-d3),x+width-2*d2+xpos,y+height-d1);
                            g.AddLine(x+width-2*d2+xpos,y+height-d1,x+d1,y+height-d1);
                            g.AddLine (x+d1,y+height-d1,x+d1,y);
                            g.AddLine (x+d1,y,x,y);
                            g.AddLine (x,y,x,y+height);
                        }
                        else
                            if(d4>0&&ypos<=0)
                            {
                                g.AddArc(x,y+height-2*d4,d4*2,d4*2,180,-90);
                                g.AddLine(x+d4,y+height,cut,y+height);
   	                            g.AddArc(cut-d4,y+height-2*d4,2*d4,2*d4,90,-90);
                                g.AddLine(x+(width-xpos),y+height-d4,x+(width-xpos),y+height-(d5-d3));
                                g.AddLine(x+(width-xpos),y+height-(d5-d3),x+(width),y+height-(d5-d3));
                                g.AddLine(x+width,y+height-(d5-d3),x+(width-d2),y+height-d5);
                                g.AddLine(x+(width-d2),y+height-d5,x+width-2*d2,y+height-(d5-d3));
                                g.AddLine  (x+width-2*d2,y+height-(d5-d3),x+(width-2*d2)+xpos,y+height-(d5-d3));
                                g.AddLine  (x+(width-2*d2)+xpos,y+height-(d5-d3),x+(width-2*d2)+xpos,y+height-d1);
		                        g.AddLine (x+(width-2*d2)+xpos,y+height-d1,x+d1,y+height-d1);
                                g.AddLine (x+d1,y+height-d1,x+d1,y);
                                g.AddLine (x+d1,y,x,y);
                                g.AddLine (x,y,x,y+height-d4);
                            }
		            break;

                case (3):
                    if(d4>0 && ypos>0)
                    {
                        // Layout 2 mirrored left to right: x + width - (width - xpos) simplifies
                        // to x + xpos, so the shaft edges sit xpos and 2*d2 - xpos from the left
                        // and the tip sits d2 from the left.
                        g.AddArc(x+width-2*d4,y+height-2*d4,d4*2,d4*2,0,90);
                        g.AddLine(x+width-d4,y+height,x+xpos+d4,y+height);
   	                    g.AddArc(x+xpos,y+height-2*d4,2*d4,2*d4,90,90);
                        g.AddLine(x+width-(width-xpos),y+height-d4,x+width-(width-xpos),y+height-(d5-d3));
                        g.AddLine(x+width-(width-xpos),y+height-(d5-d3),x,y+height-(d5-d3));
                        g.AddLine(x,y+height-(d5-d3),x+width-(width-d2),y+height-d5);
                        g.AddLine(x+width-(width-d2),y+height-d5,x+width-(width-2*d2),y+height-(d5-d3));
                        g.AddLine(x+width-(width-2*d2),y+height-(d5-d3),x+width-(width-2*d2+xpos),y+height-(d5-d3));
                        g.AddLine(x+width-(width-2*d2+xpos),y+height-(d5-d3),x+width-(width-2*d2+xpos),y+height-(d1+ypos));
                        g.AddArc(x+d1+xpos,y+height-d1-2*ypos,2*ypos,2*ypos,180,-90);
                        // 2*(d4 - d1) is 2*ypos, so this inner arc's box ends at the inside of the
                        // leg, x + width - d1.
                        g.AddArc(x+width-d1-2*(d4-d1),y+height-d1-2*ypos,2*ypos,2*ypos,90,-90);
                        g.AddLine(x+width-d1,y+height-d4,x+width-d1,y);
                        g.AddLine(x+width-d1,y,x+width,y);
                        g.AddLine(x+width,y,x+width,y+height-d4);
                    }
                    else
                        if(d4==0)
                        {
                            g.AddLine(x+width,y+height,x+xpos,y+height);
                            g.AddLine(x+xpos,y+height,x+xpos,y+height-d5+d3);
                            g.AddLine(x+xpos,y+height-(d5-d3),x,y+height-(d5-d3));
                            g.AddLine(x,y+height-(d5-d3),x+(d1/2+xpos),y+height-d5);
                            g.AddLine(x+(d1/2+xpos),y+height-d5,x+2*d2,y+height-(d5-d3));
                            g.AddLine(x+2*d2,y+height-(d5-d3),x+2*d2-xpos,y+height-(d5-d3));
                            g.AddLine(x+2*d2-xpos,y+height-(d5-d3),x+2*d2-xpos,y+height-d1);
		                    g.AddLine(x+2*d2-xpos,y+height-d1,x+width-d1,y+height-d1);
                            g.AddLine(x+width-d1,y+height-d1,x+width-d1,y);
                            g.AddLine(x+width-d1,y,x+width,y);
                            g.AddLine(x+width,y,x+width,y+height);
                        }
                        else
                            if(d4>0 && ypos<=0)
                            {
                                g.AddArc(x+width-2*d4,y+height-2*d4,d4*2,d4*2,0,90);
                                g.AddLine(x+width-d4,y+height,x+xpos+d4,y+height);
   	                            g.AddArc(x+xpos,y+height-2*d4,2*d4,2*d4,90,90);
                                g.AddLine(x+xpos,y+height-d4,x+xpos,y+height-(d5-d3));
                                g.AddLine(x+xpos,y+height-(d5-d3),x,y+height-(d5-d3));
                                g.AddLine(x,y+height-(d5-d3),x+d2,y+height-d5);
                                g.AddLine(x+d2,y+height-d5,x+2*d2,y+height-(d5-d3));
                                g.AddLine(x+2*d2,y+height-(d5-d3),x+2*d2-xpos,y+height-(d5-d3));
                                g.AddLine(x+2*d2-xpos,y+height-(d5-d3),x+2*d2-xpos,y+height-d1);
                                g.AddLine(x+2*d2-xpos,y+height-d1,x+width-d1,y+height-d1);
                                g.AddLine(x+width-d1,y+height-d1,x+width-d1,y);
                                g.AddLine(x+width-d1,y,x+width,y);
                                g.AddLine(x+width,y,x+width,y+height-d4);
                            }
                        break;

                        case (4):
                        if(d4>0 && ypos>0)
                        {
                            // Layout 1 mirrored left to right, or equally layout 3 mirrored top to
                            // bottom.
                            g.AddArc(x+width-2*d4,y,d4*2,d4*2,0,-90);
                            g.AddLine (x+width-d4,y,x+xpos+d4,y);
   	                        g.AddArc(x+xpos,y,2*d4,2*d4,270,-90);
                            g.AddLine(x+width-(width-xpos),y+d4,x+width-(width-xpos),y+(d5-d3));
                            g.AddLine(x+width-(width-xpos),y+(d5-d3),x,y+(d5-d3));
                            g.AddLine(x,y+(d5-d3),x+width-(width-d2),y+d5);
                            g.AddLine (x+width-(width-d2),y+d5,x+width-(width-2*d2),y+(d5-d3));
                            g.AddLine(x+width-(width-2*d2),y+(d5-d3),x+width-(width-2*d2+xpos),y+(d5-d3));
                            g.AddLine(x+width-(width-2*d2+xpos),y+(d5-d3),x+width-(width-2*d2+xpos),y+(d1+ypos));
                            g.AddArc(x+d1+xpos,y+d1,2*ypos,2*ypos,180,90);
                            g.AddArc(x+width-d1-2*ypos,y+d1,2*ypos,2*ypos,270,90);
                            g.AddLine (x+width-d1,y+d4,x+width-d1,y+height);
                            g.AddLine (x+width-d1,y+height,x+width,y+height);
                            g.AddLine(x+width,y+height,x+width,y+d4);
                        }
                        else
                            if(d4==0)
                            {
                                g.AddLine(x+width,y,x+xpos,y);
                                g.AddLine(x+xpos,y,x+xpos,y+d5-d3);
                                g.AddLine(x+xpos,y+d5-d3,x,y+d5-d3);
                                g.AddLine(x,y+d5-d3,x+(d1/2+xpos),y+d5);
                                g.AddLine(x+(d1/2+xpos),y+d5,x+2*d2,y+d5-d3);
                                g.AddLine(x+2*d2,y+d5-d3,x+2*d2-xpos,y+d5-d3);
                                g.AddLine(x+2*d2-xpos,y+d5-d3,x+2*d2-xpos,y+d1);
                                g.AddLine(x+2*d2-xpos,y+d1,x+width-d1,y+d1);
                                g.AddLine(x+width-d1,y+d1,x+width-d1,y+height);
                                g.AddLine(x+width-d1,y+height,x+width,y+height);
                                g.AddLine(x+width,y+height,x+width,y);
                            }
                            else
                                if(d4>0 &&ypos<=0)
                                {
                                    g.AddArc(x+width-2*d4,y,d4*2,d4*2,0,-90);
                                    g.AddLine (x+width-d4,y,x+xpos+d4,y);
   	                                g.AddArc(x+xpos,y,2*d4,2*d4,270,-90);
                                    g.AddLine(x+xpos,y+d4,x+xpos,y+(d5-d3));
                                    g.AddLine(x+xpos,y+(d5-d3),x,y+(d5-d3));
                                    g.AddLine(x,y+(d5-d3),x+d2,y+d5);
                                    g.AddLine (x+d2,y+d5,x+2*d2,y+d5-d3);
                                    g.AddLine(x+2*d2,y+d5-d3,x+2*d2-xpos,y+d5-d3);
                                    g.AddLine(x+2*d2-xpos,y+d5-d3,x+2*d2-xpos,y+d1);
                                    g.AddLine(x+2*d2-xpos,y+d1,x+width-d1,y+d1);
                                    g.AddLine (x+width-d1,y+d1,x+width-d1,y+height);
                                    g.AddLine (x+width-d1,y+height,x+width,y+height);
                                    g.AddLine(x+width,y+height,x+width,y+d4);
                                }
		                break;
            }
            // Each of the twelve variants ends on the point where it began, so closing adds a
            // zero-length segment and marks the figure closed.
            g.CloseFigure();
            return g;
        }
    }
}
