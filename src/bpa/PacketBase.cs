using System;
using System.Drawing;
using System.IO;

namespace bpa
{
	/// <summary>
	/// A record of the binary workbook format: a record type and a payload. The header holds the
	/// type and then the payload size, each in 7-bit groups, low group first, with the high bit
	/// of a byte marking that another byte follows.
	/// </summary>
	internal class PacketBase
	{
		/// <summary>
		/// Record type.
		/// </summary>
		internal int lht;

		/// <summary>
		/// Payload; null writes a record with no payload.
		/// </summary>
		internal byte[] lhs;

		internal PacketBase()
		{
		}

		internal PacketBase(int type)
		{
			this.lht = type;
		}

		/// <summary>
		/// A record whose payload is the one 32-bit value, such as the item count of a begin
		/// record.
		/// </summary>
		internal PacketBase(int type, int value)
		{
			this.lht = type;
			this.lhs = BitConverter.GetBytes(value);
		}

		internal int RecordType
		{
			get { return this.lht; }
			set { this.lht = value; }
		}

		internal byte[] Data
		{
			get { return this.lhs; }
			set { this.lhs = value; }
		}

		/// <summary>
		/// Writes the header and the payload. For example type 628 with 8 payload bytes gives
		/// F4 04 08, then the payload.
		/// </summary>
		internal void WriteTo(Stream stream)
		{
			int type = this.lht;
			do
			{
				int part = type & 127;
				type >>= 7;
				stream.WriteByte((byte)(type != 0 ? part | 128 : part));
			}
			while (type != 0);
			int size = this.lhs == null ? 0 : this.lhs.Length;
			do
			{
				int part = size & 127;
				size >>= 7;
				stream.WriteByte((byte)(size != 0 ? part | 128 : part));
			}
			while (size != 0);
			if (this.lhs != null)
			{
				stream.Write(this.lhs, 0, this.lhs.Length);
			}
		}

		/// <summary>
		/// Writes an 8-byte colour at offset: byte 0 holds the colour kind (0 automatic, 1 palette
		/// index, 2 RGB, 3 theme), as Decoding.EventReader.ReadNoteValue reads it back, byte 1 the
		/// index, bytes 2-3 the tint, then red, green, blue and alpha. An automatic or unset
		/// colour takes autoIndex as its index; theme and palette colours also carry their RGB
		/// resolved through the workbook when one is given.
		/// </summary>
		internal void WriteColor(byte[] data, int offset, Fills.ColorChoice color, int autoIndex, Metadata7.Workbook2 workbook)
		{
			int kind;
			int index = autoIndex;
			bool validRgb = false;
			int rgb = 0;
			switch (color.ColorKind())
			{
				case ahc.ValueKind.Rgb:
					kind = 2;
					index = 0;
					validRgb = true;
					rgb = color.RgbValue();
					break;
				case ahc.ValueKind.Indexed:
					kind = 1;
					index = color.RgbValue();
					break;
				case ahc.ValueKind.Theme:
					kind = 3;
					index = color.RgbValue();
					break;
				default:
					kind = 0;
					break;
			}
			if (!validRgb && kind != 0 && workbook != null)
			{
				rgb = color.ToRgb(workbook);
				validRgb = true;
			}
			data[offset] = (byte)kind;
			data[offset + 1] = (byte)index;
			data[offset + 2] = 0;
			data[offset + 3] = 0;
			data[offset + 4] = (byte)(rgb >> 16);
			data[offset + 5] = (byte)(rgb >> 8);
			data[offset + 6] = (byte)rgb;
			data[offset + 7] = 255;
		}

		/// <summary>
		/// The colour without a workbook: RGB colours keep their value, palette and theme colours
		/// only their index.
		/// </summary>
		internal void WriteColor(byte[] data, int offset, Fills.ColorChoice color, int autoIndex)
		{
			this.WriteColor(data, offset, color, autoIndex, null);
		}

		/// <summary>
		/// A plain RGB colour; Color.Empty is written as automatic with index 64.
		/// </summary>
		internal void WriteRgbColor(byte[] data, int offset, Color color)
		{
			if (color.IsEmpty)
			{
				data[offset] = 0;
				data[offset + 1] = 64;
				data[offset + 4] = 0;
				data[offset + 5] = 0;
				data[offset + 6] = 0;
			}
			else
			{
				data[offset] = 2;
				data[offset + 1] = 0;
				data[offset + 4] = color.R;
				data[offset + 5] = color.G;
				data[offset + 6] = color.B;
			}
			data[offset + 2] = 0;
			data[offset + 3] = 0;
			data[offset + 7] = 255;
		}

		/// <summary>
		/// The cell format record index a format index is written as: its entry in lookup, 0 when
		/// it has none.
		/// </summary>
		internal static int FormatRecordIndex(System.Collections.Hashtable lookup, int styleIndex)
		{
			if (lookup != null && styleIndex >= 0 && lookup.ContainsKey(styleIndex))
			{
				return (int)lookup[styleIndex];
			}
			return 0;
		}

		/// <summary>
		/// Writes the start of a cell record: with full, the column at 0 and the format record at
		/// 4; otherwise (a cell right after the previous one) the format record alone. Returns the
		/// offset after it.
		/// </summary>
		internal static int WriteCellStart(byte[] data, bool full, Evaluation2.Cell cell, System.Collections.Hashtable lookup)
		{
			int offset = 0;
			if (full)
			{
				Array.Copy(BitConverter.GetBytes(cell.GetColumn()), 0, data, 0, 4);
				offset = 4;
			}
			int format = FormatRecordIndex(lookup, cell.ComputeStyleIndex()) & 0xFFFFFF;
			Array.Copy(BitConverter.GetBytes(format), 0, data, offset, 4);
			return offset + 4;
		}

		/// <summary>
		/// The formula tokens of a formula cell as a record carries them after its value: the
		/// stored tokens without their two-byte length.
		/// </summary>
		internal static byte[] FormulaTail(Evaluation2.Cell cell)
		{
			byte[] tokens = cell.GetFormulaBytes();
			if (tokens == null || tokens.Length < 2)
			{
				return new byte[0];
			}
			byte[] tail = new byte[tokens.Length - 2];
			Array.Copy(tokens, 2, tail, 0, tail.Length);
			return tail;
		}
	}
}
