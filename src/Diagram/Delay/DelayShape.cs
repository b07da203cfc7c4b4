/*
 * Builds the outline of a delay symbol inside r: a 300-degree arc of the inscribed ellipse, with
 * one corner of the box squared off by straight lines. ihl.index selects which corner is square,
 * from 1 to 4; any other value leaves the path empty. GraphicsPath joins each added segment to the
 * end of the one before, so the arc and the lines form one run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
namespace Diagram.Delay
{
    class DelayShape : bjf.ShapeBase
    {
        internal DelayShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }
        internal override GraphicsPath BuildPath(RectangleF r)
        {
            float x = r.X;
            float y = r.Y;
            float width = r.Width;
            float height = r.Height;
            GraphicsPath gp = new GraphicsPath();
            // GDI+ measures arc angles clockwise from the positive x-axis, so 270 is the top
            // centre and 90 the bottom centre. A negative sweep runs counterclockwise.
            switch (ihl.index)
            {
                case 3:
                    {
                        // Starting at the top centre and sweeping clockwise, the lines then go
                        // level to the left edge, up to the top-left corner and along the top back
                        // to the start, so the top-left is square.
                        gp.AddArc(x, y, width, height, 270, 300);
                        
                        double X1 = x + width / 2 - width / 2 * Math.Cos(cco.AngleMath2.DegreesToRadians(315));
                        double Y1 = y + height/2 +  height/2 * Math.Sin(cco.AngleMath2.DegreesToRadians(315));
                        gp.AddLine((float)X1, (float)Y1, x , (float)Y1);
                        gp.AddLine(x , (float)Y1, x, y );
                        gp.AddLine(x , y, x + width/2, y) ; 
                        break;
                    }
                case 4:
                    {
                        // This mirrors case 3 vertically: it starts at the bottom centre, sweeps
                        // counterclockwise and squares the bottom-left corner. Y1 flips the sign
                        // of the sine term to match.
                        gp.AddArc(x, y, width, height, 90, -300);
                        
                        double X1 = x + width / 2 - width / 2 * Math.Cos(cco.AngleMath2.DegreesToRadians(315));
                        double Y1 = y + height/2 -  height/2 * Math.Sin(cco.AngleMath2.DegreesToRadians(315));
                        gp.AddLine((float)X1, (float)Y1, x, (float)Y1);
                        gp.AddLine(x, (float)Y1, x, y + height);
                        gp.AddLine(x,y + height,x + width/2, y + height);
                        break;
                    }
                case 1:
                    {
                        // The lines go from the bottom centre to the bottom-right corner, up the
                        // right edge to Y1, then in to X1, which squares the bottom-right corner.
                        gp.AddArc(x, y, width, height, 45, -300);
                    
                        double X1 = x + width / 2 + width / 2 * Math.Cos(cco.AngleMath2.DegreesToRadians(315));
                        double Y1 = y + height/2 -  height/2 * Math.Sin(cco.AngleMath2.DegreesToRadians(315));
                        gp.AddLine(x + width/2, y + height, x + width, y + height);
                        gp.AddLine(x+ width, y + height, x + width, (float)Y1);
                        gp.AddLine(x+ width, (float)Y1, (float)X1, (float)Y1); 
                        break;
                    }
                case 2:
                    {
                        // The same pattern on the top edge squares the top-right corner.
                        gp.AddArc(x, y, width, height, -45, 300);
                        
                        double X1 = x + width / 2 + width / 2 * Math.Cos(cco.AngleMath2.DegreesToRadians(315));
                        double Y1 = y + height / 2 + height / 2 * Math.Sin(cco.AngleMath2.DegreesToRadians(315));
                        gp.AddLine(x + width/2, y, x + width, y);
                        gp.AddLine(x + width, y ,x + width, (float)Y1);
                        gp.AddLine(x + width, (float)Y1, (float)X1, (float)Y1);
                        break;
                    }
            }
            return gp;
        }
    }
}
