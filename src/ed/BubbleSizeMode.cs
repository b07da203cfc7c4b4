namespace ed {
	/// <summary>
	/// What the size value of a bubble sets: its area or its width.
	/// </summary>
	public enum BubbleSizeMode {
		Area = 0,
		Width = 1
	}
}
