namespace lx {
	/// <summary>
	/// Mapping mode of a metafile (MM_*): how logical units map to the device.
	/// </summary>
	public enum PageUnit {
		Text = 1,
		LowMetric = 2,
		HighMetric = 3,
		LowEnglish = 4,
		HighEnglish = 5,
		Twips = 6,
		Isotropic = 7,
		Anisotropic = 8
	}
}
