/*
 * Plots one series on a circular chart, with each datapoint placed on its own spoke around the
 * centre of the bounds. Spokes are evenly spaced, starting at the top and going clockwise on
 * screen. DrawPolarSeries places the points and draws a marker at each. It then either draws a
 * line through them or, for range composite series, fills and outlines them as a polygon. It
 * returns per-point records that DrawSavedMarkers reads later to position labels, so the record
 * layout and the casts there must match.
 */
using age;
using ato;
using bgq;
using cje;
using l;
namespace PolarCharts
{
    /// <summary>
    /// Compass composite and range composite plot functions.
    /// </summary>
    internal struct PolarRenderer
    {
        /// <summary>
        /// Draw a series as a compass (radar) composite and return geometry for labeling.
        /// </summary>
        internal static System.Collections.ArrayList DrawPolarSeries(
            Graphics2.RenderContext context,
            ChartSeries series,
            System.Drawing.Rectangle bounds,
            int currentDatapointCount)
        {
            // Spokes based on Y values
            ChartArea area = series.GetChartArea();
            AxisRoles.AxisGroup axisGroup = series.GetAxisGroup();

            Axis labelAxis = (axisGroup == AxisRoles.AxisGroup.Primary) ? area.GetPrimaryCategoryAxis() : area.GetSecondaryCategoryAxis();
            Axis valueAxis = (axisGroup == AxisRoles.AxisGroup.Primary) ? area.GetPrimaryValueAxis() : area.GetSecondaryValueAxis();

            // On a logarithmic axis the bounds are converted the same way as each point's value,
            // so distances stay proportional on the log scale.
            double maxValue = valueAxis.IsLogarithmic ? ChartMath.ToLogValue(valueAxis.MaxValue) : valueAxis.MaxValue;
            double minValue = valueAxis.IsLogarithmic ? ChartMath.ToLogValue(valueAxis.MinValue) : valueAxis.MinValue;

            var points = new System.Collections.ArrayList();
            double xOrigin = bounds.X + bounds.Width / 2d;
            double yOrigin = bounds.Y + bounds.Height / 2d;
            // Only the width sets the radius, and integer division truncates it: a width of 201
            // gives 100.
            double radius = bounds.Width / 2;

            // With 4 datapoints each spoke is PI/2 apart, giving spokes at top, right, bottom and
            // left. A count of zero yields infinity here, but the loop never runs.
            double spokeAngle = 2 * System.Math.PI / currentDatapointCount;
            int colourIndex = series.GetIndex();
            System.Drawing.Pen linePen = null;
            var compassList = new System.Collections.ArrayList();
            var points2 = new System.Collections.ArrayList();

            var datapoints = series.GetPoints();
            double angle = System.Math.PI / 2;

            for (int i = 0; i < currentDatapointCount; i++)
            {
                var p = datapoints.GetPoint(i);
                // An unusable point adds null to the line list and the centre to the polygon list.
                // The angle still advances, so later points stay on their own spokes.
                if (p == null || p.imethod_0() || p.IsError())
                {
                    compassList.Add(null);
                    points2.Add(new System.Drawing.PointF((float)xOrigin, (float)yOrigin));
                    angle -= spokeAngle;
                    continue;
                }

                // The pen is rebuilt from each valid point's border, so the line is drawn with the
                // pen of the last valid point.
                if (linePen != null)
                    linePen.Dispose();

                linePen = Charting.Lines.LineHelper.CreateLinePen(p.GetBorder());
                // With min 0, max 100 and radius 50, a Y of 40 gives v 40 and a distance of 20.
                // Values below the minimum are mirrored by Abs.
                double v = System.Math.Abs((valueAxis.IsLogarithmic ? ChartMath.ToLogValue(p.YValue) : p.YValue) - minValue);
                double distance = radius * v / (maxValue - minValue);
                double xp = xOrigin + distance * System.Math.Cos(angle);

                // Subtracting the sine accounts for screen y growing downward.
                double yp = yOrigin - distance * System.Math.Sin(angle);
                System.Drawing.PointF pt = new System.Drawing.PointF((float)xp, (float)yp);

                compassList.Add(pt);
                points2.Add(pt);

                // Markers
                LegendLayout.DrawMarker(context, (float)xp, (float)yp, series.GetMarker(), series.GetMarker().MarkerSize, false);

                // Cache geometry for optional labeling pass
                var record = new object[]
                {
                    colourIndex, i, pt, labelAxis, radius
                };
                points.Add(record);

                angle -= spokeAngle;
            }
            // Close the compass shape by connecting back to the first point
            if (currentDatapointCount > 0)
            {
                var firstPoint = datapoints.GetPoint(0);
                if (firstPoint != null && !firstPoint.imethod_0() && !firstPoint.IsError())
                {
                    double v2 = System.Math.Abs((valueAxis.IsLogarithmic ? ChartMath.ToLogValue(firstPoint.YValue) : firstPoint.YValue) - minValue);
                    double distance2 = radius * v2 / (maxValue - minValue);
                    double xp2 = xOrigin + distance2 * System.Math.Cos(System.Math.PI / 2);
                    double yp2 = yOrigin - distance2 * System.Math.Sin(System.Math.PI / 2);
                    System.Drawing.PointF pt2 = new System.Drawing.PointF((float)xp2, (float)yp2);
                    compassList.Add(pt2);
                }
                else
                    compassList.Add(null);
            }
            // Only Range Composite uses the second points list.
            if (series.GetChartType() != Stacking.ChartType.RangeComposite)
            {
                // If no valid point produced a pen, the series line format is used instead.
                if (linePen == null)
                    linePen = Charting.Lines.LineHelper.CreateLinePen(series.GetLineFormat());
                Charting.BarChartRenderer.DrawLine(context, series, compassList, linePen, bounds);
            }
            else
            {
                // The polygon list has exactly one entry per datapoint and no closing entry.
                FillRangeComposite(context, points2, series);
            }

            linePen?.Dispose();
            return points;
        }

        /// <summary>
        /// Label draw pass that positions data labels for the saved compass points.
        /// </summary>
        internal static void DrawSavedMarkers(Graphics2.RenderContext context, ChartArea area, System.Collections.ArrayList records)
        {
            for (int i = 0; i < records.Count; i++)
            {
                var arr = (object[])records[i];
                int seriesIndex = (int)arr[0];
                int currentDatapoint = (int)arr[1];
                System.Drawing.PointF pt = (System.Drawing.PointF)arr[2];
                Axis labelAxis = (Axis)arr[3];
                // The radius is stored as a double and converted back to an int here.
                var radius = System.Convert.ToInt32(arr[4]);
                Charting.BarChartRenderer.PositionDataLabel(context, labelAxis, seriesIndex, currentDatapoint, pt, radius);
            }
        }

        /// <summary>
        /// Range Composite fill and outline.
        /// </summary>
        private static void FillRangeComposite(
            Graphics2.RenderContext context,
            System.Collections.IList points,
            ChartSeries series)
        {
            var polygon = new System.Drawing.PointF[points.Count];
            for (int j = 0; j < points.Count; j++)
            {
                System.Drawing.PointF p = (System.Drawing.PointF)points[j];
                polygon[j] = p;
            }

            // The brush is sized to the polygon's bounding rectangle rather than to the chart
            // bounds.
            System.Drawing.RectangleF rect = Charting12.ChartSeriesRenderer.ComputePointBounds(polygon);
            using (System.Drawing.Brush brush = Charting.Fills.FillHelper.CreateBrush(series.GetFill(), rect))
            {
                context.FillPolygon(brush, polygon);
            }
            using (System.Drawing.Pen outlinePen = Charting.Lines.LineHelper.CreateLinePen(series.GetLineFormat()))
            {
                // This runs after the fill, using the series line format rather than any point's
                // border.
                context.imethod_20(outlinePen, polygon);
            }
        }
    }
}
