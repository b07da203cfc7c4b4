/*
 * Draws the 2D pie family (plain and exploded pies, pie-of-pie, bar-of-pie, and plain and exploded
 * doughnuts), then places and draws their data labels. RenderSeries picks the routine by chart
 * type; for plain and exploded pies it first runs DrawPie, which stores each label's rectangle and
 * mid angle on its DataLabel for the render pass to read back. Angles come in two forms: GDI+
 * degrees, clockwise from 3 o'clock, and math degrees, counter-clockwise, turned into screen
 * points as x = cx + r·cos and y = cy − r·sin. Slices exploded in RenderPie, RenderPieOfPie and
 * RenderBarOfPie are drawn under a translation from ApplyExplosion, which callers reset
 * afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using alf;
using AxisRoles;
using Canvas2;
using ced;
using ChartModel2;
using Charting.DataLabels;
using Charting.LabelItems;
using Charting.Labels3;
using Charting18;
using cie;
using cok;
using DataPoints2;
using dy;
using Graphics2;
using GraphicsUtilities;
using PointStore;
using SeriesList;
using SeriesModel;
using Stacking;

namespace Charting7
{
    /// <summary>
    /// Has no instance state: every member is static and works only from its parameters and the
    /// chart objects it is given, writing results back onto labels and points.
    /// </summary>
    internal struct PieChartRenderer
    {
        /// <summary>
        /// Length of a leader line's elbow as a fraction of the pie radius. A radius of 100 gives a
        /// 5-pixel elbow.
        /// </summary>
        private static float leaderLineRatio = 0.05f;
        private static float centerLabelRatio = 0.6f;

        ///<summary>根据ChartObjectType的不同，绘制相应类型图表</summary>
        internal static void RenderSeries(RenderContext context, Rectangle bounds, Series2 series)
        {
            ChartArea area = series.GetChartArea();
            SeriesCollection seriesCollection = area.GetSeriesCollection();
            AxisGroup axisGroup = series.GetAxisGroup();
            // sameTypeSeries is the whole list of series sharing this chart type and axis group.
            // It goes to the doughnut renderers, which draw one ring per entry with the first
            // entry innermost.
            IList sameTypeSeries = seriesCollection.GetSeries(axisGroup, new ChartType[] { series.Type });
            SeriesCollection collection = area.GetSeriesCollection();
            Series2 current = series;
            AxisGroup currentGroup = series.GetAxisGroup();
            ChartType[] types = new ChartType[] { series.Type };
            // The series' position among same-type series in its axis group decides whether
            // anything is drawn. Only position 0 renders, so several pie series draw a single pie,
            // while doughnuts draw every same-type series as rings in that one call.
            int index = collection.IndexOf(current, currentGroup, types);
            if (index == 0)
            {
                switch (series.Type)
                {
                    // Both 3D pie types return here without drawing anything.
                    case ChartType.Pie3D:
                        {
                            return;
                        }
                    case ChartType.Pie3DExploded:
                        {
                            return;
                        }
                    // Plain pies run in two passes. DrawPie computes each label's rectangle and
                    // stores it on its DataLabel, and RenderPie then draws the slices and reads
                    // those rectangles back for labels and leader lines. Reversing the order would
                    // leave RenderPie with old or empty LabelBounds.
                    case ChartType.Pie:
                        {
                            DrawPie(context, area, bounds, series);
                            RenderPie(context, area, bounds, series);
                            break;
                        }
                    // Pie-of-pie and bar-of-pie compute label positions inside their own
                    // renderers, so they need no DrawPie pass first.
                    case ChartType.PieOfPie:
                        {
                            RenderPieOfPie(context, area, bounds, series);
                            break;
                        }
                    // Exploded pies use the same two-pass order as plain pies, with labels stored
                    // first and drawn by the render pass.
                    case ChartType.PieExploded:
                        {
                            DrawPie(context, area, bounds, series);
                            RenderExplodedPie(context, area, bounds, series);
                            break;
                        }
                    case ChartType.BarOfPie:
                        {
                            RenderBarOfPie(context, area, bounds, series);
                            break;
                        }
                    case ChartType.Doughnut:
                        {
                            // Doughnuts receive the full same-type list rather than just this
                            // series.
                            RenderDoughnut(context, area, bounds, sameTypeSeries);
                            break;
                        }
                    case ChartType.DoughnutExploded:
                        {
                            RenderExplodedDoughnut(context, area, bounds, sameTypeSeries);
                            break;
                        }
                }
            }
        }

        ///<summary>绘制2D Pie图</summary>
        private static void RenderPie(RenderContext context, ChartArea area, Rectangle bounds, Series2 series)
        {
            // The series index lets DrawLabel look the series up again in the area's collection
            // when it builds the label text.
            int seriesIndex = series.GetIndex();
            /// 计算所有扇区的对应YValue总和
            double total = 0;
            DataPointCollection points = series.GetPoints();
            int i;
            // Slice sizes come from absolute values, so a negative point gets a slice as large as
            // its magnitude. An all-zero series returns before any drawing, which also keeps
            // GetSweepAngle from returning zero sweeps for every slice.
            for (i = 0; i < points.Count; i++) total += Math.Abs(points[i].YValue);
            if (total == 0) return;
            // startAngle is in GDI+ degrees and angle is the same direction as a math angle; the
            // two are negatives of each other. With a first-slice angle of 0, startAngle is -90
            // and angle is 90, both pointing straight up, so the first slice starts at 12 o'clock
            // and later slices follow clockwise.
            double startAngle = series.GetFirstSliceAngle() - 90;
            double sweep = 0;
            double angle = 90 - series.GetFirstSliceAngle();
            // allSlices gathers every slice so the pie's overall bounds can be found. slicePaths
            // keeps each slice separately so leader lines can be tested against every one of them.
            GraphicsPath allSlices = new GraphicsPath();
            ArrayList slicePaths = new ArrayList();
            // The radius is reduced by the series explosion percentage so that slices pushed
            // outward still fit in bounds. With Explosion 0 and bounds 200 pixels wide the radius
            // is 100, and the pie is centered in bounds.
            double radius = bounds.Width / 2d / (1 + series.Explosion / 100);
            double centerX = bounds.X + bounds.Width / 2d;
            double centerY = bounds.Y + bounds.Height / 2d;
            RectangleF pieRect = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2 * radius), (float)(2 * radius));
            // This first pass only fills the slices. Borders get their own pass below, so a later
            // slice's fill never paints over an earlier slice's border.
            for (int k = 0; k < points.Count; k++)
            {
                DataPoint point = points.GetAt(k);
                sweep = GetSweepAngle(points[k].YValue, total);
                // An exploded slice is filled under the translation that ApplyExplosion sets on
                // the area's render context. The transform is reset right after so the next slice
                // is drawn in place.
                if (point.Explosion > 0)
                {
                    // A zero sweep is replaced by 0.01 degrees so the path still has a shape.
                    // Every point therefore adds exactly one path, keeping slicePaths in step with
                    // the point order.
                    ApplyExplosion(point, pieRect, startAngle, (float)(sweep == 0 ? 0.01 : sweep), angle);
                    GraphicsPath slice = new GraphicsPath();
                    slice.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)(sweep == 0 ? 0.01 : sweep));
                    point.GetFill().FillPath(slice);
                    allSlices.AddPath(slice, false);
                    slicePaths.Add(slice);
                    context.ResetTransform();
                }
                else
                {
                    GraphicsPath slice = new GraphicsPath();
                    slice.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)(sweep == 0 ? 0.01 : sweep));
                    point.GetFill().FillPath(slice);
                    allSlices.AddPath(slice, false);
                    slicePaths.Add(slice);
                }
                // startAngle moves clockwise in GDI+ terms while angle falls by the same amount,
                // so both keep describing the start of the next slice.
                startAngle += sweep;
                angle -= sweep;
            }
            /// 扇区填充结束，开始绘制边框
            startAngle = series.GetFirstSliceAngle() - 90;
            sweep = 0;
            /// 每段扇区开始位置
            PointF arcStart = PointF.Empty;
            /// 每段扇区结束位置
            PointF arcEnd = PointF.Empty;
            /// 绘图中心位置
            PointF center = new PointF((float)centerX, (float)centerY);
            angle = 90 - series.GetFirstSliceAngle();
            /// 中心点只需绘制一次
            bool centerDrawn = false;
            for (int k = 0; k < points.Count; k++)
            {
                DataPoint point = points.GetAt(k);
                sweep = GetSweepAngle(points[k].YValue, total);
                // Radial edge end points are computed with math angles. Each slice's end point
                // becomes the next slice's start point at the bottom of the loop, so neighbouring
                // slices share an identical edge.
                if (k == 0) arcStart = GetPointOnCircle(centerX, centerY, angle, radius);
                arcEnd = GetPointOnCircle(centerX, centerY, angle - sweep, radius);
                if (point.Explosion > 0) ApplyExplosion(point, pieRect, startAngle, (float)(sweep == 0 ? 0.01 : sweep), angle);
                // This runs after arcEnd is computed, so the end point stays on the true slice
                // edge while the arc still gets a non-zero sweep.
                if (sweep == 0) sweep = 0.009999999776482582;
                GraphicsPath outline = new GraphicsPath();
                // A single slice covering the whole circle is outlined by its arc alone; radial
                // lines to the center would draw a line across a full disc.
                if (sweep == 360) outline.AddArc(pieRect, (float)startAngle, (float)sweep);
                else
                {
                    // A partial slice is outlined from the center to its start edge, along the
                    // arc, and back from its end edge to the center.
                    outline.AddLine(center, arcStart);
                    outline.AddArc(pieRect, (float)startAngle, (float)sweep);
                    outline.AddLine(arcEnd, center);
                }
                point.GetBorder().DrawPath(outline);
                // Paints a one-pixel black dot at the pie center at most once, the first time a
                // non-exploded slice with a visible border is outlined.
                if (!centerDrawn && point.GetBorder().IsVisible() && point.Explosion <= 0)
                {
                    context.FillPie(new SolidBrush(Color.Black), center.X - 0.5f, center.Y - 0.5f, 1, 1, 0, 360);
                    centerDrawn = true;
                }
                if (point.Explosion > 0) context.ResetTransform();
                startAngle += sweep;
                angle -= sweep;
                arcStart = arcEnd;
            }
            // The label pass reuses startAngle as a math angle. It starts at the first slice and
            // decreases by each sweep, which the loop subtracts at its end.
            startAngle = 90 - series.GetFirstSliceAngle();
            sweep = 0;
            float leaderOffset = (float)(radius * leaderLineRatio);
            // The combined bounds of all slices give DrawLeaderLine its notion of the pie center,
            // which it uses to decide which way to nudge a line's end.
            RectangleF sliceBounds = GraphicsHelper.GetBounds(allSlices);/// 扇区外围最小矩形
            /// 计算每段文本，指引线位置
            for (int k = 0; k < points.Count; k++)
            {
                DataPoint point = points.GetAt(k);
                DataLabel label = point.GetDataLabel();
                sweep = GetSweepAngle(point.YValue, total);
                // A label with no content gets neither text nor a leader line, but startAngle
                // still advances below, so later labels keep their correct angles.
                if (label.HasContent())
                {
                    // total cannot be zero here because of the early return. The percentage is the
                    // point's share of the absolute sum, so 25 out of 100 gives 0.25.
                    double percentage = (total == 0 ? 0.01 : Math.Abs(point.YValue) / total);
                    double midAngle = (startAngle - sweep / 2) * Math.PI / 180 % (2 * Math.PI);
                    double explosion = point.Explosion / 100;
                    // The anchor lies on the slice's outer edge at its mid angle, pushed out by
                    // the point's own explosion. With radius 100 and Explosion 20 it sits 120
                    // pixels from the center.
                    double offsetX = (1 + explosion) * radius * Math.Cos(midAngle);
                    double offsetY = (1 + explosion) * radius * Math.Sin(midAngle);
                    // The rectangle is the one DrawPieLabels stored during DrawPie. It is clamped
                    // to the chart area before drawing.
                    RectangleF labelRect = label.LabelBounds;
                    area.ClampToArea(ref labelRect);
                    DrawLabel(context, area, seriesIndex, k, percentage, labelRect, 0);
                    label.AnchorPoint = new PointF((float)(centerX + offsetX), (float)(centerY - offsetY));
                    // Leader lines are drawn only for labels placed Outside, and only when the
                    // series has leader lines turned on.
                    if (series.HasLeaderLines && label.GetPosition() == LabelPosition.Outside) DrawLeaderLine(context, sliceBounds, slicePaths, series.GetLeaderLineFormat(), labelRect, label.AnchorPoint, leaderOffset);
                }
                startAngle -= sweep;
            }
        }

        ///<summary>绘制指引线</summary>
        private static void DrawLeaderLine(RenderContext context, RectangleF sliceBounds, ArrayList slicePaths, LineFormat format, RectangleF labelRect, PointF anchor, float offset)
        {
            // The center of the slices' combined bounds is used as the pie center.
            PointF center = new PointF(sliceBounds.X + sliceBounds.Width / 2, sliceBounds.Y + sliceBounds.Height / 2);
            PointF target = anchor;
            // The probe's end is pushed one pixel further from the center than the anchor. The
            // anchor lies on the edge of the slice the line points at, so this keeps the collision
            // test below from counting that slice.
            if (anchor.X < center.X) target.X -= 1;
            else target.X += 1;
            if (anchor.Y < center.Y) target.Y -= 1;
            else target.Y += 1;
            // These are the candidate points where a line can leave the label. The left and right
            // points sit one third of the way down their edges, and the top and bottom points one
            // third of the way across theirs.
            PointF leftPoint = new PointF(labelRect.Left, labelRect.Top + labelRect.Height / 3);
            PointF topPoint = new PointF(labelRect.Left + labelRect.Width / 3, labelRect.Top);
            PointF rightPoint = new PointF(labelRect.Right, labelRect.Top + labelRect.Height / 3);
            PointF bottomPoint = new PointF(labelRect.Left + labelRect.Width / 3, labelRect.Bottom);
            // region tells where the anchor lies relative to the label (see GetRelativeRegion).
            // Region 0 means the anchor is within the label's span both ways; no case matches it,
            // so no line is drawn.
            int region = GetRelativeRegion(anchor, labelRect);
            GraphicsPath probe = new GraphicsPath();
            PointF elbow = PointF.Empty;
            Pen pen = null;
            // Each case builds a two-segment probe: from a label edge out by offset to an elbow,
            // then on to the target. The probe is widened by the leader pen, and the real line to
            // the anchor is drawn only if the probe touches no slice and the elbow does not
            // overshoot the anchor. For the diagonal regions, a horizontal elbow is tried first
            // and a vertical one second.
            switch (region)
            {
                // The anchor is to the right, so the line leaves the right edge horizontally. The
                // check elbow.X <= anchor.X keeps the line from doubling back.
                case 1:
                    {
                        elbow = new PointF(rightPoint.X + offset, rightPoint.Y);
                        probe.AddLine(rightPoint, elbow);
                        probe.AddLine(elbow, target);
                        pen = format.CreatePen(probe);
                        // Widen turns the probe into the outline of the stroked line, so the
                        // overlap test counts the pen's width and not only its centerline.
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.X <= anchor.X)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(rightPoint, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        break;
                    }
                // The anchor is below and to the right. The right edge is tried first; if that
                // path is blocked, the line leaves the bottom edge with a downward elbow instead.
                case 2:
                    {
                        elbow = new PointF(rightPoint.X + offset, rightPoint.Y);
                        probe.AddLine(rightPoint, elbow);
                        probe.AddLine(elbow, target);
                        pen = format.CreatePen(probe);
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.X <= anchor.X)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(rightPoint, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        else
                        {
                            probe = new GraphicsPath();
                            elbow = new PointF(bottomPoint.X, bottomPoint.Y + offset);
                            probe.AddLine(bottomPoint, elbow);
                            probe.AddLine(elbow, target);
                            // The first attempt's pen is disposed before a new pen is made for the
                            // fallback probe.
                            if (pen != null) pen.Dispose();
                            pen = format.CreatePen(probe);
                            probe.Widen(pen);
                            if (IsPathClear(context, probe, slicePaths) && elbow.Y <= anchor.Y)
                            {
                                GraphicsPath line = new GraphicsPath();
                                line.AddLine(bottomPoint, elbow);
                                line.AddLine(elbow, anchor);
                                context.DrawPath(pen, line);
                                line.Dispose();
                            }
                        }
                        break;
                    }
                // The anchor is below, so the line leaves the bottom edge with a downward elbow.
                // The check elbow.Y <= anchor.Y keeps it from passing the anchor.
                case 3:
                    {
                        probe = new GraphicsPath();
                        elbow = new PointF(bottomPoint.X, bottomPoint.Y + offset);
                        probe.AddLine(bottomPoint, elbow);
                        probe.AddLine(elbow, target);
                        pen = format.CreatePen(probe);
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.Y <= anchor.Y)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(bottomPoint, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        break;
                    }
                // The anchor is below and to the left. The left edge is tried first, then the
                // bottom edge.
                case 4:
                    {
                        probe = new GraphicsPath();
                        elbow = new PointF(leftPoint.X - offset, leftPoint.Y);
                        probe.AddLine(leftPoint, elbow);
                        probe.AddLine(elbow, target);
                        pen = format.CreatePen(probe);
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.X >= anchor.X)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(leftPoint, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        else
                        {
                            probe = new GraphicsPath();
                            elbow = new PointF(bottomPoint.X, bottomPoint.Y + offset);
                            probe.AddLine(bottomPoint, elbow);
                            probe.AddLine(elbow, target);
                            if (pen != null) pen.Dispose();
                            pen = format.CreatePen(probe);
                            probe.Widen(pen);
                            if (IsPathClear(context, probe, slicePaths) && elbow.Y <= anchor.Y)
                            {
                                GraphicsPath line = new GraphicsPath();
                                line.AddLine(bottomPoint, elbow);
                                line.AddLine(elbow, anchor);
                                context.DrawPath(pen, line);
                                line.Dispose();
                            }
                        }
                        break;
                    }
                // The anchor is to the left, so the line leaves the left edge. The check elbow.X
                // >= anchor.X stops the elbow short of the anchor.
                case 5:
                    {
                        probe = new GraphicsPath();
                        elbow = new PointF(leftPoint.X - offset, leftPoint.Y);
                        probe.AddLine(leftPoint, elbow);
                        probe.AddLine(elbow, target);
                        pen = format.CreatePen(probe);
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.X >= anchor.X)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(leftPoint, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        break;
                    }
                // The anchor is above and to the left. The left edge is tried first, then the top
                // edge with an upward elbow.
                case 6:
                    {
                        probe = new GraphicsPath();
                        elbow = new PointF(leftPoint.X - offset, leftPoint.Y);
                        probe.AddLine(leftPoint, elbow);
                        probe.AddLine(elbow, target);
                        pen = format.CreatePen(probe);
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.X >= anchor.X)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(leftPoint, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        else
                        {
                            probe = new GraphicsPath();
                            elbow = new PointF(topPoint.X, topPoint.Y - offset);
                            probe.AddLine(topPoint, elbow);
                            probe.AddLine(elbow, target);
                            if (pen != null) pen.Dispose();
                            pen = format.CreatePen(probe);
                            probe.Widen(pen);
                            if (IsPathClear(context, probe, slicePaths) && elbow.Y >= anchor.Y)
                            {
                                GraphicsPath line = new GraphicsPath();
                                line.AddLine(topPoint, elbow);
                                line.AddLine(elbow, anchor);
                                context.DrawPath(pen, line);
                                line.Dispose();
                            }
                        }
                        break;
                    }
                // The anchor is above, so the line leaves the top edge with an upward elbow.
                case 7:
                    {
                        probe = new GraphicsPath();
                        elbow = new PointF(topPoint.X, topPoint.Y - offset);
                        probe.AddLine(topPoint, elbow);
                        probe.AddLine(elbow, target);
                        pen = format.CreatePen(probe);
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.Y >= anchor.Y)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(topPoint, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        break;
                    }
                // The anchor is above and to the right. The right edge is tried first, then the
                // top edge.
                case 8:
                    {
                        probe = new GraphicsPath();
                        elbow = new PointF(rightPoint.X + offset, rightPoint.Y);
                        probe.AddLine(rightPoint, elbow);
                        probe.AddLine(elbow, target);
                        pen = format.CreatePen(probe);
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.X <= anchor.X)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(rightPoint, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        else
                        {
                            probe = new GraphicsPath();
                            elbow = new PointF(topPoint.X, topPoint.Y - offset);
                            probe.AddLine(topPoint, elbow);
                            probe.AddLine(elbow, target);
                            if (pen != null) pen.Dispose();
                            pen = format.CreatePen(probe);
                            probe.Widen(pen);
                            if (IsPathClear(context, probe, slicePaths) && elbow.Y >= anchor.Y)
                            {
                                GraphicsPath line = new GraphicsPath();
                                line.AddLine(topPoint, elbow);
                                line.AddLine(elbow, anchor);
                                context.DrawPath(pen, line);
                                line.Dispose();
                            }
                        }
                        break;
                    }
            }
            // Disposes the pen from the last attempt; in the fallback cases the earlier pens were
            // already disposed before being replaced.
            if (pen != null) pen.Dispose();
        }

        /// <summary>
        /// Returns false as soon as the path overlaps any slice, and true for an empty slice list.
        /// A fresh Region is built from the path for each slice, because Intersect changes a region
        /// in place.
        /// </summary>
        private static bool IsPathClear(RenderContext context, GraphicsPath path, ArrayList slicePaths)
        {
            for (int i = 0; i < slicePaths.Count; i++)
            {
                GraphicsPath slice = (GraphicsPath)slicePaths[i];
                using (Region region = new Region(path))
                {
                    region.Intersect(slice);
                    if (!context.GetDevice().IsEmpty(region)) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Classifies a point against a rectangle in screen coordinates, where y grows downward.
        /// The results are 1 right, 2 right-below, 3 below, 4 left-below, 5 left, 6 left-above, 7
        /// above, 8 right-above, and 0 within or on the edges. For rect (0,0,10,10), point (15,5)
        /// gives 1, point (15,20) gives 2, and point (10,5) gives 0 because the comparisons are
        /// strict.
        /// </summary>
        private static int GetRelativeRegion(PointF point, RectangleF rect)
        {
            int region;
            region = 0;
            if (rect.Right < point.X)
            {
                if (rect.Bottom < point.Y)
                {
                    region = 2;
                }
                else if (rect.Top > point.Y)
                {
                    region = 8;
                }
                else
                {
                    region = 1;
                }
            }
            else if (rect.Left > point.X)
            {
                if (rect.Bottom < point.Y)
                {
                    region = 4;
                }
                else if (rect.Top > point.Y)
                {
                    region = 6;
                }
                else
                {
                    region = 5;
                }
            }
            else
            {
                if (rect.Bottom < point.Y) region = 3;
                else if (rect.Top > point.Y) region = 7;
                else region = 0;
            }
            return region;
        }

        /// <summary>
        /// Turns a math angle in degrees (counter-clockwise from 3 o'clock) into a screen point; y
        /// is subtracted because screen y grows downward. Center (100,100), angle 90 and radius 50
        /// give (100,50), straight above. The modulo on the radians leaves the sine and cosine
        /// unchanged.
        /// </summary>
        private static PointF GetPointOnCircle(double centerX, double centerY, double angle, double radius)
        {
            double radians = angle * Math.PI / 180 % (2 * Math.PI);
            double x = radius * Math.Cos(radians);
            double y = radius * Math.Sin(radians);
            x = centerX + x;
            y = centerY - y;
            return new PointF((float)x, (float)y);
        }

        /// <summary>
        /// Edges are compared inclusively, so a rectangle touching the edge of bounds still counts
        /// as inside.
        /// </summary>
        private static bool IsInsideBounds(RectangleF rect, Rectangle bounds)
        {
            RectangleF boundsF = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
            return IsContained(rect, boundsF);
        }

        private static bool IsContained(RectangleF rect, RectangleF bounds)
        {
            if (rect.Left >= bounds.Left && rect.Right <= bounds.Right && rect.Top >= bounds.Top && rect.Bottom <= bounds.Bottom) return true;
            return false;
        }

        /// <summary>
        /// Moves a slice outward along its mid angle by Explosion percent of the radius. While the
        /// moved slice's bounds fall outside the chart area, it backs off one percent at a time,
        /// then sets the final offset as a translation on the area's render context. The point's
        /// own Explosion value is not changed. startAngle is the GDI+ start used for the bounds,
        /// and angle is the math start used for the direction.
        /// </summary>
        private static void ApplyExplosion(DataPoint point, RectangleF pieRect, double startAngle, double sweep, double angle)
        {
            ChartArea area = point.GetChartArea();
            RenderContext areaContext = area.GetRenderContext();
            // Bounds are checked against a box at (0,0) with the area's width and height.
            Rectangle areaBounds = new Rectangle(0, 0, area.Width, area.Height);
            float explosion;
            explosion = point.Explosion;
            double centerX = pieRect.X + pieRect.Width / 2d;
            double centerY = pieRect.Y + pieRect.Height / 2d;
            double radius = pieRect.Width / 2d;
            // With radius 100 and Explosion 20 the slice moves 20 pixels along the math direction
            // angle − sweep/2.
            double distance = radius * explosion / 100;
            PointF movedCenter = GetPointOnCircle(centerX, centerY, angle - sweep / 2, distance);
            RectangleF movedRect = new RectangleF((float)(movedCenter.X - radius), (float)(movedCenter.Y - radius), pieRect.Width, pieRect.Height);
            RectangleF movedBounds = GetSliceBounds(movedRect, startAngle, sweep);
            // A positive explosion shrinks until the slice fits or reaches 0. The second loop
            // handles a negative explosion the same way, raising it toward 0.
            while (!(explosion <= 0) && !IsInsideBounds(movedBounds, areaBounds))
            {
                explosion--;
                distance = radius * explosion / 100;
                movedCenter = GetPointOnCircle(centerX, centerY, angle - sweep / 2, distance);
                movedRect = new RectangleF((float)(movedCenter.X - radius), (float)(movedCenter.Y - radius), pieRect.Width, pieRect.Height);
                movedBounds = GetSliceBounds(movedRect, startAngle, sweep);
            }
            while (!(explosion >= 0) && !IsInsideBounds(movedBounds, areaBounds))
            {
                explosion++;
                distance = radius * explosion / 100;
                movedCenter = GetPointOnCircle(centerX, centerY, angle - sweep / 2, distance);
                movedRect = new RectangleF((float)(movedCenter.X - radius), (float)(movedCenter.Y - radius), pieRect.Width, pieRect.Height);
                movedBounds = GetSliceBounds(movedRect, startAngle, sweep);
            }
            // Only the offset is applied, as a pure translation. The caller resets the transform
            // after drawing the slice.
            Matrix matrix = new Matrix();
            matrix.Translate((float)(movedCenter.X - centerX), (float)(movedCenter.Y - centerY));
            areaContext.SetTransform(matrix);
        }

        ///<summary>绘制分离型Pie图</summary>
        private static void RenderExplodedPie(RenderContext context, ChartArea area, Rectangle bounds, Series2 series)
        {
            area.GetSeriesCollection();
            int seriesIndex = series.GetIndex();
            double total = 0;
            DataPointCollection points = series.GetPoints();
            int i;
            // As in RenderPie, slices use absolute values and an all-zero series draws nothing.
            for (i = 0; i < points.Count; i++) total += Math.Abs(points[i].YValue);
            if (total == 0) return;
            double centerX = bounds.X + bounds.Width / 2d;
            double centerY = bounds.Y + bounds.Height / 2d;
            GraphicsPath allSlices = new GraphicsPath();
            ArrayList slicePaths = new ArrayList();
            double startAngle = series.GetFirstSliceAngle() - 90;
            double sweep = 0;
            double angle = 90 - series.GetFirstSliceAngle();
            // No transform is used here. Each slice gets its own rectangle, centered on the pie
            // center moved along the slice's mid angle by that point's explosion.
            double radius = bounds.Width / 2d / (1 + series.Explosion / 100);
            for (int k = 0; k < points.Count; k++)
            {
                points.GetAt(k).GetDataLabel();
                sweep = GetSweepAngle(points[k].YValue, total);
                // midAngle is in radians from the math start angle. The x offset uses cos, and the
                // y offset is subtracted from the center to match screen coordinates.
                double midAngle = (angle - sweep / 2) * Math.PI / 180 % (2 * Math.PI);
                DataPoint point = points.GetAt(k);
                double explosion = point.Explosion / 100;
                double distance = (double)radius * explosion;
                double offsetX = distance * Math.Cos(midAngle);
                double offsetY = distance * Math.Sin(midAngle);
                double sliceX = centerX + offsetX;
                double sliceY = centerY - offsetY;
                // The slice rectangle is cut down to whole pixels.
                Rectangle sliceRect = new Rectangle((int)(sliceX - radius), (int)(sliceY - radius), (int)(2 * radius), (int)(2 * radius));
                // A zero sweep becomes 0.001 degrees so every point still adds a path to
                // slicePaths.
                if (sweep == 0) sweep = 0.001;
                GraphicsPath slice = new GraphicsPath();
                slice.AddPie(sliceRect, (float)startAngle, (float)sweep);
                allSlices.AddPath(slice, false);
                slicePaths.Add(slice);
                point.GetFill().FillPath(slice);
                point.GetBorder().DrawPath(slice);
                startAngle += sweep;
                angle -= sweep;
            }
            // The label pass starts again at the math start angle and stores each slice's mid
            // angle, in radians, on its label.
            double labelAngle = 90 - series.GetFirstSliceAngle();
            RectangleF sliceBounds = GraphicsHelper.GetBounds(allSlices);
            for (int k = 0; k < points.Count; k++)
            {
                DataPoint point = points.GetAt(k);
                DataLabel label = point.GetDataLabel();
                double percentage = (total == 0 ? 0.01 : Math.Abs(point.YValue) / total);
                sweep = GetSweepAngle(points[k].YValue, total);
                // C#'s % keeps the sign of its left side, so the mid angle stays between -360 and
                // 360. With a first-slice angle of 0 and a 90-degree first slice, it is 90 − 45 =
                // 45 degrees.
                double midDegrees = ((double)labelAngle - sweep / 2) % 360;
                double midAngle = midDegrees * Math.PI / 180;
                label.MidAngle = midAngle;
                double explosion = point.Explosion / 100;
                // The anchor rule is the same as in RenderPie: the slice's outer edge at its mid
                // angle, pushed out by the point's explosion.
                double anchorX = (1 + explosion) * (double)radius * Math.Cos(midAngle);
                double anchorY = (1 + explosion) * (double)radius * Math.Sin(midAngle);
                anchorX = centerX + anchorX;
                anchorY = centerY - anchorY;
                RectangleF labelRect = label.LabelBounds;
                area.ClampToArea(ref labelRect);
                // Labels are drawn from the LabelBounds that DrawPie stored, after clamping to the
                // area.
                DrawLabel(context, area, seriesIndex, k, percentage, labelRect, 0);
                label.AnchorPoint = new PointF((float)anchorX, (float)anchorY);
                float leaderOffset = (float)(radius * leaderLineRatio);
                if (series.HasLeaderLines && label.GetPosition() == LabelPosition.Outside) DrawLeaderLine(context, sliceBounds, slicePaths, series.GetLeaderLineFormat(), labelRect, label.AnchorPoint, leaderOffset);
                labelAngle -= sweep;
            }
        }

        ///<summary>绘制复合饼图</summary>
        private static void RenderPieOfPie(RenderContext context, ChartArea area, Rectangle bounds, Series2 series)
        {
            // The main pie and the secondary pie sit side by side, separated by the plot gap, and
            // any spare width is split evenly on both sides. With bounds X 0 and width 400, main
            // size 100, second size 50 and gap 50, spare is 50, so the main center is at x 125 and
            // the secondary center at x 325.
            int mainSize = area.GetMainPieRadius();
            int secondSize = area.GetSecondPlotSize();
            int gap = area.GetPlotGap();
            DataPoint otherPoint = series.GetOtherPoint();
            int spare = bounds.Width - (2 * mainSize + gap + 2 * secondSize);
            int mainX = bounds.X + spare / 2 + mainSize;
            int centerY = bounds.Y + bounds.Height / 2;
            int secondX = bounds.Right - spare / 2 - secondSize;
            int secondY = centerY;
            area.GetSeriesCollection();
            int seriesIndex = series.GetIndex();
            DataPointCollection points = series.GetPoints();
            int count = points.Count;
            // mainCount includes slot 0 for the combined slice that stands for the secondary pie.
            // secondCount is how many trailing points move to the secondary pie.
            int mainCount = 0, secondCount = 0;
            // A single point goes to the secondary pie, and the main pie then holds only the
            // combined slice, which equals that point.
            if (count == 1)
            {
                mainCount = 1;
                secondCount = 1;
            }
            else
            {
                // A non-zero split type with a positive split value sets the secondary count
                // directly, capped at the number of points. Otherwise a third of the points,
                // rounded, go to the secondary pie. With 6 points and no split value, secondCount
                // is 2 and mainCount is 5.
                if (series.SplitType != 0 && series.SplitValue > 0)
                {
                    secondCount = (int)series.SplitValue;
                    if (secondCount > count) secondCount = count;
                }
                else
                    secondCount = MathHelper.Round((float)count / 3);
                mainCount = count - secondCount + 1;
            }
            double[] mainValues = new double[mainCount];
            double[] secondValues = new double[secondCount];
            double mainTotal = 0;
            double secondTotal = 0;
            double total = 0;
            // Points fill main slots 1 to mainCount − 1 in order, and the rest fill the secondary
            // array. With mainCount 5, points 0 to 3 go to mainValues[1..4] and points 4 and 5 to
            // secondValues[0..1]. total is the absolute sum of all points and is used for label
            // percentages.
            for (int k = 0; k < count; k++)
            {
                if (k + 1 < mainCount)
                {
                    mainValues[k + 1] = Math.Abs(points[k].YValue);
                    mainTotal += mainValues[k + 1];
                }
                else
                {
                    secondValues[k + 1 - mainCount] = Math.Abs(points[k].YValue);
                    secondTotal += secondValues[k + 1 - mainCount];
                }
                total += Math.Abs(points[k].YValue);
            }
            // Slot 0 of the main pie is the combined slice, sized as the sum of the secondary
            // values. Its size is added to mainTotal so the main pie's sweeps add up to 360.
            mainValues[0] = secondTotal;
            mainTotal += secondTotal;
            // The main pie starts so that the combined slice is centered on 3 o'clock, facing the
            // secondary pie. If it is 25 percent of mainTotal, its sweep is 90 and startAngle is
            // -45, so it spans -45 to 45 degrees.
            double startAngle = mainTotal == 0 ? 0 : -Math.Abs(mainValues[0]) / mainTotal * 360 / 2;
            if (mainCount == 1) startAngle = 0;
            double sweep = 0;
            // The main radius is reduced by the series explosion percentage, as in RenderPie.
            double mainRadius = (double)mainSize / (double)(1 + series.Explosion / 100);
            RectangleF mainRect = new RectangleF((float)(mainX - mainRadius), (float)(centerY - mainRadius), (float)(2 * mainRadius), (float)(2 * mainRadius));
            // angle is the math-angle mirror of the GDI+ startAngle; ApplyExplosion uses it for
            // the direction of the move.
            double angle = -startAngle;
            for (int k = 0; k < mainValues.Length; k++)
            {
                DataPoint point = null;
                // Zero-valued slots are skipped entirely and do not advance either angle.
                if (mainValues[k] != 0)
                {
                    // Slot 0 is drawn with the series' other point. It is colored with the palette
                    // entry that follows the last regular point: index count in a list of count +
                    // 1 colors.
                    if (k == 0)
                    {
                        if (otherPoint != null)
                        {
                            Color[] colors = area.GetStyle().GetPalette().GetColors(area.GetStyleIndex(), count + 1);
                            Color otherColor = colors[count];
                            otherPoint.GetFill().SetColor(otherColor);
                            point = otherPoint;
                        }
                    }
                    else
                        point = points.GetAt(k - 1);
                    sweep = GetSweepAngle(mainValues[k], mainTotal);
                    if (sweep == 0) sweep = 0.001;
                    if (point.Explosion > 0) ApplyExplosion(point, mainRect, startAngle, (float)(sweep == 0 ? 0.01 : sweep), angle);
                    GraphicsPath slice = new GraphicsPath();
                    slice.AddPie(mainRect.X, mainRect.Y, mainRect.Width, mainRect.Height, (float)startAngle, (float)sweep);
                    point.GetFill().FillPath(slice);
                    if (point.Explosion > 0) context.ResetTransform();
                    startAngle += sweep;
                    angle -= sweep;
                }
            }
            // The border pass repeats the same angle walk so outlines match the fills. A full
            // 360-degree slice is outlined with its arc alone.
            startAngle = mainTotal == 0 ? 0 : -Math.Abs(mainValues[0]) / mainTotal * 360 / 2;
            if (mainCount == 1) startAngle = 0;
            angle = -startAngle;
            for (int k = 0; k < mainValues.Length; k++)
            {
                DataPoint point = null;
                if (mainValues[k] != 0)
                {
                    if (k == 0)
                    {
                        if (otherPoint != null) point = otherPoint;
                    }
                    else
                        point = points.GetAt(k - 1);
                    sweep = GetSweepAngle(mainValues[k], mainTotal);
                    if (sweep == 0) sweep = 0.001;
                    if (point.Explosion > 0) ApplyExplosion(point, mainRect, startAngle, (float)(sweep == 0 ? 0.01 : sweep), angle);
                    GraphicsPath outline = new GraphicsPath();
                    if (sweep == 360) outline.AddArc(mainRect, (float)startAngle, (float)sweep);
                    else outline.AddPie(mainRect.X, mainRect.Y, mainRect.Width, mainRect.Height, (float)startAngle, (float)sweep);
                    point.GetBorder().DrawPath(outline);
                    if (point.Explosion > 0) context.ResetTransform();
                    startAngle += sweep;
                    angle -= sweep;
                }
            }
            // The secondary pie starts at plus half the combined slice's sweep in GDI+ degrees;
            // for a 90-degree combined slice it starts at 45.
            startAngle = mainTotal == 0 ? 0 : Math.Abs(mainValues[0]) / mainTotal * 360 / 2;
            if (mainCount == 1) startAngle = 0;
            double secondRadius = (double)secondSize / (double)(1 + series.Explosion / 100);
            RectangleF secondRect = new RectangleF((float)(secondX - secondRadius), (float)(secondY - secondRadius), (float)(2 * secondRadius), (float)(2 * secondRadius));
            angle = -startAngle;
            for (int k = 0; k < secondValues.Length; k++)
            {
                if (secondValues[k] != 0)
                {
                    // Secondary slot k maps to point mainCount − 1 + k, the same index it was read
                    // from.
                    int pointIndex = mainValues.Length - 1 + k;
                    DataPoint point = points.GetAt(pointIndex);
                    sweep = GetSweepAngle(secondValues[k], secondTotal);
                    if (sweep == 0) sweep = 0.001;
                    if (point.Explosion > 0) ApplyExplosion(point, secondRect, startAngle, (float)(sweep == 0 ? 0.01 : sweep), angle);
                    GraphicsPath slice = new GraphicsPath();
                    slice.AddPie(secondRect.X, secondRect.Y, secondRect.Width, secondRect.Height, (float)startAngle, (float)sweep);
                    point.GetFill().FillPath(slice);
                    if (point.Explosion > 0) context.ResetTransform();
                    startAngle += sweep;
                    angle -= sweep;
                }
            }
            startAngle = mainTotal == 0 ? 0 : Math.Abs(mainValues[0]) / mainTotal * 360 / 2;
            if (mainCount == 1) startAngle = 0;
            angle = -startAngle;
            // The start and sweep of each drawn secondary slice are kept so the series lines can
            // find which slice they meet. Skipped zero slots stay at 0.
            double[] secondStarts = new double[secondValues.Length];
            double[] secondSweeps = new double[secondValues.Length];
            for (int k = 0; k < secondValues.Length; k++)
            {
                if (secondValues[k] != 0)
                {
                    int pointIndex = mainValues.Length - 1 + k;
                    DataPoint point = points.GetAt(pointIndex);
                    sweep = GetSweepAngle(secondValues[k], secondTotal);
                    if (sweep == 0) sweep = 0.001;
                    if (point.Explosion > 0) ApplyExplosion(point, secondRect, startAngle, (float)(sweep == 0 ? 0.01 : sweep), angle);
                    GraphicsPath outline = new GraphicsPath();
                    if (sweep == 360) outline.AddArc(secondRect, (float)startAngle, (float)sweep);
                    else outline.AddPie(secondRect.X, secondRect.Y, secondRect.Width, secondRect.Height, (float)startAngle, (float)sweep);
                    point.GetBorder().DrawPath(outline);
                    if (point.Explosion > 0) context.ResetTransform();
                    secondStarts[k] = startAngle;
                    secondSweeps[k] = sweep;
                    startAngle += sweep;
                    angle -= sweep;
                }
            }
            // Series lines join the main pie to the secondary pie. They are drawn only when turned
            // on and when the main pie is not empty.
            if (series.HasSeriesLines && mainTotal != 0)
            {
                // When the combined slice is wider than 180 degrees, the lines are the two outer
                // common tangents of the circles. For centers on one horizontal line d apart,
                // these touch both circles at math angle ±acos((R − r)/d). With R 100, r 50 and d
                // 200 that is acos(0.25), about 75.5 degrees.
                if (Math.Abs(mainValues[0]) / mainTotal * 2 * Math.PI > Math.PI)
                {
                    double tangent = Math.Acos((mainRadius - secondRadius) / (secondX - mainX));
                    PointF mainTop = new PointF((float)(mainX + mainRadius * Math.Cos(tangent)), (float)(centerY - mainRadius * Math.Sin(tangent)));
                    PointF secondTop = new PointF((float)(secondX + secondRadius * Math.Cos(tangent)), (float)(secondY - secondRadius * Math.Sin(tangent)));
                    PointF mainBottom = new PointF((float)(mainX + mainRadius * Math.Cos(-tangent)), (float)(centerY - mainRadius * Math.Sin(-tangent)));
                    PointF secondBottom = new PointF((float)(secondX + secondRadius * Math.Cos(-tangent)), (float)(secondY - secondRadius * Math.Sin(-tangent)));
                    // Exploding the combined slice moves it along 0 degrees, straight right, so
                    // both main-pie end points shift right by the same amount.
                    if (otherPoint.Explosion > 0)
                    {
                        float shift = (float)(mainRadius * otherPoint.Explosion / 100);
                        mainTop.X += shift; mainBottom.X += shift;
                    }
                    // The tangent angle, in degrees, is looked up among the secondary slices' GDI+
                    // spans. If the slice found there is exploded, the matching end point moves
                    // with it along that slice's mid angle; 360 − start − sweep/2 converts the
                    // GDI+ mid angle to a math angle.
                    int sliceIndex = FindSliceIndex(secondStarts, secondSweeps, tangent * 180 / Math.PI);
                    DataPoint slicePoint = series.GetPoints().GetAt(mainValues.Length - 1 + sliceIndex);
                    if (sliceIndex >= 0 && slicePoint.Explosion > 0)
                    {
                        float shift = (float)(secondRadius * slicePoint.Explosion / 100);
                        double mid = (360 - secondStarts[sliceIndex] - secondSweeps[sliceIndex] / 2) * Math.PI / 180 % (2 * Math.PI);
                        secondBottom.X += (float)(shift * Math.Cos(mid));
                        secondBottom.Y -= (float)(shift * Math.Sin(mid));
                    }
                    sliceIndex = FindSliceIndex(secondStarts, secondSweeps, 360 - tangent * 180 / Math.PI);
                    slicePoint = series.GetPoints().GetAt(mainValues.Length - 1 + sliceIndex);
                    if (sliceIndex >= 0 && slicePoint.Explosion > 0)
                    {
                        float shift = (float)(secondRadius * slicePoint.Explosion / 100);
                        double mid = (360 - secondStarts[sliceIndex] - secondSweeps[sliceIndex] / 2) * Math.PI / 180 % (2 * Math.PI);
                        secondTop.X += (float)(shift * Math.Cos(mid));
                        secondTop.Y -= (float)(shift * Math.Sin(mid));
                    }
                    series.GetSeriesLineFormat().DrawLine(mainTop, secondTop);
                    series.GetSeriesLineFormat().DrawLine(mainBottom, secondBottom);
                }
                else
                {
                    // Otherwise the lines start at the combined slice's own edges, at plus and
                    // minus half its sweep in radians. acos of the horizontal gap over the
                    // distance gives the direction from the secondary center back to the edge
                    // point, and acos(r / distance) adds the turn to the point where a line from
                    // that edge just touches the secondary circle. The top end point uses math
                    // angle π − tangent, and the bottom one mirrors it below the center line.
                    startAngle = mainTotal == 0 ? 0 : Math.Abs(mainValues[0]) / mainTotal * Math.PI;
                    if (mainCount == 1) startAngle = 0;
                    double edgeX = mainX + mainRadius * Math.Cos(startAngle);
                    double edgeY = centerY - mainRadius * Math.Sin(startAngle);
                    double distance = Math.Sqrt(Math.Pow(edgeY - secondY, 2) + Math.Pow(edgeX - secondX, 2));
                    double tangent = Math.Acos((secondX - edgeX) / distance) + Math.Acos(secondRadius / distance);
                    PointF mainTop = new PointF((float)edgeX, (float)edgeY);
                    PointF secondTop = new PointF((float)(secondX + secondRadius * Math.Cos(Math.PI - tangent)), (float)(secondY - secondRadius * Math.Sin(Math.PI - tangent)));
                    PointF mainBottom = new PointF((float)(mainX + mainRadius * Math.Cos(-startAngle)), (float)(centerY - mainRadius * Math.Sin(-startAngle)));
                    PointF secondBottom = new PointF((float)(secondX + secondRadius * Math.Cos(tangent + Math.PI)), (float)(secondY - secondRadius * Math.Sin(tangent + Math.PI)));
                    if (otherPoint.Explosion > 0)
                    {
                        float shift = (float)(mainRadius * otherPoint.Explosion / 100);
                        mainTop.X += shift; mainBottom.X += shift;
                    }
                    int sliceIndex = FindSliceIndex(secondStarts, secondSweeps, tangent * 180 / Math.PI);
                    DataPoint slicePoint = series.GetPoints().GetAt(mainValues.Length - 1 + sliceIndex);
                    if (sliceIndex >= 0 && slicePoint.Explosion > 0)
                    {
                        float shift = (float)(secondRadius * slicePoint.Explosion / 100);
                        double mid = (360 - secondStarts[sliceIndex] - secondSweeps[sliceIndex] / 2) * Math.PI / 180 % (2 * Math.PI);
                        secondBottom.X += (float)(shift * Math.Cos(mid));
                        secondBottom.Y -= (float)(shift * Math.Sin(mid));
                    }
                    sliceIndex = FindSliceIndex(secondStarts, secondSweeps, 360 - tangent * 180 / Math.PI);
                    slicePoint = series.GetPoints().GetAt(mainValues.Length - 1 + sliceIndex);
                    if (sliceIndex >= 0 && slicePoint.Explosion > 0)
                    {
                        float shift = (float)(secondRadius * slicePoint.Explosion / 100);
                        double mid = (360 - secondStarts[sliceIndex] - secondSweeps[sliceIndex] / 2) * Math.PI / 180 % (2 * Math.PI);
                        secondTop.X += (float)(shift * Math.Cos(mid));
                        secondTop.Y -= (float)(shift * Math.Sin(mid));
                    }
                    series.GetSeriesLineFormat().DrawLine(mainTop, secondTop);
                    series.GetSeriesLineFormat().DrawLine(mainBottom, secondBottom);
                }
            }
            // Labels for both pies are placed here: slot 0 and the main slots first, then the
            // secondary slots from k = mainCount. k maps back to point index k − 1, which is -1
            // for the combined slice; MeasureLabel and DrawLabel use the other point when GetAt
            // gives none and format otherValue for index -1.
            DataLabel label = series.GetDataLabel();
            // Label angles run in math degrees. startAngle begins half the combined slice above 3
            // o'clock and decreases, while labelAngle is its GDI+ mirror, passed as the start to
            // the slice tests.
            startAngle = (mainTotal == 0 ? 0 : Math.Abs(mainValues[0]) / mainTotal * 180);
            double labelAngle = -startAngle;
            if (mainCount == 1) startAngle = 0;
            sweep = 0;
            float areaHeight = area.Height;
            for (int k = 0; k < mainValues.Length + secondValues.Length; k++)
            {
                DataPoint point = null;
                double explosion = 0;
                if (k == 0)
                {
                    if (otherPoint != null) point = otherPoint;
                }
                else
                    point = points.GetAt(k - 1);
                // When a slot has no point, label keeps its previous value; on the first slot that
                // is the series' own label.
                if (point != null)
                {
                    label = point.GetDataLabel();
                    explosion = point.Explosion / 100;
                }
                // A label may wrap at 17.5 percent of the area width when its point has a visible
                // border, or at 20 percent otherwise. On a 400-pixel area that is 70 or 80 pixels.
                float maxWidth;
                if (label.GetPoint().GetBorder().IsVisible())
                    maxWidth = area.Width * 0.175f;
                else
                    maxWidth = area.Width * 0.2f;
                // Percentages are shares of the absolute total of all points, so the combined
                // slice shows the secondary pie's share of the whole series.
                double percentage = k < mainCount ? (total == 0 ? 0.01 : mainValues[k] / total) : (total == 0 ? 0.01 : secondValues[k - mainCount] / total);
                SizeF labelSize = new SizeF(0, 0);
                labelSize = MeasureLabel(context, area.GetSeriesCollection(), seriesIndex, k - 1, percentage, maxWidth, areaHeight, mainValues[0]);
                double labelX = 0;
                double labelY = 0, offset = 0;
                double pieRadius;
                if (k < mainCount)
                {
                    percentage = total == 0 ? 0.01 : mainValues[k] / total;
                    sweep = mainTotal == 0 ? 0 : mainValues[k] / mainTotal * 360;
                    pieRadius = mainRadius;
                    offset = mainRadius * explosion;
                }
                else
                {
                    percentage = total == 0 ? 0.01 : secondValues[k - mainCount] / total;
                    // At the first secondary slot the angles start again for the secondary pie,
                    // half the combined slice below 3 o'clock in math terms, which matches where
                    // its slices were drawn.
                    if (k == mainCount)
                    {
                        startAngle = mainTotal == 0 ? 0 : -Math.Abs(mainValues[0]) / mainTotal * 180;
                        labelAngle = -startAngle;
                        if (mainCount == 1) startAngle = 0;
                    }
                    sweep = secondTotal == 0 ? 0 : secondValues[k - mainCount] / secondTotal * 360;
                    pieRadius = secondRadius;
                    offset = secondRadius * explosion;
                }
                // Slots with zero sweep get no label and do not advance the angles.
                if (sweep != 0)
                {
                    double midDegrees = (startAngle - sweep / 2) % 360;
                    double midAngle = midDegrees * Math.PI / 180;
                    bool placed = false;
                    LabelPosition position = label.GetPosition();
                    // This loop runs at most twice. Every case except the default sets placed, and
                    // the default either places the label or switches to Auto, which always places
                    // it.
                    while (!placed)
                    {
                        switch (position)
                        {
                            // Outside places the label just beyond the rim, at 1.04 times the
                            // radius plus the explosion offset, then shifts it so the rectangle
                            // extends away from the pie.
                            case LabelPosition.Outside:
                                {
                                    double distance = offset + pieRadius * 1.04;
                                    labelX = distance * Math.Cos(midAngle);
                                    labelY = distance * Math.Sin(midAngle);
                                    OffsetOutsideLabel(ref labelX, ref labelY, midDegrees, labelSize);
                                    placed = true;
                                    break;
                                }
                            // Center places the label halfway out along the mid angle. Subtracting
                            // half the width and adding half the height (y still points up here)
                            // centers the rectangle on that point.
                            case LabelPosition.Center:
                                {
                                    double distance = offset + pieRadius * 0.5;
                                    labelX = distance * Math.Cos(midAngle);
                                    labelY = distance * Math.Sin(midAngle);
                                    labelX = labelX - labelSize.Width / 2;
                                    labelY = labelY + labelSize.Height / 2;
                                    placed = true;
                                    break;
                                }
                            // Any other position first tries an inside placement. If the rectangle
                            // does not lie wholly inside the slice, it searches along the rim for
                            // an angle where it does, and if none is found it falls back to Auto
                            // on the next pass.
                            default:
                                {
                                    double distance = offset + pieRadius * 0.96;
                                    labelX = distance * Math.Cos(midAngle);
                                    labelY = distance * Math.Sin(midAngle);
                                    OffsetInsideLabel(ref labelX, ref labelY, midDegrees, labelSize);
                                    RectangleF candidate = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                                    if (IsLabelInSlice(context, (float)labelAngle, (float)startAngle, (float)sweep, (float)pieRadius, (float)offset, candidate, label))
                                        placed = true;
                                    else
                                    {
                                        PointF fitted = FindLabelPosition(context, (float)labelAngle, (float)startAngle, (float)sweep, (float)pieRadius, (float)offset, labelSize, label);
                                        if (fitted.IsEmpty)
                                        {
                                            placed = false;
                                            position = LabelPosition.Auto;
                                        }
                                        else
                                        {
                                            labelX = fitted.X;
                                            labelY = fitted.Y;
                                            placed = true;
                                        }
                                    }
                                    break;
                                }
                            // Inside places the label just within the rim, at 0.96 times the
                            // radius, shifted toward the center by OffsetInsideLabel, with no fit
                            // check.
                            case LabelPosition.Inside:
                                {
                                    double distance = offset + pieRadius * 0.96;
                                    labelX = distance * Math.Cos(midAngle);
                                    labelY = distance * Math.Sin(midAngle);
                                    OffsetInsideLabel(ref labelX, ref labelY, midDegrees, labelSize);
                                    placed = true;
                                    break;
                                }
                            case LabelPosition.Auto:
                                {
                                    double distance = offset + pieRadius * 1.04;
                                    labelX = distance * Math.Cos(midAngle);
                                    labelY = distance * Math.Sin(midAngle);
                                    OffsetOutsideLabel(ref labelX, ref labelY, midDegrees, labelSize);
                                    placed = true;
                                    break;
                                }
                        }
                    }
                    // The offsets were relative to the pie's center with y up. This turns them
                    // into screen coordinates for the pie that the slot belongs to.
                    if (k < mainCount)
                    {
                        labelX = mainX + labelX;
                        labelY = centerY - labelY;
                    }
                    else
                    {
                        labelX = secondX + labelX;
                        labelY = secondY - labelY;
                    }
                    // For Outside labels the point's bounds are set and UpdateBounds may adjust
                    // them; the adjusted corner is then used for drawing.
                    if (label.GetPosition() == LabelPosition.Outside)
                    {
                        label.GetPoint().Bounds = new Rectangle(MathHelper.Round(labelX), MathHelper.Round(labelY), MathHelper.Round(labelSize.Width), MathHelper.Round(labelSize.Height));
                        label.GetPoint().UpdateBounds();
                        labelX = label.GetPoint().ActualBounds.X;
                        labelY = label.GetPoint().ActualBounds.Y;
                    }
                    RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                    DrawLabel(context, area, seriesIndex, k - 1, percentage, labelRect, mainValues[0]);
                    startAngle -= sweep;
                    labelAngle += sweep;
                }
            }
        }

        /// <summary>
        /// Returns the index of the first slice whose span holds angle. A span is tested as greater
        /// than the start taken modulo 360 and at most the start plus the sweep taken modulo 360.
        /// If no slice matches, it retries with angle + 360, and returns -1 if that also fails.
        /// With starts {45, 135} and sweeps {90, 270}, angle 100 gives 0, and angle 10 fails the
        /// first pass but 370 falls in (135, 405], giving 1.
        /// </summary>
        private static int FindSliceIndex(double[] starts, double[] sweeps, double angle)
        {
            int index;
            index = 0;
            while (index < starts.Length)
            {
                if (angle > starts[index] % 360 && angle <= starts[index] + sweeps[index] % 360)
                    break;
                index++;
            }
            if (index == starts.Length)
            {
                angle += 360;
                int retry;
                retry = 0;
                while (retry < starts.Length)
                {
                    if (angle > starts[retry] % 360 && angle <= starts[retry] + sweeps[retry] % 360)
                        break;
                    retry++;
                }
                if (retry == starts.Length)
                    return -1;
                return retry;
            }
            return index;
        }

        ///<summary>绘制复合条饼图</summary>
        private static void RenderBarOfPie(RenderContext context, ChartArea area, Rectangle bounds, Series2 series)
        {
            // The layout matches the pie-of-pie, except the right-hand plot is a bar barSize wide
            // and 2 × barSize tall; barX is the bar's left edge.
            int mainSize = area.GetMainPieRadius();
            int barSize = area.GetSecondPlotSize();
            int gap = area.GetPlotGap();
            DataPoint otherPoint = series.GetOtherPoint();
            int spare = bounds.Width - (2 * mainSize + gap + barSize);
            int mainX = bounds.X + spare / 2 + mainSize;
            int centerY = bounds.Y + bounds.Height / 2;
            int barX = bounds.Right - spare / 2 - barSize;
            int barCenterY = centerY;
            area.GetSeriesCollection();
            int seriesIndex = series.GetIndex();
            DataPointCollection points = series.GetPoints();
            int count = points.Count;
            // Points are split between the main pie and the bar by the same rules as
            // RenderPieOfPie: trailing points go to the bar, and slot 0 of the main pie holds
            // their sum.
            int mainCount = 0, secondCount = 0;
            if (count == 1)
            {
                mainCount = 1;
                secondCount = 1;
            }
            else
            {
                if (series.SplitType != 0 && series.SplitValue > 0)
                {
                    secondCount = (int)series.SplitValue;
                    if (secondCount > count) secondCount = count;
                }
                else
                    secondCount = MathHelper.Round((float)count / 3);
                mainCount = count - secondCount + 1;
            }
            double[] mainValues = new double[mainCount];
            double[] secondValues = new double[secondCount];
            double mainTotal = 0;
            double secondTotal = 0;
            double total = 0;
            for (int k = 0; k < count; k++)
            {
                if (k + 1 < mainCount)
                {
                    mainValues[k + 1] = Math.Abs(points[k].YValue);
                    mainTotal += mainValues[k + 1];
                }
                else
                {
                    secondValues[k + 1 - mainCount] = Math.Abs(points[k].YValue);
                    secondTotal += secondValues[k + 1 - mainCount];
                }
                total += Math.Abs(points[k].YValue);
            }
            mainValues[0] = secondTotal;
            mainTotal += secondTotal;
            double startAngle = mainTotal == 0 ? 0 : -Math.Abs(mainValues[0]) / mainTotal * 360 / 2;
            if (mainCount == 1) startAngle = 0;
            double sweep = 0;
            // The main radius is reduced by the series explosion percentage, as in the other pie
            // renderers.
            double mainRadius = (double)mainSize / (double)(1 + series.Explosion / 100);
            RectangleF mainRect = new RectangleF((float)(mainX - mainRadius), (float)(centerY - mainRadius), (float)(2 * mainRadius), (float)(2 * mainRadius));
            double angle = -startAngle;
            for (int k = 0; k < mainValues.Length; k++)
            {
                DataPoint point = null;
                if (mainValues[k] != 0)
                {
                    if (k == 0)
                    {
                        if (otherPoint != null)
                        {
                            // The combined slice takes the palette color after the last regular
                            // point.
                            Color[] colors = area.GetStyle().GetPalette().GetColors(area.GetStyleIndex(), count + 1);
                            Color otherColor = colors[count];
                            otherPoint.GetFill().SetColor(otherColor);
                            point = otherPoint;
                        }
                    }
                    else
                        point = points.GetAt(k - 1);
                    sweep = GetSweepAngle(mainValues[k], mainTotal);
                    if (sweep == 0) sweep = 0.001;
                    if (point.Explosion > 0) ApplyExplosion(point, mainRect, startAngle, (float)(sweep == 0 ? 0.01 : sweep), angle);
                    GraphicsPath slice = new GraphicsPath();
                    slice.AddPie(mainRect.X, mainRect.Y, mainRect.Width, mainRect.Height, (float)startAngle, (float)sweep);
                    point.GetFill().FillPath(slice);
                    if (point.Explosion > 0) context.ResetTransform();
                    startAngle += sweep;
                    angle -= sweep;
                }
            }
            // The border pass repeats the fill pass's angle walk so outlines line up with the
            // fills.
            startAngle = mainTotal == 0 ? 0 : -Math.Abs(mainValues[0]) / mainTotal * 360 / 2;
            if (mainCount == 1) startAngle = 0;
            angle = -startAngle;
            for (int k = 0; k < mainValues.Length; k++)
            {
                DataPoint point = null;
                if (mainValues[k] != 0)
                {
                    if (k == 0)
                    {
                        if (otherPoint != null) point = otherPoint;
                    }
                    else
                        point = points.GetAt(k - 1);
                    sweep = GetSweepAngle(mainValues[k], mainTotal);
                    if (sweep == 0) sweep = 0.001;
                    if (point.Explosion > 0) ApplyExplosion(point, mainRect, startAngle, (float)(sweep == 0 ? 0.01 : sweep), angle);
                    GraphicsPath outline = new GraphicsPath();
                    if (sweep == 360) outline.AddArc(mainRect, (float)startAngle, (float)sweep);
                    else outline.AddPie(mainRect.X, mainRect.Y, mainRect.Width, mainRect.Height, (float)startAngle, (float)sweep);
                    point.GetBorder().DrawPath(outline);
                    if (point.Explosion > 0) context.ResetTransform();
                    startAngle += sweep;
                    angle -= sweep;
                }
            }
            // The bar is stacked from the top down, and each secondary value gets its share of the
            // full 2 × barSize height. With barSize 50 and values 1 and 3, the segments are 25 and
            // 75 pixels tall.
            double barTop = barCenterY - barSize;
            for (int k = 0; k < secondValues.Length; k++)
            {
                if (secondValues[k] != 0)
                {
                    int pointIndex = mainValues.Length - 1 + k;
                    DataPoint point = points.GetAt(pointIndex);
                    double barHeight = Math.Abs(secondValues[k]) / secondTotal * 2 * barSize;
                    RectangleF barRect = new RectangleF((float)barX, (float)barTop, (float)barSize, (float)barHeight);
                    point.GetFill().FillRectangle(barRect);
                    point.GetBorder().DrawRectangle(barRect);
                    barTop += barHeight;
                }
            }
            // Series lines run from the main pie to the bar's top-left and bottom-left corners.
            if (series.HasSeriesLines && mainTotal != 0)
            {
                PointF barTopPoint = new PointF((float)barX, (float)(barCenterY - barSize));
                PointF barBottomPoint = new PointF((float)barX, (float)(barCenterY + barSize));
                // When the combined slice is wider than 180 degrees, the main-pie end points lie
                // at plus and minus the sum of acos(R / d) and asin(barSize / d). Here d is the
                // distance from the pie center to the bar's left edge, and both share a y.
                if (Math.Abs(mainValues[0]) / mainTotal * 2 * Math.PI > Math.PI)
                {
                    double distance = Math.Sqrt(Math.Pow((double)(barCenterY - centerY), 2) + Math.Pow((double)(barX - mainX), 2));
                    double tangent = Math.Acos(mainRadius / distance) + Math.Asin(barSize / distance);
                    PointF mainTop = new PointF((float)(mainX + mainRadius * Math.Cos(tangent)), (float)(centerY - mainRadius * Math.Sin(tangent)));
                    PointF mainBottom = new PointF((float)(mainX + mainRadius * Math.Cos(-tangent)), (float)(centerY - mainRadius * Math.Sin(-tangent)));
                    if (otherPoint.Explosion > 0)
                    {
                        float shift = (float)(mainRadius * otherPoint.Explosion / 100);
                        mainTop.X += shift; mainBottom.X += shift;
                    }
                    series.GetSeriesLineFormat().DrawLine(mainTop, barTopPoint);
                    series.GetSeriesLineFormat().DrawLine(mainBottom, barBottomPoint);
                }
                else
                {
                    // Otherwise the lines start at the combined slice's own edges: half its sweep
                    // in radians, so a 90-degree combined slice gives 45 degrees above and below 3
                    // o'clock.
                    double tangent = Math.Abs(mainValues[0]) / mainTotal * Math.PI;
                    PointF mainTop = new PointF((float)(mainX + mainRadius * Math.Cos(tangent)), (float)(centerY - mainRadius * Math.Sin(tangent)));
                    PointF mainBottom = new PointF((float)(mainX + mainRadius * Math.Cos(-tangent)), (float)(centerY - mainRadius * Math.Sin(-tangent)));
                    if (otherPoint.Explosion > 0)
                    {
                        float shift = (float)(mainRadius * otherPoint.Explosion / 100);
                        mainTop.X += shift; mainBottom.X += shift;
                    }
                    series.GetSeriesLineFormat().DrawLine(mainTop, barTopPoint);
                    series.GetSeriesLineFormat().DrawLine(mainBottom, barBottomPoint);
                }
            }
            // Main-pie labels are placed as in the pie-of-pie, using the combined value for slot
            // 0; bar labels follow in a separate loop.
            DataLabel label = series.GetDataLabel();
            double percentage = mainValues[0];
            SizeF labelSize = new SizeF(0, 0);
            double labelX = 0;
            double labelY = 0;
            // startAngle is the math start, half the combined slice above 3 o'clock, and
            // labelAngle is its GDI+ mirror for the slice tests.
            startAngle = (mainTotal == 0 ? 0 : Math.Abs(mainValues[0]) / mainTotal * 180);
            double labelAngle = -startAngle;
            if (mainCount == 1) startAngle = 0;
            sweep = 0;
            float areaHeight = area.Height;
            float maxWidth;
            for (int k = 0; k < mainValues.Length; k++)
            {
                if (mainValues[k] != 0)
                {
                    DataPoint point = null;
                    double explosion = 0;
                    if (k == 0)
                    {
                        if (otherPoint != null) point = otherPoint;
                    }
                    else
                        point = points.GetAt(k - 1);
                    if (point != null)
                    {
                        label = point.GetDataLabel();
                        explosion = point.Explosion / 100;
                    }
                    // Wrap width depends on whether the label's point has a visible border: 17.5
                    // or 20 percent of the area width.
                    if (label.GetPoint().GetBorder().IsVisible())
                        maxWidth = area.Width * 0.175f;
                    else
                        maxWidth = area.Width * 0.2f;
                    percentage = total == 0 ? 0.01 : mainValues[k] / total;
                    labelSize = MeasureLabel(context, area.GetSeriesCollection(), seriesIndex, k - 1, percentage, maxWidth, areaHeight, mainValues[0]);
                    sweep = mainTotal == 0 ? 0 : mainValues[k] / mainTotal * 360;
                    double offset = mainSize * explosion;
                    double midDegrees = (startAngle - sweep / 2) % 360;
                    double midAngle = midDegrees * Math.PI / 180;
                    bool placed = false;
                    LabelPosition position = label.GetPosition();
                    labelX = 0;
                    labelY = 0;
                    // This loop runs at most twice, because the default case either places the
                    // label or switches to Auto.
                    while (!placed)
                    {
                        switch (position)
                        {
                            case LabelPosition.Outside:
                                {
                                    double distance = offset + mainRadius * 1.04;
                                    labelX = distance * Math.Cos(midAngle);
                                    labelY = distance * Math.Sin(midAngle);
                                    OffsetOutsideLabel(ref labelX, ref labelY, midDegrees, labelSize);
                                    placed = true;
                                    break;
                                }
                            case LabelPosition.Center:
                                {
                                    double distance = offset + mainRadius * 0.5;
                                    labelX = distance * Math.Cos(midAngle);
                                    labelY = distance * Math.Sin(midAngle);
                                    labelX -= labelSize.Width / 2;
                                    labelY += labelSize.Height / 2;
                                    placed = true;
                                    break;
                                }
                            default:
                                {
                                    double distance = offset + mainRadius * 0.96;
                                    labelX = distance * Math.Cos(midAngle);
                                    labelY = distance * Math.Sin(midAngle);
                                    OffsetInsideLabel(ref labelX, ref labelY, midDegrees, labelSize);
                                    RectangleF candidate = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                                    if (IsLabelInSlice(context, (float)labelAngle, (float)startAngle, (float)sweep, mainSize, (float)offset, candidate, label))
                                        placed = true;
                                    else
                                    {
                                        PointF fitted = FindLabelPosition(context, (float)labelAngle, (float)startAngle, (float)sweep, mainSize, (float)offset, labelSize, label);
                                        if (fitted.IsEmpty)
                                        {
                                            placed = false;
                                            position = LabelPosition.Auto;
                                        }
                                        else
                                        {
                                            labelX = fitted.X;
                                            labelY = fitted.Y;
                                            placed = true;
                                        }
                                    }
                                    break;
                                }
                            case LabelPosition.Inside:
                                {
                                    double distance = offset + mainRadius * 0.96;
                                    labelX = distance * Math.Cos(midAngle);
                                    labelY = distance * Math.Sin(midAngle);
                                    OffsetInsideLabel(ref labelX, ref labelY, midDegrees, labelSize);
                                    placed = true;
                                    break;
                                }
                            case LabelPosition.Auto:
                                {
                                    double distance = offset + mainRadius * 1.04;
                                    labelX = distance * Math.Cos(midAngle);
                                    labelY = distance * Math.Sin(midAngle);
                                    OffsetOutsideLabel(ref labelX, ref labelY, midDegrees, labelSize);
                                    placed = true;
                                    break;
                                }
                        }
                    }
                    // Converts the center-relative, y-up offsets into screen coordinates around
                    // the main pie.
                    labelX = mainX + labelX;
                    labelY = centerY - labelY;
                    if (label.GetPosition() == LabelPosition.Outside)
                    {
                        label.GetPoint().Bounds = new Rectangle(MathHelper.Round(labelX), MathHelper.Round(labelY), MathHelper.Round(labelSize.Width), MathHelper.Round(labelSize.Height));
                        label.GetPoint().UpdateBounds();
                        labelX = label.GetPoint().ActualBounds.X;
                        labelY = label.GetPoint().ActualBounds.Y;
                    }
                    RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                    DrawLabel(context, area, seriesIndex, k - 1, percentage, labelRect, mainValues[0]);
                    startAngle -= sweep;
                    labelAngle += sweep;
                }
            }
            // Bar labels start again at the bar's top and follow the segments downward; label
            // again starts from the series' own label.
            barTop = barCenterY - barSize;
            areaHeight = area.Height;
            label = series.GetDataLabel();
            for (int k = 0; k < secondValues.Length; k++)
            {
                if (secondValues[k] != 0)
                {
                    DataPoint point = null;
                    int pointIndex = mainValues.Length + k - 1;
                    // The point index is checked against the point count. When no point exists,
                    // the previous label is reused.
                    if (pointIndex < series.GetPoints().Count) point = points.GetAt(pointIndex);
                    if (point != null)
                        label = point.GetDataLabel();
                    if (label.GetPoint().GetBorder().IsVisible())
                        maxWidth = area.Width * 0.175f;
                    else
                        maxWidth = area.Width * 0.2f;
                    // Recomputes the segment height exactly as the bar pass did, so each label
                    // lines up with its segment.
                    double barHeight = Math.Abs(secondValues[k]) / secondTotal * 2 * barSize;
                    labelX = barX;
                    labelY = barTop;
                    barTop += barHeight;
                    int labelIndex = mainValues.Length - 1 + k;
                    percentage = total == 0 ? 0.01 : secondValues[k] / total;
                    labelSize = MeasureLabel(context, area.GetSeriesCollection(), seriesIndex, labelIndex, percentage, maxWidth, areaHeight, mainValues[0]);
                    // Center puts the label in the middle of its segment. Inside centers it
                    // horizontally with its top at the segment's top. Any other position,
                    // including Outside, puts it one pixel right of the bar, vertically centered
                    // on the segment.
                    switch (label.GetPosition())
                    {
                        case LabelPosition.Center:
                            {
                                labelX += (barSize - labelSize.Width) / 2;
                                labelY += (barHeight - labelSize.Height) / 2;
                            }
                            break;
                        default:
                            {
                                labelX = labelX + barSize + 1;
                                labelY += (barHeight - labelSize.Height) / 2;
                            }
                            break;
                        case LabelPosition.Inside:
                            {
                                labelX += (barSize - labelSize.Width) / 2;
                            }
                            break;
                    }
                    // Outside labels pass through the point's UpdateBounds, and the adjusted
                    // corner is used for drawing.
                    if (label.GetPosition() == LabelPosition.Outside)
                    {
                        label.GetPoint().Bounds = new Rectangle(MathHelper.Round(labelX), MathHelper.Round(labelY), MathHelper.Round(labelSize.Width), MathHelper.Round(labelSize.Height));
                        label.GetPoint().UpdateBounds();
                        labelX = label.GetPoint().ActualBounds.X;
                        labelY = label.GetPoint().ActualBounds.Y;
                    }
                    RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                    DrawLabel(context, area, seriesIndex, labelIndex, percentage, labelRect, mainValues[0]);
                }
            }
        }

        ///<summary>绘制Doughnut图</summary>
        private static void RenderDoughnut(RenderContext context, ChartArea area, Rectangle bounds, IList seriesList)
        {
            // Every ring uses the first series' first-slice angle and hole size.
            Series2 firstSeries = (Series2)seriesList[0];
            int firstAngle = firstSeries.GetFirstSliceAngle();
            int holeSize = firstSeries.DoughnutHoleSize;
            double outerRadius = bounds.Width / 2d;
            double holeRadius = outerRadius * holeSize / 100;
            // Rings split the space between the hole and the rim evenly. Bounds 200 wide give
            // outer radius 100, a 50 percent hole gives hole radius 50, and with two series each
            // ring is 25 wide, spanning 50 to 75 and 75 to 100. The first series is innermost.
            double ringWidth = (outerRadius - holeRadius) / seriesList.Count;
            /// 圆心位置
            double centerX = bounds.X + bounds.Width / 2d;
            double centerY = bounds.Y + bounds.Height / 2d;
            // ringRect starts as the hole's circle, which is bounds inset by the outer radius
            // minus the hole radius, and grows by one ring width per layer. It always marks the
            // inner edge of the current ring.
            RectangleF ringRect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            ringRect.X += (float)(outerRadius - holeRadius);
            ringRect.Y += (float)(outerRadius - holeRadius);
            ringRect.Width -= 2f * (float)(outerRadius - holeRadius);
            ringRect.Height -= 2f * (float)(outerRadius - holeRadius);
            double innerRadius = holeRadius;
            for (int layer = 0; layer < seriesList.Count; layer++)
            {
                Series2 layerSeries = (Series2)seriesList[layer];
                layerSeries.GetIndex();
                /// 计算这一层的YValue总和
                double layerTotal = 0;
                DataPointCollection points = layerSeries.GetPoints();
                // Each ring's slice sizes are relative to that ring's own absolute total.
                for (int k = 0; k < points.Count; k++) layerTotal += Math.Abs(points[k].YValue);
                /// 扇区开始角度
                double startAngle = firstAngle - 90;
                /// 当前扇区角度
                double sweep = 0;
                for (int k = 0; k < points.Count; k++)
                {
                    DataPoint point = points.GetAt(k);
                    // Zero-valued points are skipped and do not advance the angle.
                    if (points[k].YValue != 0)
                    {
                        sweep = GetSweepAngle(points[k].YValue, layerTotal);
                        if (sweep == 0) sweep = 0.001;
                        // Only the outermost ring explodes. Each of its slices moves the ring
                        // center along the slice's mid angle by Explosion percent of the outer
                        // radius, and the inner-edge rectangle is rebuilt around that center. 360
                        // − start − sweep/2 turns the GDI+ mid angle into a math angle.
                        if (layer == seriesList.Count - 1)
                        {
                            double explodeAngle = (360 - startAngle - sweep / 2) * Math.PI / 180;
                            double distance = outerRadius * point.Explosion / 100;
                            double shiftX = distance * Math.Cos(explodeAngle);
                            double shiftY = distance * Math.Sin(explodeAngle);
                            centerX = bounds.X + bounds.Width / 2d + shiftX;
                            centerY = bounds.Y + bounds.Height / 2d - shiftY;
                            ringRect.X = (float)(centerX - innerRadius);
                            ringRect.Y = (float)(centerY - innerRadius);
                            ringRect.Width = (float)(2 * innerRadius);
                            ringRect.Height = (float)(2 * innerRadius);
                        }
                        /// 扇区绘制过程
                        GraphicsPath slice = new GraphicsPath();
                        RectangleF innerRect = MathHelper.Normalize(ringRect);
                        slice.AddArc(innerRect, (float)startAngle, (float)sweep);
                        // Edge points use math angles, and 360 − startAngle − sweep is the end
                        // edge. With start -90 and sweep 90, the end edge is at 360 degrees, which
                        // is 3 o'clock.
                        double edgeAngle = (360 - startAngle - sweep) * Math.PI / 180;
                        double x = innerRadius * Math.Cos(edgeAngle);
                        double y = innerRadius * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF innerEnd = new PointF((float)x, (float)y);
                        x = (innerRadius + ringWidth) * Math.Cos(edgeAngle);
                        y = (innerRadius + ringWidth) * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF outerEnd = new PointF((float)x, (float)y);
                        slice.AddLine(innerEnd, outerEnd);
                        RectangleF outerRect = MathHelper.Normalize(ringRect);
                        outerRect.X -= (float)ringWidth;
                        outerRect.Y -= (float)ringWidth;
                        outerRect.Width += 2f * (float)ringWidth;
                        outerRect.Height += 2f * (float)ringWidth;
                        slice.AddArc(outerRect, (float)(startAngle + sweep), -(float)sweep);
                        edgeAngle = (360 - startAngle) * Math.PI / 180;
                        x = innerRadius * Math.Cos(edgeAngle);
                        y = innerRadius * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF innerStart = new PointF((float)x, (float)y);
                        x = (innerRadius + ringWidth) * Math.Cos(edgeAngle);
                        y = (innerRadius + ringWidth) * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF outerStart = new PointF((float)x, (float)y);
                        slice.AddLine(outerStart, innerStart);
                        point.GetFill().FillPath(slice);
                        point.GetBorder().DrawPath(slice);
                        startAngle += sweep;
                    }
                }
                // Moves to the next ring out, growing both the inner radius and the inner-edge
                // rectangle by one ring width.
                innerRadius += ringWidth;
                ringRect.X -= (float)ringWidth;
                ringRect.Y -= (float)ringWidth;
                ringRect.Width += 2f * (float)ringWidth;
                ringRect.Height += 2f * (float)ringWidth;
            }
            // The center is restored before labels are placed, because the outer ring's explosion
            // left it shifted.
            centerX = bounds.X + bounds.Width / 2d;
            centerY = bounds.Y + bounds.Height / 2d;
            float areaHeight = area.Height;
            /// 计算每段文本位置
            for (int layer = 0; layer < seriesList.Count; layer++)
            {
                Series2 layerSeries = (Series2)seriesList[layer];
                int layerIndex = layerSeries.GetIndex();
                DataPointCollection points = layerSeries.GetPoints();
                double startAngle = firstAngle - 90;/// 扇区开始角度
                double sweep = 0;/// 扇区角度
                double layerTotal = 0;/// YValue总和
                for (int k = 0; k < points.Count; k++) layerTotal += Math.Abs(points[k].YValue);
                // Labels sit at the middle of their ring's width. In the two-ring example, ring 0
                // labels are at radius 62.5 and ring 1 labels at 87.5.
                innerRadius = holeRadius + layer * ringWidth + ringWidth / 2;
                for (int k = 0; k < points.Count; k++)
                {
                    if (points[k].YValue != 0)
                    {
                        DataLabel label = points.GetAt(k).GetDataLabel();
                        float maxWidth;
                        if (label.GetPoint().GetBorder().IsVisible())
                            maxWidth = area.Width * 0.175f;
                        else
                            maxWidth = area.Width * 0.2f;
                        double percentage = layerTotal == 0 ? 0.01 : Math.Abs(points[k].YValue) / layerTotal;
                        // The ring's series index and point index let MeasureLabel and DrawLabel
                        // rebuild the text. otherValue is 0 because doughnuts have no combined
                        // slice.
                        SizeF labelSize = MeasureLabel(context, area.GetSeriesCollection(), layerIndex, k, percentage, maxWidth, areaHeight, 0);
                        sweep = GetSweepAngle(points[k].YValue, layerTotal);
                        // Labels on the outermost ring follow their slice's explosion shift.
                        if (layer == seriesList.Count - 1)
                        {
                            double explodeAngle = (360 - startAngle - sweep / 2) * Math.PI / 180;
                            double distance = outerRadius * points[k].Explosion / 100;
                            double shiftX = distance * Math.Cos(explodeAngle);
                            double shiftY = distance * Math.Sin(explodeAngle);
                            centerX = bounds.X + bounds.Width / 2d + shiftX;
                            centerY = bounds.Y + bounds.Height / 2d - shiftY;
                        }
                        double midAngle = (360 - startAngle - sweep / 2) * Math.PI / 180;
                        double labelX = innerRadius * Math.Cos(midAngle);
                        double labelY = innerRadius * Math.Sin(midAngle);
                        labelX = centerX + labelX;
                        labelY = centerY - labelY;
                        // Labels are centered on the point. y is already a screen coordinate here,
                        // so half the height is subtracted.
                        labelX = labelX - labelSize.Width / 2;
                        labelY = labelY - labelSize.Height / 2;
                        if (label.GetPosition() == LabelPosition.Outside)
                        {
                            label.GetPoint().Bounds = new Rectangle(MathHelper.Round(labelX), MathHelper.Round(labelY), MathHelper.Round(labelSize.Width), MathHelper.Round(labelSize.Height));
                            label.GetPoint().UpdateBounds();
                            labelX = label.GetPoint().ActualBounds.X;
                            labelY = label.GetPoint().ActualBounds.Y;
                        }
                        RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                        DrawLabel(context, area, layerIndex, k, percentage, labelRect, 0);
                        startAngle += sweep;
                    }
                }
            }
        }

        ///<summary>绘制分离型Doughnut图</summary>
        private static void RenderExplodedDoughnut(RenderContext context, ChartArea area, Rectangle bounds, IList seriesList)
        {
            // Ring layout, drawing and labels work as in RenderDoughnut, with two differences: the
            // outer radius is reduced by the first series' explosion percentage, and the
            // inner-edge rectangle is built directly from the hole radius around the center.
            Series2 firstSeries = (Series2)seriesList[0];
            int firstAngle = firstSeries.GetFirstSliceAngle();
            int holeSize = firstSeries.DoughnutHoleSize;
            // With bounds 200 wide and Explosion 0, the outer radius stays 100.
            double outerRadius = bounds.Width / 2d / (1 + firstSeries.Explosion / 100);
            double holeRadius = outerRadius * holeSize / 100;
            double ringWidth = (outerRadius - holeRadius) / seriesList.Count;
            /// 圆心位置
            double centerX = bounds.X + bounds.Width / 2d;
            double centerY = bounds.Y + bounds.Height / 2d;
            double innerRadius = holeRadius;
            RectangleF ringRect = RectangleF.Empty;
            ringRect.X = (float)(centerX - innerRadius);
            ringRect.Y = (float)(centerY - innerRadius);
            ringRect.Width = (float)(2 * innerRadius);
            ringRect.Height = (float)(2 * innerRadius);
            for (int layer = 0; layer < seriesList.Count; layer++)
            {
                Series2 layerSeries = (Series2)seriesList[layer];
                layerSeries.GetIndex();
                /// 计算所有扇区的对应YValue总和
                double layerTotal = 0;
                DataPointCollection points = layerSeries.GetPoints();
                for (int k = 0; k < points.Count; k++) layerTotal += Math.Abs(points[k].YValue);
                /// 扇区开始角度
                double startAngle = firstAngle - 90;
                /// 当前扇区角度
                double sweep = 0;
                for (int k = 0; k < points.Count; k++)
                {
                    DataPoint point = points.GetAt(k);
                    if (points[k].YValue != 0)
                    {
                        sweep = GetSweepAngle(points[k].YValue, layerTotal);
                        if (sweep == 0) sweep = 0.001;
                        // Each slice of the outermost ring is drawn around a center moved along
                        // its mid angle by its own explosion.
                        if (layer == seriesList.Count - 1)
                        {
                            double explodeAngle = (360 - startAngle - sweep / 2) * Math.PI / 180;
                            double distance = outerRadius * point.Explosion / 100;
                            double shiftX = distance * Math.Cos(explodeAngle);
                            double shiftY = distance * Math.Sin(explodeAngle);
                            centerX = bounds.X + bounds.Width / 2d + shiftX;
                            centerY = bounds.Y + bounds.Height / 2d - shiftY;
                            ringRect.X = (float)(centerX - innerRadius);
                            ringRect.Y = (float)(centerY - innerRadius);
                            ringRect.Width = (float)(2 * innerRadius);
                            ringRect.Height = (float)(2 * innerRadius);
                        }
                        /// 扇区绘制过程
                        GraphicsPath slice = new GraphicsPath();
                        RectangleF innerRect = MathHelper.Normalize(ringRect);
                        slice.AddArc(innerRect, (float)startAngle, (float)sweep);
                        double edgeAngle = (360 - startAngle - sweep) * Math.PI / 180;
                        double x = innerRadius * Math.Cos(edgeAngle);
                        double y = innerRadius * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF innerEnd = new PointF((float)x, (float)y);
                        x = (innerRadius + ringWidth) * Math.Cos(edgeAngle);
                        y = (innerRadius + ringWidth) * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF outerEnd = new PointF((float)x, (float)y);
                        slice.AddLine(innerEnd, outerEnd);
                        RectangleF outerRect = MathHelper.Normalize(ringRect);
                        outerRect.X -= (float)ringWidth;
                        outerRect.Y -= (float)ringWidth;
                        outerRect.Width += 2f * (float)ringWidth;
                        outerRect.Height += 2f * (float)ringWidth;
                        slice.AddArc(outerRect, (float)(startAngle + sweep), -(float)sweep);
                        edgeAngle = (360 - startAngle) * Math.PI / 180;
                        x = innerRadius * Math.Cos(edgeAngle);
                        y = innerRadius * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF innerStart = new PointF((float)x, (float)y);
                        x = (innerRadius + ringWidth) * Math.Cos(edgeAngle);
                        y = (innerRadius + ringWidth) * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF outerStart = new PointF((float)x, (float)y);
                        slice.AddLine(outerStart, innerStart);
                        point.GetFill().FillPath(slice);
                        point.GetBorder().DrawPath(slice);
                        startAngle += sweep;
                    }
                }
                innerRadius += ringWidth;
                ringRect.X -= (float)ringWidth;
                ringRect.Y -= (float)ringWidth;
                ringRect.Width += 2f * (float)ringWidth;
                ringRect.Height += 2f * (float)ringWidth;
            }
            centerX = bounds.X + bounds.Width / 2d;
            centerY = bounds.Y + bounds.Height / 2d;
            float areaHeight = area.Height;
            /// 计算每段文本位置
            for (int layer = 0; layer < seriesList.Count; layer++)
            {
                Series2 layerSeries = (Series2)seriesList[layer];
                int layerIndex = layerSeries.GetIndex();
                DataPointCollection points = layerSeries.GetPoints();
                double startAngle = firstAngle - 90;/// 扇区开始角度
                double sweep = 0;/// 扇区角度
                double layerTotal = 0;/// YValue总和
                for (int k = 0; k < points.Count; k++) layerTotal += Math.Abs(points[k].YValue);
                // Labels again sit at the middle of their ring's width, using the reduced radii.
                innerRadius = holeRadius + layer * ringWidth + ringWidth / 2;
                for (int k = 0; k < points.Count; k++)
                {
                    if (points[k].YValue != 0)
                    {
                        DataLabel label = points.GetAt(k).GetDataLabel();
                        float maxWidth;
                        if (label.GetPoint().GetBorder().IsVisible())
                            maxWidth = area.Width * 0.175f;
                        else
                            maxWidth = area.Width * 0.2f;
                        double percentage = layerTotal == 0 ? 0.01 : Math.Abs(points[k].YValue) / layerTotal;
                        SizeF labelSize = MeasureLabel(context, area.GetSeriesCollection(), layerIndex, k, percentage, maxWidth, areaHeight, 0);
                        sweep = GetSweepAngle(points[k].YValue, layerTotal);
                        if (layer == seriesList.Count - 1)
                        {
                            double explodeAngle = (360 - startAngle - sweep / 2) * Math.PI / 180;
                            double distance = outerRadius * points[k].Explosion / 100;
                            double shiftX = distance * Math.Cos(explodeAngle);
                            double shiftY = distance * Math.Sin(explodeAngle);
                            centerX = bounds.X + bounds.Width / 2d + shiftX;
                            centerY = bounds.Y + bounds.Height / 2d - shiftY;
                        }
                        double midAngle = (360 - startAngle - sweep / 2) * Math.PI / 180;
                        double labelX = innerRadius * Math.Cos(midAngle);
                        double labelY = innerRadius * Math.Sin(midAngle);
                        labelX = centerX + labelX;
                        labelY = centerY - labelY;
                        labelX = labelX - labelSize.Width / 2;
                        labelY = labelY - labelSize.Height / 2;
                        if (label.GetPosition() == LabelPosition.Outside)
                        {
                            label.GetPoint().Bounds = new Rectangle(MathHelper.Round(labelX), MathHelper.Round(labelY), MathHelper.Round(labelSize.Width), MathHelper.Round(labelSize.Height));
                            label.GetPoint().UpdateBounds();
                            labelX = label.GetPoint().ActualBounds.X;
                            labelY = label.GetPoint().ActualBounds.Y;
                        }
                        RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                        DrawLabel(context, area, layerIndex, k, percentage, labelRect, 0);
                        startAngle += sweep;
                    }
                }
            }
        }

        ///<summary>为数据标签预留空间，调整绘图区域</summary>
        internal static void AdjustPlotArea(ChartArea area, ref Rectangle bounds, Series2 series)
        {
            // Changes bounds only for a non-empty, visible series under automatic layout. It trims
            // a 4-pixel margin from each side and, when labels need room, a further 7 percent of
            // the shorter side.
            if (bounds.Width > 0 && bounds.Height > 0 && series.IsVisible())
            {
                if (area.GetLayout().IsAutomatic())
                {
                    bounds.X += 4;
                    bounds.Y += 4;
                    bounds.Width -= 4 * 2;
                    bounds.Height -= 4 * 2;
                    bool shrink = false;
                    if (series.Type != ChartType.Doughnut && series.Type != ChartType.DoughnutExploded)
                    {
                        // Pie-type series shrink only when labels are shown and their position is
                        // Auto or the enum's zero value. Doughnuts shrink whenever labels are
                        // shown.
                        if (series.HasDataLabels() && (series.GetDataLabel().GetPosition() == LabelPosition.Auto || series.GetDataLabel().GetPosition() == 0))
                            shrink = true;
                    }
                    else
                    {
                        if (series.HasDataLabels()) shrink = true;
                    }
                    if (shrink)
                    {
                        int side;
                        side = bounds.Width;
                        if (bounds.Width > bounds.Height) side = bounds.Height;
                        // Bounds of 300 × 200 become 292 × 192 after the 4-pixel margin. 7 percent
                        // of 192 is 13.44, which MathHelper.ToInt turns into the margin taken from
                        // each side.
                        int margin = MathHelper.ToInt((float)side / 100 * 7);
                        bounds.X += margin;
                        bounds.Y += margin;
                        bounds.Width -= 2 * margin;
                        bounds.Height -= 2 * margin;
                    }
                    // Width and height are raised back to 10 pixels if the margins left them
                    // smaller, even negative.
                    int minSize = 10;
                    if (bounds.Width < 10) bounds.Width = minSize;
                    if (bounds.Height < minSize) bounds.Height = minSize;
                }
            }
        }

        ///<summary>计算饼图各数据标签的位置</summary>
        internal static void DrawPie(RenderContext context, ChartArea area, Rectangle bounds, Series2 series)
        {
            // Converts the integer bounds and computes every label rectangle. This must run before
            // RenderPie or RenderExplodedPie, which read the stored LabelBounds.
            RectangleF boundsF = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            DrawPieLabels(context, area, boundsF, series);
        }

        ///<summary>计算饼图各数据标签的位置并保存到标签</summary>
        internal static void DrawPieLabels(RenderContext context, ChartArea area, RectangleF bounds, Series2 series)
        {
            // For each point, measures the label, picks a position around the slice's mid angle,
            // turns it into screen coordinates and stores it in LabelBounds and DefaultBounds. It
            // also stores the mid angle, in radians, on the label. Nothing is drawn here.
            int seriesIndex = series.GetIndex();
            double total = 0;
            DataPointCollection points = series.GetPoints();
            int i;
            // There is no early return on a zero total: every point then gets percentage 0.01 and
            // a zero sweep, and its label is still placed.
            for (i = 0; i < points.Count; i++) total += Math.Abs(points[i].YValue);
            double centerX = bounds.X + bounds.Width / 2d;
            double centerY = bounds.Y + bounds.Height / 2d;
            double angle = 90 - series.GetFirstSliceAngle();
            // angle is the math start of the current slice and gdiStart its GDI+ mirror. Both
            // advance by each sweep at the end of the loop.
            double sweep = 0, gdiStart = -angle;
            float areaHeight = area.Height;
            for (int k = 0; k < points.Count; k++)
            {
                DataPoint point = points.GetAt(k);
                DataLabel label = point.GetDataLabel();
                float maxWidth;
                if (label.GetPoint().GetBorder().IsVisible())
                    maxWidth = area.Width * 0.175f;
                else
                    maxWidth = area.Width * 0.2f;
                double percentage = total == 0 ? 0.01 : Math.Abs(points[k].YValue) / total;
                SizeF labelSize = MeasureLabel(context, area.GetSeriesCollection(), seriesIndex, k, percentage, maxWidth, areaHeight, 0);
                sweep = GetSweepAngle(points[k].YValue, total);
                double midDegrees = (angle - sweep / 2) % 360;
                double midAngle = midDegrees * Math.PI / 180;
                label.MidAngle = midAngle;
                double explosion = point.Explosion / 100;
                double radius;
                // For plain pie areas the radius is half the bounds width. Otherwise it is reduced
                // by the point's own explosion so the exploded slice fits.
                if (area.Type == ChartType.Pie)
                    radius = bounds.Width / 2d;
                else
                    radius = bounds.Width / 2d / (1 + explosion);
                // offset is how far the slice moves out. With radius 100 and Explosion 20 it is
                // 20, so an Outside label starts 20 + 104 = 124 pixels from the center.
                double offset = radius * explosion;/// 分离的宽度
                double labelX = 0;
                double labelY = 0;
                bool placed = false;
                LabelPosition position = label.GetPosition();
                // This loop runs at most twice: the default case either places the label or
                // switches to Auto, and every other case places it.
                while (!placed)
                {
                    switch (position)
                    {
                        case LabelPosition.Outside:
                            {
                                double distance = offset + radius * 1.04;
                                labelX = distance * Math.Cos(midAngle);
                                labelY = distance * Math.Sin(midAngle);
                                OffsetOutsideLabel(ref labelX, ref labelY, midDegrees, labelSize);
                                placed = true;
                                break;
                            }
                        case LabelPosition.Center:
                            {
                                double distance = offset + radius * 0.5;
                                labelX = distance * Math.Cos(midAngle);
                                labelY = distance * Math.Sin(midAngle);
                                labelX = labelX - labelSize.Width / 2;
                                labelY = labelY + labelSize.Height / 2;
                                placed = true;
                                break;
                            }
                        default:
                            {
                                double distance = offset + radius * 0.96;
                                labelX = distance * Math.Cos(midAngle);
                                labelY = distance * Math.Sin(midAngle);
                                OffsetInsideLabel(ref labelX, ref labelY, midDegrees, labelSize);
                                RectangleF candidate = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                                if (IsLabelInSlice(context, (float)gdiStart, (float)angle, (float)sweep, (float)radius, (float)offset, candidate, label))
                                    placed = true;
                                else
                                {
                                    PointF fitted = FindLabelPosition(context, (float)gdiStart, (float)angle, (float)sweep, (float)radius, (float)offset, labelSize, label);
                                    if (fitted.IsEmpty)
                                    {
                                        placed = false;
                                        position = LabelPosition.Auto;
                                    }
                                    else
                                    {
                                        labelX = fitted.X;
                                        labelY = fitted.Y;
                                        placed = true;
                                    }
                                }
                                break;
                            }
                        case LabelPosition.Inside:
                            {
                                double distance = offset + radius * 0.96;
                                labelX = distance * Math.Cos(midAngle);
                                labelY = distance * Math.Sin(midAngle);
                                OffsetInsideLabel(ref labelX, ref labelY, midDegrees, labelSize);
                                placed = true;
                                break;
                            }
                        case LabelPosition.Auto:
                            {
                                double distance = offset + radius * 1.04;
                                labelX = distance * Math.Cos(midAngle);
                                labelY = distance * Math.Sin(midAngle);
                                OffsetOutsideLabel(ref labelX, ref labelY, midDegrees, labelSize);
                                placed = true;
                                break;
                            }
                    }
                }
                // The offsets were relative to the center with y up. Adding to centerX and
                // subtracting from centerY gives the screen-space top-left corner.
                labelX = centerX + labelX;
                labelY = centerY - labelY;
                // Outside labels pass through the point's UpdateBounds, and the adjusted corner is
                // what gets stored.
                if (label.GetPosition() == LabelPosition.Outside)
                {
                    label.GetPoint().Bounds = new Rectangle(MathHelper.Round(labelX), MathHelper.Round(labelY), MathHelper.Round(labelSize.Width), MathHelper.Round(labelSize.Height));
                    label.GetPoint().UpdateBounds();
                    labelX = label.GetPoint().ActualBounds.X;
                    labelY = label.GetPoint().ActualBounds.Y;
                }
                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                gdiStart += sweep;
                angle -= sweep;
                // Both stored rectangles start out equal; RenderPie later clamps its own copy of
                // LabelBounds before drawing.
                label.LabelBounds = labelRect;
                label.DefaultBounds = labelRect;
            }
        }

        /// <summary>
        /// Turns a rim point into the top-left corner of a label outside the pie, in math
        /// coordinates with y up, so adding the height moves the corner up. Angles are math degrees
        /// as the callers produce them, mostly from -270 to 90. Right of the pie the rectangle
        /// extends right and left of it extends left; near the top and bottom the horizontal shift
        /// ramps over 45 degrees, centering the label straight above or below the point. At -90, x
        /// moves left by 22.5 × w / 45 = w/2.
        /// </summary>
        private static void OffsetOutsideLabel(ref double x, ref double y, double angle, SizeF size)
        {
            if (angle <= -67.5 && angle >= -112.5)
                x = x - (-67.5 - angle) * size.Width / 45;
            else if (angle <= -112.5 && angle >= -247.5)
                x = x - size.Width;
            else if (angle <= -247.5 && angle >= -292.5)
                x = x - (angle - -292.5) * size.Width / 45;
            else if (angle >= 67.5 && angle <= 90)
                x = x - (angle - 67.5) * size.Width / 45;
            // Vertically, below the pie (-45 to -135) the corner stays at the point, so the label
            // hangs below it. Above (45 to 90 and -225 to -315) the label sits fully above it. On
            // the sides the shift ramps, giving half the height at -180, so the label is
            // vertically centered there.
            if (angle <= -135 && angle >= -225)
            {
                y = y + (-135 - angle) * size.Height / 90;
                return;
            }
            if (angle <= -225 && angle >= -315 ||
                angle <= 90 && angle >= 45)
            {
                y = y + size.Height;
                return;
            }
            // Angles from -315 to -360 are the right-hand ramp one turn around. -360 gives 45 × h
            // / 90 = h/2, matching angle 0 in the last branch.
            if (angle < -315 && angle >= -360)
            {
                y = y + (angle - -405) * size.Height / 90;
                return;
            }
            if (angle <= 45 && angle >= -45)
                y = y + (angle - -45) * size.Height / 90;
        }

        /// <summary>
        /// Turns a point just inside the rim into a label corner so the label lies toward the pie
        /// center. On the right side the rectangle extends left, on the left side it extends right,
        /// and it ramps over 45 degrees near the top and bottom. At -90, straight down, x moves
        /// left by 22.5 × w / 45 = w/2, centering the label.
        /// </summary>
        private static void OffsetInsideLabel(ref double x, ref double y, double angle, SizeF size)
        {
            if (angle >= -112.5 && angle <= -67.5)
                x = x - (angle - -112.5) * size.Width / 45;
            else if (angle >= -292.5 && angle <= -247.5)
                x = x - (-247.5 - angle) * size.Width / 45;
            else if (angle > 67.5 && angle <= 90)
                x = x - (112.5 - angle) * size.Width / 45;
            else if (angle >= -67.5 && angle <= 67.5 || angle <= -292.5)
                x = x - size.Width;
            // Vertically, labels in the lower half (-22.5 to -157.5) are lifted a full height so
            // they sit above the point, toward the center, and upper-half labels hang below it.
            // Near 0 and -180 the shift ramps, giving h/2 at exactly 0, -180 and -360.
            if (angle <= 22.5 && angle >= -22.5)
            {
                y = y + (22.5 - angle) * size.Height / 45;
                return;
            }
            if (angle <= -337.5)
            {
                y = y + (-337.5 - angle) * size.Height / 45;
                return;
            }
            if (angle >= -202.5 && angle <= -157.5)
            {
                y = y + (angle - -202.5) * size.Height / 45;
                return;
            }
            if (angle >= -157.5 && angle <= -22.5)
                y = y + size.Height;
        }

        /// <summary>
        /// Tests whether a label rectangle lies wholly inside a slice and inside the chart area.
        /// The inputs are relative to the pie center with y up, and they are flipped to y-down by
        /// negating the y of both the slice and label rectangles. XOR of the origin-centered area
        /// rectangle with the slice leaves every part of the area outside the slice, plus any part
        /// of the slice outside the area; the label fits only if it overlaps none of that.
        /// </summary>
        private static bool IsLabelInSlice(RenderContext context, float gdiStart, float angle, float sweep, float radius, float offset, RectangleF labelRect, DataLabel label)
        {
            ChartArea labelArea = label.GetPoint().GetChartArea();
            GraphicsPath areaPath = new GraphicsPath();
            RectangleF areaRect = new RectangleF(-labelArea.Width / 2, -labelArea.Height / 2, labelArea.Width, labelArea.Height);
            areaPath.AddRectangle(areaRect);
            GraphicsPath slicePath = new GraphicsPath();
            double midAngle = (angle - sweep / 2) * Math.PI / 180 % (2 * Math.PI);
            double offsetX = offset * Math.Cos(midAngle);
            double offsetY = offset * Math.Sin(midAngle);
            // sliceRect's Y is the circle's top in y-up terms (offset y plus radius), so negating
            // it gives the y-down top.
            RectangleF sliceRect = new RectangleF((float)offsetX - radius, (float)offsetY + radius, radius * 2, radius * 2);
            slicePath.AddPie(sliceRect.X, -sliceRect.Y, sliceRect.Width, sliceRect.Height, gdiStart, sweep);
            Region region = new Region(areaPath);
            region.Xor(slicePath);
            // When the label's point has no border formatting or no border color, the rectangle is
            // first shrunk by the padding on every side, so only the text area, not its empty
            // padding, has to fit.
            if (label.GetPoint().GetBorder().Formatting == 0 || label.GetPoint().GetBorder().Color.IsEmpty)
                labelRect.Inflate(-DataLabelRenderer.LabelPadding, -DataLabelRenderer.LabelPadding);
            region.Intersect(new RectangleF(labelRect.X, -labelRect.Y, labelRect.Width, labelRect.Height));
            if (context.GetDevice().IsEmpty(region))
            {
                region.Dispose();
                region = null;
                return true;
            }
            else
            {
                region.Dispose();
                region = null;
                return false;
            }
        }

        /// <summary>
        /// Searches along the slice for a mid angle where the label fits, in 0.5-degree steps,
        /// first toward one edge and then toward the other. Each scan stops at the slice edge or at
        /// the first failing step after a fitting run, and the label goes at midAngle plus the
        /// total shift minus half the fitting shift. If steps 3 to 6 fit and step 7 fails, shift is
        /// -3.5 and fitShift -2, so the label goes at midAngle − 2.5. Returns PointF.Empty when no
        /// step fits.
        /// </summary>
        private static PointF FindLabelPosition(RenderContext context, float gdiStart, float angle, float sweep, float radius, float offset, SizeF labelSize, DataLabel label)
        {
            float midAngle = angle - sweep / 2;
            float shift = 0;/// 角度偏移的和
            float fitShift = 0;
            float step = -0.5f;/// 增加角度的值
            bool found = false;/// 標記是否有可以設置的角度
            // In these two quadrants the first scan moves clockwise, lowering the math angle
            // toward the slice's end at angle − sweep, and then counter-clockwise toward its start
            // at angle. Elsewhere the order is reversed.
            if (midAngle > -90 && midAngle < 0 || midAngle >= -270 && midAngle < -180)
            {
                found = false;
                float current = midAngle;
                while (current > angle - sweep)
                {
                    current += step;
                    RectangleF candidate = GetLabelRect(radius, current, labelSize, angle, sweep, offset);
                    shift += step;
                    if (IsLabelInSlice(context, gdiStart, angle, sweep, radius, offset, candidate, label))
                    {
                        fitShift += step;
                        if (!found) found = true;
                    }
                    else
                        if (found) break;
                }
                if (found)
                    return GetLabelRect(radius, midAngle + shift - fitShift / 2, labelSize, angle, sweep, offset).Location;
                found = false;
                current = midAngle; shift = 0; fitShift = 0;
                while (current < angle)
                {
                    current -= step;
                    RectangleF candidate = GetLabelRect(radius, current, labelSize, angle, sweep, offset);
                    shift -= step;
                    if (IsLabelInSlice(context, gdiStart, angle, sweep, radius, offset, candidate, label))
                    {
                        fitShift -= step;
                        if (!found) found = true;
                    }
                    else
                        if (found) break;
                }
                if (found)
                    return GetLabelRect(radius, midAngle + shift - fitShift / 2, labelSize, angle, sweep, offset).Location;
                return PointF.Empty;
            }
            found = false;
            float probe = midAngle;
            while (probe < angle)
            {
                probe -= step;
                RectangleF candidate = GetLabelRect(radius, probe, labelSize, angle, sweep, offset);
                shift -= step;
                if (IsLabelInSlice(context, gdiStart, angle, sweep, radius, offset, candidate, label))
                {
                    fitShift -= step;
                    if (!found) found = true;
                }
                else
                    if (found) break;
            }
            if (found)
                return GetLabelRect(radius, midAngle + shift - fitShift / 2, labelSize, angle, sweep, offset).Location;
            found = false;
            probe = midAngle; shift = 0; fitShift = 0;
            while (probe > angle - sweep)
            {
                probe += step;
                RectangleF candidate = GetLabelRect(radius, probe, labelSize, angle, sweep, offset);
                shift += step;
                if (IsLabelInSlice(context, gdiStart, angle, sweep, radius, offset, candidate, label))
                {
                    fitShift += step;
                    if (!found) found = true;
                }
                else
                    if (found) break;
            }
            if (found)
                return GetLabelRect(radius, midAngle + shift - fitShift / 2, labelSize, angle, sweep, offset).Location;
            return PointF.Empty;
        }

        /// <summary>
        /// Places a label rectangle at a given math angle, 3 percent inside the rim, then adds the
        /// slice's explosion offset along its mid angle. In the right half (-90 to 90, or below
        /// -270) the rectangle extends left, and in the lower half (0 to -180) it is lifted a full
        /// height, so either way it extends toward the center. A radius of 100 puts the rim point
        /// at 97. The result is relative to the center with y up, as IsLabelInSlice expects.
        /// </summary>
        private static RectangleF GetLabelRect(double radius, double labelAngle, SizeF labelSize, float angle, float sweep, float offset)
        {
            labelAngle %= 360;
            double radians = labelAngle * Math.PI / 180, x, y;
            radius -= radius * 0.03;
            x = radius * Math.Cos(radians);
            y = radius * Math.Sin(radians);
            if (labelAngle < 90 && labelAngle > -90 || labelAngle < -270) x -= labelSize.Width;
            if (labelAngle > -180 && labelAngle < 0) y += labelSize.Height;
            radians = ((angle - sweep / 2) * Math.PI / 180 % (2 * Math.PI));
            double offsetX = offset * Math.Cos(radians);
            double offsetY = offset * Math.Sin(radians);
            x += offsetX;
            y += offsetY;
            return new RectangleF((float)x, (float)y, labelSize.Width, labelSize.Height);
        }

        /// <summary>
        /// Turns a value into degrees of a full circle by its absolute share of total: 25 out of
        /// 100 gives 90. A zero total gives 0 instead of dividing.
        /// </summary>
        private static double GetSweepAngle(double value, double total)
        {
            if (total == 0) return 0;
            return Math.Abs(value) / total * 360;
        }

        /// <summary>
        /// Returns the bounds of a slice outline widened by a 1-pixel pen, so the border's width
        /// counts when ApplyExplosion checks whether a moved slice still fits.
        /// </summary>
        internal static RectangleF GetSliceBounds(RectangleF rect, double startAngle, double sweep)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddPie(rect.X, rect.Y, rect.Width, rect.Height, (float)startAngle, (float)sweep);
            path.Widen(new Pen(Color.Black, 1f));
            return GraphicsHelper.GetBounds(path);
        }

        ///<summary>计算数据标签文本所需的大小</summary>
        internal static SizeF MeasureLabel(RenderContext context, SeriesCollection seriesCollection, int seriesIndex, int pointIndex, double percentage, float maxWidth, float maxHeight, double otherValue)
        {
            // Builds the same text that DrawLabel draws and returns the rectangle it needs,
            // padding included. The two methods must stay in step, or labels get cut off or placed
            // wrongly.
            Series2 series = seriesCollection.GetSeriesAt(seriesIndex);
            ChartArea area = series.GetChartArea();
            DataPoint point = series.GetPoints().GetAt(pointIndex);
            // When GetAt gives no point, as for the combined slice of pie-of-pie and bar-of-pie,
            // the series' other point supplies the label settings.
            if (point == null) point = series.GetOtherPoint();
            AxisGroup axisGroup = series.GetAxisGroup();
            Axis axis;
            ArrayList categories;
            // Category names come from the category axis and category list of the series' own axis
            // group.
            if (axisGroup == AxisGroup.Primary)
            {
                axis = area.GetPrimaryCategoryAxis();
                categories = area.GetSeriesCollection().GetPrimaryCategories();
            }
            else
            {
                axis = area.GetSecondaryCategoryAxis();
                categories = area.GetSeriesCollection().GetSecondaryCategories();
            }
            DataLabel label = point.GetDataLabel();
            string seriesName = series.Name;
            string categoryText = (pointIndex >= 0 && pointIndex < categories.Count ? ((LabelItem)categories[pointIndex]).GetText() : "");
            bool categoryVisible = (pointIndex >= 0 && pointIndex < categories.Count ? ((LabelItem)categories[pointIndex]).GetVisible() : false);
            // The category name is formatted from the axis entry for this point. An index outside
            // that list gives a fixed placeholder text.
            string categoryName = (pointIndex >= 0 && pointIndex < axis.gridLines.Count ? DataLabelRenderer.FormatLabelValue(area.GetFormatProvider(), axis.gridLines[pointIndex], categoryText, categoryVisible) : "未知");
            // Showing a percentage forces the value to use the point's own number format;
            // otherwise the label's format is used. For the combined slice (index -1), otherValue
            // is formatted with the label's format in both cases.
            bool linked = label.LinkedSource;
            if (label.IsPercentageShown) linked = true;
            string numberFormat = (label.IsPercentageShown == true ? "" : label.GetLabel());
            string valueText;
            if (linked)
                valueText = pointIndex == -1 ? DataLabelRenderer.FormatLabelValue(area.GetFormatProvider(), otherValue, numberFormat, label.IsTextLinked()) : DataLabelRenderer.FormatLabelValue(area.GetFormatProvider(), point.YValue, point.GetNumberFormat(), point.IsNumberFormatLinked());
            else
                valueText = pointIndex == -1 ? DataLabelRenderer.FormatLabelValue(area.GetFormatProvider(), otherValue, numberFormat, label.IsTextLinked()) : DataLabelRenderer.FormatLabelValue(area.GetFormatProvider(), point.YValue, numberFormat, label.IsTextLinked());
            string percentText;
            // A linked label formats the percentage with the "%" format; otherwise it uses the
            // label's own format, or "0" when that is empty.
            if (label.LinkedSource)
                percentText = DataLabelRenderer.FormatLabelValue(area.GetFormatProvider(), percentage, "%", false);
            else
            {
                string percentFormat = label.GetLabel() == "" ? "0" : label.GetLabel();
                percentText = DataLabelRenderer.FormatLabelValue(area.GetFormatProvider(), percentage, percentFormat, label.IsTextLinked());
            }
            string separator = DataLabelRenderer.GetLabelTextFormat(label);
            Font font = label.GetPoint().Font;
            int rotation = label.Rotation;
            TextAlignment horizontal = label.TextHorizontalAlignment;
            TextAlignment vertical = label.TextVerticalAlignment;
            SizeF keySize = new SizeF((float)label.GetLabelWidth(), (float)label.MeasureFontHeight());
            string text = "";
            // Custom label text replaces everything. Otherwise the shown parts are joined in a
            // fixed order (series name, category, value, percentage), with the label's separator
            // between them.
            if (label.Text == null)
            {
                if (label.IsSeriesNameShown) text += seriesName;
                if (label.IsCategoryNameShown)
                {
                    if (text != "") text += separator;
                    text += categoryName;
                }
                if (label.IsValueShown)
                {
                    if (text != "") text += separator;
                    text += valueText;
                }
                if (label.IsPercentageShown)
                {
                    if (text != "") text += separator;
                    text += percentText;
                }
            }
            else
                text = label.Text;
            SizeF maxSize = new SizeF(maxWidth, maxHeight);
            Size measured = TextMeasurer.MeasureText(context, text, rotation, font, maxSize, horizontal, vertical);
            // Empty text needs no space at all.
            if (text == "")
                return new SizeF(0, 0);
            SizeF labelSize;
            // A legend key adds its own width plus padding on both sides; vertical padding is
            // always added. With text measuring 60 × 14, padding p and no key, the result is 60 ×
            // (14 + 2p).
            if (label.IsLegendKeyShown)
                labelSize = new SizeF(measured.Width + keySize.Width, (float)measured.Height);
            else
                labelSize = new SizeF((float)measured.Width, (float)measured.Height);
            if (label.IsLegendKeyShown)
                labelSize.Width += (DataLabelRenderer.LabelPadding * 2);
            labelSize.Height += (DataLabelRenderer.LabelPadding * 2);
            return labelSize;
        }

        ///<summary>根据ShowPercent, ShowSeriesName, ShowCategoryName, ShowValue属性，绘制相应文字。</summary>
        internal static void DrawLabel(RenderContext context, ChartArea area, int seriesIndex, int pointIndex, double percentage, RectangleF bounds, double otherValue)
        {
            // Clamps the rectangle to the chart area, rebuilds the label text exactly as
            // MeasureLabel does, and draws it inside the padding.
            area.ClampToArea(ref bounds);
            Series2 series = area.GetSeriesCollection().GetSeriesAt(seriesIndex);
            DataPoint point = series.GetPoints().GetAt(pointIndex);
            if (point == null) point = series.GetOtherPoint();
            AxisGroup axisGroup = series.GetAxisGroup();
            Axis axis;
            ArrayList categories;
            if (axisGroup == AxisGroup.Primary)
            {
                axis = area.GetPrimaryCategoryAxis();
                categories = area.GetSeriesCollection().GetPrimaryCategories();
            }
            else
            {
                axis = area.GetSecondaryCategoryAxis();
                categories = area.GetSeriesCollection().GetSecondaryCategories();
            }
            DataLabel label = point.GetDataLabel();
            string seriesName = series.Name;
            // The text turns red when IsNegativeLabel reports the category entry, or the linked
            // value of a real point, as negative under its number format.
            bool categoryNegative = false;
            string categoryText = (pointIndex >= 0 && pointIndex < categories.Count ? ((LabelItem)categories[pointIndex]).GetText() : "");
            bool categoryVisible = (pointIndex >= 0 && pointIndex < categories.Count ? ((LabelItem)categories[pointIndex]).GetVisible() : false);
            string categoryName = (pointIndex >= 0 && pointIndex < axis.gridLines.Count ? DataLabelRenderer.FormatLabelValue(area.GetFormatProvider(), axis.gridLines[pointIndex], categoryText, categoryVisible) : "未知");
            if (pointIndex >= 0 && pointIndex < axis.gridLines.Count)
                categoryNegative = DataLabelRenderer.IsNegativeLabel(axis.gridLines[pointIndex], categoryText);
            bool linked = label.LinkedSource;
            if (label.IsPercentageShown) linked = true;
            string numberFormat = (label.IsPercentageShown == true ? "" : label.GetLabel());
            bool valueNegative = false;
            string valueText;
            if (linked)
            {
                valueText = pointIndex == -1 ? DataLabelRenderer.FormatLabelValue(area.GetFormatProvider(), otherValue, numberFormat, label.IsTextLinked()) : DataLabelRenderer.FormatLabelValue(area.GetFormatProvider(), point.YValue, point.GetNumberFormat(), point.IsNumberFormatLinked());
                if (pointIndex != -1)
                    valueNegative = DataLabelRenderer.IsNegativeLabel(point.YValue, point.GetNumberFormat());
            }
            else
                valueText = pointIndex == -1 ? DataLabelRenderer.FormatLabelValue(area.GetFormatProvider(), otherValue, numberFormat, label.IsTextLinked()) : DataLabelRenderer.FormatLabelValue(area.GetFormatProvider(), point.YValue, numberFormat, label.IsTextLinked());
            string percentText;
            if (label.LinkedSource)
                percentText = DataLabelRenderer.FormatLabelValue(area.GetFormatProvider(), percentage, "%", false);
            else
            {
                string percentFormat = label.GetLabel() == "" ? "0" : label.GetLabel();
                percentText = DataLabelRenderer.FormatLabelValue(area.GetFormatProvider(), percentage, percentFormat, label.IsTextLinked());
            }
            string separator = DataLabelRenderer.GetLabelTextFormat(label);
            Font font = label.GetPoint().Font;
            Color fontColor = label.GetPoint().FontColor;
            int rotation = label.Rotation;
            TextAlignment horizontal = label.TextHorizontalAlignment;
            TextAlignment vertical = label.TextVerticalAlignment;
            SizeF keySize = new SizeF((float)label.GetLabelWidth(), (float)label.MeasureFontHeight());
            // Records the drawn rectangle on the label's point, cut down to integers, with
            // ActualBounds set to the same before ResetBounds is called.
            label.GetPoint().Bounds = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
            label.GetPoint().ActualBounds = label.GetPoint().Bounds;
            label.GetPoint().ResetBounds();
            // Text is inset by the padding vertically in every case, and horizontally only when a
            // legend key is shown, matching the size MeasureLabel added.
            int textX = label.IsLegendKeyShown == true ? (int)(bounds.X + DataLabelRenderer.LabelPadding) : (int)bounds.X;
            int textY = (int)bounds.Y + DataLabelRenderer.LabelPadding;
            int textWidth = label.IsLegendKeyShown == true ? (int)(bounds.Width - DataLabelRenderer.LabelPadding * 2) : (int)bounds.Width;
            int textHeight = (int)bounds.Height - DataLabelRenderer.LabelPadding * 2;
            // The legend key is drawn in the top-left corner inside the padding, and the text area
            // moves right by the key's width.
            if (label.IsLegendKeyShown)
            {
                RectangleF keyRect = new RectangleF(bounds.X + DataLabelRenderer.LabelPadding, bounds.Y + DataLabelRenderer.LabelPadding, keySize.Width, keySize.Height);
                LegendItemRenderer.DrawLegendKey(context, keyRect, series, pointIndex);
                textX += (int)keySize.Width;
                textWidth = textWidth - (int)keySize.Width;
            }
            string text = "";
            if (label.Text == null)
            {
                if (label.IsSeriesNameShown) text += seriesName;
                if (label.IsCategoryNameShown)
                {
                    if (text != "") text += separator;
                    text += categoryName;
                }
                if (label.IsValueShown)
                {
                    if (text != "") text += separator;
                    text += valueText;
                }
                if (label.IsPercentageShown)
                {
                    if (text != "") text += separator;
                    text += percentText;
                }
            }
            else
                text = label.Text;
            if (text != "")
            {
                Rectangle textRect = new Rectangle(textX, textY, textWidth, textHeight);
                if (categoryNegative || valueNegative)
                    fontColor = Color.Red;
                DrawRotatedText(context, label, textRect, text, rotation, font, fontColor, horizontal, vertical);
            }
        }

        /// <summary>
        /// Draws text in a rectangle at a rotation in degrees. The angle is negated for
        /// RotateTransform, which turns clockwise on screen, so a positive rotation turns the text
        /// counter-clockwise.
        /// </summary>
        public static void DrawRotatedText(RenderContext context, DataLabel label, Rectangle bounds, string text, int rotation, Font font, Color color, TextAlignment horizontal, TextAlignment vertical)
        {
            bool restoreHint = false;
            TextRenderingHint previousHint = context.GetTextRenderingHint();
            // Anti-aliased text is used only when the area fill and the label point's fill are
            // both transparent and the label is in Auto position. The previous hint is put back at
            // the end.
            if (label.GetPoint().GetChartArea().GetFormat().GetFill().IsTransparent() && label.GetPoint().GetFill().IsTransparent()
                && label.GetPosition() == LabelPosition.Auto)
            {
                restoreHint = true;
                context.SetTextRenderingHint(TextRenderingHint.AntiAlias);
            }
            StringFormat format = new StringFormat();
            format.Alignment = TextMeasurer.ToStringAlignment(horizontal);
            format.LineAlignment = TextMeasurer.ToStringAlignment(vertical);
            Brush brush = new SolidBrush(color);
            switch (Math.Abs(rotation))
            {
                // At ±90 degrees the origin moves to the rectangle's center, and the rectangle is
                // rebuilt around the origin with width and height swapped, so wrapping follows the
                // rotated text.
                case 90:
                    {
                        context.TranslateTransform(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
                        context.RotateTransform(-rotation);
                        bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
                        context.DrawString(text, font, brush, bounds, format);
                        context.ResetTransform();
                    }
                    break;
                case 0:
                    {
                        context.DrawString(text, font, brush, bounds, format);
                    }
                    break;
                // At other angles wrapping is turned off and the text is measured against the
                // rectangle's diagonal, then drawn centered on the rectangle's center after
                // rotating.
                default:
                    {
                        double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2) + Math.Pow(bounds.Height, 2));
                        format.FormatFlags = StringFormatFlags.NoWrap;
                        SizeF textSize = context.MeasureString(text, font, (int)diagonal, format);
                        context.TranslateTransform(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
                        context.RotateTransform(-rotation);
                        RectangleF textRect = new RectangleF(-textSize.Width / 2, -textSize.Height / 2, textSize.Width, textSize.Height);
                        context.DrawStringF(text, font, brush, textRect, format);
                        context.ResetTransform();
                    }
                    break;
            }
            brush.Dispose();
            if (restoreHint)
                context.SetTextRenderingHint(previousHint);
        }
    }
}
