namespace axh
{
	/// <summary>
	/// Records of a sheet kept as they were read (record header and body), written back
	/// unchanged after the sheet's autofilter.
	/// </summary>
	internal class ColumnTable
	{
		private byte[] records;

		internal ColumnTable(byte[] records)
		{
			this.records = records;
		}

		internal void WriteTo(BinaryIo.ByteStreamWriter writer)
		{
			if (this.records != null)
			{
				writer.WriteBuffer(this.records);
			}
		}
	}
}
