/*
 * Builds an outline for a double-headed vertical arrow sized to rect, using up to two adjustment
 * options from ihl.selection.iil. The options first fix two lengths: num, the shaft width, and
 * num2, the y of the lower head's base. Those two lengths then choose one of three outlines: a set
 * of three lines, a triangle, or a closed ten-point arrow. Only rect.Width and rect.Height are
 * read, and points are offset by ihn and iho rather than by rect.X and rect.Y.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Arrows4
{
	internal class ArrowPath : bjf.ShapeBase
	{
		internal ArrowPath(Graphics2.RenderContext anchor, float pos_H, float pos_V, Diagram.Shape offsetType) : base(anchor, pos_H, pos_V, offsetType)
		{
		}

		internal override GraphicsPath BuildPath(RectangleF rect)
		{
			// When atbg returns true, nothing is built and the method returns null.
			bool flag = Config2.FeatureFlags.atbg(11696);
			GraphicsPath graphicsPath = null;
			if (!flag)
			{
				// With the defaults, num is 5116/21600 of the width trimmed from each side
				// (0.23685186 is 5116/21600) and num2 leaves 4342/21600 of the height for each
				// head (0.20101851 is 4342/21600). The upper head's base sits at rect.Height -
				// num2.
				float num = 1f;
				float num2 = 1f;
				PointF[] array = new PointF[10];
				graphicsPath = new GraphicsPath();
				int count = this.ihl.selection.iil.Count;
				int num3 = count;
				// The switch looks at how many options there are, not at their ids. With two
				// options, the first always sets the shaft and the second the heads. Zero or three
				// or more options keep both defaults.
				switch (num3)
				{
				case 1:
				{
					// With one option, id 327 adjusts the shaft width; any other id adjusts the
					// heads instead.
					bool flag3 = ((ayg.ShapeOption)this.ihl.selection.iil[0]).GetId() == 327;
					if (flag3)
					{
						// Example: a value of 5400 on a 100-wide rect gives 100 - 2 * 0.25 * 100 =
						// 50, so the shaft spans x 25 to 75.
						num = rect.Width - 2f * (Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f) * rect.Width;
						num2 = rect.Height - rect.Height * 0.20101851f;
					}
					else
					{
						num = rect.Width - 2f * (rect.Width * 0.23685186f);
						num2 = rect.Height - Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f * rect.Height;
					}
					break;
				}
				case 2:
					num = rect.Width - 2f * (Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[0]).GetValue()) / 21600f) * rect.Width;
					num2 = rect.Height - Convert.ToSingle(((ayg.ShapeOption)this.ihl.selection.iil[1]).GetValue()) / 21600f * rect.Height;
					break;
				default:
					num2 = rect.Height - rect.Height * 0.20101851f;
					num = rect.Width - 2f * (rect.Width * 0.23685186f);
					break;
				}
				// This test compares num2 with rect.Width. When it holds, a horizontal line is
				// drawn through the middle plus the right edge in two parts, and the figure is not
				// closed.
				bool flag4 = num <= 0f && num2 == rect.Width;
				if (flag4)
				{
					array[0] = new PointF((float)this.ihn, rect.Height / 2f + (float)this.iho);
					array[1] = new PointF(rect.Width + (float)this.ihn, (float)this.iho);
					array[2] = new PointF(rect.Width + (float)this.ihn, rect.Height / 2f + (float)this.iho);
					array[3] = new PointF(rect.Width + (float)this.ihn, rect.Height + (float)this.iho);
					graphicsPath.AddLine(array[0], array[2]);
					graphicsPath.AddLine(array[1], array[2]);
					graphicsPath.AddLine(array[2], array[3]);
				}
				else
				{
					// When both lengths are non-positive, the outline is a triangle pointing
					// right, and its third line returns to the start.
					bool flag5 = num <= 0f && num2 <= 0f;
					if (flag5)
					{
						array[0] = new PointF((float)this.ihn, (float)this.iho);
						array[1] = new PointF(rect.Width + (float)this.ihn, rect.Height / 2f + (float)this.iho);
						array[2] = new PointF((float)this.ihn, rect.Height + (float)this.iho);
						graphicsPath.AddLine(array[0], array[1]);
						graphicsPath.AddLine(array[1], array[2]);
						graphicsPath.AddLine(array[2], array[0]);
					}
					else
					{
						int index = this.ihl.index;
						int num4 = index;
						// Cases 1, 2, 3 and 4 place the same points, each offset by ihn and
						// iho. Any other index leaves all
						// ten points at (0,0).
						switch (num4)
						{
						case 1:
						case 2:
						case 3:
							// With defaults on a 100 by 100 rect, num is 52.63 and num2 is 79.90.
							// The top head then spans y 0 to 20.10 with its apex at (50,0), and
							// the shaft runs from x 23.68 to 76.32. The bottom head runs from y
							// 79.90 to its apex at (50,100).
							array[0] = new PointF((float)this.ihn, rect.Height - num2 + (float)this.iho);
							array[1] = new PointF(rect.Width / 2f + (float)this.ihn, (float)this.iho);
							array[2] = new PointF(rect.Width + (float)this.ihn, rect.Height - num2 + (float)this.iho);
							array[3] = new PointF((rect.Width - num) / 2f + num + (float)this.ihn, rect.Height - num2 + (float)this.iho);
							array[4] = new PointF((rect.Width - num) / 2f + num + (float)this.ihn, num2 + (float)this.iho);
							array[5] = new PointF(rect.Width + (float)this.ihn, num2 + (float)this.iho);
							array[6] = new PointF(rect.Width / 2f + (float)this.ihn, rect.Height + (float)this.iho);
							array[7] = new PointF((float)this.ihn, num2 + (float)this.iho);
							array[8] = new PointF((rect.Width - num) / 2f + (float)this.ihn, num2 + (float)this.iho);
							array[9] = new PointF((rect.Width - num) / 2f + (float)this.ihn, rect.Height - num2 + (float)this.iho);
							break;
						case 4:
							array[0] = new PointF((float)this.ihn, rect.Height - num2 + (float)this.iho);
							array[1] = new PointF(rect.Width / 2f + (float)this.ihn, (float)this.iho);
							array[2] = new PointF(rect.Width + (float)this.ihn, rect.Height - num2 + (float)this.iho);
							array[3] = new PointF((rect.Width - num) / 2f + num + (float)this.ihn, rect.Height - num2 + (float)this.iho);
							array[4] = new PointF((rect.Width - num) / 2f + num + (float)this.ihn, num2 + (float)this.iho);
							array[5] = new PointF(rect.Width + (float)this.ihn, num2 + (float)this.iho);
							array[6] = new PointF(rect.Width / 2f + (float)this.ihn, rect.Height + (float)this.iho);
							array[7] = new PointF((float)this.ihn, num2 + (float)this.iho);
							array[8] = new PointF((rect.Width - num) / 2f + (float)this.ihn, num2 + (float)this.iho);
							array[9] = new PointF((rect.Width - num) / 2f + (float)this.ihn, rect.Height - num2 + (float)this.iho);
							break;
						}
						// The points are joined clockwise from the upper head's left corner, and
						// CloseFigure closes the figure back to array[0].
						graphicsPath.AddLine(array[0], array[1]);
						graphicsPath.AddLine(array[1], array[2]);
						graphicsPath.AddLine(array[2], array[3]);
						graphicsPath.AddLine(array[3], array[4]);
						graphicsPath.AddLine(array[4], array[5]);
						graphicsPath.AddLine(array[5], array[6]);
						graphicsPath.AddLine(array[6], array[7]);
						graphicsPath.AddLine(array[7], array[8]);
						graphicsPath.AddLine(array[8], array[9]);
						graphicsPath.AddLine(array[9], array[0]);
						graphicsPath.CloseFigure();
					}
				}
			}
			return graphicsPath;
		}
	}
}
