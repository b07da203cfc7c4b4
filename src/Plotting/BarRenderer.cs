/*
 * Lays out and paints a win/loss sparkline: every input becomes a bar of equal width, and its sign
 * rather than its size chooses how it is drawn. The constructor splits the width into bands and
 * gaps. BuildPoints, only when a configuration flag is on, sorts the converted values descending
 * and records each bar's left edge. RenderBars orients the render context for the combined
 * direction and fills one bar per item, adding colored overlays for the first, last, maximum,
 * minimum and negative points. The returned bitmap is the same one Dispose releases.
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

namespace Plotting

{
internal class BarRenderer : IDisposable
{

/// <summary>
/// Supplies the overlay switches and the colors they are painted in.
/// </summary>
private Worksheet2 worksheet;

/// <summary>
/// Owned after construction: released by Dispose and returned by RenderBars.
/// </summary>
private Bitmap bitmap;

private Graphics2.RenderContext graphics;
private ChartDirection direction;

private int offsetY;

/// <summary>
/// The height less 8; RenderBars draws bars half this long, so a height of 20 gives bars of 6.
/// </summary>
private int barThickness;
/// <summary>
/// Used to move the origin to the bottom edge when flipping.
/// </summary>
private int canvasHeight;
private int plotWidth;
/// <summary>
/// The band, gap and first offset stay 0 when there are no points.
/// </summary>
private float barGap;
private float startOffset;
float bandWidth;
/// <summary>
/// One ScoreItem per point in input order, each holding its bar's left edge.
/// </summary>
private ArrayList points = new ArrayList();

/// <summary>
/// Sorted descending after BuildPoints: element 0 is the maximum and the last element is the
/// minimum.
/// </summary>
private float[] values = new float[1];
private bool disposed = false;
private float firstValue;
/// <summary>
/// A win/loss sparkline of width by height pixels drawn through graphics (into bitmap, which
/// RenderBars returns). Bands share 70% of the width and gaps 30%, with half a gap before the
/// first; bars are the height less 8 thick, around the axis 4 pixels below their middle.
/// </summary>
internal BarRenderer(Worksheet2 worksheet, DataPoint[] dataPoints, int width, int height, Bitmap bitmap, Graphics2.RenderContext graphics)
{
  this.worksheet = worksheet;
  this.bitmap = bitmap;
  this.graphics = graphics;
  plotWidth = width;
  canvasHeight = height;
  barThickness = height - 8;
  int count = dataPoints.Length;
  // Skipped for an empty input, so nothing divides by zero. Width 100 with 4 points gives bands of
  // 17.5, gaps of 7.5 and a first offset of 3.75.
  if (count > 0)
  {
    bandWidth = (float)(plotWidth * 0.7 / count);
    barGap = (float)(plotWidth * 0.3 / count);
    startOffset = (float)((plotWidth * 0.3 - barGap * (count - 1)) / 2);
  }
  // Sized before BuildPoints fills it.
  values = new float[count];
  BuildPoints(dataPoints);
}
private void BuildPoints(DataPoint[] dataPoints)
{
// When the flag is off, points stays empty and RenderBars draws only the optional axis line.
if (Config2.FeatureFlags.IsEnabled(21172))
{
  // One direction for the whole chart, picked from all points.
  direction = StateHelper.CombineStates(dataPoints);
  int count = dataPoints.Length;
  DataPoint point = null;
  for (int i = 0; i < count; i++)
  {
    point = dataPoints[i];
    // Substituting 0 for the configured string changes only the sorted array used for maximum and
    // minimum matching; the items read point.Value directly.
    if (point.ToString() == Config2.FeatureFlags.GetString(539450)) values[i] = 0;
    else values[i] = System.Convert.ToSingle(point.Value);
  }

  // Descending: for example, -2, 4, 1 becomes 4, 1, -2.
  StateHelper.SortDescending(values);
  switch (direction)
  {
    case ChartDirection.BarPos:
      firstValue = Convert.ToInt32(values[0]);

      if (count > 0)
      {
        for (int index = 1; index <= count; index++)
        {
          ScoreItem item = new ScoreItem();

          if (StateHelper.IsTrueValue(dataPoints[index - 1]))
          {
            // The left edge of the bar in slot index - 1: with the numbers above, 3.75, 28.75,
            // 53.75 and 78.75.
            item.Position = startOffset + ((barGap + bandWidth) * (index - 1));// xp
            item.Value = Convert.ToSingle(dataPoints[index - 1].Value);// value
            points.Add(item);
          }
          else
          {
            item.Position = startOffset + ((barGap + bandWidth) * (index - 1));// xp
            // Points that IsTrueValue rejects get a fixed value of 1 and so are drawn like a
            // positive bar.
            item.Value = (float)1.0;// value
            points.Add(item);
          }
        }
      }
      else
      { }
      break;

    // Same layout as BarPos; only RenderBars treats this direction differently.
    case ChartDirection.BarPosNegInversed:
      if (count > 0)
      {
        for (int index = 1; index <= count; index++)
        {
          ScoreItem item = new ScoreItem();

          if (StateHelper.IsTrueValue(dataPoints[index - 1]))
          {
            item.Position = startOffset + ((barGap + bandWidth) * (index - 1));// xp
            item.Value = Convert.ToSingle(dataPoints[index - 1].Value);// value
            points.Add(item);
          }
          else
          {
            item.Position = startOffset + ((barGap + bandWidth) * (index - 1));// xp
            item.Value = (float)1.0;// value
            points.Add(item);
          }
        }
      }
      else
      { }
      break;

    case ChartDirection.BarNeg:
      if (count > 0)
      {
        for (int index = 1; index <= count; index++)
        {
          ScoreItem item = new ScoreItem();

          if (StateHelper.IsTrueValue(dataPoints[index - 1]))
          {
            item.Position = (startOffset + ((barGap + bandWidth) * (index - 1)));// xp
            item.Value = Convert.ToSingle(dataPoints[index - 1].Value);// value
            points.Add(item);
          }
          else
          {
            item.Position = (startOffset + ((barGap + bandWidth) * (index - 1)));// xp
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
/// Needs the layout from construction. It paints onto graphics and returns the bitmap the caller
/// supplied.
/// </summary>
internal Bitmap RenderBars()
{
float halfWidth = 0;
float top = 0;

graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
switch (direction)
{
  case ChartDirection.BarPos:
    // Composed the way System.Drawing prepends transforms, these map (x, y) to (x, canvasHeight -
    // y), so y below counts upward from the bottom edge.
    graphics.RotateTransform(180.0F);
    graphics.TranslateTransform(0, 0);
    graphics.ScaleTransform(-1, 1);
    graphics.TranslateTransform(0, -canvasHeight);// to prment drawing originate from here

    break;

  case ChartDirection.BarPosNegInversed:
    // Flipped the same way as BarPos.
    graphics.RotateTransform(180.0F);
    graphics.TranslateTransform(0, 0);
    graphics.ScaleTransform(-1, 1);
    graphics.TranslateTransform(0, -canvasHeight);// to prment drawing originate from here

    break;

  case ChartDirection.BarNeg:
    // No transform here, so y counts downward from the top edge.
    break;
}

foreach (ScoreItem point in points)
{
  float x = point.Position;
  // Integer division: a thickness of 13 gives 6.
  halfWidth = barThickness / 2;// Half bar width
  switch (direction)
  {
    case ChartDirection.BarPos:
      // The axis height above the bottom is half the thickness plus the 4-pixel margin, for
      // example 10 for a half of 6. Positive bars rise from it, negative ones fill from top -
      // halfWidth up to it, and a zero value gives a rectangle of no height.
      top = (Math.Abs(halfWidth) + 4);

      if (worksheet.GetIsUnderlined())
      {
        Color color = Color.FromArgb(255, worksheet.GetLinkStyle().ToColor());
        if (point.Value > 0) graphics.FillRectangle(new SolidBrush(color), x, top, bandWidth, halfWidth);
        else if (point.Value == 0) graphics.FillRectangle(new SolidBrush(color), x, top, bandWidth, point.Value);
        else graphics.FillRectangle(new SolidBrush(color), x, top - halfWidth, bandWidth, halfWidth);
      }
      if (point.Value > 0)
        graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, worksheet.GetShadowStyle().ToColor())), x, top, bandWidth, halfWidth);
      else if (point.Value == 0)
        graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, worksheet.GetShadowStyle().ToColor())), x, top, bandWidth, point.Value);
      else
        graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, worksheet.GetShadowStyle().ToColor())), x, top - halfWidth, bandWidth, halfWidth);


      if (worksheet.GetIsStrict() && point.Equals(points[0]))
      {
        Color color = Color.FromArgb(255, worksheet.GetNumberStyle().ToColor());
        if (point.Value > 0)
          graphics.FillRectangle(new SolidBrush(color), x, top, bandWidth, halfWidth);
        else if (point.Value == 0)
          graphics.FillRectangle(new SolidBrush(color), x, top, bandWidth, point.Value);
        else
          graphics.FillRectangle(new SolidBrush(color), x, top - halfWidth, bandWidth, halfWidth);
      }

      if (worksheet.GetIsAutoFit() && point.Equals(points[points.Count - 1]))
      {
        Color color = Color.FromArgb(255, worksheet.GetAlignStyle().ToColor());
        if (point.Value > 0)
          graphics.FillRectangle(new SolidBrush(color), x, top, bandWidth, halfWidth);
        else if (point.Value == 0)
          graphics.FillRectangle(new SolidBrush(color), x, top, bandWidth, point.Value);
        else
          graphics.FillRectangle(new SolidBrush(color), x, top - halfWidth, bandWidth, halfWidth);
      }

      // Both sides are rounded to integers, so with a maximum of 4 a point of 3.6 also counts as
      // the maximum.
      if (worksheet.GetIsHidden() && System.Convert.ToInt32(values[0]) == System.Convert.ToInt32(point.Value))
      {
        Color color = Color.FromArgb(255, worksheet.GetBorderStyle().ToColor());
        if (point.Value > 0)
          graphics.FillRectangle(new SolidBrush(color), x, top, bandWidth, halfWidth);
        else if (point.Value == 0)
          graphics.FillRectangle(new SolidBrush(color), x, top, bandWidth, point.Value);
        else
          graphics.FillRectangle(new SolidBrush(color), x, top - halfWidth, bandWidth, halfWidth);
      }
      if (worksheet.GetIsItalic() && System.Convert.ToInt32(values[values.Length - 1]) == System.Convert.ToInt32(point.Value))
      {
        Color color = Color.FromArgb(255, worksheet.GetFillStyle().ToColor());
        if (point.Value > 0)
          graphics.FillRectangle(new SolidBrush(color), x, top, bandWidth, halfWidth);
        else if (point.Value == 0)
          graphics.FillRectangle(new SolidBrush(color), x, top, bandWidth, point.Value);
        else
          graphics.FillRectangle(new SolidBrush(color), x, top - halfWidth, bandWidth, halfWidth);
      }
      // Only negative values reach here, so the last branch draws.
      if (worksheet.GetIsReadOnly() && point.Value < 0)
      {
        Color negativeColor = Color.FromArgb(255, worksheet.GetFontStyle().ToColor());
        if (point.Value > 0)
          graphics.FillRectangle(new SolidBrush(negativeColor), x, top, bandWidth, halfWidth);
        else if (point.Value == 0)
          graphics.FillRectangle(new SolidBrush(negativeColor), x, top, bandWidth, point.Value);
        else
          graphics.FillRectangle(new SolidBrush(negativeColor), x, top - halfWidth, bandWidth, halfWidth);
      }
      break;

    // Every bar, whatever its sign, is the same rectangle starting at y 5 and rising by halfWidth;
    // only the overlay color tells values apart.
    case ChartDirection.BarPosNegInversed:
      if (worksheet.GetIsUnderlined())
      {
        Color color = Color.FromArgb(255, worksheet.GetLinkStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), x, 5, bandWidth, halfWidth);
      }
      graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, worksheet.GetShadowStyle().ToColor())), x, 5, bandWidth, halfWidth);// Height

      if (worksheet.GetIsReadOnly() && point.Value < 0)
      {
        Color color = Color.FromArgb(255, worksheet.GetFontStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), x, 5, bandWidth, halfWidth);
      }

      if (worksheet.GetIsStrict() && point.Equals(points[0]))
      {
        Color color = Color.FromArgb(255, worksheet.GetNumberStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), x, 5, bandWidth, halfWidth);
      }

      if (worksheet.GetIsAutoFit() && point.Equals(points[points.Count - 1]))
      {
        Color color = Color.FromArgb(255, worksheet.GetAlignStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), x, 5, bandWidth, halfWidth);
      }

      // Here the border color marks the minimum and the fill color marks the maximum, the reverse
      // of the other two directions.
      if (worksheet.GetIsHidden() && System.Convert.ToInt32(values[values.Length - 1]) == System.Convert.ToInt32(point.Value))
      {
        Color color = Color.FromArgb(255, worksheet.GetBorderStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), x, 5, bandWidth, halfWidth);
      }

      if (worksheet.GetIsItalic() && System.Convert.ToInt32(values[0]) == System.Convert.ToInt32(point.Value))
      {
        Color color = Color.FromArgb(255, worksheet.GetFillStyle().ToColor());
        graphics.FillRectangle(new SolidBrush(color), x, 5, bandWidth, halfWidth);
      }
      else
      { }
      break;

    case ChartDirection.BarNeg:
      // Bars start 4.5 pixels below the top. Positive ones extend halfWidth downward, and the rest
      // use the point's own value as their height.
      float offset = (float)4.5;
      if (worksheet.GetIsUnderlined())
      {
        Color color = Color.FromArgb(255, worksheet.GetLinkStyle().ToColor());
        if (point.Value > 0) graphics.FillRectangle(new SolidBrush(color), x, offset, bandWidth, halfWidth);
        else graphics.FillRectangle(new SolidBrush(color), x, offset, bandWidth, point.Value);
      }
      if (point.Value > 0) graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, worksheet.GetShadowStyle().ToColor())), x, offset, bandWidth, halfWidth);
      else graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, worksheet.GetShadowStyle().ToColor())), x, offset, bandWidth, point.Value);

      {
        if (worksheet.GetIsStrict() && point.Equals(points[0]))
        {
          Color color = Color.FromArgb(255, worksheet.GetNumberStyle().ToColor());
          if (point.Value > 0) graphics.FillRectangle(new SolidBrush(color), x, offset, bandWidth, halfWidth);
          else graphics.FillRectangle(new SolidBrush(color), x, offset, bandWidth, point.Value);
        }

        if (worksheet.GetIsAutoFit() && point.Equals(points[points.Count - 1]))
        {
          Color color = Color.FromArgb(255, worksheet.GetAlignStyle().ToColor());
          if (point.Value > 0) graphics.FillRectangle(new SolidBrush(color), x, offset, bandWidth, halfWidth);
          else graphics.FillRectangle(new SolidBrush(color), x, offset, bandWidth, point.Value);
        }

        if (worksheet.GetIsHidden() && System.Convert.ToInt32(values[0]) == System.Convert.ToInt32(point.Value))
        {
          Color color = Color.FromArgb(255, worksheet.GetBorderStyle().ToColor());
          if (point.Value > 0) graphics.FillRectangle(new SolidBrush(color), x, offset, bandWidth, halfWidth);
          else graphics.FillRectangle(new SolidBrush(color), x, offset, bandWidth, point.Value);
        }
        if (worksheet.GetIsItalic() && System.Convert.ToInt32(values[values.Length - 1]) == System.Convert.ToInt32(point.Value))
        {
          Color color = Color.FromArgb(255, worksheet.GetFillStyle().ToColor());
          if (point.Value > 0) graphics.FillRectangle(new SolidBrush(color), x, offset, bandWidth, halfWidth);
          else graphics.FillRectangle(new SolidBrush(color), x, offset, bandWidth, point.Value);
        }

        if (worksheet.GetIsReadOnly() && point.Value < 0)
        {
          Color color = Color.FromArgb(255, worksheet.GetFontStyle().ToColor());
          if (point.Value > 0) graphics.FillRectangle(new SolidBrush(color), x, offset, bandWidth, halfWidth);
          else graphics.FillRectangle(new SolidBrush(color), x, offset, bandWidth, point.Value);
        }
      }
      break;

  }
}

// Drawn for every direction at barThickness / 2 + 4, in whatever orientation the transforms above
// set.
if (worksheet.GetIsPrintable())
{
  Pen penV = new Pen(Color.FromArgb(255, worksheet.GetTabStyle().ToColor()), 0.5f);
  graphics.DrawLine(penV, 0, ((barThickness / 2) + 4), plotWidth, ((barThickness / 2) + 4));
  penV.Dispose();
}

worksheet.GetIsVisibleGrid();

// The same bitmap that Dispose releases.
return bitmap;
}
#region "IDisposable Support"


// IDisposable
public void Dispose()
{
// Releases the bitmap and the context and skips the finalizer.
Dispose(true);
GC.SuppressFinalize(this);
}

protected virtual void Dispose(bool disposing)
{
// Repeat calls release nothing.
if (!disposed)
{
  if (disposing)
  {
    // These objects came from the caller but are released here, so they must not be used after
    // this.
    bitmap.Dispose();
    graphics.Dispose();
  }
}
disposed = true;
}

#endregion

/// <summary>
/// The finalizer passes false, leaving the bitmap and the context untouched.
/// </summary>
~BarRenderer()
{ Dispose(false);
}
}
}
