using System;

namespace arb {
	internal class RowInfoRecord : Network.Packets.PacketBase {
		internal RowInfoRecord(cnu.AlgorithmKind workbook) {
			SetPacketId(26);
			Opcode = workbook;
		}

		/// <summary>
		/// Uses the same layout as the column record: a 2-byte count, then 6 bytes per entry,
		/// ordered by ItemComparer. Each field is cast to ushort, so a span end of 1048575 is
		/// written as 65535.
		/// </summary>
		internal void WriteRows(bei.RowSpanCollection rowbreakentries) {
			if (Config2.FeatureFlags.atbg(7124)) {
				int count = rowbreakentries.Count;
				SetPayloadLength((short)(2 + 6 * count));
				Payload = new byte[(int)GetPayloadLength()];
				Array.Copy(BitConverter.GetBytes(count), 0, Payload, 0, 2);
				System.Collections.SortedList sortedList = new System.Collections.SortedList(new Sorting4.ItemComparer());
				int cnt;
				for (cnt = 0; cnt < count; cnt++) {
					Bounds.BoundLimit val = rowbreakentries[cnt];
					sortedList.Add(val, val);
				}
				cnt = 0;
				foreach (Bounds.BoundLimit item in sortedList.Values) {
					Array.Copy(BitConverter.GetBytes((ushort)item.BaseValue()), 0, Payload, 6 * cnt + 2, 2);
					Array.Copy(BitConverter.GetBytes((ushort)item.UpperValue()), 0, Payload, 6 * cnt + 4, 2);
					Array.Copy(BitConverter.GetBytes((ushort)item.MaxValue()), 0, Payload, 6 * cnt + 6, 2);
					cnt++;
				}
			}
		}
	}
}
