namespace ap
{
	/// <summary>
	/// A data point of a chart series as the chart builder fills it: its values, how each value
	/// was read (blank, error, interpolated), number formats, bubble size, explosion and the
	/// formats of its area, border, marker and labels.
	/// </summary>
	internal interface IPoint
	{
		double YValue { get; }

		double XValue { get; set; }

		double Explosion { get; set; }

		alc.IArea Area { get; }

		btu.ILineFormat Border { get; }

		byi.IDataPointMarker Marker { get; }

		ael.IDataLabel DataLabels { get; }

		void SetValueObject(object value);

		void SetValueKind(ard.FrameNative value);

		void SetXValueObject(object value);

		void SetXValueKind(ard.FrameNative value);

		void SetNumberFormat(string value);

		void SetNumberFormatLinked(bool value);

		void SetXNumberFormat(string value);

		void SetXNumberFormatLinked(bool value);

		void SetBubbleSize(double value);

		void SetBubbleNumberFormat(string value);

		void SetBubbleNumberFormatLinked(bool value);

		void SetBlank(bool value);

		void SetXBlank(bool value);

		void SetError(bool value);

		void SetXError(bool value);

		void SetInterpolated(bool value);

		void SetShadowed(bool value);

		/// <summary>
		/// True when the point has no usable value, so a fit leaves it out.
		/// </summary>
		bool IsSkipped();

		/// <summary>
		/// True for a blank value: the point is not plotted.
		/// </summary>
		bool imethod_0();

		/// <summary>
		/// True when the value or the X value is blank.
		/// </summary>
		bool imethod_2();

		/// <summary>
		/// True for an error value.
		/// </summary>
		bool imethod_6();
	}
}
