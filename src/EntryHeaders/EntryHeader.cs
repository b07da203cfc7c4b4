using System;

namespace EntryHeaders
{
	/// <summary>
	/// Opens one table style of the binary style part (record 510, closed by 511): the flags, the
	/// number of style elements that follow and the style's name. Bit 1 of the flags marks a
	/// style for pivot tables, bit 2 a style for tables, the two attributes the style sheet
	/// reader gives SetIsActive and SetIsLocked.
	/// </summary>
	internal class EntryHeader : bpa.PacketBase
	{
		internal EntryHeader(Groups2.Group group)
		{
			this.lht = 510;
			string name = group.GetName();
			int count = group.GetPlacements() == null ? 0 : group.GetPlacements().Count;
			this.lhs = new byte[2 + 4 + Counting.CountHeader.StringSize(name)];
			int flags = 0;
			if (group.GetIsActive())
			{
				flags |= 2;
			}
			if (group.GetIsLocked())
			{
				flags |= 4;
			}
			Array.Copy(BitConverter.GetBytes((ushort)flags), 0, this.lhs, 0, 2);
			Array.Copy(BitConverter.GetBytes(count), 0, this.lhs, 2, 4);
			int offset = 6;
			Records9.RecordSerializer.WritePrefixedString(this.lhs, ref offset, name);
		}
	}
}
