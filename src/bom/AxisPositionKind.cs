namespace bom
{
	/// <summary>
	/// Background mode of chart text: 0 automatic, 1 opaque, 2 transparent (the text record stores 2
	/// for opaque and 1 for transparent).
	/// </summary>
	public enum AxisPositionKind
	{
		Opaque = 1,
		Transparent = 2
	}
}
