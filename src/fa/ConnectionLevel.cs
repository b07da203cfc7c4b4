namespace fa {
	/// <summary>
	/// How the pixels of an image are encoded in a PDF stream: not at all, deflated, as JPEG or as
	/// JPEG 2000; Binary and Gray are the pixel kinds of an extension-filtered image.
	/// </summary>
	public enum ConnectionLevel {
		None = 0,
		Flate = 1,
		Dct = 2,
		Jpx = 3,
		Binary = 4,
		Gray = 5
	}
}
