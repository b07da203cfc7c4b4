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
	}
}
