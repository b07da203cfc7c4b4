namespace ItemBlobPackets
{
	/// <summary>
	/// The stored raw data of a table column (record 352), laid out as its payload record; the
	/// reader keeps it in rawData.
	/// </summary>
	internal class ItemBlobPacket : bpa.PacketBase
	{
		internal ItemBlobPacket(Documents.SheetItem item)
		{
			this.lht = 352;
			this.lhs = ItemDataPackets.ItemDataPacket.Pack(item.rawData);
		}
	}
}
