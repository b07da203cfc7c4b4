using System;
using Network.Packets;

namespace ciq
{
	/// <summary>
	/// The merged cells record (MERGECELLS, 0xE5): a count and, per merged area, first row, last
	/// row, first column and last column. One record holds at most 1026 areas; the caller writes
	/// larger lists in slices.
	/// </summary>
	internal class ShapeGroupRecord : PacketBase
	{
		internal ShapeGroupRecord(App.Ranges2.RegionList regions)
			: this(regions, 0, regions.Count)
		{
		}

		/// <summary>
		/// The areas from index start up to, not including, end.
		/// </summary>
		internal ShapeGroupRecord(App.Ranges2.RegionList regions, int start, int end)
		{
			SetPacketId(0xE5);
			int count = Math.Max(0, end - start);
			Payload = new byte[2 + 8 * count];
			Array.Copy(BitConverter.GetBytes((ushort)count), 0, Payload, 0, 2);
			int offset = 2;
			for (int i = start; i < end; i++)
			{
				Geometry3.Extent area = regions.GetRegion(i);
				Array.Copy(BitConverter.GetBytes((ushort)area.RowStart), 0, Payload, offset, 2);
				Array.Copy(BitConverter.GetBytes((ushort)area.RowEnd), 0, Payload, offset + 2, 2);
				Array.Copy(BitConverter.GetBytes((ushort)area.ColumnStart), 0, Payload, offset + 4, 2);
				Array.Copy(BitConverter.GetBytes((ushort)area.ColumnEnd), 0, Payload, offset + 6, 2);
				offset += 8;
			}
			SetPayloadLength((short)Payload.Length);
		}
	}
}
