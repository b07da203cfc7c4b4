using System;
using System.Collections;

namespace NamePackets
{
	/// <summary>
	/// One string of the binary shared string part (record 19): a flag byte, the text as a
	/// length-prefixed string and, for formatted text, the runs: their number, then each run's
	/// first character and font index, two bytes each. The writer reuses one packet for every
	/// string.
	/// </summary>
	internal class NameListPacket : bpa.PacketBase
	{
		internal NameListPacket()
		{
			this.lht = 19;
		}

		/// <summary>
		/// A string without formatting.
		/// </summary>
		internal void WriteName(string text)
		{
			this.Build(text, null);
		}

		/// <summary>
		/// A formatted string: the runs come from the map's packed runs when it has them, else from
		/// its segments, whose fonts are looked up (or added) in the workbook's font list.
		/// </summary>
		internal void WriteEntries(Segments.SegmentMap map, Metadata7.Workbook2 workbook)
		{
			ArrayList runs = new ArrayList();
			if (map.HasRunData)
			{
				byte[] data = map.RunData;
				for (int offset = 0; offset + 4 <= data.Length; offset += 4)
				{
					int position = BitConverter.ToUInt16(data, offset);
					int font = BitConverter.ToUInt16(data, offset + 2);
					runs.Add(new int[] { position, font });
				}
			}
			else if (map.Segments != null)
			{
				foreach (global::Spreadsheet.Columns.ColumnInfo segment in map.Segments)
				{
					int font = workbook.GetCore().AddFont(segment.GetStyle());
					runs.Add(new int[] { segment.GetStartIndex(), font });
				}
			}
			this.Build(map.Name, runs.Count == 0 ? null : runs);
		}

		private void Build(string text, ArrayList runs)
		{
			if (text == null)
			{
				text = "";
			}
			int size = 1 + 4 + text.Length * 2;
			if (runs != null)
			{
				size += 4 + runs.Count * 4;
			}
			this.lhs = new byte[size];
			this.lhs[0] = (byte)(runs != null ? 1 : 0);
			int offset = 1;
			Array.Copy(BitConverter.GetBytes(text.Length), 0, this.lhs, offset, 4);
			offset += 4;
			byte[] chars = System.Text.Encoding.Unicode.GetBytes(text);
			Array.Copy(chars, 0, this.lhs, offset, chars.Length);
			offset += chars.Length;
			if (runs == null)
			{
				return;
			}
			Array.Copy(BitConverter.GetBytes(runs.Count), 0, this.lhs, offset, 4);
			offset += 4;
			foreach (int[] run in runs)
			{
				// The font list of the binary part has no gap at 4, as the packed runs of the
				// older format do: 6 there is 5 here (as Segments.SegmentMap.GetSegments reads it).
				int font = run[1] > 4 ? run[1] - 1 : run[1];
				Array.Copy(BitConverter.GetBytes((ushort)run[0]), 0, this.lhs, offset, 2);
				Array.Copy(BitConverter.GetBytes((ushort)font), 0, this.lhs, offset + 2, 2);
				offset += 4;
			}
		}
	}
}
