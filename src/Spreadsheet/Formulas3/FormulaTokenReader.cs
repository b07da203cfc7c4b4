/*
 * Reads, formats and builds the binary reference tokens held in formula and defined-name data. A
 * token is found either at a given offset or, when the offset is -1, at byte 4 behind a 4-byte
 * Int32 length prefix. The first token byte picks the layout: a 9-byte single cell or a 15-byte
 * area, each opening with a 16-bit sheet-reference index, plus name tokens and cell tokens with no
 * sheet index. TryReadReference fills a RefToken, resolving book and sheet names through
 * ReadSheetNames and following defined names recursively with a per-thread guard against cycles.
 * CollectReferences and FormatReference turn a token stream into comma-separated address text,
 * while EncodeReference and EncodeFormulaBytes produce the length-prefixed form the readers
 * accept.
 */
using App.Records2;
using App.Spreadsheet3;
using Config2;
using Debugging;
using Formulas.References;
using Geometry3;
using Links2;
using Runtime2;
using System;
using System.Text;
using Workbook.Tokens;
namespace Spreadsheet.Formulas3
{
    internal class FormulaTokenReader
    {
        /// <summary>
        /// Checks only the opcode and the length, not the contents: opcodes 58, 90 and 122 need a
        /// length of 9, and 59, 91 and 123 a length of 15. When an explicit offset is given, the
        /// whole array length is compared, so the array must hold exactly that one token.
        /// </summary>
        internal static bool IsReferenceToken(byte[] data, int offset)
        {
            if (data == null)
                return false;
            int length = data.Length;
            // Offset -1 marks length-prefixed data: the first four bytes give the token length and
            // the token itself starts right after them.
            if (offset == -1)
            {
                length = BitConverter.ToInt32(data, 0);
                offset = 4;
            }
            switch (data[offset])
            {
                case 58:
                case 90:
                case 122:
                    return length == 9;
                case 59:
                case 91:
                case 123:
                    return length == 15;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns five ints: the 16-bit sheet-reference index, then first row, first column, last
        /// row and last column, with a single cell repeating its row and column as the end. Null
        /// comes back for arrays of two bytes or fewer, for unknown opcodes, and for a length that
        /// does not fit the opcode.
        /// </summary>
        internal static int[] ParseReferenceToken(Workbook2 workbook, byte[] data, int offset, bool relative, int baseRow, int baseColumn)
        {
            if (data == null || data.Length <= 2)
                return null;
            int length = data.Length;
            if (offset == -1)
            {
                length = BitConverter.ToInt32(data, 0);
                offset = 4;
            }
            switch (data[offset])
            {
                // Opcode 24 is accepted only when the next byte is 25 and the total length is 14;
                // reading it is handed to ResolveTableColumnReference together with the base cell.
                case 24:
                    if (data[offset + 1] != 25 || length != 14)
                        return null;
                    return bjd.ArrayFormulaReader.ResolveTableColumnReference(workbook, data, offset, baseRow, baseColumn);
                case 58:
                case 90:
                case 122:
                    if (length != 9)
                        return null;
                    int[] single = new int[5];
                    single[0] = BitConverter.ToUInt16(data, offset + 1);
                    // When relative is set, the row and column go through helpers that also take
                    // the base row or column and byte 8 of the token, which is both the high byte
                    // of the column field and the byte whose bits 128 and 64 TryReadReference
                    // reads as flags.
                    if (relative)
                    {
                        single[1] = DebugHelpers.ReadRelativeOffset32(data, offset + 3, baseRow, data[offset + 8]);
                        single[2] = DebugHelpers.ReadCompactOffset(data, offset + 7, baseColumn, data[offset + 8]);
                    }
                    else
                    {
                        single[1] = BitConverter.ToInt32(data, offset + 3);
                        single[2] = DebugHelpers.ReadUInt14Value(data, offset + 7);
                    }
                    single[3] = single[1];
                    single[4] = single[2];
                    return single;
                case 59:
                case 91:
                case 123:
                    if (length != 15)
                        return null;
                    // Area layout: sheet index at +1, first and last rows as Int32 at +3 and +7,
                    // first and last columns at +11 and +13, with bytes +12 and +14 carrying the
                    // start and end flags.
                    int[] area = new int[5];
                    area[0] = BitConverter.ToUInt16(data, offset + 1);
                    if (relative)
                    {
                        area[1] = DebugHelpers.ReadRelativeOffset32(data, offset + 3, baseRow, data[offset + 12]);
                        area[3] = DebugHelpers.ReadRelativeOffset32(data, offset + 7, baseRow, data[offset + 14]);
                        area[2] = DebugHelpers.ReadCompactOffset(data, offset + 11, baseColumn, data[offset + 12]);
                        area[4] = DebugHelpers.ReadCompactOffset(data, offset + 13, baseColumn, data[offset + 14]);
                    }
                    else
                    {
                        area[1] = BitConverter.ToInt32(data, offset + 3);
                        area[3] = BitConverter.ToInt32(data, offset + 7);
                        area[2] = DebugHelpers.ReadUInt14Value(data, offset + 11);
                        area[4] = DebugHelpers.ReadUInt14Value(data, offset + 13);
                    }
                    return area;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Resolves an external-sheet entry into two strings: element 0 is the book name, left null
        /// when the entry points at this workbook, and element 1 is the sheet name. A sheet index
        /// outside the known sheets, including a negative one, yields a fixed substitute text from
        /// FeatureFlags instead of throwing.
        /// </summary>
        internal static string[] ReadSheetNames(Workbook2 workbook, int index, out int bookIndex)
        {
            bookIndex = workbook.ExternalSheets().GetSheetAt(index);
            int sheetIndex = workbook.ExternalSheets().GetFirstAt(index);
            string[] names = new string[2];
            if (bookIndex == workbook.GetBookIndex())
            {
                if (sheetIndex >= 0 && sheetIndex < workbook.Count)
                    names[1] = workbook.GetSheet(sheetIndex).Name();
                else
                    names[1] = FeatureFlags.atbh(521998);
            }
            else
            {
                // For another book, the book name comes from the external link with macros
                // expanded against this workbook, and the sheet name from the link's own name list
                // when it has one.
                LinkTarget link = workbook.ExternalLinks().GetLink(bookIndex);
                names[0] = link.ExpandMacros(workbook.GetWorkbook());
                if (link.Names != null && sheetIndex >= 0 && sheetIndex < link.Names.Length)
                    names[1] = link.Names[sheetIndex];
                else
                    names[1] = FeatureFlags.atbh(522012);
            }
            return names;
        }

        /// <summary>
        /// One set per thread, so evaluations running on different threads do not see each other's
        /// names in progress.
        /// </summary>
        [ThreadStatic]
        private static System.Collections.Generic.HashSet<int> namesInProgress;

        // Reads a name's data, returning false when that name is already being followed.
        private static bool TryReadNamedReference(Workbook2 workbook, RefToken target, int nameIndex, byte[] data)
        {
            if (namesInProgress == null)
                namesInProgress = new System.Collections.Generic.HashSet<int>();
            // Add fails when this name is already being followed further up this thread's call
            // chain, e.g. a name whose data refers to itself; returning false here ends the
            // recursion.
            if (!namesInProgress.Add(nameIndex))
                return false;
            try
            {
                return TryReadReference(workbook, target, data, -1);
            }
            finally
            {
                // Removing the index in finally makes the name readable again after this read,
                // even when the read throws, so only real cycles are refused.
                namesInProgress.Remove(nameIndex);
            }
        }

        /// <summary>
        /// Fills target from one token and reports whether it gave a usable reference. Cell and
        /// area tokens set the book and sheet names, the bounds and the four relative flags, and
        /// the result is true only when the sheet name equals one fixed FeatureFlags value. Name
        /// tokens instead recurse into the named item's length-prefixed data.
        /// </summary>
        internal static bool TryReadReference(Workbook2 workbook, RefToken target, byte[] data, int offset)
        {
            if (data == null || data.Length <= 2)
                return false;
            int length = data.Length;
            if (offset == -1)
            {
                length = BitConverter.ToInt32(data, 0);
                offset = 4;
            }
            int bookIndex;
            string[] names;
            switch (data[offset])
            {
                case 58:
                case 90:
                case 122:
                    if (length != 9)
                        return false;
                    names = ReadSheetNames(workbook, BitConverter.ToUInt16(data, offset + 1), out bookIndex);
                    target.SheetName = names[0];
                    target.SheetRef = names[1];
                    target.FirstRow = BitConverter.ToInt32(data, offset + 3);
                    target.FirstCol = DebugHelpers.ReadUInt14Value(data, offset + 7);
                    // A single cell is stored as an area whose end equals its start; a cleared bit
                    // 128 in byte 8 marks the row relative and a cleared bit 64 the column, and
                    // the end flags copy the start flags.
                    target.LastRow = target.FirstRow;
                    target.LastCol = target.FirstCol;
                    target.RowRelative = target.RowRelativeEnd = (data[offset + 8] & 128) == 0;
                    target.ColRelative = target.ColRelativeEnd = (data[offset + 8] & 64) == 0;
                    return names[1] == FeatureFlags.atbh(522040);
                case 59:
                case 91:
                case 123:
                    if (length != 15)
                        return false;
                    names = ReadSheetNames(workbook, BitConverter.ToUInt16(data, offset + 1), out bookIndex);
                    target.SheetName = names[0];
                    target.SheetRef = names[1];
                    target.FirstRow = BitConverter.ToInt32(data, offset + 3);
                    target.LastRow = BitConverter.ToInt32(data, offset + 7);
                    target.FirstCol = DebugHelpers.ReadUInt14Value(data, offset + 11);
                    target.LastCol = DebugHelpers.ReadUInt14Value(data, offset + 13);
                    target.RowRelative = (data[offset + 12] & 128) == 0;
                    target.ColRelative = (data[offset + 12] & 64) == 0;
                    target.RowRelativeEnd = (data[offset + 14] & 128) == 0;
                    target.ColRelativeEnd = (data[offset + 14] & 64) == 0;
                    return names[1] == FeatureFlags.atbh(522054);
                // A 5-byte name token holds a 1-based name index at +1; it is lowered by one
                // before lookup, so index 1 selects the first named item.
                case 35:
                case 67:
                case 99:
                    if (length != 5)
                        return false;
                    PokemonRecord record = workbook.GetNamedItems().GetAt(BitConverter.ToUInt16(data, offset + 1) - 1);
                    return TryReadNamedReference(workbook, target, BitConverter.ToUInt16(data, offset + 1) - 1, record.GetRawData());
                case 57:
                case 89:
                case 121:
                    if (length != 7)
                        return false;
                    names = ReadSheetNames(workbook, BitConverter.ToUInt16(data, offset + 1), out bookIndex);
                    target.SheetName = names[0];
                    target.SheetRef = names[1];
                    // A sheet-qualified name is refused when the sheet text equals a fixed
                    // FeatureFlags value, and also when it belongs to another book, because only
                    // this workbook's named items are searched.
                    if (names[1] == FeatureFlags.atbh(522026))
                        return false;
                    int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                    if (bookIndex != workbook.GetBookIndex())
                        return false;
                    PokemonRecord named = workbook.GetNamedItems().GetAt(nameIndex);
                    return TryReadNamedReference(workbook, target, nameIndex, named.GetRawData());
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads bounds without any length check, so the token's bytes must be present. Opcodes 36,
        /// 68 and 100 and 37, 69 and 101 carry no sheet index, so their first row sits at +1; the
        /// sheet-qualified 58 and 59 groups put it at +3. Any other opcode sets found to false and
        /// returns a default Extent.
        /// </summary>
        internal static Extent ReadCellArea(Workbook2 workbook, byte[] data, int offset, int baseRow, int baseColumn, out bool found)
        {
            Extent result = default(Extent);
            switch (data[offset])
            {
                case 36:
                case 68:
                case 100:
                    result.RowStart = result.RowEnd = BitConverter.ToInt32(data, offset + 1);
                    result.ColumnStart = result.ColumnEnd = DebugHelpers.ReadUInt14Value(data, offset + 5);
                    found = true;
                    return result;
                case 37:
                case 69:
                case 101:
                    result.RowStart = BitConverter.ToInt32(data, offset + 1);
                    result.RowEnd = BitConverter.ToInt32(data, offset + 5);
                    result.ColumnStart = DebugHelpers.ReadUInt14Value(data, offset + 9);
                    result.ColumnEnd = DebugHelpers.ReadUInt14Value(data, offset + 11);
                    found = true;
                    return result;
                case 58:
                case 90:
                case 122:
                    result.RowStart = result.RowEnd = BitConverter.ToInt32(data, offset + 3);
                    result.ColumnStart = result.ColumnEnd = DebugHelpers.ReadUInt14Value(data, offset + 7);
                    found = true;
                    return result;
                case 59:
                case 91:
                case 123:
                    result.RowStart = BitConverter.ToInt32(data, offset + 3);
                    result.RowEnd = BitConverter.ToInt32(data, offset + 7);
                    result.ColumnStart = DebugHelpers.ReadUInt14Value(data, offset + 11);
                    result.ColumnEnd = DebugHelpers.ReadUInt14Value(data, offset + 13);
                    found = true;
                    return result;
            }
            found = false;
            return result;
        }

        /// <summary>
        /// Turns one cell or area token at offset into address text and moves offset past it by 9
        /// or 15 bytes, skipping the sheet index. Any other opcode returns null and leaves offset
        /// unchanged.
        /// </summary>
        internal static string FormatReference(byte[] data, ref int offset, out bool wholeRows, out bool wholeColumns)
        {
            string result = null;
            wholeRows = false;
            wholeColumns = false;
            switch (data[offset])
            {
                case 58:
                case 90:
                case 122:
                    int row = BitConverter.ToInt32(data, offset + 3);
                    int column = DebugHelpers.ReadUInt14Value(data, offset + 7);
                    result = SpreadsheetUtils.FormatCellAddress(row, column);
                    offset += 9;
                    return result;
                case 59:
                case 91:
                case 123:
                    break;
                default:
                    return result;
            }
            int firstRow = BitConverter.ToInt32(data, offset + 3);
            int lastRow = BitConverter.ToInt32(data, offset + 7);
            int firstColumn = DebugHelpers.ReadUInt14Value(data, offset + 11);
            int lastColumn = DebugHelpers.ReadUInt14Value(data, offset + 13);
            // Columns 0 through 16383 mark a span of whole rows, written with 1-based row numbers:
            // stored rows 3 to 8 appear as 4 and 9. This test comes first, so a span that also
            // covers every row is reported only as whole rows.
            if (firstColumn == 0 && lastColumn == 16383)
            {
                result = string.Concat(new object[]
                {
                    FeatureFlags.atbh(522068),
                    firstRow + 1,
                    FeatureFlags.atbh(522074),
                    lastRow + 1
                });
                wholeRows = true;
            }
            else if (firstRow == 0 && lastRow == 1048575)
            {
                // Rows 0 through 1048575 mark whole columns, written as column letters rather than
                // cell addresses.
                result = FeatureFlags.atbh(522082) + SpreadsheetUtils.ToColumnLetters(firstColumn) + FeatureFlags.atbh(522088) + SpreadsheetUtils.ToColumnLetters(lastColumn);
                wholeColumns = true;
            }
            else
            {
                // Any other area is written as two cell addresses joined by a fixed separator.
                string text = SpreadsheetUtils.FormatCellAddress(firstRow, firstColumn);
                string text2 = SpreadsheetUtils.FormatCellAddress(lastRow, lastColumn);
                result = text + FeatureFlags.atbh(522096) + text2;
            }
            offset += 15;
            return result;
        }

        /// <summary>
        /// Scans a length-prefixed token stream and gathers the address text of every cell and area
        /// token into comma-separated lists. With includeAll every reference goes to references;
        /// otherwise whole-column spans go to columnReferences, whole-row spans to references, and
        /// all others are dropped. Each output is null when nothing was gathered, and both stay
        /// null when the record has no data.
        /// </summary>
        internal static void CollectReferences(PokemonRecord record, bool includeAll, out string references, out string columnReferences)
        {
            references = null;
            columnReferences = null;
            byte[] array = record.GetRawData();
            if (array == null)
                return;
            StringBuilder stringBuilder = new StringBuilder();
            StringBuilder stringBuilder2 = new StringBuilder();
            int position = 4;
            int length = BitConverter.ToInt32(array, 0);
            bool wholeRows = false;
            bool wholeColumns = false;
            while (position < length)
            {
                switch (array[position])
                {
                    // Byte 41 is skipped together with the two bytes after it and byte 16 on its
                    // own; tokens 61, 93 and 125 are skipped as 15 bytes, and any other byte
                    // advances the scan by one.
                    case 41:
                        position += 3;
                        break;
                    case 16:
                        position++;
                        break;
                    case 58:
                    case 59:
                    case 90:
                    case 91:
                    case 122:
                    case 123:
                        // FormatReference advances position itself, by 9 or 15 bytes.
                        string text = FormatReference(array, ref position, out wholeRows, out wholeColumns);
                        StringBuilder target = stringBuilder;
                        bool include = true;
                        if (!includeAll)
                        {
                            // FormatReference never sets both flags, so each span goes to at most
                            // one list.
                            if (wholeColumns)
                                target = stringBuilder2;
                            else if (!wholeRows)
                                include = false;
                        }
                        if (include)
                        {
                            if (target.Length > 0)
                                target.Append(',');
                            target.Append(text);
                        }
                        break;
                    case 61:
                    case 93:
                    case 125:
                        position += 15;
                        break;
                    default:
                        position++;
                        break;
                }
            }
            references = (stringBuilder.Length == 0) ? null : stringBuilder.ToString();
            columnReferences = (stringBuilder2.Length == 0) ? null : stringBuilder2.ToString();
        }

        /// <summary>
        /// Builds a length-prefixed token for a cell or area on the given sheet of this workbook: a
        /// 9-byte cell token when the area is one cell, else a 15-byte area token, placed at byte 4
        /// with its length written into byte 0. Each buffer is four bytes longer than prefix plus
        /// token, and those extra bytes stay zero.
        /// </summary>
        internal static byte[] EncodeReference(Workbook2 workbook, int index, Extent area)
        {
            byte[] result = null;
            int sheetRef = workbook.ExternalSheets().FindOrAddSingle(workbook.GetBookIndex(), index);
            if (area.RowStart == area.RowEnd && area.ColumnStart == area.ColumnEnd)
            {
                result = new byte[17];
                result[0] = 9;
                result[4] = 58;
                // Offsets 7, 11, 15 and 17 are the token offsets 3, 7, 11 and 13 shifted by the
                // 4-byte prefix.
                DebugHelpers.WriteInt32Offset(result, 7, area.RowStart, 0, true, false);
                DebugHelpers.WriteCompactOffset(result, 11, area.ColumnStart, 0, true, false);
            }
            else
            {
                result = new byte[23];
                result[0] = 15;
                result[4] = 59;
                DebugHelpers.WriteInt32Offset(result, 7, area.RowStart, 0, true, false);
                DebugHelpers.WriteInt32Offset(result, 11, area.RowEnd, 0, true, false);
                DebugHelpers.WriteCompactOffset(result, 15, area.ColumnStart, 0, true, false);
                DebugHelpers.WriteCompactOffset(result, 17, area.ColumnEnd, 0, true, false);
            }
            // The sheet-reference index from the external-sheet list goes at bytes 5 and 6, which
            // is token offset 1, where the readers expect it.
            Array.Copy(BitConverter.GetBytes((ushort)sheetRef), 0, result, 5, 2);
            return result;
        }

        /// <summary>
        /// Encodes formula text as length-prefixed bytes: text containing a comma goes through the
        /// reference-list encoder, anything else is encoded as a single operand. A false success
        /// flag from the encoder gives null; otherwise the bytes are copied behind a 4-byte length,
        /// with four spare zero bytes at the end, so TryReadReference can read them with offset -1.
        /// </summary>
        internal static byte[] EncodeFormulaBytes(Workbook2 workbook, int index, string formula)
        {
            byte[] array = null;
            bool flag = false;
            if (formula.IndexOf(',') != -1)
                array = ReferenceEncoder.EncodeReferenceList(workbook, index, formula, false, true, out flag);
            else
                array = ReferenceEncoder.EncodeOperand(workbook, index, formula, true, true, true, out flag);
            if (!flag)
                return null;
            if (array != null)
            {
                byte[] array2 = new byte[array.Length + 8];
                Array.Copy(BitConverter.GetBytes(array.Length), 0, array2, 0, 4);
                Array.Copy(array, 0, array2, 4, array.Length);
                return array2;
            }
            return array;
        }
    }
}
