namespace acl {
	/// <summary>
	/// Kind of a part of a legend entry or title text: a run of text or a line break.
	/// </summary>
	public enum LegendEntryKind {
		Text = 0,
		LineBreak = 1
	}
}
