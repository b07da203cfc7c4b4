namespace cea
{
	/// <summary>
	/// The tick labels of an axis: font, color, rotation, offset and number format.
	/// </summary>
	internal interface ITickLabels
	{
		System.Drawing.Font Font { get; set; }

		System.Drawing.Color FontColor { get; set; }

		int Rotation { get; set; }

		int Offset { get; set; }

		bool LinkedSource { get; set; }

		void SetNumberFormat(string value);
	}
}
