/*
 * Draws a beveled rectangle as five polygons, each filled and then outlined: four trapezoid faces
 * between the outer rectangle and an inset inner rectangle, plus the inner rectangle itself. Draw
 * takes its position from the base insets and its size from Format.Bounds(). It derives the bevel
 * fraction from the first adjustment value and builds every corner point from that fraction. It
 * fills and strokes the faces before calling the base DrawText.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace App.Shapes.Bevel2
{
	internal class BevelFrame : ShapeRenderer
	{
		internal BevelFrame(RenderContext context, float x, float y, DiagramShape shape) : base(context, x, y, shape)
		{
		}

		internal override void Draw()
		{
			Graphics.imethod_54();
			Graphics.imethod_55(SmoothingMode.AntiAlias);
			// TextInsetTop supplies the left x and TextInsetRight the top y, and the brush and
			// every face point are built from them.
			float left = base.TextInsetTop;
			float top = base.TextInsetRight;
			float width = this.Format.Bounds().Width;
			float height = this.Format.Bounds().Height;
			float bevel = 0f;
			RectangleF rect = new RectangleF(left, top, width, height);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(rect);
			Brush brush = DiagramRenderer.CreatePathBrush(this.Format.Style(), graphicsPath);
			Pen pen = DiagramRenderer.CreateLinePen(this.Format.Stroke());
			if (this.Format.extra != null)
			{
				if (this.Format.extra.kcd.Count > 0)
				{
					// Adjustment values are in hundred-thousandths, so 12500 gives a bevel of
					// 0.125. The fallback 0.14 applies when there is no extra data or it holds no
					// values.
					bevel = Convert.ToSingle(this.Format.extra.kcd[0]) / 100000f;
				}
				else
				{
					bevel = 0.14f;
				}
			}
			else
			{
				bevel = 0.14f;
			}
			PointF topLeft = new PointF(left, top);
			PointF topRight = new PointF(left + width, top);
			PointF bottomRight = new PointF(left + width, top + height);
			PointF bottomLeft = new PointF(left, top + height);
			// Inner corners sit bevel*width in from each vertical edge and bevel*height in from
			// each horizontal edge. For a 100 by 50 shape at 0.14, the inner top-left is 14 right
			// and 7 down from the outer one.
			PointF innerTopLeft = new PointF(left + bevel * width, top + bevel * height);
			PointF innerTopRight = new PointF(left + (1f - bevel) * width, top + bevel * height);
			PointF innerBottomRight = new PointF(left + (1f - bevel) * width, top + (1f - bevel) * height);
			PointF innerBottomLeft = new PointF(left + bevel * width, top + (1f - bevel) * height);
			PointF[] topFace = new PointF[]
			{
				topLeft,
				topRight,
				innerTopRight,
				innerTopLeft
			};
			PointF[] rightFace = new PointF[]
			{
				topRight,
				bottomRight,
				innerBottomRight,
				innerTopRight
			};
			PointF[] bottomFace = new PointF[]
			{
				bottomRight,
				bottomLeft,
				innerBottomLeft,
				innerBottomRight
			};
			PointF[] leftFace = new PointF[]
			{
				bottomLeft,
				topLeft,
				innerTopLeft,
				innerBottomLeft
			};
			PointF[] centerFace = new PointF[]
			{
				innerTopLeft,
				innerTopRight,
				innerBottomRight,
				innerBottomLeft
			};
			// Filling happens only when the style is not none, and the outline pass below only
			// when the stroke is not empty, so either pass can be skipped on its own.
			if (!this.Format.Style().GetIsNone())
			{
				Graphics.FillPolygon(brush, topFace);
				Graphics.FillPolygon(brush, rightFace);
				Graphics.FillPolygon(brush, bottomFace);
				Graphics.FillPolygon(brush, leftFace);
				Graphics.FillPolygon(brush, centerFace);
			}
			if (!this.Format.Stroke().IsEmpty())
			{
				Graphics.imethod_20(pen, topFace);
				Graphics.imethod_20(pen, rightFace);
				Graphics.imethod_20(pen, bottomFace);
				Graphics.imethod_20(pen, leftFace);
				Graphics.imethod_20(pen, centerFace);
			}
			base.DrawText();
		}
	}
}
