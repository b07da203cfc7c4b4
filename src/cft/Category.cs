namespace cft {
	/// <summary>
	/// Position of a chart legend (values as the legend record codes them), and further kinds.
	/// </summary>
	public enum Category {
		Bottom = 0,
		Corner = 1,
		Top = 2,
		Right = 3,
		Left = 4,
		NotDocked = 7,
		Form = 8,
		Undefined = 9,
		Chart = 10,
		Picture = 11
	}
}
