using System;

namespace ckk {
	internal class ColInfoRecord : Network.Packets.PacketBase {
		internal ColInfoRecord(cnu.AlgorithmKind workbook) {
			SetPacketId(27);
			Opcode = workbook;
		}

		/// <summary>
		/// The payload is the low two bytes of the count, then 6 bytes per entry: column, first row
		/// and last row, each 16-bit little-endian. Example: 3 entries give 20 bytes. Entries are
		/// ordered by OffsetComparer, and SortedList throws if two entries compare as equal.
		/// </summary>
		internal void WriteColumns(App.ColumnSpans.ColumnSpanCollection colbreakentries) {
			if (Config2.FeatureFlags.atbg(7116)) {
				int count = colbreakentries.Count;
				SetPayloadLength((short)(2 + 6 * count));
				Payload = new byte[(int)GetPayloadLength()];
				Array.Copy(BitConverter.GetBytes(count), 0, Payload, 0, 2);
				System.Collections.SortedList sortedList = new System.Collections.SortedList(new App.Sorting3.OffsetComparer());
				int cnt;
				for (cnt = 0; cnt < count; cnt++) {
					Limits.RangeLimit val = colbreakentries[cnt];
					sortedList.Add(val, val);
				}
				cnt = 0;
				foreach (Limits.RangeLimit item in sortedList.Values) {
					Array.Copy(BitConverter.GetBytes((ushort)item.BaseValue()), 0, Payload, 6 * cnt + 2, 2);
					Array.Copy(BitConverter.GetBytes(item.UpperValue()), 0, Payload, 6 * cnt + 4, 2);
					Array.Copy(BitConverter.GetBytes(item.MaxValue()), 0, Payload, 6 * cnt + 6, 2);
					cnt++;
				}
			}
		}
	}
}
