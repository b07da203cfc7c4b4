/*
 * Workbook-wide list of key/value pairs that bindings hold by reference. Both add paths match key
 * and value together, each compared without regard to case, and return the existing index on a
 * match. Equal pairs therefore share one object.
 */
using System;
using System.Collections;
using System.Reflection;
namespace PairLists2
{
	[DefaultMember("Item")]
	internal class NamePairCollection : CollectionBase
	{
		public NamePairCollection()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
		}

		// The XML readers and writer reach the pairs under these names as well.

		internal void AddPair(string key, string value, string alias) { FindOrAddPairWithAlias(key, value, alias); }

		public NamePairs.NamePair PairAt(int index)
		{
			return (NamePairs.NamePair)base.InnerList[index];
		}

		internal int FindOrAddPair(string key, string value)
		{
			for (int i = 0; i < base.Count; i++)
			{
				NamePairs.NamePair pair = (NamePairs.NamePair)base.InnerList[i];
				if (string.Compare(key, pair.Key(), true) == 0 && string.Compare(value, pair.Value(), true) == 0)
				{
					return i;
				}
			}
			NamePairs.NamePair newPair = new NamePairs.NamePair(key, value);
			base.InnerList.Add(newPair);
			return checked(base.Count - 1);
		}

		/// <summary>
		/// On a match the existing pair keeps its alias, and the given alias is stored only on a
		/// newly created pair. Example: adding ("A","x","p") and then ("a","X","q") returns the
		/// same index, and the alias stays "p".
		/// </summary>
		internal int FindOrAddPairWithAlias(string key, string value, string alias)
		{
			for (int i = 0; i < base.Count; i++)
			{
				NamePairs.NamePair pair = (NamePairs.NamePair)base.InnerList[i];
				if (string.Compare(key, pair.Key(), true) == 0 && string.Compare(value, pair.Value(), true) == 0)
				{
					return i;
				}
			}
			NamePairs.NamePair newPair = new NamePairs.NamePair(key, value);
			newPair.alias = alias;
			base.InnerList.Add(newPair);
			return checked(base.Count - 1);
		}

		internal int IndexOfPair(NamePairs.NamePair pair)
		{
			return base.InnerList.IndexOf(pair);
		}
	}
}
