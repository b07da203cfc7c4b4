namespace abj {
	/// <summary>
	/// Where the entry of a shape label comes from. First to Last and Unknown have the numbers of
	/// the entry's own source kinds, so those convert by a cast; anything else is Default.
	/// </summary>
	public enum RecordSource {
		Default = -1,
		First = 0,
		Last = 1,
		Unknown = 2
	}
}
