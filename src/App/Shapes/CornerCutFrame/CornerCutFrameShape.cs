/*
 * Builds a cross-shaped outline: a rectangle with a square notch of side cut removed from each
 * corner. The cut comes from the first adjustment value as a fraction of the shorter side of
 * bounds. The twelve notch points are then joined in order into one closed figure.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace App.Shapes.CornerCutFrame
{
	internal class CornerCutFrameShape : ShapeRenderer
	{
		internal CornerCutFrameShape(RenderContext context, float x, float y, DiagramShape shape) : base(context, x, y, shape)
		{
		}

		internal override GraphicsPath CreatePath(RectangleF bounds)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			PointF[] pts = new PointF[12];
			float cut = 0f;
			if (this.Format.extra != null)
			{
				if (this.Format.extra.kcd.Count > 0)
				{
					// Values are hundred-thousandths of the shorter side, so 25000 on a 100 by 80
					// bounds gives a cut of 20. The fallback factor 0.24 gives 19.2.
					cut = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(this.Format.extra.kcd[0]) / 100000f;
				}
				else
				{
					cut = Math.Min(bounds.Width, bounds.Height) * 0.24f;
				}
			}
			else
			{
				cut = Math.Min(bounds.Width, bounds.Height) * 0.24f;
			}
			if (cut <= 0f)
			{
				// A zero or negative cut falls back to the plain bounds rectangle at bounds' own
				// location, not at the inset origin used by the notched path.
				graphicsPath.AddRectangle(bounds);
				graphicsPath.CloseFigure();
				return graphicsPath;
			}
			// Points run clockwise on screen, starting at the inner corner of the left edge's
			// upper notch. Each point is offset by TextInsetTop in x and TextInsetRight in y.
			pts[0] = new PointF(TextInsetTop, cut + TextInsetRight);
			pts[1] = new PointF(cut + TextInsetTop, cut + TextInsetRight);
			pts[2] = new PointF(cut + TextInsetTop, TextInsetRight);
			pts[3] = new PointF(bounds.Width - cut + TextInsetTop, TextInsetRight);
			pts[4] = new PointF(bounds.Width - cut + TextInsetTop, cut + TextInsetRight);
			pts[5] = new PointF(bounds.Width + TextInsetTop, cut + TextInsetRight);
			pts[6] = new PointF(bounds.Width + TextInsetTop, bounds.Height - cut + TextInsetRight);
			pts[7] = new PointF(bounds.Width - cut + TextInsetTop, bounds.Height - cut + TextInsetRight);
			pts[8] = new PointF(bounds.Width - cut + TextInsetTop, bounds.Height + TextInsetRight);
			pts[9] = new PointF(cut + TextInsetTop, bounds.Height + TextInsetRight);
			pts[10] = new PointF(cut + TextInsetTop, bounds.Height - cut + TextInsetRight);
			pts[11] = new PointF(TextInsetTop, bounds.Height - cut + TextInsetRight);
			graphicsPath.AddLine(pts[0], pts[1]);
			graphicsPath.AddLine(pts[1], pts[2]);
			graphicsPath.AddLine(pts[2], pts[3]);
			graphicsPath.AddLine(pts[3], pts[4]);
			graphicsPath.AddLine(pts[4], pts[5]);
			graphicsPath.AddLine(pts[5], pts[6]);
			graphicsPath.AddLine(pts[6], pts[7]);
			graphicsPath.AddLine(pts[7], pts[8]);
			graphicsPath.AddLine(pts[8], pts[9]);
			graphicsPath.AddLine(pts[9], pts[10]);
			graphicsPath.AddLine(pts[10], pts[11]);
			graphicsPath.AddLine(pts[11], pts[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
}
