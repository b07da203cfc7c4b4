/*
 * Builds the outline of a rectangle with diagonally cut corners for a diagram shape, as a GDI+
 * GraphicsPath. BevelShape passes its constructor arguments to the ShapeRenderer base and
 * overrides only CreatePath. CreatePath reads Format.extra.kcd and Format.ZOrder. The one or two
 * kcd values set how deep the cuts are, scaled by the shorter side of the bounds, and ZOrder picks
 * which diagonal pair of corners each depth applies to. With no extra data a fixed depth is used,
 * and with both depths zero a plain rectangle is returned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes
{
    internal class BevelShape : ShapeRendering5.ShapeRenderer
    {
        /// <summary>
        /// Adds no state of its own; the context, position and shape go straight to the base
        /// renderer.
        /// </summary>
        internal BevelShape(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape)
            : base(context, x, y, shape)
        {
        }

		/// <summary>
		/// Chooses the outline from the two depths: a hexagon when exactly one is nonzero, an
		/// octagon when both are, and the bounds rectangle when neither is. Vertices are listed
		/// from the top edge round through the right, bottom and left edges, then joined by
		/// straight lines into a new path on every call.
		/// </summary>
		internal override GraphicsPath CreatePath(RectangleF bounds)
		{
			// Both depths start at zero; when Format.extra is null only secondInset is reassigned,
			// so firstInset stays zero on that path.
			float firstInset = 0f;
			float secondInset = 0f;
			GraphicsPath graphicsPath = new GraphicsPath();
			// Both arrays are allocated up front but only one is filled, and any slot a switch
			// case does not set stays at (0,0).
			PointF[] hexagon = new PointF[6];
			PointF[] octagon = new PointF[8];
			// Without extra data the method skips kcd entirely and uses the fixed-depth layout in
			// the else branch.
			if (Format.extra != null)
			{
				if (Format.extra.kcd.Count > 0)
				{
					// kcd values are scaled so that 100000 equals the shorter side: bounds 200 by
					// 100 with kcd[0] = 25000 give 100 * 25000 / 100000 = 25. A value above 100000
					// places cut points past the opposite edge, because nothing limits the result.
					firstInset = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(Format.extra.kcd[0]) / 100000f;
					// A single-entry list leaves the second depth at zero, which sends control to
					// the hexagon branch cut by the first depth.
					secondInset = System.Math.Min(bounds.Width, bounds.Height) * (Format.extra.kcd.Count > 1 ? System.Convert.ToSingle(Format.extra.kcd[1]) : 0f) / 100000f;
				}
				else
				{
					firstInset = 0f;
					secondInset = 0f;
				}
				// Only the first depth is set. With bounds 200 by 100 at (10,20) and depth 25,
				// ZOrder 1 gives the vertices (35,20), (210,20), (210,95), (185,120), (10,120),
				// (10,45).
				if (firstInset != 0f && secondInset == 0f)
				{
					// Cases 1 and 3 cut top-left and bottom-right. Cases 2 and 4 cut top-right
					// and bottom-left. Any other ZOrder leaves every point at (0,0), so the path
					// collapses to the origin.
					switch (Format.ZOrder)
					{
					case 1:
						hexagon[0] = new PointF(firstInset + bounds.X, bounds.Y);
						hexagon[1] = new PointF(bounds.Right, bounds.Y);
						hexagon[2] = new PointF(bounds.Right, bounds.Bottom - firstInset);
						hexagon[3] = new PointF(bounds.Right - firstInset, bounds.Bottom);
						hexagon[4] = new PointF(bounds.X, bounds.Bottom);
						hexagon[5] = new PointF(bounds.X, firstInset + bounds.Y);
						break;
					case 2:
						hexagon[0] = new PointF(bounds.X, bounds.Y);
						hexagon[1] = new PointF(bounds.Right - firstInset, bounds.Y);
						hexagon[2] = new PointF(bounds.Right, firstInset + bounds.Y);
						hexagon[3] = new PointF(bounds.Right, bounds.Bottom);
						hexagon[4] = new PointF(firstInset + bounds.X, bounds.Bottom);
						hexagon[5] = new PointF(bounds.X, bounds.Bottom - firstInset);
						break;
					case 3:
						hexagon[0] = new PointF(firstInset + bounds.X, bounds.Y);
						hexagon[1] = new PointF(bounds.Right, bounds.Y);
						hexagon[2] = new PointF(bounds.Right, bounds.Bottom - firstInset);
						hexagon[3] = new PointF(bounds.Right - firstInset, bounds.Bottom);
						hexagon[4] = new PointF(bounds.X, bounds.Bottom);
						hexagon[5] = new PointF(bounds.X, firstInset + bounds.Y);
						break;
					case 4:
						hexagon[0] = new PointF(bounds.X, bounds.Y);
						hexagon[1] = new PointF(bounds.Right - firstInset, bounds.Y);
						hexagon[2] = new PointF(bounds.Right, firstInset + bounds.Y);
						hexagon[3] = new PointF(bounds.Right, bounds.Bottom);
						hexagon[4] = new PointF(firstInset + bounds.X, bounds.Bottom);
						hexagon[5] = new PointF(bounds.X, bounds.Bottom - firstInset);
						break;
					}
					// The six segments share endpoints, so they form one connected polyline that
					// ends back at hexagon[0].
					graphicsPath.AddLine(hexagon[0], hexagon[1]);
					graphicsPath.AddLine(hexagon[1], hexagon[2]);
					graphicsPath.AddLine(hexagon[2], hexagon[3]);
					graphicsPath.AddLine(hexagon[3], hexagon[4]);
					graphicsPath.AddLine(hexagon[4], hexagon[5]);
					graphicsPath.AddLine(hexagon[5], hexagon[0]);
				}
				else if (firstInset == 0f && secondInset != 0f)
				{
					// Only the second depth is set, and the corner pairs are swapped relative to
					// the first-depth branch. ZOrder 1 and 3 cut top-right and bottom-left, and 2
					// and 4 cut top-left and bottom-right. Any other ZOrder again leaves every
					// point at the origin.
					switch (Format.ZOrder)
					{
					case 1:
						hexagon[0] = new PointF(bounds.X, bounds.Y);
						hexagon[1] = new PointF(bounds.Right - secondInset, bounds.Y);
						hexagon[2] = new PointF(bounds.Right, secondInset + bounds.Y);
						hexagon[3] = new PointF(bounds.Right, bounds.Bottom);
						hexagon[4] = new PointF(secondInset + bounds.X, bounds.Bottom);
						hexagon[5] = new PointF(bounds.X, bounds.Bottom - secondInset);
						break;
					case 2:
						hexagon[0] = new PointF(secondInset + bounds.X, bounds.Y);
						hexagon[1] = new PointF(bounds.Right, bounds.Y);
						hexagon[2] = new PointF(bounds.Right, bounds.Bottom - secondInset);
						hexagon[3] = new PointF(bounds.Right - secondInset, bounds.Bottom);
						hexagon[4] = new PointF(bounds.X, bounds.Bottom);
						hexagon[5] = new PointF(bounds.X, secondInset + bounds.Y);
						break;
					case 3:
						hexagon[0] = new PointF(bounds.X, bounds.Y);
						hexagon[1] = new PointF(bounds.Right - secondInset, bounds.Y);
						hexagon[2] = new PointF(bounds.Right, secondInset + bounds.Y);
						hexagon[3] = new PointF(bounds.Right, bounds.Bottom);
						hexagon[4] = new PointF(secondInset + bounds.X, bounds.Bottom);
						hexagon[5] = new PointF(bounds.X, bounds.Bottom - secondInset);
						break;
					case 4:
						hexagon[0] = new PointF(secondInset + bounds.X, bounds.Y);
						hexagon[1] = new PointF(bounds.Right, bounds.Y);
						hexagon[2] = new PointF(bounds.Right, bounds.Bottom - secondInset);
						hexagon[3] = new PointF(bounds.Right - secondInset, bounds.Bottom);
						hexagon[4] = new PointF(bounds.X, bounds.Bottom);
						hexagon[5] = new PointF(bounds.X, secondInset + bounds.Y);
						break;
					}
					graphicsPath.AddLine(hexagon[0], hexagon[1]);
					graphicsPath.AddLine(hexagon[1], hexagon[2]);
					graphicsPath.AddLine(hexagon[2], hexagon[3]);
					graphicsPath.AddLine(hexagon[3], hexagon[4]);
					graphicsPath.AddLine(hexagon[4], hexagon[5]);
					graphicsPath.AddLine(hexagon[5], hexagon[0]);
				}
				else if (firstInset != 0f && secondInset != 0f)
				{
					// Both depths are set, so there are eight vertices. For ZOrder 1 the first
					// depth cuts top-left and bottom-right and the second cuts top-right and
					// bottom-left. ZOrder 2 and 4 swap those roles. An unmatched ZOrder leaves all
					// eight points at the origin.
					switch (Format.ZOrder)
					{
					case 1:
						octagon[0] = new PointF(firstInset + bounds.X, bounds.Y);
						octagon[1] = new PointF(bounds.Right - secondInset, bounds.Y);
						octagon[2] = new PointF(bounds.Right, secondInset + bounds.Y);
						octagon[3] = new PointF(bounds.Right, bounds.Bottom - firstInset);
						octagon[4] = new PointF(bounds.Right - firstInset, bounds.Bottom);
						octagon[5] = new PointF(secondInset + bounds.X, bounds.Bottom);
						octagon[6] = new PointF(bounds.X, bounds.Bottom - secondInset);
						octagon[7] = new PointF(bounds.X, firstInset + bounds.Y);
						break;
					case 2:
						octagon[0] = new PointF(secondInset + bounds.X, bounds.Y);
						octagon[1] = new PointF(bounds.Right - firstInset, bounds.Y);
						octagon[2] = new PointF(bounds.Right, firstInset + bounds.Y);
						octagon[3] = new PointF(bounds.Right, bounds.Bottom - secondInset);
						octagon[4] = new PointF(bounds.Right - secondInset, bounds.Bottom);
						octagon[5] = new PointF(firstInset + bounds.X, bounds.Bottom);
						octagon[6] = new PointF(bounds.X, bounds.Bottom - firstInset);
						octagon[7] = new PointF(bounds.X, secondInset + bounds.Y);
						break;
					case 3:
						octagon[0] = new PointF(secondInset + bounds.X, bounds.Y);
						octagon[1] = new PointF(bounds.Right - secondInset, bounds.Y);
						octagon[2] = new PointF(bounds.Right, secondInset + bounds.Y);
						octagon[3] = new PointF(bounds.Right, bounds.Bottom - firstInset);
						octagon[4] = new PointF(bounds.Right - firstInset, bounds.Bottom);
						octagon[5] = new PointF(secondInset + bounds.X, bounds.Bottom);
						octagon[6] = new PointF(bounds.X, bounds.Bottom - secondInset);
						octagon[7] = new PointF(bounds.X, firstInset + bounds.Y);
						break;
					case 4:
						octagon[0] = new PointF(secondInset + bounds.X, bounds.Y);
						octagon[1] = new PointF(bounds.Right - firstInset, bounds.Y);
						octagon[2] = new PointF(bounds.Right, firstInset + bounds.Y);
						octagon[3] = new PointF(bounds.Right, bounds.Bottom - secondInset);
						octagon[4] = new PointF(bounds.Right - secondInset, bounds.Bottom);
						octagon[5] = new PointF(firstInset + bounds.X, bounds.Bottom);
						octagon[6] = new PointF(bounds.X, bounds.Bottom - firstInset);
						octagon[7] = new PointF(bounds.X, secondInset + bounds.Y);
						break;
					}
					// Eight segments run round the ring and return to octagon[0].
					graphicsPath.AddLine(octagon[0], octagon[1]);
					graphicsPath.AddLine(octagon[1], octagon[2]);
					graphicsPath.AddLine(octagon[2], octagon[3]);
					graphicsPath.AddLine(octagon[3], octagon[4]);
					graphicsPath.AddLine(octagon[4], octagon[5]);
					graphicsPath.AddLine(octagon[5], octagon[6]);
					graphicsPath.AddLine(octagon[6], octagon[7]);
					graphicsPath.AddLine(octagon[7], octagon[0]);
				}
				else if (firstInset == 0f && secondInset == 0f)
				{
					// Both depths are zero, which includes an empty kcd list, so the outline is
					// the bounds themselves.
					graphicsPath.AddRectangle(bounds);
				}
			}
			else
			{
				// With no extra data the depth is fixed at 16 percent of the shorter side, for
				// example 100 * 0.16 = 16 for bounds 200 by 100. The vertex layout per ZOrder
				// matches the second-depth-only branch.
				secondInset = System.Math.Min(bounds.Width, bounds.Height) * 0.16f;
				// As in the other switches, a ZOrder outside 1 to 4 fills no points, so all six
				// vertices stay at (0,0).
				switch (Format.ZOrder)
				{
				case 1:
					hexagon[0] = new PointF(bounds.X, bounds.Y);
					hexagon[1] = new PointF(bounds.Right - secondInset, bounds.Y);
					hexagon[2] = new PointF(bounds.Right, secondInset + bounds.Y);
					hexagon[3] = new PointF(bounds.Right, bounds.Bottom);
					hexagon[4] = new PointF(secondInset + bounds.X, bounds.Bottom);
					hexagon[5] = new PointF(bounds.X, bounds.Bottom - secondInset);
					break;
				case 2:
					hexagon[0] = new PointF(secondInset + bounds.X, bounds.Y);
					hexagon[1] = new PointF(bounds.Right, bounds.Y);
					hexagon[2] = new PointF(bounds.Right, bounds.Bottom - secondInset);
					hexagon[3] = new PointF(bounds.Right - secondInset, bounds.Bottom);
					hexagon[4] = new PointF(bounds.X, bounds.Bottom);
					hexagon[5] = new PointF(bounds.X, secondInset + bounds.Y);
					break;
				case 3:
					hexagon[0] = new PointF(bounds.X, bounds.Y);
					hexagon[1] = new PointF(bounds.Right - secondInset, bounds.Y);
					hexagon[2] = new PointF(bounds.Right, secondInset + bounds.Y);
					hexagon[3] = new PointF(bounds.Right, bounds.Bottom);
					hexagon[4] = new PointF(secondInset + bounds.X, bounds.Bottom);
					hexagon[5] = new PointF(bounds.X, bounds.Bottom - secondInset);
					break;
				case 4:
					hexagon[0] = new PointF(secondInset + bounds.X, bounds.Y);
					hexagon[1] = new PointF(bounds.Right, bounds.Y);
					hexagon[2] = new PointF(bounds.Right, bounds.Bottom - secondInset);
					hexagon[3] = new PointF(bounds.Right - secondInset, bounds.Bottom);
					hexagon[4] = new PointF(bounds.X, bounds.Bottom);
					hexagon[5] = new PointF(bounds.X, secondInset + bounds.Y);
					break;
				}
				graphicsPath.AddLine(hexagon[0], hexagon[1]);
				graphicsPath.AddLine(hexagon[1], hexagon[2]);
				graphicsPath.AddLine(hexagon[2], hexagon[3]);
				graphicsPath.AddLine(hexagon[3], hexagon[4]);
				graphicsPath.AddLine(hexagon[4], hexagon[5]);
				graphicsPath.AddLine(hexagon[5], hexagon[0]);
			}
			// CloseFigure marks the current figure as closed so that its last and first vertices
			// are joined as a corner when stroked. In the rectangle branch, AddRectangle has
			// already added a closed figure of its own.
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
    }
}
