namespace cdv {
	/// <summary>
	/// Which built-in texture a texture fill shows (Preset0 to Preset23); None (also Unknown) when
	/// it is none of them, Stretch for a picture of its own.
	/// </summary>
	public enum DataFormat {
		None = -1,
		Unknown = None,
		Preset0 = 0,
		Preset1 = 1,
		Preset2 = 2,
		Preset3 = 3,
		Preset4 = 4,
		Preset5 = 5,
		Preset6 = 6,
		Preset7 = 7,
		Preset8 = 8,
		Preset9 = 9,
		Preset10 = 10,
		Preset11 = 11,
		Preset12 = 12,
		Preset13 = 13,
		Preset14 = 14,
		Preset15 = 15,
		Preset16 = 16,
		Preset17 = 17,
		Preset18 = 18,
		Preset19 = 19,
		Preset20 = 20,
		Preset21 = 21,
		Preset22 = 22,
		Preset23 = 23,
		Stretch = 24
	}
}
