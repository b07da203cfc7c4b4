/*
 * Converts between text and model values for cell styles and ranges. Fixed strings from
 * FeatureFlags.atbh map condition operators, underline modes, border line styles and fill patterns
 * in one or both directions. The operator and line-style parsers throw FormulaException with
 * InvalidArgument on unknown text, while ParseMode and ParseAlignment fall back to None.
 * BuildDescription and DescribeSlot assemble description strings from a CellStyle. Range text is
 * read two ways: ParseCellRange adds R1C1 numbers to a base row and column, while SplitRangeList
 * and ParseRangeSpec turn 1-based row and column numbers into 0-based Extent fields.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Config2;
using Errors2;
using Codes3;
using Formatting3;
using Geometry3;
using Converters2;
using Spreadsheet.Labels;

namespace App.StyleConversion
{
    internal class Converters4
    {
        /// <summary>
        /// The alias properties below return this same array object, not a copy, so a write to an
        /// entry through either name is seen through both.
        /// </summary>
        public static readonly string[] PrimaryLabels = new string[]{FeatureFlags.atbh(313626), FeatureFlags.atbh(313640), FeatureFlags.atbh(313658), FeatureFlags.atbh(313674), FeatureFlags.atbh(313694), FeatureFlags.atbh(313720), FeatureFlags.atbh(313744), FeatureFlags.atbh(313764), FeatureFlags.atbh(313782), FeatureFlags.atbh(313804), FeatureFlags.atbh(313830), FeatureFlags.atbh(313848), FeatureFlags.atbh(313870), FeatureFlags.atbh(313884), FeatureFlags.atbh(313898), FeatureFlags.atbh(313922), FeatureFlags.atbh(313942), FeatureFlags.atbh(313982), FeatureFlags.atbh(314000), FeatureFlags.atbh(314018), FeatureFlags.atbh(314030), FeatureFlags.atbh(314060), FeatureFlags.atbh(314074), FeatureFlags.atbh(314088), FeatureFlags.atbh(314112), FeatureFlags.atbh(314156)};
        public static readonly string[] SecondaryLabels = new string[]{FeatureFlags.atbh(314174), FeatureFlags.atbh(314224), FeatureFlags.atbh(314270), FeatureFlags.atbh(314306)};
        public static readonly string[] TertiaryLabels = new string[]{FeatureFlags.atbh(314332), FeatureFlags.atbh(314354), FeatureFlags.atbh(314372), FeatureFlags.atbh(314384), FeatureFlags.atbh(314404), FeatureFlags.atbh(314432)};
        // The workbook reader matches its document property and style child elements by position
        // in these two lists.
        internal static string[] DocumentPropertyNames => PrimaryLabels;
        internal static string[] StyleElementNames => TertiaryLabels;
        /// <summary>
        /// Holds 56 integers in a fixed order, several of them repeated, so an entry is identified
        /// by its index rather than its value.
        /// </summary>
        internal static int[] DefaultPalette = new int[]{0, 16777215, 255, 65280, 16711680, 65535, 16711935, 16776960, 128, 32768, 8388608, 32896, 8388736, 8421376, 12632256, 8421504, 16751001, 6697881, 13434879, 16777164, 6684774, 8421631, 13395456, 16764108, 8388608, 16711935, 65535, 16776960, 8388736, 128, 8421376, 16711680, 16763904, 16777164, 13434828, 10092543, 16764057, 13408767, 16751052, 10079487, 16737843, 13421619, 52377, 52479, 39423, 26367, 10053222, 9868950, 6697728, 6723891, 13056, 13107, 13209, 6697881, 10040115, 3355443};

        /// <summary>
        /// The default label sits between other cases, but C# selects a case by its label, so
        /// GreaterOrEqual and LessOrEqual still reach their own returns. Any value without a case,
        /// None included, throws FormulaException with InvalidArgument.
        /// </summary>
        internal static string ToDisplayLabel(mt.DataType x)
        {
            switch (x) {
                case mt.DataType.Between:
                    return FeatureFlags.atbh(311888);
                case mt.DataType.NotBetween:
                    return FeatureFlags.atbh(311906);
                case mt.DataType.NotEqual:
                    return FeatureFlags.atbh(311920);
                case mt.DataType.Equal:
                    return FeatureFlags.atbh(311938);
                case mt.DataType.Less:
                    return FeatureFlags.atbh(311970);
                case mt.DataType.Greater:
                    return FeatureFlags.atbh(311982);
                default:
                    throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.atbh(312008));
                case mt.DataType.GreaterOrEqual:
                    return FeatureFlags.atbh(312060);
                case mt.DataType.LessOrEqual:
                    return FeatureFlags.atbh(312084);
            }
        }

        /// <summary>
        /// Uses exact, case-sensitive matches against eight fixed strings; anything else, null
        /// included, throws, and ReadCellFormat passes its qualifier straight here.
        /// </summary>
        internal static mt.DataType ParseKind(string x)
        {
            if (x == FeatureFlags.atbh(312104))
                return mt.DataType.Between;
            if (x == FeatureFlags.atbh(312122))
                return mt.DataType.NotBetween;
            if (x == FeatureFlags.atbh(312136))
                return mt.DataType.Equal;
            if (x == FeatureFlags.atbh(312168))
                return mt.DataType.NotEqual;
            if (x == FeatureFlags.atbh(312186))
                return mt.DataType.Greater;
            if (x == FeatureFlags.atbh(312212))
                return mt.DataType.Less;
            if (x == FeatureFlags.atbh(312224))
                return mt.DataType.GreaterOrEqual;
            if (x == FeatureFlags.atbh(312248))
                return mt.DataType.LessOrEqual;
            throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.atbh(312268));
        }

        /// <summary>
        /// The accounting variants share the text of their plain forms, and every other style, None
        /// included, gets a third fixed string.
        /// </summary>
        internal static string DescribeMode(k.UnderlineStyle x)
        {
            switch (x) {
                case k.UnderlineStyle.Single:
                case k.UnderlineStyle.SingleAccounting:
                    return FeatureFlags.atbh(312346);
                case k.UnderlineStyle.Double:
                case k.UnderlineStyle.DoubleAccounting:
                    return FeatureFlags.atbh(312362);
                default:
                    return FeatureFlags.atbh(312334);
            }
        }

        /// <summary>
        /// Recognises two strings and never throws; anything else, null included, gives None, and
        /// ApplyProperty stores that result as it is.
        /// </summary>
        internal static k.UnderlineStyle ParseMode(string x)
        {
            if (x == FeatureFlags.atbh(312378))
                return k.UnderlineStyle.Single;
            if (x == FeatureFlags.atbh(312394))
                return k.UnderlineStyle.Double;
            return k.UnderlineStyle.None;
        }

        /// <summary>
        /// The foreground part appears only when the ForeColor flag is set, as a hex color or, when
        /// automatic, a fixed text. The interior part appears when Pattern or BackColor is set. It
        /// always ends with the pattern description, even if only BackColor was set, while the
        /// color inside it is added only with BackColor. With none of these three flags set, the
        /// result is an empty string.
        /// </summary>
        public static string BuildDescription(CellStyle x)
        {
            StringBuilder sb = new StringBuilder(30);

            if (x.IsAttributeSet(aui.FormatFlag.ForeColor)) {
                if (!x.ForegroundValue.IsAutomatic()) {
                    string value = FeatureFlags.atbh(312422) + EnumTextMapper.FormatHexColor(x.ForegroundColor());
                    sb.Append(FeatureFlags.atbh(312428) + value + FeatureFlags.atbh(312454));
                } else {
                    sb.Append(FeatureFlags.atbh(312460));
                }
            }

            if (x.IsAttributeSet(aui.FormatFlag.Pattern) || (x.IsAttributeSet(aui.FormatFlag.BackColor))) {
                sb.Append(FeatureFlags.atbh(312518));

                if (x.IsAttributeSet(aui.FormatFlag.BackColor)) {
                    // The prefix defaults to the fixed text used for an automatic background and
                    // is replaced by the hex form only when the background is not automatic.
                    string prefix = FeatureFlags.atbh(312546);
                    if (!x.BackgroundValue.IsAutomatic()) {
                        prefix = FeatureFlags.atbh(312558) + EnumTextMapper.FormatHexColor(x.BackgroundColor());
                    }
                    sb.Append(prefix + FeatureFlags.atbh(312564));
                }

                string encodedPattern = EnumDescriptions.DescribePatternType(x.FillPattern());
                sb.Append(encodedPattern + FeatureFlags.atbh(312570));
            }
            return sb.ToString();
        }

        /// <summary>
        /// A None line style returns a fixed string at once, with no color. Otherwise the
        /// line-style text is followed either by the hex edge color or by a fixed marker when the
        /// edge color is automatic.
        /// </summary>
        public static string DescribeSlot(CellStyle format, atl.BorderEdge location)
        {
            global::Borders.BorderEdge side = format.Borders().GetSlot(location);

            ajs.BorderLineStyle values = side.LineStyle;
            if (values == ajs.BorderLineStyle.None)
                return FeatureFlags.atbh(312576);

            StringBuilder sb = new StringBuilder(EnumDescriptions.DescribeErrorKind(values));

            if (!side.borderModel.IsAutomatic())
                sb.Append(FeatureFlags.atbh(312588) + EnumTextMapper.FormatHexColor(side.Color));
            else
                sb.Append(FeatureFlags.atbh(312596));
            return sb.ToString();
        }

        /// <summary>
        /// Int32.Parse with HexNumber accepts up to eight hex digits and throws on other text or
        /// overflow. Color.FromArgb takes the top byte as alpha, so "FF0000" gives 16711680 with
        /// alpha 0, while "FFFFFFFF" parses to -1, which has alpha 255.
        /// </summary>
        internal static System.Drawing.Color ParseColor(string value)
        {
            int argb = Int32.Parse(value, System.Globalization.NumberStyles.HexNumber);
            return Color.FromArgb(argb);
        }

        /// <summary>
        /// Only exact matches succeed; unknown text throws FormulaException with the input appended
        /// to the message, and ApplyBorder catches that.
        /// </summary>
        internal static ajs.BorderLineStyle ParseLineStyle(string x)
        {
            if (x == FeatureFlags.atbh(312622))
                return ajs.BorderLineStyle.None;
            if (x == FeatureFlags.atbh(312634))
                return ajs.BorderLineStyle.Thin;
            if (x == FeatureFlags.atbh(312658))
                return ajs.BorderLineStyle.Medium;
            if (x == FeatureFlags.atbh(312684))
                return ajs.BorderLineStyle.Dashed;
            if (x == FeatureFlags.atbh(312710))
                return ajs.BorderLineStyle.Dotted;
            if (x == FeatureFlags.atbh(312736))
                return ajs.BorderLineStyle.Thick;
            if (x == FeatureFlags.atbh(312762))
                return ajs.BorderLineStyle.Double;
            if (x == FeatureFlags.atbh(312790))
                return ajs.BorderLineStyle.Hair;
            if (x == FeatureFlags.atbh(312820))
                return ajs.BorderLineStyle.MediumDashed;
            if (x == FeatureFlags.atbh(312848))
                return ajs.BorderLineStyle.DashDot;
            if (x == FeatureFlags.atbh(312878))
                return ajs.BorderLineStyle.MediumDashDot;
            if (x == FeatureFlags.atbh(312910))
                return ajs.BorderLineStyle.DashDotDot;
            if (x == FeatureFlags.atbh(312948))
                return ajs.BorderLineStyle.MediumDashDotDot;
            if (x == FeatureFlags.atbh(312988))
                return ajs.BorderLineStyle.SlantDashDot;
            throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.atbh(313036) + x);
        }

        /// <summary>
        /// Unknown text, null included, returns None, which ApplyInterior treats as leaving the
        /// fill pattern alone.
        /// </summary>
        internal static bty.BorderStyle2 ParseAlignment(string value)
        {
            if (value == FeatureFlags.atbh(313110))
                return bty.BorderStyle2.Solid;
            if (value == FeatureFlags.atbh(313122))
                return bty.BorderStyle2.DarkGray;
            if (value == FeatureFlags.atbh(313140))
                return bty.BorderStyle2.MediumGray;
            if (value == FeatureFlags.atbh(313158))
                return bty.BorderStyle2.LightGray;
            if (value == FeatureFlags.atbh(313176))
                return bty.BorderStyle2.Gray125;
            if (value == FeatureFlags.atbh(313196))
                return bty.BorderStyle2.Gray0625;
            if (value == FeatureFlags.atbh(313218))
                return bty.BorderStyle2.DarkHorizontal;
            if (value == FeatureFlags.atbh(313244))
                return bty.BorderStyle2.DarkVertical;
            if (value == FeatureFlags.atbh(313270))
                return bty.BorderStyle2.DarkDown;
            if (value == FeatureFlags.atbh(313312))
                return bty.BorderStyle2.DarkUp;
            if (value == FeatureFlags.atbh(313338))
                return bty.BorderStyle2.DarkGrid;
            if (value == FeatureFlags.atbh(313362))
                return bty.BorderStyle2.DarkTrellis;
            if (value == FeatureFlags.atbh(313398))
                return bty.BorderStyle2.LightHorizontal;
            if (value == FeatureFlags.atbh(313434))
                return bty.BorderStyle2.LightVertical;
            if (value == FeatureFlags.atbh(313470))
                return bty.BorderStyle2.LightDown;
            if (value == FeatureFlags.atbh(313522))
                return bty.BorderStyle2.LightUp;
            if (value == FeatureFlags.atbh(313558))
                return bty.BorderStyle2.LightGrid;
            if (value == FeatureFlags.atbh(313592))
                return bty.BorderStyle2.LightTrellis;
            return bty.BorderStyle2.None;
        }

        /// <summary>
        /// Walks the text once. An R or C letter, in either case, starts a row or column part, and
        /// ':' switches later parts to the second corner; other characters are passed over. Each
        /// number is added to minRow or minCol, and a letter with no number yields the base itself.
        /// For example, "R[1]C[-2]" with minRow 10 and minCol 5 gives the single cell at row 11,
        /// column 3.
        /// </summary>
        internal static Extent ParseCellRange(string value, int minRow, int minCol)
        {
            bool isSecond = false;
            char[] chars = value.ToCharArray();

            int firstRow = -1;
            int firstCol = -1;
            int lastRow = -1;
            int lastCol = -1;
            int tmp  = 0;
            int start = 0;
            int i = 0;
            for (; i < chars.Length; i++) {
                switch (chars[i]) {
                    case 'c':
                    case 'C':
                        if ((i + 1) < chars.Length) {
                            char tmp2 = chars[i + 1];
                            if (tmp2 == '[') {
                                start = i + 2;
                                i = i + 2;
                                for (; i < chars.Length; i++) {
                                    if (chars[i] == ']') {
                                        break;
                                    }
                                }
                                // The offset may be negative; i stops on ']', and the for loop's
                                // increment moves past it.
                                tmp = int.Parse(value.Substring(start, i - start)) + minCol;
                            }
                            else {
                                // Unbracketed digits are an offset too, so "C3" with minCol 5
                                // gives 8. This scan stops only at ':', so a column part has to
                                // come after the row part of its corner.
                                start = i + 1;
                                i += 1;
                                for (; i < chars.Length; i++) {
                                    if (chars[i] == ':') {
                                        break;
                                    }
                                }
                                if (i != start)
                                    tmp = int.Parse(value.Substring(start, i - start)) + minCol;
                                else
                                    tmp = minCol;
                                // Steps back one so the loop's increment lands on the ':' that
                                // ended the number, letting the ':' case set isSecond.
                                i = i - 1;
                            }
                        }
                        else
                            tmp = minCol;
                        if (isSecond) {
                            lastCol = tmp;
                        }
                        else
                            firstCol = tmp;
                        break;
                    case ':':
                        isSecond = true;
                        break;
                    case 'R':
                    case 'r':
                        if ((i + 1) < chars.Length) {
                            char tmp2 = chars[i + 1];
                            
                            if (tmp2 == '[') {
                                start = i + 2;
                                i = i + 2;
                                for (; i < chars.Length; i++) {
                                    if (chars[i] == ']') {
                                        break;
                                    }
                                }
                                tmp = int.Parse(value.Substring(start, i - start)) + minRow;
                            }
                            else {
                                start = i + 1;
                                i += 1;

                                for (; i < chars.Length; i++) {
                                    // A bare row number ends at ':' or at either case of C, so
                                    // "R2C3" with base row 10 reads row 12 and then handles the C
                                    // normally.
                                    if ((chars[i] == ':') || (chars[i] == 'c') || (chars[i] == 'C'))
                                        break;
                                }
                                if (i != start)
                                    tmp = int.Parse(value.Substring(start, i - start)) + minRow;
                                else
                                    tmp = minRow;
                                // Steps back so the increment lands on the character that ended
                                // the number, which the switch then handles.
                                i--;
                            }
                        }
                        else {
                            tmp = minRow;
                        }
                        if (isSecond)
                            lastRow = tmp;
                        else
                            firstRow = tmp;
                        break;
                }
            }
            Extent cutoff;
            // When no column appeared, columns are set to 0..16383. When no row appeared, rows are
            // set to 0..1048575.
            if (isSecond) {
                // For example, "R[0]:R[2]" with minRow 4 names no column and gives rows 4 to 6
                // over the full column span; a pair that names columns but no row gets the full
                // row span in the same way.
                if (firstCol == -1)
                    cutoff = Extent.Create(firstRow, 0, lastRow, 16383);
                else if (firstRow == -1) {
                    cutoff = Extent.Create(0, firstCol, 1048575, lastCol);
                }
                else
                    cutoff = Extent.Create(firstRow, firstCol, lastRow, lastCol);
            }
            else {
                if (firstCol == -1)
                    cutoff = Extent.Create(firstRow, 0, firstRow, 16383);
                else if (firstRow == -1) {
                    cutoff = Extent.Create(0, firstCol, 1048575, firstCol);
                }
                else
                    cutoff = Extent.Create(firstRow, firstCol, firstRow, firstCol);
            }
            return cutoff;
        }
                
        /// <summary>
        /// The text is lowercased, and ParseRowColumn is applied to each side of ':' only when both
        /// an 'r' and a 'c' occur somewhere in it. One side gives a single cell, and sides after
        /// the second are ignored. "R2C3:R4C5" gives rows 1 to 3 and columns 2 to 4, since the
        /// input numbers are 1-based. Text with only one of the letters, or neither, goes to
        /// ParseWholeLines.
        /// </summary>
        internal static Extent ParseRangeSpec(string value)
        {
            Extent ret = new Extent();

            value = value.ToLower();
            int r = value.IndexOf('r');
            int c = value.IndexOf('c');
            if ((r != -1) && (c != -1)) {
                string[] rows = value.Split(new char[] {':'});
                ParseRowColumn(rows[0], out ret.RowStart, out ret.ColumnStart);

                if (rows.Length == 1) {
                    ret.RowEnd = ret.RowStart;
                    ret.ColumnEnd = ret.ColumnStart;
                }
                else {
                    ParseRowColumn(rows[1], out ret.RowEnd, out ret.ColumnEnd);
                }
            }
            else
                ret = ParseWholeLines(value);
            
            return ret;
        }

        /// <summary>
        /// Rows-only text such as "r3:r5" gives rows 2 to 4 over columns 0 to 255, and columns-only
        /// text gives its columns over rows 0 to 65535. Text with neither letter returns the Extent
        /// as freshly constructed, with no field set here. A bare "r" counts as row 1, because
        /// ParseLeadingNumber falls back to 1.
        /// </summary>
        private static Extent ParseWholeLines(string value)
        {
            Extent cutoff = new Extent();

            value = value.ToLower();
            int r = value.IndexOf('r');
            int c = value.IndexOf('c');
            if ((r != -1) && (c == -1)) {
                string[] rows = value.Split(new char[] {':'});
                cutoff.RowStart = ParseLeadingNumber(rows[0]) - 1;
                if (rows.Length == 1)
                    cutoff.RowEnd = cutoff.RowStart;
                else
                    cutoff.RowEnd = ParseLeadingNumber(rows[1]) - 1;
                cutoff.ColumnStart = 0;
                cutoff.ColumnEnd = 255;
                return cutoff;
            } else if ((c != -1) && (r == -1)) {
                string[] cols = value.Split(new char[] {':'});
                cutoff.ColumnStart = ParseLeadingNumber(cols[0]) - 1;
                if (cols.Length == 1)
                    cutoff.ColumnEnd = cutoff.ColumnStart;
                else
                    cutoff.ColumnEnd = ParseLeadingNumber(cols[1]) - 1;
                
                cutoff.RowStart = 0;
                cutoff.RowEnd = 65535;
                return cutoff;
            }
            else
                return cutoff;
        }

        /// <summary>
        /// Appends to ret without clearing it. Items are split on ',', trimmed, and skipped when
        /// empty, so "R1C1, ,R2" adds two extents. An exception from ParseRangeSpec stops the loop
        /// with the earlier extents already added.
        /// </summary>
        internal static void SplitRangeList(string cutoffs, ArrayList ret)
        {
            string[] list = cutoffs.Split(new char[] {','});
            for (int i = 0; i < list.Length; i++) {
                string item = list[i].Trim();
                if (item.Length > 0) {
                    Extent cutoff = ParseRangeSpec(item);
                    ret.Add(cutoff);
                }
            }
        }

        /// <summary>
        /// Returns the first run of digits found anywhere in the text, or 1 when there is none.
        /// Signs are not digits, so "r-3" and "r3" both give 3, and "r12c4" gives 12.
        /// </summary>
        private static int ParseLeadingNumber(string value)
        {
            bool start = false;
            int startIndex = 0;

            int lastIndex = value.Length;
            int i = 0;
            for (; i < value.Length; i++) {
                if ((value[i] >= '0') && (value[i] <= '9')) {
                    if (!start) {
                        start = true;
                        startIndex = i;
                    }
                    lastIndex = i;
                } else if (start) {
                    break;
                }
                
            }
            int ret = 1;
            if (start) ret = Int32.Parse(value.Substring(startIndex, (lastIndex - startIndex + 1)));
            return ret;
        }

        /// <summary>
        /// Looks for a run of R, digits, C, digits and converts both numbers from 1-based to
        /// 0-based. Both outputs stay 0 when no complete run is found, as with "r[1]c[2]", where
        /// each bracket ends a run early. Any other non-digit character, or the final digit of the
        /// text, ends a run and resets the scan, so when several runs appear the last complete one
        /// wins.
        /// </summary>
        internal static void ParseRowColumn(string cutoff, out int row, out int col)
        {
            row = 0;
            col = 0;
            int rowPos = -1;
            int colPos = -1;
            int endPos = -1;
            for (int j = 0; j < cutoff.Length; j++) {
                char ch = cutoff[j];
                if ((ch == 'R') || (ch == 'r'))
                    rowPos = j;
                else if ((ch == 'C') || (ch == 'c'))
                    colPos = j;
                else if ((ch >= '0') && (ch <= '9')) {
                    // The run end is set one past the last digit only when the digits reach the
                    // end of the text.
                    if (j == cutoff.Length - 1)
                        endPos = j + 1;
                }
                else
                    endPos = j;

                // Requires at least one digit between R and C and at least one after C; for
                // example, "r2c3" gives row 1 and column 2.
                if ((rowPos != -1) && (colPos - rowPos > 1) && (endPos - colPos > 1)) {
                    row = int.Parse(cutoff.Substring(rowPos + 1, colPos - rowPos - 1)) - 1;
                    col = int.Parse(cutoff.Substring(colPos + 1, endPos - colPos - 1)) - 1;
                }
                if (endPos != -1) {
                    rowPos = -1;
                    colPos = -1;
                    endPos = -1;
                }
            }
        }
    }
}
