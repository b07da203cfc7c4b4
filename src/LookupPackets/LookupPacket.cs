namespace LookupPackets
{
	/// <summary>
	/// A cell holding an entry of the shared string table: record 7 with its column, or record 18
	/// for a cell right after the previous one, then the entry's index. Text that is not in the
	/// table is written in place instead (record 6 or 17).
	/// </summary>
	internal class LookupPacket : bpa.PacketBase
	{
		internal void WriteLookupId(bool full, Evaluation2.Cell cell, System.Collections.Hashtable lookup)
		{
			double value;
			cell.ParseNumericValue(out value);
			int index = (int)value;
			if (index < 0)
			{
				string text = System.Convert.ToString(cell.GetValueForFormat());
				if (text == null)
				{
					text = "";
				}
				this.RecordType = full ? 6 : 17;
				this.Data = new byte[(full ? 8 : 4) + 4 + text.Length * 2];
				int offset = WriteCellStart(this.Data, full, cell, lookup);
				Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, text);
				return;
			}
			this.RecordType = full ? 7 : 18;
			this.Data = new byte[full ? 12 : 8];
			System.Array.Copy(System.BitConverter.GetBytes(index), 0, this.Data, WriteCellStart(this.Data, full, cell, lookup), 4);
		}
	}
}
