/*
 * Draws a filled, outlined rectangle with two small ellipses and a mouth stroke that is either an
 * arc or a straight line, then the shape's text. Sizes are fractions of Format.Bounds(), the arc's
 * bend comes from the first kcd adjustment, and smoothing is anti-aliased during drawing and
 * restored afterwards.
 */
using App.Diagrams.Rendering;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Drawing.Gauges
{
	internal class DialGauge : ShapeRendering5.ShapeRenderer
	{
		internal DialGauge(Graphics2.RenderContext transformedGeometry, float offsetX, float offsetY, Diagramming.DiagramShape strokeDashType) : base(transformedGeometry, offsetX, offsetY, strokeDashType)
		{
		}

		internal override void Draw()
		{
			// A true result draws nothing, text included.
			if (Config2.FeatureFlags.atbg(12288))
			{
				return;
			}
			SmoothingMode smoothingMode = Graphics.imethod_54();
			Graphics.imethod_55(SmoothingMode.AntiAlias);
			RectangleF rect = new RectangleF(Left, Top, Format.Bounds().Width, Format.Bounds().Height);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(rect);
			Brush brush = DiagramRenderer.CreatePathBrush(Format.Style(), graphicsPath);
			Pen pen = DiagramRenderer.CreateLinePen(Format.Stroke());
			Graphics.iau(brush, rect);
			Graphics.imethod_9(pen, rect);
			Format.Style().GetFillColor();
			// Each ellipse is a tenth of the width and height, placed 30% down and 30% or 60%
			// across, plus TextInsetLeft on both axes.
			Graphics.FillEllipse(brush, Format.Left() + Format.Bounds().Width * 0.3f + TextInsetLeft, Format.Top() + Format.Bounds().Height * 0.3f + TextInsetLeft, Format.Bounds().Width * 0.1f, Format.Bounds().Height * 0.1f);
			Graphics.imethod_10(pen, Format.Left() + Format.Bounds().Width * 0.3f + TextInsetLeft, Format.Top() + Format.Bounds().Height * 0.3f + TextInsetLeft, Format.Bounds().Width * 0.1f, Format.Bounds().Height * 0.1f);
			Graphics.FillEllipse(brush, Format.Left() + Format.Bounds().Width * 0.6f + TextInsetLeft, Format.Top() + Format.Bounds().Height * 0.3f + TextInsetLeft, Format.Bounds().Width * 0.1f, Format.Bounds().Height * 0.1f);
			Graphics.imethod_10(pen, Format.Left() + Format.Bounds().Width * 0.6f + TextInsetLeft, Format.Top() + Format.Bounds().Height * 0.3f + TextInsetLeft, Format.Bounds().Width * 0.1f, Format.Bounds().Height * 0.1f);
			// The mouth box spans 2/9 to 7/9 of the width and 7/10 to 8/10 of the height.
			float mouthLeft = 2f * Format.Bounds().Width / 9f;
			float mouthTop = 7f * Format.Bounds().Height / 10f;
			float mouthWidth = 5f * Format.Bounds().Width / 9f;
			float mouthHeight = 1f * Format.Bounds().Height / 10f;
			float curve = 0f;
			float radius = 0f;
			float halfSweep = 0f;
			// kcd[0] is in 1/10000ths of the mouth height, so 5000 matches the default of half the
			// height; its sign picks the arc direction.
			curve = ((Format.extra == null || Format.extra.kcd.Count <= 0) ? (0.5f * mouthHeight) : (Convert.ToSingle(Format.extra.kcd[0]) / 10000f * mouthHeight));
			float curveDepth = Math.Abs(curve);
			if (curveDepth != 0f)
			{
				// Radius is curveDepth + mouthWidth²/(16·curveDepth), which is never below
				// mouthWidth/2, so Asin gets at most 1. For example, width 50 and depth 5 give
				// radius 36.25 and halfSweep about 43.6°.
				radius = (16f * curveDepth * curveDepth + mouthWidth * mouthWidth) / 16f / curveDepth;
				halfSweep = Convert.ToSingle(180.0 * Math.Asin(mouthWidth / 2f / radius) / Math.PI);
			}
			// A negative value draws the top of a circle whose highest point is curveDepth above
			// the box middle, a positive value draws the bottom of a circle whose lowest point is
			// curveDepth below it, and zero draws a straight line across the middle.
			if (curve < 0f)
			{
				Graphics.imethod_5(pen, mouthLeft + mouthWidth / 2f - radius + TextInsetLeft + Format.Left(), mouthTop + mouthHeight / 2f - curveDepth + TextInsetLeft + Format.Top(), 2f * radius, 2f * radius, 270f - halfSweep, 2f * halfSweep);
			}
			else if (curve > 0f)
			{
				Graphics.imethod_5(pen, mouthLeft + mouthWidth / 2f - radius + TextInsetLeft + Format.Left(), mouthTop + mouthHeight / 2f + curveDepth - 2f * radius + TextInsetLeft + Format.Top(), 2f * radius, 2f * radius, 90f - halfSweep, 2f * halfSweep);
			}
			else
			{
				Graphics.imethod_16(pen, mouthLeft + TextInsetLeft + Format.Left(), mouthTop + mouthHeight / 2f + TextInsetLeft + Format.Top(), mouthLeft + mouthWidth + TextInsetLeft + Format.Left(), mouthTop + mouthHeight / 2f + TextInsetLeft + Format.Top());
			}
			base.DrawText();
			Graphics.imethod_55(smoothingMode);
		}
	}
}
