namespace mc {
	/// <summary>
	/// Which way the two colours of a preset gradient run: from the start edge, from the end edge,
	/// out from the centre, or in to the centre.
	/// </summary>
	public enum GradientDirection {
		FromStart = 0,
		FromEnd = 1,
		FromCenter = 2,
		ToCenter = 3
	}
}
