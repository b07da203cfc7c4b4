using System;

namespace bzj
{
	/// <summary>
	/// The data table record (566) that follows the formula of a data table's anchor cell: the
	/// table's cells, its flags and its row and column input cells.
	/// </summary>
	internal class DataTableRecord : Network.Packets.PacketBase
	{
		/// <summary>
		/// 16 bytes: the first and last rows, the first and last columns (a byte each), the flags
		/// (1 always calculated, 4 row input, 8 two inputs, 16 and 32 an input deleted), then the
		/// row and column of the row input and of the column input.
		/// </summary>
		internal DataTableRecord(Identity.ArchiveEntry table)
		{
			this.SetPacketId(566);
			this.SetPayloadLength(16);
			this.Payload = new byte[16];
			Array.Copy(BitConverter.GetBytes((ushort)table.Bounds.RowStart), 0, this.Payload, 0, 2);
			Array.Copy(BitConverter.GetBytes((ushort)table.Bounds.RowEnd), 0, this.Payload, 2, 2);
			this.Payload[4] = (byte)table.Bounds.ColumnStart;
			this.Payload[5] = (byte)table.Bounds.ColumnEnd;
			Array.Copy(BitConverter.GetBytes((ushort)table.GetFlags()), 0, this.Payload, 6, 2);
			Array.Copy(BitConverter.GetBytes((ushort)table.NameHigh), 0, this.Payload, 8, 2);
			Array.Copy(BitConverter.GetBytes((ushort)table.NameLow), 0, this.Payload, 10, 2);
			Array.Copy(BitConverter.GetBytes((ushort)table.AltNameHigh), 0, this.Payload, 12, 2);
			Array.Copy(BitConverter.GetBytes((ushort)table.AltNameLow), 0, this.Payload, 14, 2);
		}
	}
}
