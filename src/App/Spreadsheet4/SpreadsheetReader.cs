/*
 * Parses record streams from a compound-file folder into a DataTable2, one stream per table, named
 * after the table's Row. LoadSheetRecords stores every record before the first type-10 record in
 * table.RawRecords through the packet handler. LoadChartRecords first converts table.SavedRecords
 * into input values, indexes and cell descriptors, then walks the stream in ReadStream, which
 * hands off to ReadFormulas, ReadChartRecords and ReadRows as their types appear. All parsers
 * share reader, recordType, recordLength and recordData. A parser that meets a type it leaves to
 * its caller steps back two bytes so the caller reads that type again.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;

namespace App.Spreadsheet4
{
    internal partial class SpreadsheetReader
    {
        /// <summary>
        /// Type of the last record header read; every parser overwrites it.
        /// </summary>
        private ushort recordType;
        /// <summary>
        /// Length word of the last record read by ReadRecord or skipped by a default case.
        /// </summary>
        private ushort recordLength;

        /// <summary>
        /// Two-byte scratch buffer reused by every header read.
        /// </summary>
        private byte[] headerBuffer = new byte[2];

        /// <summary>
        /// Payload of the current record. ReadPrefixedString, ReadString and ReadDate read from
        /// this field, and ProcessSavedRecords points it at each saved record in turn.
        /// </summary>
        private byte[] recordData;

        /// <summary>
        /// Set only after both the folder and the stream have been found.
        /// </summary>
        private global::Spreadsheet.DataTable2 table;

        /// <summary>
        /// Created anew by ReadRawRecords and ReadStream and shared with every parser they call.
        /// </summary>
        private App.Records3.RecordReader reader;

        private global::Spreadsheet3.Sheet sheet;

        private PacketSession.PacketHandler handler;

        /// <summary>
        /// Finds the stream named after dataTable.Row in the ain() folder and stores its raw
        /// records in the table. When the folder or the stream is missing, it returns with only
        /// handler changed.
        /// </summary>
        internal void LoadSheetRecords(global::Spreadsheet.DataTable2 dataTable, global::Spreadsheet3.Sheet targetSheet, PacketSession.PacketHandler packetHandler)
        {

            handler = packetHandler;
            Archive2.CompoundFile2 file = packetHandler.ainu;

            Folders.Folder folder = file.Root.GetFolder(this.ain());

            if (folder == null)
                return;

            // FormatIntWide of the table's Row gives the stream name, so the table's Row selects
            // which stream is read.
            string streamName = global::Formatting2.InvariantFormat.FormatIntWide(dataTable.Row);

            MemoryStream stream = folder.GetStream(streamName);

            if (stream == null)
                return;

            table = dataTable;

            // The stream is removed from the folder before parsing, but the MemoryStream already
            // obtained is still read below.
            folder.Remove(streamName);

            sheet = targetSheet;

            ReadRawRecords(stream);
        }

        /// <summary>
        /// Attaches a new list to table.RawRecords before reading, so the table holds whatever was
        /// collected even if a read throws, then fills it with one payload per record up to the
        /// first type-10 record.
        /// </summary>
        private void ReadRawRecords(MemoryStream stream)
        {
            System.Collections.ArrayList records = new System.Collections.ArrayList();

            table.RawRecords = records;

            reader = new App.Records3.RecordReader(stream);

            // The first type is read before the loop and each pass reads the next one, so a stream
            // that starts with type 10 leaves the list empty.
            recordType = reader.ReadUInt16(headerBuffer);

            while (true)
            {
                if (recordType == 10)
                    break;

                ReadRecordPayload();
                records.Add(recordData);

                recordType = reader.ReadUInt16(headerBuffer);
            }

            // Moves back over the type-10 header so the reader is positioned on it.
            reader.SeekRelative(-2);
        }

        /// <summary>
        /// Passes the shared reader and current type to the handler, then keeps the handler's
        /// payload in recordData for the caller to add to RawRecords.
        /// </summary>
        private void ReadRecordPayload()
        {
            handler.AppendRecord(reader, recordType);
            recordData = handler.GetPayload();
        }

        /// <summary>
        /// Same lookup as LoadSheetRecords, but in the aim() folder. After the stream is found, the
        /// saved records are converted before the stream is parsed; both steps use table and sheet,
        /// so those fields are set first.
        /// </summary>
        internal void LoadChartRecords(global::Spreadsheet.DataTable2 dataTable, global::Spreadsheet3.Sheet targetSheet, PacketSession.PacketHandler packetHandler)
        {

            handler = packetHandler;
            Archive2.CompoundFile2 file = packetHandler.ainu;

            Folders.Folder folder = file.Root.GetFolder(this.aim());

            if (folder == null)
                return;

            string streamName = global::Formatting2.InvariantFormat.FormatIntWide(dataTable.Row);


            MemoryStream stream = folder.GetStream(streamName);

            if (stream == null)
                return;

            table = dataTable;

            folder.Remove(streamName);

            sheet = targetSheet;

            // Uses recordType and recordData only; ReadStream then creates its own reader, so the
            // two steps share no stream position.
            ProcessSavedRecords();

            ReadStream(stream);
        }

        // The storage names, reference separators and name prefix the reader compares with are
        // hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
        // here.
        private string aim() { return string.Empty; }

        private string ain() { return string.Empty; }

        private string aio() { return string.Empty; }

        private string aip() { return string.Empty; }

        private string aiq() { return string.Empty; }

        private string air() { return string.Empty; }

        private string ais() { return string.Empty; }

        private string ait() { return string.Empty; }

        private string aiu() { return string.Empty; }

        // The texts of the error codes a cached error item holds (15, 7, 0, 29, 23, 42, 36).
        private string aiv() { return global::Conversion.EnumConverter.ByteErrorText(15); }

        private string aiw() { return global::Conversion.EnumConverter.ByteErrorText(7); }

        private string aix() { return global::Conversion.EnumConverter.ByteErrorText(0); }

        private string aiy() { return global::Conversion.EnumConverter.ByteErrorText(29); }

        private string aiz() { return global::Conversion.EnumConverter.ByteErrorText(23); }

        private string aja() { return global::Conversion.EnumConverter.ByteErrorText(42); }

        private string ajb() { return global::Conversion.EnumConverter.ByteErrorText(36); }

        /// <summary>
        /// Reads a string stored as a 16-bit character count, a flag byte (0 for one byte per
        /// character, otherwise UTF-16LE) and the characters. A zero count returns null, and a
        /// leading character with code 2 is dropped. Example: at offset 10, the bytes 03 00 00
        /// followed by three ASCII characters give those three characters.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private string ReadPrefixedString(byte[] data, int offset)
        {

            int length = System.BitConverter.ToUInt16(recordData, offset);


            string text = null;

            if (length == 0)
                return null;

            if (recordData[offset + 2] == 0)
                text = System.Text.Encoding.ASCII.GetString(recordData, offset + 3, length);
            else
                text = System.Text.Encoding.Unicode.GetString(recordData, offset + 3, length * 2);

            if (text[0] == 2)
                return text.Substring(1);
            else
                return text;
        }

        /// <summary>
        /// Converts table.SavedRecords, byte arrays whose first two bytes hold the type, into input
        /// values, input indexes, writer bytes and input cell descriptors; nothing happens when
        /// SavedRecords is null. When every record is handled, SavedRecords is cleared and
        /// InputCells is filled. A type-81 or type-82 record that cannot be resolved returns at
        /// once, leaving SavedRecords in place and discarding the descriptors built so far.
        /// </summary>
        private void ProcessSavedRecords()
        {
            if (table.SavedRecords != null)
            {


                // Collects the descriptors from type 81 and 82 records; they are copied into
                // table.InputCells only after the loop ends.
                System.Collections.ArrayList descriptors = new System.Collections.ArrayList();

                // indexRow and valueRow count the 210 and 209 records seen so far and select the
                // next row of InputIndexes and InputValues.
                int indexRow = 0;

                int valueRow = 0;

                for (int i = 0; i < table.SavedRecords.Count; i++)
				{

					recordData = (byte[])table.SavedRecords[i];

					recordType = System.BitConverter.ToUInt16(recordData, 0);

                    switch (recordType)
                    {
                        case 2148:
                            {
                                byte[] payload = new byte[recordData.Length - 8];

                                System.Array.Copy(recordData, 8, payload, 0, payload.Length);
                                // Everything after the first eight bytes of the record goes to
                                // table.Writer.
                                table.Writer.AddBytes(payload);
                                break;
                            }
                        case 208:
                            {


                                // The row count of InputIndexes is the signed 16-bit value at
                                // offset 4. Bit 0x80 of byte 9 marks a two-dimensional table,
                                // which gets a single row of input values instead of the count at
                                // offset 8.
                                table.InputIndexes = new int[(int)System.BitConverter.ToInt16(recordData, 4)][];
                                table.TwoDimensional = (recordData[9] & 128) != 0;



                                if (table.TwoDimensional)
                                    table.InputValues = new string[1][];
                                else
                                    table.InputValues = new string[(int)System.BitConverter.ToInt16(recordData, 8)][];

                                break;
                            }
                        case 209:
                            {
                                // A 209 record announces how many value records follow it directly
                                // in SavedRecords; those records are consumed here, and the outer
                                // loop skips them. It needs a 208 record earlier so that
                                // InputValues exists.
                                table.InputValues[valueRow] = new string[(int)System.BitConverter.ToUInt16(recordData, 4)];

                                string[] values = table.InputValues[valueRow];

                                // Steps i onto the first value record, so SavedRecords[i + j]
                                // walks the values.
                                i++;

                                for (int j = 0; j < values.Length; j++)
                                {
                                    recordData = (byte[])table.SavedRecords[i + j];

                                    recordType = System.BitConverter.ToUInt16(recordData, 0);

                                    // Value types other than these five leave their slot null.
                                    switch (recordType)
                                    {
                                        case 201:
                                            {
                                                // The double at offset 4 is stored as text using the
                                                // current culture.
                                                values[j] = System.BitConverter.ToDouble(recordData, 4).ToString();
                                                continue;
                                            }
                                        case 202:
                                            {
                                                values[j] = recordData[4] != 0 ? "TRUE" : "FALSE";
                                                continue;
                                            }
                                        case 205:
                                            {
                                                string text = null;

                                                // Byte 6 selects ASCII or UTF-16LE. The text runs
                                                // from offset 7 to the end of the record, so its
                                                // size comes from the record length, not from a
                                                // count field.
                                                if (recordData[6] == 0)
                                                    text = System.Text.Encoding.ASCII.GetString(recordData, 7, recordData.Length - 7);
                                                else
                                                    text = System.Text.Encoding.Unicode.GetString(recordData, 7, recordData.Length - 7);

                                                values[j] = text;

                                                continue;
                                            }
                                        case 206:
                                            {
                                                values[j] = ReadDate(recordData, 4).ToString();
                                                continue;
                                            }
                                        case 207:
                                            {
                                                values[j] = null;
                                                continue;
                                            }
                                    }
                                }

                                valueRow++;

                                // Example: a 209 at i = 3 announcing 2 values makes i = 4 above
                                // and reads records 4 and 5; i += 1 then gives 5, and the loop's
                                // i++ resumes at 6, the first record after the values.
                                i += values.Length - 1;

                                break;
                            }
                        case 210:
                            {
                                // Indexes are unsigned 16-bit values from offset 4 to the end: a
                                // 10-byte record gives (10 - 4) / 2 = 3 indexes, read at offsets
                                // 4, 6 and 8.
                                table.InputIndexes[indexRow] = new int[(recordData.Length - 4) / 2];

                                int[] indexes = table.InputIndexes[indexRow];

                                for (int k = 0; k < indexes.Length; k++)
                                    indexes[k] = System.BitConverter.ToUInt16(recordData, k * 2 + 4);

                                indexRow++;

                                break;
                            }
                        case 81:
                            {
                                // A null or empty sheet name means the current sheet. Any other
                                // name is looked up in the book, and a name with no matching sheet
                                // ends the whole conversion.
                                string sheetName = this.ReadPrefixedString(recordData, 10);

                                global::Spreadsheet3.Sheet targetSheet = (sheetName != null && sheetName != "") ? sheet.Book().FindSheet(sheetName) : sheet;

                                if (targetSheet == null)
                                    return;

                                // Row bounds are 16-bit values at offsets 4 and 6 and column
                                // bounds are bytes at 8 and 9, all inclusive. Example: rows 2 to 5
                                // and columns 1 to 3 give a Range2 at row 2, column 1 with 4 rows
                                // and 3 columns.
                                int firstRow = System.BitConverter.ToUInt16 (recordData, 4);
                                int lastRow = System.BitConverter.ToUInt16(recordData, 6);
                                int firstColumn = (int)recordData[8];
                                int lastColumn = (int)recordData[9];

                                global::Ranges2.Range2 range = new global::Ranges2.Range2(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, sheet.SheetData());



                                string address = null;

                                // The sheet name and the range address are joined with aiq(), or
                                // wrapped in aio() and aip() when HasSpecialReferenceChars is true
                                // for the name.
                                if (App.Spreadsheet.WorkbookUtilities.HasSpecialReferenceChars(targetSheet.Name()))
                                      address = this.aio() + targetSheet.Name() + this.aip() + range.Address;
                                else
                                    address = targetSheet.Name() + this.aiq () + range.Address;



                                // Both ranges point at the same Range2 object.
                                tp.ColumnDescriptor descriptor = new tp.ColumnDescriptor(table, targetSheet, address);

                                descriptor.resolvedRange = range;
                                descriptor.valueRange = range;


                                descriptors.Add(descriptor);

                                break;
                            }
                        case 82:
                            {
                                // Byte 4 holds the name's character count and the name starts at
                                // offset 6. ReadString moves offset past the name to where the
                                // sheet name begins.
                                int offset = 6;

                                String name = ReadString(ref offset, recordData[4]);



                                // A name that starts with the air() prefix loses its first
                                // character before lookup.
                                if (name.StartsWith(this.air()))
                                    name = name.Substring(1);


                                String refSheetName = this.ReadPrefixedString(recordData, offset);

                                // An empty reference sheet name means the current sheet, which is
                                // looked up with sheet index -1. Any other name must match a sheet
                                // in the book, or the conversion ends.
                                bool sameSheet = refSheetName == null || refSheetName == "";

                                bool fromLink = false;

                                global::Spreadsheet3.Sheet refSheet = sameSheet ? sheet : sheet.Book().FindSheet(refSheetName);

                                if (refSheet == null)
                                    return;


                                int sheetIndex = sameSheet ? -1 : refSheet.SheetIndex();

                                // Lookup first tries the name scoped to the sheet index, then
                                // falls back to FindByName. Only the fallback lets a linked record
                                // replace refSheet with its own worksheet.
                                App.Records2.PokemonRecord record = sheet.Book().GetNamedItems().Find(name, sheetIndex);

                                global::Ranges2.Range2 refRange = null;

                                if (record == null)
                                {
                                    fromLink = true;
                                    record = sheet.Book().GetNamedItems().FindByName(name);
                                }

                                if (record != null)
                                {
                                    if (fromLink && record.GetRecordFromLink() != null)
                                        refSheet = record.GetRecordFromLink().Worksheet;


                                    refRange = record.GetLocationRecord();



                                    // With a location, the address is the bare name on the current
                                    // sheet and a sheet-qualified range address otherwise, built
                                    // as for type 81 but with ais(), ait() and aiu().
                                    if (refRange != null)
                                    {
                                        string refAddress = name;

                                        if (!sameSheet)
                                            if (App.Spreadsheet.WorkbookUtilities.HasSpecialReferenceChars(refSheet.Name()))
                                                  refAddress = this.ais() + refSheet.Name() + this.ait() + refRange.Address;
                                            else
                                                refAddress = refSheet.Name() + this.aiu() + refRange.Address;



                                        tp.ColumnDescriptor refDescriptor = new tp.ColumnDescriptor(table, refSheet, refAddress);

                                        refDescriptor.resolvedRange = refRange;
                                        refDescriptor.valueRange = refRange;


                                        descriptors.Add(refDescriptor);
                                    }
                                    else
                                    {
                                        // A name with no location range is kept as table.Formula
                                        // and conversion stops, so SavedRecords and InputCells are
                                        // left unchanged.
                                        table.Formula = name;
                                        return;
                                    }

                                }
                                else
                                {
                                    // A name with no matching record is handled the same way: it
                                    // is stored as the formula and the remaining saved records are
                                    // not processed.
                                    table.Formula = name;
                                    return;
                                }



                                break;
                            }
                    }
				}



                // Reached only when every saved record was handled; with the list cleared, a later
                // call skips the conversion.
                table.SavedRecords = null;

                if (descriptors.Count != 0)
                {
                    // InputCells is assigned only when at least one descriptor was built, so
                    // without 81 or 82 records the table keeps its previous InputCells.
                    table.InputCells = new tp.ColumnDescriptor[descriptors.Count];

                    for (int n = 0; n < descriptors.Count; n++)
                        table.InputCells[n] = (tp.ColumnDescriptor)descriptors[n];
                }

			}
        }

        /// <summary>
        /// Reads a string of a known character count at offset, where the first byte is a flag (0
        /// for one byte per character, otherwise UTF-16LE), and advances offset past it. Example:
        /// offset 6 and length 4 read bytes 7 to 10 and leave offset at 11 in ASCII; in UTF-16 they
        /// read bytes 7 to 14 and leave offset at 15.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private string ReadString(ref int offset, int length)
        {
            string text = null;

            if (recordData[offset] == 0)
            {
                text = System.Text.Encoding.ASCII.GetString(recordData, offset + 1, length);
                offset += length + 1;
            }
            else
            {
                text = System.Text.Encoding.Unicode.GetString(recordData, offset + 1, length * 2);
                offset += length * 2 + 1;
            }

            return text;
        }

		/// <summary>
		/// Top-level loop over the stream. It handles header records (198) and formula blocks (290)
		/// itself, hands type 199 to ReadChartRecords and type 200 to ReadRows, and stops at type
		/// 10. When the loop ends on the end flag with no rows read, it calls table.SetFlag(false,
		/// 1).
		/// </summary>
		private void ReadStream(MemoryStream stream)
		{

			reader = new App.Records3.RecordReader(stream);

			while (!reader.IsEndOfStream())
			{
				recordType = reader.ReadUInt16(headerBuffer);

				switch (recordType)
				{
					case 200:
						{
							// Steps back so ReadRows reads the 200 header itself. ReadRows runs to
							// a type-10 record or the end, and this method then returns without
							// the SetFlag check.
							reader.SeekRelative(-2);

							ReadRows();

							return;
						}
					case 10:
						{
							// Skips the length word of the type-10 record and returns, also
							// without the SetFlag check.
							reader.SeekRelative(2);

							return;
						}
					case 290:
						{
							ReadRecord();


							// The double at offset 0 becomes a date according to the book's 1904
							// date-system setting. A nonzero count at offset 8 makes ReadFormulas
							// read the records that follow.
							table.Timestamp = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(System.BitConverter.ToDouble(recordData, 0), sheet.BookName().GetSettings().Is1904DateSystem());

							int formulaCount = System.BitConverter.ToUInt16(recordData, 8);

							if (formulaCount != 0)
								ReadFormulas(formulaCount);



							break;
						}
					case 198:
						{
							ReadRecord();


							// Layout: 32-bit row count at 0; 16-bit Row, Flags, Marker, Columns
							// and CellCount at 4 to 12; a kind byte at 16; and from 20 a flag byte
							// and the row name up to the end of the record. ReadRows sizes its
							// grid from the RowCount and Columns set here.
							table.RowCount   = System.BitConverter.ToInt32(recordData, 0);
							table.Row        = System.BitConverter.ToUInt16(recordData, 4);
							table.Flags      = System.BitConverter.ToUInt16(recordData, 6);
							table.Marker     = System.BitConverter.ToUInt16(recordData, 8);

							table.Columns    = System.BitConverter.ToUInt16(recordData, 10);
							table.CellCount  = System.BitConverter.ToUInt16(recordData, 12);

							table.Kind       = (che.BitDepth)recordData[16];

							if (recordData[20] == 0)
								table.RowName = System.Text.Encoding.ASCII.GetString(recordData, 21, recordData.Length - 21);
							else
								table.RowName = System.Text.Encoding.Unicode.GetString(recordData, 21, recordData.Length - 21);


							break;
						}
                    case 199:
                        {
                            // Steps back so ReadChartRecords starts on this 199 header. When it
                            // returns after a type-10 record, this loop carries on reading.
                            reader.SeekRelative(-2);
                            ReadChartRecords();

                            break;
                        }

				}
			}

            if (table.Results == null) table.SetFlag(false, 1);

        }

        /// <summary>
        /// Reads formula records after a 290 record until type 10, 199 or 200 appears; that header
        /// is left unread for ReadStream. Each 249 record starts a new Formula in table.Names, and
        /// the other handled types attach to the latest object: 259 and 240 to the formula, 242 to
        /// its options, 245 to the control state, 246 to the formula's Functions and 248 to the
        /// last segment. Each of these types therefore needs its parent record earlier in the
        /// block.
        /// </summary>
        private void ReadFormulas(int count)
        {
            App.Formulas.Formula formula = null;

            Segments2.Segment2 segment = null;

            App.Options3.CellOptions options = null;

            App.Control.ControlState state = null;

            while (true)
            {
                recordType = reader.ReadUInt16(headerBuffer);

                switch (recordType)
                {
                    case 10:
                    case 199:
                    case 200:
                        {
                            reader.SeekRelative(-2);

                            return;
                        }
                    case 259:
                        {
                            ReadRecord();

                            // Signed 16-bit ordinal at offset 2.
                            formula.Ordinal = System.BitConverter.ToInt16(recordData, 2);

                            break;
                        }
                    case 240:
                        {
                            ReadRecord();

                            options = new App.Options3.CellOptions();

                            formula.Options = options;

                            // Level and priority are the first two bytes, followed by 16-bit
                            // flags.
                            options.Level = recordData[0];
                            options.Priority = recordData[1];
                            options.Flags = System.BitConverter.ToUInt16(recordData, 2);


                            break;
                        }
                    case 242:
                        {
                            ReadRecord();

                            state = new App.Control.ControlState();

                            options.Items.Add(state);

                            state.ExtendedBits = System.BitConverter.ToUInt16(recordData, 0);
                            state.StatusCode = System.BitConverter.ToUInt16(recordData, 2);

                            // The third 16-bit word goes through SetOptions rather than into a
                            // field.
                            state.SetOptions(System.BitConverter.ToUInt16(recordData, 4));

                            break;
                        }
                    case 245:
                        {
                            ReadRecord();

                            // Created on the first 245 record for each state.
                            if (state.Items == null)
                                state.Items = new ArrayList();

                            state.Items.Add((int)System.BitConverter.ToUInt16(recordData, 0));

                            break;
                        }
                    case 246:
                        {
                            ReadRecord();

                            segment = new Segments2.Segment2();

                            if (formula.Functions == null)
                                formula.Functions = new app.SegmentList();

                            formula.Functions.AddSegment(segment);

                            segment.aila = System.BitConverter.ToUInt16(recordData, 0);
                            segment.ailb = System.BitConverter.ToUInt16(recordData, 2);
                            segment.ailc = System.BitConverter.ToUInt16(recordData, 4);

                            break;
                        }
                    case 248:
                        {
                            ReadRecord();

                            Coordinates.Position2 position = new Coordinates.Position2();

                            segment.EnsurePositions().AddPosition(position);

                            position.ailu = System.BitConverter.ToUInt16(recordData, 0);
                            position.ailv = System.BitConverter.ToUInt16(recordData, 2);
                            // Fields come from offsets 0, 2 and 6; bytes 4 and 5 are not read.
                            position.ailw = System.BitConverter.ToUInt16(recordData, 6);

                            break;
                        }
                    case 249:
                        {
                            ReadRecord();

                            formula = new App.Formulas.Formula(table);

                            if (table.Names == null)
                                table.Names = new App.Collections4.FormulaList();

                            table.Names.AddFormula(formula);

                            // The 16-bit size at offset 0 gives how many bytes are copied starting
                            // at offset 4.
                            int size = System.BitConverter.ToUInt16(recordData, 0);

                            formula.compiledBytes = new byte[size];

                            System.Array.Copy(recordData, 4, formula.compiledBytes, 0, size);

                            break;
                        }
                    case 241:
                    case 243:
                    case 244:
                    case 247:
                    default:
                        {
                            // Listed and unlisted types alike are skipped by reading their length
                            // word and seeking past the body.
                            recordLength = reader.ReadUInt16(headerBuffer);

                            reader.SeekRelative(recordLength);

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Reads field records. Each 199 record starts a CellData in table.Headers. The value
        /// records 201 to 207 that follow add NamedValue items to that cell: to
        /// fieldGrouping.Children when the cell is range-grouped, to sharedItems otherwise, and
        /// nowhere when that list is null. Types 216, 443, 249 and 246 also act on the current
        /// cell, so all of these need a 199 record before them. Type 200 hands off to ReadRows and
        /// the loop continues; type 10 ends the method.
        /// </summary>
        internal void ReadChartRecords()
        {
            zj.CellData cell = null;

            while (!reader.IsEndOfStream())
            {
                recordType = reader.ReadUInt16(headerBuffer);

                switch (recordType)
                {
                    case 10:
                        {
                            reader.SeekRelative(2);

                            return;
                        }
                    case 201:
                        {
                            ReadRecord();

                            App.Data3.NamedValue value = new App.Data3.NamedValue();

                            value.Value = System.BitConverter.ToDouble(recordData, 0);

                            // The 199 case creates these lists for an indexed cell; when the
                            // target list is null, the value is dropped.
                            if (cell.IsRangeGrouped())
                            {
                                if (cell.fieldGrouping != null && cell.fieldGrouping.Children != null)
                                    cell.fieldGrouping.Children.Add(value);
                            }
                            else
                            {
                                if (cell.sharedItems != null)
                                    cell.sharedItems.Add(value);
                            }

                            break;
                        }
                    case 202:
                        {
                            ReadRecord();

                            App.Data3.NamedValue value = new App.Data3.NamedValue();

                            value.Value = recordData[0] != 0;

                            if (cell.IsRangeGrouped())
                            {
                                if (cell.fieldGrouping != null && cell.fieldGrouping.Children != null)
                                    cell.fieldGrouping.Children.Add(value);
                            }
                            else
                            {
                                if (cell.sharedItems != null)
                                    cell.sharedItems.Add(value);
                            }

                            break;
                        }
                    case 203:
                        {
                            ReadRecord();

                            App.Data3.NamedValue errorValue = new App.Data3.NamedValue();

                            // The error byte is mapped to its text through aiv() to ajb(). A code
                            // outside the seven listed gets no Value assignment.
                            switch (recordData[0])
                            {
                                case 15:
                                    {
                                         errorValue.Value = this.aiv();
                                        break;
                                    }
                                case 7:
                                    {
                                         errorValue.Value = this.aiw();
                                        break;
                                    }
                                case 0:
                                    {
                                         errorValue.Value = this.aix();
                                        break;
                                    }
                                case 29:
                                    {
                                         errorValue.Value = this.aiy();
                                        break;
                                    }
                                case 23:
                                    {
                                         errorValue.Value = this.aiz();

                                        break;
                                    }
                                case 42:
                                    {
                                         errorValue.Value = this.aja();
                                        break;
                                    }
                                case 36:
                                    {
                                         errorValue.Value = this.ajb();

                                        break;
                                    }
                            }

                            if (cell.IsRangeGrouped())
                            {
                                if (cell.fieldGrouping != null && cell.fieldGrouping.Children != null)
                                    cell.fieldGrouping.Children.Add(errorValue);
                            }
                            else
                            {
                                if (cell.sharedItems != null)
                                    cell.sharedItems.Add(errorValue);
                            }

                            break;
                        }
                    case 204:
                        {
                            ReadRecord();

                            App.Data3.NamedValue numberValue = new App.Data3.NamedValue();

                            // Stored as a signed 16-bit integer, unlike the double of type 201.
                            numberValue.Value = System.BitConverter.ToInt16(recordData, 0);

                            if (cell.IsRangeGrouped())
                            {
                                if (cell.fieldGrouping != null && cell.fieldGrouping.Children != null)
                                    cell.fieldGrouping.Children.Add(numberValue);
                            }
                            else
                            {
                                if (cell.sharedItems != null)
                                    cell.sharedItems.Add(numberValue);
                            }

                            break;
                        }
                    case 205:
                        {
                            ReadRecord();

                            string text = null;

                            // When flag byte 2 is 0, each byte is widened to a UTF-16 code unit by
                            // placing it in the low byte: 0x41 becomes 41 00 and decodes as 'A'.
                            // Bytes above 0x7F therefore map to U+0080 to U+00FF.
                            if (recordData[2] == 0)
                            {
                                int count = recordData.Length - 3;

                                byte[] wide = new byte[count * 2];

                                for (int j = 0; j < count; j++)
                                    wide[j * 2] = recordData[3 + j];

                                text = System.Text.Encoding.Unicode.GetString(wide, 0, count * 2);
                            }
                            else
                                text = System.Text.Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3);

                            App.Data3.NamedValue value = new App.Data3.NamedValue();

                            value.Value = (string)text;

                            if (cell.IsRangeGrouped())
                            {
                                if (cell.fieldGrouping != null && cell.fieldGrouping.Children != null)
                                    cell.fieldGrouping.Children.Add(value);
                            }
                            else
                            {
                                if (cell.sharedItems != null)
                                    cell.sharedItems.Add(value);
                            }

                            // Text values set ContainsText only on a cell that is not
                            // range-grouped; the 199 case resets it to false for indexed cells.
                            if (!(cell.IsRangeGrouped()))
                            {
                                cell.SetContainsText(true);
                            }

                            break;
                        }
                    case 206:
                        {
                            ReadRecord();

                            App.Data3.NamedValue value = new App.Data3.NamedValue();

                            value.Value = this.ReadDate(recordData, 0);

                            if (cell.IsRangeGrouped())
                            {
                                if (cell.fieldGrouping != null && cell.fieldGrouping.Children != null)
                                    cell.fieldGrouping.Children.Add(value);
                            }
                            else
                            {
                                if (cell.sharedItems != null)
                                    cell.sharedItems.Add(value);
                            }

                            break;
                        }
                    case 207:
                        {
                            // Only the two-byte length word is skipped; no body is read, and the
                            // value is null.
                            reader.SeekRelative(2);

                            App.Data3.NamedValue value = new App.Data3.NamedValue();

                            value.Value = null;

                            if (cell.IsRangeGrouped())
                            {
                                if (cell.fieldGrouping != null && cell.fieldGrouping.Children != null)
                                    cell.fieldGrouping.Children.Add(value);
                            }
                            else
                            {
                                if (cell.sharedItems != null)
                                    cell.sharedItems.Add(value);
                            }

                            break;
                        }
                    case 199:
                        {
                            ReadRecord();

                            // Becomes the current cell; later value, 216, 443, 249 and 246 records
                            // apply to it until the next 199 record.
                            cell = new zj.CellData(table);

                            if (table.Headers == null)
                                table.Headers = new ArrayList();

                            table.Headers.Add(cell);

                            // Layout: flags at 0, parent field at 2, base field at 4, announced
                            // item count at 12, and from 16 a flag byte followed by the field name
                            // up to the end of the record.
                            cell.fieldFlags = System.BitConverter.ToUInt16(recordData, 0);
                            cell.parentField = System.BitConverter.ToUInt16(recordData, 2);

                            cell.SetBaseField(System.BitConverter.ToUInt16(recordData, 4));

                            cell.announcedItemCount = System.BitConverter.ToUInt16(recordData, 12);

                            if (recordData[16] == 0)
                                cell.fieldName = System.Text.Encoding.ASCII.GetString(recordData, 17, recordData.Length - 17);
                            else
                                cell.fieldName = System.Text.Encoding.Unicode.GetString(recordData, 17, recordData.Length - 17);

                            // An indexed cell gets a fresh sharedItems list. A range-grouped one
                            // also gets a CellFormat with a Children list, whose Column is the
                            // parent field when HasParentField is true.
                            if (cell.IsIndexed())
                            {
                                cell.sharedItems = new ArrayList();

                                cell.SetContainsText(false);

                                if (cell.IsRangeGrouped())
                                {
                                    App.Cells.CellFormat format = new App.Cells.CellFormat(cell);

                                    cell.fieldGrouping = format;

                                    format.Children = new ArrayList();

                                    cell.fieldGrouping.msg = cell.mrb;

                                    if (cell.HasParentField())
                                    {
                                        cell.fieldGrouping.Column = cell.parentField;
                                    }
                                }
                            }

                            break;
                        }
                    case 200:
                        {
                            reader.SeekRelative(-2);

                            ReadRows();

                            break;
                        }
                    case 216:
                        {
                            // Without a fieldGrouping, the record is skipped by its length. With
                            // one, byte 0 sets Visible from bit 0, Enabled from bit 1 and Kind
                            // from bits 2 to 4. Example: 0x0D sets Visible, clears Enabled and
                            // gives Kind (13 & 31) >> 2 = 3.
                            if (cell.fieldGrouping != null)
                            {
                                ReadRecord();

                                cell.fieldGrouping.Visible = (recordData[0] & 1) != 0;
                                cell.fieldGrouping.Enabled = (recordData[0] & 2) != 0;

                                cell.fieldGrouping.Kind = (bko.CellKind)((recordData[0] & 31) >> 2);

                                // Copies the first two payload bytes into fieldGrouping.Data;
                                // ReadFormatRange then reads the start, end and scale records that
                                // follow.
                                System.Array.Copy(recordData, cell.fieldGrouping.Data, 2);

                                ReadFormatRange(cell);
                            }
                            else
                            {
                                recordLength = reader.ReadUInt16(headerBuffer);

                                reader.SeekRelative(recordLength);
                            }

                            break;
                        }
                    case 443:
                        {
                            ReadRecord();

                            cell.sqlType = System.BitConverter.ToUInt16(recordData, 0);

                            break;
                        }
                    case 249:
                        {
                            ReadRecord();

                            // Same size-then-bytes layout as in ReadFormulas. The referredFields
                            // list created here is what a later 246 record adds to.
                            int size = System.BitConverter.ToUInt16(recordData, 0);

                            cell.parsedFormula = new byte[size];

                            System.Array.Copy(recordData, 4, cell.parsedFormula, 0, size);

                            cell.referredFields = new ArrayList();

                            break;
                        }
                    case 246:
                        {
                            ReadRecord();

                            Segments2.Segment2 segment = new Segments2.Segment2();

                            cell.referredFields.Add(segment);

                            segment.aila = System.BitConverter.ToUInt16(recordData, 0);
                            segment.ailb = System.BitConverter.ToUInt16(recordData, 2);
                            segment.ailc = System.BitConverter.ToUInt16(recordData, 4);

                            break;
                        }
                    default:
                        {
                            recordLength = reader.ReadUInt16(headerBuffer);

                            reader.SeekRelative(recordLength);

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Reads a grouped field's range from consecutive 201, 204 and 206 records, counting them
        /// in index. The first two give the start and end (numbers for 201, dates for 206), the
        /// third gives the scale, and later values go to sharedItems. Any other type returns
        /// control to ReadChartRecords. Example: 201, 201, 204 set NumberStart, NumberEnd and then
        /// Scale from the integer.
        /// </summary>
        private void ReadFormatRange(zj.CellData cell)
        {
            int index = 0;

            while (!reader.IsEndOfStream())
            {
                recordType = reader.ReadUInt16(headerBuffer);

                switch (recordType)
                {
                    case 204:
                        {
                            ReadRecord();

                            int scale = System.BitConverter.ToInt16(recordData, 0);

                            // A 204 record advances index at any position but sets Scale only as
                            // the third record.
                            if (index == 2)
                                cell.fieldGrouping.Scale = scale;

                            index++;

                            break;
                        }
                    case 206:
                        {
                            ReadRecord();

                            App.Data3.NamedValue value = new App.Data3.NamedValue();

                            value.Value = this.ReadDate(recordData, 0);

                            if (index == 0)
                                cell.fieldGrouping.DateStart = (DateTime)value.Value;
                            else if (index == 1)
                                cell.fieldGrouping.DateEnd = (DateTime)value.Value;
                            else
                            {
                                if (cell.sharedItems != null)
                                    cell.sharedItems.Add(value);
                            }

                            index++;

                            break;
                        }
                    case 201:
                        {
                            ReadRecord();

                            App.Data3.NamedValue value = new App.Data3.NamedValue();

                            value.Value = System.BitConverter.ToDouble(recordData, 0);

                            if (index == 0)
                                cell.fieldGrouping.NumberStart = (double)value.Value;
                            else if (index == 1)
                                cell.fieldGrouping.NumberEnd = (double)value.Value;
                            else if (index == 2)
                                cell.fieldGrouping.Scale = (double)value.Value;
                            else
                            {
                                if (cell.sharedItems != null)
                                    cell.sharedItems.Add(value);
                            }

                            index++;

                            break;
                        }
                    default:
                        {
                            // Steps back so the caller reads this type again.
                            reader.SeekRelative(-2);

                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Fills a grid sized from RowCount and Columns. Each 200 record starts the next row and
        /// holds the key-column values. The value records 201, 202, 205, 206 and 207 then fill the
        /// non-key columns from left to right. Other types are skipped by length, and type 10 ends
        /// the method.
        /// </summary>
        private void ReadRows()
        {
            global::Data.Grid.RecordGrid grid = new global::Data.Grid.RecordGrid(table, table.RowCount, table.Columns);

            // Results is set before any row is read, so ReadStream's null check finds the grid
            // even if no row follows.
            table.Results = grid;

            grid.LoadFromSource();

            int keyCount = grid.CountKeyColumns();
            int columns = table.Columns;

            // Starts at -1 so the first 200 record moves it to row 0.
            int row = -1;
            int col = 0;

            while (!reader.IsEndOfStream())
            {
                recordType = reader.ReadUInt16(headerBuffer);

                switch (recordType)
                {
                    case 10:
                        {
                            reader.SeekRelative(2);

                            return;
                        }
                    case 200:
                        {
                            col = 0;

                            row++;

                            ReadRecord();

                            // Row records beyond the grid's row count are read but ignored.
                            if (row >= grid.rows.Count) break;

                            // When the record has one byte per key column, each byte goes to the
                            // next key column in order. Example: with 3 columns, key columns 0 and
                            // 2 and the 2-byte record 05 07, values[0] = 5 and values[2] = 7.
                            if (recordLength == keyCount)
                            {
                                int column = 0;

                                for (int offset = 0; offset < recordLength; offset++)
                                {
                                    object[] values = (object[])grid.rows[row];

                                    while (column < columns && !grid.keyColumns[column])
                                        column++;


                                    values[column] = (int)recordData[offset];

                                    column++;
                                }

                                continue;
                            }



                            // Otherwise a key column whose columnFlags entry is set takes two
                            // bytes and every other key column takes one. Example: with only
                            // columnFlags[2] set, the bytes 05 01 02 give values[0] = 5 and
                            // values[2] = 0x0201 = 513 on a little-endian machine.
                            int target = 0;
                            int position = 0;

                            for (; position < recordLength; position++)
                            {
                                object[] values = (object[])grid.rows[row];

                                while (target < columns && !grid.keyColumns[target])
                                    target++;


                                // Stops once the next key column would lie past columnFlags.
                                if (target >= grid.columnFlags.Length) break;


                                if (grid.columnFlags[target])
                                {
                                    values[target] = (int)System.BitConverter.ToUInt16(recordData, position);
                                    position++;
                                }
                                else
                                    values[target] = (int)recordData[position];

                                target++;
                            }

                            continue;
                        }
                    default:
                        {
                            recordLength = reader.ReadUInt16(headerBuffer);

                            reader.SeekRelative(recordLength);

                            break;
                        }
                    // col first moves past key columns, so each value lands in the next non-key
                    // column of the current row. Values beyond the row or the grid are read and
                    // dropped.
                    case 201:
                    case 202:
                    case 205:
                    case 206:
                    case 207:
                        {
                            while (col < columns && grid.keyColumns[col]) col++;


                            ReadRecord();

                            if (row < grid.rows.Count)
                            {
                                object[] values = (object[])grid.rows[row];

                                if (col < values.Length)
                                {
                                    switch (recordType)
                                    {
                                        case 201:
                                            {
                                                values[col] = System.BitConverter.ToDouble(recordData, 0);
                                                break;
                                            }
                                        case 202:
                                            {
                                                values[col] = recordData[0] != 0;
                                                break;
                                            }
                                        case 205:
                                            {
                                                string text = null;

                                                // Flag at offset 2 and text from offset 3 to the end
                                                // of the record, decoded as ASCII when the flag is
                                                // 0.
                                                if (recordData[2] == 0)
                                                    text = System.Text.Encoding.ASCII.GetString(recordData, 3, recordData.Length - 3);
                                                else
                                                    text = System.Text.Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3);

                                                values[col] = text;

                                                break;
                                            }
                                        case 206:
                                            {
                                                values[col] = ReadDate(recordData, 0);
                                                break;
                                            }
                                        case 207:
                                            {
                                                values[col] = null;
                                                break;
                                            }
                                    }

                                    col++;
                                }
                            }

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Reads the length word and, when it is nonzero, a new payload of that length into
        /// recordData. A zero length leaves recordData holding the previous record's bytes, and a
        /// short read sets the reader's end flag.
        /// </summary>
        private void ReadRecord()
        {
            recordLength = reader.ReadUInt16(headerBuffer);

            if (recordLength != 0)
            {
                recordData = new byte[recordLength];

                reader.ReadInto(recordData);
            }
        }

        /// <summary>
        /// Builds a DateTime from recordData at offset: a 16-bit year and month, then day, hour,
        /// minute and second bytes at +4 to +7. A day byte of 0 gives the first of the month with
        /// no time. Values outside DateTime's ranges make the constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private System.DateTime ReadDate(byte[] data, int offset)
        {
            int year = System.BitConverter.ToUInt16(recordData, offset);
            int month = System.BitConverter.ToUInt16(recordData, 2 + offset);
            byte day = recordData[4 + offset];


            System.DateTime date = new DateTime(1900, 1, 1);

            if (day == 0)
                date = new DateTime(year, month, 1);
            else
                date = new DateTime(year, month, (int)recordData[4 + offset], (int)recordData[5 + offset], (int)recordData[6 + offset], (int)recordData[7 + offset]);


            return date;
        }

    }
}
