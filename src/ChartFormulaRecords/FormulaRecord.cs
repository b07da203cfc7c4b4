/*
 * Writes the series-link records, which all use id 4177. Each body holds a kind or index byte at
 * 0, a type byte at 1 (1 with no tokens, 2 when tokens follow), four header bytes, and formula
 * tokens from offset 6. Most methods fill Payload for a later WriteTo, while WriteSeriesNameRecord
 * and WriteFormulaTokens write straight to the stream. WriteSeriesFormulas drives the sequence.
 * When a series name is found as text or through a cell reference, WriteName follows the link
 * record with a separate name record.
 */
using System;

namespace ChartFormulaRecords
{
	/// <summary>
	/// Writes the records that link a chart series to its name, values and categories.
	/// </summary>
	internal class FormulaRecord : Network.Packets.PacketBase
	{
		internal FormulaRecord()
		{
			SetPacketId(4177);
		}

		internal void WriteIndexRecord(int cursor_id)
		{
			SetPayloadLength(8);
			this.Payload = new byte[8];
			this.Payload[0] = (byte)cursor_id;
			this.Payload[1] = 1;
		}

		internal void WriteEmptyRecord()
		{
			SetPayloadLength(8);
			this.Payload = new byte[8];
			this.Payload[1] = 1;
		}

		internal void WriteRawBytes(byte[] pg_setup_id)
		{
			if (pg_setup_id == null)
			{
				SetPayloadLength(8);
				this.Payload = new byte[8];
				this.Payload[1] = 1;
				return;
			}

			// The body is the six header bytes plus the tokens, so 9 token bytes give a length of
			// 15.
			SetPayloadLength((short)(pg_setup_id.Length + 6));
			this.Payload = new byte[GetPayloadLength()];
			this.Payload[1] = 2;

			Array.Copy(pg_setup_id, 0, this.Payload, 6, pg_setup_id.Length);
		}

		internal void WriteSeriesNameFormula(bmj.ConditionalRule info, afe.Workbook2 book, cnu.AlgorithmKind kind, byte[] cursor_info)
		{
			SetPayloadLength(6);
			// Without tokens the body is 8 bytes, 6 of header plus 2; with tokens it is 6 plus
			// their length.
			if (cursor_info != null && cursor_info.Length != 0)
				SetPayloadLength((short)(GetPayloadLength() + cursor_info.Length));
			else
				SetPayloadLength((short)(GetPayloadLength() + 2));

			this.Payload = new byte[GetPayloadLength()];
			this.Payload[1] = 1;

			// The name id is written only when IsLinkedToSource is false or ShowPercentage is true. Byte 2 = 1 marks that
			// bytes 4-5 hold it.
			if (!info.IsLinkedToSource() || info.ShowPercentage())
			{
				if (info.GetFormatCode() != null && info.GetFormatCode() != "")
				{
					this.Payload[2] = 1;
					// A non-empty format code takes precedence, and GetFormatIndex is truncated to
					// 16 bits for bytes 4-5.
					ushort id = (ushort) info.GetFormatIndex();
					Array.Copy(BitConverter.GetBytes(id), 0, this.Payload, 4, 2);
				}
				else if (info.GetFormatIndex() > 0)
				{
					this.Payload[2] = 1;
					Array.Copy(BitConverter.GetBytes(info.sqe()), 0, this.Payload, 4, 2);
				}

				// With ShowPercentage set but no id found, byte 4 falls back to 9.
				if (info.ShowPercentage() && this.Payload[2] != 1)
				{
					this.Payload[2] = 1;
					this.Payload[4] = 9;
				}
			}

			if (cursor_info != null && cursor_info.Length != 0)
			{
				this.Payload[1] = 2;
				Array.Copy(cursor_info, 0, this.Payload, 6, cursor_info.Length);
			}
		}

		internal void WriteSeriesNameRecord(bpr.ChartModel2 chart, ae.Cell cell, afe.Workbook2 book, int sheetIndex, BinaryIo.ByteStreamWriter os)
		{
			object value = cell.GetNameData();
			// Null and empty-string names fall through to the 8-byte empty body at the end; a
			// non-null value that is neither a string nor a byte array returns with nothing
			// written.
			if (value != null && (!(value is string) || (string)value != ""))
			{
				if (value is string)
				{
					SetPayloadLength(8);
					this.Payload = new byte[8];
					this.Payload[1] = 1;
					WriteTo(os);
					WriteName(book.GetAlgorithmKind(), (string)value, os);
					return;
				}

				if (value is byte[])
				{
					byte[] tokens = (byte[])value;
					SetPayloadLength((short)(6 + tokens.Length));
					this.Payload = new byte[GetPayloadLength()];
					this.Payload[1] = 2;
					Array.Copy(tokens, 0, this.Payload, 6, tokens.Length);
					WriteTo(os);

					// The tokens are read from offset 2: the external-sheet index at bytes 3-4,
					// the row at bytes 5-6 and the column at byte 7.
					int offset = 2;
					int externIndex = BitConverter.ToUInt16(tokens, offset + 1);
					sheetIndex = book.ExternalSheets().GetFirstAt(externIndex);
					// An index outside the workbook's sheets falls back to cell.sdl as the name,
					// and no name is written when that is null.
					if (sheetIndex >= 0 && sheetIndex < book.Count)
					{
						Spreadsheet3.Sheet sheet = book.GetSheet(sheetIndex);
						Spreadsheet5.Worksheet2 data = sheet.SheetData();
						int row = BitConverter.ToUInt16(tokens, offset + 3);
						byte column = tokens[offset + 5];
						Evaluation2.Cell target = data.ResolveCell(row, column, false);
						string text = target.GetFormattedText();
						WriteName(book.GetAlgorithmKind(), text, os);
					}
					else
					{
						if (cell.sdl != null)
							WriteName(book.GetAlgorithmKind(), cell.sdl, os);
						return;
					}
				}
				return;
			}

			SetPayloadLength(8);
			this.Payload = new byte[8];
			this.Payload[1] = 1;
			WriteTo(os);
		}

		internal void WriteFormulaTokens(byte kind, wt.ControlEntry cursor_info, int sheetIndex, BinaryIo.ByteStreamWriter os, int index)
		{
			os.WriteInt16Cast(4177);

			// A missing source writes an 8-byte placeholder body: the kind, a type byte of 1 (0
			// for kind 2), then six zero bytes.
			if (cursor_info == null)
			{
				os.WriteInt16Cast(8);
				os.WriteByte(kind);
				if (kind != 2)
					os.WriteByte(1);
				else
					os.WriteByte(0);

				os.WriteInt16Cast(0);
				os.WriteInt32(0);
				return;
			}

			switch (cursor_info.imethod_13())
			{
				// Any other token kind throws after the id has already been written to the stream.
				default:
					throw new System.Exception(":(");
				case rx.FormulaTokenKind.CellReference:
					// The fixed lengths 15 and 19 leave nine and thirteen bytes after the six
					// header bytes for the buffer from imethod_4.
					os.WriteInt16Cast(15);
					os.WriteByte(kind);
					os.WriteByte(2);
					// Only values (kind 1) carry the format index, in the second 16-bit header
					// field.
					if (kind == 1)
					{
						os.WriteInt16Cast(0);
						os.WriteInt16((short) index);
					}
					else
						os.WriteInt32(0);
					os.WriteBuffer(cursor_info.imethod_4());
					return;
				case rx.FormulaTokenKind.RangeReference:
					os.WriteInt16Cast(19);
					os.WriteByte(kind);
					os.WriteByte(2);
					if (kind == 1)
					{
						os.WriteInt16Cast(0);
						os.WriteInt16((short) index);
					}
					else
						os.WriteInt32(0);
					os.WriteBuffer(cursor_info.imethod_4());
					return;
				case rx.FormulaTokenKind.Expression:
				case rx.FormulaTokenKind.ExpressionList:
					byte[] tmp = cursor_info.imethod_4();
					// The expression length is computed, so a 20-byte buffer gives 26.
					os.WriteInt16((short) (tmp.Length + 6));
					os.WriteByte(kind);
					os.WriteByte(2);
					os.WriteInt32(0);
					os.WriteBuffer(tmp);
					return;
				// Literal and None sources get the same placeholder as a null source, but with
				// type byte 1 even for kind 2.
				case rx.FormulaTokenKind.Literal:
				case rx.FormulaTokenKind.None:
					os.WriteInt16Cast(8);
					os.WriteByte(kind);
					os.WriteByte(1);
					os.WriteInt16Cast(0);
					os.WriteInt32(0);
					return;
			}
		}

		/// <summary>
		/// Writes the name, values and categories records of a series.
		/// </summary>
		internal void WriteSeriesFormulas(bpr.ChartModel2 chart, ae.Cell cell, afe.Workbook2 book, int sheetIndex, BinaryIo.ByteStreamWriter os)
		{
			// Order is fixed: name, then values (kind 1), categories (kind 2) and kind 3. Kind 3
			// carries tokens only when GetChartType passes IsInRange12Or13.
			WriteSeriesNameRecord(chart, cell, book, sheetIndex, os);
			WriteFormulaTokens(1, cell.GetValues(), sheetIndex, os, cell.valuesFormatIndex);
			WriteFormulaTokens(2, cell.GetCategories(), sheetIndex, os, 0);
			if (App.Windows.WindowCollection.IsInRange12Or13(cell.GetChartType()))
			{
				WriteFormulaTokens(3, cell.GetBubbleSizes(), sheetIndex, os, 0);
				return;
			}
			WriteFormulaTokens(3, null, sheetIndex, os, 0);
		}

		private void WriteName(cnu.AlgorithmKind kind, string text, BinaryIo.ByteStreamWriter os)
		{
			// The name record goes to the stream directly after the link record written before it.
			abt.SeriesNameRecord record = new abt.SeriesNameRecord(kind, text);
			record.WriteTo(os);
		}
	}
}
