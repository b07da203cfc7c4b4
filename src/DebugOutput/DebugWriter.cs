namespace DebugOutput
{
	/// <summary>
	/// The style options of a table part (record 513), as App.Packets2.PacketReader.ReadStyleInfo
	/// reads them: a flag byte for the striped first and last columns, rows and columns, an unused
	/// byte, then the style's name.
	/// </summary>
	internal class DebugWriter : bpa.PacketBase
	{
		internal DebugWriter(Owners.ActionKey table)
		{
			this.lht = 513;
			string name = table.GetConnectionName();
			this.lhs = new byte[2 + Counting.CountHeader.StringSize(name)];
			int flags = 0;
			if (table.IsFirstColumnStriped())
			{
				flags |= 1;
			}
			if (table.IsLastColumnStriped())
			{
				flags |= 2;
			}
			if (table.AreRowsStriped())
			{
				flags |= 4;
			}
			if (table.AreColumnsStriped())
			{
				flags |= 8;
			}
			this.lhs[0] = (byte)flags;
			this.lhs[1] = 0;
			int offset = 2;
			Records9.RecordSerializer.WritePrefixedString(this.lhs, ref offset, name);
		}
	}
}
