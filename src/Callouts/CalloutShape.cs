/*
 * Builds the outline of a block arrow joined to a rectangular box as one 11-point polygon. The
 * size comes from ihl's bounds and the ihn/iho origin, not from the rectangle passed in.
 * Adjustment options on the shape, each scaled against 21600, set the box depth, head inset, head
 * position and shaft inset, and fixed defaults fill in otherwise. OptionId and OptionValue read
 * those options by position for BuildPath and HasAscendingOptions.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using bjf;
using Graphics2;
using Diagram;
using ayg;

namespace Callouts
{
	internal class CalloutShape : ShapeBase
	{
		internal CalloutShape(RenderContext context, float x, float y, Shape shape)
			: base(context, x, y, shape)
		{
		}

		internal override GraphicsPath BuildPath(RectangleF bounds)
		{
			float left = ihn;
			float top = iho;
			float width = ihl.GetBounds().Width;
			float height = ihl.GetBounds().Height;
			float boxLength = 0f;
			float headInset = 0f;
			float headPosition = 0f;
			float shaftInset = 0f;
			int count = ihl.selection.iil.Count;
			// With exactly four options the values are taken by position and their ids are not
			// checked.
			if (count == 4)
			{
				boxLength = height * (OptionValue(0) / 21600f);
				headInset = width * OptionValue(1) / 21600f;
				headPosition = height * OptionValue(2) / 21600f;
				shaftInset = width * OptionValue(3) / 21600f;
			}
			else if (count >= 1 && count <= 3)
			{
				// With one to three options, each option overrides the default whose id it
				// carries, but only when the ids pass HasAscendingOptions; otherwise all four
				// sizes stay at zero.
				if (HasAscendingOptions(count))
				{
					boxLength = height * 14294f / 21600f;
					headInset = width * 5233f / 21600f;
					headPosition = height * 18106f / 21600f;
					shaftInset = width * 7905f / 21600f;
					for (int i = 0; i < count; i++)
					{
						float value = OptionValue(i);
						switch (OptionId(i))
						{
						case 327:
							boxLength = height * (value / 21600f);
							break;
						case 328:
							headInset = width * value / 21600f;
							break;
						case 329:
							headPosition = height * value / 21600f;
							break;
						case 330:
							shaftInset = width * value / 21600f;
							break;
						}
					}
				}
			}
			else
			{
				boxLength = height * 14294f / 21600f;
				headInset = width * 5233f / 21600f;
				headPosition = height * 18106f / 21600f;
				shaftInset = width * 7905f / 21600f;
			}
			// headX works out to headInset, shaftX to shaftInset and headDepth to headPosition.
			// Example with defaults on 216 by 432: the box is 285.88 deep, the shaft runs from x
			// 79.05 to 136.95, and the head base sits at y 362.12 with corners at x 52.33 and
			// 163.67.
			float shaftWidth = width - 2f * shaftInset;
			float headHalfWidth = width / 2f - headInset;
			float headBase = height - headPosition;
			float boxHeight = boxLength;
			float headDepth = height - headBase;
			float headX = width / 2f - headHalfWidth;
			float shaftX = width / 2f - shaftWidth / 2f;
			PointF[] points = new PointF[11];
			GraphicsPath path = new GraphicsPath();
			// Indices 2 and 3 put the box at the bottom with the tip at top centre; 1 and 4 put
			// the box at the top with the tip at bottom centre.
			switch (ihl.index)
			{
			case 2:
			case 3:
				points[0] = new PointF(left, top + height - boxHeight);
				points[1] = new PointF(left + shaftX, top + height - boxHeight);
				points[2] = new PointF(left + shaftX, top + headBase);
				points[3] = new PointF(left + headX, top + headBase);
				points[4] = new PointF(left + width / 2f, top);
				points[5] = new PointF(left + width - headX, top + headBase);
				points[6] = new PointF(left + width - shaftX, top + headBase);
				points[7] = new PointF(left + width - shaftX, top + height - boxHeight);
				points[8] = new PointF(left + width, top + height - boxHeight);
				points[9] = new PointF(left + width, top + height);
				points[10] = new PointF(left, top + height);
				break;
			case 1:
			case 4:
				points[0] = new PointF(left, top);
				points[1] = new PointF(left, top + boxHeight);
				points[2] = new PointF(left + shaftX, top + boxHeight);
				points[3] = new PointF(left + shaftX, top + headDepth);
				points[4] = new PointF(left + headX, top + headDepth);
				points[5] = new PointF(left + width / 2f, top + height);
				points[6] = new PointF(left + width - headX, top + headDepth);
				points[7] = new PointF(left + width - shaftX, top + headDepth);
				points[8] = new PointF(left + width - shaftX, top + boxHeight);
				points[9] = new PointF(left + width, top + boxHeight);
				points[10] = new PointF(left + width, top);
				break;
			}
			path.AddPolygon(points);
			return path;
		}

		/// <summary>
		/// True only when the ids strictly increase and all lie within 327 to 330, so 327, 329
		/// passes while 329, 328, a repeated id or 331 fails.
		/// </summary>
		private bool HasAscendingOptions(int count)
		{
			int previous = 326;
			for (int i = 0; i < count; i++)
			{
				int id = OptionId(i);
				if (id <= previous || id > 330)
				{
					return false;
				}
				previous = id;
			}
			return true;
		}

		private int OptionId(int position)
		{
			return ((ShapeOption)ihl.selection.iil[position]).GetId();
		}

		private float OptionValue(int position)
		{
			return Convert.ToSingle(((ShapeOption)ihl.selection.iil[position]).GetValue());
		}
	}
}
