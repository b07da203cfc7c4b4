using System.Collections;

namespace cew
{
	/// <summary>
	/// The check boxes of a sheet (Checkboxes.CheckBoxField), in the order they were read; the
	/// drawing objects of the sheet (owner) hold them as well.
	/// </summary>
	public class SparklineCollection : CollectionBase
	{
		private gl.ItemList owner;

		internal SparklineCollection(gl.ItemList owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Adds a check box read for the sheet.
		/// </summary>
		internal void Add(Checkboxes.CheckBoxField checkBox)
		{
			this.InnerList.Add(checkBox);
		}
	}
}
