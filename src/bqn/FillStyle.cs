using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace bqn
{
	/// <summary>
	/// Area fill of a legacy chart element (plot area, bars, markers, label boxes): how it is
	/// formatted, its foreground and background colours and, for gradient, pattern and texture
	/// fills, the fill format that makes the brush.
	/// </summary>
	internal class FillStyle : alc.IArea, IDisposable
	{
		private l.ChartArea area;

		private cit.TextFormatting2 formatting = cit.TextFormatting2.Automatic;

		private Color foregroundColor = Color.White;

		private Color backgroundColor = Color.White;

		private bool invertIfNegative;

		private FillFormat fillFormat;

		private bool disposed;

		internal FillStyle(l.ChartArea area)
		{
			this.area = area;
			fillFormat = new FillFormat(this);
		}

		public cit.TextFormatting2 Formatting
		{
			get
			{
				return formatting;
			}
			set
			{
				formatting = value;
			}
		}

		public Color ForegroundColor
		{
			get
			{
				return foregroundColor;
			}
			set
			{
				foregroundColor = value;
			}
		}

		public Color BackgroundColor
		{
			get
			{
				return backgroundColor;
			}
			set
			{
				backgroundColor = value;
			}
		}

		public bool InvertIfNegative
		{
			get
			{
				return invertIfNegative;
			}
			set
			{
				invertIfNegative = value;
			}
		}

		public FillFormat FillFormat
		{
			get
			{
				return fillFormat;
			}
		}

		/// <summary>
		/// The fill format that builds gradient, pattern and texture brushes.
		/// </summary>
		internal FillFormat method_0()
		{
			return fillFormat;
		}

		/// <summary>
		/// True for gradient, pattern and texture fills, which need the fill format's brush
		/// instead of a solid colour.
		/// </summary>
		internal bool method_2()
		{
			return formatting == cit.TextFormatting2.Gradient || formatting == cit.TextFormatting2.Pattern ||
				formatting == cit.TextFormatting2.Texture;
		}

		/// <summary>
		/// An area formatted as None lets what is behind it show through.
		/// </summary>
		internal bool IsTransparent()
		{
			return formatting == cit.TextFormatting2.None;
		}

		internal bool method_3()
		{
			return IsTransparent();
		}

		/// <summary>
		/// True while the fill is automatic, so settings such as InvertIfNegative come from the
		/// owner.
		/// </summary>
		internal bool zdw
		{
			get
			{
				return formatting == cit.TextFormatting2.Automatic;
			}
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
		internal void zdy(Color value)
		{
			if (formatting == cit.TextFormatting2.Automatic)
				foregroundColor = value;
		}

		/// <summary>
		/// Two fills match when both are transparent, or when formatting and colours are the same.
		/// </summary>
		internal bool zdz(FillStyle other)
		{
			if (other == null)
				return false;
			if (IsTransparent() && other.IsTransparent())
				return true;
			return formatting == other.formatting && foregroundColor.ToArgb() == other.foregroundColor.ToArgb() &&
				backgroundColor.ToArgb() == other.backgroundColor.ToArgb() && invertIfNegative == other.invertIfNegative;
		}

		public void Dispose()
		{
			if (!disposed)
			{
				fillFormat.Dispose();
				disposed = true;
			}
		}
	}

	/// <summary>
	/// Gradient, pattern and texture settings of a FillStyle, and the brush they give.
	/// </summary>
	internal class FillFormat : IDisposable
	{
		private FillStyle owner;

		private int gradientAngle = 90;

		private HatchStyle hatchStyle = HatchStyle.Percent50;

		private Image texture;

		internal FillFormat(FillStyle owner)
		{
			this.owner = owner;
		}

		internal int GradientAngle
		{
			get
			{
				return gradientAngle;
			}
			set
			{
				gradientAngle = value;
			}
		}

		public void SetPattern(Color foreground, Color background, HatchStyle style)
		{
			owner.ForegroundColor = foreground;
			owner.BackgroundColor = background;
			hatchStyle = style;
			owner.Formatting = cit.TextFormatting2.Pattern;
		}

		internal void SetImage(Image image)
		{
			texture = image;
		}

		/// <summary>
		/// Makes the brush for the path. A gradient runs from the foreground to the background
		/// colour (reversed when useBackground is set) at GradientAngle; a pattern hatches the two
		/// colours; a texture tiles the image. Every colour is scaled by factor, so 0.5 gives a
		/// darker face of a 3-D shape. The caller disposes the brush.
		/// </summary>
		internal Brush zek(GraphicsPath path, bool useBackground, float factor)
		{
			Color first = Scale(useBackground ? owner.BackgroundColor : owner.ForegroundColor, factor);
			Color second = Scale(useBackground ? owner.ForegroundColor : owner.BackgroundColor, factor);
			RectangleF bounds = path.GetBounds();
			switch (owner.Formatting)
			{
				case cit.TextFormatting2.Gradient:
					if (bounds.Width <= 0 || bounds.Height <= 0)
						return new SolidBrush(first);
					return new LinearGradientBrush(bounds, first, second, gradientAngle, true);
				case cit.TextFormatting2.Pattern:
					return new HatchBrush(hatchStyle, first, second);
				case cit.TextFormatting2.Texture:
					if (texture == null)
						return new SolidBrush(first);
					TextureBrush brush = new TextureBrush(texture, WrapMode.Tile);
					brush.TranslateTransform(bounds.X, bounds.Y);
					return brush;
			}
			return new SolidBrush(first);
		}

		private static Color Scale(Color color, float factor)
		{
			if (color.IsEmpty || factor == 1f)
				return color;
			return Color.FromArgb(color.A, Clamp(color.R * factor), Clamp(color.G * factor), Clamp(color.B * factor));
		}

		private static int Clamp(float value)
		{
			if (value < 0)
				return 0;
			if (value > 255)
				return 255;
			return (int)value;
		}

		public void Dispose()
		{
			if (texture != null)
			{
				texture.Dispose();
				texture = null;
			}
		}
	}
}
