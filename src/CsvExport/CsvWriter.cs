/*
 * Writes one sheet of a workbook to a stream as delimited text, using the delimiter, quoting mode
 * and encoding from CsvOptions. WriteCsv builds the writer, hands it to WriteSheet, flushes it,
 * and then makes one of two workbook calls chosen by GetCompressed(). WriteSheet walks the stored
 * rows in order and fills skipped rows and columns with placeholder output. It formats each
 * non-blank cell with its number format, quotes it as the options require, and in evaluation mode
 * appends a notice at the end.
 */
using System;
using System.IO;
using App.Sequencing;
using App.Spreadsheet;
using bhy;
using bsb;
using CellRuns;
using Cells4;
using Config2;
using Evaluation2;
using Licensing;
using Masking;
using Options5;
using Spreadsheet5;
using Platform;

namespace CsvExport
{
	internal class CsvWriter
	{
		internal static void WriteCsv(Stream stream, Metadata7.Workbook2 workbook, CsvOptions options)
		{
			// The options' encoding is used only when isDefaultEncoding is false. The writer is
			// flushed but not disposed, so the stream is not closed here.
			StreamWriter writer = options.isDefaultEncoding ? new StreamWriter(stream) : new StreamWriter(stream, options.GetEncoding());
			CsvOptions csvOptions = options;
			WriteSheet(writer, workbook.Worksheets(), csvOptions);
			writer.Flush();
			if (options.GetCompressed())
			{
				workbook.ker();
				return;
			}
			workbook.kes();
		}

		private static void WriteSheet(StreamWriter writer, Runtime2.Workbook2 workbook, CsvOptions options)
		{
			PlaceholderOptions placeholderOptions = workbook.GetWorkbook().GetSettings().GetNumberFormats().FormatContext();
			string delimiter = options.GetDelimiterText();
			string emptyField;
			// In Always mode an empty field is this flag string plus the delimiter; in other modes
			// it is the bare delimiter.
			if (options.GetQuoteKind() == QuoteKind.Always)
			{
				emptyField = FeatureFlags.atbh(740496) + delimiter;
			}
			else
			{
				emptyField = delimiter;
			}
			Worksheet2 worksheet;
			// In evaluation mode the first sheet is always exported, whatever ActiveIndex() returns.
			if (LicenseLoader.GetStatus() == LicenseStatus.Evaluation)
			{
				worksheet = workbook.GetSheet(0).SheetData();
			}
			else
			{
				worksheet = workbook.GetSheet(workbook.ActiveIndex()).SheetData();
			}
			int column = 0;
			int previousRow = -1;
			// A negative column capacity is treated as 0, so no trailing padding is written.
			int columnCount = worksheet.GetColumnCapacity();
			if (columnCount < 0)
			{
				columnCount = 0;
			}
			RunCollection rows = worksheet.CellStore();
			for (int index = 0; index < rows.Count; index++)
			{
				EventList row = rows.RunAt(index);
				// One flag string is written for each row number missing between stored rows.
				// Since previousRow starts at -1, a first row at index 3 produces 3 writes.
				for (int i = 0; i < row.trackIndex - previousRow - 1; i++)
				{
					writer.Write(FeatureFlags.atbh(740504));
				}
				column = 0;
				for (int cellIndex = 0; cellIndex < row.EventCount(); cellIndex++)
				{
					Cell cell = row.GetEventAt(cellIndex);
					// Blank cells write nothing here; their columns are filled later by gap or
					// trailing padding.
					if (cell.GetValueKind() != CellKind.Blank)
					{
						if (column > 0)
						{
							writer.Write(delimiter);
						}
						// Missing columns are filled with empty fields. With cells at columns 0
						// and 3, "a" then "b" yields "a,,,b": a delimiter, two empty fields, and
						// then b.
						if (cell.GetColumn() > column)
						{
							while (column < cell.GetColumn())
							{
								writer.Write(emptyField);
								column++;
							}
						}
						column++;
						object rawValue = cell.GetRawValue();
						string text;
						if (rawValue == null)
						{
							text = "";
						}
						else
						{
							MaskBuffer formatted = cell.GetNumberFormat().FormatObject(placeholderOptions, rawValue);
							// Masked results are replaced by this fixed flag string instead of the
							// formatted text.
							if (formatted.IsMasked())
							{
								text = FeatureFlags.atbh(740512);
							}
							else
							{
								text = formatted.FormatText(0, true);
							}
						}
						bool quote = false;
						switch (options.GetQuoteKind())
						{
						case QuoteKind.Minimal:
							// Minimal mode quotes non-empty text that contains a quote, a newline
							// or the delimiter. LeadingOnly below differs only in checking for a
							// quote as the first character.
							if (text.Length > 0 && !(quote = (text.IndexOf('"') > -1)) && !(quote = (text.IndexOf('\n') > -1)))
							{
								quote = (text.IndexOf(delimiter) > -1);
							}
							break;
						case QuoteKind.Always:
							quote = true;
							break;
						case QuoteKind.LeadingOnly:
							if (text.Length > 0 && !(quote = (text[0] == '"')) && !(quote = (text.IndexOf('\n') > -1)))
							{
								quote = (text.IndexOf(delimiter) > -1);
							}
							break;
						}
						if (quote)
						{
							// Before the text is wrapped in double quotes, occurrences of one flag
							// string inside it are replaced by another.
							string quoted = text.Replace(FeatureFlags.atbh(741026), FeatureFlags.atbh(741032));
							quoted = '"' + quoted + '"';
							writer.Write(quoted);
						}
						else
						{
							writer.Write(text);
						}
					}
				}
				// Rows shorter than the column capacity are padded with a delimiter and then one
				// empty field per remaining column; Always mode then adds one more flag string.
				if (column < columnCount)
				{
					writer.Write(delimiter);
					while (column < columnCount)
					{
						writer.Write(emptyField);
						column++;
					}
					if (options.GetQuoteKind() == QuoteKind.Always)
					{
						writer.Write(FeatureFlags.atbh(741040));
					}
				}
				writer.Write(FeatureFlags.atbh(741048));
				// Recording the row index lets the next stored row work out how many missing rows
				// to fill.
				previousRow = row.trackIndex;
			}
			// In evaluation mode a notice built from the default value and the current year is
			// written after the last row.
			if (LicenseLoader.GetStatus() == LicenseStatus.Evaluation)
			{
				string notice = FeatureFlags.atbh(741056) + WorkbookUtilities.GetDefaultValue() + FeatureFlags.atbh(741116) + DateTime.Now.Year + FeatureFlags.atbh(741758);
				writer.Write(notice);
			}
		}
	}
}
