using System;
using Network.Packets;

namespace us
{
	/// <summary>
	/// The enhanced protection of a sheet (SHEETPROTECTION, 0x867, a feature header of type 2):
	/// which actions stay allowed while the sheet is protected.
	/// </summary>
	internal class ProtectionRecord : PacketBase
	{
		internal ProtectionRecord()
		{
			SetPacketId(0x867);
		}

		/// <summary>
		/// 23 bytes: record type at 0, feature type 2 at 12, 1 at 14, the header size -1 at 15,
		/// then the allow bits at 19: objects, scenarios, format cells, columns and rows, insert
		/// columns, rows and hyperlinks, delete columns and rows, select locked cells, sort, auto
		/// filter, pivot tables and select unlocked cells (the protection's flags 1 to 15; flag 0
		/// is the sheet lock itself, which the protect record carries).
		/// </summary>
		internal void Load(qd.ClassSettings protection)
		{
			SetPayloadLength(23);
			Payload = new byte[23];
			Array.Copy(BitConverter.GetBytes((ushort)0x867), 0, Payload, 0, 2);
			Payload[12] = 2;
			Payload[14] = 1;
			Array.Copy(BitConverter.GetBytes(-1), 0, Payload, 15, 4);
			bool[] allowed = new bool[]
			{
				protection.AllowEditingObjects(), protection.AllowEditingScenarios(), protection.AllowFormattingCells(), protection.AllowFormattingColumns(), protection.AllowFormattingRows(),
				protection.AllowInsertingColumns(), protection.AllowInsertingRows(), protection.AllowInsertingHyperlinks(), protection.AllowDeletingColumns(), protection.AllowDeletingRows(),
				protection.AllowSelectingLockedCells(), protection.AllowSorting(), protection.AllowFiltering(), protection.AllowUsingPivotTables(), protection.AllowSelectingUnlockedCells()
			};
			int bits = 0;
			for (int i = 0; i < allowed.Length; i++)
			{
				if (allowed[i])
					bits |= 1 << i;
			}
			Array.Copy(BitConverter.GetBytes(bits), 0, Payload, 19, 4);
		}
	}
}
