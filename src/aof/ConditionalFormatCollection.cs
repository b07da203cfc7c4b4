using System.Collections;

namespace aof
{
	/// <summary>
	/// The text boxes of a sheet (Connectors.Connector), in the order they were read; the
	/// drawing objects of the sheet (owner) hold them as well.
	/// </summary>
	public class ConditionalFormatCollection : CollectionBase
	{
		private gl.ItemList owner;

		internal ConditionalFormatCollection(gl.ItemList owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Adds a text box read for the sheet.
		/// </summary>
		internal void Add(Connectors.Connector textBox)
		{
			this.InnerList.Add(textBox);
		}
	}
}
