/*
 * Describes and draws a data point marker: an area fill and a border line created for the owning
 * chart area, a style, and a size in pixels. The size starts at seven points scaled by the render
 * context's dpi, and SetSizeIfDefault rescales a size given in points the same way while the style
 * is still Automatic. A None formatting makes the style read as None, which hides the marker and
 * turns drawing into a no-op. DrawMarkerShape builds each shape around a centre point from half
 * the size, filling it with the area fill and outlining it with the border.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Charting.Markers
{
	internal class MarkerFormat : IDisposable, byi.IDataPointMarker
	{
		private ChartModel2.ChartArea _chart;
		private Shading2.AreaFill _area;
		private Canvas2.LineFormat _border;
		private int _size;
		private nc.MarkerStyle _style;
		private cit.TextFormatting2 _formatting;
		private object _source;
		private bool _disposed;

		internal MarkerFormat(ChartModel2.ChartArea chart, object source)
		{
			_formatting = cit.TextFormatting2.Automatic;
			_chart = chart;
			_source = source;
			Initialize();
		}

		/// <summary>
		/// Needs _chart and _source already set, which is why the constructor assigns them before
		/// calling it.
		/// </summary>
		private void Initialize()
		{
			_area = new Shading2.AreaFill(_chart, _source, crb.FillKind.Automatic);
			_border = new Canvas2.LineFormat(_chart, bjn.LineKind.Automatic);
			Graphics2.RenderContext context = _chart.imethod_0();
			float dpi;
			if (context == null) dpi = 96f; else dpi = context.imethod_51();
			// Seven points converted to pixels at the current dpi. At 96 dpi this is 7 * 96 / 72 =
			// 9.33 before Round. 96 dpi is assumed when there is no render context.
			_size = cok.MathHelper.Round(7f * dpi / 72f);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal Shading2.AreaFill GetAreaFill() { return _area; }
		public alc.IArea Area
		{
			get { return _area; }
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal Canvas2.LineFormat GetBorderLine() { return _border; }
		public btu.ILineFormat Border
		{
			get { return _border; }
		}
		public int MarkerSize
		{
			get { return _size; }
			set { _size = value; }
		}
		public nc.MarkerStyle MarkerStyle
		{
			get
			{
				if (_formatting == cit.TextFormatting2.None) return nc.MarkerStyle.None;
				return _style;
			}
			set { _style = value; }
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsVisible()
		{
			if (MarkerStyle == nc.MarkerStyle.None) return false;
			return true;
		}
		/// <summary>
		/// other must not be null. Two hidden markers count as equal whatever their details;
		/// visible ones must match in style, fill, border and size.
		/// </summary>
		internal bool IsEquivalentTo(MarkerFormat other)
		{
			if (IsVisible() != other.IsVisible()) return false;
			if (IsVisible())
			{
				if (MarkerStyle != other.MarkerStyle) return false;
				if (!GetAreaFill().IsSameAs(other.GetAreaFill())) return false;
				if (!GetBorderLine().IsEquivalentTo(other.GetBorderLine())) return false;
				if (MarkerStyle != other.MarkerStyle) return false;
				if (MarkerSize != other.MarkerSize) return false;
			}
			return true;
		}
		internal void SetStyleIfDefault(nc.MarkerStyle style)
		{
			if (MarkerStyle == nc.MarkerStyle.Automatic) MarkerStyle = style;
		}
		/// <summary>
		/// The size is in points: at 144 dpi a size of 5 becomes Round(5 * 144 / 72) = 10 pixels.
		/// Order matters, because once SetStyleIfDefault replaces an Automatic style this no longer
		/// changes the size.
		/// </summary>
		internal void SetSizeIfDefault(int size)
		{
			if (MarkerStyle == nc.MarkerStyle.Automatic)
			{
				Graphics2.RenderContext context = _chart.imethod_0();
				float dpi;
				if (context == null) dpi = 96f; else dpi = context.imethod_51();
				_size = cok.MathHelper.Round(size * dpi / 72f);
			}
		}
		internal void DrawMarkerAt(float x, float y)
		{
			DrawMarkerShape(x, y, MarkerSize);
		}
		internal void DrawMarkerShape(float x, float y, float size)
		{
			if (MarkerStyle == nc.MarkerStyle.None) return;
			float markerSize = size;
			// Example: a size of 10 gives half = 5. Square, circle, X, star and plus then fill the
			// 10 by 10 box from (x - 5, y - 5), and the diamond and the point-up triangle reach 5
			// pixels out from the centre.
			int half = cok.MathHelper.Round(markerSize / 2f);
			GraphicsPath path = new GraphicsPath();
			PointF[] diamond, triangle;
			int width, height;
			switch (MarkerStyle)
			{
				case nc.MarkerStyle.Diamond:
					diamond = new PointF[4];
					diamond[0].X = x - half;
					diamond[0].Y = y;
					diamond[1].X = x;
					diamond[1].Y = y - half;
					diamond[2].X = x + half;
					diamond[2].Y = y;
					diamond[3].X = x;
					diamond[3].Y = y + half;
					path.AddPolygon(diamond);
					GetAreaFill().FillPath(path);
					_border.DrawPath(path);
					return;
				case nc.MarkerStyle.Square:
					x -= half;
					y -= half;
					path.AddRectangle(new RectangleF(x, y, 2 * half, 2 * half));
					GetAreaFill().FillPath(path);
					_border.DrawPath(path);
					return;
				case nc.MarkerStyle.Triangle:
					triangle = new PointF[3];
					triangle[0].X = x - half;
					triangle[0].Y = y + half;
					triangle[1].X = x;
					triangle[1].Y = y - half;
					triangle[2].X = x + half;
					triangle[2].Y = y + half;
					path.AddPolygon(triangle);
					GetAreaFill().FillPath(path);
					_border.DrawPath(path);
					return;
				// X, Star and Plus fill the whole box and then draw strokes over it. X draws both
				// diagonals, Star the diagonals plus a vertical line, and Plus a horizontal and a
				// vertical line through the centre.
				case nc.MarkerStyle.X:
					x -= half;
					y -= half;
					GetAreaFill().FillRectangle(new RectangleF(x, y, half * 2, half * 2));
					_border.aasv(new PointF(x, y), new PointF(x + half * 2, y + half * 2));
					_border.aasv(new PointF(x, y + half * 2), new PointF(x + half * 2, y));
					return;
				case nc.MarkerStyle.Star:
					x -= half;
					y -= half;
					GetAreaFill().FillRectangle(new RectangleF(x, y, half * 2, half * 2));
					_border.DrawLine(x, y, x + half * 2, y + half * 2);
					_border.DrawLine(x, y + half * 2, x + half * 2, y);
					_border.DrawLine(x + half, y, x + half, y + half * 2);
					return;
				case nc.MarkerStyle.Circle:
					x -= half;
					y -= half;
					path.AddEllipse(x, y, half * 2, half * 2);
					GetAreaFill().FillPath(path);
					_border.DrawPath(path);
					return;
				case nc.MarkerStyle.Plus:
					x -= half;
					y -= half;
					GetAreaFill().FillRectangle(new RectangleF(x, y, half * 2, half * 2));
					_border.DrawLine(x, y + half, x + half * 2, y + half);
					_border.DrawLine(x + half, y, x + half, y + half * 2);
					return;
				// Half the size wide and a quarter high, with x unshifted so the dash starts at
				// the centre point. Example: size 16 gives 8 by 4 with y moved up by 2. Below a
				// height of 2, height / 2 is 0 in integer division, so y is only snapped to a
				// whole pixel.
				case nc.MarkerStyle.ShortDash:
					width = cok.MathHelper.Round(markerSize / 2f);
					height = cok.MathHelper.Round(markerSize / 4f);
					if (height < 2) y = (int)(y - height / 2 + 0.5); else y -= height / 2;
					GetAreaFill().FillRectangle(new RectangleF(x, y, width, height));
					_border.DrawRectangle(new RectangleF(x, y, width, height));
					return;
				// Full size wide and a quarter high, centred with integer halves: size 16 gives 16
				// by 4 at (x - 8, y - 2).
				case nc.MarkerStyle.Dash:
					width = cok.MathHelper.Round(markerSize);
					height = cok.MathHelper.Round(markerSize / 4f);
					x -= width / 2;
					y -= height / 2;
					GetAreaFill().FillRectangle(new RectangleF(x, y, width, height));
					_border.DrawRectangle(new RectangleF(x, y, width, height));
					return;
				// Any other style, including Automatic, draws nothing.
				default:
					return;
			}
		}

		~MarkerFormat()
		{
			Dispose(false);
		}

		// The renderers call these by their short names; each does what the member named in its
		// body does.

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Releases the area fill on an explicit Dispose; a second call does nothing.
			if (!_disposed)
			{
				if (disposing && _area != null) _area.Dispose();
				_disposed = true;
			}
		}
	}
}
