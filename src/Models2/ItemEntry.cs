namespace Models2
{
	/// <summary>
	/// An embedded or linked media item of a sheet as the exporters collect it: the item, the
	/// file name it is stored under (Tag), the relationship id made for it (Description), the id
	/// the item had when it was read (lib) and the prefix of the sheet that owns it (Owner).
	/// </summary>
	internal class ItemEntry
	{
		internal Media.MediaItem Item;
		internal string Tag;
		internal string Description;
		internal string lib;
		internal string Owner;
	}
}
