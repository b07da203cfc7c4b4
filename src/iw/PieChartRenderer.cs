using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace iw
{
	/// <summary>
	/// Draws a 3-D pie (Charting21.PieLabelLayout.DrawPieLabels): the slices of one series in the
	/// given bounds, tilted so that the top face is an ellipse and each slice shows its side wall
	/// below it, then the slice labels. The depth is depthRatio times the height of the bounds.
	/// SetSeries takes the series (first slice angle, explosion, formats), LayoutSlices lays the slices out and
	/// vmethod_0 draws them.
	/// </summary>
	internal class PieChartRenderer : IDisposable
	{
		/// <summary>One slice: its angles (degrees, clockwise from 3 o'clock) and its offset.</summary>
		private class Slice
		{
			internal int Index;
			internal float StartAngle;
			internal float SweepAngle;
			internal float OffsetX;
			internal float OffsetY;

			internal float MidAngle
			{
				get { return StartAngle + SweepAngle / 2f; }
			}
		}

		private float x;
		private float y;
		private float width;
		private float height;
		private double[] values;
		private Color[] colors;
		private float depthRatio;
		private string[] labels;
		private PointStore.DataPointCollection points;
		private SeriesModel.Series2 series;
		private ArrayList slices;
		private RectangleF topBounds;
		private float depth;
		private bool disposed;

		internal PieChartRenderer(int x, int y, int width, int height, double[] values, Color[] colors, float depthRatio, string[] labels, PointStore.DataPointCollection points)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			this.values = values;
			this.colors = colors;
			this.depthRatio = depthRatio;
			this.labels = labels;
			this.points = points;
			this.slices = new ArrayList();
		}

		/// <summary>
		/// The series the slices belong to.
		/// </summary>
		internal void SetSeries(SeriesModel.Series2 series)
		{
			this.series = series;
		}

		/// <summary>
		/// Lays the slices out: the top face is the bounds less the depth, each slice's sweep is
		/// its share of the sum of the absolute values, the first slice starts at the series'
		/// first slice angle (measured from 12 o'clock) and an exploded point moves out along its
		/// middle angle by its explosion percent of the radius.
		/// </summary>
		internal void LayoutSlices(Graphics2.RenderContext context)
		{
			this.slices.Clear();
			if (float.IsNaN(this.depthRatio) || float.IsInfinity(this.depthRatio) || this.depthRatio < 0f)
				this.depth = 0f;
			else
				this.depth = this.height * this.depthRatio / (1f + this.depthRatio);
			this.topBounds = new RectangleF(this.x, this.y, this.width, this.height - this.depth);
			double total = 0d;
			for (int i = 0; i < this.values.Length; i++)
				total += Math.Abs(this.values[i]);
			if (total == 0d)
				return;
			float angle = (this.series == null ? 0 : this.series.GetFirstSliceAngle()) - 90f;
			for (int i = 0; i < this.values.Length; i++)
			{
				Slice slice = new Slice();
				slice.Index = i;
				slice.StartAngle = angle;
				slice.SweepAngle = (float)(Math.Abs(this.values[i]) / total * 360d);
				angle += slice.SweepAngle;
				float explosion = 0f;
				if (this.points != null && i < this.points.Count && this.points.GetAt(i) != null)
					explosion = this.points.GetAt(i).Explosion;
				if (explosion > 0f)
				{
					double radians = slice.MidAngle * Math.PI / 180d;
					slice.OffsetX = (float)(Math.Cos(radians) * this.topBounds.Width / 2f * explosion / 100f);
					slice.OffsetY = (float)(Math.Sin(radians) * this.topBounds.Height / 2f * explosion / 100f);
				}
				this.slices.Add(slice);
			}
		}

		/// <summary>
		/// Draws the pie: the floor of every slice, the side walls of the slices from the back to
		/// the front, the top faces and then the labels.
		/// </summary>
		internal void Draw(Graphics2.RenderContext context)
		{
			if (this.slices.Count == 0 || this.topBounds.Width <= 0f || this.topBounds.Height <= 0f)
				return;
			SmoothingMode smoothing = context.GetSmoothingMode();
			context.SetSmoothingMode(SmoothingMode.AntiAlias);
			// Floors first, darkest.
			foreach (Slice slice in this.slices)
			{
				if (slice.SweepAngle <= 0f)
					continue;
				RectangleF bottom = this.SliceBounds(slice, this.depth);
				using (Brush brush = new SolidBrush(Shade(this.ColorOf(slice), 0.6f)))
					context.FillPie(brush, bottom.X, bottom.Y, bottom.Width, bottom.Height, slice.StartAngle, slice.SweepAngle);
			}
			// Side walls: the slices whose middle is farthest back (nearest 270 degrees) first.
			ArrayList ordered = new ArrayList(this.slices);
			ordered.Sort(new BackToFront());
			foreach (Slice slice in ordered)
				this.DrawSides(context, slice);
			// Top faces.
			foreach (Slice slice in this.slices)
			{
				if (slice.SweepAngle <= 0f)
					continue;
				RectangleF top = this.SliceBounds(slice, 0f);
				using (GraphicsPath path = new GraphicsPath())
				{
					path.AddPie(top.X, top.Y, top.Width, top.Height, slice.StartAngle, slice.SweepAngle);
					using (Brush brush = this.CreateFill(slice, path))
						context.FillPath(brush, path);
					using (Pen pen = this.CreateOutline(slice, path))
						if (pen != null)
							context.DrawPath(pen, path);
				}
			}
			this.DrawLabels(context);
			context.SetSmoothingMode(smoothing);
		}

		/// <summary>
		/// The outer wall of the front part of a slice (the part between 0 and 180 degrees, which
		/// faces the viewer) and, for an exploded slice, its two cut faces.
		/// </summary>
		private void DrawSides(Graphics2.RenderContext context, Slice slice)
		{
			if (slice.SweepAngle <= 0f || this.depth <= 0f)
				return;
			RectangleF top = this.SliceBounds(slice, 0f);
			Color wall = Shade(this.ColorOf(slice), 0.75f);
			PointF center = new PointF(top.X + top.Width / 2f, top.Y + top.Height / 2f);
			using (Brush brush = new SolidBrush(wall))
			{
				if (slice.OffsetX != 0f || slice.OffsetY != 0f || this.slices.Count == 1)
				{
					this.FillCut(context, brush, center, top, slice.StartAngle);
					this.FillCut(context, brush, center, top, slice.StartAngle + slice.SweepAngle);
				}
				float start = slice.StartAngle;
				float end = slice.StartAngle + slice.SweepAngle;
				// The wall is visible where the angle (normalized) lies in 0..180; a slice can
				// cross that half twice, so each whole turn is tried.
				for (float turn = -360f; turn <= 360f; turn += 360f)
				{
					float from = Math.Max(start, turn);
					float to = Math.Min(end, turn + 180f);
					if (to <= from)
						continue;
					using (GraphicsPath path = new GraphicsPath())
					{
						path.AddArc(top, from, to - from);
						RectangleF bottom = new RectangleF(top.X, top.Y + this.depth, top.Width, top.Height);
						path.AddArc(bottom, to, from - to);
						path.CloseFigure();
						context.FillPath(brush, path);
						using (Pen pen = this.CreateOutline(slice, path))
							if (pen != null)
								context.DrawPath(pen, path);
					}
				}
			}
		}

		/// <summary>
		/// The vertical face from the centre to the rim at an angle, down by the depth.
		/// </summary>
		private void FillCut(Graphics2.RenderContext context, Brush brush, PointF center, RectangleF top, float angle)
		{
			double radians = angle * Math.PI / 180d;
			PointF rim = new PointF(center.X + (float)(Math.Cos(radians) * top.Width / 2f), center.Y + (float)(Math.Sin(radians) * top.Height / 2f));
			PointF[] face = new PointF[]
			{
				center,
				rim,
				new PointF(rim.X, rim.Y + this.depth),
				new PointF(center.X, center.Y + this.depth)
			};
			context.FillPolygon(brush, face);
		}

		/// <summary>
		/// Each non-empty label is drawn centred just outside the top face, at the slice's middle
		/// angle, in the font and colour of the point's data label.
		/// </summary>
		private void DrawLabels(Graphics2.RenderContext context)
		{
			if (this.labels == null)
				return;
			foreach (Slice slice in this.slices)
			{
				if (slice.Index >= this.labels.Length)
					continue;
				string text = this.labels[slice.Index];
				if (text == null || text.Length == 0)
					continue;
				Font font = null;
				Color color = Color.Black;
				DataPoints2.DataPoint point = this.points == null || slice.Index >= this.points.Count ? null : this.points.GetAt(slice.Index);
				if (point != null && point.GetDataLabel() != null && point.GetDataLabel().GetPoint() != null)
				{
					font = point.GetDataLabel().GetPoint().Font;
					if (!point.GetDataLabel().GetPoint().FontColor.IsEmpty)
						color = point.GetDataLabel().GetPoint().FontColor;
				}
				if (font == null && this.series != null && this.series.GetChartArea() != null)
					font = this.series.GetChartArea().Font;
				if (font == null)
					continue;
				RectangleF top = this.SliceBounds(slice, 0f);
				SizeF size = context.MeasureString(text, font);
				double radians = slice.MidAngle * Math.PI / 180d;
				float cx = top.X + top.Width / 2f + (float)(Math.Cos(radians) * (top.Width / 2f + size.Width / 2f + 2f));
				float cy = top.Y + top.Height / 2f + (float)(Math.Sin(radians) * (top.Height / 2f + size.Height / 2f + 2f));
				// Labels on the front half sit below the side wall.
				if (Math.Sin(radians) > 0d)
					cy += this.depth;
				RectangleF box = new RectangleF(cx - size.Width / 2f, cy - size.Height / 2f, size.Width, size.Height);
				using (Brush brush = new SolidBrush(color))
				using (StringFormat format = new StringFormat())
				{
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Center;
					context.DrawString(text, font, brush, box, format);
				}
			}
		}

		/// <summary>
		/// The ellipse of a slice's face, moved by its explosion and down by drop.
		/// </summary>
		private RectangleF SliceBounds(Slice slice, float drop)
		{
			return new RectangleF(this.topBounds.X + slice.OffsetX, this.topBounds.Y + slice.OffsetY + drop, this.topBounds.Width, this.topBounds.Height);
		}

		private Color ColorOf(Slice slice)
		{
			if (this.colors != null && slice.Index < this.colors.Length && !this.colors[slice.Index].IsEmpty)
				return this.colors[slice.Index];
			return Color.Gray;
		}

		/// <summary>
		/// The top face's fill: the point's own fill when it has one, else its colour.
		/// </summary>
		private Brush CreateFill(Slice slice, GraphicsPath path)
		{
			DataPoints2.DataPoint point = this.points == null || slice.Index >= this.points.Count ? null : this.points.GetAt(slice.Index);
			if (point != null && point.GetFill() != null && point.GetFill().Formatting != cit.TextFormatting2.None)
				return point.GetFill().CreateBrush(path);
			return new SolidBrush(this.ColorOf(slice));
		}

		/// <summary>
		/// The point's border pen, or null when the border is not drawn.
		/// </summary>
		private Pen CreateOutline(Slice slice, GraphicsPath path)
		{
			DataPoints2.DataPoint point = this.points == null || slice.Index >= this.points.Count ? null : this.points.GetAt(slice.Index);
			if (point == null || point.GetBorder() == null || point.GetBorder().Formatting == cit.TextFormatting2.None)
				return null;
			return point.GetBorder().CreatePen(path);
		}

		private static Color Shade(Color color, float factor)
		{
			return Color.FromArgb(color.A, (int)(color.R * factor), (int)(color.G * factor), (int)(color.B * factor));
		}

		/// <summary>
		/// Orders slices so that the one whose middle is nearest the back (270 degrees) comes
		/// first and the one nearest the front (90 degrees) last.
		/// </summary>
		private class BackToFront : IComparer
		{
			public int Compare(object first, object second)
			{
				return Depth((Slice)first).CompareTo(Depth((Slice)second));
			}

			private static double Depth(Slice slice)
			{
				return Math.Sin(slice.MidAngle * Math.PI / 180d);
			}
		}

		public void Dispose()
		{
			if (this.disposed)
				return;
			this.disposed = true;
			this.slices.Clear();
			this.series = null;
			this.points = null;
		}
	}
}
