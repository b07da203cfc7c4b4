using System;
using System.Collections;
using Network.Packets;

namespace asd
{
	/// <summary>
	/// The selection of one pane of a sheet window (SELECTION, 0x1D): the pane number, the active
	/// cell, the index of the area holding it and the selected areas, each as rows and columns
	/// (columns cut to a byte).
	/// </summary>
	internal class ScenarioRecord : PacketBase
	{
		/// <summary>
		/// As many areas as fit in one record of 8224 bytes: 9 fixed bytes and 6 per area.
		/// </summary>
		private const int MaxAreas = (8224 - 9) / 6;

		internal ScenarioRecord()
		{
			SetPacketId(0x1D);
		}

		/// <summary>
		/// Byte 0 is the pane, then the active row and column, the active area index and the area
		/// count (two bytes each); each area is first and last row (two bytes each) and first and
		/// last column (one byte each). A pane without areas gets the active cell as its area.
		/// </summary>
		internal void Load(bbx.GroupInfo pane)
		{
			ArrayList areas = pane.Areas();
			int count = areas == null ? 0 : areas.Count;
			if (count > MaxAreas)
				count = MaxAreas;
			int active = pane.ActiveAreaIndex();
			if (active < 0 || active >= Math.Max(count, 1))
				active = 0;
			Payload = new byte[9 + Math.Max(count, 1) * 6];
			SetPayloadLength((short)Payload.Length);
			Payload[0] = (byte)pane.PaneKind();
			Array.Copy(BitConverter.GetBytes((ushort)pane.ActiveRow()), 0, Payload, 1, 2);
			Array.Copy(BitConverter.GetBytes((ushort)pane.ActiveColumn()), 0, Payload, 3, 2);
			Array.Copy(BitConverter.GetBytes((ushort)active), 0, Payload, 5, 2);
			Array.Copy(BitConverter.GetBytes((ushort)Math.Max(count, 1)), 0, Payload, 7, 2);
			int offset = 9;
			if (count == 0)
			{
				WriteArea(offset, pane.ActiveRow(), pane.ActiveRow(), pane.ActiveColumn(), pane.ActiveColumn());
				return;
			}
			for (int i = 0; i < count; i++)
			{
				Geometry3.Extent area = (Geometry3.Extent)areas[i];
				WriteArea(offset, area.RowStart, area.RowEnd, area.ColumnStart, area.ColumnEnd);
				offset += 6;
			}
		}

		private void WriteArea(int offset, int firstRow, int lastRow, int firstColumn, int lastColumn)
		{
			Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, Payload, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, Payload, offset + 2, 2);
			Payload[offset + 4] = (byte)firstColumn;
			Payload[offset + 5] = (byte)lastColumn;
		}
	}
}
