namespace ku
{
	/// <summary>
	/// A comment style read from the content: its name (GetName/SetName), its text (method_3), its
	/// alignment (SetAlignment) and its direction (method_4).
	/// </summary>
	internal class StyleInfo
	{
		private string name;
		private string text;
		private bfo.AlignMode alignment;
		private bfo.Direction direction;

		internal string GetName()
		{
			return this.name;
		}

		internal void SetName(string value)
		{
			this.name = value;
		}

		internal void SetText(string value)
		{
			this.text = value;
		}

		internal void SetAlignment(bfo.AlignMode value)
		{
			this.alignment = value;
		}

		internal void SetDirection(bfo.Direction value)
		{
			this.direction = value;
		}
	}
}
