/*
 * Builds an outline for a rectangle whose corners are cut by straight diagonals, with two or four
 * corners cut depending on the adjustment values. Without format extras, the top pair or the
 * bottom pair is cut by 16 percent of the shorter side, chosen by Format.ZOrder. With extras, the
 * first adjustment and the optional second adjustment each give one cut size. One nonzero size
 * cuts a single pair into a hexagon, two nonzero sizes cut all four corners into an octagon, and
 * two zeros leave a plain rectangle.
 */
using Diagramming;
using Graphics2;
using ShapeRendering5;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Shapes.Polygon
{
	/// <summary>
	/// Shape renderer whose only override is CreatePath; the constructor passes all its arguments
	/// to ShapeRenderer unchanged.
	/// </summary>
	internal class MultiCornerShape : ShapeRenderer
	{
		internal MultiCornerShape(RenderContext pictMain, float x, float y, DiagramShape sizeStyle) : base(pictMain, x, y, sizeStyle)
		{
		}

		/// <summary>
		/// Returns a new GraphicsPath for rectF on every call; each branch below adds exactly one
		/// figure, closed at the end.
		/// </summary>
		internal override GraphicsPath CreatePath(RectangleF rectF)
		{
			float single;
			float single1;
			PointF[] pointFArray;
			PointF[] pointFArray1;
			GraphicsPath graphicsPath;
			single = 0f;
			single1 = 0f;
			// Both vertex arrays are allocated up front: the six-point one serves the hexagon
			// branches and the eight-point one only the octagon branch.
			pointFArray = new PointF[6];
			pointFArray1 = new PointF[8];
			graphicsPath = new GraphicsPath();
			if (this.Format.extra == null)
			{
				// Default cut is 16 percent of the shorter side, for example 16 for a 200 x 100
				// rectangle.
				single = Math.Min(rectF.Width, rectF.Height) * 0.16f;
				// ZOrder 1 and 4 cut the top-left and top-right corners; 2 and 3 cut the
				// bottom-right and bottom-left corners. Vertices run clockwise starting on the top
				// edge.
				switch (this.Format.ZOrder)
				{
					case 1:
					{
						pointFArray[0] = new PointF(single + rectF.X, rectF.Y);
						pointFArray[1] = new PointF(rectF.Right - single, rectF.Y);
						pointFArray[2] = new PointF(rectF.Right, single + rectF.Y);
						pointFArray[3] = new PointF(rectF.Right, rectF.Bottom);
						pointFArray[4] = new PointF(rectF.X, rectF.Bottom);
						pointFArray[5] = new PointF(rectF.X, single + rectF.Y);
						break;
					}
					case 2:
					{
						pointFArray[0] = new PointF(rectF.X, rectF.Y);
						pointFArray[1] = new PointF(rectF.Right, rectF.Y);
						pointFArray[2] = new PointF(rectF.Right, rectF.Bottom - single);
						pointFArray[3] = new PointF(rectF.Right - single, rectF.Bottom);
						pointFArray[4] = new PointF(single + rectF.X, rectF.Bottom);
						pointFArray[5] = new PointF(rectF.X, rectF.Bottom - single);
						break;
					}
					case 3:
					{
						pointFArray[0] = new PointF(rectF.X, rectF.Y);
						pointFArray[1] = new PointF(rectF.Right, rectF.Y);
						pointFArray[2] = new PointF(rectF.Right, rectF.Bottom - single);
						pointFArray[3] = new PointF(rectF.Right - single, rectF.Bottom);
						pointFArray[4] = new PointF(single + rectF.X, rectF.Bottom);
						pointFArray[5] = new PointF(rectF.X, rectF.Bottom - single);
						break;
					}
					case 4:
					{
						pointFArray[0] = new PointF(single + rectF.X, rectF.Y);
						pointFArray[1] = new PointF(rectF.Right - single, rectF.Y);
						pointFArray[2] = new PointF(rectF.Right, single + rectF.Y);
						pointFArray[3] = new PointF(rectF.Right, rectF.Bottom);
						pointFArray[4] = new PointF(rectF.X, rectF.Bottom);
						pointFArray[5] = new PointF(rectF.X, single + rectF.Y);
						break;
					}
				}
				// Six segments join the vertices in array order, the last one returning to the
				// first point.
				graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
				graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
				graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
				graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
				graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
				graphicsPath.AddLine(pointFArray[5], pointFArray[0]);
			}
			else
			{
				if (this.Format.extra.Adjustments.Count > 0)
				{
					// Adjustments are in 1/100000 units of the shorter side, the same scale for
					// both cut sizes.
					single = Math.Min(rectF.Width, rectF.Height) * Convert.ToSingle(this.Format.extra.Adjustments[0]) / 100000f;
					// The second cut size is read only when a second adjustment exists; otherwise
					// it is zero, which selects the single-pair or rectangle branches below.
					// Example: for 200 x 100 with adjustments 25000 and 10000, single is 25 and
					// single1 is 10.
					single1 = this.Format.extra.Adjustments.Count > 1 ? Math.Min(rectF.Width, rectF.Height) * Convert.ToSingle(this.Format.extra.Adjustments[1]) / 100000f : 0f;
				}
				else
				{
					// With extras but no adjustments both sizes are zero, so the path falls
					// through to the plain rectangle, unlike the no-extras case, which uses the 16
					// percent default.
					single = 0f;
					single1 = 0f;
				}
				// Only the first size is set, and the layout matches the no-extras one: the top
				// pair is cut for ZOrder 1 and 4, the bottom pair for 2 and 3.
				if (single != 0f && single1 == 0f)
				{
					switch (this.Format.ZOrder)
					{
						case 1:
						{
							pointFArray[0] = new PointF(single + rectF.X, rectF.Y);
							pointFArray[1] = new PointF(rectF.Right - single, rectF.Y);
							pointFArray[2] = new PointF(rectF.Right, single + rectF.Y);
							pointFArray[3] = new PointF(rectF.Right, rectF.Bottom);
							pointFArray[4] = new PointF(rectF.X, rectF.Bottom);
							pointFArray[5] = new PointF(rectF.X, single + rectF.Y);
							break;
						}
						case 2:
						{
							pointFArray[0] = new PointF(rectF.X, rectF.Y);
							pointFArray[1] = new PointF(rectF.Right, rectF.Y);
							pointFArray[2] = new PointF(rectF.Right, rectF.Bottom - single);
							pointFArray[3] = new PointF(rectF.Right - single, rectF.Bottom);
							pointFArray[4] = new PointF(single + rectF.X, rectF.Bottom);
							pointFArray[5] = new PointF(rectF.X, rectF.Bottom - single);
							break;
						}
						case 3:
						{
							pointFArray[0] = new PointF(rectF.X, rectF.Y);
							pointFArray[1] = new PointF(rectF.Right, rectF.Y);
							pointFArray[2] = new PointF(rectF.Right, rectF.Bottom - single);
							pointFArray[3] = new PointF(rectF.Right - single, rectF.Bottom);
							pointFArray[4] = new PointF(single + rectF.X, rectF.Bottom);
							pointFArray[5] = new PointF(rectF.X, rectF.Bottom - single);
							break;
						}
						case 4:
						{
							pointFArray[0] = new PointF(single + rectF.X, rectF.Y);
							pointFArray[1] = new PointF(rectF.Right - single, rectF.Y);
							pointFArray[2] = new PointF(rectF.Right, single + rectF.Y);
							pointFArray[3] = new PointF(rectF.Right, rectF.Bottom);
							pointFArray[4] = new PointF(rectF.X, rectF.Bottom);
							pointFArray[5] = new PointF(rectF.X, single + rectF.Y);
							break;
						}
					}
					graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
					graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
					graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
					graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
					graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
					graphicsPath.AddLine(pointFArray[5], pointFArray[0]);
				}
				else if (single == 0f && single1 != 0f)
				{
					// Only the second size is set, and the pairs swap: ZOrder 1 and 4 cut the
					// bottom pair and 2 and 3 cut the top pair, each by single1.
					switch (this.Format.ZOrder)
					{
						case 1:
						{
							pointFArray[0] = new PointF(rectF.X, rectF.Y);
							pointFArray[1] = new PointF(rectF.Right, rectF.Y);
							pointFArray[2] = new PointF(rectF.Right, rectF.Bottom - single1);
							pointFArray[3] = new PointF(rectF.Right - single1, rectF.Bottom);
							pointFArray[4] = new PointF(single1 + rectF.X, rectF.Bottom);
							pointFArray[5] = new PointF(rectF.X, rectF.Bottom - single1);
							break;
						}
						case 2:
						{
							pointFArray[0] = new PointF(single1 + rectF.X, rectF.Y);
							pointFArray[1] = new PointF(rectF.Right - single1, rectF.Y);
							pointFArray[2] = new PointF(rectF.Right, single1 + rectF.Y);
							pointFArray[3] = new PointF(rectF.Right, rectF.Bottom);
							pointFArray[4] = new PointF(rectF.X, rectF.Bottom);
							pointFArray[5] = new PointF(rectF.X, single1 + rectF.Y);
							break;
						}
						case 3:
						{
							pointFArray[0] = new PointF(single1 + rectF.X, rectF.Y);
							pointFArray[1] = new PointF(rectF.Right - single1, rectF.Y);
							pointFArray[2] = new PointF(rectF.Right, single1 + rectF.Y);
							pointFArray[3] = new PointF(rectF.Right, rectF.Bottom);
							pointFArray[4] = new PointF(rectF.X, rectF.Bottom);
							pointFArray[5] = new PointF(rectF.X, single1 + rectF.Y);
							break;
						}
						case 4:
						{
							pointFArray[0] = new PointF(rectF.X, rectF.Y);
							pointFArray[1] = new PointF(rectF.Right, rectF.Y);
							pointFArray[2] = new PointF(rectF.Right, rectF.Bottom - single1);
							pointFArray[3] = new PointF(rectF.Right - single1, rectF.Bottom);
							pointFArray[4] = new PointF(single1 + rectF.X, rectF.Bottom);
							pointFArray[5] = new PointF(rectF.X, rectF.Bottom - single1);
							break;
						}
					}
					graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
					graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
					graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
					graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
					graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
					graphicsPath.AddLine(pointFArray[5], pointFArray[0]);
				}
				else if (single != 0f && single1 != 0f)
				{
					// Both sizes are set, so all four corners are cut. ZOrder 1 and 4 cut the top
					// pair by single and the bottom pair by single1; 2 and 3 reverse this, cutting
					// the top pair by single1 and the bottom pair by single.
					switch (this.Format.ZOrder)
					{
						case 1:
						{
							// With a 200 x 100 rectangle at (0, 0), single 25 and single1 10, the
							// points are (25,0), (175,0), (200,25), (200,90), (190,100), (10,100),
							// (0,90), (0,25).
							pointFArray1[0] = new PointF(single + rectF.X, rectF.Y);
							pointFArray1[1] = new PointF(rectF.Right - single, rectF.Y);
							pointFArray1[2] = new PointF(rectF.Right, single + rectF.Y);
							pointFArray1[3] = new PointF(rectF.Right, rectF.Bottom - single1);
							pointFArray1[4] = new PointF(rectF.Right - single1, rectF.Bottom);
							pointFArray1[5] = new PointF(single1 + rectF.X, rectF.Bottom);
							pointFArray1[6] = new PointF(rectF.X, rectF.Bottom - single1);
							pointFArray1[7] = new PointF(rectF.X, single + rectF.Y);
							break;
						}
						case 2:
						{
							pointFArray1[0] = new PointF(single1 + rectF.X, rectF.Y);
							pointFArray1[1] = new PointF(rectF.Right - single1, rectF.Y);
							pointFArray1[2] = new PointF(rectF.Right, single1 + rectF.Y);
							pointFArray1[3] = new PointF(rectF.Right, rectF.Bottom - single);
							pointFArray1[4] = new PointF(rectF.Right - single, rectF.Bottom);
							pointFArray1[5] = new PointF(single + rectF.X, rectF.Bottom);
							pointFArray1[6] = new PointF(rectF.X, rectF.Bottom - single);
							pointFArray1[7] = new PointF(rectF.X, single1 + rectF.Y);
							break;
						}
						case 3:
						{
							pointFArray1[0] = new PointF(single1 + rectF.X, rectF.Y);
							pointFArray1[1] = new PointF(rectF.Right - single1, rectF.Y);
							pointFArray1[2] = new PointF(rectF.Right, single1 + rectF.Y);
							pointFArray1[3] = new PointF(rectF.Right, rectF.Bottom - single);
							pointFArray1[4] = new PointF(rectF.Right - single, rectF.Bottom);
							pointFArray1[5] = new PointF(single + rectF.X, rectF.Bottom);
							pointFArray1[6] = new PointF(rectF.X, rectF.Bottom - single);
							pointFArray1[7] = new PointF(rectF.X, single1 + rectF.Y);
							break;
						}
						case 4:
						{
							pointFArray1[0] = new PointF(single + rectF.X, rectF.Y);
							pointFArray1[1] = new PointF(rectF.Right - single, rectF.Y);
							pointFArray1[2] = new PointF(rectF.Right, single + rectF.Y);
							pointFArray1[3] = new PointF(rectF.Right, rectF.Bottom - single1);
							pointFArray1[4] = new PointF(rectF.Right - single1, rectF.Bottom);
							pointFArray1[5] = new PointF(single1 + rectF.X, rectF.Bottom);
							pointFArray1[6] = new PointF(rectF.X, rectF.Bottom - single1);
							pointFArray1[7] = new PointF(rectF.X, single + rectF.Y);
							break;
						}
					}
					// Eight segments join the octagon's vertices in order, the last one closing
					// back to the first point.
					graphicsPath.AddLine(pointFArray1[0], pointFArray1[1]);
					graphicsPath.AddLine(pointFArray1[1], pointFArray1[2]);
					graphicsPath.AddLine(pointFArray1[2], pointFArray1[3]);
					graphicsPath.AddLine(pointFArray1[3], pointFArray1[4]);
					graphicsPath.AddLine(pointFArray1[4], pointFArray1[5]);
					graphicsPath.AddLine(pointFArray1[5], pointFArray1[6]);
					graphicsPath.AddLine(pointFArray1[6], pointFArray1[7]);
					graphicsPath.AddLine(pointFArray1[7], pointFArray1[0]);
				}
				else
				{
					// Both sizes are zero here, either from zero-valued adjustments or from an
					// empty adjustment list.
					graphicsPath.AddRectangle(rectF);
				}
			}
			// Closes whichever figure the branch above built: hexagon, octagon or rectangle.
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
}
