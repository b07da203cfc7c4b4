/*
 * Holds static helpers for 3D bar geometry: angle and gap offsets, connector quads drawn between
 * neighbouring bars, corner points for stacked bars, stack fractions and totals measured against
 * the value axis, and the eight-point outline passed to DrawCuboidFaces. Corner points come from
 * GetBarCorner, which receives a corner kind from 0 to 3 and a distance equal to twice the gap
 * between an x position and the plot layout's right edge. DrawConnectorSeries expects each item to
 * be null or an object array holding a DataPoint and a PointF array with at least two points.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Charting4;
using Charting.Fills;
using Charting.Lines;
using GraphicsUtilities;

namespace Charting
{
  internal partial struct BarChartRenderer
  {
    /// <summary>
    /// The sign of defaultValue flips for a negative value and again for an angle above 180. For
    /// example, value 10 and defaultValue 3 give 13 at angle 90 and 7 at angle 270, and the reverse
    /// when negative is true.
    /// </summary>
    static float ApplyAngleOffset(int angle, bool negative, float value, float defaultValue)
    {
      if (negative)
      {
        if (angle <= 180)
          return value - defaultValue;
        else
          return value + defaultValue;
      }
      else
      {
        if (angle <= 180)
          return value + defaultValue;
        else
          return value - defaultValue;
      }
    }

    /// <summary>
    /// Moves value toward the other side by the part of bound that ratio leaves over. For example,
    /// bound 20 and ratio 0.75 subtract 5 when positive and add 5 otherwise. A ratio of 1 leaves
    /// value unchanged.
    /// </summary>
    static float AdjustForGap(float value, bool positive, float bound, float ratio)
    {
      if (positive)
        value -= bound * (1 - ratio);
      else
        value += bound * (1 - ratio);

      return value;
    }

    private static void DrawConnectorSeries(Graphics2.RenderContext gr, l.ChartArea area, IList items)
    {
      // At least two items are needed, because each connector joins a bar to the one before it.
      if (items.Count <= 1)
        return;

      PointF[] first = null;

      // retrieve the first valid one
      int i = 0;

      for (; i < items.Count; i++)
      {
        if (items[i] == null)
          continue;

        object[] objs = (object[])items[i];

        first = (PointF[])objs[1];

        // Moves i past the first valid item before the break, so the drawing loop starts at the
        // item after it.
        i++;
        break;
      }

      // draw the following area
      for (int j = i; j < items.Count; j++)
      {
        if (items[j] == null)
        {
          // A null item breaks the chain. The next valid item gets a null previous, DrawConnector
          // returns early for it, and that item then becomes the start of a new chain.
          first = null;
          continue;
        }

        object[] objs = (object[])items[j];

        acj.DataPoint dp = (acj.DataPoint)objs[0];
        PointF[] second = (PointF[])objs[1];

        DrawConnector(gr, area, dp, first, second);

        first = second;
      }
    }

    static void DrawConnector(Graphics2.RenderContext gr, l.ChartArea area, acj.DataPoint dataPoint, PointF[] previous, PointF[] current)
    {
      // Reads index 0 and 1 of both arrays, so each array needs at least two points.
      if (previous == null || current == null || dataPoint == null) return;

      var fill = dataPoint.GetFill();
      GraphicsPath graphicsPath = new GraphicsPath();
      // Quad edges run previous[0]→current[0]→current[1]→previous[1]. The outline drawn below
      // follows the same order.
      PointF[] polygon = new PointF[]
                      {
                        new PointF(previous[0].X, previous[0].Y),
                        new PointF(current[0].X, current[0].Y),
                        new PointF(current[1].X, current[1].Y),
                        new PointF(previous[1].X, previous[1].Y)
                      };

      graphicsPath.AddPolygon(polygon);
      graphicsPath.CloseAllFigures();

      Brush brush = null;

      using (Pen pen = LineHelper.CreateLinePen(dataPoint.GetBorder()))
      {
        // Faded brushes use the factor 0.6666667. At rotation 0 or 360 the quad is faded when
        // current[1] lies below current[0] on screen. At 180 that choice is reversed.
        if (area.Rotation == 0 ||
            area.Rotation == 360 ||
            area.Rotation == 180)
        {
          if (current[1].Y > current[0].Y)
          {
            if (area.Rotation == 0 || area.Rotation == 360)
            {
              brush = FillHelper.CreateFadedBrush(fill, GraphicsHelper.GetBounds(graphicsPath), 0.6666667f);
            }
            else
            {
              brush = FillHelper.CreateBrush(fill, GraphicsHelper.GetBounds(graphicsPath));
            }
          }
          else
          {
            if (area.Rotation == 0 || area.Rotation == 360)
            {
              brush = FillHelper.CreateBrush(fill, GraphicsHelper.GetBounds(graphicsPath));
            }
            else
            {
              brush = FillHelper.CreateFadedBrush(fill, GraphicsHelper.GetBounds(graphicsPath), 0.6666667f);
            }
          }
        }
        else if (area.Rotation == 90 || area.Rotation == 270)
        {
          // At 90 or 270 the shade depends only on whether the bar's first point moved down on
          // screen from the previous bar's first point.
          if (current[0].Y > previous[0].Y)
          {
            brush = FillHelper.CreateBrush(fill, GraphicsHelper.GetBounds(graphicsPath));
          }
          else
          {
            brush = FillHelper.CreateFadedBrush(fill, GraphicsHelper.GetBounds(graphicsPath), 0.6666667f);
          }
        }
        else if (previous[1].X != current[1].X && previous[1].Y != current[1].Y)
        {
          float origin = 0f;

          // Y values are negated (origin minus Y) so the line uses y-up coordinates. With
          // previous[1] = (0,10) and current[1] = (10,0), slope = (-10 + 0) / (0 - 10) = 1 and
          // intercept = -10. A current[0] of (10,5) gives pointY -5 against lineY 0.
          float slope = (origin - previous[1].Y - (origin - current[1].Y)) / (previous[1].X - current[1].X);
          float intercept = origin - current[1].Y - slope * current[1].X;
          float pointY = origin - current[0].Y;
          float lineY = slope * current[0].X + intercept;

          if ((area.Rotation > 0 && area.Rotation < 90) || (area.Rotation > 270 && area.Rotation < 360))
          {
            if (pointY > lineY)
            {
              brush = FillHelper.CreateFadedBrush(fill, GraphicsHelper.GetBounds(graphicsPath), 0.6666667f);
            }
            else
            {
              brush = FillHelper.CreateBrush(fill, GraphicsHelper.GetBounds(graphicsPath));
            }
          }
          else if (area.Rotation > 90 && area.Rotation < 270)
          {
            if (pointY < lineY)
            {
              brush = FillHelper.CreateFadedBrush(fill, GraphicsHelper.GetBounds(graphicsPath), 0.6666667f);
            }
            else
            {
              brush = FillHelper.CreateBrush(fill, GraphicsHelper.GetBounds(graphicsPath));
            }
          }
        }

        // Rotations that no branch covers, or a failed guard, fall back to the plain brush.
        if (brush == null)
          brush = FillHelper.CreateBrush(fill, GraphicsHelper.GetBounds(graphicsPath));

        gr.FillPath(brush, graphicsPath);
        gr.imethod_15(pen, previous[0], current[0]);
        gr.imethod_15(pen, current[0], current[1]);
        gr.imethod_15(pen, current[1], previous[1]);
        gr.imethod_15(pen, previous[1], previous[0]);

        if (brush != null)
          brush.Dispose();
      }
    }

    static PointF GetStackedBarCorner(l.ChartArea area, float barOffset, float barWidth, float position, float depthX, float depthY, int seriesIndex, int seriesCount)
    {
      float x = 0;
      float y = 0;

      // Integer division picks a 45-degree sector, so 0 to 44 maps to case 0 and 360 maps to 8.
      // The cases pair up 1–2, 3–4 and 5–6. In cases 7, 0 and 8, y stays 0. Rotations outside 0 to
      // 404 leave both x and y at 0.
      switch (area.Rotation / 45)
      {
        case 1:
          x = depthX;
          y = depthY / 2f;
          break;
        case 2:
          x = depthX;
          y = depthY / 2f;
          break;
        case 3:
          x = depthX / 2f;
          y = depthY;
          break;
        case 4:
          x = depthX / 2f;
          y = depthY;
          break;
        case 5:
          x = 0f;
          y = depthY / 2f;
          break;
        case 6:
          x = 0f;
          y = depthY / 2f;
          break;
        case 7:
          x = depthX / 2f;
          break;
        case 0:
        case 8:
          x = depthX / 2f;
          break;
      }

      float center = area.GetPlotLayout().GetRight();

      position += x;
      // Half the bar width is added to barOffset below for every corner.
      barWidth /= 2f;

      bgq.Axis axis = area.GetSeriesAxis();

      // GapDepth is read as a percentage of depthY.
      float gap = depthY * area.GapDepth / 100f;
      float step = area.GetPlotLayout().GetDepth() / seriesCount;
      float middle = seriesCount / 2f;

      // Mirrors a 1-based index. For example, with 4 series, index 1 becomes 4. Reversed order
      // never takes the first branch below.
      if (axis.IsPlotOrderReversed)
        seriesIndex = seriesCount + 1 - seriesIndex;

      float distance, offset;

      if (seriesIndex <= middle && !axis.IsPlotOrderReversed)
      {
        // For example, with 4 series, step 10, gap 0, depthY 6, y 3 and index 1, middle is 2 and
        // offset = (10 + 0 + 6 - 3) * 2 = 26.
        offset = ((middle - seriesIndex) * step + gap / 2f + depthY - y) * 2f;

        if (position <= center)
        {
          distance = 2f * (center - position);

          return GetBarCorner(area, barOffset + barWidth, distance, offset, 0);
        }

        distance = 2f * (position - center);

        return GetBarCorner(area, barOffset + barWidth, distance, offset, 1);
      }

      // Series past the middle, and all series when the order is reversed, take a negative-leaning
      // offset with corner kinds 3 or 2.
      offset = ((seriesIndex - middle) * step - gap / 2f - depthY + y) * 2f;

      if (position <= center)
      {
        distance = 2f * (center - position);

        return GetBarCorner(area, barOffset + barWidth, distance, offset, 3);
      }

      distance = 2f * (position - center);

      return GetBarCorner(area, barOffset + barWidth, distance, offset, 2);
    }

    internal static double ComputeStackedFraction(acj.DataPoint dp)
    {
      double max = 0;
      double min = 0;

      // The fraction is measured from the axis's scaled cross-at value rather than from zero.
      bgq.Axis axis = dp.GetChartArea().GetPrimaryValueAxis();

      double baseline = axis.GetScaledCrossAt();
      SeriesCollection collection = dp.GetChartArea().GetSeriesCollection();

      collection.MaxPointCount();

      // Finds the largest distance above and below the baseline over all series for the first
      // GetEnvironment().Count point indices. Missing points are skipped.
      for (int i = 0; i < dp.GetEnvironment().Count; i++)
      {
        for (int j = 0; j < collection.Count; j++)
        {
          acj.DataPoint dataPoint = collection.SeriesAt(j).GetPoints().GetPoint(i);

          if (dataPoint == null)
            continue;

          double yValue = dataPoint.YValue;

          if (yValue > baseline && max < yValue - baseline)
          {
            max = yValue - baseline;
          }

          if (yValue < baseline && min < baseline - yValue)
          {
            min = baseline - yValue;
          }
        }
      }

      // A value exactly on the baseline counts as positive. For example, baseline 0, max 10 and a
      // transformed value of 4 give (10 - 4) / 10 = 0.6. When nothing lies on that side, the
      // result is 1.
      if (dp.YValue >= baseline)
      {
        if (max == 0)
          return 1;

        return (max - (axis.TransformValue(dp.YValue) - baseline)) / max;
      }
      else
      {
        if (min == 0)
          return 1;

        return (min - (baseline - axis.TransformValue(dp.YValue))) / min;
      }
    }

    internal static void SumPositiveNegative(SeriesCollection collection, int ri, out double maxY, out double minY)
    {
      maxY = 0;
      minY = 0;

      for (int i = 0; i < collection.Count; i++)
      {
        age.ChartSeries series = collection.SeriesAt(i);
        acj.DataPoint dataPoint = series.GetPoints().GetPoint(ri);

        if (dataPoint == null)
          continue;

        double yValue = dataPoint.YValue;

        // Zero values add to neither sum, so 3, 0, -2 and 5 give 8 and -2. A series without a
        // point at ri adds nothing.
        if (yValue > 0)
          maxY += yValue;
        if (yValue < 0)
          minY += yValue;
      }
    }

    /// <summary>
    /// Keeps, over every point index, the tallest positive stack and the deepest negative stack.
    /// For example, totals (8, -2) and (5, -6) give 8 and -6. Both results start at 0, so hiMaxY is
    /// never below 0 and hiMinY never above 0.
    /// </summary>
    internal static void GetMaxPositiveAndMinNegative(SeriesCollection collection, int index, out double hiMaxY, out double hiMinY)
    {
      hiMaxY = 0;
      hiMinY = 0;

      int count = collection.MaxPointCount();

      for (int i = 0; i < count; i++)
      {
        double positive, negative;

        SumPositiveNegative(collection, i, out positive, out negative);

        if (positive > hiMaxY)
          hiMaxY = positive;

        if (negative < hiMinY)
          hiMinY = negative;
      }
    }

    static void BuildBarOutline(Graphics2.RenderContext gr, acj.DataPoint dp, l.ChartArea area, float left, float width, float depth, float offset, float lift, float outerRatio, float innerRatio)
    {
      PointF[] points = new PointF[8];
      float center = area.GetPlotLayout().GetRight();
      int step = 3;
      PointF corner = PointF.Empty;

      // Centres the inner and outer rings inside the bar. For example, width 20 and innerRatio 0.5
      // start innerX at left + 5, and the second pass moves it to left + 15.
      float outerX = left + width * (1f - outerRatio) / 2f;
      float innerX = left + width * (1f - innerRatio) / 2f;

      // The first pass (step 3) fills the left edge into indices 0 and 3, plus 4 and 7 for the
      // outer ring. The second pass (step 1) fills the right edge into 1 and 2, plus 5 and 6.
      // Corner kinds 0 or 1 go to the lower index and 3 or 2 to the higher one.
      for (int i = 0; i < 2; i++)
      {
        float distance;

        if (innerX <= center)
        {
          distance = 2f * (center - innerX);
          points[i] = GetBarCorner(area, offset, distance, depth * innerRatio, 0);
          points[i + step] = GetBarCorner(area, offset, distance, depth * innerRatio, 3);
        }
        else
        {
          distance = 2f * (innerX - center);
          points[i] = GetBarCorner(area, offset, distance, depth * innerRatio, 1);
          points[i + step] = GetBarCorner(area, offset, distance, depth * innerRatio, 2);
        }

        if (outerX <= center)
        {
          distance = 2f * (center - outerX);
          corner = GetBarCorner(area, offset, distance, depth * outerRatio, 0);

          // Only the outer ring, indices 4 to 7, is shifted down by lift. The inner ring keeps its
          // plain corner positions.
          points[i + 4].X = corner.X;
          points[i + 4].Y = corner.Y + lift;

          corner = GetBarCorner(area, offset, distance, depth * outerRatio, 3);

          points[i + step + 4].X = corner.X;
          points[i + step + 4].Y = corner.Y + lift;
        }
        else
        {
          distance = 2f * (outerX - center);

          corner = GetBarCorner(area, offset, distance, depth * outerRatio, 1);

          points[i + 4].X = corner.X;
          points[i + 4].Y = corner.Y + lift;

          corner = GetBarCorner(area, offset, distance, depth * outerRatio, 2);

          points[i + step + 4].X = corner.X;
          points[i + step + 4].Y = corner.Y + lift;
        }

        step = 1;
        innerX += width * innerRatio;
        outerX += width * outerRatio;
      }

      DrawCuboidFaces(gr, area, dp, points, lift);
    }
  }
}
