/*
 * Draws a cylinder from a separate elliptical cap plus a body whose ends are half ellipses of the
 * same cap height. Draw keeps the value returned by imethod_54, computes the cap height, and then
 * fills and strokes the same geometry in two passes chosen by Format.ZOrder. It calls the base
 * DrawText and finally hands the kept value back to imethod_55. ZOrder 1 and 4 put the cap at the
 * top, 2 and 3 at the bottom. When the cap height is non-zero, any other ZOrder fills and strokes
 * nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace App.Shapes.Cylinder
{
	internal class CylinderShape : ShapeRenderer
	{
		internal CylinderShape(RenderContext context, float x, float y, DiagramShape shape) : base(context, x, y, shape)
		{
		}

		internal override void Draw()
		{
			float left = base.TextInsetTop;
			float top = base.TextInsetRight;
			float width = this.Format.Bounds().Width;
			float height = this.Format.Bounds().Height;
			RectangleF bounds = new RectangleF(left, top, width, height);
			// This value is kept so it can be passed back to imethod_55 at the very end, after the
			// text is drawn.
			SmoothingMode smoothingMode = Graphics.imethod_54();
			Graphics.imethod_55(SmoothingMode.AntiAlias);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(bounds);
			Brush brush = DiagramRenderer.CreatePathBrush(this.Format.Style(), graphicsPath);
			Pen pen = DiagramRenderer.CreateLinePen(this.Format.Stroke());
			float capHeight = 0f;
			if (this.Format.extra != null)
			{
				if (this.Format.extra.kcd.Count > 0)
				{
					// An adjustment value scales the shorter side in hundred-thousandths, but the
					// fallback uses 0.17 of the height alone. For a 100 by 200 shape, a value of
					// 25000 gives 25, while the fallback gives 34.
					capHeight = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(this.Format.extra.kcd[0]) / 100000f;
				}
				else
				{
					capHeight = bounds.Height * 0.17f;
				}
			}
			else
			{
				capHeight = bounds.Height * 0.17f;
			}
			// Both passes share this array, and each case overwrites all four entries before using
			// them.
			PointF[] corners = new PointF[4];
			if (!this.Format.Style().GetIsNone())
			{
				if (capHeight == 0f)
				{
					// A zero cap height skips the ellipses and fills just the bounds rectangle.
					Graphics.iba(brush, bounds);
				}
				else
				{
					switch (this.Format.ZOrder)
					{
					case 1:
					{
						// Top-cap layout: the cap occupies the first capHeight of the bounds. The
						// side lines run between the centre lines of the top and bottom ellipses,
						// which for height 100 and cap 17 means from 8.5 to 91.5 below top.
						RectangleF capRect = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
						corners[0] = new PointF(left, capHeight / 2f + top);
						corners[1] = new PointF(bounds.Width + left, capHeight / 2f + top);
						corners[2] = new PointF(bounds.Width + left, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + top);
						corners[3] = new PointF(left, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + top);
						Graphics.iau(brush, capRect);
						GraphicsPath bodyPath = new GraphicsPath();
						// The body traces the top ellipse's lower half from right to left, then
						// down the left side. It then follows the bottom ellipse's lower half from
						// left to right through the negative sweep, then up the right side.
						bodyPath.AddArc(capRect, 0f, 180f);
						bodyPath.AddLine(corners[0], corners[3]);
						capRect.Y = capHeight + (bounds.Height - 2f * capHeight + top);
						bodyPath.AddArc(capRect, 180f, -180f);
						bodyPath.AddLine(corners[2], corners[1]);
						bodyPath.CloseFigure();
						Graphics.FillPath(brush, bodyPath);
						break;
					}
					case 2:
					{
						// Bottom-cap layout: the cap sits in the last capHeight of the bounds, and
						// arcRect starts there too before it is moved to the top.
						RectangleF capRect = new RectangleF(left, top + height - capHeight, width, capHeight);
						RectangleF arcRect = new RectangleF(left, top + height - capHeight, width, capHeight);
						corners[0] = new PointF(left, height - capHeight / 2f + top);
						corners[1] = new PointF(bounds.Width + left, height - capHeight / 2f + top);
						corners[2] = new PointF(bounds.Width + left, capHeight / 2f + top);
						corners[3] = new PointF(left, capHeight / 2f + top);
						Graphics.iau(brush, capRect);
						GraphicsPath bodyPath = new GraphicsPath();
						// The body takes the bottom ellipse's upper half from right to left, rises
						// up the left side, follows the top ellipse's upper half from left to
						// right, and drops down the right side.
						bodyPath.AddArc(arcRect, 0f, -180f);
						bodyPath.AddLine(corners[0], corners[3]);
						arcRect.Y = top;
						bodyPath.AddArc(arcRect, 180f, 180f);
						bodyPath.AddLine(corners[2], corners[1]);
						bodyPath.CloseFigure();
						Graphics.FillPath(brush, bodyPath);
						break;
					}
					case 3:
					{
						// ZOrder 3 repeats the bottom-cap geometry of case 2 exactly.
						RectangleF capRect = new RectangleF(left, top + height - capHeight, width, capHeight);
						RectangleF arcRect = new RectangleF(left, top + height - capHeight, width, capHeight);
						corners[0] = new PointF(left, height - capHeight / 2f + top);
						corners[1] = new PointF(bounds.Width + left, height - capHeight / 2f + top);
						corners[2] = new PointF(bounds.Width + left, capHeight / 2f + top);
						corners[3] = new PointF(left, capHeight / 2f + top);
						Graphics.iau(brush, capRect);
						GraphicsPath bodyPath = new GraphicsPath();
						bodyPath.AddArc(arcRect, 0f, -180f);
						bodyPath.AddLine(corners[0], corners[3]);
						arcRect.Y = top;
						bodyPath.AddArc(arcRect, 180f, 180f);
						bodyPath.AddLine(corners[2], corners[1]);
						bodyPath.CloseFigure();
						Graphics.FillPath(brush, bodyPath);
						break;
					}
					case 4:
					{
						// ZOrder 4 repeats the top-cap geometry of case 1 exactly.
						RectangleF capRect = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
						corners[0] = new PointF(left, capHeight / 2f + top);
						corners[1] = new PointF(bounds.Width + left, capHeight / 2f + top);
						corners[2] = new PointF(bounds.Width + left, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + top);
						corners[3] = new PointF(left, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + top);
						Graphics.iau(brush, capRect);
						GraphicsPath bodyPath = new GraphicsPath();
						bodyPath.AddArc(capRect, 0f, 180f);
						bodyPath.AddLine(corners[0], corners[3]);
						capRect.Y = capHeight + (bounds.Height - 2f * capHeight + top);
						bodyPath.AddArc(capRect, 180f, -180f);
						bodyPath.AddLine(corners[2], corners[1]);
						bodyPath.CloseFigure();
						Graphics.FillPath(brush, bodyPath);
						break;
					}
					}
				}
			}
			if (!this.Format.Stroke().IsEmpty())
			{
				if (capHeight == 0f)
				{
					// With no cap, this call receives the bounds cast to int, so any fractional
					// part of the insets or sizes is dropped.
					Graphics.ial(pen, (int)left, (int)top, (int)width, (int)height);
				}
				else
				{
					switch (this.Format.ZOrder)
					{
					case 1:
					{
						// The stroke pass rebuilds the cap rectangle and corners of the matching
						// fill case. It gives imethod_9, imethod_4 and imethod_15 the same
						// rectangles, arc angles and corner pairs the fill path used.
						RectangleF capRect = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
						corners[0] = new PointF(left, capHeight / 2f + top);
						corners[1] = new PointF(bounds.Width + left, capHeight / 2f + top);
						corners[2] = new PointF(bounds.Width + left, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + top);
						corners[3] = new PointF(left, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + top);
						Graphics.imethod_9(pen, capRect);
						Graphics.imethod_4(pen, capRect, 0f, 180f);
						Graphics.imethod_15(pen, corners[0], corners[3]);
						capRect.Y = capHeight + (bounds.Height - 2f * capHeight + top);
						Graphics.imethod_4(pen, capRect, 180f, -180f);
						Graphics.imethod_15(pen, corners[2], corners[1]);
						break;
					}
					case 2:
					{
						RectangleF capRect = new RectangleF(left, top + height - capHeight, width, capHeight);
						RectangleF arcRect = new RectangleF(left, top + height - capHeight, width, capHeight);
						corners[0] = new PointF(left, height - capHeight / 2f + top);
						corners[1] = new PointF(bounds.Width + left, height - capHeight / 2f + top);
						corners[2] = new PointF(bounds.Width + left, capHeight / 2f + top);
						corners[3] = new PointF(left, capHeight / 2f + top);
						// As in the fill pass, arcRect starts at the bottom and is moved to the
						// top between the two arc calls, so these lines must stay in this order.
						Graphics.imethod_9(pen, capRect);
						Graphics.imethod_4(pen, arcRect, 0f, -180f);
						Graphics.imethod_15(pen, corners[0], corners[3]);
						arcRect.Y = top;
						Graphics.imethod_4(pen, arcRect, 180f, 180f);
						Graphics.imethod_15(pen, corners[2], corners[1]);
						break;
					}
					case 3:
					{
						RectangleF capRect = new RectangleF(left, top + height - capHeight, width, capHeight);
						RectangleF arcRect = new RectangleF(left, top + height - capHeight, width, capHeight);
						corners[0] = new PointF(left, height - capHeight / 2f + top);
						corners[1] = new PointF(bounds.Width + left, height - capHeight / 2f + top);
						corners[2] = new PointF(bounds.Width + left, capHeight / 2f + top);
						corners[3] = new PointF(left, capHeight / 2f + top);
						Graphics.imethod_9(pen, capRect);
						Graphics.imethod_4(pen, arcRect, 0f, -180f);
						Graphics.imethod_15(pen, corners[0], corners[3]);
						arcRect.Y = top;
						Graphics.imethod_4(pen, arcRect, 180f, 180f);
						Graphics.imethod_15(pen, corners[2], corners[1]);
						break;
					}
					case 4:
					{
						RectangleF capRect = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
						corners[0] = new PointF(left, capHeight / 2f + top);
						corners[1] = new PointF(bounds.Width + left, capHeight / 2f + top);
						corners[2] = new PointF(bounds.Width + left, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + top);
						corners[3] = new PointF(left, capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + top);
						Graphics.imethod_9(pen, capRect);
						Graphics.imethod_4(pen, capRect, 0f, 180f);
						Graphics.imethod_15(pen, corners[0], corners[3]);
						capRect.Y = capHeight + (bounds.Height - 2f * capHeight + top);
						Graphics.imethod_4(pen, capRect, 180f, -180f);
						Graphics.imethod_15(pen, corners[2], corners[1]);
						break;
					}
					}
				}
			}
			base.DrawText();
			Graphics.imethod_55(smoothingMode);
		}
	}
}
