/*
 * Writes a sheet's cells and rows as binary records in blocks of 32 rows. WriteRows walks the
 * sheet through a GroupedCursor, putting each row's cell records into a cell buffer and its row
 * record into a row buffer. When a row falls past the current block, WriteBlock copies both
 * buffers to the output and appends a delta-encoded offset list. Runs of adjacent numeric or blank
 * cells are gathered and written as one record by WriteNumbers or WriteBlanks. In external memory
 * mode, WriteTo copies data prepared earlier instead.
 */
using System;
using System.Collections;
using System.IO;
using App.Collections7;
using App.Sequencing;
using BinaryIo;
using Biff.ArrayRecords;
using Biff.FormulaRecords;
using Biff.RowRecords;
using Biff.SharedRecords;
using Biff.StringRecords;
using Conversion;
using Evaluation2;
using Numerics;
using Spreadsheet.Cells2;
using Spreadsheet.Collections;
using Spreadsheet.Common;
using Spreadsheet.Formulas4;
using Spreadsheet3;
using Tables5;
using Tokens2;
using Writers;

namespace Spreadsheet.Biff
{
    /// <summary>
    /// Writes the cell and row records of a sheet in blocks of 32 rows.
    /// </summary>
    internal class SheetWriter
    {
        private Sheet _sheet;
        /// <summary>
        /// This holds the workbook being saved (tpx) and, in external memory mode, the style and
        /// string mapping (tpy).
        /// </summary>
        private PackageOptions _xfMapping;
        private readonly bool _isExternMem;
        /// <summary>
        /// _tmpMem and _tmpUri hold prepared sheet data that WriteTo copies in external memory
        /// mode.
        /// </summary>
        private MemoryStream _tmpMem;
        private string _tmpUri;
        /// <summary>
        /// These fields hold the used range after WriteRows. firstRow and firstColumn are the
        /// lowest row and column with cells, while lastRow and maxColumn are one past the last; all
        /// are 0 when no row has cells.
        /// </summary>
        internal int firstRow;
        internal int lastRow;
        internal int firstColumn;
        internal int maxColumn;
        /// <summary>
        /// This gets one entry per flushed block: the distance from the start of this sheet's data
        /// to the end of that block's records, measured before its offset list.
        /// </summary>
        internal IntStack pendingFormatIds;
        /// <summary>
        /// This is 32, the same block height that WriteRows uses literally for block boundaries.
        /// </summary>
        internal readonly int blockSize;

        /// <summary>
        /// Writes sheet sheetIndex of the workbook being saved. Cells streamed from outside the
        /// workbook (options.tpy set) are written as external data.
        /// </summary>
        internal SheetWriter(PackageOptions options, int sheetIndex)
        {
            _xfMapping = options;
            _sheet = options.tpx.Workbook.Worksheets().GetSheet(sheetIndex);
            _isExternMem = options.tpy != null;
            blockSize = 32;
            pendingFormatIds = new IntStack();
        }

        internal void WriteTo(ByteStreamWriter writer)
        {
            // External memory mode never walks the cells. A temporary file takes precedence over
            // the memory stream, and with neither set nothing is written.
            if (_isExternMem)
            {
                if (_tmpUri != null)
                {
                    // copy from file
                    Stream tmp = File.OpenRead(_tmpUri);
                    BinaryHelper.CopyStream(tmp, writer.GetBaseStream());
                    tmp.Close();
                    // The temporary file is removed once it has been copied.
                    File.Delete(_tmpUri);
                    return;
                }
                if (_tmpMem != null)
                {
                    // copy from memory
                    _tmpMem.Seek(0L, SeekOrigin.Begin);
                    _tmpMem.WriteTo(writer.GetBaseStream());
                }
                return;
            }
            WriteRows(writer, new GroupedCursor(_sheet));
        }

        /// <summary>
        /// When the source has no rows, this returns without writing anything, not even an empty
        /// block.
        /// </summary>
        private void WriteRows(ByteStreamWriter writer, bgj.CellSourceBase source)
        {
            _xfMapping.tpx.SetSheet(_sheet);
            pendingFormatIds.Clear();
            lastRow = 0;
            maxColumn = 0;
            EventList row = source.NextGroup();
            if (row == null)
            {
                firstRow = 0;
                firstColumn = 0;
                return;
            }

            // cellData and rowData collect one block, and WriteBlock empties both after copying
            // them out.
            MemoryStream cellData = new MemoryStream(128000);
            ByteStreamWriter cellWriter = new ByteStreamWriter(cellData);
            MemoryStream rowData = new MemoryStream(640);
            ByteStreamWriter rowWriter = new ByteStreamWriter(rowData);
            // blockStart fixes the output position where this sheet's data begins, and every
            // pendingFormatIds entry is measured from it.
            int blockStart = (int)writer.GetPosition();
            firstRow = -1;
            firstColumn = -1;
            int rowIndex = row.TrackIndex();
            // blockEnd is the last row of the current 32-row block. Row 70 gives 70 - 6 + 31 = 95,
            // so rows 64 to 95 share a block.
            int blockEnd = rowIndex - rowIndex % 32 + 31;
            int rowFirstColumn = 0;
            int nextColumn = 0;
            // numbers holds the pending run of RK numbers, with kinds alongside. styles holds one
            // style per cell of whichever run is pending, numbers or blanks, never both. offsets
            // holds the current block's position list.
            ArrayList numbers = new ArrayList();
            IntStack styles = new IntStack();
            ArrayList kinds = new ArrayList();
            ArrayList offsets = new ArrayList();

            while (row != null)
            {
                _sheet.BookName().kjb();
                bool hasReference = row.HasReference();
                int rowStyle = row.Channel();
                // In external memory mode a referenced row's style is remapped through tpy.MapStyleIndex,
                // except for ExportFilter rows.
                if (_isExternMem && hasReference && !(row is ExportFilter))
                {
                    rowStyle = _xfMapping.tpy.MapStyleIndex(rowStyle);
                }
                // A style at or above 4095 falls back to 15, and the same limit applies to cell
                // styles below.
                if (rowStyle >= 4095)
                {
                    rowStyle = 15;
                }

                rowIndex = row.TrackIndex();
                // A row past 65535 ends the whole sheet, so it and all later rows are skipped.
                if (rowIndex > 65535)
                {
                    break;
                }
                // Each block boundary that is crossed flushes a block, including empty ones. After
                // a block ending at 31, row 100 flushes at 31, 63 and 95 and leaves blockEnd at
                // 127.
                for (; rowIndex > blockEnd; blockEnd += 32)
                {
                    WriteBlock(offsets, cellData, rowData, writer, blockStart);
                }

                // For a row with no cells, rowFirstColumn and nextColumn stay 0, so the row gets a
                // row record but no cell offset.
                rowFirstColumn = 0;
                nextColumn = 0;
                Cell cell = source.NextItem();
                if (cell != null)
                {
                    rowFirstColumn = cell.GetColumn();
                    if (rowFirstColumn < firstColumn || firstColumn < 0)
                    {
                        firstColumn = rowFirstColumn;
                    }

                    while (true)
                    {
                        _sheet.BookName().kjb();
                        ExtendedCell extended = null;
                        int column = cell.GetColumn();
                        // A column past 255 ends this row, but the run collected so far is still
                        // flushed after the loop.
                        if (column > 255)
                        {
                            break;
                        }

                        // nextColumn is one past the last processed column, so a gap means the
                        // pending number run cannot continue.
                        if (column > nextColumn && numbers.Count > 0)
                        {
                            WriteNumbers(cellWriter, numbers, styles, kinds, rowIndex, nextColumn);
                        }

                        double value;
                        // value is then used as the number, as the byte of a boolean or error, or
                        // as the string index, depending on kind.
                        acn.CellKind kind = cell.ParseNumericValue(out value);
                        if (numbers.Count > 0)
                        {
                            if (kind != acn.CellKind.RkNumber)
                            {
                                WriteNumbers(cellWriter, numbers, styles, kinds, rowIndex, nextColumn);
                            }
                        }
                        else if (styles.Size() > 0)
                        {
                            // A non-blank cell ends a blank run. A blank more than 3 columns past
                            // the run also ends it, while a smaller gap is filled so the run stays
                            // contiguous.
                            if (kind != acn.CellKind.Blank)
                            {
                                WriteBlanks(cellWriter, styles, rowIndex, nextColumn);
                            }
                            else if (column - nextColumn > 3)
                            {
                                // If the run ends at column 4, a blank at column 9 (9 - 5 = 4)
                                // starts a new run, while a blank at column 8 fills columns 5 to
                                // 7.
                                WriteBlanks(cellWriter, styles, rowIndex, nextColumn);
                            }
                            else
                            {
                                // fill the gap up to the next blank cell
                                for (int gap = nextColumn; gap < column; gap++)
                                {
                                    // Each gap column takes the row's style, or the column default
                                    // from tpx.GetColumnStyle when the row style is 15. For example, blanks
                                    // at columns 2 and 5 become one run over 2..5.
                                    if (rowStyle != 15)
                                    {
                                        styles.Push(rowStyle);
                                    }
                                    else
                                    {
                                        styles.Push(_xfMapping.tpx.GetColumnStyle(gap));
                                    }
                                }
                            }
                        }

                        // A styleIndex of -1 means unset. The row's style is used if the row has a
                        // reference, otherwise the column default from tpx.GetColumnStyle.
                        int xfIndex = cell.styleIndex;
                        if (xfIndex == -1)
                        {
                            if (hasReference)
                            {
                                xfIndex = rowStyle;
                            }
                            else
                            {
                                xfIndex = _xfMapping.tpx.GetColumnStyle(column);
                            }
                        }
                        else if (_isExternMem && xfIndex > 15)
                        {
                            // In external memory mode, an ExtendedCell with an index above 15
                            // keeps its index and is remembered for the string lookup below. Any
                            // other cell with such an index is remapped through tpy.
                            if (cell is ExtendedCell)
                            {
                                extended = (ExtendedCell)cell;
                            }
                            else
                            {
                                xfIndex = _xfMapping.tpy.MapStyleIndex(xfIndex);
                            }
                        }
                        if (xfIndex >= 4095)
                        {
                            xfIndex = 15;
                        }

                        // Numbers and blanks only join the pending run. Every other kind is
                        // written at once as its own record into cellData.
                        switch (kind)
                        {
                            case acn.CellKind.Boolean:
                            case acn.CellKind.Error:
                                // Record 517, 8 bytes: row, column, style, the value byte, then 0
                                // for a boolean or 1 for an error.
                                cellWriter.WriteInt16(517);
                                cellWriter.WriteInt16(8);
                                cellWriter.WriteUInt16((ushort)rowIndex);
                                cellWriter.WriteInt16((short)column);
                                cellWriter.WriteInt16((short)xfIndex);
                                if (kind == acn.CellKind.Boolean)
                                {
                                    cellWriter.WriteByte((byte)value);
                                    cellWriter.WriteByte(0);
                                }
                                else
                                {
                                    cellWriter.WriteByte((byte)value);
                                    cellWriter.WriteByte(1);
                                }
                                break;
                            case acn.CellKind.RkNumber:
                                numbers.Add(value);
                                styles.Push(xfIndex);
                                kinds.Add(kind);
                                break;
                            case acn.CellKind.Number:
                                // Numbers that are not RK numbers are written at once as record
                                // 515 with the full 8-byte double.
                                cellWriter.WriteInt16(515);
                                cellWriter.WriteInt16(14);
                                cellWriter.WriteUInt16((ushort)rowIndex);
                                cellWriter.WriteInt16((short)column);
                                cellWriter.WriteInt16((short)xfIndex);
                                cellWriter.WriteBuffer(BitConverter.GetBytes(value));
                                break;
                            case acn.CellKind.Formula:
                                {
                                    FormulaEntry entry = (FormulaEntry)cell.gzo;
                                    // A formula without token bytes writes nothing, although its
                                    // column still advances nextColumn.
                                    if (entry.formulaBytes != null)
                                    {
                                        object cachedValue = entry.cachedValue;
                                        // Records follow in this order: the formula, then its
                                        // array or shared range record or a name definition
                                        // record, then the string result.
                                        FormulaRecord formulaRecord = new FormulaRecord(entry.formulaBytes);
                                        formulaRecord.SetCellHeader((ushort)rowIndex, (byte)column, (ushort)xfIndex, cachedValue, cell.IsSpillAnchor(), _sheet.BookName().GetSettings().FormulaRecordFlags, _sheet.BookName().GetSettings().Is1904DateSystem());
                                        formulaRecord.WriteTo(cellWriter);
                                        // A locked definition becomes an array record and an
                                        // unlocked one a shared formula record, matching
                                        // FormulaEntry.IsArrayFormula and IsSharedFormula.
                                        if (entry.GetSharedDefinition() != null)
                                        {
                                            if (entry.GetSharedDefinition().IsLocked())
                                            {
                                                ArrayFormulaRecord arrayRecord = new ArrayFormulaRecord();
                                                arrayRecord.SetFormulaRange(entry.GetSharedDefinition());
                                                arrayRecord.WriteTo(cellWriter);
                                            }
                                            else
                                            {
                                                SharedFormulaRecord sharedRecord = new SharedFormulaRecord();
                                                sharedRecord.SetSharedRange(entry.GetSharedDefinition());
                                                sharedRecord.WriteTo(cellWriter);
                                            }
                                        }
                                        else if (entry.GetNameDefinition() != null)
                                        {
                                            bzj.DataTableRecord nameRecord = new bzj.DataTableRecord(entry.GetNameDefinition());
                                            nameRecord.WriteTo(cellWriter);
                                        }

                                        // String results get a string record unless
                                        // EnumConverter.IsErrorText accepts them, and a ScopedName
                                        // result is written by its Name.
                                        if (cachedValue != null)
                                        {
                                            string text = null;
                                            if (cachedValue is string)
                                            {
                                                text = (string)cachedValue;
                                                if (EnumConverter.IsErrorText(text))
                                                {
                                                    text = null;
                                                }
                                            }
                                            else if (cachedValue is ScopedName)
                                            {
                                                text = ((ScopedName)cachedValue).Name;
                                            }
                                            if (text != null)
                                            {
                                                StringValueRecord stringRecord = new StringValueRecord(text);
                                                stringRecord.WriteTo(cellWriter);
                                            }
                                        }
                                    }
                                    break;
                                }
                            case acn.CellKind.SharedString:
                                {
                                    // Record 253, 10 bytes: row, column, style, and a 4-byte
                                    // string index.
                                    cellWriter.WriteInt16(253);
                                    cellWriter.WriteInt16(10);
                                    cellWriter.WriteUInt16((ushort)rowIndex);
                                    cellWriter.WriteInt16((short)column);
                                    cellWriter.WriteInt16((short)xfIndex);
                                    int stringIndex = (int)value;
                                    // A negative index becomes 0, unless in external memory mode
                                    // with an ExtendedCell, where tpy.GetStringIndex looks up the cell's
                                    // text.
                                    if (stringIndex < 0)
                                    {
                                        stringIndex = 0;
                                        if (_isExternMem)
                                        {
                                            if (extended == null)
                                            {
                                                if (cell is ExtendedCell)
                                                {
                                                    extended = (ExtendedCell)cell;
                                                    stringIndex = _xfMapping.tpy.GetStringIndex((string)cell.gzo, extended.isRelative);
                                                }
                                            }
                                            else
                                            {
                                                stringIndex = _xfMapping.tpy.GetStringIndex((string)cell.gzo, extended.isRelative);
                                            }
                                        }
                                    }
                                    else if (_xfMapping.tpy != null && stringIndex >= _xfMapping.tpy.baseStringCount)
                                    {
                                        // An index at or above tpy.baseStringCount is looked up
                                        // again by name, so here cell.gzo must hold a ScopedName.
                                        stringIndex = _xfMapping.tpy.GetStringIndex(((ScopedName)cell.gzo).Name);
                                    }
                                    cellWriter.WriteInt32(stringIndex);
                                    break;
                                }
                            case acn.CellKind.Blank:
                                // A blank only adds its style, and WriteBlanks works out the
                                // columns from the run length.
                                styles.Push(xfIndex);
                                break;
                        }

                        // nextColumn becomes one past this column, the end that WriteNumbers and
                        // WriteBlanks count back from.
                        nextColumn = column;
                        nextColumn++;
                        cell = source.NextItem();
                        if (cell == null)
                        {
                            break;
                        }
                    }

                    // The row's last run is flushed so nothing carries over into the next row.
                    if (numbers.Count > 0)
                    {
                        WriteNumbers(cellWriter, numbers, styles, kinds, rowIndex, nextColumn);
                    }
                    else if (styles.Size() > 0)
                    {
                        WriteBlanks(cellWriter, styles, rowIndex, nextColumn);
                    }
                }

                RowRecord rowRecord = new RowRecord();
                // The resolved style is put on the row while its record is built and written, and
                // the original Channel value is restored afterwards; rowStyle holds that original
                // in between.
                if (rowStyle != row.Channel())
                {
                    int originalStyle = row.Channel();
                    row.Channel(rowStyle);
                    rowStyle = originalStyle;
                }
                // nextColumn is passed as the last column, so the record gets one past the last
                // processed cell.
                rowRecord.SetRowInfo(row, rowFirstColumn, nextColumn);
                // The first row of a block adds three entries. They are the output position, where
                // this block's row data will start because earlier blocks are already written,
                // then this row record's length, then 0 as the first cell offset.
                if (offsets.Count < 1)
                {
                    offsets.Add((uint)writer.GetPosition());
                    long rowStart = rowData.Position;
                    rowRecord.WriteTo(rowWriter);
                    offsets.Add((uint)(rowData.Position - rowStart));
                    offsets.Add(0u);
                }
                else
                {
                    rowRecord.WriteTo(rowWriter);
                }
                if (rowStyle != row.Channel())
                {
                    row.Channel(rowStyle);
                }

                // Only rows with cells count toward the used range and add an offset, which is the
                // end of their data in cellData.
                if (nextColumn > 0)
                {
                    if (nextColumn > maxColumn)
                    {
                        maxColumn = nextColumn;
                    }
                    if (firstRow < 0)
                    {
                        firstRow = rowIndex;
                    }
                    lastRow = rowIndex;
                    offsets.Add((uint)cellData.Position);
                }

                row = source.NextGroup();
            }

            // The last block is flushed even when it is empty.
            WriteBlock(offsets, cellData, rowData, writer, blockStart);
            if (firstRow < 0)
            {
                firstRow = 0;
                firstColumn = 0;
                return;
            }
            // This makes lastRow one past the last row written with cells.
            lastRow++;
        }

        /// <summary>
        /// Copies the row buffer and then the cell buffer to the output, records the block's end
        /// position, and writes the offset list after them. With an empty list, only the last two
        /// steps happen.
        /// </summary>
        private void WriteBlock(ArrayList offsets, MemoryStream cellData, MemoryStream rowData, ByteStreamWriter writer, int blockStart)
        {
            if (offsets.Count > 0)
            {
                // offsets[1] becomes the first row record's length minus the whole row-data
                // length, computed in uint. It is 0 when the block has one row record.
                offsets[1] = (uint)((uint)offsets[1] - rowData.Position);
                // With no cell data, only the position and that value remain. Otherwise the last
                // entry, which equals the total cell length, is dropped so each row's cell start
                // is left: ends 30, 50, 90 give [position, value, 0, 30, 50].
                if (cellData.Length < 1L)
                {
                    offsets.RemoveRange(2, offsets.Count - 2);
                }
                else
                {
                    offsets.RemoveAt(offsets.Count - 1);
                }
                Stream target = writer.GetBaseStream();
                rowData.WriteTo(target);
                rowData.SetLength(0L);
                cellData.WriteTo(target);
                cellData.SetLength(0L);
            }
            // Because this is measured against blockStart, the entries grow with each block of the
            // sheet.
            pendingFormatIds.Push((int)writer.GetPosition() - blockStart);
            DeltaEncoding.DeltaListWriter offsetWriter = new DeltaEncoding.DeltaListWriter();
            offsetWriter.SetItems(offsets);
            offsetWriter.WriteTo(writer);
            offsets.Clear();
        }

        /// <summary>
        /// The pending run must be contiguous and end at nextColumn - 1, with styles holding
        /// exactly one entry per number. All three lists are cleared afterwards.
        /// </summary>
        private void WriteNumbers(ByteStreamWriter writer, ArrayList numbers, IntStack styles, ArrayList kinds, int rowIndex, int nextColumn)
        {
            int count = numbers.Count;
            nextColumn -= count;
            // A single number goes out as record 515 with its full double rather than encoded.
            if (count == 1)
            {
                writer.WriteInt16(515);
                writer.WriteInt16(14);
                writer.WriteUInt16((ushort)rowIndex);
                writer.WriteInt16((short)nextColumn);
                writer.WriteInt16((short)styles.ItemAt(0));
                writer.WriteBuffer(BitConverter.GetBytes((double)numbers[0]));
            }
            else
            {
                // Record 189 holds the row and first column, then a style and
                // DoubleEncoder.EncodeDouble bytes per cell, then the last column, for 6 + 6 ×
                // count bytes. Three numbers with nextColumn 8 start at column 5, with size 24 and
                // last column 7.
                writer.WriteInt16(189);
                writer.WriteInt16((short)(6 + 6 * count));
                writer.WriteUInt16((ushort)rowIndex);
                writer.WriteInt16((short)nextColumn);
                for (int i = 0; i < count; i++)
                {
                    writer.WriteInt16((short)styles.ItemAt(i));
                    writer.WriteBuffer(DoubleEncoder.EncodeDouble((double)numbers[i]));
                    nextColumn++;
                }
                writer.WriteInt16((short)(nextColumn - 1));
            }
            numbers.Clear();
            styles.Clear();
            kinds.Clear();
        }

        /// <summary>
        /// Uses the same layout as WriteNumbers but without values. A single blank is record 513 of
        /// 6 bytes, and a run is record 190 of 6 + 2 × count bytes: four blanks with nextColumn 6
        /// cover columns 2 to 5 with size 14.
        /// </summary>
        private void WriteBlanks(ByteStreamWriter writer, IntStack styles, int rowIndex, int nextColumn)
        {
            int count = styles.Size();
            nextColumn -= count;
            if (count == 1)
            {
                writer.WriteInt16(513);
                writer.WriteInt16(6);
                writer.WriteUInt16((ushort)rowIndex);
                writer.WriteInt16((short)nextColumn);
                writer.WriteInt16((short)styles.ItemAt(0));
            }
            else
            {
                writer.WriteInt16(190);
                writer.WriteInt16((short)(6 + 2 * count));
                writer.WriteUInt16((ushort)rowIndex);
                writer.WriteInt16((short)nextColumn);
                for (int i = 0; i < count; i++)
                {
                    writer.WriteInt16((short)styles.ItemAt(i));
                    nextColumn++;
                }
                writer.WriteInt16((short)(nextColumn - 1));
            }
            styles.Clear();
        }
    }
}
