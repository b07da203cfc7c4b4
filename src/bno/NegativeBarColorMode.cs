namespace bno
{
	/// <summary>
	/// Whether a data bar's negative bars take the positive bars' fill or border colour: Open (a
	/// colour of their own, 0; the writer's Automatic) or Close (the same colour, 1; the writer's
	/// Custom).
	/// </summary>
	internal enum NegativeBarColorMode
	{
		Open = 0,
		Close = 1,
		Automatic = Open,
		Custom = Close,
	}
}
