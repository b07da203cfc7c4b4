using System;

namespace ItemDataPackets
{
	/// <summary>
	/// The stored payload of a table column (record 351): one flag byte, the length as a 32-bit
	/// value, then the bytes, as App.Packets2.PacketReader reads them into rawPayload.
	/// </summary>
	internal class ItemDataPacket : bpa.PacketBase
	{
		internal ItemDataPacket(Documents.SheetItem item)
		{
			this.lht = 351;
			this.lhs = Pack(item.rawPayload);
		}

		/// <summary>
		/// The byte layout shared with the column's blob record.
		/// </summary>
		internal static byte[] Pack(byte[] data)
		{
			byte[] body = new byte[5 + data.Length];
			body[0] = 0;
			Array.Copy(BitConverter.GetBytes(data.Length), 0, body, 1, 4);
			Array.Copy(data, 0, body, 5, data.Length);
			return body;
		}
	}
}
