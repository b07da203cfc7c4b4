namespace ej
{
	/// <summary>
	/// The linear part of a gradient (Charting4.Series2.fill): its angle in 60000ths of a degree
	/// and whether the angle scales with the shape.
	/// </summary>
	internal class LinearFill
	{
		/// <summary>The angle, in 60000ths of a degree.</summary>
		internal int angle;
		/// <summary>True when the angle is scaled with the shape.</summary>
		internal bool scaled;

		internal LinearFill()
		{
		}

		/// <summary>
		/// Copies the angle and the scaled flag of source.
		/// </summary>
		internal void CopyFrom(LinearFill source)
		{
			this.angle = source.angle;
			this.scaled = source.scaled;
		}
	}
}
