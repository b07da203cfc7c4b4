namespace lr {
	/// <summary>
	/// Text orientation (0 none, 1 stacked, 2 and 3 rotated), line spacing kinds, and what text
	/// does past the edge of its box.
	/// </summary>
	public enum ChannelKind {
		NoRotation = 0,
		TopToBottom = 1,
		Stacked = TopToBottom,
		CounterClockWise = 2,
		CounterClockwise = CounterClockWise,
		ClockWise = 3,
		Clockwise = ClockWise,
		Single = 4,
		OneAndHalf = 5,
		Double = 6,
		Exact = 7,
		Standard = 8,
		Top = 9,
		Overflow = 10,
		Clip = 11,
		Wrap = 12,
		Ellipsis = 13
	}
}
