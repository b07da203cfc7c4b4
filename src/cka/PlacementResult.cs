namespace cka {
	/// <summary>
	/// What a header/footer code handler reports after consuming its part of the text: go on with
	/// the rest, stop at the end of the text, or give up because the code could not be placed.
	/// </summary>
	public enum PlacementResult {
		Continue = 0,
		Stop = 1,
		Failed = 2
	}
}
