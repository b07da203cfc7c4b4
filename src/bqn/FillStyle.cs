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

		public uy.IFillFormat FillFormat
		{
			get
			{
				return fillFormat;
			}
		}

		/// <summary>
		/// The fill format that builds gradient, pattern and texture brushes.
		/// </summary>
		internal FillFormat GetFillFormat()
		{
			return fillFormat;
		}

		/// <summary>
		/// True for gradient, pattern and texture fills, which need the fill format's brush
		/// instead of a solid colour.
		/// </summary>
		internal bool NeedsFormatBrush()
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

		/// <summary>
		/// Text over a transparent chart area is drawn anti-aliased (the label painters switch the
		/// hint on this test).
		/// </summary>
		internal bool IsTextAntiAliased()
		{
			return IsTransparent();
		}

		/// <summary>
		/// True while the fill is automatic, so settings such as InvertIfNegative come from the
		/// owner.
		/// </summary>
		internal bool IsAutomatic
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
		internal void SetAutomaticColor(Color value)
		{
			if (formatting == cit.TextFormatting2.Automatic)
				foregroundColor = value;
		}

		/// <summary>
		/// Two fills match when both are transparent, or when formatting and colours are the same.
		/// </summary>
		internal bool IsSameAs(FillStyle other)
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
	internal class FillFormat : uy.IFillFormat, IDisposable
	{
		private FillStyle owner;

		private GradientFill gradient = new GradientFill();

		private ImageFill texture = new ImageFill();

		private HatchStyle hatchStyle = HatchStyle.Percent50;

		internal FillFormat(FillStyle owner)
		{
			this.owner = owner;
		}

		public cdn.IGradientFill GradientFill
		{
			get
			{
				return gradient;
			}
		}

		public bxw.IImageFill TextureFill
		{
			get
			{
				return texture;
			}
		}

		public void SetPattern(Color foreground, Color background, HatchStyle style)
		{
			owner.ForegroundColor = foreground;
			owner.BackgroundColor = background;
			hatchStyle = style;
			owner.Formatting = cit.TextFormatting2.Pattern;
		}

		/// <summary>
		/// Makes the brush for the path: the gradient (from the foreground to the background
		/// colour, reversed when useBackground is set), the hatch of the two colours, or the
		/// texture. Every colour is scaled by factor, so 0.5 gives a darker face of a 3-D shape.
		/// The caller disposes the brush.
		/// </summary>
		internal Brush CreateBrush(GraphicsPath path, bool useBackground, float factor)
		{
			Color first = Scale(useBackground ? owner.BackgroundColor : owner.ForegroundColor, factor);
			Color second = Scale(useBackground ? owner.ForegroundColor : owner.BackgroundColor, factor);
			switch (owner.Formatting)
			{
				case cit.TextFormatting2.Gradient:
					return gradient.CreateBrush(path, first, second, factor);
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

		internal static Color Scale(Color color, float factor)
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
			if (texture.GetImage() != null)
				texture.GetImage().Dispose();
		}
	}
}
