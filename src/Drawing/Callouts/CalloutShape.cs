/*
 * Builds the outline and draws the label of a rounded-rectangle callout whose triangular tail runs
 * to a tip set by two adjust values from the shape's options. BuildPath and Render both read
 * options 327 and 328, scale them against width and height to get tip offsets, and pass these to
 * GetTipAngle. They then sort the resulting angle into sectors bounded by the rectangle's diagonal
 * angle. BuildPath uses the sector to choose which edge carries the tail and whether the body is
 * shifted right or down. Render repeats the same sorting to move the text rectangle onto the body,
 * so any change to a range or shift in one method must be made in the other.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using ayg;
using bjf;
using Diagram;
using Diagram.Rendering2;
using Graphics2;
using Shapes8;

namespace Drawing.Callouts
{
	internal class CalloutShape : ShapeBase
	{
		internal CalloutShape(RenderContext context, float x, float y, Shape shape)
			: base(context, x, y, shape)
		{
		}

		/// <summary>
		/// Returns a single closed figure in rc's coordinates: four corner arcs, plus three tail
		/// points when a tail is drawn. When the tip lies left of or above the body, the arcs move
		/// right by tipX or down by tipY, and the tip lands on rc.X or rc.Y.
		/// </summary>
		internal override GraphicsPath BuildPath(RectangleF rc)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			float tipX = 0f;
			float tipY = 0f;
			// Slots 0 to 2 hold the tail: the first base point, the tip, and the second base
			// point.
			PointF[] points = new PointF[7];
			// Corner diameter is 0.3 of the shorter side, for example 15 for a 100 by 50
			// rectangle; corner is the square bounding each quarter-circle arc and is moved to
			// each corner in turn.
			float cornerSize = 2f * Math.Min(rc.Width, rc.Height) * 0.15f;
			// Defaults apply when no option overrides them. For 100 by 50 they give tipX = 100 *
			// 1111 / 21600 ≈ 5.14 and tipY = 50 * 26041 / 21600 ≈ 60.28, a tip below the bottom
			// edge.
			float adjustX = 1111f;
			float adjustY = 26041f;
			RectangleF corner = new RectangleF(rc.Location, new SizeF(cornerSize, cornerSize));
			ArrayList options = ShapeData.selection.iil;
			if (options.Count > 0)
			{
				// If an id appears more than once, the last value in the list wins.
				foreach (ShapeOption option in options)
				{
					if (option.GetId() == 327)
					{
						adjustX = Convert.ToSingle(option.GetValue());
					}
					if (option.GetId() == 328)
					{
						adjustY = Convert.ToSingle(option.GetValue());
					}
				}
				// An adjust of 21600 gives an offset equal to the full width or height; Abs keeps
				// offsets non-negative, so only adjustX and adjustY keep the sign that later
				// branches test.
				tipX = Math.Abs(rc.Width * (adjustX / 21600f));
				tipY = Math.Abs(rc.Height * (adjustY / 21600f));
				// With both adjusts positive and the tip inside the rectangle (for example 10800
				// and 10800, the centre), no tail is drawn and a plain rounded rectangle is
				// returned.
				if (adjustX > 0f && adjustY > 0f && tipX <= rc.Width && tipY <= rc.Height)
				{
					// Arcs go clockwise from the top-left; GraphicsPath joins each arc to the
					// previous one with a straight line, and these lines form the straight edges.
					graphicsPath.AddArc(corner, 180f, 90f);
					corner.X = rc.Right - cornerSize;
					graphicsPath.AddArc(corner, 270f, 90f);
					corner.Y = rc.Bottom - cornerSize;
					graphicsPath.AddArc(corner, 0f, 90f);
					corner.X = rc.Left;
					graphicsPath.AddArc(corner, 90f, 90f);
					graphicsPath.CloseFigure();
					return graphicsPath;
				}
			}
			else
			{
				adjustX = 1111f;
				adjustY = 26041f;
				tipX = rc.Width * Math.Abs(adjustX / 21600f);
				tipY = rc.Height * Math.Abs(adjustY / 21600f);
			}
			// Angle of the diagonal measured from the vertical; 100 by 50 gives atan(2) ≈ 63.43,
			// so the sector boundaries below fall at 26.57, 153.43, 206.57 and 333.43 degrees.
			float diagonalAngle = ArcTangentDegrees(rc.Width / rc.Height);
			// The default example gives about 141.8, which lies between 90 and 153.43, so it takes
			// the third branch with adjustX positive.
			float tipAngle = GetTipAngle(adjustX, adjustY, tipX, tipY, rc.Width, rc.Height);
			if (tipAngle > 0f && tipAngle < 90f - diagonalAngle)
			{
				// Tail on the right edge between 0.58 and 0.83 of the height, inserted between the
				// top-right and bottom-right arcs so it interrupts that edge.
				points[0] = new PointF(rc.X + rc.Width, rc.Y + rc.Height * 0.58f);
				points[1] = new PointF(rc.X + tipX, rc.Y + tipY);
				points[2] = new PointF(rc.X + rc.Width, rc.Y + rc.Height * 0.83f);
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = rc.Right - cornerSize;
				graphicsPath.AddArc(corner, 270f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.Y = rc.Bottom - cornerSize;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = rc.Left;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
			else if (tipAngle >= 90f - diagonalAngle && tipAngle < 90f)
			{
				// Tail on the bottom edge from 0.83 to 0.58 of the width, added after the
				// bottom-right arc because the outline runs right to left along the bottom.
				points[0] = new PointF(rc.X + rc.Width * 0.83f, rc.Y + rc.Height);
				points[1] = new PointF(rc.X + tipX, rc.Y + tipY);
				points[2] = new PointF(rc.X + rc.Width * 0.58f, rc.Y + rc.Height);
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = rc.Right - cornerSize;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = rc.Bottom - cornerSize;
				graphicsPath.AddArc(corner, 0f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.X = rc.Left;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
			else if (tipAngle > 90f && tipAngle < 90f + diagonalAngle)
			{
				// Negative adjustX puts the tip left of the body: every arc moves right by tipX,
				// the tip sits on rc.X at depth tipY, and the base starts 0.42 and 0.17 of the
				// width from the shifted left edge.
				if (adjustX < 0f)
				{
					points[0] = new PointF(tipX + 0.42f * rc.Width + rc.X, rc.Height + rc.Y);
					points[1] = new PointF(rc.X, tipY + rc.Y);
					points[2] = new PointF(tipX + 0.17f * rc.Width + rc.X, rc.Height + rc.Y);
					corner.X += tipX;
					graphicsPath.AddArc(corner, 180f, 90f);
					corner.X = rc.Right - cornerSize + tipX;
					graphicsPath.AddArc(corner, 270f, 90f);
					corner.Y = rc.Bottom - cornerSize;
					graphicsPath.AddArc(corner, 0f, 90f);
					graphicsPath.AddLine(points[0], points[1]);
					graphicsPath.AddLine(points[1], points[2]);
					corner.X = rc.Left + tipX;
					graphicsPath.AddArc(corner, 90f, 90f);
				}
				else
				{
					// The default example ends here: base at x = 42 and x = 17 on the bottom edge,
					// tip at (5.14, 60.28) below it, with the body unshifted.
					points[0] = new PointF(0.42f * rc.Width + rc.X, rc.Height + rc.Y);
					points[1] = new PointF(rc.X + tipX, tipY + rc.Y);
					points[2] = new PointF(0.17f * rc.Width + rc.X, rc.Height + rc.Y);
					graphicsPath.AddArc(corner, 180f, 90f);
					corner.X = rc.Right - cornerSize;
					graphicsPath.AddArc(corner, 270f, 90f);
					corner.Y = rc.Bottom - cornerSize;
					graphicsPath.AddArc(corner, 0f, 90f);
					graphicsPath.AddLine(points[0], points[1]);
					graphicsPath.AddLine(points[1], points[2]);
					corner.X = rc.Left;
					graphicsPath.AddArc(corner, 90f, 90f);
				}
			}
			else if (tipAngle >= 90f + diagonalAngle && tipAngle < 180f)
			{
				// Tail on the left edge; the body moves right by tipX whatever the sign of
				// adjustX. The tail is added after the bottom-left arc, and CloseFigure joins its
				// last point back to the start of the top-left arc.
				points[0] = new PointF(tipX + rc.X, rc.Height * 0.83f + rc.Y);
				points[1] = new PointF(rc.X, tipY + rc.Y);
				points[2] = new PointF(tipX + rc.X, rc.Height * 0.58f + rc.Y);
				corner.X += tipX;
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = rc.Right - cornerSize + tipX;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = rc.Bottom - cornerSize;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = rc.Left + tipX;
				graphicsPath.AddArc(corner, 90f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
			}
			else if (tipAngle >= 180f && tipAngle < 180f + (90f - diagonalAngle))
			{
				// Negative adjustY moves the body right and down, and the tip becomes rc's
				// top-left corner.
				if (adjustY < 0f)
				{
					points[0] = new PointF(tipX + rc.X, rc.Height * 0.42f + tipY + rc.Y);
					points[1] = new PointF(rc.X, rc.Y);
					points[2] = new PointF(tipX + rc.X, rc.Height * 0.17f + tipY + rc.Y);
					corner.X += tipX;
					corner.Y += tipY;
					graphicsPath.AddArc(corner, 180f, 90f);
					corner.X = rc.Right - cornerSize + tipX;
					graphicsPath.AddArc(corner, 270f, 90f);
					corner.Y = rc.Bottom - cornerSize + tipY;
					graphicsPath.AddArc(corner, 0f, 90f);
					corner.X = rc.Left + tipX;
					graphicsPath.AddArc(corner, 90f, 90f);
					graphicsPath.AddLine(points[0], points[1]);
					graphicsPath.AddLine(points[1], points[2]);
				}
				else
				{
					// Only a right shift here; the tip sits on rc.X at height tipY.
					points[0] = new PointF(tipX + rc.X, rc.Height * 0.42f + rc.Y);
					points[1] = new PointF(rc.X, tipY + rc.Y);
					points[2] = new PointF(tipX + rc.X, rc.Height * 0.17f + rc.Y);
					corner.X += tipX;
					graphicsPath.AddArc(corner, 180f, 90f);
					corner.X = rc.Right - cornerSize + tipX;
					graphicsPath.AddArc(corner, 270f, 90f);
					corner.Y = rc.Bottom - cornerSize;
					graphicsPath.AddArc(corner, 0f, 90f);
					corner.X = rc.Left + tipX;
					graphicsPath.AddArc(corner, 90f, 90f);
					graphicsPath.AddLine(points[0], points[1]);
					graphicsPath.AddLine(points[1], points[2]);
				}
			}
			else if (tipAngle >= 180f + (90f - diagonalAngle) && tipAngle < 270f)
			{
				if (adjustX < 0f)
				{
					// Tail on the top edge, added right after the top-left arc; the body moves
					// right and down, and the tip is rc's top-left corner.
					points[0] = new PointF(tipX + 0.17f * rc.Width + rc.X, tipY + rc.Y);
					points[1] = new PointF(rc.X, rc.Y);
					points[2] = new PointF(tipX + 0.42f * rc.Width + rc.X, tipY + rc.Y);
					corner.X += tipX;
					corner.Y += tipY;
					graphicsPath.AddArc(corner, 180f, 90f);
					graphicsPath.AddLine(points[0], points[1]);
					graphicsPath.AddLine(points[1], points[2]);
					corner.X = rc.Right - cornerSize + tipX;
					graphicsPath.AddArc(corner, 270f, 90f);
					corner.Y = rc.Bottom - cornerSize + tipY;
					graphicsPath.AddArc(corner, 0f, 90f);
					corner.X = rc.Left + tipX;
					graphicsPath.AddArc(corner, 90f, 90f);
				}
				else
				{
					// The body moves down by tipY only, and the tip sits on rc.Y at tipX.
					points[0] = new PointF(rc.Width * 0.17f + rc.X, tipY + rc.Y);
					points[1] = new PointF(rc.X + tipX, rc.Y);
					points[2] = new PointF(0.42f * rc.Width + rc.X, tipY + rc.Y);
					corner.Y += tipY;
					graphicsPath.AddArc(corner, 180f, 90f);
					graphicsPath.AddLine(points[0], points[1]);
					graphicsPath.AddLine(points[1], points[2]);
					corner.X = rc.Right - cornerSize;
					graphicsPath.AddArc(corner, 270f, 90f);
					corner.Y = rc.Bottom - cornerSize + tipY;
					graphicsPath.AddArc(corner, 0f, 90f);
					corner.X = rc.Left;
					graphicsPath.AddArc(corner, 90f, 90f);
				}
			}
			else if (tipAngle >= 270f && tipAngle < 270f + diagonalAngle)
			{
				// Tail on the top edge between 0.58 and 0.83 of the width; the body moves down by
				// tipY whatever the sign of adjustY.
				points[0] = new PointF(0.58f * rc.Width + rc.X, tipY + rc.Y);
				points[1] = new PointF(rc.X + tipX, rc.Y);
				points[2] = new PointF(0.83f * rc.Width + rc.X, tipY + rc.Y);
				corner.Y += tipY;
				graphicsPath.AddArc(corner, 180f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.X = rc.Right - cornerSize;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = rc.Bottom - cornerSize + tipY;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = rc.Left;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
			else if (tipAngle >= 270f + diagonalAngle && tipAngle < 360f)
			{
				if (adjustY < 0f)
				{
					// Tail on the right edge; the body moves down by tipY and the tip sits on
					// rc.Y.
					points[0] = new PointF(rc.Width + rc.X, tipY + rc.Height * 0.17f + rc.Y);
					points[1] = new PointF(rc.X + tipX, rc.Y);
					points[2] = new PointF(rc.Width + rc.X, 0.42f * rc.Height + tipY + rc.Y);
					corner.Y += tipY;
					graphicsPath.AddArc(corner, 180f, 90f);
					corner.X = rc.Right - cornerSize;
					graphicsPath.AddArc(corner, 270f, 90f);
					graphicsPath.AddLine(points[0], points[1]);
					graphicsPath.AddLine(points[1], points[2]);
					corner.Y = rc.Bottom - cornerSize + tipY;
					graphicsPath.AddArc(corner, 0f, 90f);
					corner.X = rc.Left;
					graphicsPath.AddArc(corner, 90f, 90f);
				}
				else
				{
					points[0] = new PointF(rc.Width + rc.X, rc.Height * 0.17f + rc.Y);
					// The body is unshifted and the tip keeps both offsets.
					points[1] = new PointF(rc.X + tipX, rc.Y + tipY);
					points[2] = new PointF(rc.Width + rc.X, 0.42f * rc.Height + rc.Y);
					graphicsPath.AddArc(corner, 180f, 90f);
					corner.X = rc.Right - cornerSize;
					graphicsPath.AddArc(corner, 270f, 90f);
					graphicsPath.AddLine(points[0], points[1]);
					graphicsPath.AddLine(points[1], points[2]);
					corner.Y = rc.Bottom - cornerSize;
					graphicsPath.AddArc(corner, 0f, 90f);
					corner.X = rc.Left;
					graphicsPath.AddArc(corner, 90f, 90f);
				}
			}
			// A tipAngle that lies in no range adds no segments before this call; the ranges leave
			// out exactly 0 and exactly 90.
			graphicsPath.CloseFigure();
			return graphicsPath;
		}

		/// <summary>
		/// Finds the tip's sector as BuildPath does, but from ShapeData's width and height, and
		/// then offsets the label rectangle by tipX and/or tipY in the same cases where BuildPath
		/// shifts its arcs.
		/// </summary>
		internal override void Render()
		{
			GraphicsCanvas.Reset();
			float tipX = 0f;
			float tipY = 0f;
			float adjustX = 1111f;
			float adjustY = 26041f;
			ArrayList options = ShapeData.selection.iil;
			if (options.Count > 0)
			{
				foreach (ShapeOption option in options)
				{
					if (option.GetId() == 327)
					{
						adjustX = Convert.ToSingle(option.GetValue());
					}
					if (option.GetId() == 328)
					{
						adjustY = Convert.ToSingle(option.GetValue());
					}
				}
				// Same scaling as BuildPath, but the sizes come from ShapeData rather than from a
				// passed rectangle.
				tipX = Math.Abs(ShapeData.GetWidth() * (adjustX / 21600f));
				tipY = Math.Abs(ShapeData.GetHeight() * (adjustY / 21600f));
			}
			else
			{
				adjustX = 1111f;
				adjustY = 26041f;
				tipX = ShapeData.GetWidth() * Math.Abs(adjustX / 21600f);
				tipY = ShapeData.GetHeight() * Math.Abs(adjustY / 21600f);
			}
			float diagonalAngle = ArcTangentDegrees(ShapeData.GetWidth() / ShapeData.GetHeight());
			float tipAngle = GetTipAngle(adjustX, adjustY, tipX, tipY, ShapeData.GetWidth(), ShapeData.GetHeight());
			// Stays an empty rectangle at the origin if tipAngle falls in no range.
			RectangleF bounds = default(RectangleF);
			// When both adjusts are positive and the tip lies inside, GetTipAngle returns
			// atan(tipY / tipX), which is below 90, so one of the first two branches keeps the
			// unshifted bounds; this matches BuildPath's early return.
			if (tipAngle > 0f && tipAngle < 90f - diagonalAngle)
			{
				bounds = ShapeData.GetBounds();
			}
			else if (tipAngle >= 90f - diagonalAngle && tipAngle < 90f)
			{
				bounds = ShapeData.GetBounds();
			}
			else if (tipAngle > 90f && tipAngle < 90f + diagonalAngle)
			{
				if (adjustX < 0f)
				{
					// The shifted bounds keep the full width and height and move only the origin,
					// like corner.X += tipX in BuildPath.
					bounds = new RectangleF(ShapeData.GetLeft() + tipX, ShapeData.GetTop(), ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
				}
				else
				{
					bounds = ShapeData.GetBounds();
				}
			}
			else if (tipAngle >= 90f + diagonalAngle && tipAngle < 180f)
			{
				bounds = new RectangleF(ShapeData.GetLeft() + tipX, ShapeData.GetTop(), ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
			}
			else if (tipAngle >= 180f && tipAngle < 180f + (90f - diagonalAngle))
			{
				if (adjustY < 0f)
				{
					bounds = new RectangleF(ShapeData.GetLeft() + tipX, ShapeData.GetTop() + tipY, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
				}
				else
				{
					bounds = new RectangleF(ShapeData.GetLeft() + tipX, ShapeData.GetTop(), ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
				}
			}
			else if (tipAngle >= 180f + (90f - diagonalAngle) && tipAngle < 270f)
			{
				if (adjustX < 0f)
				{
					bounds = new RectangleF(ShapeData.GetLeft() + tipX, ShapeData.GetTop() + tipY, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
				}
				else
				{
					bounds = new RectangleF(ShapeData.GetLeft(), ShapeData.GetTop() + tipY, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
				}
			}
			else if (tipAngle >= 270f && tipAngle < 270f + diagonalAngle)
			{
				bounds = new RectangleF(ShapeData.GetLeft(), ShapeData.GetTop() + tipY, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
			}
			else if (tipAngle >= 270f + diagonalAngle && tipAngle < 360f)
			{
				if (adjustY < 0f)
				{
					bounds = new RectangleF(ShapeData.GetLeft(), ShapeData.GetTop() + tipY, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
				}
				else
				{
					bounds = ShapeData.GetBounds();
				}
			}
			// RectangleF is a struct, so changing textBounds leaves bounds as it was.
			RectangleF textBounds = bounds;
			if (!ShapeData.GetOutlineStyle().IsNone())
			{
				// When method_0() is false, the text rectangle shrinks by half of GetWidth() on every
				// side.
				textBounds.Inflate(-(ShapeData.GetOutlineStyle().GetWidth() / 2f), -(ShapeData.GetOutlineStyle().GetWidth() / 2f));
			}
			// Left and Justify move X right without changing the width, which shifts the whole
			// rectangle; Center and Right shrink the width from the right side.
			float padding = ShapeRenderer.GetFontPadding(ShapeData.GetFont());
			TextAlignment alignment = ShapeData.GetStartArrow();
			if (alignment == TextAlignment.Left || alignment == TextAlignment.Justify)
			{
				textBounds.X += padding;
			}
			else if (alignment == TextAlignment.Center || alignment == TextAlignment.Right)
			{
				textBounds.Width -= padding;
			}
			ShapeRenderer.DrawLabel(GraphicsCanvas, ShapeData, textBounds, ShapeData.GetText(), ShapeData.GetFillStyle(), ShapeData.GetFont(), ShapeData.GetColor(), ShapeData.GetStartArrow(), ShapeData.GetEndArrow());
		}

		/// <summary>
		/// Picks a formula from the signs of adjustX and adjustY, because tipX and tipY are
		/// magnitudes only. Most formulas measure from the rectangle's centre, and each yields a
		/// value from 0 to 360.
		/// </summary>
		private static float GetTipAngle(float adjustX, float adjustY, float tipX, float tipY, float width, float height)
		{
			if (adjustX > 0f && adjustY > 0f)
			{
				// Tip left of centre and below the bottom edge gives 90 to 180. The default
				// example gives 90 + atan(44.86 / 35.28) ≈ 141.8.
				if (tipX < width / 2f && tipY > height)
				{
					return 90f + ArcTangentDegrees((width / 2f - tipX) / (tipY - height / 2f));
				}
				// Tip beyond the right edge and above the middle gives a value between 270 and
				// 360.
				if (tipX > width && tipY < height / 2f)
				{
					return 360f - ArcTangentDegrees((height / 2f - tipY) / (tipX - width / 2f));
				}
				// The remaining positive cases measure from the top-left origin, which gives a
				// value below 90.
				return ArcTangentDegrees(tipY / tipX);
			}
			// A tip left of the shape adds tipX to the half width, which gives 90 to 180 below the
			// middle and 180 to 270 above it.
			if (adjustX < 0f && adjustY > 0f)
			{
				if (tipY > height / 2f)
				{
					return 90f + ArcTangentDegrees((width / 2f + tipX) / (tipY - height / 2f));
				}
				return 180f + ArcTangentDegrees((height / 2f - tipY) / (tipX + width / 2f));
			}
			// With both adjusts negative the result is between 180 and 270.
			if (adjustX < 0f && adjustY < 0f)
			{
				return 180f + ArcTangentDegrees((height / 2f + tipY) / (tipX + width / 2f));
			}
			// Reached by every other sign combination, including a zero adjust.
			if (tipX > width / 2f)
			{
				return 360f - ArcTangentDegrees((height / 2f + tipY) / (tipX - width / 2f));
			}
			return 180f + ArcTangentDegrees((height / 2f + tipY) / (width / 2f - tipX));
		}

		/// <summary>
		/// Converts Math.Atan's radians to degrees; a positive ratio gives 0 to 90, and an infinite
		/// ratio gives exactly 90.
		/// </summary>
		private static float ArcTangentDegrees(float ratio)
		{
			return (float)(Math.Atan(ratio) * 180.0 / Math.PI);
		}
	}
}
