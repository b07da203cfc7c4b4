namespace aao {
	/// <summary>
	/// Color scheme of a gradient fill: one color shaded, two colors, a preset, or a general
	/// multi-stop gradient.
	/// </summary>
	public enum FillMode2 {
		OneColor = 0,
		TwoColors = 1,
		Preset = 2,
		Gradient = 3
	}
}
