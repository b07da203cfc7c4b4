namespace Keys
{
	/// <summary>
	/// A named cell style as read from a style sheet: its name (Key), the index of the format it
	/// uses (ItemId) and its outline level (ItemLevel).
	/// </summary>
	internal class ItemRef
	{
		internal string Key;
		internal int ItemId;
		internal int ItemLevel;
	}
}
