using System;
using System.Collections.Generic;
using System.IO;

using Metadata7;
using Settings4;
using ld;

namespace Archives
{
	class ArchiveEntryCopier
	{
		private PackageArchive archive;
		private Workbook2 workbook;
		
		public ArchiveEntryCopier(PackageArchive somePackageArchive, Workbook2 someWorkbook)
		{
			archive = somePackageArchive;
			workbook = someWorkbook;
		}
		
		public void CopyPrefixedEntries()
		{
			string prefix = "{4A502D40-F948";
			System.Collections.IEnumerator bag = archive.GetEnumerator();
			ArchiveEntry d;
			Stream stream;
			
			while (bag.MoveNext())
			{
				d = (ArchiveEntry)bag.Current;
				
				if (d.GetName().StartsWith(prefix))
				{
					stream = archive.GetEntryStream(d);
					byte[] data = ReadAll(stream);
					
					// Empty entries are skipped, so no workbook key is created for them.
					if (data.Length > 0)
						workbook.GetEntries().Add(d.GetName(), data);
				}
			}
		}
		
		private byte[] ReadAll(Stream stream)
		{
			// The buffer is sized from the stream's reported length, so each entry is held whole
			// in memory.
			byte[] data = new byte[(int)stream.Length];
			int offset = 0;
			while (offset < data.Length)
			{
				int read = stream.Read(data, offset, data.Length - offset);
				if (read <= 0)
					break;
				offset += read;
			}
			
			return data;
		}
	}
}
