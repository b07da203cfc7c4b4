/*
 * Builds formula text beginning with '=' from a name entry's stored bytes, using the owner's Names
 * array to turn sheet indexes into sheet names. One type byte selects the layout: a single cell
 * reference, an area, two types that yield "#Err:Exp", or any other value, which yields "#NAME?".
 * Rows are stored zero-based and printed one-based. Each column has a flag byte whose bits decide
 * where '$' is written.
 */
using System;
using System.Text;
using App.Spreadsheet3;

namespace Signatures
{
    class MemberRefFormatter
    {
        internal string FormatMemberReference(id.NameEntry asheet, bool bisR1C1)
        {
            //获取公式
            StringBuilder result;

            byte[] p;

            result = new StringBuilder();
            result.Append('=');
            p = asheet.GetData();

            var owner = asheet.GetOwner();

            string[] names;
            names = owner.Names;
            int i;
            // The type byte is read at offset 4, or at offset 2 when bisR1C1 is set; every later
            // field is read relative to it.
            i = 4;
            if (bisR1C1)
                i = 2;

            // Null or too-short data returns null rather than text.
            if (p != null && p.Length > i)
            {
                int Index1, Index2;
                switch (p[i])
                {
                    //Ref3d
                    case 0x3A:
                        Index1 = BitConverter.ToUInt16(p, i + 1);
                        // Either reserved sheet index yields "#REF!" before the names array is
                        // indexed.
                        if (Index1 == 0xFFFF || Index1 == 0xFFFE)
                            return "#REF!";

                        Index2 = BitConverter.ToUInt16(p, i + 3);

                        result.Append(names[Index1]);
                        // A span of sheets is written as first:last; when both indexes match, only
                        // one sheet name appears before '!'.
                        if (Index1 != Index2)
                        {
                            result.Append(':');
                            result.Append(names[Index2]);
                        }

                        result.Append('!');

                        int Row, Col;
                        byte ColAbsMask;
                        Row = BitConverter.ToUInt16(p, i + 5);
                        Col = p[i + 7];
                        ColAbsMask = p[i + 8];

                        // A clear 0x40 bit in the flag byte writes '$' before the column, and a
                        // clear 0x80 bit writes it before the row; with both bits clear and stored
                        // row 4, the text ends with $<column letters>$5.
                        if ((ColAbsMask & 0x40) == 0)
                            result.Append('$');

                        result.Append(SpreadsheetUtils.ToColumnLetters(Col));

                        if ((ColAbsMask & 0x80) == 0)
                            result.Append('$');

                        result.Append(Row + 1);

                        return result.ToString();

                    //Area3d
                    case 0x3B:
                        {
                            int indexName1, indexName2;
                            indexName1 = BitConverter.ToUInt16(p, i + 1);
                            indexName2 = BitConverter.ToUInt16(p, i + 3);

                            switch (indexName1)
                            {
                                //#REF! or no macros
                                case 0xFFFF:
                                case 0xFFFE:
                                    return "#REF!";
                                default:
                                    result.Append(names[indexName1]);
                                    if (indexName1 != indexName2)
                                    {
                                        result.Append(':');
                                        result.Append(names[indexName2]);
                                    }
                                    result.Append('!');
                                    break;
                            }

                            int row1, testRow2, nCol1, nCol2;
                            byte BKupCol;
                            row1 = BitConverter.ToUInt16(p, i + 5);
                            testRow2 = BitConverter.ToUInt16(p, i + 7);
                            nCol1 = p[i + 9];
                            nCol2 = p[i + 11];

                            // When the first row is 0 and the last is 65535, the area is written
                            // as a column-only range, and only bit 64 of each column's flag byte
                            // controls its '$'.
                            if (row1 == 0 && testRow2 == 65535)
                            {
                                BKupCol = p[i + 10];

                                if ((BKupCol & 64) == 0)
                                    result.Append('$');

                                result.Append(SpreadsheetUtils.ToColumnLetters(nCol1));
                                result.Append(':');

                                BKupCol = p[i + 12];

                                if ((BKupCol & 64) == 0)
                                    result.Append('$');

                                result.Append(SpreadsheetUtils.ToColumnLetters(nCol2));
                            }
                            else if (nCol1 == 0 && nCol2 == 255)
                            {
                                // Columns 0 through 255 are written as a row-only range, where bit
                                // 0x80 of each flag byte decides the '$' before the row number.
                                BKupCol = p[i + 10];

                                if ((BKupCol & 0x80) == 0)
                                    result.Append('$');

                                result.Append(row1 + 1);
                                result.Append(':');

                                BKupCol = p[i + 12];

                                if ((BKupCol & 0x80) == 0)
                                    result.Append('$');

                                result.Append(testRow2 + 1);
                            }
                            else
                            {
                                // General area: a start cell and an end cell, each built like the
                                // single-cell case from its own flag byte (p[i+10] for the start,
                                // p[i+12] for the end).
                                BKupCol = p[i + 10];

                                if ((BKupCol & 64) == 0)
                                    result.Append('$');

                                result.Append(SpreadsheetUtils.ToColumnLetters(nCol1));

                                if ((BKupCol & 128) == 0)
                                    result.Append('$');

                                result.Append(row1 + 1);
                                result.Append(':');

                                BKupCol = p[i + 12];

                                if ((BKupCol & 64) == 0)
                                    result.Append('$');

                                result.Append(SpreadsheetUtils.ToColumnLetters(nCol2));

                                if ((BKupCol & 128) == 0)
                                    result.Append('$');

                                result.Append(testRow2 + 1);
                            }


                            return result.ToString();
                        }

                    //exp
                    case 0x3C:
                    //tbl
                    case 0x3D:
                        // Both types return the same marker text instead of a reference.
                        return "#Err:Exp";

                    default:
                        return "#NAME?";
                }
            }

            return null;
        }
    }
}
