/*
 * Outlines a nine-point arrow in a single polygon. A leg of thickness num runs along one edge,
 * turns into a shaft, and ends in a triangular head of half-width num2 and length num3 at the
 * opposite edge. Format.ZOrder chooses one of four mirrored orientations.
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

namespace Shapes.Notched2;

internal class NotchedPolygonShape : ShapeRenderer
{
	internal NotchedPolygonShape(RenderContext graphics, float srcX, float srcY, DiagramShape inshape) : base(graphics, srcX, srcY, inshape)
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
		float num4 = Math.Min(width, height);
		// kcd values are 1/100000 of the shorter side, and three are read; entries a shorter list
		// lacks take the defaults below. num is the leg and shaft thickness, num2 is half the head
		// width, and num3 is the head length.
		if (Format.extra != null && Format.extra.kcd.Count > 0)
		{
			num = num4 * (Convert.ToSingle(Format.extra.kcd[0]) / 100000f);
			num2 = num4 * (Format.extra.kcd.Count > 1 ? Convert.ToSingle(Format.extra.kcd[1]) : 25000f) / 100000f;
			num3 = num4 * (Format.extra.kcd.Count > 2 ? Convert.ToSingle(Format.extra.kcd[2]) : 25000f) / 100000f;
		}
		else
		{
			num = num4 * 0.25f;
			num2 = num4 * 0.25f;
			num3 = num4 * 0.25f;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		// num5 places the shaft so its centre lies under the tip. For a 200x100 rectangle with the
		// defaults, num=num2=num3=25 and num5=12.5. The shaft then spans x 162.5 to 187.5, centred
		// on the tip at x 175.
		float num5 = num2 - num / 2f;
		PointF[] array = new PointF[9];
		// Case 1 has the head pointing up at the top right and the leg along the bottom. Case 2
		// mirrors it vertically, case 4 horizontally, and case 3 both ways. Any other value leaves
		// all nine points at (0,0).
		switch (Format.ZOrder)
		{
		case 1:
			// The points run from the head's left base corner to the tip and the right base
			// corner, then down the shaft's outer edge, along the leg, and back up the shaft's
			// inner edge.
			array[0] = new PointF(srcX + (width - 2f * num2), srcY + num3);
			array[1] = new PointF(srcX + (width - num2), srcY);
			array[2] = new PointF(srcX + width, srcY + num3);
			array[3] = new PointF(srcX + (width - num5), srcY + num3);
			array[4] = new PointF(srcX + (width - num5), srcY + height);
			array[5] = new PointF(srcX, srcY + height);
			array[6] = new PointF(srcX, srcY + (height - num));
			array[7] = new PointF(srcX + (width - num - num5), srcY + (height - num));
			array[8] = new PointF(srcX + (width - num - num5), srcY + num3);
			break;
		case 2:
			array[0] = new PointF(srcX + (width - 2f * num2), srcY + height - num3);
			array[1] = new PointF(srcX + (width - num2), srcY + height);
			array[2] = new PointF(srcX + width, srcY + height - num3);
			array[3] = new PointF(srcX + (width - num5), srcY + height - num3);
			array[4] = new PointF(srcX + (width - num5), srcY);
			array[5] = new PointF(srcX, srcY);
			array[6] = new PointF(srcX, srcY + num);
			array[7] = new PointF(srcX + (width - num - num5), srcY + num);
			array[8] = new PointF(srcX + (width - num - num5), srcY + height - num3);
			break;
		case 3:
			array[0] = new PointF(srcX + 2f * num2, srcY + height - num3);
			array[1] = new PointF(srcX + num2, srcY + height);
			array[2] = new PointF(srcX, srcY + height - num3);
			array[3] = new PointF(srcX + num5, srcY + height - num3);
			array[4] = new PointF(srcX + num5, srcY);
			array[5] = new PointF(srcX + width, srcY);
			array[6] = new PointF(srcX + width, srcY + num);
			array[7] = new PointF(srcX + num + num5, srcY + num);
			array[8] = new PointF(srcX + num + num5, srcY + height - num3);
			break;
		case 4:
			array[0] = new PointF(srcX + 2f * num2, srcY + num3);
			array[1] = new PointF(srcX + num2, srcY);
			array[2] = new PointF(srcX, srcY + num3);
			array[3] = new PointF(srcX + num5, srcY + num3);
			array[4] = new PointF(srcX + num5, srcY + height);
			array[5] = new PointF(srcX + width, srcY + height);
			array[6] = new PointF(srcX + width, srcY + height - num);
			array[7] = new PointF(srcX + num + num5, srcY + height - num);
			array[8] = new PointF(srcX + num + num5, srcY + num3);
			break;
		}
		// AddPolygon closes the figure from the last point back to the first, which completes the
		// inner edge of the shaft up to the head's base.
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
