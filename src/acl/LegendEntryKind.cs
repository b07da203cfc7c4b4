namespace acl {
	/// <summary>
	/// Kind of a part of a legend entry or title text: a run of text, a line break, or a piece of
	/// superscript or subscript text.
	/// </summary>
	public enum LegendEntryKind {
		Text = 0,
		kText = Text,
		LineBreak = 1,
		kNewLine = LineBreak,
		kSuperSubScriptPiece = 2
	}
}
