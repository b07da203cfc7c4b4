namespace ah {
	/// <summary>
	/// Data type of a document property value.
	/// </summary>
	public enum DataType {
		Null = 0,
		Boolean = 1,
		Integer = 2,
		Double = 3,
		Decimal = 4,
		String = 5,
		Date = 6,
		DateTime = 7,
		Binary = 8
	}
}
