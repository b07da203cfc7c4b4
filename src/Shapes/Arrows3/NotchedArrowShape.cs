/*
 * Builds the outline of an arrow whose tail is a full-height block, as an 11-point polygon whose
 * size comes from ihl.GetBounds() and whose position is offset by ihn and iho. CreateGeometry
 * first fixes four edge positions, either from defaults or from the options in ihl.selection.iil,
 * whose values are read as parts of 21600 of the width or height. It then turns those edges into
 * shaft and head offsets and lays out the points according to ihl.index: the tip is on the left
 * for index 1 or 2 and on the right for 3 or 4.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ayg;
using bjf;
using Diagram;
using Graphics2;

namespace Shapes.Arrows3
{
	internal class NotchedArrowShape : ShapeBase
	{
		internal NotchedArrowShape(RenderContext context, float x, float y, Shape shape)
			: base(context, x, y, shape)
		{
		}

		/// <summary>
		/// A new path is built on each call. The bounds argument is not read; width and height come
		/// from ihl.GetBounds(). Any ihl.index other than 1 to 4 returns an empty path.
		/// </summary>
		internal override GraphicsPath CreateGeometry(RectangleF bounds)
		{
			float left = ihn;
			float top = iho;
			RectangleF shapeBounds = ihl.GetBounds();
			float width = shapeBounds.Width;
			shapeBounds = ihl.GetBounds();
			float height = shapeBounds.Height;
			float shaftHeight = 0f;
			float headOffset = 0f;
			float headLength = 0f;
			float boxExtent = 0f;
			float boxWidth = 0f;
			float headStart = 0f;
			float headTop = 0f;
			float shaftTop = 0f;
			// Defaults are fixed fractions of 21600. For a 216 by 216 area they give boxEdge
			// 142.94, headInset 52.33, headEdge 181.06 and shaftInset 79.05.
			float boxEdge = width * 14294f / 21600f;
			float headInset = height * 5233f / 21600f;
			float headEdge = width * 18106f / 21600f;
			float shaftInset = height * 7905f / 21600f;
			// Each option present is matched by id to its slot, in ascending id order, and the
			// slots left over take the defaults. A combination not listed here keeps all four
			// defaults. A count of 0 or above 4 uses the defaults only.
			switch (ihl.selection.iil.Count)
			{
			case 3:
				if (((ShapeOption)ihl.selection.iil[0]).GetId() == 327 && ((ShapeOption)ihl.selection.iil[1]).GetId() == 328 && ((ShapeOption)ihl.selection.iil[2]).GetId() == 329)
				{
					// Horizontal options are measured back from the right edge, so the scaled
					// value is subtracted from width. For width 216 and value 7306, boxEdge is 216
					// - 73.06 = 142.94, the same as the default. Vertical options (headInset,
					// shaftInset) are used directly as distances from the top.
					boxEdge = width - width * (Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f);
					headInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[1]).GetValue()) / 21600f;
					headEdge = width - width * Convert.ToSingle(((ShapeOption)ihl.selection.iil[2]).GetValue()) / 21600f;
					shaftInset = height * 7905f / 21600f;
				}
				else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 327 && ((ShapeOption)ihl.selection.iil[1]).GetId() == 328 && ((ShapeOption)ihl.selection.iil[2]).GetId() == 330)
				{
					boxEdge = width - width * (Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f);
					headInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[1]).GetValue()) / 21600f;
					headEdge = width * 18106f / 21600f;
					shaftInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[2]).GetValue()) / 21600f;
				}
				else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 327 && ((ShapeOption)ihl.selection.iil[1]).GetId() == 329 && ((ShapeOption)ihl.selection.iil[2]).GetId() == 330)
				{
					boxEdge = width - width * (Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f);
					headInset = height * 5233f / 21600f;
					headEdge = width - width * Convert.ToSingle(((ShapeOption)ihl.selection.iil[1]).GetValue()) / 21600f;
					shaftInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[2]).GetValue()) / 21600f;
				}
				else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 328 && ((ShapeOption)ihl.selection.iil[1]).GetId() == 329 && ((ShapeOption)ihl.selection.iil[2]).GetId() == 330)
				{
					boxEdge = width * 14294f / 21600f;
					headInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f;
					headEdge = width - width * Convert.ToSingle(((ShapeOption)ihl.selection.iil[1]).GetValue()) / 21600f;
					shaftInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[2]).GetValue()) / 21600f;
				}
				break;
			// A single option replaces only the edge its id selects. An id outside 327 to 330
			// matches no branch, so the defaults set above stay in place.
			case 1:
				if (((ShapeOption)ihl.selection.iil[0]).GetId() == 327)
				{
					boxEdge = width - width * (Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f);
					headInset = height * 5233f / 21600f;
					headEdge = width * 18106f / 21600f;
					shaftInset = height * 7905f / 21600f;
				}
				else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 328)
				{
					boxEdge = width * 14294f / 21600f;
					headInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f;
					headEdge = width * 18106f / 21600f;
					shaftInset = height * 7905f / 21600f;
				}
				else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 329)
				{
					boxEdge = width * 14294f / 21600f;
					headInset = height * 5233f / 21600f;
					headEdge = width - width * Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f;
					shaftInset = height * 7905f / 21600f;
				}
				else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 330)
				{
					boxEdge = width * 14294f / 21600f;
					headInset = height * 5233f / 21600f;
					headEdge = width * 18106f / 21600f;
					shaftInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f;
				}
				break;
			case 2:
				if (((ShapeOption)ihl.selection.iil[0]).GetId() == 327 && ((ShapeOption)ihl.selection.iil[1]).GetId() == 328)
				{
					boxEdge = width - width * (Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f);
					headInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[1]).GetValue()) / 21600f;
					headEdge = width * 18106f / 21600f;
					shaftInset = height * 7905f / 21600f;
				}
				else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 327 && ((ShapeOption)ihl.selection.iil[1]).GetId() == 329)
				{
					boxEdge = width - width * (Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f);
					headInset = height * 5233f / 21600f;
					headEdge = width - width * Convert.ToSingle(((ShapeOption)ihl.selection.iil[1]).GetValue()) / 21600f;
					shaftInset = height * 7905f / 21600f;
				}
				else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 327 && ((ShapeOption)ihl.selection.iil[1]).GetId() == 330)
				{
					boxEdge = width - width * (Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f);
					headInset = height * 5233f / 21600f;
					headEdge = width * 18106f / 21600f;
					shaftInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[1]).GetValue()) / 21600f;
				}
				else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 328 && ((ShapeOption)ihl.selection.iil[1]).GetId() == 329)
				{
					boxEdge = width * 14294f / 21600f;
					headInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f;
					headEdge = width - width * Convert.ToSingle(((ShapeOption)ihl.selection.iil[1]).GetValue()) / 21600f;
					shaftInset = height * 7905f / 21600f;
				}
				else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 328 && ((ShapeOption)ihl.selection.iil[1]).GetId() == 330)
				{
					boxEdge = width * 14294f / 21600f;
					headInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f;
					headEdge = width * 18106f / 21600f;
					shaftInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[1]).GetValue()) / 21600f;
				}
				else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 329 && ((ShapeOption)ihl.selection.iil[1]).GetId() == 330)
				{
					boxEdge = width * 14294f / 21600f;
					headInset = height * 5233f / 21600f;
					headEdge = width - width * Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f;
					shaftInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[1]).GetValue()) / 21600f;
				}
				break;
			// This branch is reached for counts of 0 or above 4. Its place before case 4 does not
			// change which case matches.
			default:
				boxEdge = width * 14294f / 21600f;
				headInset = height * 5233f / 21600f;
				headEdge = width * 18106f / 21600f;
				shaftInset = height * 7905f / 21600f;
				break;
			// With four options, ids are not checked. The first item always drives boxEdge, the
			// second headInset, the third headEdge and the fourth shaftInset.
			case 4:
				boxEdge = width - width * (Convert.ToSingle(((ShapeOption)ihl.selection.iil[0]).GetValue()) / 21600f);
				headInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[1]).GetValue()) / 21600f;
				headEdge = width - width * Convert.ToSingle(((ShapeOption)ihl.selection.iil[2]).GetValue()) / 21600f;
				shaftInset = height * Convert.ToSingle(((ShapeOption)ihl.selection.iil[3]).GetValue()) / 21600f;
				break;
			}
			// These steps come back to where they began: up to float rounding, shaftTop equals
			// shaftInset, headTop equals headInset and headStart equals headEdge. With height 216
			// and the default shaftInset of 79.05, shaftHeight is 57.9 and shaftTop is 108 - 28.95
			// = 79.05.
			shaftHeight = height - 2f * shaftInset;
			headOffset = height / 2f - headInset;
			headLength = width - headEdge;
			boxExtent = boxEdge;
			// boxWidth is the block's horizontal span, taken straight from boxEdge.
			boxWidth = boxExtent;
			headStart = width - headLength;
			headTop = height / 2f - headOffset;
			shaftTop = height / 2f - shaftHeight / 2f;
			GraphicsPath path = new GraphicsPath();
			// The eleven points are four block corners, two block-to-shaft joins, two
			// shaft-to-head joins, two head barbs and the tip.
			PointF[] points = new PointF[11];
			switch (ihl.index)
			{
			// Left-pointing: the block spans from width - boxWidth to the right edge, and the head
			// base sits at headLength (width - headEdge) from the left. The points start at the
			// block's upper-left corner and go round through the tip at the left middle.
			case 1:
			case 2:
				points[0] = new PointF(left + width - boxWidth, top);
				points[1] = new PointF(left + width, top);
				points[2] = new PointF(left + width, top + height);
				points[3] = new PointF(left + width - boxWidth, top + height);
				points[4] = new PointF(left + width - boxWidth, top + height - shaftTop);
				points[5] = new PointF(left + headLength, top + height - shaftTop);
				points[6] = new PointF(left + headLength, top + height - headTop);
				points[7] = new PointF(left, top + height / 2f);
				points[8] = new PointF(left + headLength, top + headTop);
				points[9] = new PointF(left + headLength, top + shaftTop);
				points[10] = new PointF(left + width - boxWidth, top + shaftTop);
				path.AddPolygon(points);
				break;
			// Right-pointing: the block runs from the left edge to boxWidth, and the head base is
			// at headStart. The tip sits at the right edge, halfway down.
			case 3:
			case 4:
				points[0] = new PointF(left, top);
				points[1] = new PointF(left + boxWidth, top);
				points[2] = new PointF(left + boxWidth, top + shaftTop);
				points[3] = new PointF(left + headStart, top + shaftTop);
				points[4] = new PointF(left + headStart, top + headTop);
				points[5] = new PointF(left + width, top + height / 2f);
				points[6] = new PointF(left + headStart, top + height - headTop);
				points[7] = new PointF(left + headStart, top + height - shaftTop);
				points[8] = new PointF(left + boxWidth, top + height - shaftTop);
				points[9] = new PointF(left + boxWidth, top + height);
				points[10] = new PointF(left, top + height);
				path.AddPolygon(points);
				break;
			}
			return path;
		}
	}
}
