/*
 * Builds a four-way arrow outline as one closed 32-point polygon. It has a centre rectangle and an
 * arrow from each side of it to the middle of the matching edge of the bounds. GetPath first picks
 * four adjustment values from ShapeData.selection.Adjustments, each a fraction of 21600. It
 * matches them by id or by position depending on how many there are, and falls back to fixed
 * defaults. Each value yields one offset scaled by the width and one scaled by the height. The
 * points then place these offsets so that the outline is symmetric about both centre lines.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ayg;
using bjf;

internal class RibbonShape : ShapeBase {
	internal RibbonShape (Graphics2.RenderContext ctx1, float szpbdx, float szpbdy, Diagram.Shape cdm1) : base (ctx1, szpbdx, szpbdy, cdm1) {
	}
	/// <summary>
	/// Returns a new path on each call. The eight floats come in width/height pairs, one pair per
	/// adjustment. num/num2 are the half-width and half-height of the centre rectangle (id 327).
	/// num3/num4 place the arrowheads' outer corners from the near edge (328). num5/num6 are the
	/// arrowheads' depth from the tip's edge (329). num7/num8 place the shaft sides (330).
	/// </summary>
	internal override GraphicsPath GetPath (RectangleF rDec1) {
		GraphicsPath graphicsPath = new GraphicsPath();
		// These are the defaults as fractions of 21600. The 0.24851851 on the next line equals
		// 5368/21600, so the rectangle default is the same on both axes. Example: bounds of 216 by
		// 108 give num 53.68 and num2 26.84.
		float num = rDec1.Width * 5368f / 21600f;
		float num2 = rDec1.Height * 0.24851851f;
		float num3 = rDec1.Width * 8048f / 21600f;
		float num4 = rDec1.Height * 8048f / 21600f;
		float num5 = rDec1.Width * 2716f / 21600f;
		float num6 = rDec1.Height * 2716f / 21600f;
		float num7 = rDec1.Width * 9468f / 21600f;
		float num8 = rDec1.Height * 9468f / 21600f;
		PointF[] array = new PointF[32];
		// The branch depends only on how many adjustments there are; a count of 0 or more than 4
		// falls to default. Each element is cast to ShapeOption, so an element of another type
		// throws InvalidCastException.
		switch (ShapeData.selection.Adjustments.Count) {
		// A single adjustment replaces only the pair its id names, and the other pairs keep their
		// defaults. Any id other than 327 to 330 keeps all defaults.
		case 1: {
			ShapeOption first = (ShapeOption)ShapeData.selection.Adjustments[0];
			num2 = rDec1.Height * 0.24851851f;
			num = rDec1.Width * 5368f / 21600f;
			num4 = rDec1.Height * 8048f / 21600f;
			num3 = rDec1.Width * 8048f / 21600f;
			num6 = rDec1.Height * 2716f / 21600f;
			num5 = rDec1.Width * 2716f / 21600f;
			num8 = rDec1.Height * 9468f / 21600f;
			num7 = rDec1.Width * 9468f / 21600f;
			if (first.GetId() == 327) {
				// Example: id 327 with value 4320 on bounds of 216 by 108 gives num 43.2 and num2
				// 21.6. The rectangle's top-left corner then sits at (64.8, 32.4) from the bounds
				// origin.
				num2 = rDec1.Height * (Convert.ToSingle(first.GetValue()) / 21600f);
				num = rDec1.Width * (Convert.ToSingle(first.GetValue()) / 21600f);
			} else if (first.GetId() == 328) {
				num4 = rDec1.Height * Convert.ToSingle(first.GetValue()) / 21600f;
				num3 = rDec1.Width * Convert.ToSingle(first.GetValue()) / 21600f;
			} else if (first.GetId() == 329) {
				num6 = rDec1.Height * Convert.ToSingle(first.GetValue()) / 21600f;
				num5 = rDec1.Width * Convert.ToSingle(first.GetValue()) / 21600f;
			} else if (first.GetId() == 330) {
				num8 = rDec1.Height * Convert.ToSingle(first.GetValue()) / 21600f;
				num7 = rDec1.Width * Convert.ToSingle(first.GetValue()) / 21600f;
			}
			break;
		}
		// Pairs are matched only with the lower id first. Any other pair, including reversed ids,
		// keeps all eight defaults.
		case 2: {
			// The six branches cover every two-id subset of 327 to 330. Each branch sets the two
			// pairs it was given and writes the defaults again for the other two.
			ShapeOption first = (ShapeOption)ShapeData.selection.Adjustments[0];
			ShapeOption second = (ShapeOption)ShapeData.selection.Adjustments[1];
			if (first.GetId() == 327 && second.GetId() == 328) {
				num2 = rDec1.Height * (Convert.ToSingle(first.GetValue()) / 21600f);
				num = rDec1.Width * (Convert.ToSingle(first.GetValue()) / 21600f);
				num4 = rDec1.Height * Convert.ToSingle(second.GetValue()) / 21600f;
				num3 = rDec1.Width * Convert.ToSingle(second.GetValue()) / 21600f;
				num6 = rDec1.Height * 2716f / 21600f;
				num5 = rDec1.Width * 2716f / 21600f;
				num8 = rDec1.Height * 9468f / 21600f;
				num7 = rDec1.Width * 9468f / 21600f;
			} else if (first.GetId() == 327 && second.GetId() == 329) {
				num2 = rDec1.Height * (Convert.ToSingle(first.GetValue()) / 21600f);
				num = rDec1.Width * (Convert.ToSingle(first.GetValue()) / 21600f);
				num4 = rDec1.Height * 8048f / 21600f;
				num3 = rDec1.Width * 8048f / 21600f;
				num6 = rDec1.Height * Convert.ToSingle(second.GetValue()) / 21600f;
				num5 = rDec1.Width * Convert.ToSingle(second.GetValue()) / 21600f;
				num8 = rDec1.Height * 9468f / 21600f;
				num7 = rDec1.Width * 9468f / 21600f;
			} else if (first.GetId() == 327 && second.GetId() == 330) {
				num2 = rDec1.Height * (Convert.ToSingle(first.GetValue()) / 21600f);
				num = rDec1.Width * (Convert.ToSingle(first.GetValue()) / 21600f);
				num4 = rDec1.Height * 8048f / 21600f;
				num3 = rDec1.Width * 8048f / 21600f;
				num6 = rDec1.Height * 2716f / 21600f;
				num5 = rDec1.Width * 2716f / 21600f;
				num8 = rDec1.Height * Convert.ToSingle(second.GetValue()) / 21600f;
				num7 = rDec1.Width * Convert.ToSingle(second.GetValue()) / 21600f;
			} else if (first.GetId() == 328 && second.GetId() == 329) {
				num2 = rDec1.Height * 0.24851851f;
				num = rDec1.Width * 5368f / 21600f;
				num4 = rDec1.Height * Convert.ToSingle(first.GetValue()) / 21600f;
				num3 = rDec1.Width * Convert.ToSingle(first.GetValue()) / 21600f;
				num6 = rDec1.Height * Convert.ToSingle(second.GetValue()) / 21600f;
				num5 = rDec1.Width * Convert.ToSingle(second.GetValue()) / 21600f;
				num8 = rDec1.Height * 9468f / 21600f;
				num7 = rDec1.Width * 9468f / 21600f;
			} else if (first.GetId() == 328 && second.GetId() == 330) {
				num2 = rDec1.Height * 0.24851851f;
				num = rDec1.Width * 5368f / 21600f;
				num4 = rDec1.Height * Convert.ToSingle(first.GetValue()) / 21600f;
				num3 = rDec1.Width * Convert.ToSingle(first.GetValue()) / 21600f;
				num6 = rDec1.Height * 2716f / 21600f;
				num5 = rDec1.Width * 2716f / 21600f;
				num8 = rDec1.Height * Convert.ToSingle(second.GetValue()) / 21600f;
				num7 = rDec1.Width * Convert.ToSingle(second.GetValue()) / 21600f;
			} else if (first.GetId() == 329 && second.GetId() == 330) {
				num2 = rDec1.Height * 0.24851851f;
				num = rDec1.Width * 5368f / 21600f;
				num4 = rDec1.Height * 8048f / 21600f;
				num3 = rDec1.Width * 8048f / 21600f;
				num6 = rDec1.Height * Convert.ToSingle(first.GetValue()) / 21600f;
				num5 = rDec1.Width * Convert.ToSingle(first.GetValue()) / 21600f;
				num8 = rDec1.Height * Convert.ToSingle(second.GetValue()) / 21600f;
				num7 = rDec1.Width * Convert.ToSingle(second.GetValue()) / 21600f;
			}
			break;
		}
		// Only these four ascending triples are matched, and the id that is not stored keeps its
		// default. Any other order keeps every default.
		case 3: {
			// The four branches are the four three-id subsets of 327 to 330, so at most one of
			// them can match.
			ShapeOption first = (ShapeOption)ShapeData.selection.Adjustments[0];
			ShapeOption second = (ShapeOption)ShapeData.selection.Adjustments[1];
			ShapeOption third = (ShapeOption)ShapeData.selection.Adjustments[2];
			if (first.GetId() == 327 && second.GetId() == 328 && third.GetId() == 329) {
				num2 = rDec1.Height * (Convert.ToSingle(first.GetValue()) / 21600f);
				num = rDec1.Width * (Convert.ToSingle(first.GetValue()) / 21600f);
				num4 = rDec1.Height * Convert.ToSingle(second.GetValue()) / 21600f;
				num3 = rDec1.Width * Convert.ToSingle(second.GetValue()) / 21600f;
				num6 = rDec1.Height * Convert.ToSingle(third.GetValue()) / 21600f;
				num5 = rDec1.Width * Convert.ToSingle(third.GetValue()) / 21600f;
				num8 = rDec1.Height * 9468f / 21600f;
				num7 = rDec1.Width * 9468f / 21600f;
			} else if (first.GetId() == 327 && second.GetId() == 329 && third.GetId() == 330) {
				num2 = rDec1.Height * (Convert.ToSingle(first.GetValue()) / 21600f);
				num = rDec1.Width * (Convert.ToSingle(first.GetValue()) / 21600f);
				num4 = rDec1.Height * 8048f / 21600f;
				num3 = rDec1.Width * 8048f / 21600f;
				num6 = rDec1.Height * Convert.ToSingle(second.GetValue()) / 21600f;
				num5 = rDec1.Width * Convert.ToSingle(second.GetValue()) / 21600f;
				num8 = rDec1.Height * Convert.ToSingle(third.GetValue()) / 21600f;
				num7 = rDec1.Width * Convert.ToSingle(third.GetValue()) / 21600f;
			} else if (first.GetId() == 328 && second.GetId() == 329 && third.GetId() == 330) {
				num2 = rDec1.Height * 0.24851851f;
				num = rDec1.Width * 5368f / 21600f;
				num4 = rDec1.Height * Convert.ToSingle(first.GetValue()) / 21600f;
				num3 = rDec1.Width * Convert.ToSingle(first.GetValue()) / 21600f;
				num6 = rDec1.Height * Convert.ToSingle(second.GetValue()) / 21600f;
				num5 = rDec1.Width * Convert.ToSingle(second.GetValue()) / 21600f;
				num8 = rDec1.Height * Convert.ToSingle(third.GetValue()) / 21600f;
				num7 = rDec1.Width * Convert.ToSingle(third.GetValue()) / 21600f;
			} else if (first.GetId() == 327 && second.GetId() == 328 && third.GetId() == 330) {
				num2 = rDec1.Height * (Convert.ToSingle(first.GetValue()) / 21600f);
				num = rDec1.Width * (Convert.ToSingle(first.GetValue()) / 21600f);
				num4 = rDec1.Height * Convert.ToSingle(second.GetValue()) / 21600f;
				num3 = rDec1.Width * Convert.ToSingle(second.GetValue()) / 21600f;
				num6 = rDec1.Height * 2716f / 21600f;
				num5 = rDec1.Width * 2716f / 21600f;
				num8 = rDec1.Height * Convert.ToSingle(third.GetValue()) / 21600f;
				num7 = rDec1.Width * Convert.ToSingle(third.GetValue()) / 21600f;
			}
			break;
		}
		case 4:
			// Four adjustments are read by position and their ids are not checked. Index 0 sets
			// the rectangle, 1 the head corners, 2 the head depth and 3 the shaft sides, whatever
			// ids the entries carry.
			num2 = rDec1.Height * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
			num = rDec1.Width * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
			num4 = rDec1.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
			num3 = rDec1.Width * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
			num6 = rDec1.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
			num5 = rDec1.Width * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
			num8 = rDec1.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[3]).GetValue()) / 21600f;
			num7 = rDec1.Width * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[3]).GetValue()) / 21600f;
			break;
		default:
			// Reached with no adjustments or with more than four. All eight values get the same
			// defaults as at the start.
			num2 = rDec1.Height * 0.24851851f;
			num = rDec1.Width * 5368f / 21600f;
			num4 = rDec1.Height * 8048f / 21600f;
			num3 = rDec1.Width * 8048f / 21600f;
			num6 = rDec1.Height * 2716f / 21600f;
			num5 = rDec1.Width * 2716f / 21600f;
			num8 = rDec1.Height * 9468f / 21600f;
			num7 = rDec1.Width * 9468f / 21600f;
			break;
		}
		// Left arrow: the tip is at the middle of the left edge, and the head corner is at (num5,
		// num4) from the top-left. The outline then turns to the shaft side at height num8 and
		// runs in to the centre rectangle. With the defaults on 216 by 108, point 1 is at (27.16,
		// 40.24) and point 3 is at (54.32, 47.34).
		array[0] = new PointF (rDec1.X, rDec1.Y + rDec1.Height / 2f);
		array[1] = new PointF (rDec1.X + num5, rDec1.Y + num4);
		array[2] = new PointF (rDec1.X + num5, rDec1.Y + num8);
		array[3] = new PointF (rDec1.X + (rDec1.Width - num * 2f) / 2f, rDec1.Y + num8);
		array[4] = new PointF (rDec1.X + (rDec1.Width - num * 2f) / 2f, rDec1.Y + (rDec1.Height - num2 * 2f) / 2f);
		// Points 5 to 7 follow the left side of the top arrow's shaft at x = num7 up to the head
		// base at y = num6, then out to the head corner at x = num3. The width and height halves
		// of each pair swap roles compared with the left arrow.
		array[5] = new PointF (rDec1.X + num7, rDec1.Y + (rDec1.Height - num2 * 2f) / 2f);
		array[6] = new PointF (rDec1.X + num7, rDec1.Y + num6);
		array[7] = new PointF (rDec1.X + num3, rDec1.Y + num6);
		array[8] = new PointF (rDec1.X + rDec1.Width / 2f, rDec1.Y);
		// Points 9 to 15 mirror points 7 to 1 about the vertical centre line by measuring each x
		// offset back from the right edge.
		array[9] = new PointF (rDec1.X + rDec1.Width - num3, rDec1.Y + num6);
		array[10] = new PointF (rDec1.X + rDec1.Width - num7, rDec1.Y + num6);
		array[11] = new PointF (rDec1.X + rDec1.Width - num7, rDec1.Y + (rDec1.Height - num2 * 2f) / 2f);
		array[12] = new PointF (rDec1.X + (rDec1.Width - (rDec1.Width - num * 2f) / 2f), rDec1.Y + (rDec1.Height - num2 * 2f) / 2f);
		array[13] = new PointF (rDec1.X + (rDec1.Width - (rDec1.Width - num * 2f) / 2f), rDec1.Y + num8);
		array[14] = new PointF (rDec1.X + rDec1.Width - num5, rDec1.Y + num8);
		array[15] = new PointF (rDec1.X + rDec1.Width - num5, rDec1.Y + num4);
		array[16] = new PointF (rDec1.X + rDec1.Width, rDec1.Y + rDec1.Height / 2f);
		// Points 17 to 31 mirror points 15 to 1 about the horizontal centre line by measuring each
		// y offset up from the bottom edge.
		array[17] = new PointF (rDec1.X + rDec1.Width - num5, rDec1.Y + rDec1.Height - num4);
		array[18] = new PointF (rDec1.X + rDec1.Width - num5, rDec1.Y + rDec1.Height - num8);
		array[19] = new PointF (rDec1.X + rDec1.Width - (rDec1.Width - num * 2f) / 2f, rDec1.Y + rDec1.Height - num8);
		array[20] = new PointF (rDec1.X + (rDec1.Width - (rDec1.Width - num * 2f) / 2f), rDec1.Y + rDec1.Height - (rDec1.Height - num2 * 2f) / 2f);
		array[21] = new PointF (rDec1.X + (rDec1.Width - num7), rDec1.Y + rDec1.Height - (rDec1.Height - num2 * 2f) / 2f);
		array[22] = new PointF (rDec1.X + rDec1.Width - num7, rDec1.Y + rDec1.Height - num6);
		array[23] = new PointF (rDec1.X + rDec1.Width - num3, rDec1.Y + rDec1.Height - num6);
		array[24] = new PointF (rDec1.X + rDec1.Width / 2f, rDec1.Y + rDec1.Height);
		array[25] = new PointF (rDec1.X + num3, rDec1.Y + rDec1.Height - num6);
		array[26] = new PointF (rDec1.X + num7, rDec1.Y + rDec1.Height - num6);
		array[27] = new PointF (rDec1.X + num7, rDec1.Y + rDec1.Height - (rDec1.Height - num2 * 2f) / 2f);
		array[28] = new PointF (rDec1.X + (rDec1.Width - num * 2f) / 2f, rDec1.Y + rDec1.Height - (rDec1.Height - num2 * 2f) / 2f);
		array[29] = new PointF (rDec1.X + (rDec1.Width - num * 2f) / 2f, rDec1.Y + rDec1.Height - num8);
		array[30] = new PointF (rDec1.X + num5, rDec1.Y + rDec1.Height - num8);
		array[31] = new PointF (rDec1.X + num5, rDec1.Y + rDec1.Height - num4);
		// AddPolygon closes the outline from point 31 back to the left tip at point 0.
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
