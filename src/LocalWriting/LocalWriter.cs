namespace LocalWriting
{
	/// <summary>
	/// The table part record (644) of a sheet: the table's id, the relationship id made for its part on
	/// export (keywords) and its name, as the sheet reader reads them back.
	/// </summary>
	internal class LocalWriter : bpa.PacketBase
	{
		internal LocalWriter(Metadata2.DocumentMetadata metadata)
		{
			this.RecordType = 644;
			int id = 0;
			if (metadata.aggg != null && metadata.aggg.Length > 0)
			{
				id = int.Parse(metadata.aggg, System.Globalization.CultureInfo.InvariantCulture);
			}
			this.Data = new byte[4 + 4 + (metadata.keywords == null ? 0 : metadata.keywords.Length * 2) + 4 + (metadata.aggh == null ? 0 : metadata.aggh.Length * 2)];
			System.Array.Copy(System.BitConverter.GetBytes(id), 0, this.Data, 0, 4);
			int offset = 4;
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, metadata.keywords);
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, metadata.aggh);
		}
	}
}
