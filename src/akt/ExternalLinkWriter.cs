using System;
using System.Collections;
using System.IO;

namespace akt
{
	/// <summary>
	/// Writes one external link of the workbook as a binary part: the link's book record (360,
	/// Payloads.ValueRecordWriter), the names of its sheets (359), the cached values of each
	/// sheet (a table per sheet, 363 to 364, one row header per row (366) and one record per cell
	/// by the cell's kind: 367 blank, 368 number, 369 boolean, 370 error, 371 text), then each of
	/// its defined names (577, its formula 585 when it has one, 587).
	/// </summary>
	internal class ExternalLinkWriter
	{
		private Export10.PackageExporter exporter;

		private Links2.LinkTarget link;

		private MemoryStream stream;

		internal ExternalLinkWriter(Export10.PackageExporter exporter, Links2.LinkTarget link)
		{
			this.exporter = exporter;
			this.link = link;
		}

		/// <summary>
		/// Single use: the records are collected in memory and stored under path.
		/// </summary>
		internal void WritePart(string path, kq.WriteOptions options)
		{
			this.stream = new MemoryStream();
			Payloads.ValueRecordWriter book = new Payloads.ValueRecordWriter();
			book.WriteRecord(this.link);
			book.WriteTo(this.stream);
			string[] names = this.link.Names;
			if (names != null && names.Length != 0)
			{
				this.WriteSheetNames(names);
				for (int i = 0; i < names.Length; i++)
				{
					this.WriteTable(i);
				}
			}
			for (int i = 0; i < this.link.Items.Count; i++)
			{
				this.WriteName((id.NameEntry)this.link.Items[i]);
			}
			Export10.PackageExporter.WriteMemoryStream(path, this.stream, options);
			this.stream.Close();
			this.stream = null;
		}

		/// <summary>
		/// The number of sheets, then each name as a length-prefixed string.
		/// </summary>
		private void WriteSheetNames(string[] names)
		{
			int size = 4;
			for (int i = 0; i < names.Length; i++)
			{
				size += 4 + (names[i] == null ? 0 : names[i].Length * 2);
			}
			bpa.PacketBase record = new bpa.PacketBase(359);
			record.lhs = new byte[size];
			Array.Copy(BitConverter.GetBytes(names.Length), 0, record.lhs, 0, 4);
			int offset = 4;
			for (int i = 0; i < names.Length; i++)
			{
				Records9.RecordSerializer.WritePrefixedString(record.lhs, ref offset, names[i]);
			}
			record.WriteTo(this.stream);
		}

		/// <summary>
		/// The cached values of one sheet; a sheet without any keeps an empty table.
		/// </summary>
		private void WriteTable(int sheet)
		{
			new FlagPayloads.IntFlagWriter(sheet, false).WriteTo(this.stream);
			Timelines.RowSet rows = this.link.GetRowAt(sheet);
			if (rows != null)
			{
				foreach (Storage.Records.Record2 row in rows.samples)
				{
					new bpa.PacketBase(366, row.GetRecordId()).WriteTo(this.stream);
					foreach (Expressions.DynamicValue cell in row.ReadAllCells())
					{
						this.WriteCell(cell);
					}
				}
			}
			new bpa.PacketBase(364).WriteTo(this.stream);
		}

		private void WriteCell(Expressions.DynamicValue cell)
		{
			switch (cell.GetValueKind())
			{
				case Cells4.CellKind.Number:
				{
					// A whole number is stored as an Int32 and written as a double.
					Expressions.DynamicValue number = new Expressions.DynamicValue(cell.Kind, Convert.ToDouble(cell.Value));
					NumericPayloads.DoublePayloadWriter record = new NumericPayloads.DoublePayloadWriter();
					record.WriteDoubleRecord(number);
					record.WriteTo(this.stream);
					break;
				}
				case Cells4.CellKind.Boolean:
				{
					BoolPayloads.BoolPayloadWriter record = new BoolPayloads.BoolPayloadWriter();
					record.WriteBoolRecord(cell);
					record.WriteTo(this.stream);
					break;
				}
				case Cells4.CellKind.Error:
				{
					Expressions.DynamicValue error = new Expressions.DynamicValue(cell.Kind, cell.GetParsedExpression());
					EnumPayloads.EnumCodeWriter record = new EnumPayloads.EnumCodeWriter();
					record.WriteEnumRecord(error);
					record.WriteTo(this.stream);
					break;
				}
				case Cells4.CellKind.Text:
				{
					Expressions.DynamicValue text = new Expressions.DynamicValue(cell.Kind, Convert.ToString(cell.Value, System.Globalization.CultureInfo.InvariantCulture));
					TextPayloads.StringValueWriter record = new TextPayloads.StringValueWriter();
					record.WriteStringRecord(text);
					record.WriteTo(this.stream);
					break;
				}
				default:
					new bpa.PacketBase(367, cell.Kind).WriteTo(this.stream);
					break;
			}
		}

		private void WriteName(id.NameEntry entry)
		{
			new StringPayloads.StringPayloadWriter(entry).WriteTo(this.stream);
			if (entry.GetData() != null)
			{
				new BlobPayloads.BytesPayloadWriter(entry).WriteTo(this.stream);
			}
			new bpa.PacketBase(587).WriteTo(this.stream);
		}
	}
}
