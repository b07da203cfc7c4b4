namespace bhr {
	/// <summary>
	/// Kind of a run of laid-out text: a piece of text (named txt by the flow layout and
	/// Formatted by the exporter), an empty run, a line break (gap), or a run of characters of
	/// another script (charset) that is measured and broken on its own.
	/// </summary>
	public enum RunKind {
		Text = 0,
		txt = Text,
		Formatted = Text,
		Empty = 1,
		gap = 2,
		charset = 3
	}
}
