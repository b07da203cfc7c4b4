namespace App.Scoring
{
	/// <summary>
	/// One plotted point of a sparkline: where it sits along the axis and the value it is drawn
	/// with.
	/// </summary>
	internal class ScoreItem
	{
		/// <summary>
		/// Position along the axis, in pixels.
		/// </summary>
		internal float Position;

		/// <summary>
		/// The value plotted, relative to the sparkline's base value.
		/// </summary>
		internal float Value;

		internal ref float ansr => ref Position;

		internal ref float anss => ref Value;
	}
}
