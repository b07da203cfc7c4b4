/*
 * Builds an archive in memory and stores it as the payload of a record with id 0x896.
 * WriteDocument copies every file entry of a template archive loaded from resources. It then adds
 * one XML entry written by ReportDocumentWriter and keeps the result only if it fits in 8224 bytes
 * with a 16-byte prefix. WriteTo2 emits a 4-byte id and length header followed by the payload, and
 * writes nothing while the payload length is 0.
 */
namespace Manifests
{
	using System;
	using System.Collections;
	using System.Xml;
	using Config2;
	using Network.Packets;
	using BinaryIo;
	using App.Serialization2;
	using Settings4;
	using kq;
	using System.Text;
	using System.IO;
	using ld;
	using Metadata7;

	/// <summary>
	/// Summary description for XmlManifestWriter.
	/// </summary>
	internal class XmlManifestWriter : PacketBase
	{
		internal XmlManifestWriter()
		{
			SetPacketId(0x896);
		}

		private static XmlTextWriter CreateXmlWriter(string entryName, WriteOptions output)
		{
			ArchiveEntry entry = output.PutNextEntry(entryName);
			entry.SetModified(DateTime.Now);
			XmlTextWriter writer = new XmlTextWriter(output, Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			return writer;
		}
        private void CopyEntries(PackageArchive source, WriteOptions output)
		{
            IEnumerator entries = source.GetEnumerator();
			while (entries.MoveNext())
			{
				ArchiveEntry entry = (ArchiveEntry)entries.Current;
				if (entry.IsDirectory() == false)
					CopyEntry(entry, entry.GetName(), source, output);
			}
		}

        private void CopyEntry(ArchiveEntry sourceEntry, string entryName, PackageArchive source, WriteOptions output)
		{
			ArchiveEntry entry = output.PutNextEntry(entryName);
			entry.SetModified(DateTime.Now);
			byte[] chunk = new byte[1024];
			int read = 0;
			Stream input = source.OpenEntry(sourceEntry);
            // Copies in 1024-byte chunks until Read returns 0; the last pass writes zero bytes.
            do
            {
                read = input.Read(chunk, 0, chunk.Length);
                output.Write(chunk, 0, read);
            } while (read > 0);
			output.Flush();
		}

		internal void WriteDocument(Workbook2 workbook)
		{
			if (FeatureFlags.atbg(5824))
				return;
			MemoryStream content = new MemoryStream();
			WriteOptions output = new WriteOptions(content);
			MemoryStream templateStream = new MemoryStream();
			
			byte[] templateBytes = Resources.ResourceLoader.ReadDataBytes();
			templateStream.Write(templateBytes, 0, templateBytes.Length);
			templateStream.Seek(0L, SeekOrigin.Begin);
			PackageArchive template = PackageArchive.FromStream(templateStream);
			CopyEntries(template, output);
			XmlTextWriter xmlWriter = CreateXmlWriter(Config2.FeatureFlags.atbh(205758), output);

			Reporting3.ReportDocumentWriter reportWriter = new Reporting3.ReportDocumentWriter(workbook);
			reportWriter.WriteReport(xmlWriter);

			xmlWriter.Flush();
			output.Finish();

			// When the payload would exceed 8224 bytes, the archive is dropped and the payload
			// fields are left unchanged.
			if ((content.Length + 16) <= 8224)
			{
                this.SetPayloadLength((short)(content.Length + 16));
				Payload = new byte[GetPayloadLength()];
				// Bytes 0 and 1 repeat the id 0x896, low byte first; the archive starts at byte
				// 16.
				Payload[0] = 0x96;
				Payload[1] = 8; // rt
				// GetBuffer can be longer than the data written, so only content.Length bytes are
				// copied.
				System.Array.Copy(content.GetBuffer(), 0, Payload, 16, (int)content.Length);
			}
		}

		internal void WriteTo2(ByteStreamWriter writer)
		{
			if (GetPayloadLength() == 0)
				return;

			byte[] header = new byte[4];
            System.Array.Copy(BitConverter.GetBytes(this.GetPacketId()), 0, header, 0, 2);
			System.Array.Copy(BitConverter.GetBytes(GetPayloadLength()), 0, header, 2, 2);

			writer.WriteBuffer(header);
			writer.WriteBuffer(Payload);
		}
	}
}
