/*
 * Draws a pie slice and its arc, taking the start and end angles from the first two extra values
 * of the format. The slice is filled when the style is not empty and the arc is stroked when the
 * stroke is not empty; the text follows both. Each part repeats the same conversion: a value
 * becomes value / 60,000 degrees, and the sweep runs from start to end, wrapping through 0 only
 * when the two values fall in different quarter bands. A missing or non-positive start value
 * selects a fixed quarter from 270 to 360 degrees instead. Nothing is drawn unless feature 12140
 * is enabled.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Config2;
using Graphics2;
using App.Diagrams.Rendering;
namespace PieShapes
{
    internal class PieShape : ShapeRendering5.ShapeRenderer
    {
        internal PieShape(RenderContext graphics, float x, float y, Diagramming.DiagramShape drawingContext)
            : base(graphics, x, y, drawingContext)
        {
        }

        internal override void Draw()
        {
            if (FeatureFlags.IsEnabled(12140))
            {
                // The mode saved here is restored just before the text is drawn.
                SmoothingMode smoothingMode = this.Graphics.GetSmoothingMode();
                this.Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
                // The origin is TextInsetTop and TextInsetRight and the size comes from the format
                // bounds; the fill and the outline both use this rectangle.
                RectangleF rect = new RectangleF(this.TextInsetTop, this.TextInsetRight, this.Format.Bounds().Width, this.Format.Bounds().Height);
                Pen pen = DiagramRenderer.CreateLinePen(this.Format.Stroke());
                // These angle variables are shared by the fill and stroke sections, so anything
                // the fill section computed carries into the stroke section wherever that section
                // leaves a variable unset.
                float startValue = 0f;
                float endValue = 0f;
                float sweepAngle = 0f;
                float pieStart = 0f;
                float startAngle = 0f;
                float endAngle = 0f;
                if (!this.Format.Style().IsEmpty())
                {
                    GraphicsPath graphicsPath = new GraphicsPath();
                    if (this.Format.extra != null)
                    {
                        // Both values are needed; with fewer than two, startValue is 0 and the
                        // fixed wedge is drawn whatever endValue holds.
                        if (this.Format.extra.Values.Count > 1)
                        {
                            startValue = Convert.ToSingle(this.Format.extra.Values[0]);
                            endValue = Convert.ToSingle(this.Format.extra.Values[1]);
                        }
                        else
                        {
                            startValue = 0f;
                        }
                    }
                    else
                    {
                        startValue = 0f;
                    }
                    // Only startValue decides this: a start of 0 with an end of 5,400,000 still
                    // gives the fixed wedge.
                    if (startValue <= 0f)
                    {
                        // GDI+ measures angles clockwise from the positive x-axis, so 270 is
                        // straight up and the 90-degree sweep covers the top-right quarter. The
                        // two lines then run from the right edge's midpoint to the centre and up
                        // to the top midpoint, closing the wedge.
                        graphicsPath.AddArc(rect, 270f, 90f);
                        graphicsPath.AddLine(this.TextInsetTop + rect.Width, this.TextInsetRight + rect.Height / 2f, this.TextInsetTop + rect.Width / 2f, this.TextInsetRight + rect.Height / 2f);
                        graphicsPath.AddLine(this.TextInsetTop + rect.Width / 2f, this.TextInsetRight + rect.Height / 2f, this.TextInsetTop + rect.Width / 2f, this.TextInsetRight);
                    }
                    else
                    {
                        // Every band divides by its upper limit and multiplies by that many
                        // degrees, so each reduces to value / 60,000; 8,100,000 gives 135 degrees.
                        // A negative value, or one above 21,600,000, matches no band and leaves
                        // the angle unchanged: 0, unless it was set earlier.
                        if (startValue >= 0f && startValue <= 5400000f)
                        {
                            startAngle = startValue / 5400000f * 90f;
                        }
                        else if (startValue >= 5400000f && startValue <= 1.08E+07f)
                        {
                            startAngle = startValue / 1.08E+07f * 180f;
                        }
                        else if (startValue >= 1.08E+07f && startValue <= 1.62E+07f)
                        {
                            startAngle = startValue / 1.62E+07f * 270f;
                        }
                        else if (startValue >= 1.62E+07f && startValue <= 2.16E+07f)
                        {
                            startAngle = startValue / 2.16E+07f * 360f;
                        }
                        if (endValue >= 0f && endValue <= 5400000f)
                        {
                            endAngle = endValue / 5400000f * 90f;
                        }
                        else if (endValue >= 5400000f && endValue <= 1.08E+07f)
                        {
                            endAngle = endValue / 1.08E+07f * 180f;
                        }
                        else if (endValue >= 1.08E+07f && endValue <= 1.62E+07f)
                        {
                            endAngle = endValue / 1.62E+07f * 270f;
                        }
                        else if (endValue >= 1.62E+07f && endValue <= 2.16E+07f)
                        {
                            endAngle = endValue / 2.16E+07f * 360f;
                        }
                        pieStart = startAngle;
                        // When both values fall in the same band the sweep is plain end minus
                        // start, even if negative. Start 4,800,000 (80 degrees) and end 600,000
                        // (10 degrees) give -70, which GDI+ draws counter-clockwise.
                        if (startValue >= 0f && startValue <= 5400000f && endValue >= 0f && endValue <= 5400000f)
                        {
                            sweepAngle = endAngle - startAngle;
                        }
                        else if (startValue >= 5400000f && startValue <= 1.08E+07f && endValue >= 5400000f && endValue <= 1.08E+07f)
                        {
                            sweepAngle = endAngle - startAngle;
                        }
                        else if (startValue >= 1.08E+07f && startValue <= 1.62E+07f && endValue >= 1.08E+07f && endValue <= 1.62E+07f)
                        {
                            sweepAngle = endAngle - startAngle;
                        }
                        else if (startValue >= 1.62E+07f && startValue <= 2.16E+07f && endValue >= 1.62E+07f && endValue <= 2.16E+07f)
                        {
                            sweepAngle = endAngle - startAngle;
                        }
                        else if (endAngle - startAngle < 0f)
                        {
                            sweepAngle = 360f - Math.Abs(endAngle - startAngle);
                        }
                        else
                        {
                            sweepAngle = endAngle - startAngle;
                        }
                        // AddPie gets an integer Rectangle here, so the bounds are truncated, e.g.
                        // a width of 120.7 becomes 120; the stroked arc below keeps the float
                        // rectangle.
                        Rectangle rect2 = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
                        graphicsPath.AddPie(rect2, pieStart, sweepAngle);
                    }
                    // The brush is built from the finished path, and that path is filled with it.
                    Brush brush = DiagramRenderer.CreatePathBrush(this.Format.Style(), graphicsPath);
                    this.Graphics.FillPath(brush, graphicsPath);
                }
                if (!this.Format.Stroke().IsEmpty())
                {
                    GraphicsPath graphicsPath2 = new GraphicsPath();
                    // Here a null extra and an extra with fewer than two values share one test;
                    // either way startValue is 0 and the fixed arc is drawn.
                    if (this.Format.extra != null && this.Format.extra.Values.Count > 1)
                    {
                        startValue = Convert.ToSingle(this.Format.extra.Values[0]);
                        endValue = Convert.ToSingle(this.Format.extra.Values[1]);
                    }
                    else
                    {
                        startValue = 0f;
                    }
                    // The outline adds only the arc, with no radius lines, so a stroked default
                    // shape is just the quarter curve from 270 to 360 degrees.
                    if (startValue <= 0f)
                    {
                        graphicsPath2.AddArc(rect, 270f, 90f);
                    }
                    else
                    {
                        if (startValue >= 0f && startValue <= 5400000f)
                        {
                            startAngle = startValue / 5400000f * 90f;
                        }
                        else if (startValue >= 5400000f && startValue <= 1.08E+07f)
                        {
                            startAngle = startValue / 1.08E+07f * 180f;
                        }
                        else if (startValue >= 1.08E+07f && startValue <= 1.62E+07f)
                        {
                            startAngle = startValue / 1.62E+07f * 270f;
                        }
                        else if (startValue >= 1.62E+07f && startValue <= 2.16E+07f)
                        {
                            startAngle = startValue / 2.16E+07f * 360f;
                        }
                        if (endValue >= 0f && endValue <= 5400000f)
                        {
                            endAngle = endValue / 5400000f * 90f;
                        }
                        else if (endValue >= 5400000f && endValue <= 1.08E+07f)
                        {
                            endAngle = endValue / 1.08E+07f * 180f;
                        }
                        else if (endValue >= 1.08E+07f && endValue <= 1.62E+07f)
                        {
                            endAngle = endValue / 1.62E+07f * 270f;
                        }
                        else if (endValue >= 1.62E+07f && endValue <= 2.16E+07f)
                        {
                            endAngle = endValue / 2.16E+07f * 360f;
                        }
                        pieStart = startAngle;
                        if (startValue >= 0f && startValue <= 5400000f && endValue >= 0f && endValue <= 5400000f)
                        {
                            sweepAngle = endAngle - startAngle;
                        }
                        else if (startValue >= 5400000f && startValue <= 1.08E+07f && endValue >= 5400000f && endValue <= 1.08E+07f)
                        {
                            sweepAngle = endAngle - startAngle;
                        }
                        else if (startValue >= 1.08E+07f && startValue <= 1.62E+07f && endValue >= 1.08E+07f && endValue <= 1.62E+07f)
                        {
                            sweepAngle = endAngle - startAngle;
                        }
                        else if (startValue >= 1.62E+07f && startValue <= 2.16E+07f && endValue >= 1.62E+07f && endValue <= 2.16E+07f)
                        {
                            sweepAngle = endAngle - startAngle;
                        }
                        else if (endAngle - startAngle < 0f)
                        {
                            sweepAngle = 360f - Math.Abs(endAngle - startAngle);
                        }
                        else
                        {
                            sweepAngle = endAngle - startAngle;
                        }
                        // The same sweep rules as the fill apply, but AddArc takes the float
                        // rectangle, so the outline can sit a fraction of a unit off the truncated
                        // fill.
                        graphicsPath2.AddArc(rect, pieStart, sweepAngle);
                    }
                    this.Graphics.DrawPath(pen, graphicsPath2);
                }
                // Smoothing is restored before the text, so the text is drawn with the caller's
                // original smoothing mode.
                this.Graphics.SetSmoothingMode(smoothingMode);
                base.DrawText();
            }
        }
    }
}
