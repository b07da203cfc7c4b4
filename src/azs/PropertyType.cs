namespace azs {
	/// <summary>
	/// Value type of a drawing property entry.
	/// </summary>
	public enum PropertyType {
		Integer = 0,
		Simple = 1,
		Complex = 2,
		Color = 3,
		Binary = 4,
		Hyperlink = 5,
		Text = 6,
		ComplexArray = 7,
		Value = 8,
		String = 9,
		Int = 10
	}
}
