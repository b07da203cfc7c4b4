/*
 * Builds a closed eighteen-point outline: a full-width band across the middle, crossed by a
 * narrower centered column that ends in an arrowhead at the top edge and the bottom edge. Four
 * lengths define the shape, and each has a default that an option can replace by id. Id 327 sets
 * the band's top offset (num5), 328 the head inset from each side (num6), 329 the head base offset
 * (num7), and 330 the column inset (num8). Several options are matched by position, so their ids
 * count only in ascending order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Presets
{
	internal class RoundedCalloutPath : bjf.ShapeBase
	{
		internal RoundedCalloutPath(Graphics2.RenderContext anchor, float pos_H, float pos_V, Diagram.Shape offsetType) : base(anchor, pos_H, pos_V, offsetType)
		{
		}

		/// <summary>
		/// Returns null when atbg returns true. Otherwise the outline depends only on rect and on
		/// the ids and values of the options.
		/// </summary>
		internal override GraphicsPath BuildPath(RectangleF rect)
		{
			bool flag = Config2.FeatureFlags.atbg(11692);
			GraphicsPath graphicsPath = null;
			if (!flag)
			{
				graphicsPath = new GraphicsPath();
				float num = 0f;
				float num2 = 0f;
				float num3 = 0f;
				float num4 = 0f;
				float num5 = 0f;
				float num6 = 0f;
				float num7 = 0f;
				float num8 = 0f;
				PointF[] array = new PointF[18];
				int count = this.ihl.selection.iil.Count;
				int num9 = count;
				// Every branch sets all four lengths. An option value is divided by 21600 to give
				// a fraction of the height (for ids 327 and 329) or of the width (for 328 and
				// 330). Zero options, or more than four, use the defaults.
				switch (num9)
				{
				// A single option with id 330 sets num8; any other id keeps all defaults.
				case 1:
				{
					bool flag17 = ((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 327;
					if (flag17)
					{
						// Example: a value of 4320 on a 200-high rect gives num5 = 40, so the band
						// runs from y 40 to 160.
						num5 = rect.Height * (Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f);
						num6 = rect.Width * (float)5200 / 21600f;
						num7 = rect.Height * (float)2630 / 21600f;
						num8 = rect.Width * (float)8193 / 21600f;
					}
					else
					{
						bool flag18 = ((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 328;
						if (flag18)
						{
							num5 = rect.Height * 0.25462964f;
							num6 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f;
							num7 = rect.Height * (float)2630 / 21600f;
							num8 = rect.Width * (float)8193 / 21600f;
						}
						else
						{
							bool flag19 = ((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 329;
							if (flag19)
							{
								num5 = rect.Height * 0.25462964f;
								num6 = rect.Width * (float)5200 / 21600f;
								num7 = rect.Height * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f;
								num8 = rect.Width * (float)8193 / 21600f;
							}
							else
							{
								// The defaults equal option values of 5500 (0.25462964 is
								// 5500/21600), 5200, 2630 and 8193.
								num5 = rect.Height * 0.25462964f;
								num6 = rect.Width * (float)5200 / 21600f;
								num7 = rect.Height * (float)2630 / 21600f;
								num8 = rect.Width * ((((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 330) ? Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) : (float)8193) / 21600f;
							}
						}
					}
					break;
				}
				case 2:
				{
					// The six tests cover every ascending pair of the ids 327 to 330. The value at
					// iil[0] always feeds the lower id's length, and the two lengths not named
					// keep their defaults.
					bool flag3 = ((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 327 && ((ayg.ShapeOption)this.ihl.selection.iil[1]).GetId() == 328;
					bool flag4 = flag3;
					if (flag4)
					{
						num5 = rect.Height * (Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f);
						num6 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[1]).GetValue()) / 21600f;
						num7 = rect.Height * 2630f / 21600f;
						num8 = rect.Width * (float)8193 / 21600f;
						break;
					}
					bool flag5 = ((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 327 && ((ayg.ShapeOption)this.ihl.selection.iil[1]).GetId() == 329;
					flag4 = flag5;
					if (flag4)
					{
						num5 = rect.Height * (Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f);
						num6 = rect.Width * (float)5200 / 21600f;
						num7 = rect.Height * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[1]).GetValue()) / 21600f;
						num8 = rect.Width * (float)8193 / 21600f;
						break;
					}
					bool flag6 = ((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 327 && ((ayg.ShapeOption)this.ihl.selection.iil[1]).GetId() == 330;
					flag4 = flag6;
					if (flag4)
					{
						num5 = rect.Height * (Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f);
						num6 = rect.Width * (float)5200 / 21600f;
						num7 = rect.Height * (float)2630 / 21600f;
						num8 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[1]).GetValue()) / 21600f;
						break;
					}
					bool flag7 = ((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 328 && ((ayg.ShapeOption)this.ihl.selection.iil[1]).GetId() == 329;
					flag4 = flag7;
					if (flag4)
					{
						num5 = rect.Height * 0.25462964f;
						num6 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f;
						num7 = rect.Height * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[1]).GetValue()) / 21600f;
						num8 = rect.Width * (float)8193 / 21600f;
						break;
					}
					bool flag8 = ((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 328 && ((ayg.ShapeOption)this.ihl.selection.iil[1]).GetId() == 330;
					flag4 = flag8;
					if (flag4)
					{
						num5 = rect.Height * 0.25462964f;
						num6 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f;
						num7 = rect.Height * (float)2630 / 21600f;
						num8 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[1]).GetValue()) / 21600f;
						break;
					}
					bool flag9 = ((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 329 && ((ayg.ShapeOption)this.ihl.selection.iil[1]).GetId() == 330;
					flag4 = flag9;
					if (flag4)
					{
						num5 = rect.Height * 0.25462964f;
						num6 = rect.Width * (float)5200 / 21600f;
						num7 = rect.Height * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f;
						num8 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[1]).GetValue()) / 21600f;
						break;
					}
					// Reached when no pair matched, for example ids listed out of order; all four
					// lengths then take their defaults.
					num5 = rect.Height * 0.25462964f;
					num6 = rect.Width * (float)5200 / 21600f;
					num7 = rect.Height * (float)2630 / 21600f;
					num8 = rect.Width * (float)8193 / 21600f;
					break;
				}
				case 3:
				{
					// The four tests cover every ascending triple of the ids 327 to 330; the
					// length of the one missing id keeps its default.
					bool flag10 = ((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 327 && ((ayg.ShapeOption)this.ihl.selection.iil[1]).GetId() == 328 && ((ayg.ShapeOption)this.ihl.selection.iil[2]).GetId() == 329;
					bool flag11 = flag10;
					if (flag11)
					{
						num5 = rect.Height * (Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f);
						num6 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[1]).GetValue()) / 21600f;
						num7 = rect.Height * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[2]).GetValue()) / 21600f;
						num8 = rect.Width * (float)8193 / 21600f;
						break;
					}
					bool flag12 = ((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 327 && ((ayg.ShapeOption)this.ihl.selection.iil[1]).GetId() == 329 && ((ayg.ShapeOption)this.ihl.selection.iil[2]).GetId() == 330;
					flag11 = flag12;
					if (flag11)
					{
						num5 = rect.Height * (Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f);
						num6 = rect.Width * (float)5200 / 21600f;
						num7 = rect.Height * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[1]).GetValue()) / 21600f;
						num8 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[2]).GetValue()) / 21600f;
						break;
					}
					bool flag13 = ((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 328 && ((ayg.ShapeOption)this.ihl.selection.iil[1]).GetId() == 329 && ((ayg.ShapeOption)this.ihl.selection.iil[2]).GetId() == 330;
					flag11 = flag13;
					if (flag11)
					{
						num5 = rect.Height * 0.25462964f;
						num6 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f;
						num7 = rect.Height * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[1]).GetValue()) / 21600f;
						num8 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[2]).GetValue()) / 21600f;
						break;
					}
					bool flag14 = ((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 327 && ((ayg.ShapeOption)this.ihl.selection.iil[1]).GetId() == 328 && ((ayg.ShapeOption)this.ihl.selection.iil[2]).GetId() == 330;
					flag11 = flag14;
					if (flag11)
					{
						num5 = rect.Height * (Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f);
						num6 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[1]).GetValue()) / 21600f;
						num7 = rect.Height * (float)2630 / 21600f;
						num8 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[2]).GetValue()) / 21600f;
						break;
					}
					// Reached when no triple matched; all four lengths take their defaults.
					num5 = rect.Height * 0.25462964f;
					num6 = rect.Width * (float)5200 / 21600f;
					num7 = rect.Height * (float)2630 / 21600f;
					num8 = rect.Width * (float)8193 / 21600f;
					break;
				}
				// Four options are read by position when their ids are 327 to 330 in that order;
				// any other four take all defaults.
				case 4:
					if (((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() != 327 || ((ayg.ShapeOption)this.ihl.selection.iil[1]).GetId() != 328 || ((ayg.ShapeOption)this.ihl.selection.iil[2]).GetId() != 329 || ((ayg.ShapeOption)this.ihl.selection.iil[3]).GetId() != 330)
					{
						goto default;
					}
					num5 = rect.Height * (Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f);
					num6 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[1]).GetValue()) / 21600f;
					num7 = rect.Height * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[2]).GetValue()) / 21600f;
					num8 = rect.Width * Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[3]).GetValue()) / 21600f;
					break;
				default:
				{
					num5 = rect.Height * 0.25462964f;
					num6 = rect.Width * (float)5200 / 21600f;
					num7 = rect.Height * (float)2630 / 21600f;
					num8 = rect.Width * (float)8193 / 21600f;
					break;
				}
				}
				// num is the column width and num4 the band height, and num3 is simply num7. The
				// column edges work out to num8 and rect.Width - num8, because W/2 + num/2 and
				// num6 + num2 - num/2 reduce to those two values.
				num = rect.Width - num8 * 2f;
				num2 = rect.Width / 2f - num6;
				num3 = num7;
				num4 = rect.Height - num5 * 2f;
				// With defaults on a 216 by 216 rect at the origin, num5 is 55, num6 is 52, num7
				// is 26.3 and num8 is 81.93. The top head's base then runs from (52, 26.3) to
				// (164, 26.3) under the apex (108, 0). The column spans x 81.93 to 134.07, and the
				// band spans y 55 to 161.
				array[0] = new PointF(rect.X + rect.Width / 2f, rect.Y);
				array[1] = new PointF(rect.X + rect.Width - num6, rect.Y + num3);
				array[2] = new PointF(rect.X + rect.Width / 2f + num / 2f, rect.Y + num3);
				array[3] = new PointF(rect.X + rect.Width / 2f + num / 2f, rect.Y + num5);
				// Going clockwise from the apex, points 1 to 8 trace the right half: the top head,
				// the column down to the band, the band's right edge, and the column down to the
				// bottom head.
				array[4] = new PointF(rect.X + rect.Width, rect.Y + num5);
				array[5] = new PointF(rect.X + rect.Width, rect.Y + num5 + num4);
				array[6] = new PointF(rect.X + rect.Width / 2f + num / 2f, rect.Y + num5 + num4);
				array[7] = new PointF(rect.X + rect.Width / 2f + num / 2f, rect.Y + num5 + num4 + num5 - num3);
				array[8] = new PointF(rect.X + rect.Width - num6, rect.Y + num5 + num4 + num5 - num3);
				array[9] = new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height);
				// Points 10 to 17 mirror points 8 down to 1 across the vertical center line, so
				// the two halves stay symmetric for any option values.
				array[10] = new PointF(rect.X + num6, rect.Y + num5 + num4 + num5 - num3);
				array[11] = new PointF(rect.X + num6 + num2 - num / 2f, rect.Y + num5 + num4 + num5 - num3);
				array[12] = new PointF(rect.X + num6 + num2 - num / 2f, rect.Y + num5 + num4);
				array[13] = new PointF(rect.X, rect.Y + num5 + num4);
				array[14] = new PointF(rect.X, rect.Y + num5);
				array[15] = new PointF(rect.X + num8, rect.Y + num5);
				array[16] = new PointF(rect.X + num8, rect.Y + num3);
				array[17] = new PointF(rect.X + num6, rect.Y + num3);
				// AddPolygon adds the eighteen points as one closed figure, which joins array[17]
				// back to the apex.
				graphicsPath.AddPolygon(array);
			}
			return graphicsPath;
		}
	}
}
