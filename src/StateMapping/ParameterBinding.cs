/*
 * Belongs to one column section and carries enabled and locked flags, its own entry collection and
 * a reference to a shared workbook pair. PairName and PairValue read through that pair, so SetPair
 * or ResolvePair must run first.
 */
using System.Runtime.InteropServices;
namespace StateMapping
{
	[ComVisible(true)]
	public class ParameterBinding
	{
		private ColumnSets.ColumnSet owner = null;

		private bool enabled;

		private bool locked;

		private NamePairs.NamePair pair = null;

		private EntryLists.EntryCollection values;

		internal ParameterBinding(ColumnSets.ColumnSet owner)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			this.owner = owner;
			this.values = new EntryLists.EntryCollection();
		}

		// The XML reader sets the binding under these names as well.

		public bool Enabled()
		{
			return this.enabled;
		}

		public void SetEnabled(bool value)
		{
			this.enabled = value;
		}

		internal bool Locked()
		{
			return this.locked;
		}

		internal void SetLocked(bool value)
		{
			this.locked = value;
		}

		internal NamePairs.NamePair Pair()
		{
			return this.pair;
		}

		internal void SetPair(NamePairs.NamePair value)
		{
			this.pair = value;
		}

		public EntryLists.EntryCollection Values()
		{
			return this.values;
		}

		/// <summary>
		/// Stores the given collection itself, which then replaces the one made in the constructor.
		/// </summary>
		public void SetValues(EntryLists.EntryCollection value)
		{
			this.values = value;
		}

		public string PairName()
		{
			return this.pair.Key();
		}

		public string PairValue()
		{
			return this.pair.Value();
		}

		/// <summary>
		/// Climbs from section to collection, sheet and workbook to find or add the pair. Two
		/// bindings resolving an equal name and value, ignoring case, therefore share one pair.
		/// </summary>
		public void ResolvePair(string name, string value)
		{
			Runtime2.Workbook2 book = this.owner.Owner().Sheet().Book();
			int index = book.GetNamePairs().FindOrAddPair(name, value);
			this.pair = book.GetNamePairs().PairAt(index);
		}
	}
}
