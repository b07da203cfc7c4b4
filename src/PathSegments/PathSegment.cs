/*
 * Turns one list of drawing commands into a GDI+ path, reading each coordinate through a
 * ShapeBuilder from the table it computed. CreatePath walks Commands in order with one shared
 * cursor into Operands and tracks the current point. When WidthRef or HeightRef is positive,
 * coordinates are scaled by width or height over it, then shifted by left and top. Arcs are placed
 * from the current point and remapped when the two scales differ; quadratic curves become cubic
 * ones.
 */
using bho;
using bpd;
using pu;
using PathEngine;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PathSegments
{
	internal class PathSegment
	{
		/// <summary>
		/// Consumed in order: two per MoveTo or LineTo, four per ArcTo or QuadBezierTo, six per
		/// CubicBezierTo, and none for Close.
		/// </summary>
		internal long[] Operands;

		internal PointKind[] Commands;

		/// <summary>
		/// Size of the coordinate space; 0 or less uses coordinates unscaled.
		/// </summary>
		internal long WidthRef;

		internal long HeightRef;

		internal PathFillMode Alignment;

		internal bool IsScaledX;

		internal bool IsScaledY;

		internal PathSegment(PointKind[] commands, long[] operands, long widthRef, long heightRef, PathFillMode alignment, bool isScaledX, bool isScaledY)
		{
			this.Alignment = PathFillMode.Normal;
			this.IsScaledX = true;
			this.IsScaledY = true;
			this.WidthRef = widthRef;
			this.HeightRef = heightRef;
			this.Commands = commands;
			this.Operands = operands;
			this.Alignment = alignment;
			this.IsScaledX = isScaledX;
			this.IsScaledY = isScaledY;
		}

		public GraphicsPath CreatePath(ShapeBuilder builder, double[] values, PointFlags[] flags, float left, float top, float width, float height, out bool closed)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			int operand = 0;
			float x = 0f;
			float y = 0f;
			long widthDivisor = this.GetWidthDivisor();
			long heightDivisor = this.GetHeightDivisor();
			float scaleX = 1f;
			float scaleY = 1f;
			if (this.WidthRef > 0L)
			{
				// WidthRef 21600 and width 216 give scaleX 0.01, so an operand of 10800 lands at
				// left + 108.
				scaleX = width / (float)widthDivisor;
			}
			if (this.HeightRef > 0L)
			{
				scaleY = height / (float)heightDivisor;
			}
			closed = false;
			PointKind[] array = this.Commands;
			for (int i = 0; i < array.Length; i++)
			{
				switch (array[i])
				{
				// closed reports whether any figure was closed, not just the last.
				case PointKind.Close:
					graphicsPath.CloseFigure();
					closed = true;
					break;
				case PointKind.MoveTo:
					// MoveTo draws nothing; it starts a figure and sets the point the next command
					// begins from.
					graphicsPath.StartFigure();
					x = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleX + left;
					y = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleY + top;
					break;
				case PointKind.LineTo:
				{
					float endX = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleX + left;
					float endY = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleY + top;
					graphicsPath.AddLine(x, y, endX, endY);
					x = endX;
					y = endY;
					break;
				}
				case PointKind.ArcTo:
				{
					// Radii are scaled but not shifted, since they are lengths; the angles come in
					// degrees through ReadValueScaled.
					float radiusX = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleX;
					float radiusY = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleY;
					float startAngle = builder.ReadValueScaled(values, flags, this.Operands[operand++]);
					float sweepAngle = builder.ReadValueScaled(values, flags, this.Operands[operand++]);
					// Radii near zero add no arc and keep the current point, though their four
					// operands are still consumed.
					if (Math.Abs(radiusX) + Math.Abs(radiusY) < 0.005)
					{
						break;
					}
					double start = startAngle / 180f * 3.1415926535897931;
					// When the two scales differ by more than 0.01 percent, the angles are mapped
					// through the stretch. With scaleX 2 and scaleY 1, a start of 45 degrees
					// becomes atan2(sin 45, 2 cos 45), about 26.57 degrees. A remapped sweep whose
					// sign flipped is moved by 360 so the arc keeps its direction.
					if (scaleX / scaleY < 0.9999 || scaleX / scaleY > 1.0001)
					{
						double end = (startAngle + sweepAngle) / 180f * 3.1415926535897931;
						start = Math.Atan2(Math.Sin(start) * scaleY, Math.Cos(start) * scaleX);
						startAngle = (float)(start * 180.0 / 3.1415926535897931);
						end = Math.Atan2(Math.Sin(end) * scaleY, Math.Cos(end) * scaleX);
						float sweep = (float)(end * 180.0 / 3.1415926535897931) - startAngle;
						if (Math.Abs(sweepAngle) >= 360f)
						{
							// A full turn keeps its original sweep, since its mapped ends coincide.
						}
						else if (sweepAngle < 0f && sweep > 0f)
						{
							sweepAngle = sweep - 360f;
						}
						else if (sweepAngle > 0f && sweep < 0f)
						{
							sweepAngle = sweep + 360f;
						}
						else
						{
							sweepAngle = sweep;
						}
					}
					double cos = Math.Cos(start);
					double sin = Math.Sin(start);
					// The current point is taken to lie on the ellipse at the start angle. radius
					// is the ellipse's distance from its center in that direction, so the center
					// is the current point minus that vector. Radii 10 and 10 at start 0 from
					// (50,20) give radius 10 and center (40,20).
					double radius = Math.Sqrt(1.0 / (cos * cos / (double)radiusX / (double)radiusX + sin * sin / (double)radiusY / (double)radiusY));
					float centerX = (float)((double)x - cos * radius);
					float centerY = (float)((double)y - sin * radius);
					graphicsPath.AddArc(centerX - radiusX, centerY - radiusY, radiusX * 2f, radiusY * 2f, startAngle, sweepAngle);
					// The arc's end, the last path point, becomes the current point; a path with
					// fewer than two points resets it to 0,0.
					if (graphicsPath.PointCount < 2)
					{
						x = (y = 0f);
					}
					else
					{
						PointF pointF = graphicsPath.PathPoints[graphicsPath.PointCount - 1];
						x = pointF.X;
						y = pointF.Y;
					}
					break;
				}
				case PointKind.QuadBezierTo:
				{
					float controlX = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleX + left;
					float controlY = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleY + top;
					float endX = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleX + left;
					float endY = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleY + top;
					// Each cubic control lies two thirds of the way from an end point toward the
					// quadratic control; from (0,0) through (30,60) to (90,0) this gives (20,40)
					// and (50,40).
					graphicsPath.AddBezier(x, y, x + (controlX - x) * 2f / 3f, y + (controlY - y) * 2f / 3f, endX + (controlX - endX) * 2f / 3f, endY + (controlY - endY) * 2f / 3f, endX, endY);
					x = endX;
					y = endY;
					break;
				}
				case PointKind.CubicBezierTo:
				{
					float control1X = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleX + left;
					float control1Y = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleY + top;
					float control2X = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleX + left;
					float control2Y = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleY + top;
					float endX = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleX + left;
					float endY = builder.ReadValue(values, flags, this.Operands[operand++]) * scaleY + top;
					graphicsPath.AddBezier(x, y, control1X, control1Y, control2X, control2Y, endX, endY);
					x = endX;
					y = endY;
					break;
				}
				}
			}
			return graphicsPath;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal long GetWidthDivisor()
		{
			// Never returns 0, so the division in CreatePath stays defined.
			if (this.WidthRef <= 0L)
			{
				return 1L;
			}
			return this.WidthRef;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal long GetHeightDivisor()
		{
			if (this.HeightRef <= 0L)
			{
				return 1L;
			}
			return this.HeightRef;
		}
	}
}
