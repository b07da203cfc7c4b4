using System;
using System.Collections;
using System.IO;
using App.Data;
using btw;
using bvo;
using Conversion;
using id;
using Links2;
using Records9;
using Storage.Records;
using Timelines;

namespace auc
{
	/// <summary>
	/// Reads the part of one outside book of the binary workbook format into its link target: the
	/// book (its path through the part's relationships, or the DDE service and topic), the sheet
	/// names, the defined names and the cached cell values of each sheet. Records of any other type
	/// are passed over.
	/// </summary>
	internal class SheetImporter
	{
		private PackageLoading.PackageLoader loader;

		private LinkTarget target;

		internal SheetImporter(PackageLoading.PackageLoader loader, LinkTarget target)
		{
			this.loader = loader;
			this.target = target;
		}

		/// <summary>
		/// Fills the target from the bytes of the part; idMap holds the part's relationships by id
		/// (null when the part has none). Null data leaves the target as it is.
		/// </summary>
		internal void Read(byte[] data, Hashtable idMap)
		{
			if (data == null)
			{
				return;
			}
			App.Serialization.ByteReader reader = new App.Serialization.ByteReader(new MemoryStream(data));
			RowSet rows = null;
			Record2 record = null;
			while (reader.BaseStream.Position < reader.BaseStream.Length)
			{
				int type = reader.ReadCompactInt();
				byte[] body = this.loader.ReadLengthPrefixedBytes(reader);
				int offset;
				switch (type)
				{
					case 360:
						// Begin of the book: its kind (0 a book, 1 DDE, 2 OLE) and two strings.
						offset = 2;
						int kind = BitConverter.ToUInt16(body, 0);
						string first = RecordSerializer.ReadPrefixedString(body, ref offset);
						string second = RecordSerializer.ReadPrefixedString(body, ref offset);
						this.ReadBook(kind, first, second, idMap);
						break;
					case 359:
						// Sheet names: their count, then each name.
						offset = 4;
						string[] names = new string[BitConverter.ToInt32(body, 0)];
						for (int i = 0; i < names.Length; i++)
						{
							names[i] = RecordSerializer.ReadPrefixedString(body, ref offset);
						}
						this.target.Names = names;
						break;
					case 577:
						// A defined name of the book.
						offset = 0;
						NameEntry entry = new NameEntry(this.target);
						entry.SetName(RecordSerializer.ReadPrefixedString(body, ref offset));
						this.target.Items.Add(entry);
						break;
					case 363:
						// The cached values of one sheet, by its index in the sheet names.
						rows = this.target.GetOrCreateRow(BitConverter.ToInt32(body, 0));
						record = null;
						break;
					case 364:
						rows = null;
						record = null;
						break;
					case 366:
						// A row of cached values (0-based).
						if (rows != null)
						{
							record = rows.GetOrAddSample(BitConverter.ToInt32(body, 0));
						}
						break;
					case 367:
					case 368:
					case 369:
					case 370:
					case 371:
						if (record != null)
						{
							record.WriteValue(BitConverter.ToInt32(body, 0), ReadCellValue(type, body));
						}
						break;
				}
			}
		}

		/// <summary>
		/// The value of a cached cell record after its column: none (blank), a number, a logical,
		/// an error code or a text.
		/// </summary>
		private static object ReadCellValue(int type, byte[] body)
		{
			switch (type)
			{
				case 368:
					return BitConverter.ToDouble(body, 4);
				case 369:
					return body[4] != 0;
				case 370:
					return EnumConverter.ToErrorCode(body[4]);
				case 371:
					int offset = 4;
					return RecordSerializer.ReadPrefixedString(body, ref offset);
			}
			return null;
		}

		/// <summary>
		/// A book gets the path of the relationship the first string names; a DDE link its service
		/// and topic; an OLE link the path of its relationship joined with its class name.
		/// </summary>
		private void ReadBook(int kind, string first, string second, Hashtable idMap)
		{
			if (kind == 1)
			{
				this.target.Kind = NameScope.Dde;
				if (first != null && second != null)
				{
					this.target.JoinPathParts(first, second);
				}
				return;
			}
			string path = null;
			if (first != null && idMap != null)
			{
				ConnectionSettings settings = HeaderWriter.FindEntry(idMap, first);
				if (settings != null)
				{
					path = settings.Location;
				}
			}
			if (kind == 2)
			{
				this.target.Kind = NameScope.Ole;
				if (second != null && path != null)
				{
					this.target.JoinPathStrippingPrefix(second, path);
				}
				return;
			}
			if (path != null)
			{
				this.target.FullPath = path;
			}
		}
	}
}
