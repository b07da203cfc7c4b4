using System;
using System.Text;
using Codes3;
using Errors2;
using DateSerialization;

namespace App.Spreadsheet3
{
    /// <summary>
    /// Static helpers for cell addresses ("B3" is row 2, column 1, both zero-based) and for
    /// converting between dates and serial numbers.
    /// </summary>
    internal class SpreadsheetUtils
    {
        private static string primaryText;
        private static string secondaryText;
        private static string tertiaryText;

        /// <summary>
        /// The 1904 flag picks the date system, as in DateConverter.FromSerial.
        /// </summary>
        internal static DateTime DoubleToDate(double serial, bool use1904)
        {
            return DateConverter.FromSerial(serial, use1904);
        }

        /// <summary>
        /// A date before the epoch of the chosen system gives -1.
        /// </summary>
        internal static double DateToDouble(DateTime date, bool use1904)
        {
            return DateConverter.ToSerial(date, use1904);
        }

        /// <summary>
        /// Column 0 is "A", 25 is "Z", 26 is "AA".
        /// </summary>
        internal static string ToColumnLetters(int column)
        {
            if (column < 0)
            {
                throw new FormulaException(ErrorCode.InvalidArgument, "column index must not be negative");
            }
            StringBuilder builder = new StringBuilder();
            column++;
            while (column > 0)
            {
                int digit = (column - 1) % 26;
                builder.Insert(0, (char)('A' + digit));
                column = (column - 1) / 26;
            }
            return builder.ToString();
        }

        /// <summary>
        /// Letters are read case-insensitively; "A" gives 0 and "AA" gives 26.
        /// </summary>
        internal static int ParseColumnLetters(string letters)
        {
            if (letters == null || letters.Length == 0)
            {
                throw new FormulaException(ErrorCode.InvalidArgument, "column name is empty");
            }
            int column = 0;
            for (int i = 0; i < letters.Length; i++)
            {
                char ch = char.ToUpperInvariant(letters[i]);
                if (ch < 'A' || ch > 'Z')
                {
                    throw new FormulaException(ErrorCode.InvalidArgument, "invalid column name: " + letters);
                }
                column = column * 26 + (ch - 'A' + 1);
            }
            return column - 1;
        }

        internal static string FormatCellAddress(int row, int column)
        {
            return ToColumnLetters(column) + (row + 1).ToString();
        }

        /// <summary>
        /// Reads an address such as "B3" or "$B$3" into a zero-based row and column.
        /// </summary>
        internal static void ParseCellAddress(string address, out int row, out int column)
        {
            if (address == null)
            {
                throw new FormulaException(ErrorCode.InvalidArgument, "cell name is empty");
            }
            string text = address.Replace("$", "").Trim();
            int position = 0;
            while (position < text.Length && char.IsLetter(text[position]))
            {
                position++;
            }
            int number;
            if (position == 0 || position == text.Length || !int.TryParse(text.Substring(position), out number) || number < 1)
            {
                throw new FormulaException(ErrorCode.InvalidArgument, "invalid cell name: " + address);
            }
            column = ParseColumnLetters(text.Substring(0, position));
            row = number - 1;
        }

        /// <summary>
        /// Folder that replaces the 0x06 marker of an external link path; null when none is known.
        /// </summary>
        internal static string GetPrimaryText()
        {
            return primaryText;
        }

        /// <summary>
        /// Folder that replaces the 0x08 marker of an external link path; null when none is known.
        /// </summary>
        internal static string GetSecondaryText()
        {
            return secondaryText;
        }

        /// <summary>
        /// Folder that replaces the 0x07 marker of an external link path; null when none is known.
        /// </summary>
        internal static string GetTertiaryText()
        {
            return tertiaryText;
        }
    }
}
