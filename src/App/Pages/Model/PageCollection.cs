using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace App.Pages.Model
{
	/// <summary>
	/// Ordered slide items plus document-level data: raw fragments (written before slides), the
	/// root namespace in Label and the schema location in Name.
	/// </summary>
	[ComVisible(true)]
	[DefaultMember("Item")]
	public class PageCollection : CollectionBase
	{
		internal ArrayList RawFragments;

		internal string Label;

		internal string Name;

		/// <summary>
		/// The schema location (Name), under the name the document saver clears it by before the
		/// pages are written.
		/// </summary>
		internal string pkz
		{
			get { return Name; }
			set { Name = value; }
		}

		internal PageCollection()
		{
			RawFragments = new ArrayList();
			Name = "http://schemas.openxmlformats.org/presentationml/2006/main http://schemas.openxmlformats.org/presentationml/2006/main/pml.xsd";
		}

		/// <summary>
		/// Returns the zero-based position of the new item. Duplicates are not checked.
		/// </summary>
		internal int AddItem(App.Pages.Items.PageItem item)
		{
			InnerList.Add(item);
			return InnerList.Count - 1;
		}

		public App.Pages.Items.PageItem ItemAt(int index)
		{
			return (App.Pages.Items.PageItem)InnerList[index];
		}
	}
}
