/*
 * Merges several spreadsheet compound files into one. ReadSources parses each source's global
 * records into a temporary workbook. MergeGlobals copies that workbook's sheets, names, fonts,
 * styles and shared strings into the single target workbook, and records per-source maps from old
 * to new indices. WriteData writes the target's globals to a temporary file, and CopySheetData
 * then streams each source's remaining records after them. While streaming, it rewrites style,
 * string, sheet and name indices through those maps and patches offset fields written earlier.
 * WriteAssembly stores the temporary file as one stream of a new compound file at the output path.
 */
using System;
using System.Collections;
using System.IO;
using App.Formatting2;
using App.Records2;
using App.Records3;
using Archive2;
using AssemblyWriting;
using BinaryIo;
using Config2;
using Emission;
using Formatting3;
using FormulaTokens;
using Licensing;
using Metadata7;
using PacketSession;
using Platform;
using Segments;
using Spreadsheet.Biff;
using Spreadsheet3;
using Streams3;
using Tables5;
using Tokens2;
using Workbook;

namespace App.Archive {

    internal class ArchiveBuilder {
        /// <summary>
        /// Type of the record last read by CopySheetData's loop, taken from the record's first two
        /// bytes.
        /// </summary>
        private int recordType;
        /// <summary>
        /// Full size of the current record: the value of its 2-byte length field plus the 4 header
        /// bytes.
        /// </summary>
        private int recordLength;
        /// <summary>
        /// Two-byte scratch buffer reused for every type and length field read.
        /// </summary>
        private byte[] header;
        /// <summary>
        /// Bytes of the current record including its 4-byte type and length header, so the offsets
        /// patched below count from the record start.
        /// </summary>
        private byte[] record;
        /// <summary>
        /// Workbook that receives the merged globals; its sheet, style, string and name indices are
        /// the ones written to the output.
        /// </summary>
        private Workbook2 target;
        /// <summary>
        /// One entry per source, in source order: the stream position where global parsing stopped,
        /// from which CopySheetData resumes copying.
        /// </summary>
        private ArrayList dataOffsets;
        /// <summary>
        /// One Hashtable per source for each kind, added by MergeGlobals in source order and read
        /// back by file index in CopySheetData, so both must see the same sources array.
        /// </summary>
        private ArrayList stringMaps;
        private ArrayList styleMaps;
        private ArrayList nameMaps;
        private ArrayList sheetMaps;

        /// <summary>
        /// Seeds the target with an internal book reference and one extern sheet entry (0, 0)
        /// before any source sheet is added.
        /// </summary>
        public ArchiveBuilder() {
            this.dataOffsets = new ArrayList();
            this.stringMaps = new ArrayList();
            this.styleMaps = new ArrayList();
            this.nameMaps = new ArrayList();
            this.sheetMaps = new ArrayList();
            this.header = new byte[2];
            this.target = new Workbook2();
            this.target.Worksheets().AddInternalReference();
            this.target.Worksheets().ExternSheets().Add(0, 0);
        }

        /// <summary>
        /// Sources are parsed first because WriteData needs the merged globals and the offsets that
        /// ReadSources records. The temporary file is rewound so the archive reads it from the
        /// start, and it is closed only after SaveToFile. The temporary file is deleted even when a
        /// step throws, and a failing delete is ignored.
        /// </summary>
        public void WriteAssembly(string[] sources, string tempPath, string outputPath) {
            FileStream data = null;
            try {
                this.ReadSources(sources);
                data = this.WriteData(sources, tempPath, outputPath);
                data.Seek(0L, SeekOrigin.Begin);
                GC.Collect();
                GC.WaitForPendingFinalizers();
                CompoundFile2 archive = new CompoundFile2(Runtime2.Workbook2.Template);
                archive.Root.Add((object)FeatureFlags.GetString(538744), (object)data);
                archive.SaveToFile(outputPath);
            }
            finally {
                if (data != null) data.Close();
                try {
                    File.Delete(tempPath);
                }
                catch {
                }
            }
        }

        private void AppendLicenseSheet() => this.target.Worksheets().AddLicenseSheet();

        /// <summary>
        /// Writes the target's globals to tempPath, appends every source's sheet data, and returns
        /// the still-open file positioned at its end. When no license is present, an extra sheet is
        /// added before writing so that it also gets a slot in sheetOffsets.
        /// </summary>
        private FileStream WriteData(string[] sources, string tempPath, string outputPath) {
            bool unlicensed = LicenseLoader.GetStatus() == LicenseStatus.Unlicensed;
            System.IO.FileStream file = File.Create(tempPath);
            ByteStreamWriter writer = new ByteStreamWriter((Stream)file);
            if (unlicensed)
                this.AppendLicenseSheet();
            this.target.Worksheets().PrepareForWrite();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            PackageOptions options = new PackageOptions(this.target);
            int[] sheetOffsets = new int[this.target.Worksheets().Count];
            // The writer fills sheetOffsets with, for each target sheet, the file position of a
            // 4-byte field that is later overwritten with the position where that sheet's records
            // begin.
            new AssemblyImageWriter(this.target, options).WriteAssembly(writer, sheetOffsets);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            this.CopySheetData(sources, (Stream)file, outputPath, sheetOffsets);
            // The last slot belongs to the appended license sheet, which no source supplies, so it
            // is patched here with the current end of file and the sheet's image is written from
            // there. Only the first 4 bytes of the 8-byte position are written.
            if (unlicensed) {
                long end = file.Position;
                long offset = (long)sheetOffsets[sheetOffsets.Length - 1];
                file.Seek(offset, SeekOrigin.Begin);
                file.Write(BitConverter.GetBytes(end), 0, 4);
                file.Seek(end, SeekOrigin.Begin);
                Sheet sheet = this.target.Worksheets().GetSheet(this.target.Worksheets().Count - 1);
                new ModuleWriter(sheet, new SheetWriter(options, this.target.Worksheets().Count - 1)).WriteImage(writer);
            }
            return file;
        }

        /// <summary>
        /// Parses and merges one source at a time, in array order, and frees each one before the
        /// next is opened.
        /// </summary>
        private void ReadSources(string[] sources) {
            for (int index = 0; index < sources.Length; ++index) {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Workbook2 source = new Workbook2();
                CompoundFile2 archive = new CompoundFile2(sources[index]);
                PacketHandler handler = new PacketHandler(source);
                // One stream name is tried first and a second one is used when it is absent; an
                // entry is removed from the root either way.
                MemoryStream stream = archive.Root.GetStream(FeatureFlags.GetString(538764));
                if (stream == null) {
                    stream = archive.Root.GetStream(FeatureFlags.GetString(538784));
                    archive.Root.Remove((object)FeatureFlags.GetString(538804));
                } else
                    archive.Root.Remove((object)FeatureFlags.GetString(538824));
                RecordReader reader = new RecordReader(stream);
                source.Worksheets().Reset();
                handler.ProcessRecord(reader);
                // After ProcessRecord returns, this position marks where parsing stopped;
                // CopySheetData seeks to the same position when it reopens the file.
                this.dataOffsets.Add((object)stream.Position);
                reader = null;
                archive = null;
                handler = null;
                stream.Close();
                stream = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
                this.MergeGlobals(source);
                // Only the first source's active sheet index is carried over to the target.
                if (index == 0)
                    this.target.Worksheets().SetActiveSheet(source.Worksheets().GetActiveSheet());
                source = null;
            }
        }

        /// <summary>
        /// Appends one source's globals to the target and stores a source-to-target index map for
        /// sheets, names, styles and strings. These maps let later records from the same source be
        /// rewritten.
        /// </summary>
        private void MergeGlobals(Workbook2 source) {
            int sheetBase = this.target.Worksheets().Count;
            int recordBase = this.target.Worksheets().Records().Count;
            Hashtable sheetMap = new Hashtable();
            this.sheetMaps.Add((object)sheetMap);
            int sheetIndex;
            for (sheetIndex = 0; sheetIndex < source.Worksheets().Count; ++sheetIndex) {
                // A sheet whose name already exists in the target is added without passing a name,
                // so a duplicate name is not copied.
                if (this.target.Worksheets().FindSheet(source.Worksheets().GetSheet(sheetIndex).Name()) != null)
                    this.target.Worksheets().AddSheet();
                else
                    this.target.Worksheets().AddSheet(source.Worksheets().GetSheet(sheetIndex).Name());
                // Maps the source's extern sheet entry for this one sheet to the target's entry
                // for the sheet just added; a sheet without a source entry gets no mapping, and
                // the first mapping for a key wins.
                int oldReference = source.Worksheets().ExternSheets().Find(source.Worksheets().InternalBookIndex(), sheetIndex, sheetIndex);
                if (oldReference != -1) {
                    int newReference = this.target.Worksheets().ExternSheets().Find(this.target.Worksheets().InternalBookIndex(), this.target.Worksheets().Count - 1, this.target.Worksheets().Count - 1);
                    if (sheetMap[(object)oldReference] == null)
                        sheetMap.Add((object)oldReference, (object)newReference);
                }
            }
            Hashtable nameMap = new Hashtable();
            this.nameMaps.Add((object)nameMap);
            for (int nameIndex = 0; nameIndex < source.Worksheets().Records().Count; ++nameIndex) {
                PokemonRecord original = source.Worksheets().Records().GetAt(nameIndex);
                PokemonRecord copy = new PokemonRecord(this.target.Worksheets());
                copy.CopyFullState(original);
                // Positions are shifted by sheetBase so they refer to the same sheet after the
                // target's earlier sheets; e.g. with 3 target sheets before this source, position
                // 2 becomes 5. A zero position stays zero unless the target already holds a record
                // with this name, in which case it becomes ResolveIndex() + 1 + sheetBase.
                if (original.GetPosition() == 0) {
                    if (this.target.Worksheets().Records().FindByName(original.GetSpeciesNameRaw()) != null)
                        copy.SetPosition(original.ResolveIndex() + 1 + sheetBase);
                } else
                    copy.SetPosition(original.GetPosition() + sheetBase);
                // nameMap keys are source record indices and its values are the indices that Add
                // returns.
                int added = this.target.Worksheets().Records().Add(copy, true);
                nameMap.Add((object)nameIndex, (object)added);
            }
            // Tokens are renumbered in a second pass because a record may refer to a name copied
            // later, which appears in nameMap only once the first loop ends. Copies are read back
            // at recordBase + nameIndex, which relies on Add appending them after the records
            // already present.
            for (int nameIndex = 0; nameIndex < source.Worksheets().Records().Count; ++nameIndex) {
                PokemonRecord merged = this.target.Worksheets().Records().GetAt(nameIndex + recordBase);
                if (merged.GetRawData() != null)
                    FormulaTokenUtils.RenumberIndexedReferences(merged.GetRawData(), -1, -1, sheetMap, nameMap);
            }
            Hashtable styleMap = new Hashtable();
            this.styleMaps.Add((object)styleMap);
            Hashtable fontMap = new Hashtable();
            for (int fontIndex = 0; fontIndex < source.Worksheets().Fonts().Count; ++fontIndex) {
                CellFormat font = (CellFormat)source.Worksheets().Fonts()[fontIndex];
                int newFont = this.target.Worksheets().AddFont(font);
                // Font keys 0 to 3 stay as they are and later keys shift up by one, so no key 4
                // exists; e.g. source font index 4 is stored under key 5. MergeRichString looks
                // fonts up by these keys.
                if (fontIndex < 4)
                    fontMap.Add((object)fontIndex, (object)newFont);
                else
                    fontMap.Add((object)(fontIndex + 1), (object)newFont);
            }
            CellList styles = source.Worksheets().Styles();
            // Only styles from index 16 onward that have no style name are copied; each is
            // detached from its parent before being added, and only these styles get styleMap
            // entries.
            for (int styleIndex = 16; styleIndex < source.Worksheets().Styles().Count; ++styleIndex) {
                CellStyle style = styles.GetItem(styleIndex);
                if (style.StyleNameValue() == null) {
                    style.SetParentIndex(-1);
                    int newStyle = this.target.Worksheets().AddStyle(style);
                    styleMap.Add((object)styleIndex, (object)newStyle);
                }
            }
            Hashtable stringMap = new Hashtable();
            this.stringMaps.Add((object)stringMap);
            CellSink strings = source.Worksheets().SharedStrings;
            // Null slots are skipped and get no stringMap entry. Rich strings have their run fonts
            // remapped first, while plain strings are added by text and mapped to the returned
            // entry's uri.
            for (int stringIndex = 0; stringIndex < strings.Items.Length; ++stringIndex) {
                ScopedName entry = strings.Items[stringIndex];
                if (entry != null) {
                    if (entry.IsComposite()) {
                        SegmentMap rich = (SegmentMap)entry;
                        int newIndex = this.MergeRichString(rich, fontMap);
                        stringMap.Add((object)stringIndex, (object)newIndex);
                    } else {
                        entry = this.target.Worksheets().SharedStrings.AddString(entry.Name);
                        stringMap.Add((object)stringIndex, (object)entry.uri);
                    }
                }
            }
        }

        /// <summary>
        /// Runs are 4-byte entries whose last two bytes hold a font index; each index found in
        /// fontMap is overwritten before the string is added, e.g. bytes 05 00 with 5 mapped to 7
        /// become 07 00. Indices missing from fontMap are left unchanged.
        /// </summary>
        private int MergeRichString(SegmentMap entry, Hashtable fontMap) {
            byte[] runs = entry.RunData;
            for (int offset = 0; offset < runs.Length; offset += 4) {
                int oldFont = (int)BitConverter.ToUInt16(runs, offset + 2);
                object mapped = fontMap[(object)oldFont];
                if (mapped == null)
                    continue;
                int newFont = (int)mapped;
                if (newFont != oldFont)
                    Array.Copy(BitConverter.GetBytes((ushort)newFont), 0, runs, offset + 2, 2);
            }
            return this.target.Worksheets().SharedStrings.AddRichString(entry.Name, runs).uri;
        }

        /// <summary>
        /// Must be called after the 2-byte type has been consumed: it reads the length field, steps
        /// back 4 bytes to the record start, and copies type, length and body in one write. E.g. a
        /// length field of 10 copies 14 bytes.
        /// </summary>
        private void CopyRecord(Stream source, Stream destination) {
            source.Read(this.header, 0, 2);
            this.recordLength = (int)BitConverter.ToUInt16(this.header, 0) + 4;
            this.record = new byte[this.recordLength];
            source.Seek(-4L, SeekOrigin.Current);
            source.Read(this.record, 0, this.recordLength);
            destination.Write(this.record, 0, this.recordLength);
        }

        /// <summary>
        /// Positions the stream the same way as CopyRecord but keeps the whole record in record, so
        /// the caller can patch bytes before writing it.
        /// </summary>
        private void ReadRecord(Stream source) {
            source.Read(this.header, 0, 2);
            this.recordLength = (int)BitConverter.ToUInt16(this.header, 0) + 4;
            this.record = new byte[this.recordLength];
            source.Seek(-4L, SeekOrigin.Current);
            source.Read(this.record, 0, this.recordLength);
        }

        /// <summary>
        /// Reopens each source in the order ReadSources used and copies its records from the saved
        /// offset, one record per loop step. Most types are copied unchanged; the others are read
        /// whole, patched through that source's maps, or used to fill offset fields written
        /// earlier. sheetIndex carries on across sources, so each depth-0 start fills the next slot
        /// of sheetOffsets.
        /// </summary>
        private void CopySheetData(string[] sources, Stream output, string outputPath, int[] sheetOffsets) {
            int sheetIndex = 0;
            long indexPosition = 0L;
            int blockIndex = 0;
            long position = 0L;
            for (int fileIndex = 0; fileIndex < sources.Length; ++fileIndex) {
                CompoundFile2 archive = new CompoundFile2(sources[fileIndex]);
                Stream input = archive.Root.GetStream(FeatureFlags.GetString(538844));
                if (input == null) {
                    input = archive.Root.GetStream(FeatureFlags.GetString(538864));
                    archive.Root.Remove((object)FeatureFlags.GetString(538884));
                } else
                    archive.Root.Remove((object)FeatureFlags.GetString(538904));
                archive = null;
                input.Seek((long)this.dataOffsets[fileIndex], SeekOrigin.Begin);
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // depth counts type-2057 records not yet closed by a type-10 record; only a start
                // at depth 0 fills a sheet slot.
                int depth = 0;
                Hashtable stringMap = (Hashtable)this.stringMaps[fileIndex];
                Hashtable styleMap = (Hashtable)this.styleMaps[fileIndex];
                Hashtable sheetMap = (Hashtable)this.sheetMaps[fileIndex];
                Hashtable nameMap = (Hashtable)this.nameMaps[fileIndex];
                // Each step reads a 2-byte type first; handlers that need the whole record step
                // back to its start after reading the length.
                while (input.Position < input.Length) {
                    input.Read(this.header, 0, 2);
                    this.recordType = (int)BitConverter.ToUInt16(this.header, 0);
                    switch (this.recordType) {
                        case 6:
                        case 518: {
                            this.ReadRecord(input);
                            this.RemapStyle(styleMap, 8);
                            // Bytes from offset 24 to the end are formula tokens whose sheet and
                            // name references are renumbered in place; the style index is at
                            // offset 8.
                            int tokenLength = this.record.Length - 24;
                            if (tokenLength > 0) {
                                byte[] tokens = new byte[tokenLength];
                                Array.Copy(this.record, 24, tokens, 0, tokenLength);
                                FormulaTokenUtils.RenumberIndexedReferences(tokens, -1, -1, sheetMap, nameMap);
                                Array.Copy(tokens, 0, this.record, 24, tokenLength);
                            }
                            output.Write(this.record, 0, this.record.Length);
                            break;
                        }
                        case 10:
                            --depth;
                            this.CopyRecord(input, output);
                            break;
                        case 85:
                            // Once a type-523 record has been copied, the field at offset 16
                            // inside it receives the current output position before this record is
                            // written.
                            if (indexPosition != 0L) {
                                position = output.Position;
                                output.Seek(indexPosition + 16L, SeekOrigin.Begin);
                                output.Write(BitConverter.GetBytes((uint)position), 0, 4);
                                output.Seek(position, SeekOrigin.Begin);
                            }
                            this.CopyRecord(input, output);
                            break;
                        case 176:
                        case 236:
                            // Skips records without writing anything until a type-574 record is
                            // reached; each step reads a length, skips that many bytes and reads
                            // the next type. The final 2-byte step back lets the main loop read
                            // the 574 type again and handle it.
                            while (this.recordType != 574) {
                                input.Read(this.header, 0, 2);
                                this.recordLength = (int)BitConverter.ToUInt16(this.header, 0);
                                input.Seek((long)this.recordLength, SeekOrigin.Current);
                                input.Read(this.header, 0, 2);
                                this.recordType = (int)BitConverter.ToUInt16(this.header, 0);
                            }
                            input.Seek(-2L, SeekOrigin.Current);
                            break;
                        case 189: {
                            this.ReadRecord(input);
                            if (this.record.Length >= 10) {
                                // Entries are 6 bytes long from offset 8, each starting with a
                                // style index. The count is the smaller of two values: the ushort
                                // at the end minus the ushort at offset 6, plus one; and the
                                // number of entries that fit in the body. E.g. a 22-byte record
                                // with values 3 and 4 gives min(2, 2) = 2, remapped at offsets 8
                                // and 14.
                                int count = Math.Min((int)BitConverter.ToUInt16(this.record, this.record.Length - 2) - (int)BitConverter.ToUInt16(this.record, 6) + 1, (this.record.Length - 10) / 6);
                                for (int cell = 0; cell < count; ++cell)
                                    this.RemapStyle(styleMap, 8 + 6 * cell);
                            }
                            output.Write(this.record, 0, this.record.Length);
                            break;
                        }
                        case 190: {
                            this.ReadRecord(input);
                            if (this.record.Length >= 10) {
                                // Same as the previous case but with 2-byte entries; e.g. a
                                // 16-byte record allows at most 3.
                                int count = Math.Min((int)BitConverter.ToUInt16(this.record, this.record.Length - 2) - (int)BitConverter.ToUInt16(this.record, 6) + 1, (this.record.Length - 10) / 2);
                                for (int cell = 0; cell < count; ++cell)
                                    this.RemapStyle(styleMap, 8 + 2 * cell);
                            }
                            output.Write(this.record, 0, this.record.Length);
                            break;
                        }
                        case 215:
                            // blockIndex counts type-215 records since the last depth-0 start; the
                            // n-th one stores its output position at indexPosition + 16 + 4n, e.g.
                            // the first at +20 and the second at +24.
                            ++blockIndex;
                            if (indexPosition != 0L) {
                                position = output.Position;
                                output.Seek(indexPosition + 16L + 4 * blockIndex, SeekOrigin.Begin);
                                output.Write(BitConverter.GetBytes((uint)position), 0, 4);
                                output.Seek(position, SeekOrigin.Begin);
                            }
                            this.CopyRecord(input, output);
                            break;
                        case 253: {
                            this.ReadRecord(input);
                            this.RemapStyle(styleMap, 8);
                            if (this.record.Length >= 14) {
                                // The int at offset 10 is a source shared-string index, and an
                                // unmapped index becomes 0. The target string's Order count is
                                // incremented once for each record that points at it.
                                int oldString = BitConverter.ToInt32(this.record, 10);
                                object mapped = stringMap[(object)oldString];
                                int newString = 0;
                                if (mapped == null)
                                    newString = 0;
                                else
                                    newString = (int)mapped;
                                this.target.Worksheets().SharedStrings.Items[newString].Order++;
                                Array.Copy(BitConverter.GetBytes(newString), 0, this.record, 10, 4);
                            }
                            output.Write(this.record, 0, this.record.Length);
                            break;
                        }
                        case 513:
                        case 515:
                        case 516:
                        case 517:
                        case 638:
                            this.ReadRecord(input);
                            this.RemapStyle(styleMap, 8);
                            output.Write(this.record, 0, this.record.Length);
                            break;
                        case 520:
                            this.ReadRecord(input);
                            // Only when bit 0x80 of byte 16 is set: the low 12 bits at offset 18
                            // are a style index, and the top 4 bits of byte 19 are kept. E.g.
                            // bytes 10 10 hold style 16 and keep 0x10 in the high byte.
                            if (this.record.Length >= 20 && (this.record[16] & 128) != 0) {
                                int rowStyle = (int)BitConverter.ToUInt16(this.record, 18) & 4095;
                                if (rowStyle != 15) {
                                    int mappedStyle = (int)styleMap[(object)rowStyle];
                                    byte[] styleBytes = BitConverter.GetBytes((ushort)mappedStyle);
                                    styleBytes[1] |= (byte)(this.record[19] & 240);
                                    Array.Copy(styleBytes, 0, this.record, 18, 2);
                                }
                            }
                            output.Write(this.record, 0, this.record.Length);
                            break;
                        case 523:
                            // Remembers where this record starts in the output, so later type-85
                            // and type-215 records can patch fields inside it.
                            indexPosition = output.Position;
                            this.CopyRecord(input, output);
                            break;
                        case 574:
                            this.ReadRecord(input);
                            // sheetIndex was already advanced by this sheet's depth-0 start, so
                            // sheetIndex - 1 is the sheet being copied. Bits 1 and 2 of byte 5 are
                            // set for the active sheet and cleared for all others.
                            if (sheetIndex - 1 == this.target.Worksheets().GetActiveSheet())
                                this.record[5] |= 6;
                            else
                                this.record[5] &= 249;
                            output.Write(this.record, 0, this.record.Length);
                            break;
                        case 2057:
                            // A depth-0 start writes the current output position into the next
                            // sheetOffsets slot and restarts block counting for this sheet.
                            if (depth == 0) {
                                position = output.Position;
                                long offset = (long)sheetOffsets[sheetIndex++];
                                output.Seek(offset, SeekOrigin.Begin);
                                output.Write(BitConverter.GetBytes((uint)position), 0, 4);
                                output.Seek(position, SeekOrigin.Begin);
                                blockIndex = 0;
                            }
                            ++depth;
                            this.CopyRecord(input, output);
                            break;
                        default:
                            this.CopyRecord(input, output);
                            break;
                    }
                }
                output.Flush();
                archive = null;
                input.Close();
                input = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Replaces the 2-byte style index at offset with its styleMap value, and does nothing when
        /// the field lies outside record; index 15 is left unchanged. E.g. 20 mapped to 35 writes
        /// bytes 23 00.
        /// </summary>
        private void RemapStyle(Hashtable styleMap, int offset) {
            if (offset < 0 || offset + 2 > this.record.Length)
                return;
            int style = (int)BitConverter.ToUInt16(this.record, offset);
            if (style != 15) {
                int mapped = (int)styleMap[(object)style];
                Array.Copy(BitConverter.GetBytes((ushort)mapped), 0, this.record, offset, 2);
            }
        }
    }
}
