/*
 * Represents one run of a page header or footer: a kind, an optional format and, for text runs,
 * the text. ParseSegments scans the code string from left to right. It flushes literal text as
 * Text runs, adds field runs such as page number or date with the current format, and applies
 * formatting codes to a format copied from the book's default font, handing the quoted font part
 * to ApplyFontSpec. ExportContext later indexes the formats of the returned runs.
 */
namespace HeaderFooter
{
    using afi;
    using Metadata7;
    using App.Formatting2;
    using Config2;
    using Errors2;
    using Codes3;
    using k;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public class HeaderFooterSegment
    {
        private RunKind kind;
        /// <summary>
        /// Null for runs made before the first formatting code. The same object can be shared by
        /// several runs.
        /// </summary>
        internal CellFormat format;
        private string text;

        public RunKind Kind()
        {
            return this.kind;
        }

        public CellFormat Format()
        {
            return this.format;
        }

        /// <summary>
        /// The run's format under the name the page setup uses to give format-less runs the
        /// default one.
        /// </summary>
        internal CellFormat arcl
        {
            get { return this.format; }
            set { this.format = value; }
        }

        public string Text()
        {
            return this.text;
        }

        internal HeaderFooterSegment(RunKind kind, CellFormat format, string text)
        {
            this.kind = kind;
            this.format = format;
            this.text = text;
        }

        /// <summary>
        /// Splits a header or footer string on '&amp;' codes. Returns null for null or empty input,
        /// otherwise a list that may be empty. A formatting code that follows text starts a fresh
        /// copy of the book's GetDefaultFont() format instead of changing the one earlier runs hold, so each
        /// run starts from defaults. For example, "&amp;Bx&amp;Iy" gives a bold "x" and an italic,
        /// not bold, "y". Consecutive codes such as "&amp;B&amp;I" build one format.
        /// </summary>
        internal static ArrayList ParseSegments(Workbook2 book, string source)
        {
            CellFormat format = null;
            bool isCommand = false;
            int segmentStart = 0;
            bool formatOpen = false;
            bool needsFormat = false;
            if ((source != null) && (source != ""))
            {
                ArrayList list = new ArrayList();
                int index = 0;
                while (index < source.Length)
                {
                    isCommand = false;
                    if (source[index] != '&')
                    {
                        formatOpen = false;
                        index++;
                        continue;
                    }
                    // An '&' at the very end is stepped over and stays as literal text in the
                    // final run, so "ab&" gives the text "ab&".
                    if ((index + 1) >= source.Length)
                    {
                        index++;
                        continue;
                    }
                    // The quote, digits 1 to 9, and B, E, I, K, S, U, X and Y are formatting codes
                    // that need a format. '&' and the field letters add a run or a literal and
                    // close the format. Any other character is not a code.
                    switch (source[index + 1])
                    {
                        case '"':
                        case '1':
                        case '2':
                        case '3':
                        case '4':
                        case '5':
                        case '6':
                        case '7':
                        case '8':
                        case '9':
                        case 'B':
                        case 'E':
                        case 'I':
                        case 'K':
                        case 'S':
                        case 'U':
                        case 'X':
                        case 'Y':
                            needsFormat = true;
                            index++;
                            isCommand = true;
                            break;

                        case '&':
                        case 'A':
                        case 'D':
                        case 'F':
                        case 'G':
                        case 'N':
                        case 'P':
                        case 'T':
                        case 'Z':
                            index++;
                            isCommand = true;
                            needsFormat = false;
                            formatOpen = false;
                            break;

                        default:
                            index++;
                            isCommand = false;
                            needsFormat = false;
                            formatOpen = false;
                            break;
                    }
                    if (!isCommand)
                    {
                        if ((index - 1) > segmentStart)
                        {
                            list.Add(new HeaderFooterSegment(RunKind.Text, format, source.Substring(segmentStart, (index - 1) - segmentStart)));
                            index++;
                            segmentStart = index;
                            continue;
                        }
                        index++;
                        continue;
                    }
                    // Text up to the '&' is flushed with the format that was in force before this
                    // code takes effect.
                    if ((index - 1) > segmentStart)
                    {
                        list.Add(new HeaderFooterSegment(RunKind.Text, format, source.Substring(segmentStart, (index - 1) - segmentStart)));
                    }
                    if (needsFormat)
                    {
                        if (format == null)
                        {
                            format = new CellFormat(book.Worksheets(), null, false);
                            format.CopyFrom(book.Worksheets().GetDefaultFont());
                        }
                        else if (!formatOpen)
                        {
                            format = new CellFormat(book.Worksheets(), null, false);
                            format.CopyFrom(book.Worksheets().GetDefaultFont());
                        }
                        formatOpen = true;
                    }
                    // Formatting codes reach this switch only after the block above, so format is
                    // not null in those cases.
                    switch (source[index])
                    {
                        case 'A':
                            list.Add(new HeaderFooterSegment(RunKind.SheetName, format, null));
                            break;

                        case 'B':
                            format.SetBold(true);
                            break;

                        case 'D':
                            list.Add(new HeaderFooterSegment(RunKind.Date, format, null));
                            break;

                        case 'E':
                            format.SetNumberFormat(UnderlineStyle.Double);
                            break;

                        case 'F':
                            list.Add(new HeaderFooterSegment(RunKind.FileName, format, null));
                            break;

                        case 'G':
                            list.Add(new HeaderFooterSegment(RunKind.Picture, format, null));
                            break;

                        case 'I':
                            format.SetItalic(true);
                            break;

                        // Six characters must follow K, two hex digits each for red, green and
                        // blue, or a FormulaException is thrown. If the digits fail to parse, the
                        // color stays unchanged, but the six characters are still skipped.
                        case 'K':
                            if ((index + 6) >= source.Length)
                            {
                                throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.atbh(615758));
                            }
                            try
                            {
                                int red = int.Parse(source.Substring(index + 1, 2), NumberStyles.HexNumber);
                                int green = int.Parse(source.Substring(index + 3, 2), NumberStyles.HexNumber);
                                int blue = int.Parse(source.Substring(index + 5, 2), NumberStyles.HexNumber);
                                format.SetColor(Color.FromArgb(red, green, blue));
                            }
                            catch
                            {
                            }
                            index += 6;
                            break;

                        case 'N':
                            list.Add(new HeaderFooterSegment(RunKind.PageCount, format, null));
                            break;

                        case 'P':
                            list.Add(new HeaderFooterSegment(RunKind.PageNumber, format, null));
                            break;

                        case 'S':
                            format.SetDefaultWrap(true);
                            break;

                        case 'T':
                            list.Add(new HeaderFooterSegment(RunKind.Time, format, null));
                            break;

                        case 'U':
                            format.SetNumberFormat(UnderlineStyle.Single);
                            break;

                        case 'X':
                            format.SetPositiveTint(true);
                            break;

                        case 'Y':
                            format.SetNegativeTint(true);
                            break;

                        case 'Z':
                            list.Add(new HeaderFooterSegment(RunKind.FilePath, format, null));
                            break;

                        case '&':
                            break;

                        // Reads up to the closing quote or the end of the string. Without a
                        // closing quote, the font spec runs to the end and no trailing text run is
                        // added, because segmentStart then lies past the length.
                        case '"':
                        {
                            index++;
                            segmentStart = index;
                            while (index < source.Length)
                            {
                                if (source[index] == '"')
                                {
                                    break;
                                }
                                index++;
                            }
                            if ((index - segmentStart) >= 0)
                            {
                                string fontSpec = source.Substring(segmentStart, index - segmentStart);
                                ApplyFontSpec(format, fontSpec);
                            }
                            break;
                        }
                        // Only digits 1 to 9 reach this branch. The run of digits becomes the font
                        // size, and index is stepped back to its last digit, so "&12Title" sets
                        // size 12 and leaves "Title" as text.
                        default:
                            segmentStart = index;
                            index++;
                            while (index < source.Length)
                            {
                                if (!char.IsDigit(source[index]))
                                {
                                    break;
                                }
                                index++;
                            }
                            format.SetWholeFontSize(int.Parse(source.Substring(segmentStart, index - segmentStart)));
                            index--;
                            break;
                    }
                    // After '&&', index sits on the second '&', which then starts the next text
                    // run, so "a&&b" gives the runs "a" and "&b".
                    if ((index < source.Length) && (source[index] == '&'))
                    {
                        segmentStart = index;
                    }
                    else
                    {
                        segmentStart = index + 1;
                    }
                    index++;
                }
                // Adds any text after the last code as a final run with the current format.
                if ((index > segmentStart) && (segmentStart < source.Length))
                {
                    list.Add(new HeaderFooterSegment(RunKind.Text, format, source.Substring(segmentStart, index - segmentStart)));
                }
                return list;
            }
            return null;
        }

        /// <summary>
        /// Text before the first comma is the font name, and with no comma the whole spec is the
        /// name. The rest is split on single spaces, and each token is compared with six strings
        /// from FeatureFlags.atbh: two turn on bold, two turn on italic, two clear both, and other
        /// tokens are ignored. Nothing is applied when the FeatureFlags.atbg(23372) check is true.
        /// </summary>
        private static void ApplyFontSpec(CellFormat format, string spec)
        {
            if (!FeatureFlags.atbg(23372))
            {
                int index = spec.IndexOf(',');
                if (index == -1)
                {
                    format.ApplyFontName(spec);
                }
                else
                {
                    format.ApplyFontName(spec.Substring(0, index));
                    spec = spec.Substring(index + 1);
                    char[] separator = new char[] { ' ' };
                    string[] tokens = spec.Split(separator);
                    for (int i = 0; i < tokens.Length; i++)
                    {
                        string token = tokens[i];
                        if ((token == FeatureFlags.atbh(615850)) || (token == FeatureFlags.atbh(615862)))
                        {
                            format.SetBold(true);
                        }
                        else if ((token == FeatureFlags.atbh(615870)) || (token == FeatureFlags.atbh(615886)))
                        {
                            format.SetItalic(true);
                        }
                        else if ((token == FeatureFlags.atbh(615894)) || (token == FeatureFlags.atbh(615912)))
                        {
                            format.SetItalic(false);
                            format.SetBold(false);
                        }
                    }
                }
            }
        }
    }
}
