using System.Collections;

namespace Runtime2
{
	/// <summary>
	/// Records of the globals substream that a workbook keeps as they were read, to write them
	/// back unchanged when it is saved as BIFF: each entry is one whole record (id, length and
	/// data). AssemblyImageWriter writes the three groups at their places in the globals.
	/// </summary>
	internal class KeptRecords
	{
		private ArrayList leading = new ArrayList();
		private ArrayList protection = new ArrayList();
		private ArrayList trailing = new ArrayList();
		private ArrayList closing = new ArrayList();

		/// <summary>
		/// The records written after the configuration record and before the code page.
		/// </summary>
		internal ArrayList GetLeadingRecords()
		{
			return this.leading;
		}

		/// <summary>
		/// Writes the records kept to follow the workbook protection records.
		/// </summary>
		internal void WriteProtectionRecords(BinaryIo.ByteStreamWriter stream)
		{
			WriteAll(this.protection, stream);
		}

		/// <summary>
		/// Writes the records kept to close the globals, after those of WriteTrailingRecords.
		/// </summary>
		internal void WriteClosingRecords(BinaryIo.ByteStreamWriter stream)
		{
			WriteAll(this.closing, stream);
		}

		/// <summary>
		/// Writes the records kept to follow the shared strings.
		/// </summary>
		internal void WriteTrailingRecords(BinaryIo.ByteStreamWriter stream)
		{
			WriteAll(this.trailing, stream);
		}

		private static void WriteAll(ArrayList records, BinaryIo.ByteStreamWriter stream)
		{
			for (int i = 0; i < records.Count; i++)
				stream.WriteBuffer((byte[])records[i]);
		}
	}
}
