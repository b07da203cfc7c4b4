/*
 * A named option stores its value as an object and reads it back as a string. Each item keeps its
 * owning collection and finds its SearchKey within that collection's Keys list.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

using System.Runtime.CompilerServices;

namespace OptionItems
{
	[ComVisible (true)]
	public class OptionItem
	{
		internal OptionItem(OptionCollections.OptionCollection owner)
		{
			this.Index = -1;
			this.Owner = owner;
			this.Children = new ArrayList();
			this.SearchKey = Config2.FeatureFlags.atbh(22682);
		}

		[SpecialName]
		internal int FindIndex()
		{
			// Returns the position of the first Keys entry equal to SearchKey, or -1 when there is
			// none or Keys is empty.
			ArrayList keys = this.Owner.Keys;
			int num;
			for (num = 0; num < keys.Count; num++)
			{
				string text = (string)keys[num];
				if (this.SearchKey == text)
				{
					break;
				}
			}
			if (num >= keys.Count)
			{
				num = -1;
			}
			return num;
		}

		[SpecialName]
		public string GetName()
		{
			return this.name;
		}

		[SpecialName]
		public void SetName(string value)
		{
			this.name = value;
		}

		[SpecialName]
		public string GetValue()
		{
			// An unset value reads as an empty string, so this never returns null.
			return (this.value != null) ? this.value.ToString() : "";
		}

		[SpecialName]
		public void SetValue(string value)
		{
			this.value = value;
		}

		internal string SearchKey;

		internal int Index;

		internal string Label;

		internal ArrayList Children;

		internal string Description;

		private string name;

		private object value;

		internal OptionCollections.OptionCollection Owner;
	}
}
