/*
 * Encodes a CellValue's display and result texts into byte arrays and stores them on the value.
 * EncodeLegacyCellRecord picks the anchor cell from the value's Extent ranges and keeps it in
 * rowIndex and columnIndex. LegacyMaxRowIndex and LegacyMaxColumnIndex pass that anchor to every
 * formula evaluation, so the anchor is set before any text is encoded. Texts starting with '=' go
 * to the book's formula service; the rest are routed by DataType through EncodeValue to the list,
 * date or number encoders, each writing a tag byte and its payload. Here, lists carry a one-byte
 * character count and a flag byte, and the null-text marker is 9 bytes long.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using App.Spreadsheet;
using App.Spreadsheet3;
using ayp;
using bph;
using cet;
using Codes3;
using Config2;
using Errors2;
using Geometry3;
using Spreadsheet3;
using Spreadsheet8;

namespace BiffLegacyCellEncoding
{
	internal class BiffCellEncoderLegacy
	{
		/// <summary>
		/// Anchor row: 1048575 after each reset, then the smallest RowStart among the value's
		/// Extent ranges.
		/// </summary>
		private int rowIndex;

		/// <summary>
		/// Start column of the Extent that set rowIndex, not the smallest column overall.
		/// </summary>
		private int columnIndex;

		private Sheet sheet;

		/// <summary>
		/// Message for the FormulaExceptions raised on date or number text that can't be encoded.
		/// </summary>
		private string invalidValueMessage;

		internal BiffCellEncoderLegacy(Sheet sheet)
		{
			// Before the first EncodeLegacyCellRecord call, formula evaluation sees these maximum
			// indexes as the anchor.
			this.rowIndex = 1048575;
			this.columnIndex = 16383;
			this.invalidValueMessage = FeatureFlags.atbh(741994);
			this.sheet = sheet;
		}

		[SpecialName]
		internal int LegacyMaxRowIndex()
		{
			return this.rowIndex;
		}

		[SpecialName]
		internal int LegacyMaxColumnIndex()
		{
			return this.columnIndex;
		}

		internal void EncodeLegacyCellRecord(CellValue value)
		{
			// Clean values are skipped entirely, which leaves the anchor from any earlier call in
			// place.
			if (!value.IsClean())
			{
				this.rowIndex = 1048575;
				this.columnIndex = 16383;
				int rangeCount = 0;
				// Only Extent ranges count. Because of the strict '<', the first Extent on the
				// topmost row decides the column.
				for (int i = 0; i < value.Ranges().Count; i++)
				{
					object range = value.Ranges()[i];
					if (range is Extent)
					{
						Extent extent = (Extent)range;
						if (extent.RowStart < this.rowIndex)
						{
							this.rowIndex = extent.RowStart;
							this.columnIndex = extent.ColumnStart;
						}
						rangeCount++;
					}
				}
				// With no Extent range nothing is encoded, and the existing byte fields remain as
				// they are.
				if (rangeCount == 0)
				{
					return;
				}
				byte[] displayBytes = null;
				// AnyValue never gets display bytes. Otherwise either non-empty DisplayText or
				// existing DisplayBytes is needed, and existing bytes are reused as they are.
				if (value.DataType() != DataType.AnyValue && ((value.DisplayText() != null && value.DisplayText() != "") || value.DisplayBytes() != null))
				{
					if (value.DisplayBytes() != null)
					{
						displayBytes = value.DisplayBytes();
					}
					else if (value.DataType() != DataType.List && value.DisplayText()[0] == '=')
					{
						// Formulas for any type other than List are evaluated here; a List formula
						// is handled inside EncodeList.
						displayBytes = this.sheet.Book().GetFormulaService().EvaluateToBytes(value.DisplayText(), this.LegacyMaxRowIndex(), this.LegacyMaxColumnIndex(), ArgumentClass.Value, BorderStyle2.None, true, false);
					}
					else
					{
						displayBytes = this.EncodeValue(value, 1);
					}
					value.DisplayBytes(displayBytes);
				}
				byte[] resultBytes = null;
				// Only Between and NotBetween kinds, outside the List, Custom and AnyValue types,
				// get result bytes. If both ResultBytes and ResultText are null, ResultBytes is
				// set to null.
				if ((value.Alignment() == mt.DataType.Between || value.Alignment() == mt.DataType.NotBetween) && value.DataType() != DataType.List && value.DataType() != DataType.Custom && value.DataType() != DataType.AnyValue)
				{
					if (value.ResultBytes() != null)
					{
						resultBytes = value.ResultBytes();
					}
					else if (value.ResultText() != null)
					{
						if (value.ResultText()[0] == '=')
						{
							// Result formulas are evaluated with BorderStyle2.Thin rather than the
							// None used for display formulas.
							resultBytes = this.sheet.Book().GetFormulaService().EvaluateToBytes(value.ResultText(), this.LegacyMaxRowIndex(), this.LegacyMaxColumnIndex(), ArgumentClass.Value, BorderStyle2.Thin, true, false);
						}
						else
						{
							resultBytes = this.EncodeValue(value, 2);
						}
					}
					value.ResultBytes(resultBytes);
				}
			}
		}

		/// <summary>
		/// Part 1 reads DisplayText and other parts read ResultText. DataTypes missing from the
		/// switch, such as Custom, produce null.
		/// </summary>
		private byte[] EncodeValue(CellValue value, int part)
		{
			string text;
			if (part == 1)
			{
				text = value.DisplayText();
			}
			else
			{
				text = value.ResultText();
			}
			// Null text, or text equal to this flag string, returns a 9-byte array whose first
			// byte is 43 and whose other bytes are zero.
			if (text == null || text == FeatureFlags.atbh(742086))
			{
				byte[] errorReference = new byte[9];
				errorReference[0] = 43;
				return errorReference;
			}
			// Empty text throws InvalidArgument instead of producing a marker.
			if (text == "")
			{
				throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.atbh(742102));
			}
			switch (value.DataType())
			{
			case DataType.List:
				return this.EncodeList(text);
			case DataType.Date:
				return this.EncodeDate(text, false);
			case DataType.Time:
				return this.EncodeDate(text, true);
			case DataType.WholeNumber:
			case DataType.Decimal:
			case DataType.TextLength:
				return this.EncodeNumber(text);
			default:
				return null;
			}
		}

		/// <summary>
		/// Plain lists become tag 23, one byte holding the low byte of the character count, a flag
		/// byte 1, and the UTF-16 text with commas replaced by NUL. For example "a,b" gives [23, 3,
		/// 1] followed by 6 text bytes.
		/// </summary>
		private byte[] EncodeList(string text)
		{
			byte[] encoded = null;
			if (text[0] == '=')
			{
				encoded = this.sheet.Book().GetFormulaService().EvaluateToBytes(text, this.LegacyMaxRowIndex(), this.LegacyMaxColumnIndex(), ArgumentClass.Value, BorderStyle2.None, true, false);
			}
			else
			{
				text = text.Replace(',', '\0');
				byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
				encoded = new byte[3 + bytes.Length];
				encoded[0] = 23;
				encoded[1] = (byte)text.Length;
				encoded[2] = 1;
				Array.Copy(bytes, 0, encoded, 3, bytes.Length);
			}
			return encoded;
		}

		/// <summary>
		/// For time-only values, 18:00:00 gives 64800/86400 = 0.75. For dates, the serial comes
		/// from SpreadsheetUtils using the workbook's 1904 setting.
		/// </summary>
		private byte[] EncodeDate(string text, bool timeOnly)
		{
			if (text != null && text.Length != 0)
			{
				byte[] encoded = null;
				if (text[0] == '=')
				{
					// Formula text, including its '=', is passed to the formula service unchanged.
					return this.sheet.Book().GetFormulaService().EvaluateToBytes(text, this.LegacyMaxRowIndex(), this.LegacyMaxColumnIndex(), ArgumentClass.Value, BorderStyle2.None, true, false);
				}
				try
				{
					// A parse or conversion failure anywhere in this block surfaces as an
					// InvalidFormat FormulaException carrying invalidValueMessage.
					DateTime dateTime = DateTime.Parse(text);
					double serial;
					if (timeOnly)
					{
						serial = (double)(dateTime.Hour * 3600 + dateTime.Minute * 60 + dateTime.Second) / 86400.0;
					}
					else
					{
						serial = SpreadsheetUtils.DateToDouble(dateTime, this.sheet.Book().GetWorkbook().GetSettings().Is1904DateSystem());
					}
					// Only serials with no fraction pass this test. Whole serials in 0..65535
					// become tag 30 plus two bytes; larger, negative or fractional serials become
					// tag 31 plus 8 bytes.
					if (Math.Abs(serial - (double)((int)serial)) < double.Epsilon)
					{
						int whole = (int)serial;
						if (whole <= 65535 && whole >= 0)
						{
							encoded = new byte[3];
							encoded[0] = 30;
							Array.Copy(BitConverter.GetBytes((ushort)whole), 0, encoded, 1, 2);
						}
						else
						{
							encoded = new byte[9];
							encoded[0] = 31;
							Array.Copy(BitConverter.GetBytes(serial), 0, encoded, 1, 8);
						}
					}
					else
					{
						encoded = new byte[9];
						encoded[0] = 31;
						Array.Copy(BitConverter.GetBytes(serial), 0, encoded, 1, 8);
					}
				}
				catch
				{
					throw new FormulaException(ErrorCode.InvalidFormat, this.invalidValueMessage);
				}
				return encoded;
			}
			return null;
		}

		/// <summary>
		/// Examples: "100" becomes [30, then 100 as a ushort], while "65536" or "0.5" become tag 31
		/// followed by the double's 8 bytes.
		/// </summary>
		private byte[] EncodeNumber(string text)
		{
			byte[] encoded = null;
			if (text[0] == '=')
			{
				return this.sheet.Book().GetFormulaService().EvaluateToBytes(text, this.LegacyMaxRowIndex(), this.LegacyMaxColumnIndex(), ArgumentClass.Value, BorderStyle2.Thin, true, false);
			}
			// The text must pass the localized-number check before being parsed with the invariant
			// culture.
			if (!WorkbookUtilities.IsLocalizedNumber(text))
			{
				throw new FormulaException(ErrorCode.InvalidArgument, this.invalidValueMessage);
			}
			double number = double.Parse(text, CultureInfo.InvariantCulture);
			if (Math.Abs(number - (double)((int)number)) < double.Epsilon)
			{
				int whole = (int)number;
				if (whole <= 65535 && whole >= 0)
				{
					encoded = new byte[3];
					encoded[0] = 30;
					Array.Copy(BitConverter.GetBytes((ushort)whole), 0, encoded, 1, 2);
				}
				else
				{
					encoded = new byte[9];
					encoded[0] = 31;
					Array.Copy(BitConverter.GetBytes(number), 0, encoded, 1, 8);
				}
			}
			else
			{
				encoded = new byte[9];
				encoded[0] = 31;
				Array.Copy(BitConverter.GetBytes(number), 0, encoded, 1, 8);
			}
			return encoded;
		}
	}
}
