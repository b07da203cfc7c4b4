using System.Drawing;

namespace ajn
{
	/// <summary>
	/// A legend entry as the chart builder sets it up: its font and whether it was deleted.
	/// </summary>
	internal interface ISeries
	{
		Font Font { get; set; }

		Color FontColor { get; set; }

		bool IsDeleted { get; set; }
	}
}
