/*
 * Builds the outline of a cross: the bounds with a square of side d cut from each corner, traced
 * as twelve points joined in order and closed. The cut size is the smaller of width and height
 * times the first option value over 21600, or times 0.24 without options. A cut of zero or less
 * gives the plain rectangle instead.
 */
using System;
using ShapeRendering.Bevels;
using ShapeRendering.Fills;
using ShapeRendering.Outlines;
using ShapeRendering.Borders;

namespace ShapeRendering.Paths
{
	/// <summary> 类别名称：十字形
	/// </summary>
	class RoundedCornerPathProvider:bjf.ShapeBase
	{
		internal RoundedCornerPathProvider(Graphics2.RenderContext cs, float fl, float fr, Diagram.Shape tm):base(cs, fl, fr, tm)
		{
		}



		/// <summary> 返回图形的轮廓。
		/// </summary>
		/// <param name="r">
		/// 图形的区域。
		/// </param>
		/// <returns>返回值:System.Drawing.Drawing2D.GraphicsPath，图形的轮廓。
		/// </returns>
		internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF r)
		{
			System.Drawing.Drawing2D.GraphicsPath bg = new System.Drawing.Drawing2D.GraphicsPath();
			System.Drawing.PointF[] by = new System.Drawing.PointF[12];
			float d = 0f;
			// With r 100 by 60 and no options, d is 60 × 0.24 = 14.4, so the top edge runs from
			// (14.4, 0) to (85.6, 0) relative to the origin.
			if (ShapeData.selection.Options.Count > 0)
				d = System.Math.Min(r.Width, r.Height) * System.Convert.ToSingle(((ayg.ShapeOption) ShapeData.selection.Options[0]).GetValue()) / 21600f;
			else
				d = System.Math.Min(r.Width, r.Height) * 0.24f;
			// Only this fallback uses r's own position; the cross points below are offset from
			// OriginX and OriginY and use only r's size.
			if (d <= 0)
			{
				bg.AddRectangle(r);
				bg.CloseFigure();
				return bg;
			}
			by[0] = new System.Drawing.PointF(OriginX, d + OriginY);
			by[1] = new System.Drawing.PointF(d + OriginX, d + OriginY);
			by[2] = new System.Drawing.PointF(d + OriginX, OriginY);
			by[3] = new System.Drawing.PointF(r.Width - d + OriginX, OriginY);
			by[4] = new System.Drawing.PointF(r.Width - d + OriginX, d + OriginY);
			by[5] = new System.Drawing.PointF(r.Width + OriginX, d + OriginY);
			by[6] = new System.Drawing.PointF(r.Width + OriginX, r.Height - d + OriginY);
			by[7] = new System.Drawing.PointF(r.Width - d + OriginX, r.Height - d + OriginY);
			by[8] = new System.Drawing.PointF(r.Width - d + OriginX, r.Height + OriginY);
			by[9] = new System.Drawing.PointF(d + OriginX, r.Height + OriginY);
			by[10] = new System.Drawing.PointF(d + OriginX, r.Height - d + OriginY);
			by[11] = new System.Drawing.PointF(OriginX, r.Height - d + OriginY);
			// Each point pair is one edge, going clockwise from the left end of the top-left
			// notch, and CloseFigure joins the last edge back to the first point.
			bg.AddLine(by[0], by[1]);
			bg.AddLine(by[1], by[2]);
			bg.AddLine(by[2], by[3]);
			bg.AddLine(by[3], by[4]);
			bg.AddLine(by[4], by[5]);
			bg.AddLine(by[5], by[6]);
			bg.AddLine(by[6], by[7]);
			bg.AddLine(by[7], by[8]);
			bg.AddLine(by[8], by[9]);
			bg.AddLine(by[9], by[10]);
			bg.AddLine(by[10], by[11]);
			bg.AddLine(by[11], by[0]);
			bg.CloseFigure();
			return bg;
		}
	}
}
