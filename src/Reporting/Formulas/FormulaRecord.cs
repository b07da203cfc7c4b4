/*
 * Fills record 637 with text and its formatting runs. The payload is a leading byte 1, the text as
 * a length-prefixed string, a 4-byte run count, and then 4 bytes per run: a 2-byte start index and
 * a 2-byte position in the workbook's Fonts list.
 */
using System;
using CellFormat = App.Formatting2.CellFormat;
using ColumnInfo = Spreadsheet.Columns.ColumnInfo;
using FeatureFlags = Config2.FeatureFlags;
using PacketBase = bpa.PacketBase;
using RecordSerializer = Records9.RecordSerializer;
using TextContent = Shapes2.TextContent;

namespace Reporting.Formulas
{
	internal class FormulaRecord : PacketBase
	{
		internal FormulaRecord()
		{
			this.lht = 637;
		}

		internal void WriteFormula(TextContent content, Metadata7.Workbook2 workbook)
		{
			if (FeatureFlags.atbg(17896))
			{
				int num = 0;
				if (content.GetTextRuns() != null)
				{
					num = content.GetTextRuns().Count;
				}
				else
				{
					num = 1;
				}
				if (content.GetText() != null)
				{
					// For the text "ab" with 3 runs the buffer is 5 + 4 + 4 + 12 = 25 bytes. A
					// null text leaves room for an empty prefixed string.
					this.lhs = new byte[5 + content.GetText().Length * 2 + 4 + num * 4];
				}
				else
				{
					this.lhs = new byte[5 + 4 + num * 4];
				}
				this.lhs[0] = 1;
				int num2 = 1;
				RecordSerializer.WritePrefixedString(this.lhs, ref num2, content.GetText());
				Array.Copy(BitConverter.GetBytes(num), 0, this.lhs, num2, 4);
				num2 += 4;
				// Without runs, a single run at start 0 is written, using the font found for the
				// value from GetFontSize.
				if (content.GetTextRuns() == null)
				{
					int num3 = content.GetFontSize();
					Array.Copy(BitConverter.GetBytes(0), 0, this.lhs, num2, 2);
					num2 += 2;
					int value = this.FindFormatIndex(num3, workbook.Worksheets());
					Array.Copy(BitConverter.GetBytes(value), 0, this.lhs, num2, 2);
					num2 += 2;
					return;
				}
				for (int i = 0; i < num; i++)
				{
					ColumnInfo column = (ColumnInfo)content.GetTextRuns()[i];
					int num4 = column.GetStartIndex();
					int num5 = column.GetStyle().GetSourceIndex();
					int value2 = this.FindFormatIndex(num5, workbook.Worksheets());
					Array.Copy(BitConverter.GetBytes(num4), 0, this.lhs, num2, 2);
					num2 += 2;
					Array.Copy(BitConverter.GetBytes(value2), 0, this.lhs, num2, 2);
					num2 += 2;
				}
			}
		}

		/// <summary>
		/// Returns the position in Fonts whose source index equals sourceIndex, or -1; the 2-byte
		/// copy writes -1 as 0xFFFF on little-endian platforms.
		/// </summary>
		private int FindFormatIndex(int sourceIndex, Runtime2.Workbook2 workbook)
		{
			for (int i = 0; i < workbook.Fonts().Count; i++)
			{
				CellFormat format = (CellFormat)workbook.Fonts()[i];
				if (sourceIndex == format.GetSourceIndex())
				{
					return i;
				}
			}
			return -1;
		}
	}
}
