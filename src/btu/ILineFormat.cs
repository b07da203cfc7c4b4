namespace btu
{
	/// <summary>
	/// A line of a chart (border, gridline, series line ...): how it is formatted, its color, the
	/// settings of its stroke and, for gradient lines, its gradient.
	/// </summary>
	internal interface ILineFormat
	{
		cit.TextFormatting2 Formatting { get; set; }

		System.Drawing.Color Color { get; set; }

		void SetAutoColor(bool value);

		cma.LineSettings LineStyle { get; }

		cdn.IGradientFill GradientFill { get; }
	}
}
