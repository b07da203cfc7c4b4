/*
 * Builds a closed outline whose top and bottom edges are single cubic Bézier waves. Its size comes
 * from the shape's own format, not from the rectangle passed to CreatePath, which reads the format
 * bounds and hands them to CreateWavePath.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Graphics2;
using Diagramming;
using ShapeRendering5;
namespace Shapes.BezierTabs
{
    class BezierTabShape:ShapeRenderer
    {
        internal BezierTabShape(RenderContext ctx, float x, float y, DiagramShape cs)
            :base(ctx,x,y,cs)
        {
           
        }
        internal override GraphicsPath CreatePath(RectangleF r)
        {
            float x = Format.Left();
            float y = Format.Top();
            float w = Format.Width();
            float h = Format.Height();
            return CreateWavePath(x, y, w, h);
        }
        private GraphicsPath CreateWavePath(float x, float y, float w, float h)
        {
	GraphicsPath fPath = new GraphicsPath();
	float ofsX = 0;
	float ofsY = 0;
	if (Format.extra != null)
	{
	    if (Format.extra.AdjustValues.Count > 0)
	    {
		// Adjust values are scaled so that 100000 equals the full dimension. The first sets the
		// wave amplitude as a share of height and the second a horizontal shift as a share of
		// width; with none given, the amplitude is 12.5% of height, so h = 80 gives ofsX = 10.
		ofsX = Convert.ToSingle(Format.extra.AdjustValues[0]) * h / 100000;
		ofsY = (Format.extra.AdjustValues.Count > 1 ? Convert.ToSingle(Format.extra.AdjustValues[1]) : 0) * w / 100000;
	    }
	    else
	    {
		ofsX = 12500 * h / 100000;
		ofsY = 0 * w / 100000;
	    }
	}
	else
	{
	    ofsX = 12500 * h / 100000;
	    ofsY = 0 * w / 100000;
	}

	// ls is the length of each wave. With w = 200 and ofsY = 10, ls is 180, so the top wave spans
	// x to x+180 and the bottom one x+20 to x+200; a negative ofsY shifts the top wave instead.
	float ls = w - 2 * Math.Abs(ofsY);
	// When the flip and grouped flags differ, no figure is added and an empty path is returned.
	if (Format.IsFlipped() == Format.IsGrouped())
	{
	    if (ofsY >= 0)
	    {
		// Both curves sit in one figure, so GDI+ joins the end of the top wave to the start of the
		// bottom wave with a straight side, and CloseFigure adds the other side.
		fPath.AddBezier(x, y + ofsX, x + ls / 2, y - 2 * ofsX, x + 1 * ls / 2, y + 4 * ofsX, x + ls, y + ofsX);
		fPath.AddBezier(x + w, y + h - ofsX, x + 2 * Math.Abs(ofsY) + 1 * ls / 2, y + h + 2 * ofsX, x + 2 * Math.Abs(ofsY) + ls / 2, y + h - 4 * ofsX, x + 2 * Math.Abs(ofsY), y + h - ofsX);
		fPath.CloseFigure();
	    }
	    else
	    {
		fPath.AddBezier(x + 2 * Math.Abs(ofsY), y + ofsX, x + 2 * Math.Abs(ofsY) + ls / 2, y - 2 * ofsX, x + 2 * Math.Abs(ofsY) + ls / 2, y + 4 * ofsX, x + w, y + ofsX);
		fPath.AddBezier(x + ls, y + h - ofsX, x + ls / 2, y + h + 2 * ofsX, x + ls / 2, y + h - 4 * ofsX, x, y + h - ofsX);
		fPath.CloseFigure();
	    }
	}
	return fPath;
        }
    }
}
