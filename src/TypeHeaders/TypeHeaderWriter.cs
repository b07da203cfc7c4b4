using System;

namespace TypeHeaders
{
	/// <summary>
	/// Opens one column of a table part (record 347, closed by 348), as App.Packets2.PacketReader
	/// reads it back: six 32-bit values (the anchor column, the totals function, the three sort
	/// keys and the last revision), then the column's name twice and its formula.
	/// </summary>
	internal class TypeHeaderWriter : bpa.PacketBase
	{
		internal TypeHeaderWriter(Documents.SheetItem item)
		{
			this.lht = 347;
			string name = item.Name();
			string formula = item.Formula();
			this.lhs = new byte[24 + Counting.CountHeader.StringSize(name) * 2 + Counting.CountHeader.StringSize(formula)];
			Array.Copy(BitConverter.GetBytes(item.anchorColumn), 0, this.lhs, 0, 4);
			Array.Copy(BitConverter.GetBytes((int)item.Style()), 0, this.lhs, 4, 4);
			Array.Copy(BitConverter.GetBytes(item.sortKeys[0]), 0, this.lhs, 8, 4);
			Array.Copy(BitConverter.GetBytes(item.sortKeys[1]), 0, this.lhs, 12, 4);
			Array.Copy(BitConverter.GetBytes(item.sortKeys[2]), 0, this.lhs, 16, 4);
			Array.Copy(BitConverter.GetBytes(item.LastRevision()), 0, this.lhs, 20, 4);
			int offset = 24;
			// The reader makes the column from the first string and then names it with the second.
			Records9.RecordSerializer.WritePrefixedString(this.lhs, ref offset, name);
			Records9.RecordSerializer.WritePrefixedString(this.lhs, ref offset, name);
			Records9.RecordSerializer.WritePrefixedString(this.lhs, ref offset, formula);
		}
	}
}
