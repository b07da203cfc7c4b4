using System;
using System.Collections;
using System.IO;

namespace cqy
{
	/// <summary>
	/// Reads the records part of a pivot cache of the binary workbook format into the cache's
	/// table: each record is a row of typed item records (missing 20, number 21, logical 22,
	/// error 23, text 24, date 25, index of a shared item 26), one for each field of the cache in
	/// field order. Records of any other type are passed over.
	/// </summary>
	internal class PivotCacheRecordsReader
	{
		private PackageLoading.PackageLoader loader;

		private App.Protocol.HeaderRegistry registry;

		private Spreadsheet.DataTable2 table;

		private string partName;

		private Settings4.PackageArchive archive;

		internal PivotCacheRecordsReader(PackageLoading.PackageLoader loader, App.Protocol.HeaderRegistry registry, Spreadsheet.DataTable2 table, string partName, Settings4.PackageArchive archive)
		{
			this.loader = loader;
			this.registry = registry;
			this.table = table;
			this.partName = partName;
			this.archive = archive;
		}

		/// <summary>
		/// Fills the table's records from the bytes of the part; the rows found become RowCount.
		/// </summary>
		internal void ReadRecords(byte[] data)
		{
			int columns = this.table.Columns;
			if (data == null || columns <= 0)
			{
				return;
			}
			ArrayList rows = new ArrayList();
			bool[] indexed = new bool[columns];
			object[] row = null;
			int column = 0;
			App.Serialization.ByteReader reader = new App.Serialization.ByteReader(new MemoryStream(data));
			while (reader.BaseStream.Position < reader.BaseStream.Length)
			{
				int type = reader.ReadCompactInt();
				int length = reader.Read7BitEncodedInt();
				byte[] body = reader.ReadBytes(length);
				object value;
				switch (type)
				{
					case 20:
						value = null;
						break;
					case 21:
						value = BitConverter.ToDouble(body, 0);
						break;
					case 22:
						value = body[0] != 0;
						break;
					case 23:
						value = Conversion.EnumConverter.ToErrorCode(body[0]);
						break;
					case 24:
						int offset = 0;
						value = Records9.RecordSerializer.ReadPrefixedString(body, ref offset);
						break;
					case 25:
						value = ReadDate(body, 0);
						break;
					case 26:
						value = BitConverter.ToInt32(body, 0);
						indexed[column] = true;
						break;
					default:
						continue;
				}
				if (row == null)
				{
					row = new object[columns];
					rows.Add(row);
					column = 0;
				}
				row[column] = value;
				column++;
				if (column == columns)
				{
					row = null;
					column = 0;
				}
			}
			reader.Close();
			Data.Grid.RecordGrid grid = new Data.Grid.RecordGrid(this.table, rows.Count, columns);
			for (int i = 0; i < rows.Count; i++)
			{
				grid.rows[i] = rows[i];
			}
			for (int i = 0; i < columns; i++)
			{
				grid.keyColumns[i] = indexed[i];
			}
			this.table.Results = grid;
			this.table.RowCount = rows.Count;
		}

		/// <summary>
		/// Year and month (2 bytes each) and day; a day of 0 gives the first of the month, any
		/// other day is followed by hour, minute and second.
		/// </summary>
		private static DateTime ReadDate(byte[] data, int offset)
		{
			int year = BitConverter.ToUInt16(data, offset);
			int month = BitConverter.ToUInt16(data, 2 + offset);
			byte day = data[4 + offset];
			if (day == 0)
			{
				return new DateTime(year, month, 1);
			}
			return new DateTime(year, month, day, data[5 + offset], data[6 + offset], data[7 + offset]);
		}
	}
}
