namespace awu {
	/// <summary>
	/// View mode of a sheet window.
	/// </summary>
	public enum CalcMode {
		Normal = 0,
		PageBreakPreview = 1,
		PageLayout = 2,
		Custom = 3
	}
}
