using System;
using System.IO;
using Network.Packets;

namespace bfg
{
	/// <summary>
	/// The extended header/footer record (HEADERFOOTER, 0x89C): whether the first page and even
	/// pages have their own header and footer, and those four strings.
	/// </summary>
	internal class PrintSetupRecord : PacketBase
	{
		internal PrintSetupRecord()
		{
			SetPacketId(0x89C);
			SetPayloadLength(0);
		}

		internal void Load(App.Printing.PageSetup pageSetup)
		{
			byte[] headerEven = bvk.HeaderFooterRecord.EncodeString(Join(pageSetup.EvenPageHeaderSections));
			byte[] footerEven = bvk.HeaderFooterRecord.EncodeString(Join(pageSetup.EvenPageFooterSections));
			byte[] headerFirst = bvk.HeaderFooterRecord.EncodeString(Join(pageSetup.FirstPageHeaderSections));
			byte[] footerFirst = bvk.HeaderFooterRecord.EncodeString(Join(pageSetup.FirstPageFooterSections));
			ushort flags = 0x04 | 0x08; // scale with document, align with margins
			if (headerEven != null || footerEven != null)
				flags |= 0x01;
			if (headerFirst != null || footerFirst != null)
				flags |= 0x02;
			MemoryStream data = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(data);
			// Future record header: id, flags and 8 reserved bytes; then the view GUID (zero).
			writer.Write((ushort)0x89C);
			writer.Write(new byte[10]);
			writer.Write(new byte[16]);
			writer.Write(flags);
			writer.Write(CharCount(headerEven));
			writer.Write(CharCount(footerEven));
			writer.Write(CharCount(headerFirst));
			writer.Write(CharCount(footerFirst));
			foreach (byte[] text in new byte[][] { headerEven, footerEven, headerFirst, footerFirst })
			{
				if (text != null)
					writer.Write(text);
			}
			writer.Flush();
			Payload = data.ToArray();
			SetPayloadLength((short)Payload.Length);
		}

		private static ushort CharCount(byte[] text)
		{
			return text == null ? (ushort)0 : BitConverter.ToUInt16(text, 0);
		}

		private static string Join(string[] sections)
		{
			if (sections == null)
				return null;
			return string.Concat(sections);
		}
	}
}
