/*
 * Keeps named string options in insertion order and finds them by linear scan on name. AddOrUpdate
 * keeps names unique, but AddItem appends without checking. Keys is read by each item's FindIndex.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace OptionCollections
{
	[ComVisible (true)]
	[DefaultMember ("Item")]
	public class OptionCollection : CollectionBase
	{
		internal OptionCollection()
		{
			this.Keys = new ArrayList();
		}

		public int AddOrUpdate(string name, string value)
		{
			// A matching name updates that item and returns its index, so no second entry is
			// added.
			for (int num = 0; num < this.Count; num++)
			{
				if (this.GetItem(num).GetName() == name)
				{
					this.GetItem(num).SetValue(value);
					return num;
				}
			}
			// The new item gets this collection as owner, which its FindIndex relies on.
			OptionItems.OptionItem item = new OptionItems.OptionItem(this);
			item.SetName(name);
			item.SetValue(value);
			return this.InnerList.Add(item);
		}

		internal int AddItem(OptionItems.OptionItem value)
		{
			return this.InnerList.Add(value);
		}

		[SpecialName]
		public OptionItems.OptionItem GetItem(int index)
		{
			return (OptionItems.OptionItem)this.InnerList[index];
		}

		[SpecialName]
		internal OptionItems.OptionItem GetItem(string name)
		{
			return FindByName(name);
		}

		public OptionItems.OptionItem FindByName(string name)
		{
			int num;
			for (num = 0; num < this.Count; num++)
			{
				if (this.GetItem(num).GetName() == name)
				{
					break;
				}
			}
			// num equals Count only when nothing matched, e.g. three items with no match leave num
			// at 3.
			if (num == this.Count)
			{
				return null;
			}
			return this.GetItem(num);
		}

		internal ArrayList Keys;
	}
}
