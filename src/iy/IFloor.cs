namespace iy
{
	/// <summary>
	/// The floor of a 3-D chart: its fill and border.
	/// </summary>
	internal interface IFloor
	{
		alc.IArea Area { get; }

		btu.ILineFormat Border { get; }
	}
}
