namespace amn {
	/// <summary>
	/// Position of an axis's tick labels (record code 0 None, 1 Low, 2 High, 3 NextToAxis), and further axis settings.
	/// </summary>
	public enum AxisReference {
		High = 0,
		Low = 1,
		NextToAxis = 2,
		None = 3,
		Auto = 4,
		Category = 5,
		Time = 6,
		xlThin = 7,
		xlMedium = 8,
		xlThick = 9,
		xlHairline = 10
	}
}
