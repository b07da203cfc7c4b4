namespace cnr
{
	/// <summary>
	/// Reading order of text: from the context, left to right or right to left.
	/// </summary>
	public enum ReadingOrder
	{
		Context = 0,
		LeftToRight = 1,
		RightToLeft = 2,
	}
}
