namespace ceo {
	/// <summary>
	/// Kind of a document property field.
	/// </summary>
	public enum FieldKind {
		Contract = 0,
		Subject = 1,
		Document = 2,
		Summary = 3,
		DocumentSummary = 4,
		UserDefined = 5
	}
}
