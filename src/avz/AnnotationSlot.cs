namespace avz {
	/// <summary>
	/// What a shape format is attached to (a cell, a connector, a chart part...).
	/// </summary>
	public enum AnnotationSlot {
		Connector = 0,
		Series = 1,
		Area = Series,
		Primary = 2,
		Axis = Primary,
		Secondary = 3,
		MajorGridlines = Secondary,
		Tertiary = 4,
		MinorGridlines = Tertiary,
		Link = 5,
		Binding = Link,
		DataTable = 6,
		Comment1 = 7,
		ShapeOutline = Comment1,
		Comment2 = 8,
		ShapeBorder = Comment2,
		Comment3 = 9,
		ShapeShadow = Comment3,
		Comment4 = 10,
		ShapeGlow = Comment4,
		Border = 11,
		CellFormat = Border,
		DataSource = 12,
		AreaAlt = DataSource,
		Cell = 13,
		CellAlt = 14,
		Font = 15,
		Line = 16
	}
}
