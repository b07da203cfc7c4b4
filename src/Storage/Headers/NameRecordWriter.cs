/*
 * Builds a packet whose payload holds two strings from a record: the species name, then the owner
 * name. The payload is a 16-byte prefix, with both character counts at offsets 12 and 14. Each
 * string then follows as a flag byte and its encoded bytes.
 */
using System;

namespace Storage.Headers
{
	internal class NameRecordWriter : Network.Packets.PacketBase
	{
		internal NameRecordWriter()
		{
			base.SetPacketId(2196);
		}

		internal void WriteNamePair(App.Records2.PokemonRecord record)
		{
			string text = record.GetSpeciesNameRaw();
			string text2 = record.GetOwnerName();
			base.SetPayloadLength(16);
			byte[] array = App.Spreadsheet.WorkbookUtilities.ToAsciiBytes(text);
			byte[] array2 = App.Spreadsheet.WorkbookUtilities.ToAsciiBytes(text2);
			base.SetPayloadLength((short)((int)this.GetPayloadLength() + (2 + array.Length + array2.Length)));
			this.Payload = new byte[(int)this.GetPayloadLength()];
			this.Payload[0] = 148;
			this.Payload[1] = 8;
			int position = 12;
			Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, this.Payload, 12, 2);
			Array.Copy(BitConverter.GetBytes((ushort)text2.Length), 0, this.Payload, 12 + 2, 2);
			position = 12 + 4;
			// Flag 0 means one byte per character; any other byte count is flagged 1.
			if (array.Length == text.Length)
			{
				this.Payload[position++] = 0;
			}
			else
			{
				this.Payload[position++] = 1;
			}
			Array.Copy(array, 0, this.Payload, position, array.Length);
			position += array.Length;
			if (array2.Length == text2.Length)
			{
				this.Payload[position++] = 0;
			}
			else
			{
				this.Payload[position++] = 1;
			}
			Array.Copy(array2, 0, this.Payload, position, array2.Length);
		}
	}
}
