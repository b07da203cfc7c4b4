/*
 * Draws pie, exploded pie, pie-of-pie, bar-of-pie, doughnut and exploded doughnut series with
 * System.Drawing paths, and lays out their data labels. PaintPoint acts only for the first series
 * of its type in an axis group. For Pie and PieExploded it first runs LayoutLabels, which stores
 * anchor, angle, labelBounds, boundingBox, labelPoint and textPosition on each DataLabel; the draw
 * routines read those fields afterwards, so layout must come first. Slices are filled, then
 * stroked, then labelled. Angles mix GDI+ degrees (clockwise, y down) with math degrees
 * (counterclockwise, y flipped when converted to pixels), so a slice advances one by +sweep and
 * the other by -sweep.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Charting19
{
    /// <summary>
    /// Holds no instance fields, and every member is static, so the struct serves only as a
    /// container for the painting and layout routines below.
    /// </summary>
    internal struct PieChartPainter
    {
        /// <summary>
        /// Fraction of the pie radius used as the leader-line stub length in DrawPie and
        /// DrawExplodedPie, and as the gap between a label edge and its textPosition in the layout
        /// helpers; a radius of 120 px gives 6 px. The field is static but not readonly, so any
        /// write to it changes every later layout and drawing.
        /// </summary>
        private static float LeaderLineRatio = 0.05f;
        /// <summary>
        /// Pixel padding required between labels. Overlaps inflates both rectangles by half of it
        /// on every side, and ResolveGroupOverlaps leaves this much space when it stacks labels, so
        /// two labels only 0.5 px apart still count as overlapping.
        /// </summary>
        private static float LabelSpacing = 0.6f;

        /// <summary>
        /// Entry point for one series. The plot area is drawn here only for Pie and PieExploded,
        /// after LayoutLabels has possibly shrunk bounds; the other types draw straight into the
        /// bounds they are given.
        /// </summary>
        internal static void PaintPoint(Graphics2.RenderContext context, Rectangle bounds, age.ChartSeries series)
        {
            // The list comes from the area's series collection, filtered by this series's axis
            // group and chart type. The doughnut routines draw one ring per entry, so the whole
            // list is handed to them rather than this series alone.
            l.ChartArea area = series.GetChartArea();
            App.Charting4.SeriesCollection collection = area.GetSeriesCollection();
            AxisRoles.AxisGroup group = series.GetAxisGroup();
            Stacking.ChartType[] types = new Stacking.ChartType[1];
            types[0] = series.Type;
            IList seriesList = collection.GetFilteredSeries(group, types);
            // The same filter is applied a second time to find this series's position in that
            // list; that position decides whether this call paints anything.
            App.Charting4.SeriesCollection indexCollection = area.GetSeriesCollection();
            age.ChartSeries current = series;
            AxisRoles.AxisGroup indexGroup = series.GetAxisGroup();
            Stacking.ChartType[] indexTypes = new Stacking.ChartType[1];
            indexTypes[0] = series.Type;
            int index = indexCollection.IndexOfFilteredSeries(current, indexGroup, indexTypes);
            // Only the series at position 0 paints. A doughnut draws all its rings from seriesList
            // in one call, so letting later series through would draw those rings again; any other
            // position returns without drawing.
            if (index == 0)
            {
                switch (series.Type)
                {
                    // Pie3D and Pie3DExploded return here without drawing anything.
                    case Stacking.ChartType.Pie3D:
                        return;
                    case Stacking.ChartType.Pie3DExploded:
                        return;
                    case Stacking.ChartType.Pie:
                        // LayoutLabels receives bounds by reference and may move it inward to make
                        // room for labels outside the pie. The plot area is then given the
                        // adjusted rectangle and drawn before the slices, so the slices paint over
                        // its background.
                        LayoutLabels(context, area, ref bounds, series);
                        area.GetPlotArea().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                        caq.ChartDrawing.DrawElement(context, area.GetPlotArea());
                        // DrawPie reads the labelBounds and anchor values written by LayoutLabels
                        // two calls earlier, so the order of these three calls matters.
                        DrawPie(context, area, bounds, series);
                        return;
                    case Stacking.ChartType.PieOfPie:
                        // Pie-of-pie and bar-of-pie skip LayoutLabels and the plot-area draw; they
                        // compute every label rectangle inside their own routines from the bounds
                        // as given.
                        DrawPieOfPie(context, area, bounds, series);
                        return;
                    case Stacking.ChartType.PieExploded:
                        LayoutLabels(context, area, ref bounds, series);
                        area.GetPlotArea().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                        caq.ChartDrawing.DrawElement(context, area.GetPlotArea());
                        // DrawExplodedPie builds each slice around its own shifted centre rather
                        // than going through ApplyExplosion's transform.
                        DrawExplodedPie(context, area, bounds, series);
                        return;
                    case Stacking.ChartType.BarOfPie:
                        DrawBarOfPie(context, area, bounds, series);
                        return;
                    case Stacking.ChartType.Doughnut:
                        // Both doughnut routines take the whole filtered list, not just this
                        // series, because each entry becomes one ring.
                        DrawDoughnut(context, area, bounds, seriesList);
                        return;
                    case Stacking.ChartType.DoughnutExploded:
                        DrawExplodedDoughnut(context, area, bounds, seriesList);
                        return;
                }
            }
        }

        /// <summary>
        /// Applies the automatic inset to a pie's bounds. A fixed 9 px margin comes off every side,
        /// then a second inset based on the shorter side: negative under 80 px, so the bounds grow
        /// back, and positive above. Example 300 x 200: after the margin 282 x 182, the shorter
        /// side is 182, and CeilingToInt receives (182 - 80) / 100 * 7 = 7.14 as the extra inset
        /// per side.
        /// </summary>
        internal static void ShrinkToPlotArea(l.ChartArea area, ref Rectangle bounds, age.ChartSeries series)
        {
            // Empty or inverted bounds, or a series that is not auto-scaled, leave bounds
            // untouched.
            if (bounds.Width > 0 && bounds.Height > 0 && series.IsAutoScaled())
            {
                // A plot area with a layout other than the default keeps its rectangle exactly as
                // given.
                if (area.GetPlotArea().IsDefaultLayout())
                {
                    bounds.X += 9;
                    bounds.Y += 9;
                    bounds.Width -= 2 * 9;
                    bounds.Height -= 2 * 9;
                    int inset = 0;
                    int size = bounds.Width;
                    if (bounds.Width > bounds.Height)
                    {
                        size = bounds.Height;
                    }
                    // Sizes below 80 give a negative inset: for a shorter side of 60, (80 - 60) /
                    // 100 * 6 = 1.2 goes to FloorToInt and is negated, so the rectangle widens on
                    // each side instead of shrinking.
                    if (size < 80)
                    {
                        inset = -ato.ChartMath.FloorToInt((80 - size) / 100f * 6f);
                    }
                    else if (size < 200)
                    {
                        // From 80 up to 200 the value goes through CeilingToInt, and from 200 on
                        // through FloorToInt; both use 7 px per 100 px above 80.
                        inset = ato.ChartMath.CeilingToInt((size - 80) / 100f * 7f);
                    }
                    else
                    {
                        inset = ato.ChartMath.FloorToInt((size - 80) / 100f * 7f);
                    }
                    // The inset is applied to all four sides, so the centre of the bounds stays
                    // where it was.
                    bounds.X += inset;
                    bounds.Y += inset;
                    bounds.Width -= 2 * inset;
                    bounds.Height -= 2 * inset;
                    // Width and height are clamped separately to 10 px, so a small or over-inset
                    // rectangle can come out non-square, but never below 10 x 10.
                    int minSize = 10;
                    if (bounds.Width < minSize)
                    {
                        bounds.Width = minSize;
                    }
                    if (bounds.Height < minSize)
                    {
                        bounds.Height = minSize;
                    }
                }
            }
        }

        /// <summary>
        /// Paints a plain pie in three passes over the points: fills, then borders, then labels
        /// with leader lines. The border pass must follow the fill pass so outlines lie on top of
        /// every fill, and the label pass relies on labelBounds prepared earlier by LayoutLabels.
        /// Each pass rebuilds its own angle walk from GetFirstSliceAngle, so all three must advance
        /// their angles identically to stay aligned.
        /// </summary>
        private static void DrawPie(Graphics2.RenderContext context, l.ChartArea area, Rectangle bounds, age.ChartSeries series)
        {
            int seriesIndex = series.GetIndex();
            // The total sums absolute values, so a negative point takes the same share as its
            // positive counterpart. If all points are zero the total is 0 and ToSweepAngle returns
            // 0 for every slice.
            double total = 0d;
            buw.PointCollection points = series.GetPoints();
            int i;
            for (i = 0; i < points.Count; i++)
            {
                total += Math.Abs(points[i].YValue);
            }
            // GDI+ measures AddPie angles clockwise from 3 o'clock, so subtracting 90 makes a
            // first-slice angle of 0 start at 12 o'clock. mathAngle is the same direction in
            // counterclockwise degrees (90 minus the angle), as PointOnCircle and ApplyExplosion
            // expect; a first-slice angle of 30 gives -60 and 60.
            double startAngle = series.GetFirstSliceAngle() - 90f;
            double sweep = 0d;
            double mathAngle = 90 - series.GetFirstSliceAngle();
            GraphicsPath allSlices = new GraphicsPath();
            ArrayList slicePaths = new ArrayList();
            // The radius leaves room for the series-level explosion: width 200 and Explosion 25
            // give 100 / 1.25 = 80 px, so a slice pushed out by 25 % of that radius reaches
            // exactly the edge of bounds. Only the width is used, so the diameter follows
            // bounds.Width.
            double radius = bounds.Width / 2d / (1f + series.Explosion / 100f);
            double centerX = bounds.X + bounds.Width / 2d;
            double centerY = bounds.Y + bounds.Height / 2d;
            // All slices share this square around the centre of bounds; exploded slices are moved
            // by a transform, not by changing this rectangle.
            RectangleF pieRect = new RectangleF(
                (float)(centerX - radius),
                (float)(centerY - radius),
                (float)(2d * radius),
                (float)(2d * radius));
            // Fill pass: one path per point, filled and collected for the later leader-line tests.
            for (int k = 0; k < points.Count; k++)
            {
                acj.DataPoint point = points.GetPoint(k);
                sweep = ToSweepAngle(points[k].YValue, total);
                GraphicsPath slice = new GraphicsPath();
                // A zero sweep is replaced by 0.01 degrees for the path, its bounds and the
                // explosion call, so a zero-value point still yields a hair-thin slice; the angle
                // trackers still advance by the true sweep of 0.
                slice.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)(sweep == 0d ? 0.01 : sweep));
                RectangleF sliceBounds = GetSliceBounds(pieRect, (float)startAngle, (float)(sweep == 0d ? 0.01 : sweep));
                // The brush rectangle comes from GetSliceBounds, so a gradient or texture fill
                // spans this slice's own widened bounds rather than the whole pie.
                using (Brush brush = Charting.Fills.FillHelper.CreateBrush(point.GetFill(), sliceBounds))
                {
                    if (point.Explosion > 0f)
                    {
                        // ApplyExplosion multiplies a translation onto the render context of the
                        // point's chart area; the fill is drawn under it and RestoreTransform is
                        // called right after. The path stored in slicePaths is the untranslated
                        // one, so leader-line hit tests in DrawLeaderLine work on unexploded
                        // geometry.
                        ApplyExplosion(point, pieRect, startAngle, (float)(sweep == 0d ? 0.01 : sweep), mathAngle);
                        context.FillPath(brush, slice);
                        // allSlices gathers every slice for the overall pie bounds used by
                        // DrawLeaderLine, and slicePaths keeps them separately for IsPathClear.
                        allSlices.AddPath(slice, false);
                        slicePaths.Add(slice);
                        context.RestoreTransform();
                    }
                    else
                    {
                        context.FillPath(brush, slice);
                        allSlices.AddPath(slice, false);
                        slicePaths.Add(slice);
                    }
                }
                // Both angle trackers move by the real sweep, so the next slice starts exactly
                // where this one ended.
                startAngle += sweep;
                mathAngle -= sweep;
            }
            // Border pass: both angle trackers are reset to their starting values and the slices
            // are walked again in the same order.
            startAngle = series.GetFirstSliceAngle() - 90f;
            sweep = 0d;
            PointF previousEdge = PointF.Empty;
            PointF edge = PointF.Empty;
            PointF center = new PointF((float)centerX, (float)centerY);
            mathAngle = 90 - series.GetFirstSliceAngle();
            bool centerDrawn = false;
            for (int k = 0; k < points.Count; k++)
            {
                acj.DataPoint point = points.GetPoint(k);
                // The pen is created from the point's border even when that border is not visible;
                // nothing is drawn with it in that case.
                using (Pen pen = Charting.Lines.LineHelper.CreateLinePen(point.GetBorder()))
                {
                    sweep = ToSweepAngle(points[k].YValue, total);
                    if (k == 0)
                    {
                        // previousEdge is the slice's starting point on the rim. For the first
                        // slice it is computed here; later slices reuse the previous slice's end
                        // point, so consecutive radial lines meet at the same pixel.
                        previousEdge = PointOnCircle(centerX, centerY, mathAngle, radius);
                    }
                    // PointOnCircle takes counterclockwise degrees, so the slice ends at mathAngle
                    // - sweep. Example: centre (100,100), radius 80, mathAngle 90 and sweep 90 put
                    // the end at 0 degrees, the point (180,100).
                    edge = PointOnCircle(centerX, centerY, mathAngle - sweep, radius);
                    // The border is drawn under the same explosion translation as the fill so it
                    // lines up with the moved slice.
                    if (point.Explosion > 0f)
                    {
                        ApplyExplosion(point, pieRect, startAngle, (float)(sweep == 0d ? 0.01 : sweep), mathAngle);
                    }
                    // A zero-value slice with a visible border is drawn as a single line from the
                    // centre to the rim instead of a wedge.
                    if (sweep == 0d && point.GetBorder().IsVisible())
                    {
                        context.DrawLine(pen, center.X, center.Y, edge.X, edge.Y);
                    }
                    else if (point.GetBorder().IsVisible())
                    {
                        GraphicsPath outline = new GraphicsPath();
                        // A slice sweeping exactly 360 degrees, which happens with one non-zero
                        // point, is stroked as a bare arc without the two radial lines.
                        if (sweep == 360d)
                        {
                            outline.AddArc(pieRect, (float)startAngle, (float)sweep);
                        }
                        else
                        {
                            // The wedge outline runs centre to start point, along the arc, then
                            // from the end point back to the centre; the points come from
                            // PointOnCircle and the arc from pieRect, both describing the same
                            // circle.
                            outline.AddLine(center, previousEdge);
                            outline.AddArc(pieRect, (float)startAngle, (float)sweep);
                            outline.AddLine(edge, center);
                        }
                        context.DrawPath(pen, outline);
                    }
                }
                // A one-pixel black dot is painted at the centre once, for the first non-exploded
                // point whose border is visible.
                if (!centerDrawn && point.GetBorder().IsVisible() && point.Explosion <= 0f)
                {
                    context.FillPie(new SolidBrush(Color.Black), center.X - 0.5f, center.Y - 0.5f, 1f, 1f, 0f, 360f);
                    centerDrawn = true;
                }
                // Each explosion applied in the border pass is matched here by RestoreTransform,
                // after the pen has been disposed.
                if (point.Explosion > 0f)
                {
                    context.RestoreTransform();
                }
                startAngle += sweep;
                mathAngle -= sweep;
                // Carrying the end point forward keeps the next slice's start edge identical to
                // this slice's end edge.
                previousEdge = edge;
            }
            // The label pass walks math degrees only, starting at 90 minus the first slice angle
            // and subtracting each sweep, so it visits slices in the same clockwise order as the
            // two GDI+ passes.
            startAngle = 90f - series.GetFirstSliceAngle();
            sweep = 0d;
            // Leader stub length is 5 % of the drawn radius, for example 4 px for an 80 px radius.
            float leaderLength = (float)(radius * LeaderLineRatio);
            // pieBounds covers all untranslated slices; DrawLeaderLine uses its centre to decide
            // which way to nudge the probe end.
            RectangleF pieBounds = GraphicsUtilities.GraphicsHelper.GetBounds(allSlices);
            for (int k = 0; k < points.Count; k++)
            {
                acj.DataPoint point = points.GetPoint(k);
                Charting14.DataLabel label = point.GetDataLabel();
                sweep = ToSweepAngle(points[k].YValue, total);
                // A point whose label has no content draws nothing, but the angle still advances
                // below.
                if (label.HasContent())
                {
                    // The percentage passed on is a fraction (25 of 200 gives 0.125); with a total
                    // of 0 a placeholder of 0.01 is used instead of dividing.
                    double percent = total == 0d ? 0.01 : Math.Abs(points[k].YValue) / total;
                    // Slice mid-angle in radians, reduced modulo 2 pi. The C# % operator keeps the
                    // sign, so clockwise slices produce negative angles, which Cos and Sin accept
                    // unchanged.
                    double angle = (startAngle - sweep / 2d) * Math.PI / 180d % (2 * Math.PI);
                    double explosion = point.Explosion / 100f;
                    // The anchor sits on the rim pushed out by the point's own explosion: radius
                    // 80 and Explosion 20 place it 96 px from the centre along the mid-angle. The
                    // y offset is subtracted below because screen y grows downward.
                    double offsetX = (1d + explosion) * radius * Math.Cos(angle);
                    double offsetY = (1d + explosion) * radius * Math.Sin(angle);
                    // The anchor is written back to the label and handed to DrawLeaderLine as the
                    // end point of the leader.
                    label.anchor = new PointF((float)(centerX + offsetX), (float)(centerY - offsetY));
                    // labelBounds was filled by PlaceLabelsInRect and possibly moved by
                    // MoveLabelsOut or ResolveGroupOverlaps during LayoutLabels; this pass draws
                    // it where it is and does not reposition it.
                    RectangleF labelRect = label.labelBounds;
                    DrawLabel(context, area, seriesIndex, k, percent, labelRect, 0d);
                    // A leader is drawn only when the series enables leaders and layout gave the
                    // label both a textPosition and a labelPoint. ResolveOverlaps clears both for
                    // labels it resets, which suppresses their leaders here.
                    if (series.HasLeaderLines && !label.textPosition.IsEmpty && !label.labelPoint.IsEmpty)
                    {
                        DrawLeaderLine(context, pieBounds, slicePaths, series.GetLeaderLineStyle(), labelRect, label.anchor, leaderLength);
                    }
                }
                // startAngle is decremented here because this pass counts in counterclockwise math
                // degrees.
                startAngle -= sweep;
            }
        }

        /// <summary>
        /// Draws an elbowed leader from the middle of the label side that faces the anchor: a
        /// straight stub of the given length, then a segment to the anchor. The same shape is first
        /// built as a probe, widened by the pen and tested against every slice with IsPathClear; if
        /// it crosses a slice, or the stub would overshoot the anchor, that route is dropped.
        /// Diagonal positions try a second side before giving up, and position 0 draws nothing.
        /// </summary>
        private static void DrawLeaderLine(Graphics2.RenderContext context, RectangleF pieBounds, ArrayList slicePaths, cma.LineStyle lineStyle, RectangleF labelRect, PointF anchor, float length)
        {
            // Centre of the union of slice paths, used only to decide the direction of the probe's
            // one-pixel nudge.
            PointF pieCenter = new PointF(
                pieBounds.X + pieBounds.Width / 2f,
                pieBounds.Y + pieBounds.Height / 2f);
            // The probe ends one pixel beyond the anchor on each axis, away from the pie centre,
            // rather than exactly on the rim; the line that is actually drawn still ends at the
            // anchor itself.
            PointF target = anchor;
            if (anchor.X < pieCenter.X)
            {
                target.X -= 1f;
            }
            else
            {
                target.X += 1f;
            }
            if (anchor.Y < pieCenter.Y)
            {
                target.Y -= 1f;
            }
            else
            {
                target.Y += 1f;
            }
            // Midpoints of the four label edges; the stub starts from whichever one faces the
            // anchor.
            PointF leftMid = new PointF(labelRect.Left, labelRect.Top + labelRect.Height / 2f);
            PointF topMid = new PointF(labelRect.Left + labelRect.Width / 2f, labelRect.Top);
            PointF rightMid = new PointF(labelRect.Right, labelRect.Top + labelRect.Height / 2f);
            PointF bottomMid = new PointF(labelRect.Left + labelRect.Width / 2f, labelRect.Bottom);
            // Codes from GetRelativePosition give where the anchor lies relative to the label: 1
            // right, 2 right and below, 3 below, 4 left and below, 5 left, 6 left and above, 7
            // above, 8 right and above, 0 within the label.
            int side = GetRelativePosition(anchor, labelRect);
            using (Pen pen = Charting.Lines.LineHelper.CreateLinePen(lineStyle))
            {
                GraphicsPath probe = new GraphicsPath();
                PointF elbow = PointF.Empty;
                switch (side)
                {
                    // Anchor to the right: the stub goes right from the right edge, and elbow.X <=
                    // anchor.X keeps the stub from passing the anchor.
                    case 1:
                        elbow = new PointF(rightMid.X + length, rightMid.Y);
                        probe.AddLine(rightMid, elbow);
                        probe.AddLine(elbow, target);
                        // Widen turns the thin probe into the area the pen would cover, so
                        // IsPathClear tests what would actually be painted.
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.X <= anchor.X)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(rightMid, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        break;
                    // Anchor below and to the right: the right-hand route is tried first and,
                    // failing that, a downward stub from the bottom edge that must not pass below
                    // the anchor.
                    case 2:
                        elbow = new PointF(rightMid.X + length, rightMid.Y);
                        probe.AddLine(rightMid, elbow);
                        probe.AddLine(elbow, target);
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.X <= anchor.X)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(rightMid, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        else
                        {
                            // A fresh probe is built because the first one has already been
                            // widened.
                            probe = new GraphicsPath();
                            elbow = new PointF(bottomMid.X, bottomMid.Y + length);
                            probe.AddLine(bottomMid, elbow);
                            probe.AddLine(elbow, target);
                            probe.Widen(pen);
                            if (IsPathClear(context, probe, slicePaths) && elbow.Y <= anchor.Y)
                            {
                                GraphicsPath line = new GraphicsPath();
                                line.AddLine(bottomMid, elbow);
                                line.AddLine(elbow, anchor);
                                context.DrawPath(pen, line);
                                line.Dispose();
                            }
                        }
                        break;
                    // Anchor straight below: only the downward stub from the bottom edge is tried.
                    case 3:
                        probe = new GraphicsPath();
                        elbow = new PointF(bottomMid.X, bottomMid.Y + length);
                        probe.AddLine(bottomMid, elbow);
                        probe.AddLine(elbow, target);
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.Y <= anchor.Y)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(bottomMid, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        break;
                    // Anchor below and to the left: the left stub is tried first and must stay
                    // right of the anchor (elbow.X >= anchor.X); the downward stub is the second
                    // choice.
                    case 4:
                        probe = new GraphicsPath();
                        elbow = new PointF(leftMid.X - length, leftMid.Y);
                        probe.AddLine(leftMid, elbow);
                        probe.AddLine(elbow, target);
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.X >= anchor.X)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(leftMid, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        else
                        {
                            probe = new GraphicsPath();
                            elbow = new PointF(bottomMid.X, bottomMid.Y + length);
                            probe.AddLine(bottomMid, elbow);
                            probe.AddLine(elbow, target);
                            probe.Widen(pen);
                            if (IsPathClear(context, probe, slicePaths) && elbow.Y <= anchor.Y)
                            {
                                GraphicsPath line = new GraphicsPath();
                                line.AddLine(bottomMid, elbow);
                                line.AddLine(elbow, anchor);
                                context.DrawPath(pen, line);
                                line.Dispose();
                            }
                        }
                        break;
                    // Anchor to the left: only the left stub is tried.
                    case 5:
                        probe = new GraphicsPath();
                        elbow = new PointF(leftMid.X - length, leftMid.Y);
                        probe.AddLine(leftMid, elbow);
                        probe.AddLine(elbow, target);
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.X >= anchor.X)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(leftMid, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        break;
                    // Anchor above and to the left: the left stub first, then an upward stub from
                    // the top edge that must not rise above the anchor.
                    case 6:
                        probe = new GraphicsPath();
                        elbow = new PointF(leftMid.X - length, leftMid.Y);
                        probe.AddLine(leftMid, elbow);
                        probe.AddLine(elbow, target);
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.X >= anchor.X)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(leftMid, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        else
                        {
                            probe = new GraphicsPath();
                            elbow = new PointF(topMid.X, topMid.Y - length);
                            probe.AddLine(topMid, elbow);
                            probe.AddLine(elbow, target);
                            probe.Widen(pen);
                            if (IsPathClear(context, probe, slicePaths) && elbow.Y >= anchor.Y)
                            {
                                GraphicsPath line = new GraphicsPath();
                                line.AddLine(topMid, elbow);
                                line.AddLine(elbow, anchor);
                                context.DrawPath(pen, line);
                                line.Dispose();
                            }
                        }
                        break;
                    // Anchor straight above: only the upward stub from the top edge is tried.
                    case 7:
                        probe = new GraphicsPath();
                        elbow = new PointF(topMid.X, topMid.Y - length);
                        probe.AddLine(topMid, elbow);
                        probe.AddLine(elbow, target);
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.Y >= anchor.Y)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(topMid, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        break;
                    // Anchor above and to the right: the right stub first, then the upward stub.
                    case 8:
                        probe = new GraphicsPath();
                        elbow = new PointF(rightMid.X + length, rightMid.Y);
                        probe.AddLine(rightMid, elbow);
                        probe.AddLine(elbow, target);
                        probe.Widen(pen);
                        if (IsPathClear(context, probe, slicePaths) && elbow.X <= anchor.X)
                        {
                            GraphicsPath line = new GraphicsPath();
                            line.AddLine(rightMid, elbow);
                            line.AddLine(elbow, anchor);
                            context.DrawPath(pen, line);
                            line.Dispose();
                        }
                        else
                        {
                            probe = new GraphicsPath();
                            elbow = new PointF(topMid.X, topMid.Y - length);
                            probe.AddLine(topMid, elbow);
                            probe.AddLine(elbow, target);
                            probe.Widen(pen);
                            if (IsPathClear(context, probe, slicePaths) && elbow.Y >= anchor.Y)
                            {
                                GraphicsPath line = new GraphicsPath();
                                line.AddLine(topMid, elbow);
                                line.AddLine(elbow, anchor);
                                context.DrawPath(pen, line);
                                line.Dispose();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns false as soon as the probe shares any area with one slice, found by intersecting
        /// a Region built from the probe with each slice and asking the context's Graphics whether
        /// the result is empty. With no slices it returns true. The Region is rebuilt and disposed
        /// for each slice.
        /// </summary>
        private static bool IsPathClear(Graphics2.RenderContext context, GraphicsPath path, ArrayList slicePaths)
        {
            for (int i = 0; i < slicePaths.Count; i++)
            {
                GraphicsPath slice = (GraphicsPath)slicePaths[i];
                using (Region region = new Region(path))
                {
                    region.Intersect(slice);
                    if (!context.GetGraphics().IsRegionEmpty(region))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Classifies where the point lies relative to the rectangle on a 3 x 3 grid, with screen y
        /// growing downward. Example: rect (0,0,50,20) and point (70,30): Right 50 &lt; 70 and
        /// Bottom 20 &lt; 30, so the result is 2. The comparisons are strict, so a point exactly on
        /// an edge falls into the middle band, and a point within the rectangle gives 0.
        /// </summary>
        private static int GetRelativePosition(PointF point, RectangleF rect)
        {
            int position = 0;
            if (rect.Right < point.X)
            {
                if (rect.Bottom < point.Y)
                {
                    position = 2;
                }
                else if (rect.Top > point.Y)
                {
                    position = 8;
                }
                else
                {
                    position = 1;
                }
            }
            else if (rect.Left > point.X)
            {
                if (rect.Bottom < point.Y)
                {
                    position = 4;
                }
                else if (rect.Top > point.Y)
                {
                    position = 6;
                }
                else
                {
                    position = 5;
                }
            }
            else
            {
                if (rect.Bottom < point.Y)
                {
                    position = 3;
                }
                else if (rect.Top > point.Y)
                {
                    position = 7;
                }
                else
                {
                    position = 0;
                }
            }
            return position;
        }

        /// <summary>
        /// Converts a counterclockwise angle in degrees and a radius into a screen point, flipping
        /// y because screen y grows downward. Example: centre (100,100), 90 degrees and radius 50
        /// give (100,50), directly above the centre.
        /// </summary>
        private static PointF PointOnCircle(double centerX, double centerY, double degrees, double radius)
        {
            // Operator precedence gives ((degrees * pi) / 180) % (2 pi); the modulo only removes
            // whole turns and keeps the sign.
            double radians = degrees * Math.PI / 180d % (2 * Math.PI);
            double x = radius * Math.Cos(radians);
            double y = radius * Math.Sin(radians);
            x = centerX + x;
            y = centerY - y;
            return new PointF((float)x, (float)y);
        }

        /// <summary>
        /// Converts the integer rectangle to floats and defers to IsInsideRect.
        /// </summary>
        private static bool IsInside(RectangleF inner, Rectangle outer)
        {
            RectangleF outerF = new RectangleF(
                (float)outer.X,
                (float)outer.Y,
                (float)outer.Width,
                (float)outer.Height);
            return IsInsideRect(inner, outerF);
        }

        /// <summary>
        /// True when inner lies wholly inside outer, edges included, so a rectangle equal to outer
        /// counts as inside.
        /// </summary>
        private static bool IsInsideRect(RectangleF inner, RectangleF outer)
        {
            if (inner.Left >= outer.Left && inner.Right <= outer.Right && inner.Top >= outer.Top && inner.Bottom <= outer.Bottom)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves one slice outward by its Explosion percentage of the radius along the slice's
        /// mid-angle, by multiplying a translation onto the render context of the point's chart
        /// area; each caller here calls RestoreTransform on its context after drawing. If the moved
        /// slice's widened bounds leave the area rectangle, the explosion steps one percent toward
        /// zero until it fits or reaches zero. Example: radius 80 and Explosion 25 give a 20 px
        /// offset; if that slice sticks out, 24 % (19.2 px) is tried next.
        /// </summary>
        private static void ApplyExplosion(acj.DataPoint point, RectangleF pieRect, double startAngle, double sweep, double mathAngle)
        {
            l.ChartArea area = point.GetChartArea();
            Graphics2.RenderContext context = area.GetRenderContext();
            // The fit test uses a rectangle at the origin with the area's width and height, not
            // the pie bounds, so a slice may move beyond the plot bounds as long as it stays
            // inside the area.
            Rectangle areaBounds = new Rectangle(0, 0, area.Width, area.Height);
            float explosion = point.Explosion;
            double centerX = pieRect.X + pieRect.Width / 2d;
            double centerY = pieRect.Y + pieRect.Height / 2d;
            double radius = pieRect.Width / 2d;
            double offset = radius * explosion / 100d;
            // The slice's mid-angle in counterclockwise degrees is mathAngle - sweep / 2, and the
            // new centre lies offset pixels along it.
            PointF center = PointOnCircle(centerX, centerY, mathAngle - sweep / 2d, offset);
            RectangleF movedRect = new RectangleF((float)(center.X - radius), (float)(center.Y - radius), pieRect.Width, pieRect.Height);
            // The fit test covers only the moved slice's widened wedge, not the whole circle.
            RectangleF sliceBounds = GetSliceBounds(movedRect, startAngle, sweep);
            if (explosion > 0f)
            {
                // The loop ends once the slice fits or the explosion reaches 0; at 0 the offset is
                // 0 and the slice stays in place whether it fits or not.
                while (!IsInside(sliceBounds, areaBounds) && explosion > 0f)
                {
                    explosion--;
                    offset = radius * explosion / 100d;
                    center = PointOnCircle(centerX, centerY, mathAngle - sweep / 2d, offset);
                    movedRect = new RectangleF((float)(center.X - radius), (float)(center.Y - radius), pieRect.Width, pieRect.Height);
                    sliceBounds = GetSliceBounds(movedRect, startAngle, sweep);
                }
            }
            else
            {
                // A negative explosion is walked up toward zero in the same one-percent steps.
                while (!IsInside(sliceBounds, areaBounds) && explosion < 0f)
                {
                    explosion++;
                    offset = radius * explosion / 100d;
                    center = PointOnCircle(centerX, centerY, mathAngle - sweep / 2d, offset);
                    movedRect = new RectangleF((float)(center.X - radius), (float)(center.Y - radius), pieRect.Width, pieRect.Height);
                    sliceBounds = GetSliceBounds(movedRect, startAngle, sweep);
                }
            }
            // Only the difference between the final and the unmoved centre is applied, so the
            // caller keeps drawing with its unexploded rectangle.
            Matrix matrix = new Matrix();
            matrix.Translate((float)(center.X - centerX), (float)(center.Y - centerY));
            context.MultiplyTransform(matrix);
        }

        /// <summary>
        /// Draws a pie whose slices are each built around their own shifted centre instead of under
        /// a transform, filling and stroking each slice before moving to the next, then draws
        /// labels and leader lines in a second pass. Unlike ApplyExplosion, the offset here is not
        /// reduced when a slice would leave the area.
        /// </summary>
        private static void DrawExplodedPie(Graphics2.RenderContext context, l.ChartArea area, Rectangle bounds, age.ChartSeries series)
        {
            area.GetSeriesCollection();
            int seriesIndex = series.GetIndex();
            double total = 0d;
            buw.PointCollection points = series.GetPoints();
            for (int i = 0; i < points.Count; i++)
            {
                total += Math.Abs(points[i].YValue);
            }
            double centerX = bounds.X + bounds.Width / 2d;
            double centerY = bounds.Y + bounds.Height / 2d;
            double startAngle = series.GetFirstSliceAngle() - 90f;
            double sweep = 0d;
            double mathAngle = 90f - series.GetFirstSliceAngle();
            GraphicsPath allSlices = new GraphicsPath();
            ArrayList slicePaths = new ArrayList();
            // The common radius is reduced by the series explosion as in DrawPie; each point's own
            // explosion below then moves its slice by that fraction of the reduced radius.
            double radius = bounds.Width / 2d / (1f + series.Explosion / 100f);
            for (int i = 0; i < points.Count; i++)
            {
                points.GetPoint(i).GetDataLabel();
                sweep = ToSweepAngle(points[i].YValue, total);
                // Mid-angle in radians from the counterclockwise tracker. Example: mathAngle 90
                // and sweep 60 give 60 degrees; with Explosion 10 and radius 80 the slice moves 8
                // px that way, about (4, -6.9) on screen.
                double angle = (mathAngle - sweep / 2d) * Math.PI / 180d % (2 * Math.PI);
                acj.DataPoint point = points.GetPoint(i);
                double explosion = point.Explosion / 100f;
                double offset = radius * explosion;
                double offsetX = offset * Math.Cos(angle);
                double offsetY = offset * Math.Sin(angle);
                double sliceCenterX = centerX + offsetX;
                double sliceCenterY = centerY - offsetY;
                RectangleF sliceRect = new RectangleF(
                    (float)(sliceCenterX - radius),
                    (float)(sliceCenterY - radius),
                    (float)(2d * radius),
                    (float)(2d * radius));
                // A zero sweep becomes 0.001 degrees here, and that value is also added to both
                // angle trackers, so later slices shift by a negligible amount.
                if (sweep == 0d)
                {
                    sweep = 0.001;
                }
                GraphicsPath slice = new GraphicsPath();
                slice.AddPie(sliceRect.X, sliceRect.Y, sliceRect.Width, sliceRect.Height, (float)startAngle, (float)sweep);
                RectangleF sliceBounds = GetSliceBounds(sliceRect, (float)startAngle, (float)sweep);
                using (Brush brush = Charting.Fills.FillHelper.CreateBrush(point.GetFill(), sliceBounds))
                {
                    context.FillPath(brush, slice);
                }
                // The stored paths are already at their exploded positions, unlike in DrawPie, so
                // IsPathClear tests leaders against the slices as drawn.
                allSlices.AddPath(slice, false);
                slicePaths.Add(slice);
                using (Pen pen = Charting.Lines.LineHelper.CreateLinePen(point.GetBorder()))
                {
                    context.DrawPath(pen, slice);
                }
                startAngle += sweep;
                mathAngle -= sweep;
            }
            // The label pass resets only the counterclockwise tracker and recomputes each sweep
            // from the values.
            mathAngle = 90f - series.GetFirstSliceAngle();
            RectangleF pieBounds = GraphicsUtilities.GraphicsHelper.GetBounds(allSlices);
            for (int i = 0; i < points.Count; i++)
            {
                acj.DataPoint point = points.GetPoint(i);
                Charting14.DataLabel label = point.GetDataLabel();
                double percent = total == 0d ? 0.01 : Math.Abs(point.YValue) / total;
                sweep = ToSweepAngle(points[i].YValue, total);
                // Mid-angle in degrees is kept within (-360, 360) by %, then stored on the label
                // in radians.
                double degrees = (mathAngle - sweep / 2d) % 360d;
                double angle = degrees * Math.PI / 180d;
                label.angle = angle;
                double explosion = point.Explosion / 100f;
                // The anchor uses the same explosion fraction as the slice, landing on the moved
                // rim along the mid-angle.
                double anchorX = (1d + explosion) * radius * Math.Cos(angle);
                double anchorY = (1d + explosion) * radius * Math.Sin(angle);
                anchorX = centerX + anchorX;
                anchorY = centerY - anchorY;
                RectangleF labelRect = label.labelBounds;
                // DrawLabel runs before the anchor is written, so the label's own drawing does not
                // depend on it; only the leader below uses the new anchor.
                DrawLabel(context, area, seriesIndex, i, percent, labelRect, 0d);
                label.anchor = new PointF((float)anchorX, (float)anchorY);
                float leaderLength = (float)(radius * LeaderLineRatio);
                if (series.HasLeaderLines)
                {
                    // Only Custom and BestFit labels get leaders here, and unlike DrawPie there is
                    // no test on textPosition or labelPoint.
                    if (label.GetPosition() == cie.LabelPosition.Custom || label.GetPosition() == cie.LabelPosition.BestFit)
                    {
                        DrawLeaderLine(context, pieBounds, slicePaths, series.GetLeaderLineStyle(), labelRect, label.anchor, leaderLength);
                    }
                }
                mathAngle -= sweep;
            }
        }

        /// <summary>
        /// Draws a primary pie at the left of bounds and a secondary pie at the right, both centred
        /// vertically. The trailing points go to the secondary pie and are merged into one summary
        /// slice in slot 0 of the primary pie, centred on 3 o'clock toward the secondary. The
        /// routine fills and strokes the primary, fills and strokes the secondary while recording
        /// its slice angles, draws the two series lines joining the pies, and finally places and
        /// draws every label itself.
        /// </summary>
        private static void DrawPieOfPie(Graphics2.RenderContext context, l.ChartArea area, Rectangle bounds, age.ChartSeries series)
        {
            int primaryRadius = area.GetPrimaryPieRadius();
            int secondaryRadius = area.GetSecondaryPieRadius();
            area.GetPieGap();
            acj.DataPoint summaryPoint = series.GetSummaryPoint();
            // The primary centre sits one primary radius in from the left edge and the secondary
            // centre one secondary radius in from the right edge, so at their nominal radii both
            // circles touch the sides of bounds.
            int primaryX = bounds.X + primaryRadius;
            int primaryY = bounds.Y + bounds.Height / 2;
            int secondaryX = bounds.X + bounds.Width - secondaryRadius;
            int secondaryY = bounds.Y + bounds.Height / 2;
            area.GetSeriesCollection();
            int seriesIndex = series.GetIndex();
            buw.PointCollection points = series.GetPoints();
            int count = points.Count;
            int primaryCount = 0;
            int secondaryCount = 0;
            // With one point both counts are 1. Otherwise, when SplitType is non-zero and
            // SplitValue positive, SplitValue (truncated and capped at the point count) is how
            // many trailing points go to the secondary pie; else CeilingToInt of a third of the
            // count is used. The primary keeps the rest plus one summary slot: 7 points with
            // SplitValue 3 give 3 secondary and 5 primary slots.
            if (count == 1)
            {
                primaryCount = 1;
                secondaryCount = 1;
            }
            else
            {
                if (series.SplitType != 0 && series.SplitValue > 0d)
                {
                    secondaryCount = (int)series.SplitValue;
                    if (secondaryCount > count)
                    {
                        secondaryCount = count;
                    }
                }
                else
                {
                    secondaryCount = ato.ChartMath.CeilingToInt(count / 3f);
                }
                primaryCount = count - secondaryCount + 1;
            }
            double[] primaryValues = new double[primaryCount];
            double[] secondaryValues = new double[secondaryCount];
            double primaryTotal = 0d;
            double secondaryTotal = 0d;
            double total = 0d;
            // Points with index below primaryCount - 1 fill primary slots from 1; the rest fill
            // the secondary array from 0. With 5 primary slots, points 0-3 land in
            // primaryValues[1..4] and points 4-6 in secondaryValues[0..2]. With a single point
            // primaryCount is 1, so that point goes to the secondary pie and the primary holds
            // only the summary.
            for (int i = 0; i < count; i++)
            {
                if (i + 1 < primaryCount)
                {
                    primaryValues[i + 1] = Math.Abs(points[i].YValue);
                    primaryTotal += primaryValues[i + 1];
                }
                else
                {
                    secondaryValues[i + 1 - primaryCount] = Math.Abs(points[i].YValue);
                    secondaryTotal += secondaryValues[i + 1 - primaryCount];
                }
                total += Math.Abs(points[i].YValue);
            }
            // Slot 0 carries the secondary total, and the primary total includes it, so the
            // primary sweeps add up to 360 degrees.
            primaryValues[0] = secondaryTotal;
            primaryTotal += secondaryTotal;
            // The summary slice is centred on 0 degrees (3 o'clock): a 30 % summary sweeps 108
            // degrees and starts at -54, spanning -54 to 54. With only the summary slot the start
            // is 0.
            double startAngle = primaryTotal == 0d ? 0d : -Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
            if (primaryCount == 1)
            {
                startAngle = 0d;
            }
            double sweep = 0d;
            // As in DrawPie, the radius is reduced by the series explosion so exploded slices stay
            // inside the nominal circle.
            double primaryPieRadius = (double)primaryRadius / (double)(1f + series.Explosion / 100f);
            RectangleF primaryRect = new RectangleF(
                (float)(primaryX - primaryPieRadius),
                (float)(primaryY - primaryPieRadius),
                (float)(2d * primaryPieRadius),
                (float)(2d * primaryPieRadius));
            // The counterclockwise tracker starts at the negated GDI+ start, for example 54 when
            // the GDI+ start is -54.
            double mathAngle = -startAngle;
            for (int i = 0; i < primaryValues.Length; i++)
            {
                acj.DataPoint point = null;
                // Zero-valued slots are skipped entirely, so they neither draw nor advance the
                // angles.
                if (primaryValues[i] != 0d)
                {
                    Color color;
                    // The summary slot takes palette colour number count, one past the last
                    // point's index, and that colour is written into the summary point's fill, so
                    // the brush below is built from it.
                    if (i == 0)
                    {
                        color = area.GetPalette(series.GetPaletteIndex()).GetColor(count);
                        if (summaryPoint != null)
                        {
                            summaryPoint.GetFill().SetColor(color);
                            point = summaryPoint;
                        }
                    }
                    else
                    {
                        // Slot i of the primary pie maps to point i - 1; the palette colour i - 1
                        // is kept for the solid brush used when no point object is available.
                        point = points.GetPoint(i - 1);
                        color = area.GetPalette(series.GetPaletteIndex()).GetColor(i - 1);
                    }
                    sweep = ToSweepAngle(primaryValues[i], primaryTotal);
                    if (sweep == 0d)
                    {
                        sweep = 0.001;
                    }
                    if (point.Explosion > 0f)
                    {
                        ApplyExplosion(point, primaryRect, startAngle, (float)(sweep == 0d ? 0.01 : sweep), mathAngle);
                    }
                    GraphicsPath slice = new GraphicsPath();
                    slice.AddPie(
                        primaryRect.X,
                        primaryRect.Y,
                        primaryRect.Width,
                        primaryRect.Height,
                        (float)startAngle,
                        (float)sweep);
                    Brush brush;
                    if (point != null)
                    {
                        // The brush spans the slice's widened bounds; without a point a solid
                        // brush of the palette colour is used. Either brush is disposed right
                        // after filling.
                        RectangleF sliceBounds = GetSliceBounds(primaryRect, (float)startAngle, (float)sweep);
                        brush = Charting.Fills.FillHelper.CreateBrush(point.GetFill(), sliceBounds);
                    }
                    else
                    {
                        brush = new SolidBrush(color);
                    }
                    context.FillPath(brush, slice);
                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                    if (point.Explosion > 0f)
                    {
                        context.RestoreTransform();
                    }
                    startAngle += sweep;
                    mathAngle -= sweep;
                }
            }
            // Border pass: the same start-angle rule and walk are repeated so the outlines match
            // the fills.
            startAngle = primaryTotal == 0d ? 0d : -Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
            if (primaryCount == 1)
            {
                startAngle = 0d;
            }
            mathAngle = -startAngle;
            for (int i = 0; i < primaryValues.Length; i++)
            {
                acj.DataPoint point = null;
                if (primaryValues[i] != 0d)
                {
                    Color color;
                    if (i == 0)
                    {
                        // The summary outline colour is set to black on the summary point's border
                        // before the pen is created from it.
                        color = Color.Black;
                        if (summaryPoint != null)
                        {
                            summaryPoint.GetBorder().SetColor(color);
                            point = summaryPoint;
                        }
                    }
                    else
                    {
                        point = points.GetPoint(i - 1);
                        color = point.GetBorder().Color;
                    }
                    Pen pen;
                    if (point != null)
                    {
                        pen = Charting.Lines.LineHelper.CreateLinePen(point.GetBorder());
                    }
                    else
                    {
                        pen = new Pen(color);
                    }
                    sweep = ToSweepAngle(primaryValues[i], primaryTotal);
                    if (sweep == 0d)
                    {
                        sweep = 0.001;
                    }
                    if (point.Explosion > 0f)
                    {
                        ApplyExplosion(point, primaryRect, startAngle, (float)(sweep == 0d ? 0.01 : sweep), mathAngle);
                    }
                    GraphicsPath outline = new GraphicsPath();
                    // A slice of exactly 360 degrees is stroked as a bare arc; any other slice
                    // gets its complete wedge outline.
                    if (sweep == 360d)
                    {
                        outline.AddArc(primaryRect, (float)startAngle, (float)sweep);
                    }
                    else
                    {
                        outline.AddPie(primaryRect.X, primaryRect.Y, primaryRect.Width, primaryRect.Height, (float)startAngle, (float)sweep);
                    }
                    context.DrawPath(pen, outline);
                    if (point.Explosion > 0f)
                    {
                        context.RestoreTransform();
                    }
                    if (pen != null)
                    {
                        pen.Dispose();
                    }
                    startAngle += sweep;
                    mathAngle -= sweep;
                }
            }
            // The secondary pie starts at the positive half of the summary angle, for example 54
            // degrees for a 30 % summary, and its slices sweep by their share of the secondary
            // total.
            startAngle = primaryTotal == 0d ? 0d : Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
            if (primaryCount == 1)
            {
                startAngle = 0d;
            }
            // The secondary radius is reduced by the series explosion in the same way as the
            // primary.
            double secondaryPieRadius = (double)secondaryRadius / (double)(1f + series.Explosion / 100f);
            RectangleF secondaryRect = new RectangleF(
                (float)(secondaryX - secondaryPieRadius),
                (float)(secondaryY - secondaryPieRadius),
                (float)(2d * secondaryPieRadius),
                (float)(2d * secondaryPieRadius));
            mathAngle = -startAngle;
            for (int i = 0; i < secondaryValues.Length; i++)
            {
                if (secondaryValues[i] != 0d)
                {
                    // Secondary slot i maps back to point primaryValues.Length - 1 + i, the first
                    // point after those shown in the primary pie.
                    int pointIndex = primaryValues.Length - 1 + i;
                    acj.DataPoint point = points.GetPoint(pointIndex);
                    sweep = ToSweepAngle(secondaryValues[i], secondaryTotal);
                    if (sweep == 0d)
                    {
                        sweep = 0.001;
                    }
                    if (point.Explosion > 0f)
                    {
                        // Secondary slices explode through ApplyExplosion relative to the
                        // secondary rectangle, with the same RestoreTransform pairing.
                        ApplyExplosion(point, secondaryRect, startAngle, (float)(sweep == 0d ? 0.01 : sweep), mathAngle);
                    }
                    GraphicsPath slice = new GraphicsPath();
                    slice.AddPie(
                        secondaryRect.X,
                        secondaryRect.Y,
                        secondaryRect.Width,
                        secondaryRect.Height,
                        (float)startAngle,
                        (float)sweep);
                    RectangleF sliceBounds = GetSliceBounds(secondaryRect, (float)startAngle, (float)sweep);
                    using (Brush brush = Charting.Fills.FillHelper.CreateBrush(point.GetFill(), sliceBounds))
                    {
                        context.FillPath(brush, slice);
                    }
                    if (point.Explosion > 0f)
                    {
                        context.RestoreTransform();
                    }
                    startAngle += sweep;
                    mathAngle -= sweep;
                }
            }
            startAngle = primaryTotal == 0d ? 0d : Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
            if (primaryCount == 1)
            {
                startAngle = 0d;
            }
            mathAngle = -startAngle;
            // The start and sweep of each stroked secondary slice are kept for FindSliceAtAngle,
            // which finds the slice under a series-line end; skipped zero slots keep 0 in both
            // arrays.
            double[] secondaryStarts = new double[secondaryValues.Length];
            double[] secondarySweeps = new double[secondaryValues.Length];
            for (int i = 0; i < secondaryValues.Length; i++)
            {
                if (secondaryValues[i] != 0d)
                {
                    int pointIndex = primaryValues.Length - 1 + i;
                    acj.DataPoint point = points.GetPoint(pointIndex);
                    using (Pen pen = Charting.Lines.LineHelper.CreateLinePen(point.GetBorder()))
                    {
                        sweep = ToSweepAngle(secondaryValues[i], secondaryTotal);
                        if (sweep == 0d)
                        {
                            sweep = 0.001;
                        }
                        if (point.Explosion > 0f)
                        {
                            ApplyExplosion(point, secondaryRect, startAngle, (float)(sweep == 0d ? 0.01 : sweep), mathAngle);
                        }
                        GraphicsPath outline = new GraphicsPath();
                        if (sweep == 360d)
                        {
                            outline.AddArc(secondaryRect, (float)startAngle, (float)sweep);
                        }
                        else
                        {
                            outline.AddPie(secondaryRect.X, secondaryRect.Y, secondaryRect.Width, secondaryRect.Height, (float)startAngle, (float)sweep);
                        }
                        context.DrawPath(pen, outline);
                        if (point.Explosion > 0f)
                        {
                            context.RestoreTransform();
                        }
                    }
                    secondaryStarts[i] = startAngle;
                    secondarySweeps[i] = sweep;
                    startAngle += sweep;
                    mathAngle -= sweep;
                }
            }
            // Series lines are drawn only when enabled and the primary total is non-zero. When the
            // summary exceeds half of the primary pie, the lines follow the common outer tangents
            // of the two circles; otherwise they start at the summary slice's two rim edges and
            // run toward the secondary pie.
            if (series.HasSeriesLines && primaryTotal != 0d)
            {
                // The summary's share times 2 pi is its angle in radians, so this tests for a
                // summary wider than 180 degrees.
                if (Math.Abs(primaryValues[0]) / primaryTotal * 2d * Math.PI > Math.PI)
                {
                    // With both centres on one horizontal line, an outer common tangent touches
                    // each circle at an angle whose cosine is the radius difference over the
                    // centre distance. Example: radii 100 and 60 with centres 300 apart give
                    // acos(40 / 300), about 82 degrees above and below the horizontal.
                    double angle = Math.Acos((primaryPieRadius - secondaryRadius) / (secondaryX - primaryX));
                    PointF primaryTop = new PointF((float)(primaryX + primaryPieRadius * Math.Cos(angle)), (float)(primaryY - primaryPieRadius * Math.Sin(angle)));
                    PointF secondaryTop = new PointF((float)(secondaryX + secondaryPieRadius * Math.Cos(angle)), (float)(secondaryY - secondaryPieRadius * Math.Sin(angle)));
                    PointF primaryBottom = new PointF((float)(primaryX + primaryPieRadius * Math.Cos(-angle)), (float)(primaryY - primaryPieRadius * Math.Sin(-angle)));
                    PointF secondaryBottom = new PointF((float)(secondaryX + secondaryPieRadius * Math.Cos(-angle)), (float)(secondaryY - secondaryPieRadius * Math.Sin(-angle)));
                    // An exploded summary slice is centred on 0 degrees and so moves straight
                    // right; only the x of the primary endpoints shifts, by the radius times the
                    // explosion percentage.
                    if (summaryPoint.Explosion > 0f)
                    {
                        float shift = (float)(primaryPieRadius * summaryPoint.Explosion / 100d);
                        primaryTop.X += shift;
                        primaryBottom.X += shift;
                    }
                    // When a line end lands on an exploded secondary slice, that end is moved
                    // along the slice's mid-angle by its explosion distance, so the line meets the
                    // slice where it was drawn.
                    int slice = FindSliceAtAngle(secondaryStarts, secondarySweeps, angle * 180d / Math.PI);
                    acj.DataPoint slicePoint = series.GetPoints().GetPoint(primaryValues.Length - 1 + slice);
                    if (slice >= 0 && slicePoint.Explosion > 0f)
                    {
                        float shift = (float)(secondaryPieRadius * slicePoint.Explosion / 100d);
                        // 360 - start - sweep / 2 turns the slice's GDI+ mid-angle into
                        // counterclockwise degrees before it is converted to radians.
                        double sliceAngle = (360d - secondaryStarts[slice] - secondarySweeps[slice] / 2d) * Math.PI / 180d % (2 * Math.PI);
                        secondaryBottom.X += (float)(shift * Math.Cos(sliceAngle));
                        secondaryBottom.Y -= (float)(shift * Math.Sin(sliceAngle));
                    }
                    slice = FindSliceAtAngle(secondaryStarts, secondarySweeps, 360d - angle * 180d / Math.PI);
                    slicePoint = series.GetPoints().GetPoint(primaryValues.Length - 1 + slice);
                    if (slice >= 0 && slicePoint.Explosion > 0f)
                    {
                        float shift = (float)(secondaryPieRadius * slicePoint.Explosion / 100d);
                        double sliceAngle = (360d - secondaryStarts[slice] - secondarySweeps[slice] / 2d) * Math.PI / 180d % (2 * Math.PI);
                        secondaryTop.X += (float)(shift * Math.Cos(sliceAngle));
                        secondaryTop.Y -= (float)(shift * Math.Sin(sliceAngle));
                    }
                    Charting.Lines.LineHelper.DrawLinePoints(context, primaryTop, secondaryTop, series.GetSeriesLineStyle());
                    Charting.Lines.LineHelper.DrawLinePoints(context, primaryBottom, secondaryBottom, series.GetSeriesLineStyle());
                }
                else
                {
                    // startAngle is reused here in radians: half the summary angle, the upper edge
                    // of the summary slice; the lower edge is its negative.
                    startAngle = primaryTotal == 0d ? 0d : Math.Abs(primaryValues[0]) / primaryTotal * Math.PI;
                    if (primaryCount == 1)
                    {
                        startAngle = 0d;
                    }
                    double edgeX = primaryX + primaryPieRadius * Math.Cos(startAngle);
                    double edgeY = primaryY - primaryPieRadius * Math.Sin(startAngle);
                    // acos((secondaryX - edgeX) / distance) is the angle of the line from the rim
                    // point to the secondary centre, and acos(secondaryPieRadius / distance) is
                    // the angle at the secondary centre between that line and the radius to a
                    // tangent point; their sum sets the secondary endpoints at pi - angle and pi +
                    // angle.
                    double distance = Math.Sqrt(Math.Pow(edgeY - secondaryY, 2d) + Math.Pow(edgeX - secondaryX, 2d));
                    double angle = Math.Acos((secondaryX - edgeX) / distance) + Math.Acos(secondaryPieRadius / distance);
                    PointF primaryTop = new PointF((float)edgeX, (float)edgeY);
                    PointF secondaryTop = new PointF((float)(secondaryX + secondaryPieRadius * Math.Cos(Math.PI - angle)), (float)(secondaryY - secondaryPieRadius * Math.Sin(Math.PI - angle)));
                    PointF primaryBottom = new PointF((float)(primaryX + primaryPieRadius * Math.Cos(-startAngle)), (float)(primaryY - primaryPieRadius * Math.Sin(-startAngle)));
                    PointF secondaryBottom = new PointF((float)(secondaryX + secondaryPieRadius * Math.Cos(angle + Math.PI)), (float)(secondaryY - secondaryPieRadius * Math.Sin(angle + Math.PI)));
                    if (summaryPoint.Explosion > 0f)
                    {
                        float shift = (float)(primaryPieRadius * summaryPoint.Explosion / 100d);
                        primaryTop.X += shift;
                        primaryBottom.X += shift;
                    }
                    int slice = FindSliceAtAngle(secondaryStarts, secondarySweeps, angle * 180d / Math.PI);
                    acj.DataPoint slicePoint = series.GetPoints().GetPoint(primaryValues.Length - 1 + slice);
                    if (slice >= 0 && slicePoint.Explosion > 0f)
                    {
                        float shift = (float)(secondaryPieRadius * slicePoint.Explosion / 100d);
                        double sliceAngle = (360d - secondaryStarts[slice] - secondarySweeps[slice] / 2d) * Math.PI / 180d % (2 * Math.PI);
                        secondaryBottom.X += (float)(shift * Math.Cos(sliceAngle));
                        secondaryBottom.Y -= (float)(shift * Math.Sin(sliceAngle));
                    }
                    slice = FindSliceAtAngle(secondaryStarts, secondarySweeps, 360d - angle * 180d / Math.PI);
                    slicePoint = series.GetPoints().GetPoint(primaryValues.Length - 1 + slice);
                    if (slice >= 0 && slicePoint.Explosion > 0f)
                    {
                        float shift = (float)(secondaryPieRadius * slicePoint.Explosion / 100d);
                        double sliceAngle = (360d - secondaryStarts[slice] - secondarySweeps[slice] / 2d) * Math.PI / 180d % (2 * Math.PI);
                        secondaryTop.X += (float)(shift * Math.Cos(sliceAngle));
                        secondaryTop.Y -= (float)(shift * Math.Sin(sliceAngle));
                    }
                    Charting.Lines.LineHelper.DrawLinePoints(context, primaryTop, secondaryTop, series.GetSeriesLineStyle());
                    Charting.Lines.LineHelper.DrawLinePoints(context, primaryBottom, secondaryBottom, series.GetSeriesLineStyle());
                }
            }
            // Label pass for both pies. startAngle begins at half the summary angle in
            // counterclockwise degrees; the walk covers the primary slots, then switches at i ==
            // primaryCount to the secondary pie.
            Charting14.DataLabel label = series.GetDataLabel();
            startAngle = primaryTotal == 0d ? 0d : Math.Abs(primaryValues[0]) / primaryTotal * 180d;
            if (primaryCount == 1)
            {
                startAngle = 0d;
            }
            sweep = 0d;
            // Labels may use the whole area height; the width cap is chosen per label below.
            float maxHeight = area.Height;
            for (int i = 0; i < primaryValues.Length + secondaryValues.Length; i++)
            {
                acj.DataPoint point = null;
                double explosion = 0d;
                // i - 1 is the point index; for slot 0 it is -1, which MeasureLabel and DrawLabel
                // treat as the summary: they use GetSummaryPoint when GetPoint yields null and
                // format primaryValues[0] as the value.
                if (i == 0)
                {
                    if (summaryPoint != null)
                    {
                        point = summaryPoint;
                    }
                }
                else
                {
                    point = points.GetPoint(i - 1);
                }
                // When no point is found, the label from the series or a previous iteration is
                // reused and the explosion stays 0.
                if (point != null)
                {
                    label = point.GetDataLabel();
                    explosion = point.Explosion / 100f;
                }
                float maxWidth;
                // The width cap is 17.5 % of the area width when the border of label.GetSeries()
                // is visible and 20 % otherwise.
                if (label.GetSeries().GetBorder().IsVisible())
                {
                    maxWidth = area.Width * 0.175f;
                }
                else
                {
                    maxWidth = area.Width * 0.2f;
                }
                double percent;
                // Percentages are shares of the grand total of all points, not of either pie, so
                // the summary slot shows the secondary pie's share.
                if (i < primaryCount)
                {
                    percent = total == 0d ? 0.01 : primaryValues[i] / total;
                }
                else
                {
                    percent = total == 0d ? 0.01 : secondaryValues[i - primaryCount] / total;
                }
                // The size comes from the same text DrawLabel will compose, so the rectangle built
                // below matches what gets drawn.
                SizeF labelSize = MeasureLabel(context, area.GetSeriesCollection(), seriesIndex, i - 1, percent, maxWidth, maxHeight, primaryValues[0]);
                double x = 0d;
                double y = 0d;
                double offset = 0d;
                double pieRadius;
                if (i < primaryCount)
                {
                    // Sweeps here are recomputed in degrees straight from the totals; a zero sweep
                    // skips both the label and the angle advance.
                    sweep = primaryTotal == 0d ? 0d : primaryValues[i] / primaryTotal * 360d;
                    pieRadius = primaryPieRadius;
                    offset = primaryPieRadius * explosion;
                }
                else
                {
                    if (i == primaryCount)
                    {
                        // On reaching the first secondary slot the walk restarts at minus half the
                        // summary angle, where the secondary pie's first slice begins.
                        startAngle = primaryTotal == 0d ? 0d : -Math.Abs(primaryValues[0]) / primaryTotal * 180d;
                        if (primaryCount == 1)
                        {
                            startAngle = 0d;
                        }
                    }
                    sweep = secondaryTotal == 0d ? 0d : secondaryValues[i - primaryCount] / secondaryTotal * 360d;
                    pieRadius = secondaryPieRadius;
                    offset = secondaryPieRadius * explosion;
                }
                if (sweep != 0d)
                {
                    // Mid-angle in counterclockwise degrees; AdjustOutsideLabel and
                    // AdjustInsideLabel choose their shifts from this value.
                    double degrees = (startAngle - sweep / 2d) % 360d;
                    double angle = degrees * Math.PI / 180d;
                    double distance;
                    switch (label.GetPosition())
                    {
                        // Center: halfway out, plus the slice's explosion offset, then moved by
                        // half the label size so the label's middle sits on that point; y is added
                        // because the later flip turns it into an upward move of the top edge.
                        case cie.LabelPosition.Center:
                            distance = offset + pieRadius * 0.5;
                            x = distance * Math.Cos(angle);
                            y = distance * Math.Sin(angle);
                            x -= labelSize.Width / 2f;
                            y += labelSize.Height / 2f;
                            break;
                        case cie.LabelPosition.OutsideEnd:
                        default:
                            // OutsideEnd and any position not listed: 3 % beyond the rim, then
                            // AdjustOutsideLabel slides the rectangle so it lies outside the pie.
                            // Custom positions continue below.
                            distance = offset + pieRadius * 1.03;
                            x = distance * Math.Cos(angle);
                            y = distance * Math.Sin(angle);
                            AdjustOutsideLabel(ref x, ref y, degrees, labelSize);
                            // Custom: unless auto layout is on, the X of label.GetSeries() rotates
                            // the angle by that many degrees; unless auto radius is on, its Y adds
                            // Y / 500 of the radius to the distance (Y 50 on radius 100 adds 10
                            // px). The adjustment still uses the unrotated degrees.
                            if (label.GetPosition() == cie.LabelPosition.Custom)
                            {
                                if (!label.GetSeries().IsAutoLayout())
                                {
                                    angle -= label.GetSeries().X * Math.PI / 180d;
                                    angle %= 2 * Math.PI;
                                }
                                if (!label.GetSeries().IsAutoRadius())
                                {
                                    distance += pieRadius * label.GetSeries().Y / 500d;
                                }
                                x = distance * Math.Cos(angle);
                                y = distance * Math.Sin(angle);
                                AdjustOutsideLabel(ref x, ref y, degrees, labelSize);
                            }
                            break;
                        case cie.LabelPosition.InsideEnd:
                            // InsideEnd: 3 % inside the rim, then AdjustInsideLabel slides the
                            // rectangle inward.
                            distance = offset + pieRadius * 0.97;
                            x = distance * Math.Cos(angle);
                            y = distance * Math.Sin(angle);
                            AdjustInsideLabel(ref x, ref y, degrees, labelSize);
                            break;
                    }
                    // x and y are offsets in y-up coordinates from the owning pie's centre; adding
                    // x and subtracting y gives the label's top-left on screen.
                    if (i < primaryCount)
                    {
                        x = primaryX + x;
                        y = primaryY - y;
                    }
                    else
                    {
                        x = secondaryX + x;
                        y = secondaryY - y;
                    }
                    RectangleF labelRect = new RectangleF(
                        (float)x,
                        (float)y,
                        labelSize.Width,
                        labelSize.Height);
                    DrawLabel(context, area, seriesIndex, i - 1, percent, labelRect, primaryValues[0]);
                    // startAngle steps clockwise in counterclockwise degrees by the slice's sweep.
                    startAngle -= sweep;
                }
            }
        }

        /// <summary>
        /// Returns the index of the first recorded slice whose range holds the angle: greater than
        /// start % 360 and at most start plus sweep % 360, since % binds before +. A second pass
        /// adds 360 to the angle to catch ranges that run past 360; -1 means none matched. Example:
        /// starts {54, 150}, sweeps {96, 264}, angle 100: 100 &gt; 54 and 100 &lt;= 150, so 0.
        /// </summary>
        private static int FindSliceAtAngle(double[] starts, double[] sweeps, double angle)
        {
            for (int i = 0; i < starts.Length; i++)
            {
                if (angle > starts[i] % 360d && !(angle > starts[i] + sweeps[i] % 360d))
                {
                    return i;
                }
            }
            angle += 360d;
            for (int i = 0; i < starts.Length; i++)
            {
                if (angle > starts[i] % 360d && !(angle > starts[i] + sweeps[i] % 360d))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Shares the split, summary slot and primary pie of DrawPieOfPie, but shows the secondary
        /// points as a vertical stack of bar segments to the right, joins pie and bar with two
        /// series lines, then labels the pie slices and the bar segments separately.
        /// </summary>
        private static void DrawBarOfPie(Graphics2.RenderContext context, l.ChartArea area, Rectangle bounds, age.ChartSeries series)
        {
            int primaryRadius = area.GetPrimaryPieRadius();
            int secondaryRadius = area.GetSecondaryPieRadius();
            area.GetPieGap();
            acj.DataPoint summaryPoint = series.GetSummaryPoint();
            int primaryX = bounds.X + primaryRadius;
            int primaryY = bounds.Y + bounds.Height / 2;
            int secondaryX = bounds.X + bounds.Width - secondaryRadius;
            int secondaryY = bounds.Y + bounds.Height / 2;
            area.GetSeriesCollection();
            int seriesIndex = series.GetIndex();
            buw.PointCollection points = series.GetPoints();
            int count = points.Count;
            int primaryCount = 0;
            int secondaryCount = 0;
            if (count == 1)
            {
                primaryCount = 1;
                secondaryCount = 1;
            }
            else
            {
                if (series.SplitType != 0 && series.SplitValue > 0d)
                {
                    secondaryCount = (int)series.SplitValue;
                    if (secondaryCount > count)
                    {
                        secondaryCount = count;
                    }
                }
                else
                {
                    secondaryCount = ato.ChartMath.CeilingToInt(count / 3f);
                }
                primaryCount = count - secondaryCount + 1;
            }
            double[] primaryValues = new double[primaryCount];
            double[] secondaryValues = new double[secondaryCount];
            double primaryTotal = 0d;
            double secondaryTotal = 0d;
            double total = 0d;
            for (int i = 0; i < count; i++)
            {
                if (i + 1 < primaryCount)
                {
                    primaryValues[i + 1] = Math.Abs(points[i].YValue);
                    primaryTotal += primaryValues[i + 1];
                }
                else
                {
                    secondaryValues[i + 1 - primaryCount] = Math.Abs(points[i].YValue);
                    secondaryTotal += secondaryValues[i + 1 - primaryCount];
                }
                total += Math.Abs(points[i].YValue);
            }
            primaryValues[0] = secondaryTotal;
            primaryTotal += secondaryTotal;
            double startAngle = primaryTotal == 0d ? 0d : -Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
            if (primaryCount == 1)
            {
                startAngle = 0d;
            }
            double sweep = 0d;
            double primaryPieRadius = (double)primaryRadius / (double)(1f + series.Explosion / 100f);
            RectangleF pieRect = new RectangleF(
                (float)(primaryX - primaryPieRadius),
                (float)(primaryY - primaryPieRadius),
                (float)(2d * primaryPieRadius),
                (float)(2d * primaryPieRadius));
            double mathAngle = -startAngle;
            for (int i = 0; i < primaryValues.Length; i++)
            {
                acj.DataPoint point = null;
                if (primaryValues[i] != 0d)
                {
                    Color color;
                    if (i == 0)
                    {
                        color = area.GetPalette(series.GetPaletteIndex()).GetColor(count);
                        if (summaryPoint != null)
                        {
                            summaryPoint.GetFill().SetColor(color);
                            point = summaryPoint;
                        }
                    }
                    else
                    {
                        point = points.GetPoint(i - 1);
                        color = area.GetPalette(series.GetPaletteIndex()).GetColor(i - 1);
                    }
                    sweep = ToSweepAngle(primaryValues[i], primaryTotal);
                    if (sweep == 0d)
                    {
                        sweep = 0.001;
                    }
                    if (point.Explosion > 0f)
                    {
                        ApplyExplosion(point, pieRect, startAngle, (float)(sweep == 0d ? 0.01 : sweep), mathAngle);
                    }
                    GraphicsPath slice = new GraphicsPath();
                    slice.AddPie(
                        pieRect.X,
                        pieRect.Y,
                        pieRect.Width,
                        pieRect.Height,
                        (float)startAngle,
                        (float)sweep);
                    Brush brush;
                    if (point != null)
                    {
                        // The brush rectangle here is the slice path's own bounds, without the pen
                        // widening used elsewhere.
                        brush = Charting.Fills.FillHelper.CreateBrush(point.GetFill(), GraphicsUtilities.GraphicsHelper.GetBounds(slice));
                    }
                    else
                    {
                        brush = new SolidBrush(color);
                    }
                    context.FillPath(brush, slice);
                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                    if (point.Explosion > 0f)
                    {
                        context.RestoreTransform();
                    }
                    startAngle += sweep;
                    mathAngle -= sweep;
                }
            }
            startAngle = primaryTotal == 0d ? 0d : -Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
            if (primaryCount == 1)
            {
                startAngle = 0d;
            }
            mathAngle = -startAngle;
            for (int i = 0; i < primaryValues.Length; i++)
            {
                acj.DataPoint point = null;
                if (primaryValues[i] != 0d)
                {
                    Color color;
                    if (i == 0)
                    {
                        color = Color.Black;
                        if (summaryPoint != null)
                        {
                            summaryPoint.GetBorder().SetColor(color);
                            point = summaryPoint;
                        }
                    }
                    else
                    {
                        point = points.GetPoint(i - 1);
                        color = point.GetBorder().Color;
                    }
                    Pen pen;
                    if (point != null)
                    {
                        pen = Charting.Lines.LineHelper.CreateLinePen(point.GetBorder());
                    }
                    else
                    {
                        pen = new Pen(color);
                    }
                    sweep = ToSweepAngle(primaryValues[i], primaryTotal);
                    if (sweep == 0d)
                    {
                        sweep = 0.001;
                    }
                    if (point.Explosion > 0f)
                    {
                        ApplyExplosion(point, pieRect, startAngle, (float)(sweep == 0d ? 0.01 : sweep), mathAngle);
                    }
                    GraphicsPath outline = new GraphicsPath();
                    if (sweep == 360d)
                    {
                        outline.AddArc(pieRect, (float)startAngle, (float)sweep);
                    }
                    else
                    {
                        outline.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)sweep);
                    }
                    context.DrawPath(pen, outline);
                    if (pen != null)
                    {
                        pen.Dispose();
                    }
                    if (point.Explosion > 0f)
                    {
                        context.RestoreTransform();
                    }
                    startAngle += sweep;
                    mathAngle -= sweep;
                }
            }
            // Bar segments stack downward in a column 2 * secondaryRadius tall and secondaryRadius
            // wide whose left edge is at secondaryX. Heights are shares of the secondary total:
            // values 2, 3 and 5 with radius 60 give 24, 36 and 60 px.
            double barTop = secondaryY - secondaryRadius;
            for (int i = 0; i < secondaryValues.Length; i++)
            {
                if (secondaryValues[i] != 0d)
                {
                    int pointIndex = primaryValues.Length - 1 + i;
                    // Each segment's palette colour is written into its point's fill, replacing
                    // the fill the point had, before the brush is built from it.
                    Color color = area.GetPalette(series.GetPaletteIndex()).GetColor(pointIndex);
                    acj.DataPoint point = points.GetPoint(pointIndex);
                    point.GetFill().SetColor(color);
                    double barHeight = Math.Abs(secondaryValues[i]) / secondaryTotal * 2d * secondaryRadius;
                    RectangleF barRect = new RectangleF((float)secondaryX, (float)barTop, (float)secondaryRadius, (float)barHeight);
                    using (Brush brush = Charting.Fills.FillHelper.CreateBrush(point.GetFill(), barRect))
                    {
                        context.FillRectangle(brush, barRect);
                    }
                    using (Pen pen = Charting.Lines.LineHelper.CreateLinePen(point.GetBorder()))
                    {
                        // The outline uses the same rectangle as the fill, with the point's border
                        // pen.
                        context.DrawRectangle(pen, secondaryX, (float)barTop, secondaryRadius, (float)barHeight);
                    }
                    barTop += barHeight;
                }
            }
            // Series lines run from the pie to the bar column's top-left and bottom-left corners.
            if (series.HasSeriesLines && primaryTotal != 0d)
            {
                PointF barTopLeft = new PointF((float)secondaryX, (float)(secondaryY - secondaryRadius));
                PointF barBottomLeft = new PointF((float)secondaryX, (float)(secondaryY + secondaryRadius));
                // A summary wider than half the pie uses acos(r / d) + asin(R / d), with d the
                // centre distance, giving endpoints placed symmetrically above and below the
                // horizontal through the pie centre.
                if (Math.Abs(primaryValues[0]) / primaryTotal * 2d * Math.PI > Math.PI)
                {
                    double distance = Math.Sqrt(Math.Pow((double)(secondaryY - primaryY), 2d) + Math.Pow((double)(secondaryX - primaryX), 2d));
                    double angle = Math.Acos(primaryPieRadius / distance) + Math.Asin(secondaryRadius / distance);
                    PointF pieTop = new PointF((float)(primaryX + primaryPieRadius * Math.Cos(angle)), (float)(primaryY - primaryPieRadius * Math.Sin(angle)));
                    PointF pieBottom = new PointF((float)(primaryX + primaryPieRadius * Math.Cos(-angle)), (float)(primaryY - primaryPieRadius * Math.Sin(-angle)));
                    if (summaryPoint.Explosion > 0f)
                    {
                        float shift = (float)(primaryPieRadius * summaryPoint.Explosion / 100d);
                        pieTop.X += shift;
                        pieBottom.X += shift;
                    }
                    Charting.Lines.LineHelper.DrawLinePoints(context, pieTop, barTopLeft, series.GetSeriesLineStyle());
                    Charting.Lines.LineHelper.DrawLinePoints(context, pieBottom, barBottomLeft, series.GetSeriesLineStyle());
                }
                else
                {
                    // Otherwise the lines leave from the summary slice's edges at plus and minus
                    // half its angle: a 25 % summary gives pi / 4, so 45 degrees above and below 3
                    // o'clock.
                    double angle = Math.Abs(primaryValues[0]) / primaryTotal * Math.PI;
                    PointF pieTop = new PointF((float)(primaryX + primaryPieRadius * Math.Cos(angle)), (float)(primaryY - primaryPieRadius * Math.Sin(angle)));
                    PointF pieBottom = new PointF((float)(primaryX + primaryPieRadius * Math.Cos(-angle)), (float)(primaryY - primaryPieRadius * Math.Sin(-angle)));
                    if (summaryPoint.Explosion > 0f)
                    {
                        float shift = (float)(primaryPieRadius * summaryPoint.Explosion / 100d);
                        pieTop.X += shift;
                        pieBottom.X += shift;
                    }
                    Charting.Lines.LineHelper.DrawLinePoints(context, pieTop, barTopLeft, series.GetSeriesLineStyle());
                    Charting.Lines.LineHelper.DrawLinePoints(context, pieBottom, barBottomLeft, series.GetSeriesLineStyle());
                }
            }
            Charting14.DataLabel label = series.GetDataLabel();
            // percent starts as the raw summary value but is overwritten for each slice before
            // use.
            double percent = primaryValues[0];
            SizeF labelSize = new SizeF(0f, 0f);
            double x = 0d;
            double y = 0d;
            startAngle = primaryTotal == 0d ? 0d : Math.Abs(primaryValues[0]) / primaryTotal * 180d;
            if (primaryCount == 1)
            {
                startAngle = 0d;
            }
            sweep = 0d;
            float maxHeight = area.Height;
            float maxWidth;
            for (int i = 0; i < primaryValues.Length; i++)
            {
                if (primaryValues[i] != 0d)
                {
                    acj.DataPoint point = null;
                    double explosion = 0d;
                    if (i == 0)
                    {
                        if (summaryPoint != null)
                        {
                            point = summaryPoint;
                        }
                    }
                    else
                    {
                        point = points.GetPoint(i - 1);
                    }
                    if (point != null)
                    {
                        label = point.GetDataLabel();
                        explosion = point.Explosion / 100f;
                    }
                    if (label.GetSeries().GetBorder().IsVisible())
                    {
                        maxWidth = area.Width * 0.175f;
                    }
                    else
                    {
                        maxWidth = area.Width * 0.2f;
                    }
                    // Pie labels follow the same placement rules as in DrawPieOfPie, with
                    // percentages of the grand total.
                    percent = total == 0d ? 0.01 : primaryValues[i] / total;
                    labelSize = MeasureLabel(context, area.GetSeriesCollection(), seriesIndex, i - 1, percent, maxWidth, maxHeight, primaryValues[0]);
                    sweep = primaryTotal == 0d ? 0d : primaryValues[i] / primaryTotal * 2d * 180d;
                    double offset = primaryRadius * explosion;
                    double degrees = (startAngle - sweep / 2d) % 360d;
                    double angle = degrees * Math.PI / 180d;
                    x = 0d;
                    y = 0d;
                    double distance;
                    switch (label.GetPosition())
                    {
                        case cie.LabelPosition.Center:
                            distance = offset + primaryPieRadius * 0.5;
                            x = distance * Math.Cos(angle);
                            y = distance * Math.Sin(angle);
                            x -= labelSize.Width / 2f;
                            y += labelSize.Height / 2f;
                            break;
                        case cie.LabelPosition.OutsideEnd:
                        default:
                            distance = offset + primaryPieRadius * 1.03;
                            x = distance * Math.Cos(angle);
                            y = distance * Math.Sin(angle);
                            AdjustOutsideLabel(ref x, ref y, degrees, labelSize);
                            if (label.GetPosition() == cie.LabelPosition.Custom)
                            {
                                if (!label.GetSeries().IsAutoLayout())
                                {
                                    angle -= label.GetSeries().X * Math.PI / 180d;
                                    angle %= 2 * Math.PI;
                                }
                                if (!label.GetSeries().IsAutoRadius())
                                {
                                    distance += primaryPieRadius * label.GetSeries().Y / 500d;
                                }
                                x = distance * Math.Cos(angle);
                                y = distance * Math.Sin(angle);
                                AdjustOutsideLabel(ref x, ref y, degrees, labelSize);
                            }
                            break;
                        case cie.LabelPosition.InsideEnd:
                            distance = offset + primaryPieRadius * 0.97;
                            x = distance * Math.Cos(angle);
                            y = distance * Math.Sin(angle);
                            AdjustInsideLabel(ref x, ref y, degrees, labelSize);
                            break;
                    }
                    x = primaryX + x;
                    y = primaryY - y;
                    RectangleF labelRect = new RectangleF(
                        (float)x,
                        (float)y,
                        labelSize.Width,
                        labelSize.Height);
                    DrawLabel(context, area, seriesIndex, i - 1, percent, labelRect, primaryValues[0]);
                    startAngle -= sweep;
                }
            }
            // Bar labels walk the segments in the same top-to-bottom order as the bars, restarting
            // from the column top.
            barTop = secondaryY - secondaryRadius;
            label = series.GetDataLabel();
            for (int i = 0; i < secondaryValues.Length; i++)
            {
                if (secondaryValues[i] != 0d)
                {
                    acj.DataPoint point = null;
                    int pointIndex = primaryValues.Length + i - 1;
                    // When the point index is out of range the series label, or the last one
                    // found, decides position and width cap.
                    if (pointIndex < series.GetPoints().Count)
                    {
                        point = points.GetPoint(pointIndex);
                    }
                    if (point != null)
                    {
                        label = point.GetDataLabel();
                    }
                    if (label.GetSeries().GetBorder().IsVisible())
                    {
                        maxWidth = area.Width * 0.175f;
                    }
                    else
                    {
                        maxWidth = area.Width * 0.2f;
                    }
                    // barTop advances before the label is positioned, so y keeps this segment's
                    // top.
                    double barHeight = Math.Abs(secondaryValues[i]) / secondaryTotal * 2d * secondaryRadius;
                    x = secondaryX;
                    y = barTop;
                    barTop += barHeight;
                    int labelIndex = primaryValues.Length - 1 + i;
                    percent = total == 0d ? 0.01 : secondaryValues[i] / total;
                    labelSize = MeasureLabel(context, area.GetSeriesCollection(), seriesIndex, labelIndex, percent, maxWidth, maxHeight, primaryValues[0]);
                    // Center puts the label in the middle of its segment; OutsideEnd and other
                    // positions put it 1 px right of the bar, vertically centred on the segment;
                    // InsideEnd centres it horizontally at the segment's top.
                    switch (label.GetPosition())
                    {
                        case cie.LabelPosition.Center:
                            x += (secondaryRadius - labelSize.Width) / 2f;
                            y += (barHeight - labelSize.Height) / 2d;
                            break;
                        case cie.LabelPosition.OutsideEnd:
                        default:
                            x = x + secondaryRadius + 1d;
                            y += (barHeight - labelSize.Height) / 2d;
                            break;
                        case cie.LabelPosition.InsideEnd:
                            x += (secondaryRadius - labelSize.Width) / 2f;
                            break;
                    }
                    RectangleF labelRect = new RectangleF(
                        (float)x,
                        (float)y,
                        labelSize.Width,
                        labelSize.Height);
                    DrawLabel(context, area, seriesIndex, labelIndex, percent, labelRect, primaryValues[0]);
                }
            }
        }

        /// <summary>
        /// Draws one ring per series in seriesList, the first series innermost, all using the first
        /// series's start angle and hole size. Example: width 200, DoughnutHoleSize 50 and two
        /// series give outer radius 100, inner 50 and ring width 25, so the rings span 50-75 and
        /// 75-100 px. Each segment is traced as inner arc, radial line out, outer arc back and
        /// radial line in, then filled and stroked; labels follow in a second pass at each ring's
        /// middle radius.
        /// </summary>
        private static void DrawDoughnut(Graphics2.RenderContext context, l.ChartArea area, Rectangle bounds, IList seriesList)
        {
            age.ChartSeries first = (age.ChartSeries)seriesList[0];
            int firstAngle = first.GetFirstSliceAngle();
            int holeSize = first.DoughnutHoleSize;
            double outerRadius = bounds.Width / 2d;
            // DoughnutHoleSize is a percentage of the outer radius.
            double innerRadius = outerRadius * holeSize / 100d;
            double ringWidth = (outerRadius - innerRadius) / seriesList.Count;
            double centerX = bounds.X + bounds.Width / 2d;
            double centerY = bounds.Y + bounds.Height / 2d;
            // ringRect starts as the hole's square, bounds inset by outerRadius - innerRadius on
            // each side, and grows by one ring width per side at the end of each series.
            RectangleF ringRect = new RectangleF(
                (float)bounds.X,
                (float)bounds.Y,
                (float)bounds.Width,
                (float)bounds.Height);
            ringRect.X += (float)(outerRadius - innerRadius);
            ringRect.Y += (float)(outerRadius - innerRadius);
            ringRect.Width -= 2f * (float)(outerRadius - innerRadius);
            ringRect.Height -= 2f * (float)(outerRadius - innerRadius);
            double ringRadius = innerRadius;
            for (int s = 0; s < seriesList.Count; s++)
            {
                age.ChartSeries ringSeries = (age.ChartSeries)seriesList[s];
                ringSeries.GetIndex();
                double total = 0d;
                buw.PointCollection points = ringSeries.GetPoints();
                for (int i = 0; i < points.Count; i++)
                {
                    total += Math.Abs(points[i].YValue);
                }
                // Each ring restarts at the first series's angle minus 90, so all rings begin
                // their first segment in the same direction.
                double startAngle = firstAngle - 90f;
                double sweep = 0d;
                for (int i = 0; i < points.Count; i++)
                {
                    acj.DataPoint point = points.GetPoint(i);
                    // Zero-valued points are skipped before any drawing, so they leave no segment
                    // and no angle advance.
                    if (points[i].YValue != 0d)
                    {
                        sweep = ToSweepAngle(points[i].YValue, total);
                        if (sweep == 0d)
                        {
                            sweep = 0.001;
                        }
                        // Only the outermost ring explodes: the centre moves by outerRadius times
                        // the point's percentage along the segment's mid-angle and ringRect is
                        // rebuilt around it; the moved centre also feeds the radial-line points
                        // below.
                        if (s == seriesList.Count - 1)
                        {
                            // 360 - start - sweep / 2 converts the GDI+ mid-angle into
                            // counterclockwise degrees.
                            double explodeAngle = (360d - startAngle - sweep / 2d) * Math.PI / 180d;
                            double offset = outerRadius * point.Explosion / 100d;
                            double offsetX = offset * Math.Cos(explodeAngle);
                            double offsetY = offset * Math.Sin(explodeAngle);
                            centerX = bounds.X + bounds.Width / 2d + offsetX;
                            centerY = bounds.Y + bounds.Height / 2d - offsetY;
                            ringRect.X = (float)(centerX - ringRadius);
                            ringRect.Y = (float)(centerY - ringRadius);
                            ringRect.Width = (float)(2d * ringRadius);
                            ringRect.Height = (float)(2d * ringRadius);
                        }
                        GraphicsPath segment = new GraphicsPath();
                        RectangleF innerRect = ato.ChartMath.Normalize(ringRect);
                        segment.AddArc(innerRect, (float)startAngle, (float)sweep);
                        // End edge of the segment: 360 - start - sweep converts GDI+ degrees to
                        // counterclockwise ones. Example: GDI+ start 0 and sweep 90 give 270,
                        // straight below the centre.
                        double edgeAngle = (360d - startAngle - sweep) * Math.PI / 180d;
                        double x = ringRadius * Math.Cos(edgeAngle);
                        double y = ringRadius * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF innerEnd = new PointF((float)x, (float)y);
                        x = (ringRadius + ringWidth) * Math.Cos(edgeAngle);
                        y = (ringRadius + ringWidth) * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF outerEnd = new PointF((float)x, (float)y);
                        segment.AddLine(innerEnd, outerEnd);
                        // The outer arc uses ringRect grown by one ring width per side and runs
                        // backward (negative sweep) from the end angle, so the path closes as one
                        // loop.
                        RectangleF outerRect = ato.ChartMath.Normalize(ringRect);
                        outerRect.X -= (float)ringWidth;
                        outerRect.Y -= (float)ringWidth;
                        outerRect.Width += 2f * (float)ringWidth;
                        outerRect.Height += 2f * (float)ringWidth;
                        segment.AddArc(outerRect, (float)(startAngle + sweep), -(float)sweep);
                        edgeAngle = (360d - startAngle) * Math.PI / 180d;
                        x = ringRadius * Math.Cos(edgeAngle);
                        y = ringRadius * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF innerStart = new PointF((float)x, (float)y);
                        x = (ringRadius + ringWidth) * Math.Cos(edgeAngle);
                        y = (ringRadius + ringWidth) * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF outerStart = new PointF((float)x, (float)y);
                        segment.AddLine(outerStart, innerStart);
                        RectangleF segmentBounds = GraphicsUtilities.GraphicsHelper.GetBounds(segment);
                        // Brush bounds are the segment's own path bounds, so a gradient spans this
                        // segment only.
                        using (Brush brush = Charting.Fills.FillHelper.CreateBrush(point.GetFill(), segmentBounds))
                        {
                            context.FillPath(brush, segment);
                        }
                        using (Pen pen = Charting.Lines.LineHelper.CreateLinePen(point.GetBorder()))
                        {
                            context.DrawPath(pen, segment);
                        }
                        startAngle += sweep;
                    }
                }
                // Growing ringRadius and ringRect by one ring width moves on to the next ring
                // outward.
                ringRadius += ringWidth;
                ringRect.X -= (float)ringWidth;
                ringRect.Y -= (float)ringWidth;
                ringRect.Width += 2f * (float)ringWidth;
                ringRect.Height += 2f * (float)ringWidth;
            }
            // Labels use the unshifted centre except on the outer ring, which recomputes its
            // exploded centre per segment.
            centerX = bounds.X + bounds.Width / 2d;
            centerY = bounds.Y + bounds.Height / 2d;
            float maxWidth;
            // With an automatic plot layout a label may be as wide as the whole doughnut;
            // otherwise it is capped at 20 % of the area width.
            if (area.GetPlotArea().IsAutoLayout())
            {
                maxWidth = (float)(2d * outerRadius);
            }
            else
            {
                maxWidth = area.Width * 0.2f;
            }
            float maxHeight = area.Height;
            for (int s = 0; s < seriesList.Count; s++)
            {
                age.ChartSeries ringSeries = (age.ChartSeries)seriesList[s];
                int seriesIndex = ringSeries.GetIndex();
                buw.PointCollection points = ringSeries.GetPoints();
                double startAngle = firstAngle - 90f;
                double sweep = 0d;
                double total = 0d;
                for (int i = 0; i < points.Count; i++)
                {
                    total += Math.Abs(points[i].YValue);
                }
                // Labels sit on the ring's middle radius: with a 50 px hole and 25 px rings, ring
                // s is centred at 50 + 25 s + 12.5.
                ringRadius = innerRadius + s * ringWidth + ringWidth / 2d;
                for (int i = 0; i < points.Count; i++)
                {
                    if (points[i].YValue != 0d)
                    {
                        // Percentages are shares of this series's own total, not of all rings.
                        double percent = total == 0d ? 0.01 : Math.Abs(points[i].YValue) / total;
                        SizeF labelSize = MeasureLabel(context, area.GetSeriesCollection(), seriesIndex, i, percent, maxWidth, maxHeight, 0d);
                        sweep = ToSweepAngle(points[i].YValue, total);
                        if (s == seriesList.Count - 1)
                        {
                            double explodeAngle = (360d - startAngle - sweep / 2d) * Math.PI / 180d;
                            double offset = outerRadius * points[i].Explosion / 100d;
                            double offsetX = offset * Math.Cos(explodeAngle);
                            double offsetY = offset * Math.Sin(explodeAngle);
                            centerX = bounds.X + bounds.Width / 2d + offsetX;
                            centerY = bounds.Y + bounds.Height / 2d - offsetY;
                        }
                        double labelAngle = (360d - startAngle - sweep / 2d) * Math.PI / 180d;
                        double x = ringRadius * Math.Cos(labelAngle);
                        double y = ringRadius * Math.Sin(labelAngle);
                        x = centerX + x;
                        y = centerY - y;
                        // Subtracting half the size centres the label rectangle on the mid-radius
                        // point.
                        x -= labelSize.Width / 2f;
                        y -= labelSize.Height / 2f;
                        RectangleF labelRect = new RectangleF(
                            (float)x,
                            (float)y,
                            labelSize.Width,
                            labelSize.Height);
                        DrawLabel(context, area, seriesIndex, i, percent, labelRect, 0d);
                        startAngle += sweep;
                    }
                }
            }
        }

        /// <summary>
        /// Same as DrawDoughnut, except that the outer radius leaves room for the first series'
        /// explosion.
        /// </summary>
        private static void DrawExplodedDoughnut(Graphics2.RenderContext context, l.ChartArea area, Rectangle bounds, IList seriesList)
        {
            age.ChartSeries first = (age.ChartSeries)seriesList[0];
            int firstAngle = first.GetFirstSliceAngle();
            int holeSize = first.DoughnutHoleSize;
            // first.Explosion applies the same 1 + explosion / 100 reduction as DrawPie: width 200
            // and Explosion 25 give an outer radius of 80, so with hole 50 and two series the
            // rings span 40-60 and 60-80 px.
            double outerRadius = bounds.Width / 2d / (1f + first.Explosion / 100f);
            double innerRadius = outerRadius * holeSize / 100d;
            double ringWidth = (outerRadius - innerRadius) / seriesList.Count;
            double centerX = bounds.X + bounds.Width / 2d;
            double centerY = bounds.Y + bounds.Height / 2d;
            double ringRadius = innerRadius;
            // ringRect is built directly around the centre at the hole radius rather than by
            // insetting bounds.
            RectangleF ringRect = RectangleF.Empty;
            ringRect.X = (float)(centerX - ringRadius);
            ringRect.Y = (float)(centerY - ringRadius);
            ringRect.Width = (float)(2d * ringRadius);
            ringRect.Height = (float)(2d * ringRadius);
            for (int s = 0; s < seriesList.Count; s++)
            {
                age.ChartSeries ringSeries = (age.ChartSeries)seriesList[s];
                ringSeries.GetIndex();
                double total = 0d;
                buw.PointCollection points = ringSeries.GetPoints();
                for (int i = 0; i < points.Count; i++)
                {
                    total += Math.Abs(points[i].YValue);
                }
                double startAngle = firstAngle - 90f;
                double sweep = 0d;
                for (int i = 0; i < points.Count; i++)
                {
                    acj.DataPoint point = points.GetPoint(i);
                    if (points[i].YValue != 0d)
                    {
                        sweep = ToSweepAngle(points[i].YValue, total);
                        if (sweep == 0d)
                        {
                            sweep = 0.001;
                        }
                        // As in DrawDoughnut, only the outermost ring's segments move by their
                        // explosion, measured against the reduced outer radius.
                        if (s == seriesList.Count - 1)
                        {
                            double explodeAngle = (360d - startAngle - sweep / 2d) * Math.PI / 180d;
                            double offset = outerRadius * point.Explosion / 100d;
                            double offsetX = offset * Math.Cos(explodeAngle);
                            double offsetY = offset * Math.Sin(explodeAngle);
                            centerX = bounds.X + bounds.Width / 2d + offsetX;
                            centerY = bounds.Y + bounds.Height / 2d - offsetY;
                            ringRect.X = (float)(centerX - ringRadius);
                            ringRect.Y = (float)(centerY - ringRadius);
                            ringRect.Width = (float)(2d * ringRadius);
                            ringRect.Height = (float)(2d * ringRadius);
                        }
                        GraphicsPath segment = new GraphicsPath();
                        RectangleF innerRect = ato.ChartMath.Normalize(ringRect);
                        segment.AddArc(innerRect, (float)startAngle, (float)sweep);
                        double edgeAngle = (360d - startAngle - sweep) * Math.PI / 180d;
                        double x = ringRadius * Math.Cos(edgeAngle);
                        double y = ringRadius * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF innerEnd = new PointF((float)x, (float)y);
                        x = (ringRadius + ringWidth) * Math.Cos(edgeAngle);
                        y = (ringRadius + ringWidth) * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF outerEnd = new PointF((float)x, (float)y);
                        segment.AddLine(innerEnd, outerEnd);
                        RectangleF outerRect = ato.ChartMath.Normalize(ringRect);
                        outerRect.X -= (float)ringWidth;
                        outerRect.Y -= (float)ringWidth;
                        outerRect.Width += 2f * (float)ringWidth;
                        outerRect.Height += 2f * (float)ringWidth;
                        segment.AddArc(outerRect, (float)(startAngle + sweep), -(float)sweep);
                        edgeAngle = (360d - startAngle) * Math.PI / 180d;
                        x = ringRadius * Math.Cos(edgeAngle);
                        y = ringRadius * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF innerStart = new PointF((float)x, (float)y);
                        x = (ringRadius + ringWidth) * Math.Cos(edgeAngle);
                        y = (ringRadius + ringWidth) * Math.Sin(edgeAngle);
                        x = centerX + x;
                        y = centerY - y;
                        PointF outerStart = new PointF((float)x, (float)y);
                        segment.AddLine(outerStart, innerStart);
                        RectangleF segmentBounds = GraphicsUtilities.GraphicsHelper.GetBounds(segment);
                        using (Brush brush = Charting.Fills.FillHelper.CreateBrush(point.GetFill(), segmentBounds))
                        {
                            context.FillPath(brush, segment);
                        }
                        using (Pen pen = Charting.Lines.LineHelper.CreateLinePen(point.GetBorder()))
                        {
                            context.DrawPath(pen, segment);
                        }
                        startAngle += sweep;
                    }
                }
                ringRadius += ringWidth;
                ringRect.X -= (float)ringWidth;
                ringRect.Y -= (float)ringWidth;
                ringRect.Width += 2f * (float)ringWidth;
                ringRect.Height += 2f * (float)ringWidth;
            }
            centerX = bounds.X + bounds.Width / 2d;
            centerY = bounds.Y + bounds.Height / 2d;
            float maxWidth;
            if (area.GetPlotArea().IsAutoLayout())
            {
                // After the ring loop ringRadius has reached innerRadius + count * ringWidth,
                // which equals the outer radius, so auto layout caps label width at the doughnut's
                // diameter.
                maxWidth = (float)(2d * ringRadius);
            }
            else
            {
                maxWidth = area.Width * 0.2f;
            }
            float maxHeight = area.Height;
            for (int s = 0; s < seriesList.Count; s++)
            {
                age.ChartSeries ringSeries = (age.ChartSeries)seriesList[s];
                int seriesIndex = ringSeries.GetIndex();
                buw.PointCollection points = ringSeries.GetPoints();
                double startAngle = firstAngle - 90f;
                double sweep = 0d;
                double total = 0d;
                for (int i = 0; i < points.Count; i++)
                {
                    total = total + Math.Abs(points[i].YValue);
                }
                ringRadius = innerRadius + s * ringWidth + ringWidth / 2d;
                for (int i = 0; i < points.Count; i++)
                {
                    if (points[i].YValue != 0d)
                    {
                        double percent = total == 0d ? 0.01 : Math.Abs(points[i].YValue) / total;
                        SizeF labelSize = MeasureLabel(context, area.GetSeriesCollection(), seriesIndex, i, percent, maxWidth, maxHeight, 0d);
                        sweep = ToSweepAngle(points[i].YValue, total);
                        if (s == seriesList.Count - 1)
                        {
                            double explodeAngle = (360d - startAngle - sweep / 2d) * Math.PI / 180d;
                            double offset = outerRadius * points[i].Explosion / 100d;
                            double offsetX = offset * Math.Cos(explodeAngle);
                            double offsetY = offset * Math.Sin(explodeAngle);
                            centerX = bounds.X + bounds.Width / 2d + offsetX;
                            centerY = bounds.Y + bounds.Height / 2d - offsetY;
                        }
                        double labelAngle = (360d - startAngle - sweep / 2d) * Math.PI / 180d;
                        double x = ringRadius * Math.Cos(labelAngle);
                        double y = ringRadius * Math.Sin(labelAngle);
                        x = centerX + x;
                        y = centerY - y;
                        x -= labelSize.Width / 2f;
                        y -= labelSize.Height / 2f;
                        RectangleF labelRect = new RectangleF(
                            (float)x,
                            (float)y,
                            labelSize.Width,
                            labelSize.Height);
                        DrawLabel(context, area, seriesIndex, i, percent, labelRect, 0d);
                        startAngle += sweep;
                    }
                }
            }
        }

        /// <summary>
        /// Computes label rectangles for a plain or exploded pie and may shrink bounds to make
        /// room. With an automatic plot layout it measures how far labels stick out and insets
        /// bounds by the overflow of labels outside any overlap group, capped at 30 % of the width.
        /// It then places labels in the final bounds, prepares leaders for Custom labels and makes
        /// up to 10 rounds that move overlapping best-fit labels outward and stack them.
        /// </summary>
        internal static void LayoutLabels(Graphics2.RenderContext context, l.ChartArea area, ref Rectangle bounds, age.ChartSeries series)
        {
            // The first placement, in bounds as given, gives every label a labelBounds for the
            // overflow test.
            PlaceLabels(context, area, bounds, series);
            ArrayList groups;
            if (series.GetChartArea().GetPlotArea().IsAutoLayout())
            {
                // Largest distance any ungrouped BestFit, InsideBase or Custom label extends past
                // bounds, capped at 30 % of the width: width 300 and overflow 120 give 90.
                float overflow = GetLabelOverflow(bounds, series);
                if (overflow > bounds.Width * 0.3f)
                {
                    overflow = bounds.Width * 0.3f;
                }
                RectangleF inner = default(RectangleF);
                inner.X = bounds.X + overflow;
                inner.Width = bounds.Width - 2f * overflow;
                inner.Y = bounds.Y + overflow;
                inner.Height = bounds.Height - 2f * overflow;
                // Labels are placed again in a rectangle inset by that overflow, which models a
                // smaller pie, and the overlap groups are found for that smaller layout.
                PlaceLabelsInRect(context, area, inner, series);
                groups = FindOverlapGroups(series, bounds);
                // Placement returns to the full bounds, and the shrink below is measured there,
                // skipping labels that overlapped in the smaller layout.
                PlaceLabels(context, area, bounds, series);
                float shrink = 0f;
                for (int i = 0; i < series.GetPoints().Count; i++)
                {
                    bool grouped = false;
                    for (int g = 0; g < groups.Count; g++)
                    {
                        ArrayList group = (ArrayList)groups[g];
                        for (int k = 0; k < group.Count; k++)
                        {
                            if ((int)group[k] == i)
                            {
                                grouped = true;
                                break;
                            }
                        }
                        if (grouped)
                        {
                            break;
                        }
                    }
                    if (!grouped)
                    {
                        acj.DataPoint point = series.GetPoints().GetPoint(i);
                        Charting14.DataLabel label = point.GetDataLabel();
                        // BestFit and InsideBase labels are measured by labelBounds, Custom labels
                        // by the bounds stored before custom offsets were applied.
                        if (label.GetPosition() == cie.LabelPosition.BestFit || label.GetPosition() == cie.LabelPosition.InsideBase)
                        {
                            ExpandOverflow(bounds, label.labelBounds, ref shrink);
                        }
                        else if (label.GetPosition() == cie.LabelPosition.Custom)
                        {
                            ExpandOverflow(bounds, label.bounds, ref shrink);
                        }
                    }
                }
                // The same 30 % cap applies; the inset is truncated to whole pixels and taken off
                // all four sides, so bounds stays centred.
                if (shrink > bounds.Width * 0.3f)
                {
                    shrink = bounds.Width * 0.3f;
                }
                bounds.X += (int)shrink;
                bounds.Width -= (int)(shrink * 2f);
                bounds.Y += (int)shrink;
                bounds.Height -= (int)(shrink * 2f);
            }
            // Final placement in the possibly shrunk bounds; every later step edits these
            // rectangles in place.
            PlaceLabels(context, area, bounds, series);
            // The radius passed is half the bounds width, so the leader gap works out to 2.5 % of
            // that width.
            PrepareLeaderLines(series, bounds.Width / 2);
            groups = FindOverlapGroups(series, bounds);
            // At most 10 rounds. Moving labels can create new overlaps, so each round ends by
            // detecting groups again.
            for (int attempt = 0; attempt < 10; attempt++)
            {
                if (groups.Count <= 0)
                {
                    return;
                }
                // Grouped labels without a textPosition are moved out beside their anchors before
                // stacking.
                MoveLabelsOut(series, bounds.Width / 2, groups);
                // ResolveOverlaps empties the group lists, because ResolveGroupOverlaps removes
                // entries as it goes, so an index-for-index copy is kept for ConnectLeaderLines.
                ArrayList copies = new ArrayList();
                for (int g = 0; g < groups.Count; g++)
                {
                    ArrayList group = (ArrayList)groups[g];
                    ArrayList copy = new ArrayList();
                    for (int k = 0; k < group.Count; k++)
                    {
                        copy.Add(group[k]);
                    }
                    copies.Add(copy);
                }
                ArrayList reset = new ArrayList();
                // The same rectangle is passed for both bounds arguments.
                ResolveOverlaps(series, groups, bounds, bounds, reset);
                // Leaders are rebuilt for the moved labels, except those put back by
                // ResolveOverlaps.
                ConnectLeaderLines(series, bounds.Width / 2, copies, reset);
                groups = FindOverlapGroups(series, bounds);
                int grouped = 0;
                foreach (ArrayList group in groups)
                {
                    grouped += group.Count;
                }
                // The loop stops once the number of reset entries equals the number of entries
                // across the groups that still overlap.
                if (reset.Count == grouped)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Integer-rectangle wrapper over GetLabelOverflowInRect.
        /// </summary>
        internal static float GetLabelOverflow(Rectangle bounds, age.ChartSeries series)
        {
            RectangleF rect = new RectangleF(
                (float)bounds.X,
                (float)bounds.Y,
                (float)bounds.Width,
                (float)bounds.Height);
            return GetLabelOverflowInRect(rect, series);
        }

        /// <summary>
        /// Returns the largest amount by which any label outside every overlap group extends past
        /// rect on a single side, or 0 when all fit. BestFit and InsideBase labels are measured by
        /// labelBounds, Custom ones by bounds; other positions are not measured.
        /// </summary>
        internal static float GetLabelOverflowInRect(RectangleF rect, age.ChartSeries series)
        {
            ArrayList groups = FindOverlapGroupsInRect(series, rect);
            float overflow = 0f;
            // A label is skipped when its index appears in any group; the nested loops stop at the
            // first match.
            for (int i = 0; i < series.GetPoints().Count; i++)
            {
                bool grouped = false;
                for (int g = 0; g < groups.Count; g++)
                {
                    ArrayList group = (ArrayList)groups[g];
                    for (int k = 0; k < group.Count; k++)
                    {
                        if ((int)group[k] == i)
                        {
                            grouped = true;
                            break;
                        }
                    }
                    if (grouped)
                    {
                        break;
                    }
                }
                if (!grouped)
                {
                    acj.DataPoint point = series.GetPoints().GetPoint(i);
                    Charting14.DataLabel label = point.GetDataLabel();
                    if (label.GetPosition() == cie.LabelPosition.BestFit || label.GetPosition() == cie.LabelPosition.InsideBase)
                    {
                        ExpandOverflowInRect(rect, label.labelBounds, ref overflow);
                    }
                    else if (label.GetPosition() == cie.LabelPosition.Custom)
                    {
                        ExpandOverflowInRect(rect, label.bounds, ref overflow);
                    }
                }
            }
            return overflow;
        }

        /// <summary>
        /// Integer-rectangle wrapper over PlaceLabelsInRect.
        /// </summary>
        internal static void PlaceLabels(Graphics2.RenderContext context, l.ChartArea area, Rectangle bounds, age.ChartSeries series)
        {
            RectangleF rect = new RectangleF(
                (float)bounds.X,
                (float)bounds.Y,
                (float)bounds.Width,
                (float)bounds.Height);
            PlaceLabelsInRect(context, area, rect, series);
        }

        /// <summary>
        /// Computes each point's label rectangle for a pie drawn in rect and writes anchor, angle,
        /// bounds, labelBounds and boundingBox on its DataLabel. The walk starts at 90 minus the
        /// first slice angle in counterclockwise degrees and subtracts each sweep. With four equal
        /// points and first angle 0 the mid-angles are 45, -45, -135 and -225, which is why the
        /// adjust helpers handle ranges down to -360.
        /// </summary>
        internal static void PlaceLabelsInRect(Graphics2.RenderContext context, l.ChartArea area, RectangleF rect, age.ChartSeries series)
        {
            int seriesIndex = series.GetIndex();
            double total = 0d;
            buw.PointCollection points = series.GetPoints();
            for (int i = 0; i < points.Count; i++)
            {
                total += Math.Abs(points[i].YValue);
            }
            double centerX = rect.X + rect.Width / 2d;
            double centerY = rect.Y + rect.Height / 2d;
            double startAngle = 90f - series.GetFirstSliceAngle();
            double sweep = 0d;
            for (int i = 0; i < points.Count; i++)
            {
                acj.DataPoint point = points.GetPoint(i);
                Charting14.DataLabel label = point.GetDataLabel();
                float maxWidth;
                // Width cap: 17.5 % of the area width when the border of label.GetSeries() is
                // visible, else 20 %.
                if (label.GetSeries().GetBorder().IsVisible())
                {
                    maxWidth = area.Width * 0.175f;
                }
                else
                {
                    maxWidth = area.Width * 0.2f;
                }
                float maxHeight = area.Height;
                // Percentage as a fraction of the absolute total, with 0.01 used when the total is
                // 0.
                double percent = total == 0d ? 0.01 : Math.Abs(points[i].YValue) / total;
                SizeF labelSize = MeasureLabel(context, area.GetSeriesCollection(), seriesIndex, i, percent, maxWidth, maxHeight, 0d);
                sweep = ToSweepAngle(points[i].YValue, total);
                double degrees = (startAngle - sweep / 2d) % 360d;
                double angle = degrees * Math.PI / 180d;
                // label.angle holds the mid-angle in radians; MoveLabelsOut and SortByAngle read
                // it later.
                label.angle = angle;
                double explosion = point.Explosion / 100f;
                double radius;
                // For area type Pie the radius is half the rect width; for other types it is
                // divided by 1 + this point's explosion, so the exploded rim point lands exactly
                // at half the width.
                if (area.Type == Stacking.ChartType.Pie)
                {
                    radius = rect.Width / 2d;
                }
                else
                {
                    radius = rect.Width / 2d / (1d + explosion);
                }
                // offset is how far the slice moves outward; the label distances below add it so
                // labels follow their slice.
                double offset = radius * explosion;
                // The anchor lies on the exploded rim; screen y is the centre minus the y-up
                // offset.
                double anchorX = (explosion + 1d) * radius * Math.Cos(angle);
                double anchorY = (explosion + 1d) * radius * Math.Sin(angle);
                label.anchor = new PointF((float)(centerX + anchorX), (float)(centerY - anchorY));
                double x = 0d;
                double y = 0d;
                double distance;
                switch (label.GetPosition())
                {
                    case cie.LabelPosition.Center:
                        distance = offset + radius * 0.5;
                        x = distance * Math.Cos(angle);
                        y = distance * Math.Sin(angle);
                        x -= labelSize.Width / 2f;
                        y += labelSize.Height / 2f;
                        break;
                    case cie.LabelPosition.OutsideEnd:
                    default:
                        distance = offset + radius * 1.03;
                        x = distance * Math.Cos(angle);
                        y = distance * Math.Sin(angle);
                        AdjustOutsideLabel(ref x, ref y, degrees, labelSize);
                        // For outside positions, bounds records the rectangle before any Custom
                        // rotation or extra radius; LayoutLabels measures Custom labels' overflow
                        // from it.
                        label.bounds = new RectangleF(
                            (float)(centerX + x),
                            (float)(centerY - y),
                            labelSize.Width,
                            labelSize.Height);
                        // Custom labels take the same X and Y adjustments described in
                        // DrawPieOfPie, and the result replaces x and y before they become the
                        // label rectangle.
                        if (label.GetPosition() == cie.LabelPosition.Custom)
                        {
                            if (!label.GetSeries().IsAutoLayout())
                            {
                                angle -= label.GetSeries().X * Math.PI / 180d;
                                angle %= 2 * Math.PI;
                            }
                            if (!label.GetSeries().IsAutoRadius())
                            {
                                distance += radius * label.GetSeries().Y / 500d;
                            }
                            x = distance * Math.Cos(angle);
                            y = distance * Math.Sin(angle);
                            AdjustOutsideLabel(ref x, ref y, degrees, labelSize);
                        }
                        break;
                    case cie.LabelPosition.InsideEnd:
                        distance = offset + radius * 0.97;
                        x = distance * Math.Cos(angle);
                        y = distance * Math.Sin(angle);
                        AdjustInsideLabel(ref x, ref y, degrees, labelSize);
                        break;
                }
                x = centerX + x;
                y = centerY - y;
                RectangleF labelRect = new RectangleF(
                    (float)x,
                    (float)y,
                    labelSize.Width,
                    labelSize.Height);
                startAngle -= sweep;
                // labelBounds and boundingBox start as the same rectangle; layout later edits
                // labelBounds, and ResolveOverlaps copies boundingBox back for labels it gives up
                // on.
                label.labelBounds = labelRect;
                label.boundingBox = labelRect;
            }
        }

        /// <summary>
        /// Slides a label that sits just outside the rim so it lies away from the pie. x and y are
        /// the label's top-left offset from the centre in y-up coordinates, so subtracting from x
        /// moves it left and adding to y moves it up. Between bands the shift blends linearly.
        /// Example: degrees -90, straight down, shifts x left by (-67.5 + 90) / 45 = half the width
        /// and leaves y, so the label hangs centred below the rim.
        /// </summary>
        private static void AdjustOutsideLabel(ref double x, ref double y, double degrees, SizeF size)
        {
            // Horizontal bands: near the bottom (-67.5 to -112.5) and the top (-247.5 to -292.5,
            // and 67.5 to 90) the left shift blends between none and a full width over 45 degrees;
            // on the left side (-112.5 to -247.5) the label moves a full width left; elsewhere x
            // stays.
            if (degrees <= -67.5 && degrees >= -112.5)
            {
                x = x - (-67.5 - degrees) * size.Width / 45d;
            }
            else if (degrees <= -112.5 && degrees >= -247.5)
            {
                x = x - size.Width;
            }
            else if (degrees <= -247.5 && degrees >= -292.5)
            {
                x = x - (degrees - -292.5) * size.Width / 45d;
            }
            else if (degrees >= 67.5 && degrees <= 90d)
            {
                x = x - (degrees - 67.5) * size.Width / 45d;
            }
            // Vertical bands: on the left, from -135 to -225, the lift grows from nothing to a
            // full height; at the top (-225 to -315, and 45 to 90) it is a full height, so the
            // label sits above the rim; the upper right (-315 to -360) and the right (-45 to 45)
            // blend, giving half a height at 0 or -360. The early returns keep the bands from
            // adding up.
            if (degrees <= -135d && degrees >= -225d)
            {
                y = y + (-135d - degrees) * size.Height / 90d;
                return;
            }
            if (degrees <= -225d && degrees >= -315d || degrees <= 90d && degrees >= 45d)
            {
                y = y + size.Height;
                return;
            }
            if (degrees < -315d && degrees >= -360d)
            {
                y = y + (degrees - -405d) * size.Height / 90d;
                return;
            }
            if (degrees <= 45d && degrees >= -45d)
            {
                y = y + (degrees - -45d) * size.Height / 90d;
            }
        }

        /// <summary>
        /// Mirror of AdjustOutsideLabel for a point just inside the rim: the label is slid toward
        /// the centre. Example: degrees -90 shifts x left by (-90 + 112.5) / 45 = half the width
        /// and adds a full height to y, so the label sits centred just above the bottom rim, inside
        /// the pie.
        /// </summary>
        private static void AdjustInsideLabel(ref double x, ref double y, double degrees, SizeF size)
        {
            // Horizontal: near the bottom and top the shift blends over 45 degrees; on the right
            // side (-67.5 to 67.5, and at or below -292.5) the label moves a full width left; on
            // the left side x stays. At exactly 90 the shift is half a width.
            if (degrees >= -112.5 && degrees <= -67.5)
            {
                x = x - (degrees - -112.5) * size.Width / 45d;
            }
            else if (degrees >= -292.5 && degrees <= -247.5)
            {
                x = x - (-247.5 - degrees) * size.Width / 45d;
            }
            else if (degrees > 67.5 && degrees <= 90d)
            {
                x = x - (112.5 - degrees) * size.Width / 45d;
            }
            else if (degrees >= -67.5 && degrees <= 67.5 || degrees <= -292.5)
            {
                x = x - size.Width;
            }
            // Vertical: around 0, at or below -337.5, and around -180 the lift blends over 45
            // degrees, giving half a height at 0, -180 or -360; the lower half (-157.5 to -22.5)
            // lifts a full height; in the upper half y stays, so the label hangs below its point.
            if (degrees <= 22.5 && degrees >= -22.5)
            {
                y = y + (22.5 - degrees) * size.Height / 45d;
                return;
            }
            if (degrees <= -337.5)
            {
                y = y + (-337.5 - degrees) * size.Height / 45d;
                return;
            }
            if (degrees >= -202.5 && degrees <= -157.5)
            {
                y = y + (degrees - -202.5) * size.Height / 45d;
                return;
            }
            if (degrees >= -157.5 && degrees <= -22.5)
            {
                y = y + size.Height;
            }
        }

        /// <summary>
        /// When leaders are enabled, marks each Custom label as outside and, if it has no
        /// textPosition yet, sets labelPoint at the mid-height of one vertical edge and
        /// textPosition one gap beyond it: the left edge when IsOnLeft() is false, the right edge
        /// when it is true. A radius of 150 gives a 7.5 px gap. Labels that already have a
        /// textPosition keep it.
        /// </summary>
        private static void PrepareLeaderLines(age.ChartSeries series, double radius)
        {
            buw.PointCollection points = series.GetPoints();
            double gap = radius * LeaderLineRatio;
            if (series.HasLeaderLines)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    if (points.GetPoint(i).GetDataLabel().GetPosition() == cie.LabelPosition.Custom)
                    {
                        acj.DataPoint point = points.GetPoint(i);
                        Charting14.DataLabel label = point.GetDataLabel();
                        label.isOutside = true;
                        if (label.textPosition.IsEmpty)
                        {
                            if (!label.IsOnLeft())
                            {
                                label.labelPoint = new PointF(label.labelBounds.X, label.labelBounds.Y + label.labelBounds.Height / 2f);
                                label.textPosition = new PointF(label.labelBounds.X - (float)gap, label.labelPoint.Y);
                            }
                            else
                            {
                                label.labelPoint = new PointF(label.labelBounds.Right, label.labelBounds.Top + label.labelBounds.Height / 2f);
                                label.textPosition = new PointF(label.labelBounds.Right + (float)gap, label.labelPoint.Y);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves each grouped label that has no textPosition out beside its anchor: horizontally by
        /// gap plus gap * |cos angle| on the side IsOnLeft() selects, and vertically centred on the
        /// anchor, offset by gap * |sin angle| downward when IsOnRight() is true and upward
        /// otherwise. It then sets labelPoint and textPosition as PrepareLeaderLines does. Example:
        /// gap 7.5 and angle 0 put the left edge 15 px right of the anchor, centred on its y.
        /// </summary>
        private static void MoveLabelsOut(age.ChartSeries series, double radius, ArrayList groups)
        {
            double gap = radius * LeaderLineRatio;
            double extra = gap;
            for (int g = 0; g < groups.Count; g++)
            {
                ArrayList group = (ArrayList)groups[g];
                for (int k = 0; k < group.Count; k++)
                {
                    acj.DataPoint point = series.GetPoints().GetPoint((int)group[k]);
                    Charting14.DataLabel label = point.GetDataLabel();
                    label.isOutside = true;
                    if (label.textPosition.IsEmpty)
                    {
                        if (!label.IsOnLeft())
                        {
                            label.labelBounds.X = (float)(label.anchor.X + gap + extra * Math.Abs(Math.Cos(label.angle)));
                        }
                        else
                        {
                            label.labelBounds.X = (float)(label.anchor.X - label.labelBounds.Width - gap - extra * Math.Abs(Math.Cos(label.angle)));
                        }
                        if (label.IsOnRight())
                        {
                            label.labelBounds.Y = (float)(label.anchor.Y + extra * Math.Abs(Math.Sin(label.angle)) - label.labelBounds.Height / 2f);
                        }
                        else
                        {
                            label.labelBounds.Y = (float)(label.anchor.Y - extra * Math.Abs(Math.Sin(label.angle)) - label.labelBounds.Height / 2f);
                        }
                        if (!label.IsOnLeft())
                        {
                            label.labelPoint = new PointF(label.labelBounds.X, label.labelBounds.Y + label.labelBounds.Height / 2f);
                            label.textPosition = new PointF(label.labelBounds.X - (float)gap, label.labelPoint.Y);
                        }
                        else
                        {
                            label.labelPoint = new PointF(label.labelBounds.Right, label.labelBounds.Top + label.labelBounds.Height / 2f);
                            label.textPosition = new PointF(label.labelBounds.Right + (float)gap, label.labelPoint.Y);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After stacking, rebuilds labelPoint and textPosition from each label's final
        /// labelBounds, for labels in the copied groups that are not in reset. Labels in reset keep
        /// the empty points ResolveOverlaps gave them.
        /// </summary>
        private static void ConnectLeaderLines(age.ChartSeries series, double radius, ArrayList groups, ArrayList reset)
        {
            double gap = radius * LeaderLineRatio;
            for (int g = 0; g < groups.Count; g++)
            {
                ArrayList group = (ArrayList)groups[g];
                for (int k = 0; k < group.Count; k++)
                {
                    int r = 0;
                    // Linear search; r reaching reset.Count means the index was not reset.
                    for (; r < reset.Count; r++)
                    {
                        if ((int)group[k] == (int)reset[r])
                        {
                            break;
                        }
                    }
                    if (r == reset.Count)
                    {
                        acj.DataPoint point = series.GetPoints().GetPoint((int)group[k]);
                        Charting14.DataLabel label = point.GetDataLabel();
                        if (!label.IsOnLeft())
                        {
                            label.labelPoint = new PointF(label.labelBounds.X, label.labelBounds.Y + label.labelBounds.Height / 2f);
                            label.textPosition = new PointF(label.labelBounds.X - (float)gap, label.labelPoint.Y);
                        }
                        else
                        {
                            label.labelPoint = new PointF(label.labelBounds.Right, label.labelBounds.Top + label.labelBounds.Height / 2f);
                            label.textPosition = new PointF(label.labelBounds.Right + (float)gap, label.labelPoint.Y);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stacks each group, then puts every label listed in reset back to its boundingBox and
        /// clears its labelPoint and textPosition, which removes its leader in DrawPie. An index
        /// listed twice is simply restored twice with the same result.
        /// </summary>
        private static void ResolveOverlaps(age.ChartSeries series, ArrayList groups, Rectangle bounds, Rectangle plotBounds, ArrayList reset)
        {
            for (int g = 0; g < groups.Count; g++)
            {
                ArrayList group = (ArrayList)groups[g];
                ResolveGroupOverlaps(series, group, bounds, plotBounds, reset);
            }
            for (int i = 0; i < reset.Count; i++)
            {
                Charting14.DataLabel label = series.GetPoints().GetPoint((int)reset[i]).GetDataLabel();
                label.labelBounds = label.boundingBox;
                label.labelPoint = PointF.Empty;
                label.textPosition = PointF.Empty;
            }
        }

        /// <summary>
        /// Recursive: takes the first remaining index, pulls every other remaining label in the
        /// same quadrant into a working group, sorts it by angle, stacks it vertically, then
        /// recurses on what is left. Quadrants 1 and 4 stack upward, 2 and 3 downward. If the last
        /// label of a stack crosses the top (Y &lt; 0) or passes below the area height, the whole
        /// working group is added to reset.
        /// </summary>
        private static void ResolveGroupOverlaps(age.ChartSeries series, ArrayList remaining, Rectangle bounds, Rectangle plotBounds, ArrayList reset)
        {
            l.ChartArea area = series.GetChartArea();
            if (remaining.Count < 1)
            {
                return;
            }
            // Gap demanded between stacked labels, the same padding Overlaps uses.
            float spacing = LabelSpacing;
            buw.PointCollection points = series.GetPoints();
            int firstIndex = (int)remaining[0];
            Charting14.DataLabel firstLabel = points.GetPoint(firstIndex).GetDataLabel();
            // Removing the first index here, together with TakeSameQuadrant's removals, shrinks
            // remaining on every call, so the recursion ends once remaining is empty.
            remaining.RemoveAt(0);
            ArrayList group = new ArrayList();
            group.Add(firstIndex);
            TakeSameQuadrant(series, group, remaining, firstLabel);
            Charting14.DataLabel previous;
            Charting14.DataLabel neighbour;
            Charting14.DataLabel last;
            // The quadrant comes from GetQuadrant on the first label; its working group holds only
            // labels with the same value.
            switch (firstLabel.GetQuadrant())
            {
                case 1:
                    if (series.GetPoints().GetPoint((int)group[0]).GetDataLabel().angle >= 0d)
                    {
                        SortByAngle(series, group, 0, group.Count - 1, true);
                    }
                    else
                    {
                        SortByAngle(series, group, 0, group.Count - 1, true);
                    }
                    previous = series.GetPoints().GetPoint((int)group[0]).GetDataLabel();
                    // The first label is checked against its neighbour by point index (the next
                    // point for quadrants 1 and 3, the previous one for 2 and 4, wrapping around),
                    // which may lie outside this working group.
                    if ((int)group[0] == points.Count - 1)
                    {
                        neighbour = points.GetPoint(0).GetDataLabel();
                    }
                    else
                    {
                        neighbour = points.GetPoint((int)group[0] + 1).GetDataLabel();
                    }
                    // On overlap the gap is split evenly when the neighbour has already been moved
                    // outside; otherwise only the first label moves, by the full gap plus spacing.
                    if (Overlaps(previous.labelBounds, neighbour.labelBounds, spacing))
                    {
                        float gap = Math.Abs(neighbour.labelBounds.Y - previous.labelBounds.Bottom);
                        float half = (gap + spacing) / 2f;
                        if (neighbour.isOutside)
                        {
                            previous.labelBounds.Y -= half;
                            neighbour.labelBounds.Y += half;
                        }
                        else
                        {
                            previous.labelBounds.Y -= gap + spacing;
                        }
                    }
                    // Each following label moves up by the distance between its bottom and the
                    // previous label's top, plus spacing. Example: previous top 100 and next top
                    // 90 with height 20: distance 10, so next moves to 79.4 and its bottom sits
                    // 0.6 px above.
                    for (int k = 1; k < group.Count; k++)
                    {
                        Charting14.DataLabel next = series.GetPoints().GetPoint((int)group[k]).GetDataLabel();
                        float distance = Math.Abs(previous.labelBounds.Y - next.labelBounds.Bottom);
                        next.labelBounds.Y -= distance + spacing;
                        previous = next;
                    }
                    last = series.GetPoints().GetPoint((int)group[group.Count - 1]).GetDataLabel();
                    // A stack running off the top of the area is abandoned: all its indices go to
                    // reset.
                    if (last.labelBounds.Y < 0f)
                    {
                        for (int k = 0; k < group.Count; k++)
                        {
                            reset.Add((int)group[k]);
                        }
                    }
                    break;
                case 2:
                    // Quadrant 2 sorts by descending angle and stacks downward from the first
                    // label.
                    SortByAngle(series, group, 0, group.Count - 1, false);
                    previous = series.GetPoints().GetPoint((int)group[0]).GetDataLabel();
                    if ((int)group[0] == 0)
                    {
                        neighbour = points.GetPoint(points.Count - 1).GetDataLabel();
                    }
                    else
                    {
                        neighbour = points.GetPoint((int)group[0] - 1).GetDataLabel();
                    }
                    if (Overlaps(previous.labelBounds, neighbour.labelBounds, spacing))
                    {
                        float gap = Math.Abs(neighbour.labelBounds.Bottom - previous.labelBounds.Y);
                        float half = (gap + spacing) / 2f;
                        if (neighbour.isOutside)
                        {
                            previous.labelBounds.Y += half;
                            neighbour.labelBounds.Y -= half;
                        }
                        else
                        {
                            previous.labelBounds.Y += gap + spacing;
                        }
                    }
                    // Downward stacking mirrors the upward case: each label moves down by the
                    // distance from the previous bottom to its top, plus spacing.
                    for (int k = 1; k < group.Count; k++)
                    {
                        Charting14.DataLabel next = series.GetPoints().GetPoint((int)group[k]).GetDataLabel();
                        float distance = Math.Abs(previous.labelBounds.Bottom - next.labelBounds.Y);
                        next.labelBounds.Y += distance + spacing;
                        previous = next;
                    }
                    last = series.GetPoints().GetPoint((int)group[group.Count - 1]).GetDataLabel();
                    // The stack is abandoned when the last label's top passes below area.Height.
                    if (last.labelBounds.Y > area.Height)
                    {
                        for (int k = 0; k < group.Count; k++)
                        {
                            reset.Add((int)group[k]);
                        }
                    }
                    break;
                case 3:
                    // Quadrant 3 sorts by ascending angle, compares with the next point index, and
                    // stacks downward.
                    SortByAngle(series, group, 0, group.Count - 1, true);
                    previous = series.GetPoints().GetPoint((int)group[0]).GetDataLabel();
                    if ((int)group[0] == points.Count - 1)
                    {
                        neighbour = points.GetPoint(0).GetDataLabel();
                    }
                    else
                    {
                        neighbour = points.GetPoint((int)group[0] + 1).GetDataLabel();
                    }
                    if (Overlaps(previous.labelBounds, neighbour.labelBounds, spacing))
                    {
                        float gap = Math.Abs(neighbour.labelBounds.Bottom - previous.labelBounds.Y);
                        float half = (gap + spacing) / 2f;
                        if (neighbour.isOutside)
                        {
                            previous.labelBounds.Y += half;
                            neighbour.labelBounds.Y -= half;
                        }
                        else
                        {
                            previous.labelBounds.Y += gap + spacing;
                        }
                    }
                    for (int k = 1; k < group.Count; k++)
                    {
                        Charting14.DataLabel next = series.GetPoints().GetPoint((int)group[k]).GetDataLabel();
                        float distance = Math.Abs(previous.labelBounds.Bottom - next.labelBounds.Y);
                        next.labelBounds.Y += distance + spacing;
                        previous = next;
                    }
                    last = series.GetPoints().GetPoint((int)group[group.Count - 1]).GetDataLabel();
                    if (last.labelBounds.Y > area.Height)
                    {
                        for (int k = 0; k < group.Count; k++)
                        {
                            reset.Add((int)group[k]);
                        }
                    }
                    break;
                case 4:
                    // Quadrant 4 sorts by descending angle, compares with the previous point
                    // index, and stacks upward.
                    SortByAngle(series, group, 0, group.Count - 1, false);
                    previous = series.GetPoints().GetPoint((int)group[0]).GetDataLabel();
                    if ((int)group[0] == 0)
                    {
                        neighbour = points.GetPoint(points.Count - 1).GetDataLabel();
                    }
                    else
                    {
                        neighbour = points.GetPoint((int)group[0] - 1).GetDataLabel();
                    }
                    if (Overlaps(previous.labelBounds, neighbour.labelBounds, spacing))
                    {
                        float gap = Math.Abs(neighbour.labelBounds.Y - previous.labelBounds.Bottom);
                        float half = (gap + spacing) / 2f;
                        if (neighbour.isOutside)
                        {
                            previous.labelBounds.Y -= half;
                            neighbour.labelBounds.Y += half;
                        }
                        else
                        {
                            previous.labelBounds.Y -= gap + spacing;
                        }
                    }
                    for (int k = 1; k < group.Count; k++)
                    {
                        Charting14.DataLabel next = series.GetPoints().GetPoint((int)group[k]).GetDataLabel();
                        float distance = Math.Abs(previous.labelBounds.Y - next.labelBounds.Bottom);
                        next.labelBounds.Y -= distance + spacing;
                        previous = next;
                    }
                    last = series.GetPoints().GetPoint((int)group[group.Count - 1]).GetDataLabel();
                    if (last.labelBounds.Y < 0f)
                    {
                        for (int k = 0; k < group.Count; k++)
                        {
                            reset.Add((int)group[k]);
                        }
                    }
                    break;
            }
            ResolveGroupOverlaps(series, remaining, bounds, plotBounds, reset);
        }

        /// <summary>
        /// Moves each remaining index whose label shares the reference's quadrant into group; i--
        /// re-examines the slot that the removal shifted down.
        /// </summary>
        private static ArrayList TakeSameQuadrant(age.ChartSeries series, ArrayList group, ArrayList remaining, Charting14.DataLabel reference)
        {
            for (int i = 0; i < remaining.Count; i++)
            {
                Charting14.DataLabel label = series.GetPoints().GetPoint((int)remaining[i]).GetDataLabel();
                if (label.GetQuadrant() == reference.GetQuadrant())
                {
                    group.Add(remaining[i]);
                    remaining.RemoveAt(i);
                    i--;
                }
            }
            return group;
        }

        /// <summary>
        /// Quicksort by label angle over group[first..last], done by moving items rather than
        /// swapping: each later item on the wrong side of the pivot is inserted at first, shifting
        /// the pivot right, and removed from its old slot, now i + 1. The pivot ends at first +
        /// moved and both sides recurse. Example, ascending on angles 3, 1, 4, 2: after one pass
        /// the list reads 2, 1, 3, 4 with moved 2.
        /// </summary>
        private static void SortByAngle(age.ChartSeries series, ArrayList group, int first, int last, bool ascending)
        {
            // Ranges of fewer than two items, or reaching past the list, return unchanged.
            if (last < group.Count && first < group.Count && last > first)
            {
                Charting14.DataLabel pivot = series.GetPoints().GetPoint((int)group[first]).GetDataLabel();
                int moved = 0;
                for (int i = first + 1; i <= last; i++)
                {
                    Charting14.DataLabel current = series.GetPoints().GetPoint((int)group[i]).GetDataLabel();
                    if (ascending)
                    {
                        if (current.angle < pivot.angle)
                        {
                            group.Insert(first, group[i]);
                            group.RemoveAt(i + 1);
                            moved++;
                        }
                    }
                    else if (current.angle > pivot.angle)
                    {
                        group.Insert(first, group[i]);
                        group.RemoveAt(i + 1);
                        moved++;
                    }
                }
                SortByAngle(series, group, first, first + moved - 1, ascending);
                SortByAngle(series, group, first + moved + 1, last, ascending);
            }
        }

        /// <summary>
        /// True when the two rectangles, each inflated by spacing / 2 on every side, overlap. It
        /// tests whether an edge of second lies within first on both axes, then swaps roles to
        /// catch second enclosing first. Example: (0,0,10,10) and (10.5,0,10,10) with spacing 0.6:
        /// the inflated right edge 10.3 reaches the inflated left edge 10.2, so they overlap. A
        /// zero width or height on either returns false.
        /// </summary>
        private static bool Overlaps(RectangleF first, RectangleF second, float spacing)
        {
            first = new RectangleF(
                first.X,
                first.Y,
                first.Width,
                first.Height);
            second = new RectangleF(
                second.X,
                second.Y,
                second.Width,
                second.Height);
            if (first.Width == 0f || first.Height == 0f || second.Width == 0f)
            {
                return false;
            }
            if (second.Height == 0f)
            {
                return false;
            }
            // Inflate changes only these local copies; the caller's rectangles stay as they were.
            first.Inflate(spacing / 2f, spacing / 2f);
            second.Inflate(spacing / 2f, spacing / 2f);
            bool horizontal = second.Left >= first.Left && second.Left <= first.Right || second.Right >= first.Left && second.Right <= first.Right;
            bool vertical = second.Bottom >= first.Top && second.Bottom <= first.Bottom || second.Top >= first.Top && second.Top <= first.Bottom;
            if (horizontal && vertical)
            {
                return true;
            }
            RectangleF swap = first;
            first = second;
            second = swap;
            if ((second.Left >= first.Left && second.Left <= first.Right || second.Right >= first.Left && second.Right <= first.Right) && (second.Bottom >= first.Top && second.Bottom <= first.Bottom || second.Top >= first.Top && second.Top <= first.Bottom))
            {
                return true;
            }
            return false;
        }

        private static ArrayList FindOverlapGroups(age.ChartSeries series, Rectangle bounds)
        {
            RectangleF rect = new RectangleF(
                (float)bounds.X,
                (float)bounds.Y,
                (float)bounds.Width,
                (float)bounds.Height);
            return FindOverlapGroupsInRect(series, rect);
        }

        /// <summary>
        /// For each BestFit label, builds a sorted group of itself plus every other BestFit label
        /// it overlaps. A BestFit label that overlaps only non-BestFit labels forms a group of one,
        /// and one that overlaps nothing forms none. The second loop drops groups contained in
        /// another. Example: labels 0-1 and 1-2 overlap, so groups [0,1], [0,1,2] and [1,2] reduce
        /// to [0,1,2].
        /// </summary>
        private static ArrayList FindOverlapGroupsInRect(age.ChartSeries series, RectangleF rect)
        {
            float spacing = LabelSpacing;
            buw.PointCollection points = series.GetPoints();
            ArrayList groups = new ArrayList();
            for (int i = 0; i < points.Count; i++)
            {
                if (points.GetPoint(i).GetDataLabel().GetPosition() != cie.LabelPosition.BestFit)
                {
                    continue;
                }
                ArrayList group = new ArrayList();
                bool overlapping = false;
                for (int j = 0; j < points.Count; j++)
                {
                    if (i != j && Overlaps(points.GetPoint(i).GetDataLabel().labelBounds, points.GetPoint(j).GetDataLabel().labelBounds, spacing))
                    {
                        overlapping = true;
                        if (points.GetPoint(j).GetDataLabel().GetPosition() == cie.LabelPosition.BestFit)
                        {
                            group.Add(j);
                        }
                    }
                }
                if (!overlapping)
                {
                    continue;
                }
                group.Add(i);
                group.Sort();
                groups.Add(group);
            }
            // When the current group is no larger than a later one and contained in it, the
            // current one is removed and i steps back; when a later group is smaller and contained
            // in the current one, that later one is removed. Only the first match in each scan is
            // acted on.
            for (int i = 0; i < groups.Count; i++)
            {
                ArrayList group = (ArrayList)groups[i];
                bool removeCurrent = false;
                for (int j = i + 1; j < groups.Count; j++)
                {
                    ArrayList other = (ArrayList)groups[j];
                    if (group.Count <= other.Count)
                    {
                        if (IsSubsetOf(group, other))
                        {
                            removeCurrent = true;
                            break;
                        }
                    }
                    else if (IsSubsetOf(other, group))
                    {
                        groups.RemoveAt(j);
                        break;
                    }
                }
                if (removeCurrent)
                {
                    groups.RemoveAt(i);
                    i--;
                }
            }
            return groups;
        }

        /// <summary>
        /// True when each item of subset is found in set by boxed-integer equality; an empty subset
        /// gives true.
        /// </summary>
        private static bool IsSubsetOf(ArrayList subset, ArrayList set)
        {
            for (int i = 0; i < subset.Count; i++)
            {
                if (!set.Contains(subset[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Integer-rectangle wrapper over ExpandOverflowInRect.
        /// </summary>
        private static void ExpandOverflow(Rectangle bounds, RectangleF labelRect, ref float overflow)
        {
            RectangleF rect = new RectangleF(
                (float)bounds.X,
                (float)bounds.Y,
                (float)bounds.Width,
                (float)bounds.Height);
            ExpandOverflowInRect(rect, labelRect, ref overflow);
        }

        /// <summary>
        /// Raises overflow to the largest single-side protrusion of labelRect beyond rect and never
        /// lowers it. Example: rect 0-100 on both axes and a label spanning x -5 to 40 and y 98 to
        /// 110: left 5, bottom 10, so overflow becomes 10 unless it was already larger.
        /// </summary>
        private static void ExpandOverflowInRect(RectangleF rect, RectangleF labelRect, ref float overflow)
        {
            if (labelRect.Left < rect.Left)
            {
                float left = rect.Left - labelRect.Left;
                if (left > overflow)
                {
                    overflow = left;
                }
            }
            if (labelRect.Top < rect.Top)
            {
                float top = rect.Top - labelRect.Top;
                if (top > overflow)
                {
                    overflow = top;
                }
            }
            if (labelRect.Right > rect.Right)
            {
                float right = labelRect.Right - rect.Right;
                if (right > overflow)
                {
                    overflow = right;
                }
            }
            if (labelRect.Bottom > rect.Bottom)
            {
                float bottom = labelRect.Bottom - rect.Bottom;
                if (bottom > overflow)
                {
                    overflow = bottom;
                }
            }
        }

        /// <summary>
        /// Share of 360 degrees for the absolute value: 25 out of 200 gives 45. A zero total
        /// returns 0 instead of dividing.
        /// </summary>
        private static double ToSweepAngle(double value, double total)
        {
            if (total == 0d)
            {
                return 0d;
            }
            return Math.Abs(value) / total * 360d;
        }

        /// <summary>
        /// Bounds of a pie wedge after widening by a 1 px pen, so the rectangle includes the
        /// outline; ApplyExplosion uses it for its fit test and the draw routines for brush
        /// rectangles.
        /// </summary>
        internal static RectangleF GetSliceBounds(RectangleF rect, double startAngle, double sweep)
        {
            using (Pen pen = new Pen(Color.Black, 1f))
            {
                GraphicsPath path = new GraphicsPath();
                path.AddPie(
                    rect.X,
                    rect.Y,
                    rect.Width,
                    rect.Height,
                    (float)startAngle,
                    (float)sweep);
                path.Widen(pen);
                return GraphicsUtilities.GraphicsHelper.GetBounds(path);
            }
        }

        /// <summary>
        /// Builds the same label text as DrawLabel and returns the size it needs: the measured
        /// rotated text, plus the legend-key width and twice the padding in width when the key is
        /// shown, plus twice the padding in height. Empty text returns 0 x 0. pointIndex -1 means
        /// the summary slot: the summary point is used when GetPoint yields null, and totalValue
        /// replaces the point's Y.
        /// </summary>
        internal static SizeF MeasureLabel(Graphics2.RenderContext context, App.Charting4.SeriesCollection seriesCollection, int seriesIndex, int pointIndex, double percent, float maxWidth, float maxHeight, double totalValue)
        {
            age.ChartSeries series = seriesCollection.SeriesAt(seriesIndex);
            l.ChartArea area = series.GetChartArea();
            acj.DataPoint point = series.GetPoints().GetPoint(pointIndex);
            if (point == null)
            {
                point = series.GetSummaryPoint();
            }
            // The axis supplies category values and the collection group supplies linked labels,
            // both chosen by the series's axis group.
            AxisRoles.AxisGroup group = series.GetAxisGroup();
            bgq.Axis axis;
            ArrayList labels;
            if (group == AxisRoles.AxisGroup.Primary)
            {
                axis = area.GetPrimaryAxis();
                labels = area.GetSeriesCollection().GetFirstGroup();
            }
            else
            {
                axis = area.GetSecondaryAxis();
                labels = area.GetSeriesCollection().GetSecondGroup();
            }
            Charting14.DataLabel label = point.GetDataLabel();
            bool customText = label.HasCustomText();
            bool linked = label.LinkedSource;
            // When the percentage is shown, the value gets an empty format and the label's number
            // format goes to the percentage; otherwise the number format goes to the value. With
            // no number format, the percentage uses a string from Config2.FeatureFlags.
            string valueFormat = label.IsPercentageShown ? "" : label.GetNumberFormat();
            string percentFormat = label.GetNumberFormat() == "" ? Config2.FeatureFlags.GetString(242026) : label.GetNumberFormat();
            string seriesName = series.Name;
            string categoryText = "";
            // Index -1 takes its category text from Config2.FeatureFlags; an index past the
            // category values leaves the text empty.
            if (pointIndex == -1)
            {
                categoryText = Config2.FeatureFlags.GetString(242034);
            }
            else if (pointIndex < axis.CategoryValues.Count)
            {
                categoryText = App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormatInfo(), axis.CategoryValues[pointIndex], valueFormat, customText);
            }
            // For linked labels the category is formatted again with the linked ChartLabel's text
            // and visibility passed where the format and custom flag usually go; an index outside
            // the group gives an empty text and false.
            if (linked)
            {
                string linkedText = !(pointIndex >= 0 && pointIndex < labels.Count) ? "" : ((cfk.ChartLabel)labels[pointIndex]).Text();
                bool linkedVisible = pointIndex >= 0 && pointIndex < labels.Count && ((cfk.ChartLabel)labels[pointIndex]).IsVisible();
                if (pointIndex == -1)
                {
                    categoryText = Config2.FeatureFlags.GetString(242048);
                }
                else if (pointIndex < axis.CategoryValues.Count)
                {
                    categoryText = App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormatInfo(), axis.CategoryValues[pointIndex], linkedText, linkedVisible);
                }
            }
            string valueText = pointIndex == -1
                ? App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormatInfo(), (object)totalValue, valueFormat, customText)
                : App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormatInfo(), (object)point.YValue, valueFormat, customText);
            // Linked labels format the value with the point's own number format and custom-format
            // flag.
            if (linked)
            {
                valueText = pointIndex == -1
                    ? App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormatInfo(), (object)totalValue, valueFormat, customText)
                    : App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormatInfo(), (object)point.YValue, point.GetNumberFormat(), point.HasCustomFormat());
            }
            string percentText = App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormatInfo(), (object)percent, percentFormat, customText);
            // The separator placed between the shown parts comes from the label's settings.
            string separator = App.Charts.Labels.DataLabelLayout.BuildLabelSeparator(label);
            Font font = label.GetSeries().Font;
            int rotation = label.Rotation;
            alf.TextAlignment horizontal = label.TextHorizontalAlignment;
            alf.TextAlignment vertical = label.TextVerticalAlignment;
            SizeF keySize = new SizeF((float)label.GetFontSize(), (float)label.GetTextHeight());
            string text = "";
            // A non-null label.Text is used verbatim; otherwise series name, category, value and
            // percentage are joined in that order with the separator, skipping parts that are
            // switched off.
            if (label.Text == null)
            {
                if (label.IsSeriesNameShown) text += seriesName;
                if (label.IsCategoryNameShown)
                {
                    if (text != "") text += separator;
                    text += categoryText;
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
            else text = label.Text;
            SizeF available = new SizeF(maxWidth, maxHeight);
            Size textSize = TextMeasurement.TextMeasurer.MeasureRotatedText(context, text, rotation, font, available, horizontal, vertical);
            // Measurement runs before the empty check; empty text returns 0 x 0, which Overlaps
            // treats as not overlapping.
            if (text == "") return new SizeF(0f, 0f);
            SizeF size;
            if (label.IsLegendKeyShown)
            {
                size = new SizeF(textSize.Width + keySize.Width, (float)textSize.Height);
            }
            else
            {
                size = new SizeF((float)textSize.Width, (float)textSize.Height);
            }
            // The key's width and padding on both sides are added only when a legend key is shown;
            // the height gets the padding in every case but not the key's height.
            if (label.IsLegendKeyShown)
            {
                size.Width += 2 * App.Charts.Labels.DataLabelLayout.LegendKeyPadding;
            }
            size.Height += 2 * App.Charts.Labels.DataLabelLayout.LegendKeyPadding;
            return size;
        }

        /// <summary>
        /// Draws one label into rect. It composes the same text as MeasureLabel, sets the bounds of
        /// the object returned by label.GetSeries() to rect and draws that element, then draws the
        /// optional legend key and the text inside the padding. For linked labels, if
        /// IsNegativeValueFormat reports a negative format for the category or the value, the text
        /// is drawn red.
        /// </summary>
        internal static void DrawLabel(Graphics2.RenderContext context, l.ChartArea area, int seriesIndex, int pointIndex, double percent, RectangleF rect, double totalValue)
        {
            age.ChartSeries series = area.GetSeriesCollection().SeriesAt(seriesIndex);
            acj.DataPoint point = series.GetPoints().GetPoint(pointIndex);
            if (point == null)
            {
                point = series.GetSummaryPoint();
            }
            AxisRoles.AxisGroup group = series.GetAxisGroup();
            bgq.Axis axis;
            ArrayList labels;
            if (group == AxisRoles.AxisGroup.Primary)
            {
                axis = area.GetPrimaryAxis();
                labels = area.GetSeriesCollection().GetFirstGroup();
            }
            else
            {
                axis = area.GetSecondaryAxis();
                labels = area.GetSeriesCollection().GetSecondGroup();
            }
            Charting14.DataLabel label = point.GetDataLabel();
            bool customText = label.HasCustomText();
            bool linked = label.LinkedSource;
            string valueFormat = label.IsPercentageShown ? "" : label.GetNumberFormat();
            string percentFormat = label.GetNumberFormat() == "" ? Config2.FeatureFlags.GetString(242062) : label.GetNumberFormat();
            string seriesName = series.Name;
            string categoryText = "";
            if (pointIndex == -1)
                categoryText = Config2.FeatureFlags.GetString(242070);
            else if (pointIndex < axis.CategoryValues.Count)
                categoryText = App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormatInfo(), axis.CategoryValues[pointIndex], valueFormat, customText);
            // Stays false unless the label is linked and its category index is within the category
            // values.
            bool categoryNegative = false;
            if (linked)
            {
                string linkedText = !(pointIndex >= 0 && pointIndex < labels.Count) ? "" : ((cfk.ChartLabel)labels[pointIndex]).Text();
                bool linkedVisible = pointIndex >= 0 && pointIndex < labels.Count && ((cfk.ChartLabel)labels[pointIndex]).IsVisible();
                if (pointIndex == -1)
                {
                    categoryText = Config2.FeatureFlags.GetString(242084);
                }
                else if (pointIndex < axis.CategoryValues.Count)
                {
                    categoryText = App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormatInfo(), axis.CategoryValues[pointIndex], linkedText, linkedVisible);
                }
                if (pointIndex >= 0 && pointIndex < axis.CategoryValues.Count)
                {
                    categoryNegative = App.Charts.Labels.DataLabelLayout.IsNegativeValueFormat(axis.CategoryValues[pointIndex], linkedText);
                }
            }
            string valueText = pointIndex == -1
                ? App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormatInfo(), (object)totalValue, valueFormat, customText)
                : App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormatInfo(), (object)point.YValue, valueFormat, customText);
            bool valueNegative = false;
            if (linked)
            {
                valueText = pointIndex == -1
                    ? App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormatInfo(), (object)totalValue, valueFormat, customText)
                    : App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormatInfo(), (object)point.YValue, point.GetNumberFormat(), point.HasCustomFormat());
                // The value's negative check runs only for a real point, not for the summary slot.
                if (pointIndex != -1) valueNegative = App.Charts.Labels.DataLabelLayout.IsNegativeValueFormat((object)point.YValue, point.GetNumberFormat());
            }
            string percentText = App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormatInfo(), (object)percent, percentFormat, customText);
            string separator = App.Charts.Labels.DataLabelLayout.BuildLabelSeparator(label);
            Font font = label.GetSeries().Font;
            Color color = label.GetSeries().FontColor;
            int rotation = label.Rotation;
            alf.TextAlignment horizontal = label.TextHorizontalAlignment;
            alf.TextAlignment vertical = label.TextVerticalAlignment;
            SizeF keySize = new SizeF((float)label.GetFontSize(), (float)label.GetTextHeight());
            // Bounds and LayoutBounds both get the rectangle before DrawElement, so the label's
            // box is drawn where layout put it; fractions are dropped by the int casts.
            label.GetSeries().Bounds = new Rectangle(
                (int)rect.X,
                (int)rect.Y,
                (int)rect.Width,
                (int)rect.Height
                );
            label.GetSeries().LayoutBounds = label.GetSeries().Bounds;
            caq.ChartDrawing.DrawElement(context, label.GetSeries());
            // The text is inset by the padding at top and bottom in every case, and at left and
            // right only when a legend key is shown.
            int textX = label.IsLegendKeyShown ? (int)(rect.X + App.Charts.Labels.DataLabelLayout.LegendKeyPadding)
                : (int)rect.X;
            int textY = (int)rect.Y + App.Charts.Labels.DataLabelLayout.LegendKeyPadding;
            int textWidth = label.IsLegendKeyShown ? (int)(rect.Width - 2 * App.Charts.Labels.DataLabelLayout.LegendKeyPadding)
                : (int)rect.Width;
            int textHeight = (int)rect.Height - 2 * App.Charts.Labels.DataLabelLayout.LegendKeyPadding;
            if (label.IsLegendKeyShown)
            {
                RectangleF keyRect = new RectangleF(
                    rect.X + App.Charts.Labels.DataLabelLayout.LegendKeyPadding,
                    rect.Y + App.Charts.Labels.DataLabelLayout.LegendKeyPadding,
                    keySize.Width,
                    keySize.Height);
                // The key sits at the padded top-left corner, and the text then starts after the
                // key's width, which is also taken off the text width.
                cje.LegendLayout.DrawItemSymbol(context, keyRect, series, pointIndex);
                textX += (int)keySize.Width;
                textWidth -= (int)keySize.Width;
            }
            string text = "";
            if (label.Text == null)
            {
                if (label.IsSeriesNameShown) text += seriesName;
                if (label.IsCategoryNameShown)
                {
                    if (text != "") text += separator;
                    text += categoryText;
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
            else text = label.Text;
            // Empty text leaves only the box and the key drawn.
            if (text != "")
            {
                Rectangle textRect = new Rectangle(
                    textX,
                    textY,
                    textWidth,
                    textHeight);
                // Red replaces the label's font colour only for this draw; color is a local value.
                if (categoryNegative || valueNegative) color = Color.Red;
                App.Charts.Labels.DataLabelLayout.DrawTextWithRotation(context, label, textRect, text, rotation, font, color, horizontal, vertical);
            }
        }
    }
}
