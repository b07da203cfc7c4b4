using System.Collections;

namespace bsj
{
	/// <summary>
	/// The custom properties of a sheet (byq.AttachmentData: a name and a text value), in the
	/// order they were added.
	/// </summary>
	public class NoteSettings : CollectionBase
	{
		internal NoteSettings()
		{
		}

		internal byq.AttachmentData GetAt(int index)
		{
			return (byq.AttachmentData)this.InnerList[index];
		}

		/// <summary>
		/// Adds a property with its name and text value.
		/// </summary>
		internal void Add(string name, string value)
		{
			this.InnerList.Add(new byq.AttachmentData(name, value));
		}
	}
}
