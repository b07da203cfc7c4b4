/*
 * Encodes text references into byte-level formula tokens and validates A1-style reference text.
 * Accepted references are single cells, areas, whole rows or whole columns, with or without a
 * sheet prefix, and defined names. EncodeReferenceList splits a comma-separated list and encodes
 * each operand with EncodeOperand. It joins them with union bytes under a header that carries the
 * total length. EncodeOperand resolves any sheet prefix, then tries an area, then a single cell,
 * then a defined name. TryParseCellReference and TryParseColumn parse the references, and
 * IsValidReference applies a stricter check that requires a row.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using App.Formulas3;
using App.Records2;
using cet;
using Codes3;
using Debugging;
using Errors2;
using FormulaEncoding;
using Ranges2;
using Runtime2;
using vk;

namespace Formulas.References
{
    internal class ReferenceEncoder
    {
        internal static bool IsWellFormedRecord(byte[] buf, int pos)
        {
            int total_len = buf.Length;
            // A pos of -1 means the buffer starts with a 4-byte length, and the record follows at
            // offset 4. Otherwise the whole buffer length serves as the total length.
            if (pos == -1) {
                total_len = BitConverter.ToInt32(buf, 0);
                pos = 4;
            }

            if (buf[pos] != 0x17)
                return false;

            // The 16-bit count after the tag must satisfy total = count * 2 + 3. For example, a
            // count of 5 requires a total of 13.
            uint sub_len = BitConverter.ToUInt16(buf, pos+1);
            return (total_len == (sub_len * 2 + 3));
        }

        // Conversion of column letters (A, B, .., XFD) to a zero-based index
        private static bool TryParseColumn(string str, out int col)
        {
            col = 0;
            // More than three letters cannot be a valid column.
            if (str == null || str.Length > 3)
                return false;
            for (int index = 0; index < str.Length; ++index)
            {
                // The arithmetic subtracts 65 ('A'), so letters must already be uppercase; callers
                // uppercase the text first.
                if (!char.IsLetter(str[index]))
                    return false;
                else
                    col = col * 26 + str[index] - 65 + 1;
            }

            // The result is made zero-based. For example, "AB" gives 1*26 + 2 = 28, stored as 27,
            // and "XFD" gives 16384, stored as 16383, the highest allowed column.
            if (col > 0)
                col = col - 1;
            if (col > 16383 || col < 0)
                return false;
            else
                return true;
        }

        // Conversion of single cell definitions to row and column numbers
        internal static bool TryParseCellReference(string str,
            out int row,        // 0 - 1048575
            out int col,        // 0 - 16383
            ref bool rowAbs,
            ref bool colAbs,
            ref bool wholeRow,
            ref bool wholeColumn)
        {
            // A value of -1 marks a part that has not been found. wholeRow and wholeColumn keep
            // their incoming values until the end of a successful parse.
            row = -1;
            col = -1;
            rowAbs = false;
            colAbs = false;
            if (str == null)
                return false;
            // Uppercasing lets TryParseColumn accept lowercase column letters.
            str = str.ToUpper();
            char[] cArray = str.ToCharArray();
            int start = 0;
            int index = 0;
            while (index < cArray.Length)
            {
                // search for column
                if (Char.IsLetter(cArray[index]))
                {
                    // found letter
                    if (col == -1)
                    {
                        // first one, convert column to integer
                        start = index;
                        // A '$' directly before the letters marks the column as absolute.
                        if (index > 0 && cArray[index - 1] == '$')
                            colAbs = true;

                        while (index < cArray.Length && Char.IsLetter(cArray[index]))
                            index++;

                        // error check
                        if (!TryParseColumn(str.Substring(start, (index - start)), out col))
                            return false;
                        // The step back makes up for the index++ at the end of the loop, so the
                        // next pass starts at the first character after the letters.
                        if (index == cArray.Length)
                            break;
                        else
                            index--;
                    }
                    else
                    {
                        // Error here if look for
                        // another column
                        return false;
                    }
                }
                else if (Char.IsDigit(cArray[index]))
                {
                    // found digit
                    if (row == -1)
                    {
                        // first one, convert row to integer
                        start = index;
                        // A '$' directly before the digits marks the row as absolute.
                        if (index > 0 && cArray[index - 1] == '$')
                            rowAbs = true;

                        while (index < cArray.Length && Char.IsDigit(cArray[index]))
                            index++;

                        // convert number
                        row = int.Parse(str.Substring(start, (index - start))) - 1;
                        if (row > 1048575)
                            return false;
                        // Digits must end the string, so a row before a column, such as "1A", is
                        // rejected.
                        if (index == cArray.Length)
                            break;
                        else
                            return false;
                    }
                    else
                    {
                        // Error here if look for
                        // another row
                        return false;
                    }
                }
                else if (cArray[index] == '$')
                {
                    // A trailing '$' and a doubled "$$" are both rejected.
                    if (index == (cArray.Length - 1))
                        return false;
                    if (index != 0 && cArray[index - 1] == '$')
                        return false;
                }
                else
                    return false;
                index++;
            }

            // row or column only
            wholeRow = (col == -1);
            wholeColumn = (row == -1);
            return true;
        }

        /// <summary>
        /// Unlike TryParseCellReference, this method requires a row after any column and reports no
        /// absolute flags. Digits alone, such as "12", still pass.
        /// </summary>
        public static bool IsValidReference(string str)
        {
            if (str is null || str == "")
                return false;

            //Excel is case insensitive 
            str = str.ToUpper();
            var cArray = str.ToCharArray();
            var start = 0;
            var col = -1;
            var row = -1;
            // search for column
            for (var index = 0; index < cArray.Length; index++)
                if (Char.IsLetter(cArray[index]))
                {
                    // found letter
                    if (col == -1)
                    {
                        // first one, convert column to integer
                        start = index;
                        while (index < cArray.Length && Char.IsLetter(cArray[index]))
                            index++;
                        // error check
                        if (!TryParseColumn(str.Substring(start, (index - start)), out col))
                            return false;
                        // Letters ending the string mean there is no row, so a column-only
                        // reference is invalid here.
                        if (index == cArray.Length)
                            return false;
                        else
                            index--;
                    }
                    else
                        // Error here if look for
                        // another column
                        return false;
                }
                // search for row
                else if (Char.IsDigit(cArray[index]))
                {
                    // found digit
                    if (row == -1)
                    {
                        // first one, convert row to integer
                        start = index;
                        while (index < cArray.Length && Char.IsDigit(cArray[index]))
                            index++;
                        // convert number
                        row = int.Parse(str.Substring(start, (index - start))) - 1;
                        if (row > 1048575)
                            return false;
                        if (index == cArray.Length)
                            break;
                        else
                            return false;
                    }
                    else
                        // Error here if look for
                        // another row
                        return false;
                }
                else if (cArray[index] == '$')
                {
                    if (index == (cArray.Length - 1))
                        return false;
                    if (index != 0 && cArray[index - 1] == '$')
                        return false;
                }
                else
                    return false;
            return true;
        }

        internal static byte[] EncodeReferenceList(Workbook2 workbook,
            int wsIndex,
            string fmla,
            bool isShared,
            bool hasResult,
            out bool goodmodel)
        {
            goodmodel = true;
            //remove leading = from fmla
            string[] toks = fmla.Split(',');
            for (int i = 0; i < toks.Length; i++)
                toks[i] = toks[i].Trim();
            // Only the first token can start with '='.
            if (0 < toks.Length && '=' == toks[0][0])
                toks[0] = toks[0].Substring(1);

            //build dcell for each operand
            var flds = new ArrayList();
            int n = 0;
            for (int i = 0; i < toks.Length; ++i)
            {
                string tok = toks[i];
                // iscom is always true here, so every cell or area operand gets the
                // sheet-qualified encoding.
                byte[] fld = EncodeOperand(workbook,
                    wsIndex,
                    tok,
                    true,
                    hasResult,
                    true,
                    out goodmodel);
                // One failed operand makes the whole list fail with null.
                if (!goodmodel)
                    return null;
                flds.Add(fld);
                // n counts the operand bytes plus one union byte for each operand after the first.
                // For example, operands of 9, 15 and 9 bytes give 33 + 2 = 35.
                n += fld.Length;
                if (i > 0)
                    ++n;
            }

            // Three header bytes hold the type byte and the 16-bit length, and a shared formula
            // gets one extra trailing byte.
            byte[] dcell = new byte[3 + n + (isShared ? 1 : 0)];
            dcell[0] = (byte)'\u0029';
            //Copy length of com
            Array.Copy(BitConverter.GetBytes(
                (ushort)n), 0, dcell, 1, 2);

            n = 3;
            for (int i = 0; i < flds.Count; i++)
            {
                byte[] fld = (byte[])flds[i];
                Array.Copy(fld, 0, dcell, n, fld.Length);
                n += fld.Length;
                // add union after every operand but the first
                if (i > 0)
                    dcell[n++] = 0x10;
            }
            if (isShared)
                dcell[n] = 0x15;
            return dcell;
        }

        //fmlaop is a single operand i.e. Sheet1!A3, A1:B2 or a defined name
        internal static byte[] EncodeOperand(Workbook2 workbook,
        int dwsIndex,
        string fmlaop,
        bool iscom,
        bool hasResult,
        bool useNameRecord,
        out bool goodmodel)
        {
            // goodmodel is false only when a name cannot be encoded; a malformed cell or area
            // reference throws instead.
            goodmodel = true;

            int wIndex = -1,
                cIndex = -1,
                dlen = -1;

            //remove the = from the beginning if any
            if (fmlaop[0] == '=') fmlaop = fmlaop.Substring(1);

            // The greedy pattern matches up to the last '!', so the sheet part is everything
            // before it.
            var r = new Regex("(.*)(!)");
            var ma = r.Match(fmlaop);
            bool crossSheet = false;
            if (ma.Success)
            {
                crossSheet = true;
                string shtName = fmlaop.Substring(0, ma.Groups[2].Index).Trim();
                // is sheet name in single quotes
                if ('\'' == shtName[0] && '\'' == shtName[shtName.Length - 1])
                {
                    shtName = shtName.Substring(1, shtName.Length - 2);
                    if (shtName is null || shtName == "")
                        throw new FormulaException(ErrorCode.MissingSheetName,
                          "Error: missing sheet name in cross file reference");
                }
                int[] refInfo = FormulaHelpers.ResolveReference(workbook, shtName);
                cIndex = refInfo[0];
                wIndex = refInfo[1];
                dlen = refInfo[2];
                // The third element of refInfo replaces dwsIndex and later sets the scope for the
                // name lookup.
                if (cIndex == -1)
                    throw new FormulaException(ErrorCode.MissingSheetName,
                          "Error: missing sheet name in cross file reference");
                dwsIndex = dlen;
                fmlaop = fmlaop.Substring(ma.Groups[2].Index + 1).Trim();
            }
            else
            {
                // The local case finds or adds an external sheet entry for the current sheet,
                // which changes the workbook.
                wIndex = workbook.GetBookIndex();
                cIndex = workbook.ExternalSheets().FindOrAddSingle(
                    workbook.GetBookIndex(), dwsIndex);
            }

            // areas A1:B2
            r = new Regex(@"(?<=^[$A-Za-z0-9]+):(?=[$A-Za-z0-9]+$)");
            ma = r.Match(fmlaop);
            byte[] dcell = null;
            if (ma.Success)
            {
                int r1 = 0,
                    c1 = 0,
                    r2 = 0,
                    c2 = 0;
                bool r1a = false,
                     c1a = false,
                     r1r = false,   // row only
                     c1r = false,   // column only
                     r2a = false,
                     c2a = false,
                     r2r = false,
                     c2r = false;
                // Fields start right after the type byte, or after a 2-byte sheet index in the
                // qualified form.
                int startPos = 1;

                // find the reference
                string lStr = fmlaop.Substring(0, ma.Index).Trim();
                string rStr = fmlaop.Substring(ma.Index + 1).Trim();

                if (!TryParseCellReference(lStr,
                    out r1,
                    out c1,
                    ref r1a, ref c1a, ref r1r, ref c1r))
                    throw new FormulaException(ErrorCode.InvalidReference,
                        "Error: invalid r1c1 reference");

                if (!TryParseCellReference(rStr,
                        out r2,
                        out c2,
                        ref r2a, ref c2a, ref r2r, ref c2r))
                    throw new FormulaException(ErrorCode.InvalidReference,
                        "Error: invalid r1c1 reference");

                // both ends must be of the same kind
                if ((r1r != r2r)
                        || (c1r != c2r))
                {
                    throw new FormulaException(ErrorCode.InvalidReference,
                        "Error: invalid r1c1 reference");
                }

                // Layout: a 4-byte first row, a 4-byte last row, then two 2-byte columns. The
                // qualified form adds a 2-byte sheet index, which gives 15 bytes instead of 13.
                if (!crossSheet && !iscom)
                {
                    dcell = new byte[13];
                    dcell[0] = 0x25;
                }
                else
                {
                    dcell = new byte[15];
                    dcell[0] = 0x3b;
                    Array.Copy(BitConverter.GetBytes((ushort)cIndex), 0,
                        dcell, 1, 2);
                    startPos = 3;
                }

                // For example, "3:5" writes rows 2 and 4, leaves the first column at zero in the
                // fresh array, and sets the last column to 16383.
                if (r1r)
                {
                    // whole rows
                    DebugHelpers.WriteInt32Offset(dcell, startPos, r1, 0, r1a, false);
                    DebugHelpers.WriteInt32Offset(dcell, startPos + 4, r2, 0, r2a, false);
                    DebugHelpers.WriteCompactOffset(dcell, startPos + 10, 16383, 0, c2a, false);
                }
                else if (c1r)
                {
                    // whole columns
                    DebugHelpers.WriteInt32Offset(dcell, startPos + 4, 1048575, 0, r2a, false);
                    DebugHelpers.WriteCompactOffset(dcell, startPos + 8, c1, 0, c1a, false);
                    DebugHelpers.WriteCompactOffset(dcell, startPos + 10, c2, 0, c2a, false);
                }
                else
                {
                    //area
                    DebugHelpers.WriteInt32Offset(dcell, startPos, r1, 0, r1a, false);
                    DebugHelpers.WriteInt32Offset(dcell, startPos + 4, r2, 0, r2a, false);
                    DebugHelpers.WriteCompactOffset(dcell, startPos + 8, c1, 0, c1a, false);
                    DebugHelpers.WriteCompactOffset(dcell, startPos + 10, c2, 0, c2a, false);
                }
                return dcell;
            }

            // single cell reference
            int row = 0;
            int col = 0;
            bool wholeRow = false;
            bool wholeColumn = false;
            bool rowAbs = false;
            bool colAbs = false;
            // A lone column or row part, such as "TAX", parses as a column or row but does not
            // count as a cell, so it falls through to the name lookup.
            if (TryParseCellReference(fmlaop, out row, out col, ref rowAbs, ref colAbs, ref wholeRow, ref wholeColumn)
                && !wholeRow && !wholeColumn)
            {
                if (!crossSheet && !iscom)
                {
                    dcell = new byte[7];
                    dcell[0] = 0x24;
                    DebugHelpers.WriteInt32Offset(dcell, 1, row, 0, rowAbs, false);
                    DebugHelpers.WriteCompactOffset(dcell, 5, col, 0, colAbs, false);
                }
                else
                {
                    dcell = new byte[9];
                    dcell[0] = 0x3a;
                    Array.Copy(BitConverter.GetBytes((ushort)cIndex), 0,
                        dcell, 1, 2);
                    DebugHelpers.WriteInt32Offset(dcell, 3, row, 0, rowAbs, false);
                    DebugHelpers.WriteCompactOffset(dcell, 7, col, 0, colAbs, false);
                }
                return dcell;
            }

            // Without hasResult, a name is not encoded and the call reports failure.
            if (!hasResult)
            {
                goodmodel = false;
                return null;
            }

            //Excel does not recognize names with single quotes
            if ((0 < fmlaop.Length) && ('\'' == fmlaop[0]))
                fmlaop = fmlaop.Substring(1, fmlaop.Length - 2);
            // is a defined name
            if (wIndex == workbook.GetBookIndex())
            {
                // is it local or global name?
                dwsIndex = crossSheet ? dwsIndex : -1;

                int nameIndex = workbook.GetNamedItems().FindIndexByName(fmlaop, dwsIndex);

                if (nameIndex == -1)
                {
                    goodmodel = false;
                    return null;
                }
                PokemonRecord nameItem = workbook.GetNamedItems().GetAt(nameIndex);
                Range2 nameRange = nameItem.GetLocationRecord();
                // A name without a location cannot be encoded.
                if (nameRange is null)
                {
                    goodmodel = false;
                    return null;
                }

                if (crossSheet)
                {
                    dcell = new byte[7];
                    dcell[0] = 0x39;
                    Array.Copy(BitConverter.GetBytes((ushort)cIndex), 0,
                        dcell, 1, 2);
                    // Stored name indices are 1-based, so nameIndex + 1 is written; for example,
                    // the first name is written as 1.
                    Array.Copy(BitConverter.GetBytes((ushort)
                        (nameIndex + 1)),
                        0, dcell, 3, 2);
                }
                else if (useNameRecord)
                {
                    // The name record's own bytes are used as the encoded operand.
                    dcell = nameItem.ExtractRawBytes();
                }
                else
                {
                    // 0x23 name
                    dcell = new byte[5];
                    dcell[0] = 0x23;
                    Array.Copy(BitConverter.GetBytes(
                        (ushort)(nameIndex + 1)),
                        0, dcell, 1, 2);
                }
            }
            else
                // is an external name
                dcell = FormulaEncoder.EncodeDefinedName(
                    workbook,
                    wIndex,
                    cIndex,
                    dwsIndex,
                    fmlaop,
                    NodeKind.Function,
                    BorderStyle2.None);
            return dcell;
        }

    }
}
