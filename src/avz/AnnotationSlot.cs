namespace avz {
	/// <summary>
	/// What a shape format is attached to.
	/// </summary>
	public enum AnnotationSlot {
		Connector = 0,
		Series = 1,
		Primary = 2,
		Secondary = 3,
		Tertiary = 4,
		Link = 5,
		DataTable = 6,
		Comment1 = 7,
		Comment2 = 8,
		Comment3 = 9,
		Comment4 = 10,
		Border = 11,
		DataSource = 12,
		Cell = 13
	}
}
