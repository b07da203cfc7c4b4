namespace civ {
	/// <summary>
	/// How a text run is laid out: drawn (Padding) or left out (Hidden).
	/// </summary>
	internal enum RunVisibility {
		Padding,
		Hidden
	}
}
