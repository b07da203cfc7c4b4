/*
 * Lays out and paints a column sparkline into a bitmap and render context handed in by the caller.
 * The constructor converts each DataPoint to a float and sorts those floats descending. Only when
 * a configuration flag is on, it also turns every point into a ScoreItem whose value is kept, or
 * shifted by the maximum or minimum, depending on the direction combined from all points.
 * RenderHistogram then orients the context for that direction and fills one column per item in
 * input order. It also paints colored overlays for the first, last, maximum, minimum and negative
 * columns as the worksheet's switches ask. The bitmap it returns is the one Dispose releases, so
 * use it before disposing the renderer.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Drawing.Drawing2D;

using gt;
using DataPoints;
using Worksheets;
using App.Utilities;
using App.Scoring;

namespace Charting9
{
internal class HistogramRenderer : IDisposable
{
/// <summary>
/// Supplies the on/off switch for each overlay and the color it is painted in; it is read again for
/// every column drawn.
/// </summary>
private Worksheet2 worksheet;
/// <summary>
/// Owned by this renderer after construction: Dispose releases it, and RenderHistogram returns this
/// same object.
/// </summary>
private Bitmap bitmap;

private Graphics2.RenderContext graphics;
private int offsetX;
/// <summary>
/// The full height less 8; every column height is plotHeight times that column's share of
/// valueRange.
/// </summary>
private int plotHeight;
/// <summary>
/// The full height, used to move the origin to the bottom edge when the drawing is flipped.
/// </summary>
private int canvasHeight;

private int plotWidth;

/// <summary>
/// One ScoreItem per input point, in input order; RenderHistogram draws them left to right in this
/// order.
/// </summary>
private ArrayList points = new ArrayList();

/// <summary>
/// Replaced in the constructor by one float per point. After BuildPoints it is sorted descending,
/// so element 0 is the maximum and the last element is the minimum, and it no longer lines up with
/// points.
/// </summary>
private float[] values = new float[1];

private bool disposed = false;

/// <summary>
/// Chosen once from all points together. It selects both the layout branch in BuildPoints and the
/// drawing branch in RenderHistogram; any other value leaves points empty.
/// </summary>
private ChartDirection direction;

/// <summary>
/// The divisor that turns a value into a height. It is maximum minus minimum for BarPos and BarNeg,
/// and minimum minus maximum rounded to an integer for BarPosNegInversed, so it is never positive
/// there.
/// </summary>
private float valueRange;

/// <summary>
/// The value subtracted from each column: the maximum for BarPosNegInversed and the minimum for
/// BarNeg. RenderHistogram subtracts it again when matching the maximum and minimum columns.
/// </summary>
private float baseValue;
/// <summary>
/// A column sparkline of width by height pixels drawn through graphics (into bitmap, which
/// RenderHistogram returns). The columns keep 4 pixels free above and below, so they are scaled
/// to the height less 8; the points are laid out here.
/// </summary>
internal HistogramRenderer(Worksheet2 worksheet, DataPoint[] dataPoints, int width, int height, Bitmap bitmap, Graphics2.RenderContext graphics)
{
  this.worksheet = worksheet;
  this.bitmap = bitmap;
  this.graphics = graphics;
  plotWidth = width;
  canvasHeight = height;
  plotHeight = height - 8;
  // Sized to the input before BuildPoints fills it; an empty input gives an empty array.
  values = new float[dataPoints.Length];
  // Runs last because the layout reads plotWidth, which is set just above.
  BuildPoints(dataPoints);
}
private void BuildPoints(DataPoint[] dataPoints)
{
// When the flag is off nothing below runs: direction keeps its default, values stay zero and
// points stays empty, so RenderHistogram fills no columns.
if (Config2.FeatureFlags.IsEnabled(21164))
{
  int count = dataPoints.Length;
  direction = StateHelper.CombineStates(dataPoints);
  // This is integer division: plotWidth 300 over 7 points gives a step of 42, and the remainder is
  // dropped. An empty array gives a step of 0.
  int step = count > 0 ? plotWidth / count : 0;
  DataPoint point = null;
  for (int i = 0; i < count; i++)
  {
    point = dataPoints[i];
    // A point whose text form equals a configured string counts as 0 in the sorted array only. The
    // ScoreItems below read point.Value directly, so the substitution changes the range, maximum
    // and minimum but not the drawn value. A Value that Convert.ToSingle cannot handle throws
    // here.
    if (point.ToString() == Config2.FeatureFlags.GetString(539430)) values[i] = 0;
    else values[i] = System.Convert.ToSingle(point.Value);
  }

  // Descending: for example, 3, -1, 5 becomes 5, 3, -1.
  StateHelper.SortDescending(values);
  switch (direction)
  {
    case ChartDirection.BarPos:
      // With 5, 3, -1 the range is 6.
      valueRange = values[0] - values[values.Length - 1];
      if (count > 0)
      {
        // Indexes run from 1, so each item sits at the centre of its step. With a step of 42 the
        // centres are 21, 63, 105 and so on, computed in integers before conversion.
        for (int index = 1; index <= count; index++)
        {
          ScoreItem item = new ScoreItem();

          // Points that IsTrueValue rejects still take a slot, but they get a fixed value of 1
          // instead of their data.
          if (StateHelper.IsTrueValue(dataPoints[index - 1]))
          {
            item.Position = Convert.ToSingle((step * index) - (step / 2));// xp
            item.Value = Convert.ToSingle(dataPoints[index - 1].Value);// value

            points.Add(item);
          }
          else
          {
            item.Position = Convert.ToSingle((step * index) - (step / 2));// xp
            item.Value = (float)1.0;// value

            points.Add(item);
          }

        }
      }
      else
      { }
      break;

    case ChartDirection.BarPosNegInversed:
      // Minimum minus maximum, rounded by Convert.ToInt32: 5 and -1 give -6, and 2.5 and 0.2 give
      // -2.
      valueRange = Convert.ToInt32(values[values.Length - 1] - values[0]);
      // The maximum; subtracting it below makes every shifted value zero or negative.
      baseValue = values[0];
      if (count > 0)
      {
        for (int index = 1; index <= count; index++)
        {
          ScoreItem item = new ScoreItem();
          if (StateHelper.IsTrueValue(dataPoints[index - 1]))
          {
            item.Position = Convert.ToSingle((step * index) - (step / 2));// xp
            // With a maximum of 5, a value of 3 becomes -2.
            item.Value = Convert.ToSingle(dataPoints[index - 1].Value) - values[0];// value

            points.Add(item);
          }
          else
          {
            item.Position = Convert.ToSingle((step * index) - (step / 2));// xp
            item.Value = (float)1.0;// value

            points.Add(item);
          }
        }
      }
      else
      { }
      break;

    case ChartDirection.BarNeg:

      // Maximum minus minimum: for example, -1 and -5 give 4, and baseValue becomes -5.
      valueRange = (values[0] - values[count - 1]);
      baseValue = values[count - 1];

      if (count > 0)
      {
        for (int index = 1; index <= count; index++)
        {
          ScoreItem item = new ScoreItem();

          if (StateHelper.IsTrueValue(dataPoints[index - 1]))
          {
            item.Position = Convert.ToSingle((step * index) - (step / 2));// xp
            // Shifting by the minimum makes values zero or positive: -3 with a minimum of -5
            // becomes 2.
            item.Value = Convert.ToSingle(dataPoints[index - 1].Value) - values[count - 1];// value

            points.Add(item);
          }
          else
          {
            item.Position = Convert.ToSingle((step * index) - (step / 2));// xp
            item.Value = (float)1.0;// value

            points.Add(item);
          }
        }
      }
      else
      { }
      break;
  }
}
}
/// <summary>
/// Must follow construction, which fills points, values and valueRange. It paints onto graphics and
/// returns the same bitmap the caller passed in.
/// </summary>
internal Bitmap RenderHistogram()
{

float baseline = 0;

graphics.SetSmoothingMode(SmoothingMode.AntiAlias);

switch (direction)
{
  case ChartDirection.BarPos:

    // Rotating 180 degrees, mirroring x and moving up by canvasHeight, composed the way
    // System.Drawing prepends transforms, maps (x, y) to (x, canvasHeight - y). Columns below are
    // therefore measured upward from the bottom edge.
    graphics.RotateTransform(180.0F);
    graphics.TranslateTransform(0, 0);
    graphics.ScaleTransform(-1, 1);
    graphics.TranslateTransform(0, -canvasHeight);// to prment drawing originate from here
    // Puts the axis above the bottom by the scaled size of the minimum plus the 4-pixel margin. A
    // plotHeight of 22, a minimum of -1 and a range of 6 give about 7.7, leaving room for negative
    // columns under it.
    baseline = Math.Abs(((plotHeight * values[values.Length - 1]) / valueRange)) + 4;// gap between axis and bar up from axis as pixel
    break;

  case ChartDirection.BarPosNegInversed:
    // No flip here, so y grows downward and the columns below hang from 4 pixels under the top
    // edge.
    graphics.TranslateTransform(0, 0);
    baseline = Math.Abs(((plotHeight * values[values.Length - 1]) / valueRange)) + 4;// gap between axis and bar up from axis as pixel
    break;

  case ChartDirection.BarNeg:
    graphics.RotateTransform(180.0F);
    graphics.TranslateTransform(0, 0);
    graphics.ScaleTransform(-1, 1);
    graphics.TranslateTransform(0, -canvasHeight);// to prment drawing originate from here
    baseline = Math.Abs(((plotHeight * values[values.Length - 1]) / valueRange)) + 4;// gap between axis and bar up from axis as pixel
    break;
}

// Half of one gap, since gaps share 30% of the width and columns 70%. Width 300 with 6 points
// gives gaps of 15, columns of 35 and a first left edge of 7.5. Left edges are recomputed here
// rather than read from each item's Position.
float startOffset = Convert.ToSingle(((((((double)plotWidth) * 0.3) - (((double)plotWidth) * 0.3 / points.Count * ((double)points.Count - 1))) / 2)));
float barWidth = Convert.ToSingle((((double)plotWidth) * 0.7 / points.Count));
float gapWidth = Convert.ToSingle(((((double)plotWidth) * 0.3) / points.Count));
int index = 0;
foreach (ScoreItem point in points)
{
  // One column plus one gap per step: 7.5, 57.5, 107.5 with the numbers above.
  float left = startOffset + ((gapWidth + barWidth) * index);
  float height;
  switch (direction)
  {
    case ChartDirection.BarPos:
      // The value's share of the range in pixels: value 5 with range 6 and plotHeight 22 gives
      // about 18.3.
      height = Math.Abs(((plotHeight * (point.Value / valueRange))));
      if (worksheet.GetIsUnderlined())
      {
        Color underlineColor = Color.FromArgb(255, worksheet.GetLinkStyle().ToColor());
        // Every overlay follows this rule: non-negative columns rise from the baseline, and
        // negative ones span from baseline minus height up to the baseline.
        if (point.Value >= 0)
          graphics.FillRectangle(new SolidBrush(underlineColor), left, baseline, barWidth, height); // left bottom origin
        else
        {
          height = (float)(Math.Abs(plotHeight * point.Value / valueRange));
          if (height < 0) height += 1;// so far there is no occasion
          graphics.FillRectangle(new SolidBrush(underlineColor), left, baseline - height, barWidth, Math.Abs(height));
        }
      }

      {
        // Every column gets the shadow color. The switches after it repaint the same rectangle, so
        // the last matching switch decides the visible color.
        if (point.Value >= 0)
          graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, worksheet.GetShadowStyle().ToColor())), left, baseline, barWidth, height); // left bottom origin
        else
        {
          height = (float)(Math.Abs(plotHeight * point.Value / valueRange));
          if (height < 0) height += 1;// so far there is no occasion
          graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, worksheet.GetShadowStyle().ToColor())), left, baseline - height, barWidth, Math.Abs(height));
        }

        // Matches the first item of points through ScoreItem.Equals.
        if (worksheet.GetIsStrict() && point.Equals(points[0]))
        {
          Color color = Color.FromArgb(255, worksheet.GetNumberStyle().ToColor());
          if (point.Value >= 0)
            graphics.FillRectangle(new SolidBrush(color), left, baseline, barWidth, height); // left bottom origin
          else
          {
            height = (float)(Math.Abs(plotHeight * point.Value / valueRange));
            if (height < 0) height += 1;// so far there is no occasion
            graphics.FillRectangle(new SolidBrush(color), left, baseline - height, barWidth, Math.Abs(height));
          }
        }

        if (worksheet.GetIsAutoFit() && point.Equals(points[points.Count - 1]))
        {
          Color lastColor = Color.FromArgb(255, worksheet.GetAlignStyle().ToColor());
          if (point.Value >= 0)
            graphics.FillRectangle(new SolidBrush(lastColor), left, baseline, barWidth, height); // left bottom origin
          else
          {
            height = (float)(Math.Abs(plotHeight * point.Value / valueRange));
            if (height < 0) height += 1;// so far there is no occasion
            graphics.FillRectangle(new SolidBrush(lastColor), left, baseline - height, barWidth, Math.Abs(height));
          }
        }

        // The point's value is rounded to an integer before it is compared with the float maximum,
        // so a column is marked when both are the same whole number, such as 5 and 5.
        if (worksheet.GetIsHidden() && Convert.ToSingle(values[0]) == Convert.ToInt32(point.Value))
        {
          Color maxColor = Color.FromArgb(255, worksheet.GetBorderStyle().ToColor());
          if (point.Value >= 0)
            graphics.FillRectangle(new SolidBrush(maxColor), left, baseline, barWidth, height); // left bottom origin
          else
          {
            height = (float)(Math.Abs(plotHeight * point.Value / valueRange));
            if (height < 0) height += 1;// so far there is no occasion
            graphics.FillRectangle(new SolidBrush(maxColor), left, baseline - height, barWidth, Math.Abs(height));
          }
        }
        // The minimum is matched by the same rounding rule.
        if (worksheet.GetIsItalic() && Convert.ToSingle(values[values.Length - 1]) == Convert.ToInt32(point.Value))
        {
          Color minColor = Color.FromArgb(255, worksheet.GetFillStyle().ToColor());
          if (point.Value >= 0)
            graphics.FillRectangle(new SolidBrush(minColor), left, baseline, barWidth, height); // left bottom origin
          else
          {
            height = (float)(Math.Abs(plotHeight * point.Value / valueRange));
            if (height < 0) height += 1;// so far there is no occasion
            graphics.FillRectangle(new SolidBrush(minColor), left, baseline - height, barWidth, Math.Abs(height));
          }
        }
        // Only negative columns reach here, so the drawing takes the lower branch.
        if (worksheet.GetIsReadOnly() && point.Value < 0)
        {
          Color color = Color.FromArgb(255, worksheet.GetFontStyle().ToColor());
          if (point.Value >= 0)
            graphics.FillRectangle(new SolidBrush(color), left, baseline, barWidth, height); // left bottom origin
          else
          {
            height = (float)(Math.Abs(plotHeight * point.Value / valueRange));
            if (height < 0) height += 1;// so far there is no occasion
            graphics.FillRectangle(new SolidBrush(color), left, baseline - height, barWidth, Math.Abs(height));
          }
        }
      }
      break;

    case ChartDirection.BarPosNegInversed:

      // Value and valueRange are both zero or negative here, so the share is positive. One pixel
      // is added, so the maximum column (shifted to 0) is 1 pixel tall, and -2 over -6 with
      // plotHeight 22 gives about 8.3.
      height = Math.Abs(((plotHeight * point.Value / valueRange) + 1));
      // In this direction every layer starts at y 4 and shares one rectangle.
      if (worksheet.GetIsUnderlined())
      {
        Color color = Color.FromArgb(255, worksheet.GetLinkStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), left, 4, barWidth, height); // left bottom origin
      }
      graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, worksheet.GetShadowStyle().ToColor())), left, 4, barWidth, height); // left bottom origin

      if (worksheet.GetIsReadOnly() && point.Value < 0)
      {
        Color color = Color.FromArgb(255, worksheet.GetFontStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), left, 4, barWidth, height);
      }

      if (worksheet.GetIsStrict() && point.Equals(points[0]))
      {
        Color color = Color.FromArgb(255, worksheet.GetNumberStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), left, 4, barWidth, height); // left bottom origin
      }

      // values[0] minus baseValue is 0, so this marks columns whose shifted value rounds to 0,
      // that is, the maximum.
      if (worksheet.GetIsHidden() && Convert.ToInt32(values[0] - baseValue) == Convert.ToInt32(point.Value))
      {
        Color color = Color.FromArgb(255, worksheet.GetBorderStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), left, 4, barWidth, height); // left bottom origin
      }

      if (worksheet.GetIsAutoFit() && point.Equals(points[points.Count - 1]))
      {
        Color color = Color.FromArgb(255, worksheet.GetAlignStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), left, 4, barWidth, height); // left bottom origin
      }

      // Minimum minus maximum, rounded, marks the minimum column: -6 for a maximum of 5 and a
      // minimum of -1.
      if (worksheet.GetIsItalic() && Convert.ToInt32(values[values.Length - 1] - baseValue) == Convert.ToInt32(point.Value))
      {
        Color color = Color.FromArgb(255, worksheet.GetFillStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), left, 4, barWidth, height); // left bottom origin
      }


      break;

    case ChartDirection.BarNeg:

      // The range and the shifted values are non-negative here, so the minimum column is 1 pixel
      // tall.
      height = Math.Abs(((plotHeight * point.Value / valueRange) + 1));
      // The underline layer starts at y 0; the other layers start at y 4.
      if (worksheet.GetIsUnderlined())
      {
        Color color = Color.FromArgb(255, worksheet.GetLinkStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), left, 0, barWidth, height); // left bottom origin
      }
      graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, worksheet.GetShadowStyle().ToColor())), left, 4, barWidth, height); // left bottom origin

      if (worksheet.GetIsStrict() && point.Equals(points[0]))
      {
        Color color = Color.FromArgb(255, worksheet.GetNumberStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), left, 4, barWidth, height); // left bottom origin
      }

      if (worksheet.GetIsAutoFit() && point.Equals(points[points.Count - 1]))
      {
        Color color = Color.FromArgb(255, worksheet.GetAlignStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), left, 4, barWidth, height); // left bottom origin
      }

      // The shifted maximum is maximum minus minimum, for example 4, and it is compared after
      // rounding.
      if (worksheet.GetIsHidden() && Convert.ToInt32(values[0] - baseValue) == Convert.ToInt32(point.Value))
      {
        Color color = Color.FromArgb(255, worksheet.GetBorderStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), left, 4, barWidth, height); // left bottom origin
      }
      if (worksheet.GetIsItalic() && Convert.ToInt32(values[values.Length - 1] - baseValue) == Convert.ToInt32(point.Value))
      {
        Color color = Color.FromArgb(255, worksheet.GetFillStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), left, 4, barWidth, height); // left bottom origin
      }

      if (worksheet.GetIsReadOnly() && point.Value < 0)
      {
        Color color = Color.FromArgb(255, worksheet.GetFontStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), left, 4, barWidth, height); // left bottom origin
      }
      break;
  }
  index++;
}

// The axis is drawn only for BarPos, at the baseline computed above, with a half-pixel pen that is
// disposed straight after.
if (worksheet.GetIsPrintable() && (direction == ChartDirection.BarPos))
{
  Pen penV = new Pen(Color.FromArgb(255, worksheet.GetTabStyle().ToColor()), 0.5f);
  graphics.DrawLine(penV, 0, baseline, plotWidth, baseline);
  penV.Dispose();
}

worksheet.GetIsVisibleGrid();

// The same object as the bitmap field, which Dispose releases.
return bitmap;
}
#region "IDisposable Support"


// IDisposable
public void Dispose()
{
// Passing true releases the bitmap and the context, after which the finalizer no longer needs to
// run.
Dispose(true);
GC.SuppressFinalize(this);
}

protected virtual void Dispose(bool disposing)
{
// Second and later calls release nothing.
if (!disposed)
{
  if (disposing)
  {
    // Both came from the caller but are released here, so the caller should not keep using them
    // after disposal.
    bitmap.Dispose();
    graphics.Dispose();
  }
}
disposed = true;
}
#endregion

/// <summary>
/// The finalizer path passes false, so the bitmap and the context are left alone there.
/// </summary>
~HistogramRenderer() { Dispose(false);
} }

}
