/*
 * Outlines a six-point chevron inside the rectangle, with a pointed end and a matching notch whose
 * depth num is a fraction of the shorter side. Format.ZOrder picks which way it points, and any
 * other value leaves the path empty. DrawText shrinks the label area by half the stroke width on
 * each side and, for some alignments, reserves a third of the width.
 */
using App.Diagrams.Rendering;
using Diagramming;
using Graphics2;
using ShapeRendering5;
using Shapes8;
using System;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Hexagon3;

internal class HexagonShape : ShapeRenderer
{
	internal HexagonShape(RenderContext graphics, float srcX, float srcY, DiagramShape inshape) : base(graphics, srcX, srcY, inshape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		float srcX = rect.X;
		float srcY = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		float num = 0f;
		float num2 = Math.Min(width, height);
		if (Format.extra != null && Format.extra.kcd.Count > 0)
		{
			num = num2 * (Convert.ToSingle(Format.extra.kcd[0]) / 100000f);
		}
		else
		{
			// Without a list, the depth is half the shorter side. On a 200x100 rectangle that
			// gives 50: the tip is at (x+200, y+50) and the notch at (x+50, y+50).
			num = num2 * 0.5f;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[6];
		switch (Format.ZOrder)
		{
		// Cases 1 and 2 point right, and cases 3 and 4 point left. The left-pointing form is built
		// from six joined lines ending back at the first point, not from AddPolygon.
		case 1:
		case 2:
			array[0] = new PointF(srcX, srcY);
			array[1] = new PointF(srcX + width - num, srcY);
			array[2] = new PointF(srcX + width, srcY + height / 2f);
			array[3] = new PointF(srcX + width - num, srcY + height);
			array[4] = new PointF(srcX, srcY + height);
			array[5] = new PointF(srcX + num, srcY + height / 2f);
			graphicsPath.AddPolygon(array);
			break;
		case 3:
		case 4:
			array[0] = new PointF(srcX + width, srcY);
			array[1] = new PointF(srcX + num, srcY);
			array[2] = new PointF(srcX, srcY + height / 2f);
			array[3] = new PointF(srcX + num, srcY + height);
			array[4] = new PointF(srcX + width, srcY + height);
			array[5] = new PointF(srcX + width - num, srcY + height / 2f);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			graphicsPath.AddLine(array[3], array[4]);
			graphicsPath.AddLine(array[4], array[5]);
			graphicsPath.AddLine(array[5], array[0]);
			break;
		}
		return graphicsPath;
	}

	/// <summary>
	/// The label rectangle keeps the Bounds() origin, not the rect passed to CreatePath.
	/// </summary>
	internal override void DrawText()
	{
		RectangleF rectangleF = Format.Bounds();
		// Inflate with a negative amount shrinks every side. A Width() of 4 takes 2 off each edge
		// and 4 off the width.
		if (!Format.Stroke().IsEmpty())
		{
			rectangleF.Inflate((0f - Format.Stroke().Width()) / 2f, (0f - Format.Stroke().Width()) / 2f);
		}
		RectangleF bounds = Format.Bounds();
		// The third is taken from a fresh Bounds() call, so the stroke inset above does not affect
		// it.
		float num = bounds.Width / 3f;
		float num2 = DiagramRenderer.GetFontSpacing(Format.Font());
		// For a width of 300 and a font spacing of 4, 104 is reserved. Right and BottomRight move
		// X right by 104 and reduce the width by 104. Left and BottomLeft only reduce the width.
		// Every other alignment leaves the rectangle as it is.
		switch (Format.StartArrow())
		{
		case TextAlignment.Right:
		case TextAlignment.BottomRight:
			rectangleF.X += num2 + num;
			rectangleF.Width -= num2 + num;
			break;
		case TextAlignment.Left:
		case TextAlignment.BottomLeft:
			rectangleF.Width -= num2 + num;
			break;
		}
		DiagramRenderer.DrawLabel(Graphics, Format, rectangleF, Format.Text(), Format.Shadow(), Format.Font(), Format.Color(), Format.StartArrow(), Format.EndArrow());
	}
}
