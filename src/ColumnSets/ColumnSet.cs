/*
 * Represents one column section of a sheet layout, spanning a start and an end, with an ordered
 * list of parameter bindings. AddBindingByName goes from the owning collection to its sheet's
 * workbook, so each binding points at a pair in the workbook's shared list. Bindings whose name
 * and value match without regard to case reach the same pair object.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
namespace ColumnSets
{
	[DefaultMember("Item"), ComVisible(true)]
	public class ColumnSet : CollectionBase
	{
		private Layouts.ColumnSetCollection owner;

		private int start;

		private int end;

		internal Layouts.ColumnSetCollection Owner()
		{
			return this.owner;
		}

		internal ColumnSet(Layouts.ColumnSetCollection owner, int start, int end)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			this.owner = owner;
			this.start = start;
			this.end = end;
		}

		public int Start()
		{
			return this.start;
		}

		public int End()
		{
			return this.end;
		}

		public StateMapping.ParameterBinding GetBinding(int index)
		{
			return (StateMapping.ParameterBinding)base.InnerList[index];
		}

		/// <summary>
		/// Returns the new binding's index. A binding is always appended, even when one already
		/// references the same pair, because only the pair is deduplicated.
		/// </summary>
		public int AddBindingByName(string name, string value)
		{
			Runtime2.Workbook2 book = this.owner.Sheet().Book();
			int index = book.GetNamePairs().FindOrAddPair(name, value);
			NamePairs.NamePair pair = book.GetNamePairs().PairAt(index);
			StateMapping.ParameterBinding binding = new StateMapping.ParameterBinding(this);
			binding.SetPair(pair);
			base.InnerList.Add(binding);
			return checked(base.Count - 1);
		}

		internal int AddBinding(StateMapping.ParameterBinding binding)
		{
			base.InnerList.Add(binding);
			return checked(base.Count - 1);
		}
	}
}
