namespace ku
{
	/// <summary>
	/// A comment style read from the content: its name (agmd/agme), its text (method_3), its
	/// alignment (agmf) and its direction (method_4).
	/// </summary>
	internal class StyleInfo
	{
		private string name;
		private string text;
		private bfo.AlignMode alignment;
		private bfo.Direction direction;

		internal string agmd()
		{
			return this.name;
		}

		internal void agme(string value)
		{
			this.name = value;
		}

		internal void method_3(string value)
		{
			this.text = value;
		}

		internal void agmf(bfo.AlignMode value)
		{
			this.alignment = value;
		}

		internal void method_4(bfo.Direction value)
		{
			this.direction = value;
		}
	}
}
