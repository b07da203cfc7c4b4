/*
 * Builds an arrow outline made of a rectangular shaft and a triangular head inside bounds, offset
 * by ihn and iho. Shaft length and thickness come from defaults or from up to two options in
 * ihl.selection.iil, whose values are read as parts of 21600. Two degenerate cases return early
 * with plain line sets. Otherwise ihl.index picks a left- or right-pointing seven-point figure,
 * which is then closed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ayg;
using bjf;
using Diagram;
using Graphics2;

namespace Shapes.Brackets2
{
	internal class BracketShape : ShapeBase
	{
		internal BracketShape(RenderContext context, float x, float y, Shape shape)
			: base(context, x, y, shape)
		{
		}

		internal override GraphicsPath CreateGeometry(RectangleF bounds)
		{
			// These starting values are always replaced, since every branch of the switch below
			// sets both.
			float shaftThickness = 1f;
			float shaftLength = 1f;
			PointF[] points = new PointF[7];
			GraphicsPath path = new GraphicsPath();
			switch (ihl.selection.iil.Count)
			{
			// Counts of 0 or above 2 leave 0.2336574 of the height above and below the shaft, and
			// the shaft takes 0.74703705 of the width. A 200 by 100 area gets a shaft 53.27 high
			// and 149.41 long.
			default:
				shaftThickness = bounds.Height - 2f * (bounds.Height * 0.2336574f);
				shaftLength = bounds.Width * 0.74703705f;
				break;
			case 1:
				// With one option, id 327 sets the length. Any other id is taken as the thickness
				// setting.
				if (((ShapeOption)ihl.selection.iil[0]).GetId() == 327)
				{
					// Length is measured back from the far edge: width 200 and value 5064 give 200
					// - 46.89 = 153.11.
					shaftLength = bounds.Width - Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f * bounds.Width;
					shaftThickness = bounds.Height - 2f * (bounds.Height * 0.2336574f);
				}
				else
				{
					shaftLength = bounds.Width * 0.74703705f;
					shaftThickness = bounds.Height - 2f * (Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f * bounds.Height);
				}
				break;
			case 2:
				// Two options are read by position without checking ids: the first sets the length
				// and the second the thickness.
				shaftLength = bounds.Width - Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f * bounds.Width;
				shaftThickness = bounds.Height - 2f * (Convert.ToSingle(((ShapeOption)ihl.selection.iil[1]).GetValue()) / 21600f * bounds.Height);
				break;
			}
			// The exact float comparison matches when the length works out to the full width, for
			// example a length option of 0. This draws a line from the left middle to the right
			// middle plus the right edge in two halves, and leaves the figure unclosed.
			if (shaftThickness <= 0f && shaftLength == bounds.Width)
			{
				points[0] = new PointF(ihn, bounds.Height / 2f + iho);
				points[1] = new PointF(bounds.Width + ihn, iho);
				points[2] = new PointF(bounds.Width + ihn, bounds.Height / 2f + iho);
				points[3] = new PointF(bounds.Width + ihn, bounds.Height + iho);
				path.AddLine(points[0], points[2]);
				path.AddLine(points[1], points[2]);
				path.AddLine(points[2], points[3]);
				return path;
			}
			// With both thickness and length at zero or below, the code draws a triangle from the
			// left corners to the right middle, with its last line back to the start.
			if (shaftThickness <= 0f && shaftLength <= 0f)
			{
				points[0] = new PointF(ihn, iho);
				points[1] = new PointF(bounds.Width + ihn, bounds.Height / 2f + iho);
				points[2] = new PointF(ihn, bounds.Height + iho);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				path.AddLine(points[2], points[0]);
				return path;
			}
			// Index 1 and 2 build the same left-pointing figure, and 3 and 4 the same
			// right-pointing one. Any other index leaves every point at (0,0), so all the lines
			// below have zero length.
			switch (ihl.index)
			{
			case 1:
				// The tip is at the left middle and the head base at width - shaftLength. From
				// there the shaft runs to the right edge, centred vertically by the (height -
				// thickness) / 2 offset.
				points[0] = new PointF(ihn, bounds.Height / 2f + iho);
				points[1] = new PointF(bounds.Width - shaftLength + ihn, iho);
				points[2] = new PointF(bounds.Width - shaftLength + ihn, (bounds.Height - shaftThickness) / 2f + iho);
				points[3] = new PointF(bounds.Width + ihn, (bounds.Height - shaftThickness) / 2f + iho);
				points[4] = new PointF(bounds.Width + ihn, (bounds.Height - shaftThickness) / 2f + shaftThickness + iho);
				points[5] = new PointF(bounds.Width - shaftLength + ihn, bounds.Height - (bounds.Height - shaftThickness) / 2f + iho);
				points[6] = new PointF(bounds.Width - shaftLength + ihn, bounds.Height + iho);
				break;
			case 2:
				points[0] = new PointF(ihn, bounds.Height / 2f + iho);
				points[1] = new PointF(bounds.Width - shaftLength + ihn, iho);
				points[2] = new PointF(bounds.Width - shaftLength + ihn, (bounds.Height - shaftThickness) / 2f + iho);
				points[3] = new PointF(bounds.Width + ihn, (bounds.Height - shaftThickness) / 2f + iho);
				points[4] = new PointF(bounds.Width + ihn, (bounds.Height - shaftThickness) / 2f + shaftThickness + iho);
				points[5] = new PointF(bounds.Width - shaftLength + ihn, bounds.Height - (bounds.Height - shaftThickness) / 2f + iho);
				points[6] = new PointF(bounds.Width - shaftLength + ihn, bounds.Height + iho);
				break;
			case 3:
				// The shaft runs from the left edge to shaftLength, and the head goes from there
				// to the tip at the right middle.
				points[0] = new PointF(ihn, (bounds.Height - shaftThickness) / 2f + iho);
				points[1] = new PointF(shaftLength + ihn, (bounds.Height - shaftThickness) / 2f + iho);
				points[2] = new PointF(shaftLength + ihn, iho);
				points[3] = new PointF(bounds.Width + ihn, bounds.Height / 2f + iho);
				points[4] = new PointF(shaftLength + ihn, bounds.Height + iho);
				points[5] = new PointF(shaftLength + ihn, bounds.Height - (bounds.Height - shaftThickness) / 2f + iho);
				points[6] = new PointF(ihn, bounds.Height - (bounds.Height - shaftThickness) / 2f + iho);
				break;
			case 4:
				points[0] = new PointF(ihn, (bounds.Height - shaftThickness) / 2f + iho);
				points[1] = new PointF(shaftLength + ihn, (bounds.Height - shaftThickness) / 2f + iho);
				points[2] = new PointF(shaftLength + ihn, iho);
				points[3] = new PointF(bounds.Width + ihn, bounds.Height / 2f + iho);
				points[4] = new PointF(shaftLength + ihn, bounds.Height + iho);
				points[5] = new PointF(shaftLength + ihn, bounds.Height - (bounds.Height - shaftThickness) / 2f + iho);
				points[6] = new PointF(ihn, bounds.Height - (bounds.Height - shaftThickness) / 2f + iho);
				break;
			}
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
			path.AddLine(points[2], points[3]);
			path.AddLine(points[3], points[4]);
			path.AddLine(points[4], points[5]);
			path.AddLine(points[5], points[6]);
			path.AddLine(points[6], points[0]);
			// CloseFigure marks the seven joined lines as one closed figure, which neither early
			// return does.
			path.CloseFigure();
			return path;
		}
	}
}
