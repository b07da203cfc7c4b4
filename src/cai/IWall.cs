namespace cai
{
	/// <summary>
	/// A wall of a 3-D chart: its fill and border.
	/// </summary>
	internal interface IWall
	{
		alc.IArea Area { get; }

		btu.ILineFormat Border { get; }
	}
}
