using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shading2
{
	/// <summary>
	/// Area fill of an element of the modern chart canvas (plot and chart area, bars, slices,
	/// markers, label boxes, walls): how it is formatted, its foreground and background colours,
	/// its gradient, texture or pattern, and the filling of rectangles and paths with it into the
	/// chart's render context. A shade factor below 1 darkens the colours for the side faces of
	/// 3-D shapes. An area formatted as None fills nothing.
	/// </summary>
	internal class AreaFill : alc.IArea, uy.IFillFormat, IDisposable
	{
		private ChartModel2.ChartArea area;

		private object source;

		private cit.TextFormatting2 formatting;

		private Color foregroundColor = Color.White;

		private Color backgroundColor = Color.Empty;

		private bool backgroundSet;

		private bool invertIfNegative;

		private bqn.GradientFill gradient = new bqn.GradientFill();

		private bqn.ImageFill texture = new bqn.ImageFill();

		private HatchStyle hatchStyle = HatchStyle.Percent50;

		private bool disposed;

		internal AreaFill(ChartModel2.ChartArea area, object source, crb.FillKind kind)
		{
			this.area = area;
			this.source = source;
			formatting = kind == crb.FillKind.None ? cit.TextFormatting2.None : cit.TextFormatting2.Automatic;
		}

		/// <summary>
		/// The element the fill belongs to: a point, a series, an axis or the chart area.
		/// </summary>
		internal object GetSource()
		{
			return source;
		}

		public cit.TextFormatting2 Formatting
		{
			get { return formatting; }
			set { formatting = value; }
		}

		public Color ForegroundColor
		{
			get { return foregroundColor; }
			set { foregroundColor = value; }
		}

		public Color BackgroundColor
		{
			get { return backgroundColor; }
			set
			{
				backgroundColor = value;
				backgroundSet = true;
			}
		}

		public bool InvertIfNegative
		{
			get { return invertIfNegative; }
			set { invertIfNegative = value; }
		}

		public uy.IFillFormat FillFormat
		{
			get { return this; }
		}

		public cdn.IGradientFill GradientFill
		{
			get { return gradient; }
		}

		public bxw.IImageFill TextureFill
		{
			get { return texture; }
		}

		public void SetPattern(Color foreground, Color background, HatchStyle style)
		{
			foregroundColor = foreground;
			BackgroundColor = background;
			hatchStyle = style;
			formatting = cit.TextFormatting2.Pattern;
		}

		/// <summary>
		/// True for a pattern fill, whose background colour shows between the hatch lines.
		/// </summary>
		internal bool IsPattern()
		{
			return formatting == cit.TextFormatting2.Pattern;
		}

		/// <summary>
		/// True once a background colour was set.
		/// </summary>
		internal bool HasBackgroundColor()
		{
			return backgroundSet;
		}

		/// <summary>
		/// An area formatted as None lets what is behind it show through.
		/// </summary>
		internal bool IsTransparent()
		{
			return formatting == cit.TextFormatting2.None;
		}

		/// <summary>
		/// True when the area is filled, so text over it is drawn antialiased.
		/// </summary>
		internal bool IsTextAntiAliased()
		{
			return !IsTransparent();
		}

		/// <summary>
		/// Sets a solid fill of the given colour.
		/// </summary>
		internal void SetColor(Color value)
		{
			foregroundColor = value;
			if (formatting == cit.TextFormatting2.Automatic || formatting == cit.TextFormatting2.None)
				formatting = cit.TextFormatting2.Manual;
		}

		/// <summary>
		/// Gives an automatic fill its colour; a fill set by hand keeps its own.
		/// </summary>
		internal void SetAutomaticColor(Color value)
		{
			if (formatting == cit.TextFormatting2.Automatic)
				foregroundColor = value;
		}

		/// <summary>
		/// Two fills match when both are transparent, or when formatting and colours are the same.
		/// </summary>
		internal bool IsSameAs(AreaFill other)
		{
			if (other == null)
				return false;
			if (IsTransparent() && other.IsTransparent())
				return true;
			return formatting == other.formatting && foregroundColor.ToArgb() == other.foregroundColor.ToArgb() &&
				backgroundColor.ToArgb() == other.backgroundColor.ToArgb() && invertIfNegative == other.invertIfNegative;
		}

		/// <summary>
		/// The brush for the path, its colours scaled by shade. The caller disposes it.
		/// </summary>
		internal Brush CreateBrush(GraphicsPath path, float shade)
		{
			Color first = bqn.FillFormat.Scale(foregroundColor, shade);
			Color second = bqn.FillFormat.Scale(backgroundColor.IsEmpty ? foregroundColor : backgroundColor, shade);
			switch (formatting)
			{
				case cit.TextFormatting2.Gradient:
					return gradient.CreateBrush(path, first, second, shade);
				case cit.TextFormatting2.Pattern:
					return new HatchBrush(hatchStyle, first, second);
				case cit.TextFormatting2.Texture:
					Brush brush = texture.CreateBrush(path.GetBounds());
					if (brush != null)
						return brush;
					break;
			}
			return new SolidBrush(first);
		}

		internal Brush CreateBrush(GraphicsPath path)
		{
			return CreateBrush(path, 1f);
		}

		private Graphics2.RenderContext GetContext()
		{
			return area == null ? null : area.imethod_0();
		}

		internal void FillPathShaded(GraphicsPath path, float shade)
		{
			Graphics2.RenderContext context = GetContext();
			if (IsTransparent() || context == null || path == null)
				return;
			using (Brush brush = CreateBrush(path, shade))
				context.FillPath(brush, path);
		}

		internal void FillPath(GraphicsPath path)
		{
			FillPathShaded(path, 1f);
		}

		internal void FillRectangle(RectangleF rect)
		{
			if (rect.Width <= 0f || rect.Height <= 0f)
				return;
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddRectangle(rect);
				FillPathShaded(path, 1f);
			}
		}

		internal void aatu(Rectangle rect)
		{
			FillRectangle(rect);
		}

		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			if (texture.GetImage() != null)
				texture.GetImage().Dispose();
		}
	}
}
