/*
 * Draws a line sparkline for a row of data points onto a render context. The constructor turns
 * each point into a float, sorts the values with SortDescending, and lays out one item per point.
 * Each item has an evenly spaced x centre and a y offset from a reference extreme chosen by the
 * direction CombineStates derives from the data. Draw then joins consecutive items, stamps 3-pixel
 * markers chosen by worksheet flags and, for direction -1, may add a baseline; range, minimum and
 * points carry the layout into Draw.
 */
using System.Drawing;

namespace SparklineRendering
{
	internal class LineSparklineRenderer : System.IDisposable
	{
		private Worksheets.Worksheet2 worksheet;

		private DataPoints.DataPoint[] dataPoints;

		private System.Drawing.Bitmap bitmap;

		private Graphics2.RenderContext context;

		private int imageWidth;

		private int plotHeight;

		private int imageHeight;

		private int plotWidth;

		private float offsetX;

		private float offsetY;

		/// <summary>
		/// Items in data order: ansr is the x centre and anss the offset from the reference value,
		/// or 1 for points that fail IsTrueValue.
		/// </summary>
		private System.Collections.ArrayList points;

		private float[] values;

		private bool disposed;

		/// <summary>
		/// Values -1, 0 and 1 each lay out points and select a y formula in Draw; 2 lays out none.
		/// </summary>
		private gt.ChartDirection direction;

		/// <summary>
		/// Spread between the sorted extremes, used to scale offsets to plotHeight. Direction 0
		/// computes it in the opposite order from -1 and 1.
		/// </summary>
		private float range;

		private float minimum;

		/// <summary>
		/// A line sparkline of width by height pixels drawn through context (into bitmap, which
		/// Draw returns). The line keeps 4 pixels free above and below, so it is plotted over the
		/// height less 8; the points are laid out here.
		/// </summary>
		internal LineSparklineRenderer(Worksheets.Worksheet2 worksheet, DataPoints.DataPoint[] data, int width, int height, System.Drawing.Bitmap bitmap, Graphics2.RenderContext context)
		{
			this.worksheet = worksheet;
			this.bitmap = bitmap;
			this.context = context;
			imageWidth = width;
			imageHeight = height;
			plotWidth = width;
			plotHeight = height - 8;
			points = new System.Collections.ArrayList();
			values = new float[data.Length];
			LoadPoints(data);
		}

		private void LoadPoints(DataPoints.DataPoint[] data)
		{
			int count = data.Length;
			direction = App.Utilities.StateHelper.CombineStates(data);
			DataPoints.DataPoint point = null;
			// Integer spacing: width 100 with 4 points gives step 25 and x centres 25k − 12 = 13,
			// 38, 63, 88. An empty array makes this division throw DivideByZeroException.
			int step = plotWidth / count;
			for (int i = 0; i < count; i++)
			{
				point = data[i];
				// A point whose text equals the string from FeatureFlags.atbh counts as 0 here;
				// every other point converts anrc to float.
				values[i] = ((point.ToString() == Config2.FeatureFlags.atbh(539410)) ? 0f : System.Convert.ToSingle(point.anrc));
			}
			App.Utilities.StateHelper.SortDescending(values);
			switch ((int)direction)
			{
			case -1:
			{
				// Cases -1 and 1 take values[0] and the last element as the extremes and measure
				// up from the last. For example, values 4, 1, -2 give range 6, minimum -2, and a
				// point of 1 gets offset 3.
				range = values[0] - values[(values.Length - 1)];
				minimum = values[(values.Length - 1)];
				if (count <= 0)
				{
					break;
				}
				for (int k = 1; k <= count; k++)
				{
					App.Scoring.ScoreItem item = new App.Scoring.ScoreItem();
					if (App.Utilities.StateHelper.IsTrueValue(data[k - 1]))
					{
						item.ansr = System.Convert.ToSingle(step * k - step / 2);
						item.anss = System.Convert.ToSingle(data[k - 1].anrc) - values[count - 1];
						points.Add(item);
					}
					else
					{
						item.ansr = System.Convert.ToSingle(step * k - step / 2);
						// A point failing IsTrueValue keeps its x slot but gets a fixed offset of
						// 1.
						item.anss = 1f;
						points.Add(item);
					}
				}
				break;
			}
			case 0:
			{
				// Direction 0 measures from values[0], so offsets and range have the opposite
				// sign. For values 4, 1, -2, range is -6 and offsets are 0, -3, -6; dividing by
				// range in Draw makes the heights positive again.
				range = values[(values.Length - 1)] - values[0];
				minimum = values[0];
				if (count > 0)
				{
					for (int j = 1; j <= count; j++)
					{
						App.Scoring.ScoreItem item = new App.Scoring.ScoreItem();
						if (App.Utilities.StateHelper.IsTrueValue(data[j - 1]))
						{
							item.ansr = System.Convert.ToSingle(step * j - step / 2);
							item.anss = System.Convert.ToSingle(data[j - 1].anrc) - values[0];
							points.Add(item);
						}
						else
						{
							item.ansr = System.Convert.ToSingle(step * j - step / 2);
							item.anss = 1f;
							points.Add(item);
						}
					}
				}
				break;
			}
			case 1:
			{
				range = values[0] - values[count - 1];
				minimum = values[count - 1];
				if (count <= 0)
				{
					break;
				}
				for (int l = 1; l <= count; l++)
				{
					App.Scoring.ScoreItem item = new App.Scoring.ScoreItem();
					if (App.Utilities.StateHelper.IsTrueValue(data[l - 1]))
					{
						item.ansr = System.Convert.ToSingle(step * l - step / 2);
						item.anss = System.Convert.ToSingle(data[l - 1].anrc) - values[count - 1];
						points.Add(item);
					}
					else
					{
						item.ansr = System.Convert.ToSingle(step * l - step / 2);
						item.anss = 1f;
						points.Add(item);
					}
				}
				break;
			}
			case 2:
				break;
			}
		}

		internal Bitmap Draw()
		{
			float baselineY = 0f;
			float markerX = 0f;
			float markerY = 0f;
			float markerSize = 0f;
			context.imethod_55(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
			switch ((int)direction)
			{
			case -1:
				context.TranslateTransform(0f, 0f);
				// This is the y where a zero value lands. For plotHeight 12 and values 4 to -2: 12
				// − |12 × -2 / 6| + 4 = 12, which is the y the line formula gives for offset 2.
				baselineY = (float)plotHeight - (float)System.Math.Abs(plotHeight * values[(values.Length - 1)] / range) + 4f;
				break;
			case 0:
				context.TranslateTransform(0f, 0f);
				baselineY = (float)System.Math.Abs(plotHeight * values[(values.Length - 1)] / range) + 4f;
				break;
			case 1:
				// Direction 1 uses the same y formula as 0, but under a rotate, mirror and
				// translate by imageHeight set on the context before any drawing.
				context.RotateTransform(180f);
				context.TranslateTransform(0f, 0f);
				context.ScaleTransform(-1f, 1f);
				context.TranslateTransform(0f, -imageHeight);
				baselineY = (float)System.Math.Abs(plotHeight * values[(values.Length - 1)] / range) + 4f;
				break;
			}
			// Draw needs at least one point. The first segment runs from points[0] to itself,
			// which places the first point's markers.
			App.Scoring.ScoreItem previous = new App.Scoring.ScoreItem();
			previous.ansr = ((App.Scoring.ScoreItem)points[0]).ansr;
			previous.anss = ((App.Scoring.ScoreItem)points[0]).anss;
			foreach (App.Scoring.ScoreItem item in points)
			{
				Pen pen = new Pen(System.Drawing.Color.FromArgb(255, worksheet.GetShadowStyle().ToColor()));
				switch ((int)direction)
				{
				case -1:
				{
					float x1 = previous.ansr - offsetX;
					// Offsets are scaled by plotHeight / range and shifted by the 4-pixel margin,
					// then subtracted from plotHeight, so offset 0 lands at plotHeight + 4 and
					// offset range at 4.
					float y1 = (float)plotHeight - ((float)plotHeight * (previous.anss - offsetY) * (1f / range) - 4f);
					float x2 = item.ansr - offsetX;
					float y2 = (float)plotHeight - ((float)plotHeight * (item.anss - offsetY) * (1f / range) - 4f);
					// Each marker is a 3-pixel circle at (x2 − 1, y2 − 2). When several flags
					// match one point, the fill drawn last shows, and the flag order differs
					// between the three cases.
					markerX = x2 - 1f;
					markerY = y2 - 2f;
					markerSize = 3f;
					context.imethod_16(pen, x1, y1, x2, y2);
					if (worksheet.GetIsUnderlined())
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetLinkStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					if (worksheet.GetIsStrict() && item.Equals(points[0]))
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetNumberStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					if (worksheet.GetIsAutoFit() && item.Equals(points[points.Count - 1]))
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetAlignStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					// Case -1 compares offsets as exact floats, while cases 0 and 1 round both
					// sides with Convert.ToInt32 first.
					if (worksheet.GetIsHidden() && System.Convert.ToSingle(values[0] - minimum) == item.anss)
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetBorderStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					if (worksheet.GetIsItalic() && System.Convert.ToSingle(values[(values.Length - 1)] - minimum) == item.anss)
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetFillStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					if (worksheet.GetIsReadOnly() && item.anss < 0f)
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetFontStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					break;
				}
				case 0:
				{
					float x1 = previous.ansr - offsetX;
					float y1 = (float)plotHeight * (previous.anss - offsetY) / range + 4f;
					float x2 = item.ansr - offsetX;
					float y2 = (float)plotHeight * (item.anss - offsetY) / range + 4f;
					context.imethod_16(pen, x1, y1, x2, y2);
					markerX = x2 - 1f;
					markerY = y2 - 2f;
					markerSize = 3f;
					if (worksheet.GetIsUnderlined())
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetLinkStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					if (worksheet.GetIsReadOnly() && item.anss < 0f)
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetFontStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					if (worksheet.GetIsStrict() && item.Equals(points[0]))
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetNumberStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					if (worksheet.GetIsHidden() && System.Convert.ToInt32(values[(values.Length - 1)] - minimum) == System.Convert.ToInt32(item.anss))
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetBorderStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					if (worksheet.GetIsAutoFit() && item.Equals(points[points.Count - 1]))
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetAlignStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					if (worksheet.GetIsItalic() && System.Convert.ToInt32(values[0] - minimum) == System.Convert.ToInt32(item.anss))
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetFillStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					break;
				}
				case 1:
				{
					float x1 = previous.ansr - offsetX;
					float y1 = (float)plotHeight * (previous.anss - offsetY) * (1f / range) + 4f;
					float x2 = item.ansr - offsetX;
					float y2 = (float)plotHeight * (item.anss - offsetY) * (1f / range) + 4f;
					markerX = x2 - 1f;
					markerY = y2 - 2f;
					markerSize = 3f;
					context.imethod_16(pen, x1, y1, x2, y2);
					if (worksheet.GetIsUnderlined())
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetLinkStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					if (worksheet.GetIsStrict() && item.Equals(points[0]))
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetNumberStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					if (worksheet.GetIsAutoFit() && item.Equals(points[points.Count - 1]))
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetAlignStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					if (worksheet.GetIsHidden() && System.Convert.ToInt32(values[0] - minimum) == System.Convert.ToInt32(item.anss))
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetBorderStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					if (worksheet.GetIsItalic() && System.Convert.ToInt32(values[values.Length - 1] - minimum) == System.Convert.ToInt32(item.anss))
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetFillStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					if (worksheet.GetIsReadOnly() && item.anss < 0f)
					{
						context.FillEllipse(new SolidBrush(System.Drawing.Color.FromArgb(255, worksheet.GetFontStyle().ToColor())), markerX, markerY, markerSize, markerSize);
					}
					break;
				}
				}
				pen.Dispose();
				previous = item;
			}
			// The baseline spans the full plot width in a 0.5-wide pen and is drawn only for
			// direction -1 with the printable flag set.
			if (worksheet.GetIsPrintable() && direction == (gt.ChartDirection)(-1))
			{
				Pen axisPen = new Pen(System.Drawing.Color.FromArgb(255, worksheet.GetTabStyle().ToColor()), 0.5f);
				context.imethod_16(axisPen, 0f, baselineY, plotWidth, baselineY);
				axisPen.Dispose();
			}
			worksheet.GetIsVisibleGrid();
			return bitmap;
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			System.GC.SuppressFinalize((object)this);
		}

		/// <summary>
		/// When disposing is true, this releases the bitmap and context handed to the constructor;
		/// the finalizer path skips them, and the disposed flag turns later calls into no-ops.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					bitmap.Dispose();
					context.Dispose();
				}
				disposed = true;
			}
		}

		~LineSparklineRenderer()
		{
			Dispose(disposing: false);
		}
	}
}
