using System;

namespace Packets.ItemUpdate
{
	/// <summary>
	/// The pivot field record (177): the axis the field is on, its subtotal count and bits, the
	/// number of item records that follow, and the field's name.
	/// </summary>
	internal class ItemUpdatePacket : Network.Packets.PacketBase
	{
		internal ItemUpdatePacket()
		{
			SetPacketId(177);
		}

		/// <summary>
		/// Axis bits: 1 row, 2 column, 4 page, 8 data (also set for a locked field). The item
		/// count is what CellGroup.EmitStyles writes after this record: one per item, then one per
		/// subtotal bit.
		/// </summary>
		internal void SerializeItemUpdate(App.Records.Mask flags)
		{
			Sessions.TreeItem field = flags.Source;
			int axis = 0;
			switch (field.Kind)
			{
				case Axes2.AxisKind.Row:
					axis = 1;
					break;
				case Axes2.AxisKind.Column:
					axis = 2;
					break;
				case Axes2.AxisKind.Page:
					axis = 4;
					break;
				case Axes2.AxisKind.Data:
					axis = 8;
					break;
			}
			if (field.IsLocked())
			{
				axis |= 8;
			}
			int length = 10 + App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(flags.Label);
			Payload = new byte[length];
			SetPayloadLength((short)length);
			Array.Copy(BitConverter.GetBytes((ushort)axis), 0, Payload, 0, 2);
			Array.Copy(BitConverter.GetBytes(flags.BitCount()), 0, Payload, 2, 2);
			Array.Copy(BitConverter.GetBytes(flags.Bits), 0, Payload, 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)CountItemRecords(field)), 0, Payload, 6, 2);
			if (flags.Label == null)
			{
				Array.Copy(BitConverter.GetBytes(ushort.MaxValue), 0, Payload, 8, 2);
				return;
			}
			Array.Copy(BitConverter.GetBytes((ushort)flags.Label.Length), 0, Payload, 8, 2);
			aon.StringEncoder.WriteFlaggedString(Payload, 10, flags.Label);
		}

		private static int CountItemRecords(Sessions.TreeItem field)
		{
			if (field.ChildItems == null || field.ChildItems.CellCount() == 0)
			{
				return 0;
			}
			int count = field.ChildItems.CellCount();
			if (field.IsChecked() && (field.BasicFlags.Bits & 1) != 0)
			{
				return count + 1;
			}
			if (field.HasFlag(Flags3.AccessFlag.Default))
			{
				return count;
			}
			for (int bit = 1; bit < 14; bit++)
			{
				if ((field.BasicFlags.Bits >> bit & 1) != 0)
				{
					count++;
				}
			}
			return count;
		}
	}
}
