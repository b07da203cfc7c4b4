namespace ValuePackets
{
	/// <summary>
	/// A cell holding text written in place: record 6 (column, format, text), or record 8 for a
	/// formula with a text result, followed by two flag bytes and the formula.
	/// </summary>
	internal class ValuePacket : bpa.PacketBase
	{
		internal void WriteValue(Evaluation2.Cell cell, System.Collections.Hashtable lookup)
		{
			string text = System.Convert.ToString(cell.GetValueForFormat());
			if (text == null)
			{
				text = "";
			}
			byte[] formula = cell.IsFormula() ? FormulaTail(cell) : null;
			this.RecordType = formula != null ? 8 : 6;
			this.Data = new byte[8 + 4 + text.Length * 2 + (formula != null ? 2 + formula.Length : 0)];
			int offset = WriteCellStart(this.Data, true, cell, lookup);
			System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, this.Data, offset, 4);
			offset += 4;
			byte[] chars = System.Text.Encoding.Unicode.GetBytes(text);
			System.Array.Copy(chars, 0, this.Data, offset, chars.Length);
			offset += chars.Length;
			if (formula != null)
			{
				System.Array.Copy(formula, 0, this.Data, offset + 2, formula.Length);
			}
		}
	}
}
