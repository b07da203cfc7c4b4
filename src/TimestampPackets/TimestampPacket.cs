namespace TimestampPackets
{
	/// <summary>
	/// A cell holding TRUE or FALSE: record 4 with its column, record 15 for a cell right after
	/// the previous one, or record 10 for a formula, followed by two flag bytes and the formula.
	/// </summary>
	internal class TimestampPacket : bpa.PacketBase
	{
		internal void WriteTimestamp(bool full, Evaluation2.Cell cell, System.Collections.Hashtable lookup)
		{
			byte value = (byte)(System.Convert.ToBoolean(cell.GetValueForFormat()) ? 1 : 0);
			if (cell.IsFormula())
			{
				byte[] formula = FormulaTail(cell);
				this.RecordType = 10;
				this.Data = new byte[11 + formula.Length];
				int start = WriteCellStart(this.Data, true, cell, lookup);
				this.Data[start] = value;
				System.Array.Copy(formula, 0, this.Data, start + 3, formula.Length);
				return;
			}
			this.RecordType = full ? 4 : 15;
			this.Data = new byte[full ? 9 : 5];
			this.Data[WriteCellStart(this.Data, full, cell, lookup)] = value;
		}
	}
}
