namespace bxa {
	/// <summary>
	/// The resource list of a PDF page an object is named in. GraphicsState, ONLY_BRUSH and
	/// ONLY_ARGS are the names the graphics state, pattern and image objects give their own lists.
	/// </summary>
	public enum RecordKind {
		Font = 0,
		ExtGState = 1,
		Pattern = 2,
		Shading = 3,
		XObject = 4,
		GraphicsState = Shading,
		ONLY_BRUSH = Pattern,
		ONLY_ARGS = XObject
	}
}
