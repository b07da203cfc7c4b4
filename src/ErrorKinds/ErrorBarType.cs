namespace ErrorKinds {
	/// <summary>
	/// How the length of an error bar is found: custom values per point, a fixed amount, a
	/// percentage of the value, standard deviation or standard error; None turns the bar off.
	/// </summary>
	public enum ErrorBarType {
		Custom = 0,
		Actual = Custom,
		Value = Custom,
		Fixed = 1,
		FixedValue = Fixed,
		AbsoluteValue = Fixed,
		Point = Fixed,
		Percentage = 2,
		Percent = Percentage,
		StandardDeviation = 3,
		StandardError = 4,
		None = 5
	}
}
