/*
 * The children of one LabelItem. AddLabel builds a new item with that item as parent, while Add
 * stores an item made elsewhere unchanged.
 */
using System.Collections;
using Charting.LabelItems;

namespace Charting.Labels
{
	internal class LabelCollection : CollectionBase, aoc.DataPointList
	{
		private LabelItem _parent;

		internal LabelCollection(LabelItem parent)
		{
			_parent = parent;
		}
		/// <summary>
		/// Adds a label made elsewhere.
		/// </summary>
		public void Add(bem.CategoryItem item)
		{
			// Adding through InnerList skips CollectionBase's OnInsert and OnValidate hooks.
			InnerList.Add(item);
		}

		public bem.CategoryItem this[int index]
		{
			get { return (bem.CategoryItem)InnerList[index]; }
		}
		public bem.CategoryItem AddLabel(object value)
		{
			LabelItem lb = new LabelItem(_parent, value);
			InnerList.Add(lb);
			return lb;
		}
	}
}
