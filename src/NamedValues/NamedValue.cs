/*
 * Holds a named long value. The copy constructor duplicates the name and value and sets IsCopy;
 * ShapeBuilder.CloneEntries uses it so each builder gets its own objects.
 */
namespace NamedValues
{
	internal class NamedValue
	{
		internal string Name;

		private long value;

		internal bool IsCopy;

		[System.Runtime.CompilerServices.SpecialName]
		public long GetValue()
		{
			return this.value;
		}

		internal NamedValue(string key, long val)
		{
			this.Name = key;
			this.value = val;
		}

		internal NamedValue(NamedValue modif)
		{
			this.Name = modif.Name;
			this.value = modif.value;
			this.IsCopy = true;
		}
	}
}
