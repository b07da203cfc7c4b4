/*
 * Builds the same five-piece band, flap and curl geometry as FlatTabShape: the same default adjust
 * values and the same indexed pieces, filled together and then stroked together. The constructor
 * also writes a rotation into the format, chosen by whether the shape is grouped, so that rotation
 * is in place before Draw runs. CreateOutlinePath is public and overwrites the two size fields
 * each time it is called.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Graphics2;
using Diagramming;
using ShapeRendering5;
using App.Diagrams.Rendering;
namespace Shapes.OutlineTabs
{
    class OutlineTabShape:ShapeRenderer
    {
        private float outlineHalfWidth = 0;
        private float outlineHeight = 0;
        internal OutlineTabShape(RenderContext ctx, float x, float y,DiagramShape cs):base(ctx,x,y,cs)
        {
            // An ungrouped shape gets a rotation of 180 and a grouped one gets 0, replacing any
            // rotation the format held before construction.
            if (! Format.IsGrouped() )
            {
                Format.SetRotation(180);
            }
            else
            {
                Format.SetRotation(0);
            }
        }
        internal override void Draw()
        {
		    float a = Format.Left();
		    float b = Format.Top();
		    float w = Format.Width();
		    float h = Format.Height();
		    // Used only to size the fill brush, so a gradient spreads over the whole bounds
		    // instead of restarting per piece.
		    RectangleF r = new RectangleF(a, b, w, h);

		    GraphicsPath gPath = new GraphicsPath();
		    gPath.AddRectangle(r);
		    Brush fb = DiagramRenderer.CreatePathBrush( Format.Style() ,gPath);
		    Pen fo = DiagramRenderer.CreateLinePen( Format.Stroke() );
		    // The five pieces are built up front, so both the fill pass and the stroke pass use
		    // identical geometry.
		    GraphicsPath path = CreateOutlinePath(a,b,w,h,0);
		    GraphicsPath path2 = CreateOutlinePath(a,b,w,h,1);
		    GraphicsPath path3 = CreateOutlinePath(a,b,w,h,2);
		    GraphicsPath path4 = CreateOutlinePath(a,b,w,h,3);
		    GraphicsPath path5 = CreateOutlinePath(a,b,w,h,4);
		    if (!Format.Style().HasNoFill())
		    {
			    Graphics.FillPath(fb, path);
			    Graphics.FillPath(fb, path2);
			    Graphics.FillPath(fb, path3);
			    Graphics.FillPath(fb, path4);
			    Graphics.FillPath(fb, path5);
		    }
		    // The stroke check tests the stroke format, not the fill style, so a missing outline
		    // does not suppress the fill.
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
        /// Returns a new path for one piece. Index 0 is the band, 1 and 2 the left and right flaps,
        /// 3 the left curl, and any other value the right curl.
        /// </summary>
        public GraphicsPath CreateOutlinePath(float x, float y, float w, float h, int index)
        {
	GraphicsPath fPath = new GraphicsPath();
	if (Format.extra != null)
	{
	    if (Format.extra.AdjustValues.Count > 0)
	    {
		// Height is a share of the full height and half width a share of half the width, both on a
		// 100000 scale. Missing values default to 16667 and 50000, for example h = 60 gives an
		// outline height near 10.
		outlineHeight = Format.Height() * Convert.ToSingle(Format.extra.AdjustValues[0]) / 100000;
		outlineHalfWidth = Format.Width() / 2 * (Format.extra.AdjustValues.Count > 1 ? Convert.ToSingle(Format.extra.AdjustValues[1]) : 50000) / 100000;
	    }
	    else
	    {
		outlineHeight = Format.Height() * 16667 / 100000;
		outlineHalfWidth = Format.Width() / 2 * 50000 / 100000;
	    }
	}
	else
	{
	    outlineHeight = Format.Height() * 16667 / 100000;
	    outlineHalfWidth = Format.Width() / 2 * 50000 / 100000;
	}

	// With w = 400 and the default half width of 100, fx = 100, so the band runs from x+100 to
	// x+300.
	float fx = w / 2 - outlineHalfWidth;
	float fy = h - outlineHeight;
	float o = h - fy;
	if (index == 0)
	{
	    // Corner arcs are 0.0555w wide, and 0.0277w is half that, so the straight line starts
	    // exactly where each arc ends.
	    fPath.AddArc(x + fx, y + fy, 0.0555f * w, o / 2, 180, 90);
	    fPath.AddLine(x + fx + 0.0277f * w, y + fy, x + w - 0.0277f * w - fx, y + fy);
	    fPath.AddArc(x + w - 0.0555f * w - fx, y + fy, 0.0555f * w, o / 2, -90, 90);
	    fPath.StartFigure();
	    fPath.AddLine(x + w - fx, y + h - o * 3 / 4, x + w - fx, y + o / 4);
	    fPath.AddArc(x + w - 0.0555f * w - fx, y, 0.0555f * w, o / 2, 0, -90);
	    fPath.AddLine(x + w - fx - 0.0277f * w, y, x + fx + 0.0277f * w, y);
	    fPath.AddArc(x + fx, y, 0.0555f * w, o / 2, 270, -90);
	    fPath.AddLine(x + fx, y + o / 4, x + fx, y + h - o * 3 / 4);
	}
	else if (index == 1)
	{
	    // The flap's notch reaches 12.5% of the width inward at y + o + fy/2, halfway down the
	    // area below the band's top.
	    fPath.AddLine(x, y + o, x + fx, y + o);
	    fPath.AddLine(x + fx, y + o, x + fx, y + h - o * 3 / 4);
	    fPath.AddArc(x + fx, y + fy, 0.0555f * w, o / 2, 180, -90);
	    fPath.AddLine(x + fx + 0.0277f * w, y + h - o / 2, x + fx + 0.1f * w, y + h - o / 2);
	    fPath.AddArc(x + fx + 0.0722f * w, y + fy + o / 2, 0.0555f * w, o / 2, 270, 180);
	    fPath.AddLine(x, y + h, x + 0.125f * w, y + o + fy / 2);
	    fPath.AddLine(x + 0.125f * w, y + o + fy / 2, x, y + o);
	    fPath.CloseFigure();
	}
	else if (index == 2)
	{
	    // The right flap traces the left one with x reflected about the centre, and its notch ends
	    // at 0.875w.
	    fPath.AddLine(x + w, y + o, x + w - fx, y + o);
	    fPath.AddLine(x + w - fx, y + o, x + w - fx, y + h - o * 3 / 4);
	    fPath.AddArc(x + w - 0.0555f * w - fx, y + fy, 0.0555f * w, o / 2, 0, 90);
	    fPath.AddArc(x + w - fx - 0.1277f * w, y + fy + o / 2, 0.0555f * w, o / 2, 270, -180);
	    fPath.AddLine(x + w, y + h, x + 0.875f * w, y + o + fy / 2);
	    fPath.AddLine(x + 0.875f * w, y + o + fy / 2, x + w, y + o);
	    fPath.CloseFigure();
	}
	else if (index == 3)
	{
	    // A 180° arc and a 90° arc form the curl. StartFigure keeps the following straight strokes
	    // from being joined to the arc end.
	    fPath.AddArc(x + fx, y + fy, 0.0555f * w, o / 2, 270, -180);
	    fPath.AddArc(x + fx + 0.0722f * w, y + fy + o / 2, 0.0555f * w, o / 2, 270, 90);
	    fPath.StartFigure();
	    fPath.AddLine(x + fx + 0.1277f * w, y + h - o / 4, x + fx + 0.1277f * w, y + fy);
	    fPath.AddLine(x + fx + 0.1277f * w, y + fy, x + fx + 0.0277f * w, y + fy);
	}
	else
	{
	    // The right curl reuses the left curl's sizes, with offsets taken from the right edge of
	    // the band.
	    fPath.AddArc(x + w - 0.0555f * w - fx, y + fy, 0.0555f * w, o / 2, 270, 180);
	    fPath.AddArc(x + w - fx - 0.1277f * w, y + fy + o / 2, 0.0555f * w, o / 2, 270, -90);
	    fPath.StartFigure();
	    fPath.AddLine(x + w - fx - 0.1277f * w, y + h - o / 4, x + w - fx - 0.1277f * w, y + fy);
	    fPath.AddLine(x + w - fx - 0.1277f * w, y + fy, x + w - fx - 0.0277f * w, y + fy);
	}
	return fPath;
        }
    }
}
