namespace p {
	/// <summary>
	/// Kind of a record.
	/// </summary>
	public enum RecordKind {
		None = 0
	}
}
