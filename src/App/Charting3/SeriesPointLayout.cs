/*
 * Lays out one series as plotted points. Each data point's values are mapped to pixel coordinates
 * inside a plot rectangle, and a segment is registered on the series' X and Y error bars for each
 * point. A line is drawn through the positions, and markers are drawn for positions inside the
 * rectangle. CalculateErrorBars builds a position list with exactly one entry per series point
 * index, using null for skipped points, and MarkVisiblePoints relies on that alignment. Each
 * method does nothing when FeatureFlags.atbg returns true for its number.
 */
using System;
using System.Collections;
using System.Drawing;
using AxisRoles;
using Charting.DataLabels;
using Charting18;
using ChartModel2;
using cok;
using Config2;
using DataPoints2;
using ErrorBars;
using ErrorKinds;
using Graphics2;
using PointStore;
using SeriesModel;

namespace App.Charting3
{
    /// <summary>
    /// Has no fields; only the two static layout methods below.
    /// </summary>
    internal struct SeriesPointLayout
    {
        /// <summary>
        /// Returns an ArrayList of object[] entries: series index, point index, pixel PointF and
        /// the horizontal axis. It holds one entry for each point whose data label should be drawn,
        /// and is empty when the flag is set. plotPosition is the pixel Y where bandStartValue
        /// sits; numSamples is the point count unless the horizontal axis is rendered.
        /// </summary>
        internal static ArrayList CalculateErrorBars(RenderContext context, Series2 series, Rectangle rectangle, float plotPosition, double bandStartValue, int numSamples)
        {
            Axis axis1;
            Axis axis2;
            double yMin;
            double yMax;
            double yBase;
            double xMin;
            double xMax;
            double xScale;
            ArrayList plotPoints = new ArrayList();
            if (!FeatureFlags.atbg(10884))
            {
                ChartArea chartArea = series.GetChartArea();
                // axis1 acts as the horizontal axis, scaled by rectangle width, and axis2 as the
                // vertical axis, scaled by height.
                if (series.GetAxisGroup() == AxisGroup.Secondary)
                {
                    axis1 = chartArea.GetCategoryAxis();
                    axis2 = chartArea.GetValueAxis();
                }
                else
                {
                    axis1 = chartArea.GetSecondaryCategoryAxis();
                    axis2 = chartArea.GetSecondaryValueAxis();
                }
                // Limits and the baseline are moved into log space on logarithmic axes, so the
                // ratios below are taken in the plotted scale.
                yMin = axis2.IsLogarithmic ? axis2.ToLogScale(axis2.MinValue) : axis2.MinValue;
                yMax = axis2.IsLogarithmic ? axis2.ToLogScale(axis2.MaxValue) : axis2.MaxValue;
                yBase = axis2.IsLogarithmic ? axis2.ToLogScale(bandStartValue) : bandStartValue;
                xMin = axis1.IsLogarithmic ? axis1.ToLogScale(axis1.MinValue) : axis1.MinValue;
                xMax = axis1.IsLogarithmic ? axis1.ToLogScale(axis1.MaxValue) : axis1.MaxValue;
                series.GetDropLineFormat();
                series.GetHighLowLineFormat();
                series.GetUpBarsFill();
                series.GetDownBarsFill();
                // xScale is pixels per horizontal unit.
                xScale = ((float) rectangle.Width) / (xMax - xMin);
                int pointCount = numSamples;
                if (axis1.isRendered)
                {
                    // A rendered axis takes the point count from its maximum, truncated to int,
                    // instead of numSamples.
                    pointCount = (int) axis1.MaxValue;
                    if (axis1.AxisBetweenCategories)
                    {
                        // With categories drawn between ticks, the range gets one extra slot and
                        // each point is shifted half a slot right. Example: width 400, range 0..3
                        // gives 100 px per slot, so X=1 lands at 150.
                        xScale = ((float) rectangle.Width) / ((xMax - xMin) + 1.0);
                    }
                }
                ArrayList lineGroups = new ArrayList();
                ArrayList linePoints = new ArrayList();
                DataPointCollection points = series.GetPoints();
                for (int i = 0; i < pointCount; i++)
                {
                    double x;
                    DataPoint point = points.GetAt(i);
                    // Null or flagged points add a null entry, keeping list indexes equal to point
                    // indexes and breaking the drawn line.
                    if ((point != null) && (!point.imethod_0() && !point.imethod_2()))
                    {
                        x = (((float) xScale) * (point.XValue - xMin));
                        if (axis1.AxisBetweenCategories)
                        {
                            x += ((float) xScale) / 2f;
                        }
                        // A reversed axis mirrors the offset from the rectangle's right edge.
                        x = axis1.IsPlotOrderReversed ? ((rectangle.X + rectangle.Width) - x) : (rectangle.X + x);
                        double y = plotPosition;
                        double yValue = point.YValue;
                        // Example: baseline 0, range 0..100, height 200 and value 25 give an
                        // offset of 50 px.
                        double yOffset = ((yValue - yBase) / (yMax - yMin)) * rectangle.Height;
                        ErrorBar xErrorBar = series.GetXErrorBars();
                        PointF plusPosition = new PointF((float) x, plotPosition);
                        double minusAmount = 0.0;
                        double plusAmount = 0.0;
                        float minusLength = 0f;
                        float plusLength = 0f;
                        if (xErrorBar != null)
                        {
                            switch (xErrorBar.Type)
                            {
                                case ErrorBarType.Custom:
                                    // Custom values are read per point index; a missing index
                                    // gives 0.
                                    minusAmount = (xErrorBar.MinusValue.Count > i) ? xErrorBar.ToNumber(xErrorBar.MinusValue[i]) : 0.0;
                                    plusAmount = (xErrorBar.PlusValue.Count > i) ? xErrorBar.ToNumber(xErrorBar.PlusValue[i]) : 0.0;
                                    break;

                                case ErrorBarType.FixedValue:
                                    minusAmount = xErrorBar.Amount;
                                    plusAmount = minusAmount;
                                    break;

                                case ErrorBarType.Percentage:
                                {
                                    // Percentage is taken of the absolute X value, so amount 10 at
                                    // X=-40 gives 4 on each side.
                                    minusAmount = (xErrorBar.Amount * Math.Abs(point.XValue)) / 100.0;
                                    plusAmount = minusAmount;
                                    break;
                                }
                            }
                            // Data amounts become pixel lengths with the same width-per-range
                            // ratio as the positions.
                            minusLength = (float) ((minusAmount / (xMax - xMin)) * rectangle.Width);
                            plusLength = (float) ((plusAmount / (xMax - xMin)) * rectangle.Width);
                            // Screen Y grows downward, so on a normal vertical axis the anchor
                            // moves up by the offset.
                            if (!axis2.IsPlotOrderReversed)
                            {
                                plusPosition.Y -= (float) yOffset;
                            }
                            else
                            {
                                plusPosition.Y += (float) yOffset;
                            }
                        }
                        if (xErrorBar != null)
                        {
                            xErrorBar.AddSegment(plusPosition, minusLength, plusLength);
                        }
                        ErrorBar yErrorBar = series.GetYErrorBars();
                        // Reset so the X bar's lengths never carry into the Y bar. A type not
                        // matched below also leaves zero lengths, giving a zero-length segment.
                        minusAmount = 0.0;
                        plusAmount = 0.0;
                        minusLength = 0f;
                        plusLength = 0f;
                        if (yErrorBar != null)
                        {
                            switch (yErrorBar.Type)
                            {
                                case ErrorBarType.Custom:
                                    minusAmount = (yErrorBar.MinusValue.Count > i) ? yErrorBar.ToNumber(yErrorBar.MinusValue[i]) : 0.0;
                                    plusAmount = (yErrorBar.PlusValue.Count > i) ? yErrorBar.ToNumber(yErrorBar.PlusValue[i]) : 0.0;
                                    break;

                                case ErrorBarType.FixedValue:
                                    minusAmount = yErrorBar.Amount;
                                    plusAmount = minusAmount;
                                    break;

                                case ErrorBarType.Percentage:
                                {
                                    minusAmount = (yErrorBar.Amount * Math.Abs(point.YValue)) / 100.0;
                                    plusAmount = minusAmount;
                                    break;
                                }
                            }
                            // Vertical lengths use the height-per-range ratio, mirroring the
                            // horizontal case.
                            minusLength = ((float) minusAmount) / ((float) (yMax - yMin)) * rectangle.Height;
                            plusLength = ((float) plusAmount) / ((float) (yMax - yMin)) * rectangle.Height;
                        }
                        if (yErrorBar != null)
                        {
                            yErrorBar.AddSegment(plusPosition, minusLength, plusLength);
                        }
                        // The point's own position leaves the baseline upward, or downward on a
                        // reversed axis.
                        if (!axis2.IsPlotOrderReversed)
                        {
                            y -= yOffset;
                        }
                        else
                        {
                            y += yOffset;
                        }
                        PointF item = new PointF((float) x, (float) y);
                        linePoints.Add(item);
                        DataLabel label = point.GetDataLabel();
                        // The decimal count of the raw value sets the rounding for the log-axis
                        // range test; linear axes do not use it.
                        int xDigits = axis1.IsLogarithmic ? MathHelper.GetDecimals((double) point.GetXValueObject()) : 0;
                        int yDigits = axis2.IsLogarithmic ? MathHelper.GetDecimals((double) point.GetValueObject()) : 0;
                        bool xOutOfRange = true;
                        bool yOutOfRange = true;
                        // On log axes the point and limits are compared back in value space,
                        // rounded to the point's decimals. A value equal to a limit at that
                        // precision counts as inside. Linear axes compare directly, with inclusive
                        // bounds.
                        if (((axis1.IsLogarithmic && (Math.Round(axis1.FromLogScale(point.XValue), xDigits) <= Math.Round(axis1.FromLogScale(xMax), xDigits))) && (Math.Round(axis1.FromLogScale(point.XValue), xDigits) >= Math.Round(axis1.FromLogScale(xMin), xDigits))) || ((!axis1.IsLogarithmic && (point.XValue <= xMax)) && (point.XValue >= xMin)))
                        {
                            xOutOfRange = false;
                        }
                        if (((axis2.IsLogarithmic && (Math.Round(axis2.FromLogScale(point.YValue), yDigits) <= Math.Round(axis2.FromLogScale(yMax), yDigits))) && (Math.Round(axis2.FromLogScale(point.YValue), yDigits) >= Math.Round(axis2.FromLogScale(yMin), yDigits))) || ((!axis2.IsLogarithmic && (point.YValue <= yMax)) && (point.YValue >= yMin)))
                        {
                            yOutOfRange = false;
                        }
                        // Labels are requested only for points inside both axis ranges.
                        if ((label.ShouldShowLabel() && !xOutOfRange) && !yOutOfRange)
                        {
                            plotPoints.Add(new object[] { series.GetIndexInCollection(), i, item, axis1 });
                        }
                    }
                    else
                    {
                        linePoints.Add(null);
                    }
                }
                // The count includes null entries, so a single point with gaps still reaches the
                // line drawer.
                if (linePoints.Count > 1)
                {
                    Charting16.SeriesLayout.DrawSeriesLine(context, series, linePoints, rectangle);
                }
                // Markers are drawn after the line, from the same index-aligned list.
                MarkVisiblePoints(context, series, linePoints, rectangle);
                lineGroups.Add(linePoints);
            }
            return plotPoints;
        }

        /// <summary>
        /// Draws the marker of each non-null position whose point marker is visible and which lies
        /// in the rectangle grown by one pixel. Entry i of points must belong to series point i.
        /// </summary>
        internal static void MarkVisiblePoints(RenderContext context, Series2 series, IList points, Rectangle rect)
        {
            if (!FeatureFlags.atbg(10888))
            {
                rect = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
                // Inflate(1, 1) grows every side by one pixel. Example: X=10, Width=100 becomes
                // X=9, Right=111, so a marker at 110.5 is drawn and one at 111.5 is not.
                rect.Inflate(1, 1);
                for (int i = 0; i < points.Count; i++)
                {
                    object value = points[i];
                    if (value != null)
                    {
                        // The point is looked up by list index, which relies on the
                        // one-entry-per-point list built above.
                        DataPoint point = series.GetPoints().GetAt(i);
                        PointF position = (PointF) value;
                        // All four edge tests are inclusive, so positions exactly on the grown
                        // border are still drawn.
                        if ((!(position.X < rect.X) && !(position.Y < rect.Y) && !(position.X > rect.Right) && !(position.Y > rect.Bottom)) && point.GetMarker().IsVisible())
                        {
                            point.GetMarker().DrawMarkerAt(position.X, position.Y);
                        }
                    }
                }
            }
        }
    }
}
