using System;
using Network.Packets;

namespace cby
{
	/// <summary>
	/// The record that opens a sheet's data validations (DVAL, 0x1B2): flags, the position of the
	/// input box, the drop-down object (none) and the number of validation records that follow.
	/// </summary>
	internal class PageBreakListRecord : PacketBase
	{
		internal PageBreakListRecord()
		{
			SetPacketId(0x1B2);
		}

		/// <summary>
		/// Counts the validations that get a record (those changed from the defaults and covering
		/// at least one area) and builds the 18-byte payload; false when there is none.
		/// </summary>
		internal bool Prepare(Ranges3.RangeGroupList validations)
		{
			int count = 0;
			for (int i = 0; i < validations.Count; i++)
			{
				Spreadsheet8.CellValue validation = validations.GetItem(i);
				if (validation.IsClean())
					continue;
				foreach (object range in validation.Ranges())
				{
					if (range is Geometry3.Extent)
					{
						count++;
						break;
					}
				}
			}
			if (count == 0)
				return false;
			Payload = new byte[18];
			SetPayloadLength(18);
			Array.Copy(BitConverter.GetBytes(-1), 0, Payload, 10, 4);
			Array.Copy(BitConverter.GetBytes(count), 0, Payload, 14, 4);
			return true;
		}
	}
}
