using System;
using System.Text;
using Network.Packets;

namespace bvk
{
	/// <summary>
	/// The page header (HEADER, 0x14) or footer (FOOTER, 0x15) record: the left, centre and right
	/// sections joined into one string, written as a BIFF8 unicode string. No sections give an
	/// empty record.
	/// </summary>
	internal class HeaderFooterRecord : PacketBase
	{
		internal HeaderFooterRecord(bool isHeader)
		{
			SetPacketId((short)(isHeader ? 0x14 : 0x15));
			SetPayloadLength(0);
		}

		/// <summary>
		/// Sections 0, 1 and 2 are the left, centre and right parts; each already starts with its
		/// &amp;L, &amp;C or &amp;R code when set, and null ones are left out.
		/// </summary>
		internal void SetSections(string[] sections)
		{
			StringBuilder text = new StringBuilder();
			if (sections != null)
			{
				foreach (string section in sections)
				{
					if (section != null)
						text.Append(section);
				}
			}
			Payload = EncodeString(text.ToString());
			SetPayloadLength((short)(Payload == null ? 0 : Payload.Length));
		}

		/// <summary>
		/// A BIFF8 unicode string: character count, a flag byte (1 = two bytes per character),
		/// then the characters; compressed to one byte each when all are below 256. Null for an
		/// empty string.
		/// </summary>
		internal static byte[] EncodeString(string text)
		{
			if (text == null || text.Length == 0)
				return null;
			if (text.Length > 255)
				text = text.Substring(0, 255);
			bool wide = false;
			foreach (char c in text)
			{
				if (c > 0xFF)
				{
					wide = true;
					break;
				}
			}
			byte[] chars = wide ? Encoding.Unicode.GetBytes(text) : Encoding.GetEncoding(28591).GetBytes(text);
			byte[] data = new byte[3 + chars.Length];
			Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, data, 0, 2);
			data[2] = (byte)(wide ? 1 : 0);
			Array.Copy(chars, 0, data, 3, chars.Length);
			return data;
		}
	}

	/// <summary>
	/// The same record under the name the chart sheet writer uses.
	/// </summary>
	internal class ChartHeaderFooterRecord : HeaderFooterRecord
	{
		internal ChartHeaderFooterRecord(bool isHeader)
			: base(isHeader)
		{
		}
	}
}
