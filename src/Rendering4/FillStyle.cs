using System.Drawing;
using Drawing;
using Diagram;
using FillProviders;

namespace Rendering4
{
	internal class FillStyle
	{
		private Shape shape;
		private bool isDefault;
		private Color borderColor;
		private FillProvider effect;
		internal FillStyle(Shape shape)
		{
			this.borderColor = Color.Empty;
			this.shape = shape;
		}
		public bool IsDefault
		{
			get
			{
				// Setting false cannot override this: an empty border with no effect still reads
				// as default.
				return (ColorHelper.IsEmpty(this.borderColor) && !this.HasEffect()) || this.isDefault;
			}
			set
			{
				this.isDefault = value;
			}
		}
		public Color BorderColor
		{
			get
			{
				return this.borderColor;
			}
			set
			{
				this.borderColor = value;
			}
		}
		public FillProvider GetEffect()
		{
			if (this.effect == null)
			{
				// Fresh object each call and never stored, so edits to it are lost.
				return new FillProvider();
			}
			return this.effect;
		}
		public void SetEffect(FillProvider effect)
		{
			this.effect = effect;
		}
		public bool HasEffect()
		{
			return this.effect != null;
		}

		// The shape renderers call the members above by other names as well; each one below
		// only forwards.

		/// <summary>
		/// The fill color (BorderColor).
		/// </summary>
		public Color GetColor()
		{
			return this.BorderColor;
		}

		public void SetColor(Color value)
		{
			this.BorderColor = value;
		}

		public Color GetDashStyle()
		{
			return this.BorderColor;
		}

		/// <summary>
		/// True while no fill color is set; the renderers then give the style white.
		/// </summary>
		public bool IsColorEmpty()
		{
			return ColorHelper.IsEmpty(this.borderColor);
		}

		public bool IsAutomatic()
		{
			return this.IsColorEmpty();
		}

		public bool IsUnset()
		{
			return this.IsColorEmpty();
		}

		/// <summary>
		/// True when nothing is filled (IsDefault).
		/// </summary>
		public bool IsNone()
		{
			return this.IsDefault;
		}

		public bool IsEmpty()
		{
			return this.IsDefault;
		}

		public void SetTransparent(bool value)
		{
			this.IsDefault = value;
		}

		/// <summary>
		/// True when an effect (gradient, texture, pattern) builds the brush.
		/// </summary>
		public bool IsGradient()
		{
			return this.HasEffect();
		}

		public FillProvider CreateFillProvider()
		{
			return this.GetEffect();
		}

		public void SetFillProvider(FillProvider provider)
		{
			this.SetEffect(provider);
		}
	}
}
