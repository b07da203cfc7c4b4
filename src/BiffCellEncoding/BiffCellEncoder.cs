/*
 * Turns the display and result texts of a CellValue into byte arrays and stores them back on the
 * value. EncodeCellRecord is the entry point. It first finds the anchor cell among the value's
 * Extent ranges and keeps it in rowIndex and columnIndex. MaxRowIndex and MaxColumnIndex hand that
 * anchor to every formula evaluation, so the anchor has to be set before any text is encoded.
 * Texts starting with '=' go to the book's formula service. Other texts are routed by DataType
 * through EncodeValue to the list, date or number encoders, each of which builds a tag byte
 * followed by its payload.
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

namespace BiffCellEncoding
{
	internal class BiffCellEncoder
	{
		/// <summary>
		/// Row of the anchor cell from the last EncodeCellRecord call; it is reset to 1048575 at
		/// each call and lowered to the smallest RowStart found.
		/// </summary>
		private int rowIndex;

		/// <summary>
		/// Start column of the Extent that supplied rowIndex, not the smallest column overall; it
		/// is reset to 16383 at each call.
		/// </summary>
		private int columnIndex;

		private Sheet sheet;

		/// <summary>
		/// Message carried by the FormulaExceptions raised when a date or number text can't be
		/// encoded.
		/// </summary>
		private string invalidValueMessage;

		internal BiffCellEncoder(Sheet sheet)
		{
			// Until EncodeCellRecord runs, the anchor reports these maximum indexes to formula
			// evaluation.
			this.rowIndex = 1048575;
			this.columnIndex = 16383;
			this.invalidValueMessage = FeatureFlags.atbh(741794);
			this.sheet = sheet;
		}

		[SpecialName]
		internal int MaxRowIndex()
		{
			return this.rowIndex;
		}

		[SpecialName]
		internal int MaxColumnIndex()
		{
			return this.columnIndex;
		}

		internal void EncodeCellRecord(CellValue value)
		{
			// A clean value needs no encoding, so its byte fields and the anchor are left
			// untouched.
			if (value.IsClean())
			{
				return;
			}
			this.rowIndex = 1048575;
			this.columnIndex = 16383;
			int rangeCount = 0;
			// Ranges that are not Extent are ignored. Because the test is a strict '<', ties on
			// RowStart keep the first Extent seen: extents at (4,7) and then (4,2) leave the
			// anchor at row 4, column 7.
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
			// Without any Extent there is no anchor, so nothing is encoded and both byte fields
			// keep their previous contents.
			if (rangeCount == 0)
			{
				return;
			}
			byte[] displayBytes = null;
			// Display bytes are built only for a DataType other than AnyValue that has either
			// non-empty DisplayText or existing DisplayBytes. Existing bytes take precedence and
			// are written back unchanged.
			if (value.DataType() != DataType.AnyValue && ((value.DisplayText() != null && value.DisplayText() != "") || value.DisplayBytes() != null))
			{
				if (value.DisplayBytes() != null)
				{
					displayBytes = value.DisplayBytes();
				}
				else if (value.DataType() != DataType.List && value.DisplayText()[0] == '=')
				{
					// A display formula for any type other than List is evaluated here at the
					// anchor. List texts starting with '=' instead reach EncodeList through
					// EncodeValue.
					displayBytes = this.sheet.Book().GetFormulaService().EvaluateToBytes(value.DisplayText(), this.MaxRowIndex(), this.MaxColumnIndex(), ArgumentClass.Value, BorderStyle2.None, true, false);
				}
				else
				{
					displayBytes = this.EncodeValue(value, 1);
				}
				value.DisplayBytes(displayBytes);
			}
			byte[] resultBytes = null;
			// Result bytes are produced only for the Between and NotBetween kinds, and not for
			// List, Custom or AnyValue types. If neither ResultBytes nor ResultText is set,
			// ResultBytes is stored as null.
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
						// Result formulas pass BorderStyle2.Thin, whereas display formulas pass
						// BorderStyle2.None.
						resultBytes = this.sheet.Book().GetFormulaService().EvaluateToBytes(value.ResultText(), this.MaxRowIndex(), this.MaxColumnIndex(), ArgumentClass.Value, BorderStyle2.Thin, true, false);
					}
					else
					{
						resultBytes = this.EncodeValue(value, 2);
					}
				}
				value.ResultBytes(resultBytes);
			}
		}

		/// <summary>
		/// A part of 1 selects DisplayText and any other part selects ResultText. The text is then
		/// dispatched by DataType, and types not listed in the switch, such as Custom, give null.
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
			// A null text, or one equal to this flag string, yields a 13-byte array holding tag 43
			// followed by twelve zero bytes, instead of throwing.
			if (text == null || text == FeatureFlags.atbh(741886))
			{
				byte[] errorReference = new byte[13];
				errorReference[0] = 43;
				return errorReference;
			}
			// An empty text is rejected with InvalidArgument, whereas a null text is not.
			if (text == "")
			{
				throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.atbh(741902));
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
		/// A non-formula list becomes tag 23, then a 2-byte character count, then the UTF-16 text
		/// with commas turned into NUL separators. For example "a,b" gives 3 characters and 6 text
		/// bytes, so the array is 9 bytes long.
		/// </summary>
		private byte[] EncodeList(string text)
		{
			byte[] encoded = null;
			if (text[0] == '=')
			{
				encoded = this.sheet.Book().GetFormulaService().EvaluateToBytes(text, this.MaxRowIndex(), this.MaxColumnIndex(), ArgumentClass.Value, BorderStyle2.None, true, false);
			}
			else
			{
				text = text.Replace(',', '\0');
				byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
				encoded = new byte[3 + bytes.Length];
				encoded[0] = 23;
				// Only the first two of the four bytes that BitConverter gives for the character
				// count are kept.
				Array.Copy(BitConverter.GetBytes(text.Length), 0, encoded, 1, 2);
				Array.Copy(bytes, 0, encoded, 3, bytes.Length);
			}
			return encoded;
		}

		/// <summary>
		/// With timeOnly the date part is dropped and the serial is the seconds since midnight over
		/// 86400: 06:00:00 gives 21600/86400 = 0.25. Otherwise the workbook's 1904 setting selects
		/// the base used for serial dates.
		/// </summary>
		private byte[] EncodeDate(string text, bool timeOnly)
		{
			if (text != null && text.Length != 0)
			{
				byte[] encoded = null;
				if (text[0] == '=')
				{
					// The leading '=' is removed, and the rest is trimmed and upper-cased before
					// evaluation.
					text = text.Substring(1).Trim().ToUpper();
					return this.sheet.Book().GetFormulaService().EvaluateToBytes(text, this.MaxRowIndex(), this.MaxColumnIndex(), ArgumentClass.Value, BorderStyle2.None, true, false);
				}
				try
				{
					// DateTime.Parse follows the current culture. Any failure inside this try,
					// including the serial conversion, is rethrown as an InvalidFormat
					// FormulaException.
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
					// A comparison against double.Epsilon passes only when the serial has no
					// fractional part. Whole serials from 0 to 65535 fit the 3-byte form (tag 30
					// plus a ushort); every other serial takes 9 bytes (tag 31 plus the 8-byte
					// double).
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
		/// Numbers use the same 3-byte and 9-byte forms as dates. "42" gives tag 30 followed by 42
		/// as a ushort, while "70000", "-1" and "2.5" each give tag 31 followed by the double.
		/// </summary>
		private byte[] EncodeNumber(string text)
		{
			byte[] encoded = null;
			if (text[0] == '=')
			{
				return this.sheet.Book().GetFormulaService().EvaluateToBytes(text, this.MaxRowIndex(), this.MaxColumnIndex(), ArgumentClass.Value, BorderStyle2.Thin, true, false);
			}
			// The text is checked with IsLocalizedNumber but parsed with the invariant culture, so
			// it has to pass both steps.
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
