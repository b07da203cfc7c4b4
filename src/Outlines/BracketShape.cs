/*
 * Builds the path of a block arrow sized from the bounds passed in and from up to two adjustment
 * options scaled against 21600. The options set the stem length and the side inset that narrows
 * the stem. When an option drives the stem width to zero or less, open lines take the place of the
 * arrow, forming either a T or a triangle. Otherwise the path is a closed seven-point outline
 * whose direction comes from ihl.index.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using bjf;
using Graphics2;
using Diagram;
using ayg;

namespace Outlines
{
	internal class BracketShape : ShapeBase
	{
		internal BracketShape(RenderContext context, float x, float y, Shape shape)
			: base(context, x, y, shape)
		{
		}

		internal override GraphicsPath BuildPath(RectangleF bounds)
		{
			float stemWidth = 1f;
			float stemLength = 1f;
			PointF[] points = new PointF[7];
			GraphicsPath path = new GraphicsPath();
			switch (ihl.selection.iil.Count)
			{
			// With no options or more than two, both sizes come from fixed fractions. On a 100 by
			// 200 box, stemLength is 149.64 and stemWidth is 100 - 2 * 24.84 = 50.32.
			default:
				stemLength = bounds.Height * 0.74819446f;
				stemWidth = bounds.Width - 2f * (bounds.Width * 0.24842593f);
				break;
			// A lone option with id 327 shortens the length: a value of 5400 on a height of 200
			// gives 200 - 50 = 150. An option with any other id is used as the side inset.
			case 1:
				if (((ShapeOption)ihl.selection.iil[0]).GetId() == 327)
				{
					stemLength = bounds.Height - Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f * bounds.Height;
					stemWidth = bounds.Width - 2f * (bounds.Width * 0.24842593f);
				}
				else
				{
					stemWidth = bounds.Width - 2f * (Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f) * bounds.Width;
					stemLength = bounds.Height * 0.74819446f;
				}
				break;
			// With two options, the first is subtracted from the height as in the one-option
			// case. The second is the side inset.
			case 2:
				// Ids are not checked in this case; position alone decides which value is which.
				stemWidth = bounds.Width - 2f * (Convert.ToSingle(((ShapeOption)ihl.selection.iil[1]).GetValue()) / 21600f) * bounds.Width;
				stemLength = bounds.Height - Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f * bounds.Height;
				break;
			}
			// An inset value of 10800 or more makes stemWidth zero or less. If the length value is
			// also 0, the result is open lines: one across the top and one down the centre, which
			// are never closed into a figure.
			if (stemWidth <= 0f && stemLength == bounds.Height)
			{
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, bounds.Y);
				points[3] = new PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				path.AddLine(points[1], points[3]);
			}
			else if (stemWidth <= 0f && stemLength <= 0f)
			{
				// A length value of 21600 or more together with a collapsed width leaves only a
				// triangle. Its apex is at top centre and its base lies along the bottom.
				points[0] = new PointF(bounds.Width / 2f + bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				path.AddLine(points[2], points[0]);
			}
			else
			{
				// Indices 2 and 3 build the same upward arrow. The head spans from the top down to
				// height minus stemLength, and the stem runs from there to the bottom edge.
				switch (ihl.index)
				{
				case 2:
					points[0] = new PointF(bounds.X, bounds.Height - stemLength + bounds.Y);
					points[1] = new PointF(bounds.Width / 2f + bounds.X, bounds.Y);
					points[2] = new PointF(bounds.Width + bounds.X, bounds.Height - stemLength + bounds.Y);
					points[3] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + bounds.X, bounds.Height - stemLength + bounds.Y);
					points[4] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + bounds.X, bounds.Height + bounds.Y);
					points[5] = new PointF((bounds.Width - stemWidth) / 2f + bounds.X, bounds.Height + bounds.Y);
					points[6] = new PointF((bounds.Width - stemWidth) / 2f + bounds.X, bounds.Height - stemLength + bounds.Y);
					break;
				case 3:
					points[0] = new PointF(bounds.X, bounds.Height - stemLength + bounds.Y);
					points[1] = new PointF(bounds.Width / 2f + bounds.X, bounds.Y);
					points[2] = new PointF(bounds.Width + bounds.X, bounds.Height - stemLength + bounds.Y);
					points[3] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + bounds.X, bounds.Height - stemLength + bounds.Y);
					points[4] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + bounds.X, bounds.Height + bounds.Y);
					points[5] = new PointF((bounds.Width - stemWidth) / 2f + bounds.X, bounds.Height + bounds.Y);
					points[6] = new PointF((bounds.Width - stemWidth) / 2f + bounds.X, bounds.Height - stemLength + bounds.Y);
					break;
				case 1:
				case 4:
					// Indices 1 and 4 point downward: the stem runs from the top for stemLength,
					// and the head then widens to the full width and ends at bottom centre. On the
					// 100 by 200 example the stem spans x 24.84 to 75.16 and y 0 to 149.64, with
					// the tip at (50, 200).
					points[0] = new PointF((bounds.Width - stemWidth) / 2f + bounds.X, bounds.Y);
					points[1] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + bounds.X, bounds.Y);
					points[2] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + bounds.X, stemLength + bounds.Y);
					points[3] = new PointF(bounds.Width + bounds.X, stemLength + bounds.Y);
					points[4] = new PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
					points[5] = new PointF(bounds.X, stemLength + bounds.Y);
					points[6] = new PointF((bounds.Width - stemWidth) / 2f + bounds.X, stemLength + bounds.Y);
					break;
				}
				// The seven segments lead back to points[0], and CloseFigure then closes the
				// outline.
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				path.AddLine(points[2], points[3]);
				path.AddLine(points[3], points[4]);
				path.AddLine(points[4], points[5]);
				path.AddLine(points[5], points[6]);
				path.AddLine(points[6], points[0]);
				path.CloseFigure();
			}
			return path;
		}
	}
}
