using System;
using Network.Packets;

namespace avt
{
	/// <summary>
	/// The sheet background picture record (BITMAP, 0xE9). Data longer than one record goes on in
	/// CONTINUE (0x3C) records of at most 8224 bytes each.
	/// </summary>
	internal class BinaryDataRecord : PacketBase
	{
		private const int MaxPayload = 8224;

		private byte[] data;

		internal BinaryDataRecord()
		{
			SetPacketId(0xE9);
			SetPayloadLength(0);
		}

		internal void SetData(byte[] value)
		{
			data = value;
		}

		internal override void WriteTo(BinaryIo.ByteStreamWriter stream)
		{
			int offset = 0;
			int length = data == null ? 0 : data.Length;
			short id = 0xE9;
			do
			{
				int count = Math.Min(MaxPayload, length - offset);
				byte[] record = new byte[4 + count];
				Array.Copy(BitConverter.GetBytes(id), 0, record, 0, 2);
				Array.Copy(BitConverter.GetBytes((ushort)count), 0, record, 2, 2);
				if (count > 0)
					Array.Copy(data, offset, record, 4, count);
				stream.WriteBuffer(record);
				offset += count;
				id = 0x3C;
			}
			while (offset < length);
		}
	}
}
