namespace Categories {
	/// <summary>
	/// Kind of a category axis: chosen automatically from the data, plain categories, or a time
	/// scale whose categories are dates laid out by base unit.
	/// </summary>
	public enum AxisCategoryType {
		Automatic = 0,
		AutomaticScale = Automatic,
		Category = 1,
		CategoryScale = Category,
		LabelData = Category,
		Time = 2,
		TimeScale = Time,
		TimeAxis = Time,
		Date = Time,
		DateCategoryAxis = Time,
		Scatter = Time,
		Series = Time,
		yrj = Time,
		zfd = Time
	}
}
