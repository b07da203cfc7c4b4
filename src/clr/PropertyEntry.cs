namespace clr
{
	/// <summary>
	/// One value of a property bag and its key.
	/// </summary>
	internal class PropertyEntry
	{
		internal ckt.ExtensionKey Key;
		internal object Value;

		internal PropertyEntry(ckt.ExtensionKey key, object value)
		{
			this.Key = key;
			this.Value = value;
		}
	}
}
