namespace cfb
{
	/// <summary>
	/// What Charting4.Series2 derives from its fill and stops: how the gradient was made, its
	/// style, its variant (1 to 4) and the one-color amount.
	/// </summary>
	internal class FillSettings
	{
		/// <summary>How the gradient was made (one color, two colors, preset).</summary>
		internal aao.FillMode2 aect;
		/// <summary>The gradient style.</summary>
		internal kp.GradientKind aecs;
		/// <summary>The variant of the style, 1 to 4.</summary>
		internal int aecu;
		/// <summary>The dark/light amount of a one-color gradient.</summary>
		internal double aecv;

		internal FillSettings()
		{
		}
	}
}
