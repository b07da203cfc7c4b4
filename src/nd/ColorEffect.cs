namespace nd
{
	/// <summary>
	/// Lighting effect of a drawn part (Rendering7.ColorStyleResolver): none, the foreground
	/// color, the source color itself, a fixed light or dark shade of it, its contrast color, or
	/// one of the two kinds that pick a light or dark shade from the source color.
	/// </summary>
	internal enum ColorEffect
	{
		None = 0,
		ForeGroundColor = 1,
		LightingPoint = 2,
		LightingZone = 3,
		LightingCurrentColor = 4,
		DarkPartialShadow = 5,
		DarkShadow = 6,
		LightPartialShadow = 7,
		LightShadow = 8,
		DarkShadowCurrentColor = 9,
	}
}
