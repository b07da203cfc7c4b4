/*
 * Draws a shape with rolled ends as five sub-paths: the body outline, two pieces for a curl at one
 * corner, a rolled bar along one side, and a small closed curl piece. A single size, ls, drives
 * all of them. It is the first adjust value as a share of the shorter side, on a 100000 scale, or
 * 13630 of it by default. The ZOrder value picks one of four mirrored layouts. Draw builds all
 * five paths, fills them, strokes them and then draws the text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Graphics2;
using Diagramming;
using ShapeRendering5;
using App.Diagrams.Rendering;
namespace Shapes.RoundedTabs
{
    class RoundedTabShape:ShapeRenderer
    {
        internal RoundedTabShape(RenderContext ctx, float x, float y,DiagramShape cs)
            :base(ctx,x,y,cs)
        {
           
        }
        internal override void Draw()
        {
		float a = Format.Left();
		float b = Format.Top();
		float w = Format.Width();
		float h = Format.Height();
		RectangleF r = new RectangleF(a, b, w, h);
		GraphicsPath gPath = new GraphicsPath();
		gPath.AddRectangle(r);
		// The brush is sized to the full bounding rectangle, so a gradient is shared by all five
		// pieces.
		Brush fb = DiagramRenderer.CreatePathBrush( Format.Style() ,gPath);
		Pen fo = DiagramRenderer.CreateLinePen( Format.Stroke() );
		GraphicsPath path = CreateTabPath(a,b,w,h,0);
		GraphicsPath path2 = CreateTabPath(a,b,w,h,1);
		GraphicsPath path3 = CreateTabPath(a,b,w,h,2);
		GraphicsPath path4 = CreateTabPath(a,b,w,h,3);
		GraphicsPath path5 = CreateTabPath(a,b,w,h,4);
		// Fills run in index order 0, 1, 3, 2, 4, so where pieces 2 and 3 overlap, piece 2's fill
		// lies above piece 3's. Strokes follow in plain index order after every fill.
		if (!Format.Style().HasNoFill())
		{
			Graphics.FillPath(fb, path);
			Graphics.FillPath(fb, path2);
			Graphics.FillPath(fb, path4);
			Graphics.FillPath(fb, path3);
			Graphics.FillPath(fb, path5);
		}
		if (!Format.Stroke().HasNoFill())
		{
			Graphics.DrawPath(fo, path);
			Graphics.DrawPath(fo, path2);
			Graphics.DrawPath(fo, path3);
			Graphics.DrawPath(fo, path4);
			Graphics.DrawPath(fo, path5);
		}
		base.DrawText();
        }
        /// <summary>
        /// Returns a new path for one piece of the layout chosen by Format.ZOrder. Any ZOrder
        /// outside 1 to 4 matches no case and yields an empty path.
        /// </summary>
        private GraphicsPath CreateTabPath(float x, float y, float w, float h, int index)
        {
	GraphicsPath fPath = new GraphicsPath();
	float el=0;
	if (Format.extra != null)
	{
	    if (Format.extra.AdjustValues.Count > 0)
	    {
		// Scaling by the shorter side keeps the curls round on long thin shapes. For example, 300
		// by 200 with no adjust values gives ls = 13630 × 200 / 100000 = 27.26.
		el = Convert.ToSingle(Format.extra.AdjustValues[0]) * ((Format.Width() > Format.Height()) ? Format.Height() : Format.Width()) / 100000;
	    }
	    else
	    {
		el = 13630 * ((Format.Width() > Format.Height()) ? Format.Height() : Format.Width()) / 100000;
	    }
	}
	else
	{
	    el = 13630 * ((Format.Width() > Format.Height()) ? Format.Height() : Format.Width()) / 100000;
	}
	float ls = el;
	// Case 1 puts the corner curl at the top right and the rolled bar on the left; case 2 mirrors
	// it top to bottom; case 3 puts the curl at the bottom left with the bar on the right; case 4
	// puts it at the top left with the bar on the right.
	switch (Format.ZOrder)
	{
	    case 1:
	    {
		if (index == 0)
		{
		    // Body outline: it starts at the right side of the top-right corner, follows the inner
		    // line at y+ls, rolls around the left end, runs along y+h-ls, and climbs the right
		    // side. The figure is left open.
		    fPath.AddArc(x + w - ls, y, ls, ls, 0, 90);
		    fPath.AddLine(x + w - (ls / 2), y + ls, x + (ls / 2), y + ls);
		    fPath.AddArc(x, y + ls, ls, ls, 270, -180);
		    fPath.AddLine(x + ls / 2, y + ls * 2, x + ls / 2, y + ls * 1.5f);
		    fPath.AddArc(x + 0.5f * ls, y + ls * 1.25f, ls / 2, ls / 2, 180, 180);
		    fPath.AddLine(x + ls, y + h - ls, x + w - ls / 2, y + h - ls);
		    fPath.AddArc(x + w - ls, y + h - (ls * 2), ls, ls, 90, -90);
		    fPath.AddLine(x + w, y + h - ls * 1.5f, x + w, y + ls / 2);
		}
		else if (index == 1)
		{
		    // The lower half of a small circle inside the corner curl. A separate figure draws
		    // three sides of the square under it.
		    fPath.AddArc(x + w - ls, y + (ls / 4), (ls / 2), (ls / 2), 180, -180);
		    fPath.StartFigure();
		    fPath.AddLine(x + w - ls / 2, y + ls / 2, x + w - ls / 2, y + ls);
		    fPath.AddLine(x + w - ls / 2, y + ls, x + w - ls, y + ls);
		    fPath.AddLine(x + w - ls, y + ls, x + w - ls, y + ls / 2);
		}
		else if (index == 2)
		{
		    // The two arcs that form the corner curl itself, with a vertical stroke in its own
		    // figure.
		    fPath.AddArc(x + w - ls, y + ls / 4, ls / 2, ls / 2, 0, 180);
		    fPath.AddArc(x + w - ls, y, ls, ls, 180, 270);
		    fPath.StartFigure();
		    fPath.AddLine(x + w - ls / 2, y + ls, x + w - ls / 2, y + ls / 2);
		}
		else if (index == 3)
		{
		    // The left rolled bar: a strip ls wide down the left side, capped by a half circle at
		    // the bottom. Its top roll is a separate figure so it is not joined to the bar.
		    fPath.AddLine(x + ls, y + ls * 1.5f, x + ls, y + (h - (ls / 2)));
		    fPath.AddArc(x, y + h - ls, ls, ls, 0, 180);
		    fPath.AddLine(x, y + h - (ls / 2), x, y + ls * 1.5f);
		    fPath.StartFigure();
		    fPath.AddArc(x, y + ls, ls, ls, 180, -180);
		}
		else
		{
		    // The small closed piece where the left roll meets the body, combining a half circle
		    // and a quarter circle.
		    fPath.AddArc(x + 0.5f * ls, y + ls * 1.25f, ls / 2, ls / 2, 180, 180);
		    fPath.AddArc(x, y + ls, ls, ls, 0, 90);
		    fPath.CloseFigure();
		}
	    } break;
	    // The same pieces as case 1 with y measured from the bottom: sweeps are negated, and each
	    // ls*1.25 offset becomes h - ls*1.75.
	    case 2:
	    {
		if (index == 0)
		{
		    // Body outline, starting at the right side of the bottom-right corner and rolling
		    // around the left end toward the top.
		    fPath.AddArc(x + w - ls, y + h - ls, ls, ls, 0, -90);
		    fPath.AddLine(x + w - (ls / 2), y + h - ls, x + (ls / 2), y + h - ls);
		    fPath.AddArc(x, y + h - (ls * 2), ls, ls, 90, 180);
		    fPath.AddLine(x + ls / 2, y + h - ls * 2, x + ls / 2, y + h - ls * 1.5f);
		    fPath.AddArc(x + 0.5f * ls, y + h - ls * 1.75f, ls / 2, ls / 2, 180, -180);
		    fPath.AddLine(x + ls, y + ls, x + w - ls / 2, y + ls);
		    fPath.AddArc(x + w - ls, y + ls, ls, ls, 270, 90);
		    fPath.AddLine(x + w, y + ls * 1.5f, x + w, y + h - ls / 2);
		}
		else if (index == 1)
		{
		    fPath.AddArc(x + w - ls, y + h - ls * 0.75f, ls / 2, ls / 2, 180, 180);
		    fPath.StartFigure();
		    fPath.AddLine(x + w - ls / 2, y + h - ls / 2, x + w - ls / 2, y + h - ls);
		    fPath.AddLine(x + w - ls / 2, y + h - ls, x + w - ls, y + h - ls);
		    fPath.AddLine(x + w - ls, y + h - ls, x + w - ls, y + h - ls / 2);
		}
		else if (index == 2)
		{
		    fPath.AddArc(x + w - ls, y + h - ls * 0.75f, ls / 2, ls / 2, 0, -180);
		    // Unlike case 1, this piece draws its vertical stroke in the same figure, so it is
		    // joined to the end of the arc.
		    fPath.AddArc(x + w - ls, y + h - ls, ls, ls, 180, -270);
		    fPath.AddLine(x + w - ls / 2, y + h - ls, x + w - ls / 2, y + h - ls / 2);
		}
		else if (index == 3)
		{
		    fPath.AddLine(x, y + h - ls * 1.5f, x, y + ls / 2);
		    fPath.AddArc(x, y, ls, ls, 180, 180);
		    fPath.AddLine(x + ls, y + ls / 2, x + ls, y + h - ls * 1.5f);
		    fPath.StartFigure();
		    fPath.AddArc(x, y + h - (ls * 2), ls, ls, 0, -180);
		}
		else
		{
		    fPath.AddArc(x + 0.5f * ls, y + h - ls * 1.75f, ls / 2, ls / 2, 180, -180);
		    fPath.AddArc(x, y + h - (ls * 2), ls, ls, 0, -90);
		    fPath.CloseFigure();
		}
	    } break;
	    // Layout with the corner curl at the bottom left and the rolled bar down the right side.
	    case 3:
	    {
		if (index == 0)
		{
		    // Body outline: it starts at the left side, runs along y+h-ls, and rolls around the
		    // right end before returning along y+ls.
		    fPath.AddArc(x, y + h - ls, ls, ls, 180, 90);
		    fPath.AddLine(x + ls / 2, y + h - ls, x + w - ls / 2, y + h - ls);
		    fPath.AddArc(x + w - ls, y + h - ls * 2, ls, ls, 90, -180);
		    fPath.AddLine(x + w - ls / 2, y + h - ls * 2, x + w - ls / 2, y + h - ls * 1.5f);
		    fPath.AddArc(x + w - ls, y + h - ls * 1.75f, ls / 2, ls / 2, 0, 180);
		    fPath.AddLine(x + w - ls, y + ls, x + ls / 2, y + ls);
		    fPath.AddArc(x, y + ls, ls, ls, 270, -90);
		    fPath.AddLine(x, y + ls * 1.5f, x, y + h - ls / 2);
		}
		else if (index == 1)
		{
		    fPath.AddArc(x + 0.5f * ls, y + h - ls * 0.75f, ls / 2, ls / 2, 180, 180);
		    fPath.StartFigure();
		    fPath.AddLine(x + ls, y + h - ls / 2, x + ls, y + h - ls);
		    fPath.AddLine(x + ls, y + h - ls, x + ls / 2, y + h - ls);
		    fPath.AddLine(x + ls / 2, y + h - ls, x + ls / 2, y + h - ls / 2);
		}
		else if (index == 2)
		{
		    fPath.AddArc(x + ls / 2, y + h - ls * 0.75f, ls / 2, ls / 2, 180, 180);
		    // This piece has only two arcs and no separate stroke figure.
		    fPath.AddArc(x, y + h - ls, ls, ls, 0, 270);
		}
		else if (index == 3)
		{
		    // The right rolled bar, a strip from x+w-ls to x+w, capped at the top by a half
		    // circle.
		    fPath.AddLine(x + w, y + h - ls * 1.5f, x + w, y + ls / 2);
		    fPath.AddArc(x + w - ls, y, ls, ls, 0, -180);
		    fPath.AddLine(x + w - ls, y + ls / 2, x + w - ls, y + h - ls * 1.5f);
		    fPath.StartFigure();
		    fPath.AddArc(x + w - ls, y + h - ls * 2, ls, ls, 180, 180);
		}
		else
		{
		    fPath.AddArc(x + w - ls, y + h - ls * 1.75f, ls / 2, ls / 2, 0, 180);
		    fPath.AddArc(x + w - ls, y + h - ls * 2, ls, ls, 180, 90);
		    fPath.CloseFigure();
		}
	    } break;
	    // Layout with the corner curl at the top left and the rolled bar on the right, a vertical
	    // mirror of case 3.
	    case 4:
	    {
		if (index == 0)
		{
		    // Body outline, starting at the left side of the top-left corner and rolling around
		    // the right end toward the bottom.
		    fPath.AddArc(x, y, ls, ls, 180, -90);
		    fPath.AddLine(x + ls / 2, y + ls, x + w - ls / 2, y + ls);
		    fPath.AddArc(x + w - ls, y + ls, ls, ls, 270, 180);
		    fPath.AddLine(x + w - ls / 2, y + ls * 2, x + w - ls / 2, y + ls * 1.5f);
		    fPath.AddArc(x + w - ls, y + ls * 1.25f, ls / 2, ls / 2, 0, -180);
		    fPath.AddLine(x + w - ls, y + h - ls, x + ls / 2, y + h - ls);
		    fPath.AddArc(x, y + h - ls * 2, ls, ls, 90, 90);
		    fPath.AddLine(x, y + h - ls * 1.5f, x, y + ls / 2);
		}
		else if (index == 1)
		{
		    fPath.AddArc(x + 0.5f * ls, y + (ls / 4), ls / 2, ls / 2, 180, -180);
		    fPath.StartFigure();
		    fPath.AddLine(x + ls, y + ls / 2, x + ls, y + ls);
		    fPath.AddLine(x + ls, y + ls, x + ls / 2, y + ls);
		    fPath.AddLine(x + ls / 2, y + ls, x + ls / 2, y + ls / 2);
		}
		else if (index == 2)
		{
		    fPath.AddArc(x + ls / 2, y + ls / 4, ls / 2, ls / 2, 180, -180);
		    fPath.AddArc(x, y, ls, ls, 0, -270);
		}
		else if (index == 3)
		{
		    // The right rolled bar runs from y+1.5ls down to y+h-ls/2 with a half circle at the
		    // bottom, and its top roll is a separate figure.
		    fPath.AddLine(x + w, y + ls * 1.5f, x + w, y + h - ls / 2);
		    fPath.AddArc(x + w - ls, y + h - ls, ls, ls, 0, 180);
		    fPath.AddLine(x + w - ls, y + h - ls / 2, x + w - ls, y + ls * 1.5f);
		    fPath.StartFigure();
		    fPath.AddArc(x + w - ls, y + ls, ls, ls, 180, -180);
		}
		else
		{
		    fPath.AddArc(x + w - ls, y + ls * 1.25f, ls / 2, ls / 2, 0, -180);
		    fPath.AddArc(x + w - ls, y + ls, ls, ls, 180, -90);
		    fPath.CloseFigure();
		}
	    } break;
	}
	// If ZOrder matched no case, the path returned is empty and filling or stroking it draws
	// nothing.
	return fPath;
        }
    }
}
