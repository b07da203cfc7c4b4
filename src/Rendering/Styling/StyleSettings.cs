/*
 * Keeps a flat set of styling values for other code to read and write: a theme, two colors,
 * offsets, sizes, spacing, opacity, angle, scale and similar doubles, plus visible and enabled
 * flags. Each setter stores its value exactly as passed, with no range check and no change
 * notification, so an opacity outside 0 to 1 or a negative width is kept unchanged.
 */
namespace Rendering.Styling
{
	/// <summary>
	/// With no constructor, every double starts at 0, both colors start as default(Color), which is
	/// Color.Empty, theme starts null and both flags start false, so an instance nobody configured
	/// reports itself as not visible and zero wide.
	/// </summary>
	internal class StyleSettings
	{
		private bkm.ThemeSettings theme;

		private System.Drawing.Color primaryColor;

		private System.Drawing.Color secondaryColor;

		private double offsetX;

		private double offsetY;

		private double width;

		private double margin;

		private double padding;

		private double spacing;

		private double radius;

		private double opacity;

		private double angle;

		private double scale;

		private double thickness;

		private double tension;

		private double ratio;

		private double depth;

		private bool visible;

		private bool enabled;

		internal void SetTheme(bkm.ThemeSettings value)
		{
			this.theme = value;
		}

		internal System.Drawing.Color GetPrimaryColor()
		{
			return this.primaryColor;
		}

		internal void SetPrimaryColor(System.Drawing.Color value)
		{
			this.primaryColor = value;
		}

		internal void SetSecondaryColor(System.Drawing.Color value)
		{
			this.secondaryColor = value;
		}

		internal double GetOffsetX()
		{
			return this.offsetX;
		}

		internal void SetOffsetX(double value)
		{
			this.offsetX = value;
		}

		internal double GetOffsetY()
		{
			return this.offsetY;
		}

		internal void SetOffsetY(double value)
		{
			this.offsetY = value;
		}

		internal double GetWidth()
		{
			return this.width;
		}

		internal void SetWidth(double value)
		{
			this.width = value;
		}

		internal void SetMargin(double value)
		{
			this.margin = value;
		}

		internal void SetPadding(double value)
		{
			this.padding = value;
		}

		internal void SetSpacing(double value)
		{
			this.spacing = value;
		}

		internal void SetRadius(double value)
		{
			this.radius = value;
		}

		internal void SetOpacity(double value)
		{
			this.opacity = value;
		}

		internal void SetAngle(double value)
		{
			this.angle = value;
		}

		internal void SetScale(double value)
		{
			this.scale = value;
		}

		internal void SetThickness(double value)
		{
			this.thickness = value;
		}

		internal void SetTension(double value)
		{
			this.tension = value;
		}

		internal double GetRatio()
		{
			return this.ratio;
		}

		internal void SetRatio(double value)
		{
			this.ratio = value;
		}

		internal void SetDepth(double value)
		{
			this.depth = value;
		}

		internal bool GetVisible()
		{
			return this.visible;
		}

		internal void SetVisible(bool value)
		{
			this.visible = value;
		}

		internal void SetEnabled(bool value)
		{
			this.enabled = value;
		}
	}
}
