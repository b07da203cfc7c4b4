using System;

namespace Packets
{
	/// <summary>
	/// A differential format record (0x088D) of the binary file: the future record header, then
	/// the format's properties as GameNetworking.ItemListPacket builds them for the binary
	/// workbook format, which stores them the same way.
	/// </summary>
	internal class PacketBuilder : Network.Packets.PacketBase
	{
		internal PacketBuilder()
		{
			SetPacketId(0x088D);
		}

		/// <summary>
		/// 12 header bytes (the record id again, then zeros), then the property list; a style
		/// with no properties gets an empty list (its 6-byte head).
		/// </summary>
		internal void WritePacket(Formatting3.CellStyle style, bool isDefault, Metadata7.Workbook2 workbook)
		{
			GameNetworking.ItemListPacket properties = new GameNetworking.ItemListPacket();
			properties.BuildItemList(style, isDefault, workbook);
			byte[] list = properties.Data != null ? properties.Data : new byte[6];
			byte[] payload = new byte[12 + list.Length];
			Array.Copy(BitConverter.GetBytes((ushort)0x088D), 0, payload, 0, 2);
			Array.Copy(list, 0, payload, 12, list.Length);
			this.SetPayload(payload);
		}
	}
}
