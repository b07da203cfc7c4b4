/*
 * Builds a ring segment from two arcs. An outer elliptical arc spans the shape rectangle, and an
 * inner arc, inset by a thickness, is traced back the opposite way so that closing the figure
 * forms one band.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ShapeRendering5;

namespace App.Shapes.BlockArc
{
	internal class BlockArcShape : ShapeRenderer
	{
		internal BlockArcShape(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
		{
		}

		internal override GraphicsPath CreatePath(RectangleF bounds)
		{
			float startAngle = 0f;
			float endAngle = 0f;
			float thickness = 0f;
			float minSide = Math.Min(bounds.Width, bounds.Height);
			if (this.Format.extra != null)
			{
				if (this.Format.extra.kcd.Count > 0)
				{
					// Angles come in sixty-thousandths of a degree, so 10800000 is 180. A missing
					// second value gives an end of 0. A missing third value gives 25000, a quarter
					// of the shorter side of bounds.
					startAngle = Convert.ToSingle(this.Format.extra.kcd[0]) / 60000f;
					endAngle = this.Format.extra.kcd.Count > 1 ? Convert.ToSingle(this.Format.extra.kcd[1]) / 60000f : 0f;
					thickness = minSide * (this.Format.extra.kcd.Count > 2 ? Convert.ToSingle(this.Format.extra.kcd[2]) : 25000f) / 100000f;
				}
				else
				{
					startAngle = 180f;
					endAngle = 0f;
					thickness = minSide * 25000f / 100000f;
				}
			}
			else
			{
				startAngle = 180f;
				endAngle = 0f;
				thickness = minSide * 25000f / 100000f;
			}
			GraphicsPath graphicsPath = new GraphicsPath();
			float left = base.TextInsetTop;
			float top = base.TextInsetRight;
			float width = this.Format.Bounds().Width;
			float height = this.Format.Bounds().Height;
			RectangleF rect = new RectangleF(left, top, width, height);
			// The sweep is end minus start when end is past start. Otherwise it wraps past
			// zero, so start 180 with end 0 gives 180.
			if (endAngle > startAngle)
			{
				graphicsPath.AddArc(rect, startAngle, endAngle - startAngle);
			}
			else
			{
				graphicsPath.AddArc(rect, startAngle, 360f - startAngle + endAngle);
			}
			if (endAngle > startAngle)
			{
				// The inner ellipse shrinks by thickness on every side and starts at the end angle
				// with a negated sweep, so it runs back toward the start. For a 200 by 100 shape
				// with default values, thickness is 25 and the inner ellipse is 150 by 50. Equal
				// start and end angles take the wrapping branch and give a full 360-degree ring.
				graphicsPath.AddArc(left + thickness, top + thickness, width - 2f * thickness, height - 2f * thickness, endAngle, -(endAngle - startAngle));
			}
			else
			{
				graphicsPath.AddArc(left + thickness, top + thickness, width - 2f * thickness, height - 2f * thickness, endAngle, -(360f - startAngle + endAngle));
			}
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
}
