namespace a {
	/// <summary>
	/// Kind of a metafile as read from its header: a Windows metafile whose units come from its own
	/// resolution (Dpi), or an enhanced metafile with GDI records only, GDI+ records only, or both.
	/// The EMF values are those of System.Drawing.Imaging.EmfType.
	/// </summary>
	public enum MeasurementUnit {
		None = 0,
		Dpi = 1,
		EmfOnly = 3,
		EmfPlusOnly = 4,
		EmfPlusDual = 5
	}
}
