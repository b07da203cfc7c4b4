namespace aqd
{
	/// <summary>
	/// Kind of an element record written by the layout and report writers: text, break, font, paragraph and
	/// the other format elements, the border edges, a container and a value.
	/// </summary>
	public enum ElementKind
	{
		Text,
		Break,
		Font,
		Paragraph,
		Alignment,
		Border,
		Fill,
		Margin,
		Padding,
		Size,
		Position,
		Color,
		Separator,
		Shadow,
		Image,
		Style,
		left,
		right,
		top,
		bottom,
		diagDown,
		diagUp,
		horizontal,
		vertical,
		outline,
		inside,
		insideHorizontal,
		insideVertical,
		diagonal,
		start,
		end,
		none,
		Container,
		Value,
	}
}
