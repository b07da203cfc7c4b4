namespace SkillPackets
{
	/// <summary>
	/// A cell holding an error: record 3 (column, format, error code), or record 11 for a formula
	/// with an error result, followed by two flag bytes and the formula.
	/// </summary>
	internal class SkillPacket : bpa.PacketBase
	{
		private static readonly byte[] ErrorCodes = new byte[] { 0, 7, 15, 23, 29, 36, 42 };

		internal void WriteTypeLookup(Evaluation2.Cell cell, System.Collections.Hashtable lookup)
		{
			byte code = ErrorCode(System.Convert.ToString(cell.GetValueForFormat()));
			if (cell.IsFormula())
			{
				byte[] formula = FormulaTail(cell);
				this.RecordType = 11;
				this.Data = new byte[11 + formula.Length];
				int offset = WriteCellStart(this.Data, true, cell, lookup);
				this.Data[offset] = code;
				System.Array.Copy(formula, 0, this.Data, offset + 3, formula.Length);
				return;
			}
			this.RecordType = 3;
			this.Data = new byte[9];
			this.Data[WriteCellStart(this.Data, true, cell, lookup)] = code;
		}

		/// <summary>
		/// The code of an error text, as Conversion.EnumConverter.ByteErrorText names the codes;
		/// an unknown text gives 42.
		/// </summary>
		private static byte ErrorCode(string text)
		{
			for (int i = 0; i < ErrorCodes.Length; i++)
			{
				if (Conversion.EnumConverter.ByteErrorText(ErrorCodes[i]) == text)
				{
					return ErrorCodes[i];
				}
			}
			return 42;
		}
	}
}
