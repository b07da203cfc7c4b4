/*
 * Builds a four-way arrow outline as one closed 24-point polygon with no separate centre box,
 * where the four shafts of equal width meet in the middle. GetPath reads up to three adjustment
 * values from ShapeData.selection.Adjustments, each a fraction of 21600. It derives the shaft and
 * head sizes from them and places the points symmetrically about both centre lines.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ayg;
using bjf;

namespace chv {
internal class CrossShape : ShapeBase {
	internal CrossShape (Graphics2.RenderContext ctx1, float szpbdx, float szpbdy, Diagram.Shape cdm1) : base (ctx1, szpbdx, szpbdy, cdm1) {
	}
	/// <summary>
	/// num4 is the inset of the top and bottom head corners from the sides, and num5 the inset of
	/// the vertical shaft's sides; both scale with the width. num6 is the arrowhead depth, scaled
	/// by the height, and it also serves as the depth of the left and right arrows.
	/// </summary>
	internal override GraphicsPath GetPath (RectangleF rDec2) {
		float x = rDec2.X;
		float y = rDec2.Y;
		float width = rDec2.Width;
		float height = rDec2.Height;
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = width * 0.30203703f;
		float num5 = width * 0.40814814f;
		float num6 = height * 0.20166667f;
		switch (ShapeData.selection.Adjustments.Count) {
		// A single adjustment replaces only the value its id names. Any id other than 327 to 329
		// keeps all defaults.
		case 1: {
			ShapeOption first = (ShapeOption)ShapeData.selection.Adjustments[0];
			if (first.GetId() == 327) {
				num4 = width * (Convert.ToSingle(first.GetValue()) / 21600f);
				// With one adjustment, the values it does not name use 0.29833335 and 0.40097222
				// of the width. These differ from the starting defaults, which an unmatched id or
				// zero adjustments keep.
				num5 = width * 0.40097222f;
				num6 = height * 0.20166667f;
			} else if (first.GetId() == 328) {
				num4 = width * 0.29833335f;
				num5 = width * Convert.ToSingle(first.GetValue()) / 21600f;
				num6 = height * 0.20166667f;
			} else if (first.GetId() == 329) {
				num4 = width * 0.29833335f;
				num5 = width * 0.40097222f;
				num6 = height * Convert.ToSingle(first.GetValue()) / 21600f;
			}
			break;
		}
		// Pairs are matched only with the lower id first. Any other pair keeps all three
		// defaults.
		case 2: {
			ShapeOption first = (ShapeOption)ShapeData.selection.Adjustments[0];
			ShapeOption second = (ShapeOption)ShapeData.selection.Adjustments[1];
			if (first.GetId() == 327 && second.GetId() == 328) {
				num4 = width * (Convert.ToSingle(first.GetValue()) / 21600f);
				num5 = width * Convert.ToSingle(second.GetValue()) / 21600f;
				num6 = height * 0.20166667f;
			} else if (first.GetId() == 327 && second.GetId() == 329) {
				num4 = width * (Convert.ToSingle(first.GetValue()) / 21600f);
				num5 = width * 0.40097222f;
				num6 = height * Convert.ToSingle(second.GetValue()) / 21600f;
			} else if (first.GetId() == 328 && second.GetId() == 329) {
				num4 = width * 0.29833335f;
				num5 = width * Convert.ToSingle(first.GetValue()) / 21600f;
				num6 = height * Convert.ToSingle(second.GetValue()) / 21600f;
			}
			break;
		}
		case 3:
			// Three adjustments are read by position, and their ids are not checked.
			num4 = width * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
			num5 = width * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
			num6 = height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
			break;
		default:
			// Reached for zero adjustments or more than three.
			num4 = width * 0.30203703f;
			num5 = width * 0.40814814f;
			num6 = height * 0.20166667f;
			break;
		}
		// From here on, num3 is the shaft width, num2 the head half-width, num10 how far each head
		// reaches past the shaft, and num11 equals num5. Example with 216 by 216 and the defaults:
		// num4 65.24, num5 88.16 and num6 43.56 give a shaft width of 39.68, a head half-width of
		// 42.76 and an overhang of 22.92.
		num3 = width - num5 * 2f;
		num2 = (width - num4 * 2f) / 2f;
		num = num6;
		float num7 = width / 2f - num2;
		float num8 = num;
		float num9 = num3 / 2f;
		float num10 = num2 - num3 / 2f;
		float num11 = width / 2f - num9;
		// The points start at the top arrow's left head corner and run through the top, right,
		// bottom and left tips in turn. The side arrows take their widths across from the
		// width-based num9 and num10, and their depth from num8.
		PointF[] points = new PointF[]
		{
			new PointF (x + num7, y + num8),
			new PointF (x + width / 2f, y),
			new PointF (x + width - num7, y + num8),
			new PointF (x + width - num11, y + num8),
			new PointF (x + width - num11, y + height / 2f - num9),
			new PointF (x + width - num8, y + height / 2f - num9),
			new PointF (x + width - num8, y + height / 2f - num9 - num10),
			new PointF (x + width, y + height / 2f),
			new PointF (x + width - num8, y + height / 2f + num9 + num10),
			new PointF (x + width - num8, y + height / 2f + num9),
			new PointF (x + width - num11, y + height / 2f + num9),
			new PointF (x + width - num11, y + height - num8),
			new PointF (x + width - num7, y + height - num8),
			new PointF (x + width / 2f, y + height),
			new PointF (x + num7, y + height - num8),
			new PointF (x + num7 + num10, y + height - num8),
			new PointF (x + num7 + num10, y + height / 2f + num9),
			new PointF (x + num8, y + height / 2f + num9),
			new PointF (x + num8, y + height / 2f + num9 + num10),
			new PointF (x, y + height / 2f),
			new PointF (x + num8, y + height / 2f - num9 - num10),
			new PointF (x + num8, y + height / 2f - num9),
			new PointF (x + num7 + num10, y + height / 2f - num9),
			new PointF (x + num7 + num10, y + num8)
		};
		GraphicsPath graphicsPath = new GraphicsPath();
		// AddPolygon closes the outline back to the first point.
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
}
