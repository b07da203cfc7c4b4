/*
 * Builds one closed outline made of a band of thickness num that turns a rounded corner. One end
 * carries a triangular head with half-width num2 and length num3, and the other end runs as a
 * straight leg to the opposite edge of the rectangle. num4 is the outer corner radius and num6 the
 * inner one. Format.ZOrder picks one of four mirrored orientations, and any other value yields a
 * closed, empty figure.
 */
using Diagramming;
using Graphics2;
using ShapeRendering5;
using System;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Management;
using System.Web;

namespace Shapes.Bracket;

internal class ArcCornerShape : ShapeRenderer
{
	internal ArcCornerShape(RenderContext graphics, float srcX, float srcY, DiagramShape inshape) : base(graphics, srcX, srcY, inshape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		float srcX = rect.X;
		float srcY = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = Math.Min(width, height);
		// Adjustments are in units of 1/100000 of the shorter side. On a 200x100 rect, a kcd[0] of
		// 25000 gives num = 25. All four entries are read; entries a shorter list lacks take the
		// defaults below.
		if (Format.extra != null && Format.extra.kcd.Count > 0)
		{
			num = num5 * (Convert.ToSingle(Format.extra.kcd[0]) / 100000f);
			num2 = num5 * (Format.extra.kcd.Count > 1 ? Convert.ToSingle(Format.extra.kcd[1]) : 25000f) / 100000f;
			num3 = num5 * (Format.extra.kcd.Count > 2 ? Convert.ToSingle(Format.extra.kcd[2]) : 25000f) / 100000f;
			num4 = num5 * (Format.extra.kcd.Count > 3 ? Convert.ToSingle(Format.extra.kcd[3]) : 43750f) / 100000f;
		}
		else
		{
			// With no adjustment list, the band thickness is 0.2383 of the shorter side. With a
			// list, there is no default for it, while the other three defaults (0.25, 0.25 and
			// 0.4375) match the per-entry fallbacks.
			num = num5 * 0.2383f;
			num2 = num5 * 0.25f;
			num3 = num5 * 0.25f;
			num4 = num5 * 0.4375f;
		}
		// num6 is the inner arc radius, so the band keeps thickness num around the bend. num7 sets
		// the band's offset so that it is centred on the head's tip. For a 200x100 rectangle with
		// no list: num=23.83, num4=43.75, num6=19.92 and num7=13.085. The band then spans y 13.085
		// to 36.915 around a tip at y 25.
		float num6 = num4 - num;
		float num7 = num2 - num / 2f;
		GraphicsPath res = new GraphicsPath();
		// Case 1 puts the head at the top right pointing right and the leg down the left side.
		// Case 2 mirrors this vertically, case 4 mirrors it horizontally, and case 3 mirrors it
		// both ways.
		switch (Format.ZOrder)
		{
		case 1:
			// The outer arc sweeps from the left point of its circle to the top, ending at x num4
			// on the band's top edge.
			res.AddArc(srcX, srcY + num7, 2f * num4, 2f * num4, 180f, 90f);
			res.AddLine(srcX + num4, srcY + num7, srcX + (width - num3), srcY + num7);
			res.AddLine(srcX + (width - num3), srcY + num7, srcX + (width - num3), srcY);
			res.AddLine(srcX + (width - num3), srcY, srcX + width, srcY + num2);
			res.AddLine(srcX + width, srcY + num2, srcX + (width - num3), srcY + 2f * num2);
			// The start of this segment differs from where the previous line ended, so GDI+ joins
			// them with a line. That join is the back edge of the head, dropping from y 2*num2 to
			// the band's lower edge at num2 + num/2.
			res.AddLine(srcX + (width - num3), srcY + num2 + num / 2f, srcX + num4, srcY + 2f * num2 - num7);
			res.AddArc(srcX + num, srcY + num2 + num / 2f, 2f * num6, 2f * num6, 270f, -90f);
			res.AddLine(srcX + num, srcY + height, srcX, srcY + height);
			break;
		case 2:
			res.AddArc(srcX, srcY + height - num7 - 2f * num4, 2f * num4, 2f * num4, 180f, -90f);
			res.AddLine(srcX + num4, srcY + height - num7, srcX + (width - num3), srcY + height - num7);
			res.AddLine(srcX + (width - num3), srcY + height - num7, srcX + (width - num3), srcY + height);
			res.AddLine(srcX + (width - num3), srcY + height, srcX + width, srcY + height - num2);
			res.AddLine(srcX + width, srcY + height - num2, srcX + (width - num3), srcY + height - 2f * num2);
			res.AddLine(srcX + (width - num3), srcY + height - num - num7, srcX + num4, srcY + height - num - num7);
			res.AddArc(srcX + num, srcY + height - num - num7 - 2f * num6, 2f * num6, 2f * num6, 90f, 90f);
			res.AddLine(srcX + num, srcY, srcX, srcY);
			break;
		case 3:
			res.AddArc(srcX + width - 2f * num4, srcY + height - num7 - 2f * num4, 2f * num4, 2f * num4, 0f, 90f);
			res.AddLine(srcX + width - num4, srcY + height - num7, srcX + num3, srcY + height - num7);
			res.AddLine(srcX + num3, srcY + height - num7, srcX + num3, srcY + height);
			res.AddLine(srcX + num3, srcY + height, srcX, srcY + height - num2);
			res.AddLine(srcX, srcY + height - num2, srcX + num3, srcY + height - 2f * num2);
			res.AddLine(srcX + num3, srcY + height - num - num7, srcX + width - num4, srcY + height - num - num7);
			res.AddArc(srcX + width - num - 2f * num6, srcY + height - num - num7 - 2f * num6, 2f * num6, 2f * num6, 90f, -90f);
			res.AddLine(srcX + width - num, srcY, srcX + width, srcY);
			break;
		case 4:
			res.AddArc(srcX + width - 2f * num4, srcY + num7, 2f * num4, 2f * num4, 0f, -90f);
			res.AddLine(srcX + width - num4, srcY + num7, srcX + num3, srcY + num7);
			res.AddLine(srcX + num3, srcY + num7, srcX + num3, srcY);
			res.AddLine(srcX + num3, srcY, srcX, srcY + num2);
			res.AddLine(srcX, srcY + num2, srcX + num3, srcY + 2f * num2);
			res.AddLine(srcX + num3, srcY + num + num7, srcX + width - num4, srcY + num + num7);
			res.AddArc(srcX + width - num - 2f * num6, srcY + num + num7, 2f * num6, 2f * num6, 270f, 90f);
			res.AddLine(srcX + width - num, srcY + height, srcX + width, srcY + height);
			break;
		}
		// CloseFigure adds the final edge from the bottom-left corner up to the outer arc's start,
		// forming the outer side of the leg.
		res.CloseFigure();
		return res;
	}
}
