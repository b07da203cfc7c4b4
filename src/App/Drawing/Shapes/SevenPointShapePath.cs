/*
 * Builds the outline of a single-headed vertical arrow as a GraphicsPath. CreatePath derives a
 * shaft width and shaftLength from up to two adjust values in Format.extra._pts, using the same
 * formulas as the ten-point arrow. It then returns one of two degenerate outlines or a closed
 * seven-point polygon. Format.ZOrder values 1 and 4 put the head at the top, while 2 and 3 put it
 * at the bottom. Coordinates are offset by TextInsetTop in X and TextInsetRight in Y.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Graphics2;
using Diagramming;
using ShapeRendering5;

namespace App.Drawing.Shapes
{
	class SevenPointShapePath:ShapeRenderer
	{
		#region Methods
		#region Private
		#region Override
		internal override GraphicsPath CreatePath(RectangleF bounds)
		{
			float shaftWidth = 1f;
			float shaftLength = 1f;
			// The seven entries start at (0,0) and stay there for a ZOrder outside 1 to 4.
			PointF[] pointFs = new PointF[7];
			GraphicsPath graphicsPath = new GraphicsPath();
			if (this.Format.extra != null && this.Format.extra._pts.Count > 0)
			{
				// The shaft width is Width times the first adjust over 100000; with one adjust
				// only, the head adjust falls back to 50000.
				shaftWidth = (float)bounds.Width * Convert.ToSingle(this.Format.extra._pts[0]) / 100000f;
				float height;
				if (bounds.Height > bounds.Width)
				{
					height = bounds.Height / bounds.Width;
				}
				else
				{
					height = 1f;
				}
				// Take a box 100 wide and 200 tall with a second adjust of 30000. The ratio is 2,
				// so shaftLength = 200 * (1 - 30000/200000) = 170, leaving a head 30 tall, which
				// is min(Width, Height) * 0.3.
				shaftLength = (float)bounds.Height * (1f - (this.Format.extra._pts.Count > 1 ? Convert.ToSingle(this.Format.extra._pts[1]) : 50000f) / (100000f * height));
			}
			else
			{
				// With no adjust values, both defaults match an adjust of 50000.
				shaftWidth = (float)bounds.Width * 0.5f;
				float width;
				if (bounds.Height > bounds.Width)
				{
					width = bounds.Height / bounds.Width;
				}
				else
				{
					width = 1f;
				}
				shaftLength = (float)bounds.Height * (1f - 50000f / (100000f * width));
			}
			// A shaft width of zero or less, with shaftLength equal to Height, gives an open T.
			// This happens, for example, when the second adjust is 0. The T is a top edge through
			// (W/2, 0) and a stem down to (W/2, H).
			if (shaftWidth <= 0f && shaftLength == (float)bounds.Height)
			{
				pointFs[0].X = this.TextInsetTop;
				pointFs[0].Y = this.TextInsetRight;
				pointFs[1].X = this.TextInsetTop + (float)bounds.Width / 2f;
				pointFs[1].Y = this.TextInsetRight;
				pointFs[2].X = this.TextInsetTop + (float)bounds.Width;
				pointFs[2].Y = this.TextInsetRight;
				pointFs[3].X = this.TextInsetTop + (float)bounds.Width / 2f;
				pointFs[3].Y = (float)bounds.Height + this.TextInsetRight;
				graphicsPath.AddLine(pointFs[0], pointFs[1]);
				graphicsPath.AddLine(pointFs[1], pointFs[2]);
				graphicsPath.AddLine(pointFs[1], pointFs[3]);
				return graphicsPath;
			}
			// A shaft width of zero or less, with shaftLength at or below zero, gives an upward
			// triangle filling the box. For example, a square with a second adjust of 100000 leads
			// here.
			if (shaftWidth <= 0f && shaftLength <= 0f)
			{
				pointFs[0].X = this.TextInsetTop + (float)bounds.Width / 2f;
				pointFs[0].Y = this.TextInsetRight;
				pointFs[1].X = (float)bounds.Width + this.TextInsetTop;
				pointFs[1].Y = (float)bounds.Height + this.TextInsetRight;
				pointFs[2].X = this.TextInsetTop;
				pointFs[2].Y = (float)bounds.Height + this.TextInsetRight;
				graphicsPath.AddLine(pointFs[0], pointFs[1]);
				graphicsPath.AddLine(pointFs[1], pointFs[2]);
				graphicsPath.AddLine(pointFs[2], pointFs[0]);
				return graphicsPath;
			}
			switch (this.Format.ZOrder)
			{
				// The head runs from (0, H-L) up to (W/2, 0) and across to (W, H-L), and the shaft
				// edges at (W+sw)/2 and (W-sw)/2 drop to the bottom. For 100 by 200 with defaults,
				// L is 150 and the points are (0,50), (50,0), (100,50), (75,50), (75,200),
				// (25,200) and (25,50).
				case 1:
				{
					pointFs[0].X = this.TextInsetTop;
					pointFs[0].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					pointFs[1].X = (float)bounds.Width / 2f + this.TextInsetTop;
					pointFs[1].Y = this.TextInsetRight;
					pointFs[2].X = (float)bounds.Width + this.TextInsetTop;
					pointFs[2].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					pointFs[3].X = ((float)bounds.Width - shaftWidth) / 2f + shaftWidth + this.TextInsetTop;
					pointFs[3].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					pointFs[4].X = ((float)bounds.Width - shaftWidth) / 2f + shaftWidth + this.TextInsetTop;
					pointFs[4].Y = (float)bounds.Height + this.TextInsetRight;
					pointFs[5].X = ((float)bounds.Width - shaftWidth) / 2f + this.TextInsetTop;
					pointFs[5].Y = (float)bounds.Height + this.TextInsetRight;
					pointFs[6].X = ((float)bounds.Width - shaftWidth) / 2f + this.TextInsetTop;
					pointFs[6].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					break;
				}
				// Cases 2 and 3 set the same downward arrow: the shaft runs from the top edge to Y
				// = L, and the head goes from (W, L) to the apex (W/2, H) and back to (0, L). The
				// same 100 by 200 box gives (25,0), (75,0), (75,150), (100,150), (50,200), (0,150)
				// and (25,150).
				case 2:
				{
					pointFs[0].X = this.TextInsetTop + ((float)bounds.Width - shaftWidth) / 2f;
					pointFs[0].Y = this.TextInsetRight;
					pointFs[1].X = this.TextInsetTop + ((float)bounds.Width - shaftWidth) / 2f + shaftWidth;
					pointFs[1].Y = this.TextInsetRight;
					pointFs[2].X = this.TextInsetTop + ((float)bounds.Width - shaftWidth) / 2f + shaftWidth;
					pointFs[2].Y = shaftLength + this.TextInsetRight;
					pointFs[3].X = this.TextInsetTop + (float)bounds.Width;
					pointFs[3].Y = shaftLength + this.TextInsetRight;
					pointFs[4].X = this.TextInsetTop + (float)bounds.Width / 2f;
					pointFs[4].Y = (float)bounds.Height + this.TextInsetRight;
					pointFs[5].X = this.TextInsetTop;
					pointFs[5].Y = shaftLength + this.TextInsetRight;
					pointFs[6].X = this.TextInsetTop + ((float)bounds.Width - shaftWidth) / 2f;
					pointFs[6].Y = shaftLength + this.TextInsetRight;
					break;
				}
				case 3:
				{
					pointFs[0].X = this.TextInsetTop + ((float)bounds.Width - shaftWidth) / 2f;
					pointFs[0].Y = this.TextInsetRight;
					pointFs[1].X = this.TextInsetTop + ((float)bounds.Width - shaftWidth) / 2f + shaftWidth;
					pointFs[1].Y = this.TextInsetRight;
					pointFs[2].X = this.TextInsetTop + ((float)bounds.Width - shaftWidth) / 2f + shaftWidth;
					pointFs[2].Y = shaftLength + this.TextInsetRight;
					pointFs[3].X = this.TextInsetTop + (float)bounds.Width;
					pointFs[3].Y = shaftLength + this.TextInsetRight;
					pointFs[4].X = this.TextInsetTop + (float)bounds.Width / 2f;
					pointFs[4].Y = (float)bounds.Height + this.TextInsetRight;
					pointFs[5].X = this.TextInsetTop;
					pointFs[5].Y = shaftLength + this.TextInsetRight;
					pointFs[6].X = this.TextInsetTop + ((float)bounds.Width - shaftWidth) / 2f;
					pointFs[6].Y = shaftLength + this.TextInsetRight;
					break;
				}
				// Places the same seven points as case 1, with the terms written in a different
				// order.
				case 4:
				{
					pointFs[0].X = this.TextInsetTop;
					pointFs[0].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					pointFs[1].X = this.TextInsetTop + (float)bounds.Width / 2f;
					pointFs[1].Y = this.TextInsetRight;
					pointFs[2].X = this.TextInsetTop + (float)bounds.Width;
					pointFs[2].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					pointFs[3].X = this.TextInsetTop + ((float)bounds.Width - shaftWidth) / 2f + shaftWidth;
					pointFs[3].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					pointFs[4].X = this.TextInsetTop + ((float)bounds.Width - shaftWidth) / 2f + shaftWidth;
					pointFs[4].Y = (float)bounds.Height + this.TextInsetRight;
					pointFs[5].X = this.TextInsetTop + ((float)bounds.Width - shaftWidth) / 2f;
					pointFs[5].Y = (float)bounds.Height + this.TextInsetRight;
					pointFs[6].X = this.TextInsetTop + ((float)bounds.Width - shaftWidth) / 2f;
					pointFs[6].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					break;
				}
			}
			// The seven segments join end to end, and the last returns to the first point before
			// the figure is closed.
			graphicsPath.AddLine(pointFs[0], pointFs[1]);
			graphicsPath.AddLine(pointFs[1], pointFs[2]);
			graphicsPath.AddLine(pointFs[2], pointFs[3]);
			graphicsPath.AddLine(pointFs[3], pointFs[4]);
			graphicsPath.AddLine(pointFs[4], pointFs[5]);
			graphicsPath.AddLine(pointFs[5], pointFs[6]);
			graphicsPath.AddLine(pointFs[6], pointFs[0]);
			graphicsPath.CloseFigure();
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		#endregion
		#endregion
		#endregion

		#region Constructors
		#region Public
		/// <summary>
		/// Forwards every argument to ShapeRenderer and adds no state of its own.
		/// </summary>
		internal SevenPointShapePath(RenderContext context, float insetTop, float insetRight, DiagramShape shape):base(context, insetTop, insetRight, shape)
		{
        }
		#endregion
		#endregion
	}
}
