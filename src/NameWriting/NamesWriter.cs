namespace NameWriting
{
	/// <summary>
	/// The background picture record (562) of a sheet: the relationship id of the picture's part.
	/// </summary>
	internal class NamesWriter : bpa.PacketBase
	{
		internal NamesWriter(string relation)
		{
			this.RecordType = 562;
			this.Data = new byte[4 + (relation == null ? 0 : relation.Length * 2)];
			int offset = 0;
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, relation);
		}
	}
}
