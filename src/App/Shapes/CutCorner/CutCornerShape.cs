/*
 * Builds the outline of a rectangle with one corner cut off by a straight diagonal, and draws the
 * shape's label. CreatePath sizes the cut from the first adjustment value, or from a fixed share
 * of the shorter side, and picks the cut corner from Format.ZOrder. A zero or negative cut falls
 * back to a plain rectangle. DrawText hands the format's text, shadow, font, color and arrow
 * settings to DiagramRenderer.DrawLabel.
 */
using App.Diagrams.Rendering;
using Diagramming;
using Graphics2;
using ShapeRendering5;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Shapes.CutCorner
{
	internal class CutCornerShape : ShapeRenderer
	{
		internal CutCornerShape(RenderContext pictMain, float x, float y, DiagramShape sizeStyle) : base(pictMain, x, y, sizeStyle)
		{
		}

		internal override GraphicsPath CreatePath(RectangleF rectF)
		{
			GraphicsPath graphicsPath;
			float single;
			PointF[] pointFArray;
			graphicsPath = new GraphicsPath();
			single = 0f;
			if (this.Format.extra != null)
			{
				if (this.Format.extra.Adjustments.Count > 0)
				{
					// Adjustments are in 1/100000 units of the shorter side: for a 100 x 50
					// rectangle and an adjustment of 20000 the cut is 50 * 20000 / 100000 = 10.
					single = Math.Min(rectF.Width, rectF.Height) * Convert.ToSingle(this.Format.extra.Adjustments[0]) / 100000f;
				}
				else
				{
					// With extras but no adjustment values the cut defaults to 16 percent of the
					// shorter side, 8 units for a 100 x 50 rectangle.
					single = Math.Min(rectF.Width, rectF.Height) * 0.16f;
				}
			}
			else
			{
				single = Math.Min(rectF.Width, rectF.Height) * 0.16f;
			}
			// A zero or negative cut returns here with the bare rectangle, so the corner layout
			// below is skipped.
			if (single <= 0f)
			{
				graphicsPath.AddRectangle(rectF);
				graphicsPath.CloseFigure();
				return graphicsPath;
			}
			pointFArray = new PointF[5];
			// Vertices run clockwise from the top-left. ZOrder 1 cuts the top-right corner, 2 the
			// bottom-right, 3 the bottom-left and 4 the top-left, each by replacing that corner
			// with two points single units away along its edges.
			switch (this.Format.ZOrder)
			{
				case 1:
				{
					pointFArray[0] = new PointF(rectF.X, rectF.Y);
					pointFArray[1] = new PointF(rectF.Right - single, rectF.Y);
					pointFArray[2] = new PointF(rectF.Right, single + rectF.Y);
					pointFArray[3] = new PointF(rectF.Right, rectF.Bottom);
					pointFArray[4] = new PointF(rectF.X, rectF.Bottom);
					break;
				}
				case 2:
				{
					pointFArray[0] = new PointF(rectF.X, rectF.Y);
					pointFArray[1] = new PointF(rectF.Right, rectF.Y);
					pointFArray[2] = new PointF(rectF.Right, rectF.Bottom - single);
					pointFArray[3] = new PointF(rectF.Right - single, rectF.Bottom);
					pointFArray[4] = new PointF(rectF.X, rectF.Bottom);
					break;
				}
				case 3:
				{
					pointFArray[0] = new PointF(rectF.X, rectF.Y);
					pointFArray[1] = new PointF(rectF.Right, rectF.Y);
					pointFArray[2] = new PointF(rectF.Right, rectF.Bottom);
					pointFArray[3] = new PointF(single + rectF.X, rectF.Bottom);
					pointFArray[4] = new PointF(rectF.X, rectF.Bottom - single);
					break;
				}
				case 4:
				{
					pointFArray[0] = new PointF(single + rectF.X, rectF.Y);
					pointFArray[1] = new PointF(rectF.Right, rectF.Y);
					pointFArray[2] = new PointF(rectF.Right, rectF.Bottom);
					pointFArray[3] = new PointF(rectF.X, rectF.Bottom);
					pointFArray[4] = new PointF(rectF.X, single + rectF.Y);
					break;
				}
			}
			graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
			graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
			graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
			graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
			graphicsPath.AddLine(pointFArray[4], pointFArray[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}

		internal override void DrawText()
		{
			// The label box takes its size from the shape's bounds and its offset from the text
			// insets, with 10 added to the X offset.
			RectangleF rectangleF = new RectangleF(this.TextInsetTop + 10f, this.TextInsetRight, this.Format.Bounds().Width, this.Format.Bounds().Height);
			DiagramRenderer.DrawLabel(this.Graphics, this.Format, rectangleF, this.Format.Text(), this.Format.Shadow(), this.Format.Font(), this.Format.Color(), this.Format.StartArrow(), this.Format.EndArrow());
		}
	}
}
