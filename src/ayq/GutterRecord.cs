using System;
using Network.Packets;

namespace ayq
{
	/// <summary>
	/// The outline gutter record (GUTS, 0x80): the size of the row and column outline gutters and
	/// the number of outline levels of each.
	/// </summary>
	internal class GutterRecord : PacketBase
	{
		private ushort rowGutter;

		private ushort columnGutter;

		private ushort rowLevels;

		private ushort columnLevels;

		internal GutterRecord()
		{
			SetPacketId(0x80);
			SetPayloadLength(8);
		}

		internal void SetRowGutter(ushort value)
		{
			rowGutter = value;
		}

		internal void SetColumnGutter(ushort value)
		{
			columnGutter = value;
		}

		internal void SetRowLevels(byte value)
		{
			rowLevels = value;
		}

		internal void SetColumnLevels(byte value)
		{
			columnLevels = value;
		}

		internal override void WriteTo(BinaryIo.ByteStreamWriter stream)
		{
			Payload = new byte[8];
			Array.Copy(BitConverter.GetBytes(rowGutter), 0, Payload, 0, 2);
			Array.Copy(BitConverter.GetBytes(columnGutter), 0, Payload, 2, 2);
			Array.Copy(BitConverter.GetBytes(rowLevels), 0, Payload, 4, 2);
			Array.Copy(BitConverter.GetBytes(columnLevels), 0, Payload, 6, 2);
			base.WriteTo(stream);
		}
	}
}
