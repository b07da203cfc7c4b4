namespace DoublePackets
{
	/// <summary>
	/// A cell holding a number: the 4-byte RK form (record 2, or 13 right after the previous
	/// cell) when the number fits it, else the full double (record 5, or 16); a formula with a
	/// number result is record 9, followed by two flag bytes and the formula.
	/// </summary>
	internal class DoublePacket : bpa.PacketBase
	{
		internal void WriteDoubleValue(bool full, Evaluation2.Cell cell, System.Collections.Hashtable lookup)
		{
			if (cell.IsFormula())
			{
				byte[] formula = FormulaTail(cell);
				this.RecordType = 9;
				this.Data = new byte[18 + formula.Length];
				int start = WriteCellStart(this.Data, true, cell, lookup);
				System.Array.Copy(System.BitConverter.GetBytes(cell.GetDoubleValue()), 0, this.Data, start, 8);
				System.Array.Copy(formula, 0, this.Data, start + 10, formula.Length);
				return;
			}
			double value;
			acn.CellKind kind = cell.ParseNumericValue(out value);
			if (kind == acn.CellKind.RkNumber)
			{
				this.RecordType = full ? 2 : 13;
				this.Data = new byte[full ? 12 : 8];
				System.Array.Copy(Numerics.DoubleEncoder.EncodeDouble(value), 0, this.Data, WriteCellStart(this.Data, full, cell, lookup), 4);
				return;
			}
			this.RecordType = full ? 5 : 16;
			this.Data = new byte[full ? 16 : 12];
			System.Array.Copy(System.BitConverter.GetBytes(value), 0, this.Data, WriteCellStart(this.Data, full, cell, lookup), 8);
		}
	}
}
