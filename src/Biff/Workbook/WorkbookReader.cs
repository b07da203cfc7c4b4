/*
 * Loads a workbook from a record stream held in a compound file into the runtime workbook model,
 * first the global records and then one substream per sheet. Each record is a 2-byte id, a 2-byte
 * length and a payload, and every method shares the cursor fields recordId, recordLength and data.
 * After any read these hold the most recent record. Methods that gather a run of records with the
 * same id read the next id ahead and step back two bytes when it differs, so the calling dispatch
 * loop sees that id again. Font, extended-format and style records are kept as raw bytes until the
 * first id-133 record arrives, and only then are they added to the book. An id-47 record installs
 * decryption, and from then on ReadRecord decrypts each payload by its offset in the stream.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using agc;
using aon;
using App.Crypto;
using App.Formatting2;
using App.Records2;
using App.Records3;
using App.Sequencing;
using Archive2;
using awu;
using BiffSharedStrings;
using bme;
using buu;
using bvo;
using Codes3;
using cnu;
using Config2;
using Conversion;
using DateSystem;
using Drawing2;
using Errors2;
using Evaluation2;
using Formatting3;
using Geometry3;
using id;
using Links2;
using ln;
using Markup2;
using Network.Text;
using Spreadsheet.Loading;
using Spreadsheet3;
using Spreadsheet5;
using sq;
using Storage.Records;
using Timelines;
namespace Biff.Workbook
{
	internal class WorkbookReader
	{
		/// <summary>
		/// Outer workbook object, used for the password and display settings; book is its runtime
		/// workbook, which this reader fills in.
		/// </summary>
		private Metadata7.Workbook2 owner;
		private Runtime2.Workbook2 book;
		/// <summary>
		/// Sheet data and sheet currently being read by ReadSheet; ReadSheets sets both before each
		/// sheet substream, and the cell, row and window readers write into them.
		/// </summary>
		private Worksheet2 worksheet;
		private Sheet sheet;
		/// <summary>
		/// Passed to Cell.LoadFromBytes so formula cells are parsed for this format; ReadBof and
		/// the constructor both set it to Biff8.
		/// </summary>
		private AlgorithmKind algorithm;
		/// <summary>
		/// Id and declared length of the last record read; several methods rely on recordLength
		/// still matching the payload that ReadRecord just loaded.
		/// </summary>
		private ushort recordId;
		private ushort recordLength;
		/// <summary>
		/// Two-byte scratch array reused for every ReadUInt16 call on the reader.
		/// </summary>
		private byte[] buffer;
		/// <summary>
		/// Payload of the last record read, decrypted once encryption is set, or null when that
		/// record had length zero.
		/// </summary>
		private byte[] data;
		private LoadOptions options;
		/// <summary>
		/// Raw font, extended-format and style payloads gathered in the globals; ReadBoundSheets
		/// turns them into book objects and drops the font and format lists afterwards.
		/// </summary>
		private ArrayList extendedFormats;
		private ArrayList styleRecords;
		private ArrayList fontRecords;
		/// <summary>
		/// Set while reading an id-47 record in the globals; while it is null, payloads are used as
		/// read.
		/// </summary>
		private Encryption2 encryption;
		internal WorkbookReader(Metadata7.Workbook2 owner, LoadOptions options)
		{
			// The content is reset here, so one reader fills a freshly emptied workbook.
			this.algorithm = AlgorithmKind.Biff8;
			this.owner = owner;
			this.book = this.owner.Workbook();
			this.book.ResetContent();
			this.buffer = new byte[2];
			this.options = options;
		}
		/// <summary>
		/// Checks the opening record of the stream. Its payload is read directly and never
		/// decrypted, because encryption can only be set by a later record.
		/// </summary>
		private void ReadBof(RecordReader reader)
		{
			this.recordId = reader.ReadUInt16(this.buffer);
			// The stream must open with id 2057, and byte 1 of that record's payload must be 6;
			// anything else is rejected with an exception.
			if (this.recordId != 2057)
			{
				throw new Exception("WK_NOT_BIFF8");
			}
			this.recordLength = reader.ReadUInt16(this.buffer);
			this.data = new byte[(int)this.recordLength];
			reader.ReadInto(this.data);
			if (this.data[1] != 6)
			{
				throw new Exception("WK_NOT_WORKBOOK_STREAM");
			}
			this.algorithm = AlgorithmKind.Biff8;
		}
		/// <summary>
		/// Called after ReadGlobals has already consumed the first id-1054 record's id, so
		/// ReadRecord reads from its length field onward. Each payload becomes a TextPacket in the
		/// book's number formats.
		/// </summary>
		private void ReadFormats(RecordReader reader)
		{
			this.ReadRecord(reader);
			TextPacket packet = new TextPacket();
			packet.SetPayload(this.data);
			this.book.NumberFormats().Add(packet);
			// Keeps the book's highest format id current, so later formats can be given ids above
			// every loaded one. Example: ids 164 and 170 leave the maximum at 170 if it was lower
			// before.
			ushort formatId = BitConverter.ToUInt16(this.data, 0);
			if (formatId > this.book.MaxFormatId())
			{
				this.book.SetMaxFormatId(formatId);
			}
			while (true)
			{
				this.recordId = reader.ReadUInt16(this.buffer);
				if (this.recordId != 1054)
				{
					break;
				}
				this.ReadRecord(reader);
				packet = new TextPacket();
				packet.SetPayload(this.data);
				this.book.NumberFormats().Add(packet);
				formatId = BitConverter.ToUInt16(this.data, 0);
				if (formatId > this.book.MaxFormatId())
				{
					this.book.SetMaxFormatId(formatId);
				}
			}
			// The id just read belongs to some other record; stepping back two bytes leaves it for
			// the globals loop.
			reader.SeekRelative(-2);
		}
		/// <summary>
		/// Reads the length and payload of a record whose id has already been consumed, and
		/// decrypts the payload when encryption is set. A length of zero sets data to null rather
		/// than to an empty array, so callers that index into data need a non-empty record.
		/// </summary>
		private int ReadRecord(RecordReader reader)
		{
			this.recordLength = reader.ReadUInt16(this.buffer);
			if (this.recordLength != 0)
			{
				this.data = new byte[(int)this.recordLength];
				reader.ReadInto(this.data);
				this.DecryptRecord(reader);
			}
			else
			{
				this.data = null;
			}
			return (int)this.recordLength;
		}
		/// <summary>
		/// Collects the consecutive id-224 records as raw payloads. They are not turned into styles
		/// until ReadBoundSheets, after all fonts are known.
		/// </summary>
		private void ReadExtendedFormats(RecordReader reader)
		{
			this.extendedFormats = new ArrayList();
			this.ReadRecord(reader);
			this.extendedFormats.Add(this.data);
			while (true)
			{
				this.recordId = reader.ReadUInt16(this.buffer);
				if (this.recordId != 224)
				{
					break;
				}
				this.ReadRecord(reader);
				this.extendedFormats.Add(this.data);
			}
			reader.SeekRelative(-2);
		}
		/// <summary>
		/// Builds a CellStyle from one raw extended-format payload and appends it to the book's
		/// styles, so styles are numbered in the order the records appeared.
		/// </summary>
		private void AddExtendedFormat(byte[] record)
		{
			CellStyle style = new CellStyle(this.book);
			style.LoadFromBytes(record);
			this.book.Styles().AddStyle(style);
		}
		/// <summary>
		/// Adds one sheet to the book from the payload in data. Byte 4 is the visibility, byte 5
		/// selects the sheet kind and byte 7 marks the name encoding. The name takes every byte
		/// from offset 8 to the end of the payload. Any exception raised while decoding is rethrown
		/// as an InvalidSheetRecord error.
		/// </summary>
		private void ReadBoundSheet(RecordReader reader)
		{
			try
			{
				string text;
				int index;
				// With byte 7 at zero the name is stored one byte per character. Each byte is
				// placed at an even index of a zeroed array twice as long, and the result is
				// decoded as UTF-16LE. Example: a 12-byte payload gives 4 name bytes and an 8-byte
				// array.
				if (this.data[7] == 0)
				{
					byte[] array = new byte[2 * this.data.Length - 16];
					for (int i = 0; i < this.data.Length - 8; i++)
					{
						array[2 * i] = this.data[8 + i];
					}
					text = Encoding.Unicode.GetString(array);
					index = this.book.AddSheet(text);
					// In this branch kind byte 0 gives a worksheet, 2 a chart and 6 a module;
					// every other value becomes a macro sheet.
					if (this.data[5] == 0)
					{
						this.book.GetSheet(index).SetKind(ChunkKind.Worksheet);
					}
					else
					{
						if (this.data[5] == 2)
						{
							this.book.GetSheet(index).SetKind(ChunkKind.Chart);
						}
						else
						{
							if (this.data[5] == 6)
							{
								this.book.GetSheet(index).SetKind(ChunkKind.Module);
							}
							else
							{
								this.book.GetSheet(index).SetKind(ChunkKind.MacroSheet);
							}
						}
					}
				}
				else
				{
					text = Encoding.Unicode.GetString(this.data, 8, this.data.Length - 8);
					index = this.book.AddSheet(text);
					// In the two-byte branch kind byte 0 gives a worksheet, 2 a chart and every
					// other value a macro sheet.
					if (this.data[5] == 0)
					{
						this.book.GetSheet(index).SetKind(ChunkKind.Worksheet);
					}
					else
					{
						if (this.data[5] == 2)
						{
							this.book.GetSheet(index).SetKind(ChunkKind.Chart);
						}
						else
						{
							this.book.GetSheet(index).SetKind(ChunkKind.MacroSheet);
						}
					}
				}
				this.book.GetSheet(index).SetVisibility(this.data[4]);
			}
			catch
			{
				throw new FormulaException(ErrorCode.InvalidSheetRecord, FeatureFlags.GetString(739698));
			}
		}
		/// <summary>
		/// Joins the id-252 record and every id-60 record after it into one list.
		/// SharedStringReader then decodes them as one sequence, so a string split across a record
		/// boundary can be put back together.
		/// </summary>
		private void ReadSharedStrings(RecordReader reader)
		{
			ArrayList arrayList = new ArrayList();
			this.ReadRecord(reader);
			arrayList.Add(this.data);
			while (true)
			{
				this.recordId = reader.ReadUInt16(this.buffer);
				if (this.recordId != 60)
				{
					break;
				}
				this.ReadRecord(reader);
				arrayList.Add(this.data);
			}
			reader.SeekRelative(-2);
			SharedStringReader.ReadSharedStrings(arrayList, this.book);
		}
		/// <summary>
		/// Dispatches on each record id until id 10 ends the globals. Ids with no case are skipped
		/// by their length without being decrypted.
		/// </summary>
		private void ReadGlobals(RecordReader reader)
		{
			this.ReadBof(reader);
			while (true)
			{
				this.recordId = reader.ReadUInt16(this.buffer);
				switch (this.recordId)
				{
				case 10:
				{
					// The id-10 record is taken to have a zero length, so skipping its 2-byte
					// length field leaves the reader at the first sheet substream.
					reader.SeekRelative(2);
					// Rounds the digit width plus padding up to a multiple of 8 pixels and
					// converts the result back to characters. Example: digit width 7 and padding 5
					// give ((56 + 5) / 8 + 1) * 8 = 64, and (64 - 5) / 7 ≈ 8.43, which is applied
					// to every sheet.
					int width = ((this.book.MaxDigitWidth() * 8 + this.book.CellPadding()) / 8 + 1) * 8;
					double columnWidth = (double)(width - this.book.CellPadding()) / (double)this.book.MaxDigitWidth();
					for (int i = 0; i < this.book.Count; i++)
					{
						Worksheet2 target = this.book.GetSheet(i).SheetData();
						target.ApplyColumnWidth(columnWidth);
					}
					ProgressTracker.Finish();
					return;
				}
				case 23:
					this.ReadExternSheet(reader);
					break;
				case 24:
					this.ReadNames(reader);
					break;
				case 47:
				{
					// This payload is read without ReadRecord, because encryption is still null at
					// this point and the record itself is not encrypted.
					this.recordLength = reader.ReadUInt16(this.buffer);
					this.data = new byte[(int)this.recordLength];
					reader.ReadInto(this.data);
					// A zero value in the first two bytes, or any value other than 1 in byte 4, is
					// rejected as unsupported. Otherwise the salt, verifier and verifier hash are
					// copied from offsets 6, 22 and 38, 16 bytes each.
					if (this.data[0] == 0 && this.data[1] == 0)
					{
						throw new FormulaException(ErrorCode.UnsupportedEncryption, FeatureFlags.GetString(739916));
					}
					if (this.data[4] != 1)
					{
						throw new FormulaException(ErrorCode.UnsupportedEncryption, FeatureFlags.GetString(739988));
					}
					byte[] salt = new byte[16];
					byte[] verifier = new byte[16];
					byte[] verifierHash = new byte[16];
					Array.Copy(this.data, 6, salt, 0, 16);
					Array.Copy(this.data, 22, verifier, 0, 16);
					Array.Copy(this.data, 38, verifierHash, 0, 16);
					try
					{
						// A password from the owner's settings is used when it is not null or
						// empty; otherwise a fixed text from FeatureFlags is tried.
						if (this.owner.Settings().Password() != null && this.owner.Settings().Password() != "")
						{
							this.encryption = new Encryption2(this.owner.Settings().Password(), salt, verifier, verifierHash);
						}
						else
						{
							this.encryption = new Encryption2(FeatureFlags.GetString(739748), salt, verifier, verifierHash);
						}
						this.book.SetEncryption(this.encryption);
					}
					catch
					{
						if (this.owner.Settings().Password() != null && this.owner.Settings().Password() != "")
						{
							throw new FormulaException(ErrorCode.WrongPassword, FeatureFlags.GetString(739782));
						}
						throw new FormulaException(ErrorCode.WrongPassword, FeatureFlags.GetString(739820));
					}
					break;
				}
				case 49:
					this.ReadFonts(reader);
					break;
				case 61:
					this.ReadWindow1(reader);
					break;
				case 133:
					this.ReadBoundSheets(reader);
					break;
				case 146:
					this.ReadPalette(reader);
					break;
				case 224:
					this.ReadExtendedFormats(reader);
					break;
				case 252:
					this.ReadSharedStrings(reader);
					break;
				case 430:
					this.ReadExternalBook(reader);
					break;
				case 659:
					this.ReadStyles(reader);
					break;
				case 1054:
					this.ReadFormats(reader);
					break;
				default:
					// Unhandled records are skipped by their declared length.
					this.recordLength = reader.ReadUInt16(this.buffer);
					reader.SeekRelative((int)this.recordLength);
					break;
				}
			}
		}
		/// <summary>
		/// Rebuilds the book's sheet-reference table from a count at offset 0 followed by 6-byte
		/// entries, each holding a link index, a first sheet and a last sheet.
		/// </summary>
		private void ReadExternSheet(RecordReader reader)
		{
			this.ReadRecord(reader);
			ushort count = BitConverter.ToUInt16(this.data, 0);
			this.book.SheetReferences().Clear();
			// When the declared entries would not fit in 8224 bytes, the entries that do fit are
			// read from this payload and the rest are read from the following id-60 records.
			// Example: a count of 1500 needs 9002 bytes. Continuation payloads have no count
			// field, so their entries start at offset 0.
			if ((int)count * 6 + 2 > 8224)
			{
				int entries = (this.data.Length - 2) / 6;
				for (int i = 0; i < entries; i++)
				{
					ushort link = BitConverter.ToUInt16(this.data, 6 * i + 2);
					ushort first = BitConverter.ToUInt16(this.data, 6 * i + 4);
					ushort last = BitConverter.ToUInt16(this.data, 6 * i + 6);
					this.book.SheetReferences().Add(link, first, last);
				}
				while (true)
				{
					this.recordId = reader.ReadUInt16(this.buffer);
					if (this.recordId != 60)
					{
						break;
					}
					this.ReadRecord(reader);
					entries = this.data.Length / 6;
					for (int i = 0; i < entries; i++)
					{
						ushort link = BitConverter.ToUInt16(this.data, 6 * i);
						ushort first = BitConverter.ToUInt16(this.data, 6 * i + 2);
						ushort last = BitConverter.ToUInt16(this.data, 6 * i + 4);
						this.book.SheetReferences().Add(link, first, last);
					}
				}
				reader.SeekRelative(-2);
			}
			else
			{
				// The count is capped by the entries the payload can actually hold. Example: a
				// count of 5 with a 20-byte payload reads only 3 entries.
				int entries = Math.Min((int)count, (this.data.Length - 2) / 6);
				for (int i = 0; i < entries; i++)
				{
					ushort link = BitConverter.ToUInt16(this.data, 6 * i + 2);
					ushort first = BitConverter.ToUInt16(this.data, 6 * i + 4);
					ushort last = BitConverter.ToUInt16(this.data, 6 * i + 6);
					this.book.SheetReferences().Add(link, first, last);
				}
			}
		}
		/// <summary>
		/// Builds one external link from an id-430 record and appends it to the book's link list.
		/// The link takes the id-35 name records that follow it and then any id-89 cross-table
		/// records.
		/// </summary>
		private void ReadExternalBook(RecordReader reader)
		{
			this.ReadRecord(reader);
			if (this.book.ExternalLinks() == null)
			{
				this.book.SetExternalLinks(new EntryList2());
			}
			LinkTarget link = new LinkTarget();
			// A 4-byte payload has no path. Bytes 1 and 4 at offsets 2 and 3 mark the workbook
			// itself, and its position in the link list is stored as the self-link index. Bytes 1,
			// 1 and 58 at offsets 0, 2 and 3 mark an add-in. Any other 4-byte payload keeps the
			// link's default kind.
			if (this.data.Length == 4)
			{
				if (this.data[2] == 1 && this.data[3] == 4)
				{
					link.Kind = NameScope.Internal;
					this.book.SetSelfLinkIndex(this.book.ExternalLinks().Count);
				}
				else
				{
					if (this.data[0] == 1 && this.data[2] == 1 && this.data[3] == 58)
					{
						link.Kind = NameScope.AddIn;
					}
				}
			}
			else
			{
				// A sheet count of zero marks a DDE link; any other count marks an external link
				// whose sheet names follow the path.
				int sheetCount = (int)BitConverter.ToUInt16(this.data, 0);
				if (sheetCount == 0)
				{
					link.Kind = NameScope.Dde;
				}
				else
				{
					link.Kind = NameScope.External;
				}
				int offset = 2;
				// Each string is stored as a 2-byte character count, a flag byte and the
				// characters. Flag 1 means two bytes per character; otherwise code page 28591 is
				// used with one byte each. The offset moves past the header and the characters.
				int length = (int)BitConverter.ToUInt16(this.data, 2);
				if (this.data[offset + 2] == 1)
				{
					link.EncodedPath = Encoding.Unicode.GetString(this.data, offset + 3, length * 2);
					offset += 3 + length * 2;
				}
				else
				{
					link.EncodedPath = Encoding.GetEncoding(28591).GetString(this.data, offset + 3, length);
					offset += 3 + length;
				}
				if (sheetCount > 0)
				{
					string[] names = new string[sheetCount];
					for (int i = 0; i < sheetCount; i++)
					{
						length = (int)BitConverter.ToUInt16(this.data, offset);
						if (this.data[offset + 2] == 1)
						{
							names[i] = Encoding.Unicode.GetString(this.data, offset + 3, length * 2);
							offset += 3 + length * 2;
						}
						else
						{
							names[i] = Encoding.GetEncoding(28591).GetString(this.data, offset + 3, length);
							offset += 3 + length;
						}
						// When the names run past the current payload before the last one, reading
						// carries on at offset 0 of the next id-60 record. If no such record
						// follows, the loop stops, and the names not yet read stay null.
						if (offset >= (int)this.recordLength && i != sheetCount - 1)
						{
							this.recordId = reader.ReadUInt16(this.buffer);
							if (this.recordId != 60)
							{
								reader.SeekRelative(-2);
								break;
							}
							this.ReadRecord(reader);
							offset = 0;
						}
					}
					link.Names = names;
				}
			}
			while (true)
			{
				this.recordId = reader.ReadUInt16(this.buffer);
				if (this.recordId != 35)
				{
					break;
				}
				this.ReadRecord(reader);
				// Each id-35 payload holds options at 0, a 4-byte sheet index at 2, a name length
				// at 6 and an encoding flag at 7, with the name from offset 8. Any bytes after the
				// name are kept as the name's definition.
				NameEntry entry = new NameEntry(link);
				entry.SetOptions(BitConverter.ToUInt16(this.data, 0));
				entry.SetSheetIndex(BitConverter.ToInt32(this.data, 2));
				int position = 8;
				if (this.data[7] == 0)
				{
					entry.SetName(Encoding.GetEncoding(28591).GetString(this.data, 8, (int)this.data[6]));
					position += (int)this.data[6];
				}
				else
				{
					entry.SetName(Encoding.Unicode.GetString(this.data, 8, (int)(this.data[6] * 2)));
					position += (int)(this.data[6] * 2);
				}
				if (this.data.Length - position > 0)
				{
					byte[] definition = new byte[this.data.Length - position];
					Array.Copy(this.data, position, definition, 0, definition.Length);
					entry.SetDefinition(definition);
				}
				// A DDE link whose first name payload is exactly 9 bytes long is changed to an OLE
				// link.
				if (link.Kind == NameScope.Dde && link.Items.Count == 0 && this.data.Length == 9)
				{
					link.Kind = NameScope.Ole;
				}
				link.Items.Add(entry);
			}
			reader.SeekRelative(-2);
			this.book.ExternalLinks().AddLink(link);
			while (true)
			{
				this.recordId = reader.ReadUInt16(this.buffer);
				if (this.recordId != 89)
				{
					break;
				}
				this.ReadCrossTable(reader, link);
			}
			reader.SeekRelative(-2);
		}
		/// <summary>
		/// Loads one id-89 table of cached values into the link's rows for the sheet index at
		/// offset 2. The count at offset 0 gives how many row records (id 90, or id 60
		/// continuations) follow; a count of zero reads nothing more.
		/// </summary>
		private void ReadCrossTable(RecordReader reader, LinkTarget link)
		{
			this.ReadRecord(reader);
			int count = (int)BitConverter.ToUInt16(this.data, 0);
			int sheetIndex = (int)BitConverter.ToUInt16(this.data, 2);
			if (count == 0)
			{
				return;
			}
			RowSet rows = link.GetOrCreateRow(sheetIndex);
			for (int i = 0; i < count; i++)
			{
				this.recordId = reader.ReadUInt16(this.buffer);
				if (this.recordId != 90 && this.recordId != 60)
				{
					reader.SeekRelative(-2);
					return;
				}
				this.ReadRecord(reader);
				// Each row record has its last column in byte 0, its first column in byte 1, the
				// row at offset 2 and values from offset 4. Example: bytes 5 and 2 cover columns 2
				// to 5.
				int firstColumn = (int)this.data[1];
				int lastColumn = (int)this.data[0];
				int row = (int)BitConverter.ToUInt16(this.data, 2);
				Record2 record = rows.GetOrAddSample(row);
				int offset = 4;
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					// When the values run out exactly at the end of the payload, the next id-60
					// record continues them at offset 0. If no such record follows, the current
					// row ends and the outer loop goes on.
					if (offset >= this.data.Length)
					{
						this.recordId = reader.ReadUInt16(this.buffer);
						if (this.recordId != 60)
						{
							reader.SeekRelative(-2);
							break;
						}
						this.ReadRecord(reader);
						offset = 0;
					}
					// A value other than a string whose 9 bytes would run past the end of the
					// buffer is joined with the next id-60 payload. The unread tail is copied in
					// front of the new payload so the value can be read whole from offset 0.
					if (this.data[offset] != 2 && offset + 9 > this.data.Length)
					{
						byte[] previous = this.data;
						this.recordId = reader.ReadUInt16(this.buffer);
						if (this.recordId != 60)
						{
							reader.SeekRelative(-2);
							break;
						}
						this.ReadRecord(reader);
						byte[] next = this.data;
						this.data = new byte[this.data.Length + previous.Length - offset];
						Array.Copy(previous, offset, this.data, 0, previous.Length - offset);
						Array.Copy(next, 0, this.data, previous.Length - offset, next.Length);
						offset = 0;
					}
					// The type byte selects the value: 0 is empty, 1 is a double, 4 is a boolean
					// and 16 is an error code, each taking 9 bytes. Type 2 is a string with a
					// 2-byte length and an encoding flag. Type 3 or any unlisted type stops
					// reading the whole table.
					switch (this.data[offset])
					{
					case 3:
						return;
					case 0:
						offset += 9;
						continue;
					case 1:
						record.WriteValue(column, BitConverter.ToDouble(this.data, offset + 1));
						offset += 9;
						continue;
					case 2:
					{
						int length = (int)BitConverter.ToUInt16(this.data, offset + 1);
						if (this.data[offset + 3] == 0)
						{
							record.WriteValue(column, Encoding.GetEncoding(28591).GetString(this.data, offset + 4, length));
							offset += 4 + length;
						}
						else
						{
							record.WriteValue(column, Encoding.Unicode.GetString(this.data, offset + 4, length * 2));
							offset += 4 + length * 2;
						}
						continue;
					}
					case 4:
						record.WriteValue(column, this.data[offset + 1] == 1);
						offset += 9;
						continue;
					case 16:
						record.WriteValue(column, EnumConverter.ToErrorCode(this.data[offset + 1]));
						offset += 9;
						continue;
					}
					return;
				}
			}
		}
		/// <summary>
		/// Collects id-659 payloads as raw bytes; they are applied only after the extended formats
		/// exist, because AddStyle looks up an existing style by index.
		/// </summary>
		private void ReadStyles(RecordReader reader)
		{
			this.ReadRecord(reader);
			if (this.styleRecords == null)
			{
				this.styleRecords = new ArrayList();
			}
			this.styleRecords.Add(this.data);
			while (true)
			{
				this.recordId = reader.ReadUInt16(this.buffer);
				if (this.recordId != 659)
				{
					break;
				}
				this.ReadRecord(reader);
				this.styleRecords.Add(this.data);
			}
			reader.SeekRelative(-2);
		}
		/// <summary>
		/// The first id-133 record flushes the stored fonts, then the extended formats, then the
		/// styles into the book, in that order, and resolves styles once before reading the sheet
		/// entries.
		/// </summary>
		private void ReadBoundSheets(RecordReader reader)
		{
			for (int i = 0; i < this.fontRecords.Count; i++)
			{
				byte[] bytes = (byte[])this.fontRecords[i];
				this.AddFont(bytes);
			}
			this.fontRecords = null;
			for (int i = 0; i < this.extendedFormats.Count; i++)
			{
				byte[] bytes = (byte[])this.extendedFormats[i];
				this.AddExtendedFormat(bytes);
			}
			if (this.styleRecords != null)
			{
				for (int i = 0; i < this.styleRecords.Count; i++)
				{
					byte[] bytes = (byte[])this.styleRecords[i];
					this.AddStyle(bytes);
				}
			}
			this.book.ResolveStyles();
			this.extendedFormats = null;
			this.recordLength = reader.ReadUInt16(this.buffer);
			this.data = new byte[(int)this.recordLength];
			reader.ReadInto(this.data);
			// Only the bytes from offset 4 onward are decrypted, so the first four payload bytes
			// are used as read. The stream offset passed in is that of payload byte 4. Example: a
			// 20-byte payload ending at offset 1000 starts at 980, so 984 is passed.
			if (this.encryption != null)
			{
				uint position = (uint)(reader.Position() - (long)this.data.Length + 4L);
				byte[] array = this.encryption.Decrypt(this.data, 4, (ushort)(this.data.Length - 4), position);
				Array.Copy(array, 0, this.data, 4, array.Length);
			}
			this.ReadBoundSheet(reader);
			while (true)
			{
				this.recordId = reader.ReadUInt16(this.buffer);
				if (this.recordId != 133)
				{
					break;
				}
				this.recordLength = reader.ReadUInt16(this.buffer);
				this.data = new byte[(int)this.recordLength];
				reader.ReadInto(this.data);
				if (this.encryption != null)
				{
					uint position = (uint)(reader.Position() - (long)this.data.Length + 4L);
					byte[] array = this.encryption.Decrypt(this.data, 4, (ushort)(this.data.Length - 4), position);
					Array.Copy(array, 0, this.data, 4, array.Length);
				}
				this.ReadBoundSheet(reader);
			}
			reader.SeekRelative(-2);
		}
		[Flag(true)]
		private void AddStyle(byte[] record)
		{
			int index = (int)BitConverter.ToUInt16(record, 0);
			int builtIn = index & 32768;
			index &= 4095;
			string text = "";
			if (builtIn == 0)
			{
				// For a user-defined style, byte 2 is taken as the name length and zero skips the
				// record. Byte 4 selects the encoding, and the name takes all bytes from offset 5,
				// widened like the sheet names when stored one byte per character.
				if (record[2] == 0)
				{
					return;
				}
				if (record[4] == 0)
				{
					byte[] array = new byte[2 * record.Length - 10];
					for (int i = 0; i < record.Length - 5; i++)
					{
						array[2 * i] = record[i + 5];
					}
					text = Encoding.Unicode.GetString(array);
				}
				else
				{
					text = Encoding.Unicode.GetString(record, 5, record.Length - 5);
				}
			}
			else
			{
				// For a built-in style, byte 2 picks one fixed text from FeatureFlags. For ids 1
				// and 2, byte 3 is appended as a number. Ids above 9 leave the text empty, and
				// nothing is registered.
				switch (record[2])
				{
				case 0:
					text = FeatureFlags.GetString(740080);
					break;
				case 1:
					text = FeatureFlags.GetString(740096) + record[3].ToString();
					break;
				case 2:
					text = FeatureFlags.GetString(740118) + record[3].ToString();
					break;
				case 3:
					text = FeatureFlags.GetString(740140);
					break;
				case 4:
					text = FeatureFlags.GetString(740154);
					break;
				case 5:
					text = FeatureFlags.GetString(740174);
					break;
				case 6:
					text = FeatureFlags.GetString(740192);
					break;
				case 7:
					text = FeatureFlags.GetString(740214);
					break;
				case 8:
					text = FeatureFlags.GetString(740242);
					break;
				case 9:
					text = FeatureFlags.GetString(740264);
					break;
				}
			}
			if (text != null && text != "")
			{
				CellStyle style = this.book.Styles().GetStyle(index);
				this.book.StyleNames().Register(style);
				style.SetStyleNameValue(text);
			}
		}
		/// <summary>
		/// ReadRecord calls this right after reading a payload, so reader.Position() minus the
		/// payload length is the payload's offset in the stream, which Decrypt takes as its
		/// position.
		/// </summary>
		private void DecryptRecord(RecordReader reader)
		{
			if (this.encryption != null)
			{
				uint position = (uint)(reader.Position() - (long)this.data.Length);
				this.data = this.encryption.Decrypt(this.data, 0, (ushort)this.data.Length, position);
			}
		}
		/// <summary>
		/// Starts a new font list for each run of id-49 records, keeping the raw payloads until
		/// ReadBoundSheets calls AddFont for them.
		/// </summary>
		private void ReadFonts(RecordReader reader)
		{
			this.fontRecords = new ArrayList();
			this.ReadRecord(reader);
			this.fontRecords.Add(this.data);
			while (true)
			{
				this.recordId = reader.ReadUInt16(this.buffer);
				if (this.recordId != 49)
				{
					break;
				}
				this.ReadRecord(reader);
				this.fontRecords.Add(this.data);
			}
			reader.SeekRelative(-2);
		}
		/// <summary>
		/// Numbers fonts by their order in the book, but skips index 4. The first four fonts get 0
		/// to 3; the fifth, added when the count is 4, gets 5, the sixth gets 6, and so on.
		/// </summary>
		private void AddFont(byte[] record)
		{
			CellFormat format = new CellFormat(this.book, null, false);
			format.LoadFromBytes(record);
			if (this.book.Fonts().Count > 3)
			{
				format.SetSourceIndex(this.book.Fonts().Count + 1);
			}
			else
			{
				format.SetSourceIndex(this.book.Fonts().Count);
			}
			this.book.Fonts().Add(format);
		}
		/// <summary>
		/// Bits 0x08, 0x10 and 0x20 of byte 8 switch the horizontal scroll bar, the vertical scroll
		/// bar and the sheet tabs. The words at offsets 10 and 12 give the active sheet and the
		/// first visible sheet tab.
		/// </summary>
		private void ReadWindow1(RecordReader reader)
		{
			this.ReadRecord(reader);
			byte flags = this.data[8];
			byte flag = (byte)(flags & 8);
			if (flag == 0)
			{
				this.book.Owner().Settings().SetShowHorizontalScrollBar(false);
			}
			else
			{
				this.book.Owner().Settings().SetShowHorizontalScrollBar(true);
			}
			flag = (byte)(flags & 16);
			if (flag == 0)
			{
				this.book.Owner().Settings().SetShowVerticalScrollBar(false);
			}
			else
			{
				this.book.Owner().Settings().SetShowVerticalScrollBar(true);
			}
			flag = (byte)(flags & 32);
			if (flag == 0)
			{
				this.book.Owner().Settings().SetShowSheetTabs(false);
			}
			else
			{
				this.book.Owner().Settings().SetShowSheetTabs(true);
			}
			this.book.SetActiveSheetIndex(BitConverter.ToUInt16(this.data, 10));
			this.book.SetFirstVisibleSheet(BitConverter.ToUInt16(this.data, 12));
		}
		/// <summary>
		/// Adds each defined name from the run of consecutive id-24 records.
		/// </summary>
		private void ReadNames(RecordReader reader)
		{
			this.ReadRecord(reader);
			this.AddName();
			while (true)
			{
				this.recordId = reader.ReadUInt16(this.buffer);
				if (this.recordId != 24)
				{
					break;
				}
				this.ReadRecord(reader);
				this.AddName();
			}
			reader.SeekRelative(-2);
		}
		/// <summary>
		/// Every name goes into the book's names. Two built-in names, matched against fixed
		/// FeatureFlags texts, are also written to a sheet's print area or print titles. Their
		/// position is 1-based, so 0 means no sheet and position 3 targets sheet index 2. Marked
		/// names are left out.
		/// </summary>
		private void AddName()
		{
			PokemonRecord record = new PokemonRecord(this.book);
			record.ParseBytes(this.data);
			this.book.Names().Add(record, false);
			string text;
			if ((text = record.GetSpeciesName()) != null)
			{
				if (!(text == FeatureFlags.GetString(740304)))
				{
					if (!(text == FeatureFlags.GetString(740328)))
					{
						return;
					}
					if (record.GetPosition() > 0 && !record.IsMarked())
					{
						string first;
						string second;
						ProviderDispatcher.ResolveNames(record, false, out first, out second);
						this.book.GetSheet(record.GetPosition() - 1).ActiveRows().SetPrintTitleRows(first);
						this.book.GetSheet(record.GetPosition() - 1).ActiveRows().SetPrintTitleColumns(second);
						this.book.GetSheet(record.GetPosition() - 1).ActiveRows().SetTitlesDirty(false);
					}
				}
				else
				{
					if (record.GetPosition() > 0 && !record.IsMarked())
					{
						string first;
						string second;
						ProviderDispatcher.ResolveNames(record, true, out first, out second);
						this.book.GetSheet(record.GetPosition() - 1).ActiveRows().SetPrintArea(first);
						this.book.GetSheet(record.GetPosition() - 1).ActiveRows().SetAreaDirty(false);
						return;
					}
				}
			}
		}
		/// <summary>
		/// Used when formula import is turned off: only the cached result is stored, and the cell
		/// keeps its formula flag through SetValueKeepFormula.
		/// </summary>
		private void ReadFormulaValue(RecordReader reader)
		{
			this.ReadRecord(reader);
			this.data[14] |= 2;
			ushort row = BitConverter.ToUInt16(this.data, 0);
			ushort column = BitConverter.ToUInt16(this.data, 2);
			ushort styleIndex = BitConverter.ToUInt16(this.data, 4);
			Cell cell = this.worksheet.CellStore().GetOrCreateCell(row, (int)column, false, false, false);
			cell.SetStoredStyleIndex(styleIndex);
			object value = null;
			// When bytes 12 and 13 are both 0xFF, byte 6 gives the result type. Type 0 leaves the
			// value null, and the text comes from a following id-519 record. Otherwise the 8 bytes
			// at offset 6 are a double, and 0.0 is stored as DateConstants.ZeroInteger.
			if (this.data[12] == 255 && this.data[13] == 255)
			{
				switch (this.data[6])
				{
				case 0:
					break;
				case 1:
					value = ((this.data[8] == 0) ? DateConstants.FalseValue : DateConstants.TrueValue);
					break;
				case 2:
					value = EnumConverter.ByteErrorText(this.data[8]);
					break;
				case 3:
					value = null;
					break;
				default:
				{
					double number = BitConverter.ToDouble(this.data, 6);
					value = ((number == 0.0) ? DateConstants.ZeroInteger : (object)number);
					break;
				}
				}
			}
			else
			{
				double number = BitConverter.ToDouble(this.data, 6);
				value = ((number == 0.0) ? DateConstants.ZeroInteger : (object)number);
			}
			cell.SetValueKeepFormula(value);
			// After the formula, an id-519 record may follow directly. Otherwise one id-545 or
			// id-1212 record is skipped by its length, and an id-519 record may come after it. Any
			// other record is left unread.
			this.recordId = reader.ReadUInt16(this.buffer);
			if (this.recordId != 519)
			{
				if (this.recordId != 545 && this.recordId != 1212)
				{
					reader.SeekRelative(-2);
					return;
				}
				this.recordLength = reader.ReadUInt16(this.buffer);
				reader.SeekRelative((int)this.recordLength);
				this.recordId = reader.ReadUInt16(this.buffer);
				if (this.recordId == 519)
				{
					this.ReadRecord(reader);
					string text;
					if (this.data[2] == 0)
					{
						text = Encoding.GetEncoding(28591).GetString(this.data, 3, this.data.Length - 3);
					}
					else
					{
						text = Encoding.Unicode.GetString(this.data, 3, this.data.Length - 3);
					}
					cell.SetText(text);
					return;
				}
				reader.SeekRelative(-2);
			}
			else
			{
				this.ReadRecord(reader);
				string text;
				if (this.data[2] == 0)
				{
					// Byte 2 at zero means one byte per character: each byte is spread to an even
					// index of a zeroed array and decoded as UTF-16LE.
					byte[] array = new byte[2 * this.data.Length - 6];
					for (int i = 0; i < this.data.Length - 3; i++)
					{
						array[2 * i] = this.data[i + 3];
					}
					text = Encoding.Unicode.GetString(array);
				}
				else
				{
					text = Encoding.Unicode.GetString(this.data, 3, this.data.Length - 3);
				}
				cell.SetText(text);
			}
		}
		/// <summary>
		/// Loads the whole formula into the cell, then handles the records that may follow it.
		/// These are a shared-formula record (1212) that may be followed by an array (545) or a
		/// string (519), or an array that may be followed by a string, or a string alone. Whatever
		/// comes next is stepped back for ReadSheet.
		/// </summary>
		private void ReadFormula(RecordReader reader)
		{
			this.ReadRecord(reader);
			ushort row = BitConverter.ToUInt16(this.data, 0);
			ushort column = BitConverter.ToUInt16(this.data, 2);
			ushort styleIndex = BitConverter.ToUInt16(this.data, 4);
			Cell cell = this.worksheet.CellStore().GetOrCreateCell(row, (int)column, false, false, false);
			cell.SetStoredStyleIndex(styleIndex);
			cell.LoadFromBytes(this.data, this.algorithm);
			this.recordId = reader.ReadUInt16(this.buffer);
			string value;
			switch (this.recordId)
			{
			case 1212:
				this.ReadSharedFormula(cell, reader);
				this.recordId = reader.ReadUInt16(this.buffer);
				switch (this.recordId)
				{
				case 545:
					this.ReadArray(cell, reader);
					return;
				case 519:
					this.ReadRecord(reader);
					if (this.data[2] == 0)
					{
						value = StringEncoder.GetString(this.data, 3, this.data.Length - 3);
					}
					else
					{
						value = Encoding.Unicode.GetString(this.data, 3, this.data.Length - 3);
					}
					cell.SetValueKeepFormula(value);
					return;
				}
				reader.SeekRelative(-2);
				return;
			case 545:
				this.ReadArray(cell, reader);
				this.recordId = reader.ReadUInt16(this.buffer);
				if (this.recordId != 519)
				{
					reader.SeekRelative(-2);
					return;
				}
				this.ReadRecord(reader);
				if (this.data[2] == 0)
				{
					value = Encoding.GetEncoding(28591).GetString(this.data, 3, this.data.Length - 3);
				}
				else
				{
					value = Encoding.Unicode.GetString(this.data, 3, this.data.Length - 3);
				}
				cell.SetValueKeepFormula(value);
				return;
			case 519:
				this.ReadRecord(reader);
				if (this.data[2] == 0)
				{
					byte[] array = new byte[2 * this.data.Length - 6];
					for (int i = 0; i < this.data.Length - 3; i++)
					{
						array[2 * i] = this.data[i + 3];
					}
					value = Encoding.Unicode.GetString(array);
				}
				else
				{
					value = Encoding.Unicode.GetString(this.data, 3, this.data.Length - 3);
				}
				cell.SetValueKeepFormula(value);
				return;
			}
			reader.SeekRelative(-2);
		}
		/// <summary>
		/// Reads the range from rows at offsets 0 and 2 and columns in bytes 4 and 5. The formula
		/// bytes start at offset 12, and their count comes from recordLength, which ReadRecord has
		/// just set. The cell's formula data is then flagged as an array.
		/// </summary>
		private void ReadArray(Cell cell, RecordReader reader)
		{
			this.ReadRecord(reader);
			Extent extent = default(Extent);
			extent.RowStart = BitConverter.ToUInt16(this.data, 0);
			extent.RowEnd = BitConverter.ToUInt16(this.data, 2);
			extent.ColumnStart = this.data[4];
			extent.ColumnEnd = this.data[5];
			byte[] array = new byte[this.recordLength - 12];
			Array.Copy(this.data, 12, array, 0, array.Length);
			cell.SetFormulaInfo(new SurfaceBuffer(extent, true, array));
			cell.GetFormulaData().SetArrayFlag(true);
		}
		/// <summary>
		/// Stores the same range layout with formula bytes from offset 8 onward, with the shared
		/// flag false where ReadArray passes true.
		/// </summary>
		private void ReadSharedFormula(Cell cell, RecordReader reader)
		{
			this.ReadRecord(reader);
			Extent extent = default(Extent);
			extent.RowStart = BitConverter.ToUInt16(this.data, 0);
			extent.RowEnd = BitConverter.ToUInt16(this.data, 2);
			extent.ColumnStart = this.data[4];
			extent.ColumnEnd = this.data[5];
			byte[] array = new byte[this.recordLength - 8];
			Array.Copy(this.data, 8, array, 0, array.Length);
			cell.SetFormulaInfo(new SurfaceBuffer(extent, false, array));
		}
		private void ReadBoolErr(RecordReader reader)
		{
			this.ReadRecord(reader);
			ushort row = BitConverter.ToUInt16(this.data, 0);
			byte column = this.data[2];
			ushort styleIndex = BitConverter.ToUInt16(this.data, 4);
			byte value = this.data[6];
			// Byte 7 at zero means byte 6 is a boolean, where any nonzero value is true; otherwise
			// byte 6 is an error code turned into its error text.
			byte isError = this.data[7];
			if (isError == 0)
			{
				Cell cell = this.worksheet.CellStore().GetOrCreateCell(row, (int)column, false, false, false);
				cell.SetStoredStyleIndex(styleIndex);
				bool flag;
				if (value == 0)
				{
					flag = false;
				}
				else
				{
					flag = true;
				}
				cell.SetBoolValue(flag);
				return;
			}
			Cell errorCell = this.worksheet.CellStore().GetOrCreateCell(row, (int)column, false, false, false);
			errorCell.SetStoredStyleIndex(styleIndex);
			errorCell.SetValueKeepFormula(EnumConverter.ByteErrorText(value));
		}
		private void ReadBlank(RecordReader reader)
		{
			this.ReadRecord(reader);
			ushort row = BitConverter.ToUInt16(this.data, 0);
			byte column = this.data[2];
			ushort styleIndex = BitConverter.ToUInt16(this.data, 4);
			Cell cell = this.worksheet.CellStore().GetOrCreateCell(row, (int)column, false, false, false);
			cell.SetStoredStyleIndex(styleIndex);
		}
		private void ReadMulBlank(RecordReader reader)
		{
			this.ReadRecord(reader);
			ushort row = BitConverter.ToUInt16(this.data, 0);
			byte column = this.data[2];
			// The payload holds the row, the first column, one 2-byte style index per cell and a
			// trailing last column, so the cell count is length / 2 - 3. Example: a 12-byte
			// payload gives 3 cells, starting at the column in byte 2.
			for (int i = 0; i < this.data.Length / 2 - 3; i++)
			{
				ushort styleIndex = BitConverter.ToUInt16(this.data, 4 + 2 * i);
				Cell cell = this.worksheet.CellStore().GetOrCreateCell(row, column + i, false, false, false);
				cell.SetStoredStyleIndex(styleIndex);
			}
		}
		private void ReadNumber(RecordReader reader)
		{
			this.ReadRecord(reader);
			ushort row = BitConverter.ToUInt16(this.data, 0);
			byte column = this.data[2];
			ushort styleIndex = BitConverter.ToUInt16(this.data, 4);
			double number = BitConverter.ToDouble(this.data, 6);
			Cell cell = this.worksheet.CellStore().GetOrCreateCell(row, (int)column, false, false, false);
			cell.SetStoredStyleIndex(styleIndex);
			cell.SetDoubleValue(number);
		}
		private void ReadRk(RecordReader reader)
		{
			this.ReadRecord(reader);
			ushort row = BitConverter.ToUInt16(this.data, 0);
			byte column = this.data[2];
			ushort styleIndex = BitConverter.ToUInt16(this.data, 4);
			// The low two bits of an RK value are flags. Bit 1 means the upper 30 bits are a
			// signed integer, so 402 gives 100. Otherwise the value with its two low bits cleared
			// becomes the high 32 bits of a double, so 0x3FF00000 gives 1.0. Bit 0 then divides by
			// 100, so 403 gives 1.0.
			int rk = BitConverter.ToInt32(this.data, 6);
			double number = 0.0;
			if ((rk & 2) != 0)
			{
				number = (double)(rk >> 2);
			}
			else
			{
				int bits = rk - (rk & 3);
				byte[] array = new byte[8];
				// The four bytes go to positions 4 to 7, the high half of the double on a
				// little-endian host, and the low half stays zero.
				Array.Copy(BitConverter.GetBytes(bits), 0, array, 4, 4);
				number = BitConverter.ToDouble(array, 0);
			}
			if ((rk & 1) != 0)
			{
				number /= 100.0;
			}
			Cell cell = this.worksheet.CellStore().GetOrCreateCell(row, (int)column, false, false, false);
			cell.SetStoredStyleIndex(styleIndex);
			cell.SetDoubleValue(number);
		}
		private void ReadMulRk(RecordReader reader)
		{
			this.ReadRecord(reader);
			ushort row = BitConverter.ToUInt16(this.data, 0);
			ushort column = BitConverter.ToUInt16(this.data, 2);
			// Each cell takes 6 bytes, a style index and an RK value, between a 4-byte header and
			// a 2-byte last column. Example: a 24-byte payload gives 3 cells.
			int count = (this.recordLength - 6) / 6;
			for (int i = 0; i < count; i++)
			{
				ushort styleIndex = BitConverter.ToUInt16(this.data, 4 + 6 * i);
				int rk = BitConverter.ToInt32(this.data, 6 + 6 * i);
				double number = 0.0;
				if ((rk & 2) != 0)
				{
					number = (double)(rk >> 2);
				}
				else
				{
					int bits = rk - (rk & 3);
					byte[] array = new byte[8];
					Array.Copy(BitConverter.GetBytes(bits), 0, array, 4, 4);
					number = BitConverter.ToDouble(array, 0);
				}
				if ((rk & 1) != 0)
				{
					number /= 100.0;
				}
				Cell cell = this.worksheet.CellStore().GetOrCreateCell(row, column + i, false, false, false);
				cell.SetStoredStyleIndex(styleIndex);
				cell.SetNumberUnchecked(number);
			}
		}
		private void ReadLabelSst(RecordReader reader)
		{
			this.ReadRecord(reader);
			ushort row = BitConverter.ToUInt16(this.data, 0);
			byte column = this.data[2];
			ushort styleIndex = BitConverter.ToUInt16(this.data, 4);
			// The payload keeps only an index into the shared-string table, which the workbook
			// resolves for the cell.
			int stringIndex = BitConverter.ToInt32(this.data, 6);
			Cell cell = this.worksheet.CellStore().GetOrCreateCell(row, (int)column, false, false, false);
			cell.SetStoredStyleIndex(styleIndex);
			this.worksheet.Workbook().SetSharedString(cell, stringIndex);
		}
		/// <summary>
		/// Skips the id-236 record. If an id-93 record follows and its byte 4 is 5, the embedded
		/// substream that comes next is skipped as well. A 2057 opening record is passed over by 18
		/// bytes, its length field and a 16-byte payload, and then records are skipped up to id 10.
		/// Any other record in that place is skipped by its length.
		/// </summary>
		private void ReadDrawing(RecordReader reader)
		{
			this.recordLength = reader.ReadUInt16(this.buffer);
			reader.SeekRelative((int)this.recordLength);
			this.recordId = reader.ReadUInt16(this.buffer);
			if (this.recordId != 93)
			{
				reader.SeekRelative(-2);
			}
			else
			{
				this.ReadRecord(reader);
				if (this.data[4] == 5)
				{
					this.recordId = reader.ReadUInt16(this.buffer);
					if (this.recordId != 2057)
					{
						this.recordLength = reader.ReadUInt16(this.buffer);
						reader.SeekRelative((int)this.recordLength);
					}
					else
					{
						reader.SeekRelative(18);
						this.recordId = reader.ReadUInt16(this.buffer);
						while (this.recordId != 10)
						{
							this.recordLength = reader.ReadUInt16(this.buffer);
							reader.SeekRelative((int)this.recordLength);
							this.recordId = reader.ReadUInt16(this.buffer);
						}
						reader.SeekRelative(2);
					}
				}
			}
		}
		/// <summary>
		/// Passes over a whole sheet substream by nesting depth: each 2057 record adds one and each
		/// id-10 record takes one away. Example: open(1), nested open(2), end(1), end(0) returns
		/// just after the sheet's own end record.
		/// </summary>
		private void SkipSubstream(RecordReader reader)
		{
			int depth = 0;
			while (true)
			{
				this.recordId = reader.ReadUInt16(this.buffer);
				if (this.recordId == 10)
				{
					// Id-10 records are taken to have no payload, so only their length field is
					// skipped.
					reader.SeekRelative(2);
					depth--;
					if (depth == 0)
					{
						return;
					}
					continue;
				}
				this.recordLength = reader.ReadUInt16(this.buffer);
				reader.SeekRelative((int)this.recordLength);
				if (this.recordId == 2057)
				{
					depth++;
				}
			}
		}
		/// <summary>
		/// Dispatches the records of one sheet substream into the current worksheet until id 10.
		/// Ids with no case are skipped by length without being decrypted.
		/// </summary>
		private void ReadSheet(RecordReader reader)
		{
			while (true)
			{
				this.recordId = reader.ReadUInt16(this.buffer);
				switch (this.recordId)
				{
				case 6:
				case 1030:
					// Without options, or with formula import turned on, formulas are loaded in
					// full; otherwise only their cached values are loaded.
					if (this.options != null && !this.options.GetImportFormulas())
					{
						this.ReadFormulaValue(reader);
					}
					else
					{
						this.ReadFormula(reader);
					}
					break;
				case 10:
					reader.SeekRelative(2);
					return;
				case 85:
					this.ReadDefaultColumnWidth(reader);
					break;
				case 125:
					this.ReadColumnInfo(reader);
					break;
				case 189:
					this.ReadMulRk(reader);
					break;
				case 190:
					this.ReadMulBlank(reader);
					break;
				case 236:
					this.ReadDrawing(reader);
					break;
				case 253:
					this.ReadLabelSst(reader);
					break;
				case 513:
					this.ReadBlank(reader);
					break;
				case 515:
					this.ReadNumber(reader);
					break;
				case 517:
					this.ReadBoolErr(reader);
					break;
				case 520:
					this.ReadRow(reader);
					break;
				case 549:
					this.ReadDefaultRowHeight(reader);
					break;
				case 574:
					this.ReadWindow2(reader);
					break;
				case 638:
					this.ReadRk(reader);
					break;
				default:
					this.recordLength = reader.ReadUInt16(this.buffer);
					reader.SeekRelative((int)this.recordLength);
					break;
				}
			}
		}
		private void ReadRow(RecordReader reader)
		{
			this.ReadRecord(reader);
			ushort rowIndex = BitConverter.ToUInt16(this.data, 0);
			ushort height = (ushort)this.worksheet.DefaultRowHeightTwips();
			// Bit 0x80 of byte 7 set means the row keeps the sheet's default height; otherwise the
			// word at offset 6 is used.
			if ((this.data[7] & 128) == 0)
			{
				height = BitConverter.ToUInt16(this.data, 6);
			}
			EventList row = this.worksheet.CellStore().GetOrCreateRow(rowIndex, false, false);
			row.SetDuration(height);
			uint flags = BitConverter.ToUInt32(this.data, 12);
			// Bits in the top nibble are moved down 16 places into 0x0000F000, and the low 28 bits
			// are kept. Rows without 0x100 get their low four bits cleared and 0x100 set, and
			// 0xF0000 is set when 0x0FFF0000 is empty. Example: 0x10000000 becomes 0x1000, then
			// 0x1100, then 0xF1100.
			if ((flags & 4026531840u) != 0u)
			{
				flags = ((flags & 4026531840u) >> 16 | (flags & 268435455u));
			}
			if ((flags & 256u) == 0u)
			{
				flags &= 4294967280u;
				flags |= 256u;
			}
			if ((flags & 268369920u) == 0u)
			{
				flags |= 983040u;
			}
			// The height is unsigned, so this only catches a height of 0, which adds 0x20 to the
			// flags.
			if (height <= 0)
			{
				flags |= 32u;
			}
			row.Flags((int)flags);
			// Rows set the value kept through SetColumnOutlineMax, under the names as they stand.
			if (row.LayerIndex() > this.worksheet.GetColumnOutlineMax())
			{
				this.worksheet.SetColumnOutlineMax(row.LayerIndex());
			}
		}
		private void ReadDefaultRowHeight(RecordReader reader)
		{
			this.ReadRecord(reader);
			byte flags = this.data[0];
			ushort height = BitConverter.ToUInt16(this.data, 2);
			// The next record's id is read only to test it and is always stepped back. When it is
			// 128, the default flags and height from this record are not applied.
			ushort nextId = reader.ReadUInt16(this.buffer);
			if (nextId != 128)
			{
				this.worksheet.SetSheetFlags(flags);
				this.worksheet.DefaultRowHeight = height;
			}
			reader.SeekRelative(-2);
		}
		private void ReadDefaultColumnWidth(RecordReader reader)
		{
			this.ReadRecord(reader);
			ushort characters = BitConverter.ToUInt16(this.data, 0);
			// A width other than 8 characters is turned into pixels and back into a column width.
			// Example: 10 gives 80 pixels and (80 - 5) / 7 ≈ 10.71. A width of 1 gives 8 pixels,
			// under 12, so the result is 8 / 12 ≈ 0.67.
			if (characters != 8)
			{
				int pixels = (int)(characters * 8);
				double width = 0.0;
				if (pixels >= 12)
				{
					width = (double)(pixels - 5) / 7.0;
				}
				else
				{
					width = (double)pixels / 12.0;
				}
				this.worksheet.ApplyColumnWidth(width);
			}
			this.recordId = reader.ReadUInt16(this.buffer);
			// An id-512 record that follows directly is read and its content dropped; any other
			// record is stepped back.
			if (this.recordId == 512)
			{
				this.ReadRecord(reader);
				return;
			}
			reader.SeekRelative(-2);
		}
		private void ReadColumnInfo(RecordReader reader)
		{
			this.ReadRecord(reader);
			ushort first = BitConverter.ToUInt16(this.data, 0);
			ushort last = BitConverter.ToUInt16(this.data, 2);
			// Applies the whole payload to every column from first to last. Columns past 255 are
			// never created, so a range of 250 to 300 touches only columns 250 to 255.
			for (int i = (int)first; i <= (int)last; i++)
			{
				if (i > 255)
				{
					break;
				}
				CellFormatBuilder column = this.worksheet.GetCellStore().GetOrCreateColumn(i);
				column.LoadFromBytes(this.data);
				if (column.OutlineLevel() > this.worksheet.GetRowOutlineMax())
				{
					this.worksheet.SetRowOutlineMax(column.OutlineLevel());
				}
			}
		}
		private void ReadWindow2(RecordReader reader)
		{
			this.ReadRecord(reader);
			// Keeps only the low 10 flag bits of the first word. Bit 0x08 of byte 1 additionally
			// switches the sheet to page-break preview.
			this.sheet.SetFlags((ushort)((int)BitConverter.ToUInt16(this.data, 0) & 1023));
			if ((this.data[1] & 8) != 0)
			{
				this.sheet.SetOrientation(CalcMode.PageBreakPreview);
			}
			this.sheet.SetOffsetX(BitConverter.ToUInt16(this.data, 2));
			this.sheet.SetOffsetY((int)this.data[4] & 255);
			this.sheet.SetTabColorIndexField(this.data[6]);
			// Payloads longer than 10 bytes carry two more words. A nonzero value at offset 10
			// goes into slot 1 of DimensionsArray and one at offset 12 into slot 0; zero keeps the
			// existing entry.
			if (this.recordLength > 10)
			{
				int value = (int)BitConverter.ToUInt16(this.data, 10);
				if (value != 0)
				{
					this.sheet.DimensionsArray()[1] = value;
				}
				value = (int)BitConverter.ToUInt16(this.data, 12);
				if (value != 0)
				{
					this.sheet.DimensionsArray()[0] = value;
				}
			}
		}
		private void ReadSheets(RecordReader reader)
		{
			for (int i = 0; i < this.book.Count; i++)
			{
				// With options set, a sheet is read only if its name matches one of FieldNames
				// ignoring case. When FieldNames is null, its index must be in FieldIndexes, and
				// when both are null every sheet is read. Sheets that are not chosen are skipped
				// by nesting depth.
				if (this.options != null)
				{
					bool flag = false;
					if (this.options.FieldNames != null)
					{
						int j = 0;
						while (j < this.options.FieldNames.Length)
						{
							if (this.book.GetSheet(i).Name().ToUpper() == this.options.FieldNames[j].ToUpper())
							{
								flag = true;
								break;
							}
							j++;
						}
					}
					else
					{
						if (this.options.FieldIndexes != null)
						{
							int j = 0;
							while (j < this.options.FieldIndexes.Length)
							{
								if (i == this.options.FieldIndexes[j])
								{
									flag = true;
									break;
								}
								j++;
							}
						}
						else
						{
							flag = true;
						}
					}
					if (!flag)
					{
						this.SkipSubstream(reader);
						continue;
					}
				}
				this.sheet = this.book.GetSheet(i);
				this.worksheet = this.sheet.SheetData();
				// Chart sheets are changed to the worksheet kind and their records are skipped up
				// to the first id-10 record without loading anything.
				if (this.sheet.Kind() == ChunkKind.Chart)
				{
					this.sheet.SetKind(ChunkKind.Worksheet);
					this.recordId = reader.ReadUInt16(this.buffer);
					while (this.recordId != 10)
					{
						this.recordLength = reader.ReadUInt16(this.buffer);
						reader.SeekRelative((int)this.recordLength);
						this.recordId = reader.ReadUInt16(this.buffer);
					}
					reader.SeekRelative(2);
				}
				else
				{
					this.ReadSheet(reader);
				}
			}
		}
		/// <summary>
		/// Reads only the workbook globals from the reader, up to their end record; the reader is
		/// left at the first sheet's records.
		/// </summary>
		internal void ReadGlobalsFrom(RecordReader reader)
		{
			// BeginLoad runs before the globals here, as it does in ReadWorkbook.
			this.book.BeginLoad();
			this.ReadGlobals(reader);
		}
		internal void ReadWorkbookStream(CompoundFile2 compoundFile)
		{
			// The workbook stream is looked up under a first name and then a second, both taken
			// from FeatureFlags; StreamNotFound is thrown if neither exists.
			MemoryStream memoryStream = compoundFile.Root.GetStream(FeatureFlags.GetString(740356));
			if (memoryStream == null)
			{
				memoryStream = compoundFile.Root.GetStream(FeatureFlags.GetString(740376));
			}
			if (memoryStream == null)
			{
				throw new FormulaException(ErrorCode.StreamNotFound, FeatureFlags.GetString(740396));
			}
			this.ReadWorkbook(memoryStream);
		}
		private void ReadWorkbook(MemoryStream stream)
		{
			RecordReader reader = new RecordReader(stream);
			this.book.BeginLoad();
			this.ReadGlobals(reader);
			// With the secondary option flag set, loading stops after the globals and no sheet is
			// read.
			if (this.options != null && this.options.GetSecondaryFlag())
			{
				return;
			}
			// The first link whose IsKindOne is true gives the self-link index, and 0 is used if
			// none matches. Each sheet i then gets a reference from that link covering sheets i to
			// i, added after those read from the stream.
			int selfIndex = 0;
			if (this.book.ExternalLinks() != null && this.book.ExternalLinks().Count != 0)
			{
				for (int i = 0; i < this.book.ExternalLinks().Count; i++)
				{
					LinkTarget link = this.book.ExternalLinks().GetLink(i);
					if (link.IsKindOne)
					{
						selfIndex = i;
						break;
					}
				}
			}
			for (int i = 0; i < this.book.Count; i++)
			{
				this.book.SheetReferences().AddSelf((ushort)selfIndex, (ushort)i, (ushort)i);
			}
			// External links are bound to formulas before any sheet is read, and calculation is
			// completed only after every sheet has loaded.
			this.book.Formulas().BindExternalLinks(this.book.ExternalLinks());
			this.ReadSheets(reader);
			this.book.Calculation.Complete();
		}
		private void ReadPalette(RecordReader reader)
		{
			this.ReadRecord(reader);
			ushort count = BitConverter.ToUInt16(this.data, 0);
			// The count at offset 0 is capped by the 4-byte colors the payload holds. Colors are
			// stored from palette index 8 upward, so a count of 56 fills indices 8 to 63.
			int entries = Math.Min((int)count, (this.data.Length - 2) / 4);
			for (int i = 0; i < entries; i++)
			{
				int color = BitConverter.ToInt32(this.data, 4 * i + 2);
				this.book.Palette().SetColor(color, i + 8);
			}
		}
	}
}
