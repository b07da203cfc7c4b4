/*
 * Writes the workbook core's name sink as a header packet, then one name-list packet per name,
 * then a 160 packet, and saves the stream through PackageExporter.WriteMemoryStream. With flag
 * 18608 set, WriteMethodBodies writes nothing and Save passes an empty stream.
 */
#pragma warning disable 1591

namespace ModuleBodies
{
	using System.IO;
	using System.Runtime.CompilerServices;
	using bpa;
	using Config2;
	using Export10;
	using Headers4;
	using Metadata7;
	using NamePackets;
	using Options;
	using Records;
	using Segments;
	using Streams3;
	using Tokens2;
	using WriteOptions = kq.WriteOptions;

	internal class ModuleBodyWriter
	{
		private Workbook2 workbook;

		private MemoryStream stream;

		private PackageExporter exporter;

		internal ModuleBodyWriter(PackageExporter exporter, Workbook2 workbook)
		{
			this.exporter = exporter;
			this.workbook = workbook;
			this.stream = new MemoryStream();
		}

		internal void Save(string path, WriteOptions options)
		{
			this.WriteMethodBodies();
			PackageExporter.WriteMemoryStream(path, this.stream, options);
			this.stream.Close();
			this.stream = null;
		}

		internal void WriteMethodBodies()
		{
			if (FeatureFlags.IsSet(18608))
			{
				return;
			}
			CellSink sink = this.workbook.GetCore().Sink;
			HeaderPacket header = new HeaderPacket();
			header.SerializeHeader(sink.GetHeader(), 0);
			header.WriteTo(this.stream);
			NameListPacket namePacket = new NameListPacket();
			int num = sink.GetCount();
			for (int i = 0; i < num; i++)
			{
				ScopedName scopedName = sink.Names[i];
				// Composite names are written as segment entries encoded with the workbook, and
				// other names by their name alone. The same NameListPacket instance is written out
				// after every name.
				if (scopedName.IsComposite())
				{
					namePacket.WriteEntries((SegmentMap)(object)scopedName, this.workbook);
				}
				else
				{
					namePacket.WriteName(scopedName.Name);
				}
				namePacket.WriteTo(this.stream);
			}
			new PacketBase(160).WriteTo(this.stream);
		}
	}
}
