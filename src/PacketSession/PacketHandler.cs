using System;
using App.Records3;

namespace PacketSession
{
	/// <summary>
	/// Reads binary workbook records for the record decoders: the body of the record at the
	/// reader's position, decrypted when the workbook is encrypted and joined with its
	/// continuation records when asked, and the globals of a whole workbook.
	/// </summary>
	internal class PacketHandler
	{
		private Metadata7.Workbook2 document;

		private byte[] payload;

		private int payloadLength;

		private byte[] header = new byte[2];

		internal PacketHandler(Metadata7.Workbook2 document)
		{
			this.document = document;
		}

		/// <summary>
		/// The compound file the workbook was read from.
		/// </summary>
		internal Archive2.CompoundFile2 ainu
		{
			get { return this.document.Worksheets().GetCompoundFile(); }
		}

		internal byte[] GetPayload()
		{
			return this.payload;
		}

		internal ushort GetPayloadLength()
		{
			return (ushort)this.payloadLength;
		}

		/// <summary>
		/// Reads the length and the body of the record whose type was just read, decrypting the
		/// body when the workbook is encrypted.
		/// </summary>
		internal void ReadPayload(RecordReader reader)
		{
			this.ReadBody(reader, true);
		}

		/// <summary>
		/// Reads the length and the body of the record whose type was just read, as stored.
		/// </summary>
		internal void ReadRawPayload(RecordReader reader)
		{
			this.ReadBody(reader, false);
		}

		/// <summary>
		/// Reads the record's body and appends the bodies of the continuation records that follow
		/// it (type 60, or 2066 after a future record, type 2048 and up).
		/// </summary>
		internal void AppendRecord(RecordReader reader, int id)
		{
			this.ReadPayload(reader);
			int continueId = id >= 2048 ? 2066 : 60;
			while (!reader.IsEndOfStream())
			{
				int next = reader.ReadUInt16(this.header);
				if (next != continueId || reader.IsEndOfStream())
				{
					reader.SeekRelative(-2);
					return;
				}
				byte[] first = this.payload;
				int firstLength = this.payloadLength;
				this.ReadBody(reader, true);
				byte[] joined = new byte[firstLength + this.payloadLength];
				Array.Copy(first, 0, joined, 0, firstLength);
				Array.Copy(this.payload, 0, joined, firstLength, this.payloadLength);
				this.payload = joined;
				this.payloadLength = joined.Length;
			}
		}

		/// <summary>
		/// Reads a sheet's extra page data record, with its continuations, into the page setup,
		/// which keeps it for the next save.
		/// </summary>
		internal void ReadSheetBody(RecordReader reader, App.Printing.PageSetup setup)
		{
			this.AppendRecord(reader, 2150);
			byte[] data = new byte[this.payloadLength];
			Array.Copy(this.payload, 0, data, 0, this.payloadLength);
			setup.SetPreservedData(data);
		}

		/// <summary>
		/// Reads the workbook globals from the reader, which is left at the first sheet.
		/// </summary>
		internal void ProcessRecord(RecordReader reader)
		{
			new Biff.Workbook.WorkbookReader(this.document, null).ReadGlobalsFrom(reader);
		}

		/// <summary>
		/// Reads the differential format block at offset (a 4-byte flag mask, 2 option bytes, then
		/// the number format, font, alignment, border, pattern and protection blocks that the mask
		/// names) into the style; returns the position just past the block.
		/// </summary>
		internal static int ReadCellStyle(byte[] data, int offset, Formatting3.CellStyle style)
		{
			uint mask = BitConverter.ToUInt32(data, offset);
			ushort options = BitConverter.ToUInt16(data, offset + 4);
			int position = offset + 6;
			if ((mask & 33554432u) != 0)
			{
				if ((options & 1) != 0)
				{
					int size = BitConverter.ToUInt16(data, position);
					int count = BitConverter.ToUInt16(data, position + 2);
					string text = data[position + 4] == 0 ? aon.StringEncoder.ReadCompressedString(data, position + 5, count) : System.Text.Encoding.Unicode.GetString(data, position + 5, count * 2);
					style.SetNumberFormat(text);
					position += size;
				}
				else
				{
					style.SetNumberFormatIndex(data[position + 1]);
					position += 2;
				}
			}
			if ((mask & 67108864u) != 0)
			{
				position += 118;
			}
			if ((mask & 134217728u) != 0)
			{
				if ((mask & 4u) == 0)
				{
					style.SetWrapText((data[position] & 8) != 0);
				}
				if ((mask & 8u) == 0)
				{
					style.SetRotationAngle(data[position + 1]);
				}
				if ((mask & 32u) == 0)
				{
					style.SetIndentLevel(data[position + 4] == byte.MaxValue ? data[position + 2] & 15 : data[position + 4]);
				}
				if ((mask & 64u) == 0)
				{
					style.SetShrinkToFit((data[position + 2] & 16) != 0);
				}
				position += 8;
			}
			if ((mask & 268435456u) != 0)
			{
				position += 8;
			}
			if ((mask & 536870912u) != 0)
			{
				position += 4;
			}
			if ((mask & 1073741824u) != 0)
			{
				if ((mask & 16384u) == 0)
				{
					style.SetLocked((data[position] & 1) != 0);
				}
				if ((mask & 32768u) == 0)
				{
					style.SetHidden((data[position] & 2) != 0);
				}
				position += 2;
			}
			return position;
		}

		private void ReadBody(RecordReader reader, bool decrypt)
		{
			this.payloadLength = reader.ReadUInt16(this.header);
			this.payload = new byte[this.payloadLength];
			reader.ReadInto(this.payload);
			ln.Encryption2 encryption = this.document.Worksheets().GetEncryption();
			if (decrypt && encryption != null && this.payloadLength > 0)
			{
				uint position = (uint)(reader.Position() - this.payloadLength);
				this.payload = encryption.Decrypt(this.payload, 0, (ushort)this.payloadLength, position);
			}
		}
	}
}
