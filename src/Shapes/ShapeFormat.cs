namespace Shapes
{
	/// <summary>
	/// Stroke format of a chart line as set for a custom-formatted axis or gridline: its width in
	/// pixels, kept in the line's settings.
	/// </summary>
	internal class ShapeFormat
	{
		private cma.LineSettings settings;

		internal ShapeFormat(cma.LineSettings settings)
		{
			this.settings = settings;
		}

		internal int Width
		{
			get { return (int)System.Math.Round(settings.Width); }
			set { settings.Width = value; }
		}
	}
}
