namespace bby {
	/// <summary>
	/// How a texture is scaled (Stretch, FitWidth) and recoloured (Tint, Shade, Default).
	/// </summary>
	public enum TextureKind {
		Default = 0,
		Stretch = 1,
		FitWidth = 2,
		Tint = 3,
		Shade = 4
	}
}
