namespace cdn
{
	/// <summary>
	/// A gradient fill: its kind, angle or path start, and its stops.
	/// </summary>
	internal interface IGradientFill
	{
		void SetGradientType(cjo.CursorNative value);

		void SetPathType(pb.ImageFormatNative value);

		int Angle { get; set; }

		global::GradientStops.GradientStopCollection GradientStops { get; }
	}
}
