/*
 * Builds the outline of an up-and-down arrow as a GraphicsPath for a shape renderer. CreatePath
 * turns up to two adjust values from Format.extra._pts into a shaft width and a shaftLength. The
 * adjust values are scaled so that 100000 stands for the full size. It then returns one of two
 * degenerate outlines, or lays out ten points and joins them into one closed figure. Every X
 * coordinate is shifted by TextInsetTop and every Y coordinate by TextInsetRight.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Graphics2;
using Diagramming;
using ShapeRendering5;

namespace App.Drawing.Geometry
{
	class TenPointShapePath:ShapeRenderer
	{
		#region Methods
		#region Private
		#region Override
		/// <summary>
		/// Returns a new path on each call and reads only bounds.Width and bounds.Height, so the
		/// placement comes from the two inset properties alone.
		/// </summary>
		internal override GraphicsPath CreatePath(RectangleF bounds)
		{
			float shaftWidth = 1f;
			float shaftLength = 1f;
			// The ten entries start at (0,0); a ZOrder outside 1 to 4 leaves them there, so the
			// final AddLine calls join copies of the origin.
			PointF[] pointFs = new PointF[10];
			GraphicsPath graphicsPath = new GraphicsPath();
			// Adjust values are used only when extra exists and holds at least one; a single value
			// leaves the head adjust at its 50000 default.
			if (this.Format.extra != null && this.Format.extra._pts.Count > 0)
			{
				// The first adjust is the shaft width as a fraction of Width in units of 1/100000:
				// 50000 on a 100-wide box gives 50.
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
				// Dividing by the ratio makes each head length, Height - shaftLength, equal to
				// min(Width, Height) * adjust / 100000. For 100 wide, 200 tall and 50000, the
				// ratio is 2, so shaftLength = 200 * (1 - 0.25) = 150 and each head is 50 tall.
				shaftLength = (float)bounds.Height * (1f - (this.Format.extra._pts.Count > 1 ? Convert.ToSingle(this.Format.extra._pts[1]) : 50000f) / (100000f * height));
			}
			else
			{
				// With no adjust values, the defaults match an adjust pair of 50000 and 50000.
				shaftWidth = (float)bounds.Width * 0.5f;
				// This ratio is Height / Width for tall bounds and 1 otherwise, as in the adjusted
				// branch. For example, 200 wide and 100 tall give 1, and shaftLength = 100 * (1 -
				// 0.5) = 50.
				float width = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1f;
				shaftLength = (float)bounds.Height * (1f - 50000f / (100000f * width));
			}
			// A shaft width of zero or less, with shaftLength exactly equal to Width, gives
			// segments from the left midpoint, the top-right corner and the bottom-right corner to
			// the right-hand midpoint. CloseFigure is never called, so the figure stays open.
			if (shaftWidth <= 0f && shaftLength == (float)bounds.Width)
			{
				pointFs[0].X = this.TextInsetTop;
				pointFs[0].Y = (float)bounds.Height / 2f + this.TextInsetRight;
				pointFs[1].X = (float)bounds.Width + this.TextInsetTop;
				pointFs[1].Y = this.TextInsetRight;
				pointFs[2].X = (float)bounds.Width + this.TextInsetTop;
				pointFs[2].Y = (float)bounds.Height / 2f + this.TextInsetRight;
				pointFs[3].X = (float)bounds.Width + this.TextInsetTop;
				pointFs[3].Y = (float)bounds.Height + this.TextInsetRight;
				graphicsPath.AddLine(pointFs[0], pointFs[2]);
				graphicsPath.AddLine(pointFs[1], pointFs[2]);
				graphicsPath.AddLine(pointFs[2], pointFs[3]);
				return graphicsPath;
			}
			// A shaft width of zero or less, with shaftLength at or below zero, gives a triangle
			// pointing to the right-hand midpoint. For example, a square box with a second adjust
			// of 100000 makes shaftLength 0. The third line returns to the start in place of
			// CloseFigure.
			if (shaftWidth <= 0f && shaftLength <= 0f)
			{
				pointFs[0].X = this.TextInsetTop;
				pointFs[0].Y = this.TextInsetRight;
				pointFs[1].X = (float)bounds.Width + this.TextInsetTop;
				pointFs[1].Y = (float)bounds.Height / 2f + this.TextInsetRight;
				pointFs[2].X = this.TextInsetTop;
				pointFs[2].Y = (float)bounds.Height + this.TextInsetRight;
				graphicsPath.AddLine(pointFs[0], pointFs[1]);
				graphicsPath.AddLine(pointFs[1], pointFs[2]);
				graphicsPath.AddLine(pointFs[2], pointFs[0]);
				return graphicsPath;
			}
			// With L as shaftLength and sw as shaftWidth, each listed case places (0, H-L), the
			// top apex (W/2, 0) and (W, H-L). The right shaft edge then runs at X = (W+sw)/2 from
			// H-L down to L, followed by (W, L), the lower apex (W/2, H) and (0, L). Last, the
			// left shaft edge runs at X = (W-sw)/2 back up to H-L.
			switch (this.Format.ZOrder)
			{
				case 1:
				{
					// For a 100 by 200 box with default adjusts, before the insets are added,
					// these points are (0,50), (50,0), (100,50), (75,50), (75,150), (100,150),
					// (50,200), (0,150), (25,150) and (25,50).
					pointFs[0].X = this.TextInsetTop;
					pointFs[0].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					pointFs[1].X = (float)bounds.Width / 2f + this.TextInsetTop;
					pointFs[1].Y = this.TextInsetRight;
					pointFs[2].X = (float)bounds.Width + this.TextInsetTop;
					pointFs[2].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					// (W - sw) / 2 + sw centres the shaft: with W = 100 and sw = 50, the right
					// edge lies at 75 and the left edge at 25.
					pointFs[3].X = ((float)bounds.Width - shaftWidth) / 2f + shaftWidth + this.TextInsetTop;
					pointFs[3].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					pointFs[4].X = ((float)bounds.Width - shaftWidth) / 2f + shaftWidth + this.TextInsetTop;
					pointFs[4].Y = shaftLength + this.TextInsetRight;
					pointFs[5].X = (float)bounds.Width + this.TextInsetTop;
					pointFs[5].Y = shaftLength + this.TextInsetRight;
					pointFs[6].X = (float)bounds.Width / 2f + this.TextInsetTop;
					pointFs[6].Y = (float)bounds.Height + this.TextInsetRight;
					pointFs[7].X = this.TextInsetTop;
					pointFs[7].Y = shaftLength + this.TextInsetRight;
					pointFs[8].X = ((float)bounds.Width - shaftWidth) / 2f + this.TextInsetTop;
					pointFs[8].Y = shaftLength + this.TextInsetRight;
					pointFs[9].X = ((float)bounds.Width - shaftWidth) / 2f + this.TextInsetTop;
					pointFs[9].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					break;
				}
				// Cases 2, 3 and 4 repeat case 1 point for point, so a change to the outline has
				// to be made in all four.
				case 2:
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
					pointFs[4].Y = shaftLength + this.TextInsetRight;
					pointFs[5].X = (float)bounds.Width + this.TextInsetTop;
					pointFs[5].Y = shaftLength + this.TextInsetRight;
					pointFs[6].X = (float)bounds.Width / 2f + this.TextInsetTop;
					pointFs[6].Y = (float)bounds.Height + this.TextInsetRight;
					pointFs[7].X = this.TextInsetTop;
					pointFs[7].Y = shaftLength + this.TextInsetRight;
					pointFs[8].X = ((float)bounds.Width - shaftWidth) / 2f + this.TextInsetTop;
					pointFs[8].Y = shaftLength + this.TextInsetRight;
					pointFs[9].X = ((float)bounds.Width - shaftWidth) / 2f + this.TextInsetTop;
					pointFs[9].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					break;
				}
				case 3:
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
					pointFs[4].Y = shaftLength + this.TextInsetRight;
					pointFs[5].X = (float)bounds.Width + this.TextInsetTop;
					pointFs[5].Y = shaftLength + this.TextInsetRight;
					pointFs[6].X = (float)bounds.Width / 2f + this.TextInsetTop;
					pointFs[6].Y = (float)bounds.Height + this.TextInsetRight;
					pointFs[7].X = this.TextInsetTop;
					pointFs[7].Y = shaftLength + this.TextInsetRight;
					pointFs[8].X = ((float)bounds.Width - shaftWidth) / 2f + this.TextInsetTop;
					pointFs[8].Y = shaftLength + this.TextInsetRight;
					pointFs[9].X = ((float)bounds.Width - shaftWidth) / 2f + this.TextInsetTop;
					pointFs[9].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					break;
				}
				case 4:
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
					pointFs[4].Y = shaftLength + this.TextInsetRight;
					pointFs[5].X = (float)bounds.Width + this.TextInsetTop;
					pointFs[5].Y = shaftLength + this.TextInsetRight;
					pointFs[6].X = (float)bounds.Width / 2f + this.TextInsetTop;
					pointFs[6].Y = (float)bounds.Height + this.TextInsetRight;
					pointFs[7].X = this.TextInsetTop;
					pointFs[7].Y = shaftLength + this.TextInsetRight;
					pointFs[8].X = ((float)bounds.Width - shaftWidth) / 2f + this.TextInsetTop;
					pointFs[8].Y = shaftLength + this.TextInsetRight;
					pointFs[9].X = ((float)bounds.Width - shaftWidth) / 2f + this.TextInsetTop;
					pointFs[9].Y = (float)bounds.Height - shaftLength + this.TextInsetRight;
					break;
				}
			}
		    // Each AddLine starts where the previous one ended, so the ten segments trace one
		    // continuous outline back to the first point.
		    graphicsPath.AddLine(pointFs[0], pointFs[1]);
		    graphicsPath.AddLine(pointFs[1], pointFs[2]);
		    graphicsPath.AddLine(pointFs[2], pointFs[3]);
		    graphicsPath.AddLine(pointFs[3], pointFs[4]);
		    graphicsPath.AddLine(pointFs[4], pointFs[5]);
		    graphicsPath.AddLine(pointFs[5], pointFs[6]);
		    graphicsPath.AddLine(pointFs[6], pointFs[7]);
		    graphicsPath.AddLine(pointFs[7], pointFs[8]);
		    graphicsPath.AddLine(pointFs[8], pointFs[9]);
		    graphicsPath.AddLine(pointFs[9], pointFs[0]);
		    // Marks the figure as closed, so the path is a single closed polygon.
		    graphicsPath.CloseFigure();
			return graphicsPath;
		}
		#endregion
		#endregion
		#endregion

		#region Constructors
		#region Public
		/// <summary>
		/// Passes every argument to ShapeRenderer and holds no state of its own; CreatePath reads
		/// Format and the insets through the base.
		/// </summary>
		internal TenPointShapePath(RenderContext context, float insetTop, float insetRight, DiagramShape shape):base(context, insetTop, insetRight, shape)
		{
        }
		#endregion
		#endregion
	}
}
