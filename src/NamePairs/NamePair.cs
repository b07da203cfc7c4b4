/*
 * Holds a key and value fixed at construction, plus an internal alias field that stays null unless
 * it is assigned after creation.
 */
namespace NamePairs
{
	internal class NamePair
	{
		private string key;

		private string value = null;

		internal string alias = null;

		internal NamePair(string key, string value)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			this.key = key;
			this.value = value;
		}

		public string Key()
		{
			return this.key;
		}

		public string Value()
		{
			return this.value;
		}
	}
}
