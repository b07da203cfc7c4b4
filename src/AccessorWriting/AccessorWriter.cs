/*
 * Serializes one ActionKey into an in-memory packet stream and hands it to
 * PackageExporter.WriteMemoryStream for saving. WriteBody fixes the order: a context mapping, then
 * the filter range's instructions through AssemblyWriter.WriteInstructions when the range has
 * selected cells, then the items framed by a counted opening packet and a closing packet, then
 * debug info, and finally an end packet. Save closes and clears the stream afterwards, so each
 * instance saves once.
 */
namespace AccessorWriting
{
	using System.Runtime.CompilerServices;
	using System.IO;
	using AssemblyWriting;
	using DebugOutput;
	using Documents;
	using Export10;
	using ItemBlobPackets;
	using ItemDataPackets;
	using Mapping;
	using Options;
	using Owners;
	using Records;
	using TypeHeaders;
	using bpa;
	using WriteOptions = kq.WriteOptions;

	internal class AccessorWriter
	{
		private ActionKey key;

		private MemoryStream stream;

		private PackageExporter exporter;

		internal AccessorWriter(PackageExporter exporter, ActionKey key)
		{
			this.exporter = exporter;
			this.key = key;
			this.stream = new MemoryStream();
		}

		internal void Save(string path, WriteOptions options)
		{
			this.WriteBody();
			PackageExporter.WriteMemoryStream(path, this.stream, options);
			this.stream.Close();
			this.stream = null;
		}

		internal void WriteBody()
		{
			new ContextMapper(this.key).WriteTo(this.stream);
			// A null range and a range with no selected cells are both skipped, so no instruction
			// block is written for either.
			if (this.key.GetFilterRange() != null && this.key.GetFilterRange().CountSelectedCells() > 0)
			{
				AssemblyWriter.WriteInstructions(this.key.GetFilterRange(), this.stream);
			}
			this.WriteItems();
			this.WriteDebugInfo();
			new PacketBase(344).WriteTo(this.stream);
		}

		private void WriteItems()
		{
			int num = this.key.GetItems().Count;
			new PacketBase(345, num).WriteTo(this.stream);
			for (int i = 0; i < num; i++)
			{
				SheetItem item = this.key.GetItems().GetItem(i);
				this.WriteItem(item);
			}
			new PacketBase(346).WriteTo(this.stream);
		}

		private void WriteItem(SheetItem item)
		{
			new TypeHeaderWriter(item).WriteTo(this.stream);
			// The data and blob packets are each optional; an item with neither still gets its
			// type header and closing 348 packet.
			if (item.rawPayload != null)
			{
				new ItemDataPacket(item).WriteTo(this.stream);
			}
			if (item.rawData != null)
			{
				new ItemBlobPacket(item).WriteTo(this.stream);
			}
			new PacketBase(348).WriteTo(this.stream);
		}

		private void WriteDebugInfo()
		{
			new DebugWriter(this.key).WriteTo(this.stream);
		}
	}
}
