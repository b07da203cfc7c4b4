/*
 * Builds an elliptical arc path whose start and end angles are given in sixty-thousandths of a
 * degree. The angles fall back to 38 and 270, and a missing second value alone gives an end of
 * 270.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace App.Shapes.Pie
{
	internal class PieShape : ShapeRenderer
	{
		internal PieShape(RenderContext context, float x, float y, DiagramShape shape) : base(context, x, y, shape)
		{
		}

		internal override GraphicsPath CreatePath(RectangleF bounds)
		{
			float left = base.TextInsetTop;
			float top = base.TextInsetRight;
			float width = bounds.Width;
			float height = bounds.Height;
			GraphicsPath graphicsPath = new GraphicsPath();
			float startAngle = 0f;
			float endAngle = 0f;
			if (this.Format.extra != null)
			{
				if (this.Format.extra.kcd.Count > 0)
				{
					startAngle = Convert.ToSingle(this.Format.extra.kcd[0]) / 60000f;
					endAngle = this.Format.extra.kcd.Count > 1 ? Convert.ToSingle(this.Format.extra.kcd[1]) / 60000f : 270f;
				}
				else
				{
					startAngle = 38f;
					endAngle = 270f;
				}
			}
			else
			{
				startAngle = 38f;
				endAngle = 270f;
			}
			// Negative spans wrap into 0 to 360: the fallbacks give a sweep of 232, and start 300
			// with end 90 gives 150. CloseFigure then joins the arc's two ends with a straight
			// chord, with no line through the centre.
			float sweepAngle = endAngle - startAngle;
			if (sweepAngle < 0f)
			{
				sweepAngle += 360f;
			}
			graphicsPath.AddArc(left, top, width, height, startAngle, sweepAngle);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
}
