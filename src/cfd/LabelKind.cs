namespace cfd {
	/// <summary>
	/// Kind of a piece of a text label while it is laid out: the whole text, one word, a line
	/// break, a formatted run, or a label whose text is filled in automatically.
	/// </summary>
	public enum LabelKind {
		Text = 0,
		Word = 1,
		LineBreak = 2,
		Run = 3,
		Auto = 4
	}
}
