using System.Collections;

namespace bgx
{
	/// <summary>
	/// The pictures of a workbook's picture stores, in store order, each wrapped as an
	/// aji.ImageItem (its data and format). Collect takes the drawing group's store, Collect the store
	/// the header and footer pictures use.
	/// </summary>
	internal class ItemList
	{
		private readonly ArrayList items = new ArrayList();

		internal ItemList()
		{
		}

		internal int Count
		{
			get { return items.Count; }
		}

		/// <summary>
		/// Wraps one stored picture.
		/// </summary>
		internal static aji.ImageItem WrapPicture(Imaging5.ImageFile file)
		{
			return new aji.ImageItem(file);
		}

		/// <summary>
		/// Adds the pictures of the workbook's drawing group.
		/// </summary>
		internal void Collect(Runtime2.Workbook2 workbook)
		{
			AddStore(workbook.DrawingGroup());
		}

		internal aji.ImageItem GetItem(int index)
		{
			return (aji.ImageItem)items[index];
		}

		private void AddStore(bgk.BlockOwner owner)
		{
			if (owner == null || owner.GetList() == null)
			{
				return;
			}
			ada.KeyIndex store = owner.GetList();
			for (int i = 0; i < store.Count; i++)
			{
				items.Add(WrapPicture(store.GetAt(i)));
			}
		}
	}
}
