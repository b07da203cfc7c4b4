/*
 * Writes PDF syntax as bytes to a target stream. That covers raw text, operators ended with CRLF,
 * dictionary delimiters, name/value lines and escaped literal strings, plus shared formatting for
 * numbers, points, rectangles and colors. Name/value methods write nothing for null or empty
 * values. When an encryptor is set, string entries (ASCII, Unicode and dates) are encrypted and
 * written between angle brackets through WriteRawBytes. Otherwise they are written as
 * parenthesised escaped literals, or for dates as the formatted value.
 */
using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Globalization;
using Config2;
using Formatting2;
using Pdf.Security;

#pragma warning disable 1591

namespace Pdf.Writers
{
	
		internal class PdfWriter
		{
			private Stream target;

			/// <summary>
			/// Set through SetEncryptor. When it is null, the string-writing methods write plain
			/// literal strings.
			/// </summary>
			private EncryptionDictionary encryptor;

			
			public PdfWriter(Stream stream)
            {
                if (stream == null)
					{
						// A null target is rejected here, so the later writes use target without
						// checks.
						throw new ArgumentNullException(FeatureFlags.atbh(262042));
					}
					target = stream;
				
			}

			public Stream GetStream()
			{
				return target;
			}

			public void Close()
			{
				target.Close();
			}

			public void WriteByte(byte value)
			{
				target.WriteByte(value);
			}

			public void WriteRaw(string text)
			{
				for (int i = 0; i < text.Length; i++)
				{
					// Each char is cast to a byte, keeping only its low 8 bits, so only
					// single-byte characters come through unchanged.
					target.WriteByte((byte)text[i]);
				}
			}

			public void WriteRawBytes(byte[] bytes)
			{
				byte[] array = bytes;
				foreach (byte value in array)
				{
					// Each byte is written as the text from InvariantFormat.FormatIntPadded, with
					// no separator.
					WriteRaw(InvariantFormat.FormatIntPadded(value));
				}
			}

			public void WriteFormat(string format, object value)
			{
				WriteRaw(string.Format(format, value));
			}

			public void WriteFormat(string format, object value, object value2)
			{
				WriteRaw(string.Format(format, value, value2));
			}

			public void WriteBytes(byte[] bytes, int offset, int count)
			{
				target.Write(bytes, offset, count);
			}

			public void WriteOperator(string text)
			{
				WriteRaw(text);
				WriteRaw("\r\n");
			}

			public void WriteOperatorFormat(string format, object value)
			{
				WriteFormat(format, value);
				WriteRaw("\r\n");
			}

			public void WriteOperatorFormat(string format, object value, object value2)
			{
				WriteFormat(format, value, value2);
				WriteRaw("\r\n");
			}

			public void WriteNewLine()
			{
				// WriteLine ends its text with this single space, not with a line break.
				WriteRaw(" ");
			}

			public void WriteLine(string text)
			{
				WriteRaw(text);
				WriteNewLine();
			}

			public void WriteLineFormat(string format, object value)
			{
				WriteLine(string.Format(format, value));
			}

			public void WriteLineFormat(string format, object value, object value2)
			{
				WriteLine(string.Format(format, value, value2));
			}

			public void BeginDictionary()
			{
				WriteRaw("<<");
			}

			public void EndDictionary()
			{
				WriteRaw(">>");
			}

			public void WriteNameValue(string name, string value)
			{
				// Null or empty values write nothing at all, not even the name.
				if (value != null && !(value == string.Empty))
				{
					WriteRaw(name);
					WriteRaw(" ");
					WriteRaw(value);
					WriteRaw("\r\n");
				}
			}

			public void WriteEncryptedNameValue(string name, string value)
			{
				if (value != null && !(value == string.Empty))
				{
					WriteRaw(name);
					if (GetEncryptor() == null)
					{
						WriteRaw(" (");
						WriteEscapedText(value);
						WriteRaw(")\r\n");
						return;
					}
					WriteRaw(" <");
					// EncodeAsciiString resets the cipher from the current object key, so that key
					// must already be prepared for the object being written.
					byte[] bytes = GetEncryptor().EncodeAsciiString(value);
					WriteRawBytes(bytes);
					WriteRaw(">\r\n");
				}
			}

			public void WriteNameUnicodeValue(string name, string value)
			{
                if (FeatureFlags.atbg(13308))
                {
                    return;
                }
                if (value != null && !(value == string.Empty))
				{
					WriteRaw(name);
					if (GetEncryptor() == null)
					{
						WriteRaw(" (");
						// The bytes 254 and 255 mark big-endian UTF-16. Each char is then written
						// as its high byte and then its low byte, each escaped: A gives 00 41.
						WriteByte(254);
						WriteByte(byte.MaxValue);
						for (int i = 0; i < value.Length; i++)
						{
							int num = value[i];
							WriteEscapedByte((byte)((num >> 8) & 0xFF));
							WriteEscapedByte((byte)(num & 0xFF));
						}
						WriteRaw(")\r\n");
					}
					else
					{
						WriteRaw(" <");
						byte[] bytes = GetEncryptor().EncodeUnicodeString(value);
						WriteRawBytes(bytes);
						WriteRaw(">\r\n");
					}
				}
			}

			public void WriteNameRectangle(string name, RectangleF rectangle)
			{
				WriteNameValue(name, FormatRectangle(rectangle));
			}

			public void WriteNameDate(string name, DateTime date)
			{
				// DateTime.MinValue stands for no date and writes nothing.
				if (!(date == DateTime.MinValue))
				{
					if (GetEncryptor() == null)
					{
						string text = FormatDate(date);
						WriteNameValue(name, text);
						return;
					}
					string rawText = FormatDateRaw(date);
					WriteRaw(name);
					WriteRaw(" <");
					byte[] bytes = GetEncryptor().EncodeAsciiString(rawText);
					WriteRawBytes(bytes);
					WriteRaw(">\r\n");
				}
			}

			public void WriteNameInteger(string name, int value)
			{
				WriteNameValue(name, value.ToString());
			}

			public void WriteNameNumber(string name, float value)
			{
				WriteNameValue(name, FormatNumber(value));
			}

			public void WriteEscapedText(string text)
			{
				for (int i = 0; i < text.Length; i++)
				{
					WriteEscapedByte((byte)text[i]);
				}
			}

			public void WriteEscapedBytes(byte[] bytes)
			{
				for (int i = 0; i < bytes.Length; i++)
				{
					WriteEscapedByte(bytes[i]);
				}
			}

			public void WriteEscapedByte(byte value)
			{
				switch (value)
				{
				// Parentheses and backslash (40, 41, 92) get a backslash in front, and carriage
				// return (13) becomes the two characters \r. This keeps the literal string
				// balanced and unchanged when it is read back.
				case 40:
				case 41:
				case 92:
					WriteByte(92);
					WriteByte(value);
					break;
				case 13:
					WriteRaw("\\r");
					break;
				default:
					WriteByte(value);
					break;
				}
			}

			public static string FormatDate(DateTime date)
			{
				return string.Format(FeatureFlags.atbh(262184), date);
			}

			public static string FormatDateRaw(DateTime date)
			{
				return string.Format(FeatureFlags.atbh(262234), date);
			}

			public static string FormatPoint(PointF point)
			{
				return string.Format(FeatureFlags.atbh(262280), FormatNumber(point.X), FormatNumber(point.Y));
			}

			public static string FormatPoints(PointF[] points)
			{
				StringBuilder stringBuilder = new StringBuilder();
				for (int i = 0; i < points.Length; i++)
				{
					stringBuilder.Append(FormatPoint(points[i]));
					// Points are separated by one space, with none after the last.
					if (i < points.Length - 1)
					{
						stringBuilder.Append(" ");
					}
				}
				return stringBuilder.ToString();
			}

			public static string FormatRectangle(RectangleF rectangle)
			{
				string format = "[{0} {1} {2} {3}]";
				object[] obj = new object[4]
				{
					FormatNumber(rectangle.Left),
					FormatNumber(rectangle.Top),
					FormatNumber(rectangle.Right),
					FormatNumber(rectangle.Bottom)
				};
				return string.Format(format, obj);
			}

			public static string FormatNumber(float value)
			{
				// The invariant culture keeps a period as the decimal separator, whatever the
				// system culture is.
				return value.ToString(FeatureFlags.atbh(262342), CultureInfo.InvariantCulture);
			}

			public static string FormatInteger(int value)
			{
				return value.ToString(FeatureFlags.atbh(262358), CultureInfo.InvariantCulture);
			}

			public static string FormatTimestamp(DateTime date)
			{
				return string.Format(FeatureFlags.atbh(262364), date);
			}

			public static string FormatNumbers(float[] values)
			{
				StringBuilder stringBuilder = new StringBuilder();
				for (int i = 0; i < values.Length; i++)
				{
					stringBuilder.Append(FormatNumber(values[i]));
					if (i < values.Length - 1)
					{
						stringBuilder.Append(" ");
					}
				}
				return stringBuilder.ToString();
			}

			public static string FormatColor(Color color)
			{
				// Each channel is scaled from 0–255 to 0–1 before FormatNumber: R 255 gives 1, and
				// R 51 gives 0.2.
				return string.Format(FeatureFlags.atbh(262422), FormatNumber(color.R / 255f), FormatNumber(color.G / 255f), FormatNumber(color.B / 255f));
			}

			internal EncryptionDictionary GetEncryptor()
			{
				return encryptor;
			}

			internal void SetEncryptor(EncryptionDictionary value)
			{
				encryptor = value;
			}
		}
}
