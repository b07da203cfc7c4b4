/*
 * Builds the outline and places the label for a rectangle with one pointer. The pointer's tip is
 * set by two adjustment values, read from the shape's option list under ids 327 and 328 and scaled
 * so that 21600 equals the full width or height. BuildOutline and DrawShape repeat the same steps:
 * read the adjustments, turn them into absolute offsets, compute an angle for the tip, then pick
 * one of eight sectors bounded by the rectangle's diagonals. BuildOutline turns the sector into a
 * seven-point polygon, while DrawShape uses it only to decide where the body rectangle sits, so
 * that the label lands on the body and not on the pointer. When an adjustment is negative, the tip
 * stays on the bounds' own edge and the body is moved by the offset instead, so both methods must
 * shift by the same amounts to stay aligned.
 */
namespace Shapes.Geometry
{
	internal class AdjustableShape : bjf.ShapeBase
	{
		internal AdjustableShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape)
			: base(context, x, y, shape)
		{
		}

		/// <summary>
		/// Returns either the plain bounds rectangle or a closed seven-point polygon in the
		/// coordinates of bounds. The adjustments come from ShapeData, not from bounds, so bounds
		/// only supplies position and size.
		/// </summary>
		internal override System.Drawing.Drawing2D.GraphicsPath BuildOutline(System.Drawing.RectangleF bounds)
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			float offsetX = 0f;
			float offsetY = 0f;
			// Holds the tip first, then the two pointer base points with the body corners between
			// them, in drawing order.
			System.Drawing.PointF[] points = new System.Drawing.PointF[7];
			// These starting values are kept when the list has options but none with id 327 or
			// 328.
			float adjustX = 1111f;
			float adjustY = 26041f;
			// Every option is scanned and other ids are ignored; if an id appears twice, the later
			// value wins.
			System.Collections.ArrayList options = ShapeData.selection.iil;
			if (options.Count > 0)
			{
				foreach (ayg.ShapeOption option in options)
				{
					if (option.GetId() == 327)
					{
						adjustX = System.Convert.ToSingle(option.GetValue());
					}
					if (option.GetId() == 328)
					{
						adjustY = System.Convert.ToSingle(option.GetValue());
					}
				}
				// Offsets are made non-negative here, so the sign survives only in adjustX and
				// adjustY, which later choose the case. Example: width 216 with adjustX 1111 gives
				// 216 × 1111 / 21600 = 11.11.
				offsetX = System.Math.Abs(bounds.Width * (adjustX / 21600f));
				offsetY = System.Math.Abs(bounds.Height * (adjustY / 21600f));
				// A tip that falls inside the box needs no pointer, so the plain rectangle is
				// returned. For example, 10800 and 10800 put the tip at the centre. This shortcut
				// exists only when the list has options.
				if (adjustX > 0f && adjustY > 0f && offsetX <= bounds.Width && offsetY <= bounds.Height)
				{
					path.AddRectangle(bounds);
					return path;
				}
			}
			else
			{
				// With no options, the defaults give offsetY ≈ 1.206 × height, so the tip lies
				// below the bottom edge and never takes the rectangle shortcut.
				adjustX = 1111f;
				adjustY = 26041f;
				offsetX = bounds.Width * System.Math.Abs(adjustX / 21600f);
				offsetY = bounds.Height * System.Math.Abs(adjustY / 21600f);
			}
			// Measures the angle between the vertical and the box diagonal, in degrees. For a 216
			// × 100 box, atan(2.16) ≈ 65.2°, so the sector bounds fall at 24.8°, 90°, 155.2°,
			// 180°, 204.8°, 270°, 335.2° and 360°.
			float diagonalAngle = (float)(System.Math.Atan((double)(bounds.Width / bounds.Height)) * 180.0 / 3.1415926535897931);
			float tipAngle = 0f;
			// Worked example: a 216 × 100 box with the defaults gives offsetX 11.11 and offsetY ≈
			// 120.56. That takes the first branch: 90 + atan(96.89 / 70.56) ≈ 143.9°, which lies
			// between 90° and 155.2° and selects the lower sector.
			if (adjustX > 0f && adjustY > 0f)
			{
				if (offsetX < bounds.Width / 2f && offsetY > bounds.Height)
				{
					// Measures from the box centre: the tip is left of centre and below the bottom
					// edge, so the result lies between 90° and 180°.
					tipAngle = 90f + (float)(System.Math.Atan((double)((bounds.Width / 2f - offsetX) / (offsetY - bounds.Height / 2f))) * 180.0 / 3.1415926535897931);
				}
				else if (offsetX > bounds.Width && offsetY < bounds.Height / 2f)
				{
					// The tip is right of the box and above its centre, so a small atan is
					// subtracted from 360° to give an angle just below it.
					tipAngle = 360f - (float)(System.Math.Atan((double)((bounds.Height / 2f - offsetY) / (offsetX - bounds.Width / 2f))) * 180.0 / 3.1415926535897931);
				}
				else
				{
					// Every other positive case takes atan(offsetY / offsetX), measured from the
					// bounds' top-left corner, which always yields a value between 0° and 90°.
					tipAngle = (float)(System.Math.Atan((double)(offsetY / offsetX)) * 180.0 / 3.1415926535897931);
				}
			}
			else if (adjustX < 0f && adjustY > 0f)
			{
				// A negative adjustX places the tip offsetX to the left of the left edge, so its
				// horizontal distance to the centre is W/2 + offsetX.
				if (offsetY > bounds.Height / 2f)
				{
					tipAngle = 90f + (float)(System.Math.Atan((double)((bounds.Width / 2f + offsetX) / (offsetY - bounds.Height / 2f))) * 180.0 / 3.1415926535897931);
				}
				else
				{
					tipAngle = 180f + (float)(System.Math.Atan((double)((bounds.Height / 2f - offsetY) / (offsetX + bounds.Width / 2f))) * 180.0 / 3.1415926535897931);
				}
			}
			else if (adjustX < 0f && adjustY < 0f)
			{
				// With both adjustments negative, the tip lies above and left of the box. Both
				// atan terms are positive, so the angle falls between 180° and 270°.
				tipAngle = 180f + (float)(System.Math.Atan((double)((bounds.Height / 2f + offsetY) / (offsetX + bounds.Width / 2f))) * 180.0 / 3.1415926535897931);
			}
			else if (offsetX > bounds.Width / 2f)
			{
				// The remaining combinations, including any with a zero adjustment, treat offsetY
				// as a distance above the top edge, hence H/2 + offsetY.
				tipAngle = 360f - (float)(System.Math.Atan((double)((bounds.Height / 2f + offsetY) / (offsetX - bounds.Width / 2f))) * 180.0 / 3.1415926535897931);
			}
			else
			{
				tipAngle = 180f + (float)(System.Math.Atan((double)((bounds.Height / 2f + offsetY) / (bounds.Width / 2f - offsetX))) * 180.0 / 3.1415926535897931);
			}
			// The diagonals split the circle into eight sectors. Each sector puts the pointer base
			// on the edge facing the tip, spanning a quarter of that edge (0.58 to 0.83, or 0.17
			// to 0.42). An angle exactly on a bound goes to the sector that starts there.
			if (tipAngle > 0f && tipAngle < 90f - diagonalAngle)
			{
				// This is the right-hand sector near horizontal. The base sits on the right edge
				// between 0.58 H and 0.83 H, and the points run tip, lower base, around the four
				// corners, upper base.
				points[0] = new System.Drawing.PointF(bounds.X + offsetX, bounds.Y + offsetY);
				points[1] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
				points[2] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
				points[3] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height);
				points[4] = new System.Drawing.PointF(bounds.X, bounds.Y);
				points[5] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y);
				points[6] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
			}
			else if (tipAngle >= 90f - diagonalAngle && tipAngle < 90f)
			{
				points[0] = new System.Drawing.PointF(bounds.X + offsetX, bounds.Y + offsetY);
				points[1] = new System.Drawing.PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
				points[2] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height);
				points[3] = new System.Drawing.PointF(bounds.X, bounds.Y);
				points[4] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y);
				points[5] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
				points[6] = new System.Drawing.PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
			}
			else if (tipAngle > 90f && tipAngle < 90f + diagonalAngle)
			{
				// With a negative adjustX, the tip's x is the bounds' left edge and the whole body
				// moves right by offsetX. This keeps the base between 0.17 W and 0.42 W on the
				// moved body's bottom edge.
				if (adjustX < 0f)
				{
					float shiftX = offsetX;
					points[0] = new System.Drawing.PointF(bounds.X, offsetY + bounds.Y);
					points[1] = new System.Drawing.PointF(shiftX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
					points[2] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height + bounds.Y);
					points[3] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Y);
					points[4] = new System.Drawing.PointF(shiftX + bounds.Width + bounds.X, bounds.Y);
					points[5] = new System.Drawing.PointF(shiftX + bounds.Width + bounds.X, bounds.Height + bounds.Y);
					points[6] = new System.Drawing.PointF(shiftX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				}
				else
				{
					points[0] = new System.Drawing.PointF(bounds.X + offsetX, offsetY + bounds.Y);
					points[1] = new System.Drawing.PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
					points[2] = new System.Drawing.PointF(bounds.X, bounds.Height + bounds.Y);
					points[3] = new System.Drawing.PointF(bounds.X, bounds.Y);
					points[4] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Y);
					points[5] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
					points[6] = new System.Drawing.PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				}
			}
			else if (tipAngle >= 90f + diagonalAngle && tipAngle < 180f)
			{
				// In this left-hand sector, the body is moved right by offsetX whatever the sign.
				// The tip stays on the bounds' left edge, and the base runs along the body's left
				// edge between 0.58 H and 0.83 H.
				float shiftX = offsetX;
				points[0] = new System.Drawing.PointF(bounds.X, offsetY + bounds.Y);
				points[1] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height * 0.58f + bounds.Y);
				points[2] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Y);
				points[3] = new System.Drawing.PointF(shiftX + bounds.Width + bounds.X, bounds.Y);
				points[4] = new System.Drawing.PointF(shiftX + bounds.Width + bounds.X, bounds.Y + bounds.Height);
				points[5] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height + bounds.Y);
				points[6] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height * 0.83f + bounds.Y);
			}
			else if (tipAngle >= 180f && tipAngle < 180f + (90f - diagonalAngle))
			{
				// With both adjustments negative, the tip is the bounds' top-left corner and the
				// body moves right by offsetX and down by offsetY. Otherwise, only the rightward
				// move applies.
				if (adjustY < 0f)
				{
					float shiftX = offsetX;
					float shiftY = offsetY;
					points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
					points[1] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height * 0.17f + shiftY + bounds.Y);
					points[2] = new System.Drawing.PointF(shiftX + bounds.X, shiftY + bounds.Y);
					points[3] = new System.Drawing.PointF(shiftX + bounds.Width + bounds.X, shiftY + bounds.Y);
					points[4] = new System.Drawing.PointF(shiftX + bounds.Width + bounds.X, bounds.Y + bounds.Height + offsetY);
					points[5] = new System.Drawing.PointF(shiftX + bounds.X, offsetY + bounds.Height + bounds.Y);
					points[6] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height * 0.42f + shiftY + bounds.Y);
				}
				else
				{
					float shiftX = offsetX;
					points[0] = new System.Drawing.PointF(bounds.X, offsetY + bounds.Y);
					points[1] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height * 0.17f + bounds.Y);
					points[2] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Y);
					points[3] = new System.Drawing.PointF(shiftX + bounds.Width + bounds.X, bounds.Y);
					points[4] = new System.Drawing.PointF(shiftX + bounds.Width + bounds.X, bounds.Y + bounds.Height);
					points[5] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height + bounds.Y);
					points[6] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height * 0.42f + bounds.Y);
				}
			}
			else if (tipAngle >= 180f + (90f - diagonalAngle) && tipAngle < 270f)
			{
				// These are top sectors, with the base on the body's top edge. A negative adjustX
				// moves the body on both axes; otherwise the body moves down by offsetY and the
				// tip sits at X + offsetX on the top edge.
				if (adjustX < 0f)
				{
					float shiftX = offsetX;
					float shiftY = offsetY;
					points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
					points[1] = new System.Drawing.PointF(shiftX + 0.42f * bounds.Width + bounds.X, shiftY + bounds.Y);
					points[2] = new System.Drawing.PointF(shiftX + bounds.Width + bounds.X, shiftY + bounds.Y);
					points[3] = new System.Drawing.PointF(shiftX + bounds.Width + bounds.X, shiftY + bounds.Height + bounds.Y);
					points[4] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Y + bounds.Height + shiftY);
					points[5] = new System.Drawing.PointF(shiftX + bounds.X, shiftY + bounds.Y);
					points[6] = new System.Drawing.PointF(shiftX + 0.17f * bounds.Width + bounds.X, shiftY + bounds.Y);
				}
				else
				{
					float shiftY = offsetY;
					points[0] = new System.Drawing.PointF(bounds.X + offsetX, bounds.Y);
					points[1] = new System.Drawing.PointF(0.42f * bounds.Width + bounds.X, shiftY + bounds.Y);
					points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Y);
					points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Height + bounds.Y);
					points[4] = new System.Drawing.PointF(bounds.X, bounds.Y + shiftY + bounds.Height);
					points[5] = new System.Drawing.PointF(bounds.X, shiftY + bounds.Y);
					points[6] = new System.Drawing.PointF(bounds.Width * 0.17f + bounds.X, shiftY + bounds.Y);
				}
			}
			else if (tipAngle >= 270f && tipAngle < 270f + diagonalAngle)
			{
				// The base lies on the body's top edge between 0.58 W and 0.83 W. The body is
				// moved down by offsetY, and the tip stays on the bounds' top edge.
				if (offsetX > bounds.Width)
				{
					float shiftY = offsetY;
					points[0] = new System.Drawing.PointF(bounds.X + offsetX, bounds.Y);
					points[1] = new System.Drawing.PointF(0.83f * bounds.Width + bounds.X, shiftY + bounds.Y);
					points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Y);
					points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Height + bounds.Y);
					points[4] = new System.Drawing.PointF(bounds.X, bounds.Y + shiftY + bounds.Height);
					points[5] = new System.Drawing.PointF(bounds.X, shiftY + bounds.Y);
					points[6] = new System.Drawing.PointF(0.58f * bounds.Width + bounds.X, shiftY + bounds.Y);
				}
				else
				{
					float shiftY = offsetY;
					points[0] = new System.Drawing.PointF(bounds.X + offsetX, bounds.Y);
					points[1] = new System.Drawing.PointF(0.83f * bounds.Width + bounds.X, shiftY + bounds.Y);
					points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Y);
					points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Height + bounds.Y);
					points[4] = new System.Drawing.PointF(bounds.X, bounds.Y + shiftY + bounds.Height);
					points[5] = new System.Drawing.PointF(bounds.X, shiftY + bounds.Y);
					points[6] = new System.Drawing.PointF(0.58f * bounds.Width + bounds.X, shiftY + bounds.Y);
				}
			}
			else if (tipAngle >= 270f + diagonalAngle && tipAngle < 360f)
			{
				// A negative adjustY puts the tip on the bounds' top edge and moves the body down
				// by offsetY. The base sits on the right edge between 0.17 H and 0.42 H, measured
				// from the moved top.
				if (adjustY < 0f)
				{
					float shiftY = offsetY;
					points[0] = new System.Drawing.PointF(bounds.X + offsetX, bounds.Y);
					points[1] = new System.Drawing.PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + shiftY + bounds.Y);
					points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Height + bounds.Y);
					points[3] = new System.Drawing.PointF(bounds.X, shiftY + bounds.Height + bounds.Y);
					points[4] = new System.Drawing.PointF(bounds.X, bounds.Y + shiftY);
					points[5] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Y);
					points[6] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Height * 0.17f + bounds.Y);
				}
				else
				{
					points[0] = new System.Drawing.PointF(bounds.X + offsetX, bounds.Y + offsetY);
					points[1] = new System.Drawing.PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
					points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
					points[3] = new System.Drawing.PointF(bounds.X, bounds.Height + bounds.Y);
					points[4] = new System.Drawing.PointF(bounds.X, bounds.Y);
					points[5] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Y);
					points[6] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
				}
			}
			// The seventh segment returns to the tip, and CloseFigure marks the figure closed, so
			// fills and outline joins treat the seven points as one polygon.
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
			path.AddLine(points[2], points[3]);
			path.AddLine(points[3], points[4]);
			path.AddLine(points[4], points[5]);
			path.AddLine(points[5], points[6]);
			path.AddLine(points[6], points[0]);
			path.CloseFigure();
			return path;
		}

		/// <summary>
		/// Repeats BuildOutline's case analysis only to find the body rectangle. In the body shown,
		/// only the label is drawn here.
		/// </summary>
		internal override void DrawShape()
		{
			// When this flag check returns true, the method leaves before resetting the canvas, so
			// nothing at all is drawn.
			if (Config2.FeatureFlags.atbg(11728))
			{
				return;
			}
			GraphicsCanvas.Reset();
			float offsetX = 0f;
			float offsetY = 0f;
			float adjustX = 1111f;
			float adjustY = 26041f;
			// These are the same reading and scaling as in BuildOutline, but sizes come from
			// ShapeData.GetWidth and GetHeight. The label stays on the body only when BuildOutline
			// receives a rectangle of that same size. There is no plain-rectangle shortcut here;
			// the sector logic decides instead.
			System.Collections.ArrayList options = ShapeData.selection.iil;
			if (options.Count > 0)
			{
				foreach (ayg.ShapeOption option in options)
				{
					if (option.GetId() == 327)
					{
						adjustX = System.Convert.ToSingle(option.GetValue());
					}
					if (option.GetId() == 328)
					{
						adjustY = System.Convert.ToSingle(option.GetValue());
					}
				}
				offsetX = System.Math.Abs(ShapeData.GetWidth() * (adjustX / 21600f));
				offsetY = System.Math.Abs(ShapeData.GetHeight() * (adjustY / 21600f));
			}
			else
			{
				adjustX = 1111f;
				adjustY = 26041f;
				offsetX = ShapeData.GetWidth() * System.Math.Abs(adjustX / 21600f);
				offsetY = ShapeData.GetHeight() * System.Math.Abs(adjustY / 21600f);
			}
			// The angle formulas and sector bounds must stay identical to BuildOutline's, or the
			// label and outline would disagree about where the body is.
			float diagonalAngle = (float)(System.Math.Atan((double)(ShapeData.GetWidth() / ShapeData.GetHeight())) * 180.0 / 3.1415926535897931);
			float tipAngle = 0f;
			if (adjustX > 0f && adjustY > 0f)
			{
				if (offsetX < ShapeData.GetWidth() / 2f && offsetY > ShapeData.GetHeight())
				{
					tipAngle = 90f + (float)(System.Math.Atan((double)((ShapeData.GetWidth() / 2f - offsetX) / (offsetY - ShapeData.GetHeight() / 2f))) * 180.0 / 3.1415926535897931);
				}
				else if (offsetX > ShapeData.GetWidth() && offsetY < ShapeData.GetHeight() / 2f)
				{
					tipAngle = 360f - (float)(System.Math.Atan((double)((ShapeData.GetHeight() / 2f - offsetY) / (offsetX - ShapeData.GetWidth() / 2f))) * 180.0 / 3.1415926535897931);
				}
				else
				{
					tipAngle = (float)(System.Math.Atan((double)(offsetY / offsetX)) * 180.0 / 3.1415926535897931);
				}
			}
			else if (adjustX < 0f && adjustY > 0f)
			{
				if (offsetY > ShapeData.GetHeight() / 2f)
				{
					tipAngle = 90f + (float)(System.Math.Atan((double)((ShapeData.GetWidth() / 2f + offsetX) / (offsetY - ShapeData.GetHeight() / 2f))) * 180.0 / 3.1415926535897931);
				}
				else
				{
					tipAngle = 180f + (float)(System.Math.Atan((double)((ShapeData.GetHeight() / 2f - offsetY) / (offsetX + ShapeData.GetWidth() / 2f))) * 180.0 / 3.1415926535897931);
				}
			}
			else if (adjustX < 0f && adjustY < 0f)
			{
				tipAngle = 180f + (float)(System.Math.Atan((double)((ShapeData.GetHeight() / 2f + offsetY) / (offsetX + ShapeData.GetWidth() / 2f))) * 180.0 / 3.1415926535897931);
			}
			else if (offsetX > ShapeData.GetWidth() / 2f)
			{
				tipAngle = 360f - (float)(System.Math.Atan((double)((ShapeData.GetHeight() / 2f + offsetY) / (offsetX - ShapeData.GetWidth() / 2f))) * 180.0 / 3.1415926535897931);
			}
			else
			{
				tipAngle = 180f + (float)(System.Math.Atan((double)((ShapeData.GetHeight() / 2f + offsetY) / (ShapeData.GetWidth() / 2f - offsetX))) * 180.0 / 3.1415926535897931);
			}
			// Each sector sets the body rectangle. It uses ShapeData's bounds where the outline
			// leaves the body in place, and otherwise the same size moved by the same offsets the
			// outline applies.
			System.Drawing.RectangleF labelArea = default(System.Drawing.RectangleF);
			if (tipAngle > 0f && tipAngle < 90f - diagonalAngle)
			{
				labelArea = ShapeData.GetBounds();
			}
			else if (tipAngle >= 90f - diagonalAngle && tipAngle < 90f)
			{
				labelArea = ShapeData.GetBounds();
			}
			else if (tipAngle > 90f && tipAngle < 90f + diagonalAngle)
			{
				if (adjustX < 0f)
				{
					float shiftX = offsetX;
					// This matches the outline's body in this sector, which is moved right by
					// offsetX.
					labelArea = new System.Drawing.RectangleF(ShapeData.GetLeft() + shiftX, ShapeData.GetTop(), ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
				}
				else
				{
					labelArea = ShapeData.GetBounds();
				}
			}
			else if (tipAngle >= 90f + diagonalAngle && tipAngle < 180f)
			{
				float shiftX = offsetX;
				labelArea = new System.Drawing.RectangleF(ShapeData.GetLeft() + shiftX, ShapeData.GetTop(), ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
			}
			else if (tipAngle >= 180f && tipAngle < 180f + (90f - diagonalAngle))
			{
				if (adjustY < 0f)
				{
					float shiftX = offsetX;
					float shiftY = offsetY;
					// Both offsets apply, matching the outline's body moved right and down. For
					// example, offsets of 20 and 30 on a box at (0, 0) give a label area at (20,
					// 30) with the original width and height.
					labelArea = new System.Drawing.RectangleF(ShapeData.GetLeft() + shiftX, ShapeData.GetTop() + shiftY, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
				}
				else
				{
					float shiftX = offsetX;
					labelArea = new System.Drawing.RectangleF(ShapeData.GetLeft() + shiftX, ShapeData.GetTop(), ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
				}
			}
			else if (tipAngle >= 180f + (90f - diagonalAngle) && tipAngle < 270f)
			{
				if (adjustX < 0f)
				{
					float shiftX = offsetX;
					float shiftY = offsetY;
					labelArea = new System.Drawing.RectangleF(ShapeData.GetLeft() + shiftX, ShapeData.GetTop() + shiftY, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
				}
				else
				{
					float shiftY = offsetY;
					labelArea = new System.Drawing.RectangleF(ShapeData.GetLeft(), ShapeData.GetTop() + shiftY, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
				}
			}
			else if (tipAngle >= 270f && tipAngle < 270f + diagonalAngle)
			{
				// The label area moves down by offsetY, as the outline's body does in this sector.
				float shiftY = offsetY;
				labelArea = new System.Drawing.RectangleF(ShapeData.GetLeft(), ShapeData.GetTop() + shiftY, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
			}
			else if (tipAngle >= 270f + diagonalAngle && tipAngle < 360f)
			{
				if (adjustY < 0f)
				{
					float shiftY = offsetY;
					labelArea = new System.Drawing.RectangleF(ShapeData.GetLeft(), ShapeData.GetTop() + shiftY, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
				}
				else
				{
					labelArea = ShapeData.GetBounds();
				}
			}
			// RectangleF is a struct, so this is a copy, and the insets below leave labelArea
			// untouched.
			System.Drawing.RectangleF textBounds = labelArea;
			if (!ShapeData.GetOutlineStyle().IsNone())
			{
				// Insets by half the outline width on every side so the text clears the stroke.
				// For example, width 4 moves each edge in by 2, making the area 4 narrower and 4
				// shorter.
				textBounds.Inflate(-(ShapeData.GetOutlineStyle().GetWidth() / 2f), -(ShapeData.GetOutlineStyle().GetWidth() / 2f));
			}
			float padding = Diagram.Rendering2.ShapeRenderer.GetFontPadding(ShapeData.GetFont());
			// The alignment value comes from GetStartArrow. Left and BottomLeft shift the
			// rectangle right by the font padding without narrowing it; Right and BottomRight
			// narrow it instead; any other value leaves it as is.
			if (ShapeData.GetStartArrow() == Shapes8.TextAlignment.Left || ShapeData.GetStartArrow() == Shapes8.TextAlignment.BottomLeft)
			{
				textBounds.X += padding;
			}
			else if (ShapeData.GetStartArrow() == Shapes8.TextAlignment.Right || ShapeData.GetStartArrow() == Shapes8.TextAlignment.BottomRight)
			{
				textBounds.Width -= padding;
			}
			// The label is drawn into the inset, padded rectangle, with the text, fill, font,
			// colour and the two alignment values passed through unchanged.
			Diagram.Rendering2.ShapeRenderer.DrawLabel(GraphicsCanvas, ShapeData, textBounds, ShapeData.GetText(), ShapeData.GetFillStyle(), ShapeData.GetFont(), ShapeData.GetColor(), ShapeData.GetStartArrow(), ShapeData.GetEndArrow());
		}
	}
}
