namespace NameWriting
{
	/// <summary>
	/// The drawing record (550) of a sheet: the relationship id of its drawing part.
	/// </summary>
	internal class NamesWriter : bpa.PacketBase
	{
		internal NamesWriter(string relation)
		{
			this.RecordType = 550;
			this.Data = new byte[4 + (relation == null ? 0 : relation.Length * 2)];
			int offset = 0;
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, relation);
		}
	}
}
