/*
 * Computes on-screen positions for one series' data points inside a plot rectangle, mapping X or
 * category values across the width and values up or down from a baseline, in log space wherever an
 * axis is logarithmic. For each shown point it also sizes the series' X and Y error bars and
 * places them at that point. The position list then goes to the bar chart renderer, which draws
 * the line and then the markers. The method returns a label record for each point whose data label
 * shows text.
 */
namespace Charting5
{
    internal struct PointPositioner
    {
        /// <summary>
        /// baseline is the pixel Y where a value equal to origin sits. pointCount sets how many
        /// points are read unless the category axis is a category axis. Each returned item is an
        /// object array of series index, point index, position and category axis.
        /// </summary>
        internal static System.Collections.ArrayList CalculatePointPositions(Graphics2.RenderContext context, age.ChartSeries series,
            System.Drawing.Rectangle bounds, float baseline, double origin, int pointCount)
        {
            l.ChartArea area = series.GetChartArea();
            AxisRoles.AxisGroup axisGroup = series.GetAxisGroup();
            bgq.Axis categoryAxis, valueAxis;

            // Any axis group other than Primary falls through to the secondary axes.
            if (axisGroup == AxisRoles.AxisGroup.Primary)
            {
                categoryAxis = area.GetPrimaryCategoryAxis();
                valueAxis = area.GetPrimaryValueAxis();
            }
            else
            {
                categoryAxis = area.GetSecondaryCategoryAxis();
                valueAxis = area.GetSecondaryValueAxis();
            }

            // Axis bounds and origin are converted here, and point values below, so all arithmetic
            // is in the same space.
            double valueMin = valueAxis.IsLogarithmic ? ato.ChartMath.ToLogScale(valueAxis.MinValue) : valueAxis.MinValue;
            double valueMax = valueAxis.IsLogarithmic ? ato.ChartMath.ToLogScale(valueAxis.MaxValue) : valueAxis.MaxValue;
            origin = valueAxis.IsLogarithmic ? ato.ChartMath.ToLogScale(origin) : origin;
            double categoryMin = categoryAxis.IsLogarithmic ? ato.ChartMath.ToLogScale(categoryAxis.MinValue) : categoryAxis.MinValue;
            double categoryMax = categoryAxis.IsLogarithmic ? ato.ChartMath.ToLogScale(categoryAxis.MaxValue) : categoryAxis.MaxValue;
            bool hasDroplines = series.HasDropLines;
            // These refreshes run before the loop reads any point's line format or data label.
            series.UpdateMarkerFormat();
            series.UpdateLineFormat();
            series.UpdateFillFormat();
            series.UpdateDataLabels();
            System.Collections.ArrayList labelInfos = new System.Collections.ArrayList();
            // Pixels per axis unit: a width of 400 over an axis from 0 to 4 gives 100.
            double unitWidth = bounds.Width / (categoryMax - categoryMin);
            int count = pointCount;

            // On a category axis the point count comes from the axis maximum. With
            // AxisBetweenCategories one extra unit is added, so 0 to 4 over 400 pixels gives 80
            // per slot.
            if (categoryAxis.IsCategory)
            {
                count = (int)categoryAxis.MaxValue;
                if (categoryAxis.AxisBetweenCategories)
                    unitWidth = bounds.Width / (categoryMax - categoryMin + 1d);
            }

            System.Drawing.Pen linePen = null;
            System.Collections.ArrayList positions = new System.Collections.ArrayList();
            buw.PointCollection points = series.GetPoints();

            for (int index = 0; index < count; index++)
            {
                acj.DataPoint point = points.GetPoint(index);
                // A null entry keeps each later position at the index of its point, so the line
                // and markers can show a gap.
                if (point == null || point.IsDeleted() || point.IsEmpty() || point.IsHidden())
                {
                    positions.Add(null);
                    continue;
                }

                // The pen is rebuilt for each shown point. After the loop it holds the pen of the
                // last shown point.
                if (linePen != null)
                    linePen.Dispose();
                linePen = Charting.Lines.LineHelper.CreateLinePen(point.GetLineFormat());
                // Example: XValue 2, categoryMin 0, 80 per unit gives 160. Between categories adds
                // 40 to make 200. That is then measured from the left edge, or from the right edge
                // when the order is reversed.
                double x = (float)unitWidth * ((categoryAxis.IsLogarithmic ? ato.ChartMath.ToLogScale(point.XValue) : point.XValue) - categoryMin);
                if (categoryAxis.AxisBetweenCategories)
                    x += (float)unitWidth / 2f;
                if (categoryAxis.IsPlotOrderReversed)
                    x = bounds.X + bounds.Width - x;
                else
                    x = bounds.X + x;
                double y = baseline;
                double value = valueAxis.IsLogarithmic ? ato.ChartMath.ToLogScale(point.YValue) : point.YValue;
                // Example: value 50, origin 0, span 0 to 100, height 300 gives 150. A value below
                // origin gives a negative height.
                double height = (value - origin) / (valueMax - valueMin) * bounds.Height;

                bdw.ErrorBar xErrorBar = series.GetXErrorBar();
                System.Drawing.PointF errorBarOrigin = new System.Drawing.PointF((float)x, baseline);
                double minusAmount = 0d;
                double plusAmount = 0d;
                float minusLength = 0f;
                float plusLength = 0f;
                // X error lengths are scaled by width. The bar origin is shifted by the point's
                // height, in the same direction as y below.
                if (xErrorBar != null)
                {
                    switch (xErrorBar.Type)
                    {
                        case ErrorKinds.ErrorBarType.Custom:
                            // Custom amounts are read per point index. A missing entry gives zero
                            // on that side.
                            minusAmount = xErrorBar.MinusValue.Count > index ? xErrorBar.ConvertValue(xErrorBar.MinusValue[index]) : 0d;
                            plusAmount = xErrorBar.PlusValue.Count > index ? xErrorBar.ConvertValue(xErrorBar.PlusValue[index]) : 0d;
                            break;
                        case ErrorKinds.ErrorBarType.FixedValue:
                            minusAmount = xErrorBar.Amount;
                            plusAmount = minusAmount;
                            break;
                        case ErrorKinds.ErrorBarType.Percentage:
                            // Example: Amount 10 with XValue -20 gives 2 on each side.
                            minusAmount = xErrorBar.Amount * System.Math.Abs(point.XValue) / 100d;
                            plusAmount = minusAmount;
                            break;
                    }

                    minusLength = (float)(minusAmount / (categoryMax - categoryMin) * bounds.Width);
                    plusLength = (float)(plusAmount / (categoryMax - categoryMin) * bounds.Width);
                    if (!valueAxis.IsPlotOrderReversed)
                        errorBarOrigin.Y -= (float)height;
                    else
                        errorBarOrigin.Y += (float)height;
                }

                if (xErrorBar != null)
                    xErrorBar.SetPosition(errorBarOrigin, minusLength, plusLength);

                // The Y error bar reuses errorBarOrigin. That origin is only shifted to the
                // point's height when an X error bar exists.
                bdw.ErrorBar yErrorBar = series.GetYErrorBar();
                minusAmount = 0d;
                plusAmount = 0d;
                minusLength = 0f;
                plusLength = 0f;
                if (yErrorBar != null)
                {
                    switch (yErrorBar.Type)
                    {
                        case ErrorKinds.ErrorBarType.Custom:
                            minusAmount = yErrorBar.MinusValue.Count > index ? yErrorBar.ConvertValue(yErrorBar.MinusValue[index]) : 0d;
                            plusAmount = yErrorBar.PlusValue.Count > index ? yErrorBar.ConvertValue(yErrorBar.PlusValue[index]) : 0d;
                            break;
                        case ErrorKinds.ErrorBarType.FixedValue:
                            minusAmount = yErrorBar.Amount;
                            plusAmount = minusAmount;
                            break;
                        case ErrorKinds.ErrorBarType.Percentage:
                            minusAmount = yErrorBar.Amount * System.Math.Abs(point.YValue) / 100d;
                            plusAmount = minusAmount;
                            break;
                    }

                    // Y error lengths are scaled by the value span over the rectangle's height.
                    minusLength = (float)minusAmount / (float)(valueMax - valueMin) * bounds.Height;
                    plusLength = (float)plusAmount / (float)(valueMax - valueMin) * bounds.Height;
                }

                if (yErrorBar != null)
                    yErrorBar.SetPosition(errorBarOrigin, minusLength, plusLength);

                // With normal order, larger values move up the screen; reversed order moves them
                // down.
                if (!valueAxis.IsPlotOrderReversed)
                    y -= height;
                else
                    y += height;
                System.Drawing.PointF position = new System.Drawing.PointF((float)x, (float)y);
                positions.Add(position);
                Charting14.DataLabel label = point.GetDataLabel();
                if (label.HasDisplayedText())
                {
                    // Only points whose label has displayed text produce a record.
                    object[] labelInfo = new object[4] { series.GetSeriesIndex(), index, position, categoryAxis };
                    labelInfos.Add(labelInfo);
                }
            }

            // The series' own line format is used only when no point was shown.
            if (linePen == null)
                linePen = Charting.Lines.LineHelper.CreateLinePen(series.GetLineFormat());
            // The line is drawn before the markers, so markers paint over it.
            Charting.BarChartRenderer.DrawLine(context, series, positions, linePen, bounds);
            Charting.BarChartRenderer.DrawMarkers(context, series, positions, bounds);

            if (linePen != null)
                linePen.Dispose();
            return labelInfos;
        }
    }
}
