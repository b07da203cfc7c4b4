/*
 * Turns one radar series into screen geometry and draws it, and supplies the data-label records
 * that DrawMarkers consumes. BuildRadarPoints picks the axes by the series' axis group. It then
 * walks the series' points from the top of the circle going clockwise and scales each Y value into
 * a radius using the value axis range. It draws a marker at each point and queues a label record.
 * Last, it draws either an open outline or, for RadarFilled, a filled polygon through
 * RegisterHitArea. The list it returns is meant to be passed to DrawMarkers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Charting13
{
    /// <summary>
    /// Helper class to create data for new Custom radar chart.
    /// </summary>
    internal struct RadarChartHelper
    {
        internal static ArrayList BuildRadarPoints(Graphics2.RenderContext pane, SeriesModel.Series2 cpv, Rectangle radarRect, int divisions)
        {
            ChartModel2.ChartArea chartArea = cpv.GetChartArea();
            Charting18.Axis lFPL = null;
            Charting18.Axis pPL = null;

            // when polar axis is circle
            if (cpv.GetAxisGroup() == AxisRoles.AxisGroup.Circular)
            {
                lFPL = chartArea.GetCategoryAxis();
                pPL = chartArea.GetValueAxis();
            }
            else
            {
                // when polar axis is not circle
                lFPL = chartArea.GetSecondaryCategoryAxis();
                pPL = chartArea.GetSecondaryValueAxis();
            }

            ArrayList polyBorders = new ArrayList();

            double cx = radarRect.X + radarRect.Width / 2.0;
            double cy = radarRect.Y + radarRect.Height / 2.0;
            // Width is an int, so this divides as integers before widening: a width of 101 gives a
            // radius of 50. Only the width sets the radius.
            double radarRadius = radarRect.Width / 2;
            // With 4 divisions this is 90 degrees per spoke, and the spokes fall at 90, 0, -90 and
            // -180 degrees: top, right, bottom, left.
            double divisionAngle = Math.PI * 2 / divisions;
            int Xaxis = cpv.GetIndexInCollection();
            ArrayList arrPt = new ArrayList();

            ArrayList arrPtFirst = new ArrayList();

            PointStore.DataPointCollection lstPointPairs = cpv.GetPoints();
            // Starts at the top. Because the angle decreases and screen Y is cy minus the sine
            // term, the points advance clockwise.
            double angle = Math.PI / 2;

            int nPointNow = 0;
            for (; nPointNow < divisions; nPointNow++, angle -= divisionAngle)
            {
                DataPoints2.DataPoint itemNow = lstPointPairs.GetAt(nPointNow);
                if (itemNow != null)
                {
                    double ratio = Math.Abs(itemNow.YValue - pPL.MinValue);
                    // For an axis from 0 to 100, Y = 50 and radarRadius = 80, the radius is 80 *
                    // 50 / 100 = 40, which at 90 degrees puts the point at (cx, cy - 40).
                    double radius = radarRadius * ratio / (pPL.MaxValue - pPL.MinValue);
                    double ptx = cx + radius * Math.Cos(angle);
                    double pty = cy - radius * Math.Sin(angle);
                    PointF calculatedPoint = new PointF((float)ptx, (float)pty);
                    arrPt.Add(calculatedPoint);

                    // Store the PointF for tooltip.
                    arrPtFirst.Add(calculatedPoint);

                    cpv.GetMarker().DrawMarkerShape((float)ptx, (float)pty, cpv.GetMarker().MarkerSize);

                    // The label anchor sits on the same spoke, 1.2 times as far from the center as
                    // the point.
                    double ptxl = cx + radius * 1.2 * Math.Cos(angle);
                    double ptyl = cy - radius * 1.2 * Math.Sin(angle);

                    // DrawMarkers casts these slots by position: series index, point index, label
                    // point, category axis, radius. Both methods must keep this order.
                    object[] item = new object[5];
                    item[0] = Xaxis;
                    item[1] = nPointNow;
                    item[2] = new PointF((float)ptxl, (float)ptyl);
                    item[3] = lFPL;
                    item[4] = radarRadius;
                    polyBorders.Add(item);
                }
                else
                {
                    // A null leaves a gap in the outline. The hit-area list gets the center
                    // instead, so the filled polygon keeps one vertex per division.
                    arrPt.Add(null);
                    arrPtFirst.Add(new PointF((float)cx, (float)cy));
                }

                // Close the outline with the first point.
                if (nPointNow == divisions - 1)
                {
                    // Repeats the first point at the top angle so the outline closes. arrPt ends
                    // with divisions + 1 entries, while arrPtFirst keeps exactly divisions
                    // entries.
                    DataPoints2.DataPoint firstItem = lstPointPairs.GetAt(0);
                    if (firstItem != null)
                    {
                        double ratio = Math.Abs(firstItem.YValue - pPL.MinValue);
                        double radius = radarRadius * ratio / (pPL.MaxValue - pPL.MinValue);
                        double ptx = cx + radius * Math.Cos(Math.PI / 2);
                        double pty = cy - radius * Math.Sin(Math.PI / 2);
                        PointF ptf = new PointF((float)ptx, (float)pty);
                        arrPt.Add(ptf);
                    }
                    else
                    {
                        arrPt.Add(null);
                    }
                }
            }
            if (cpv.GetChartType() != Stacking.ChartType.RadarFilled)
            {
                // A line needs at least two entries.
                if (arrPt.Count > 1)
                    Charting16.SeriesLayout.DrawSeriesLine(pane, cpv, arrPt, radarRect);
            }
            else
                RegisterHitArea(pane, arrPtFirst, cpv);
            return polyBorders;
        }
        internal static void DrawMarkers(Graphics2.RenderContext pane, ChartModel2.ChartArea chartArea, ArrayList arrPt)
        {
            for (int i = 0; i < arrPt.Count; i++)
            {
                object[] obj = (object[])arrPt[i];
                int XAxis = (int)obj[0];
                int YAxis = (int)obj[1];
                PointF pt = (PointF)obj[2];
                Charting18.Axis pPL = (Charting18.Axis)obj[3];
                // radarRadius is a double here, so Convert rounds it to the nearest integer.
                int radiusPie = Convert.ToInt32(obj[4]);
                Charting16.SeriesLayout.PositionDataLabel(pane, pPL, XAxis, YAxis, pt, radiusPie);
            }
        }
        private static void RegisterHitArea(Graphics2.RenderContext pane, System.Collections.IList arrPt, SeriesModel.Series2 cpv)
        {
            // the graphicsPath is to record the hit area of the radar for tooltip.
            System.Drawing.PointF[] path = new System.Drawing.PointF[arrPt.Count];
            for (int i = 0; i < arrPt.Count; i++)
            {
                // Every entry is a PointF, because missing points were replaced by the center.
                PointF ptf = (PointF)arrPt[i];
                path[i] = ptf;
            }
            // Add the tooltip area.
            System.Drawing.Drawing2D.GraphicsPath axisPath = new System.Drawing.Drawing2D.GraphicsPath();
            axisPath.AddPolygon(path);
            // The fill comes first so that the border drawn next lies on top of it.
            cpv.GetFill().FillPath(axisPath);
            cpv.GetLineFormat().DrawPath(axisPath);
        }
    }
}
