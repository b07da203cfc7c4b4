/*
 * Serializes a SheetState into packet 241. Prepare sizes the payload as 24 fixed bytes plus each
 * string's encoded size, and WriteFields fills the fixed header and then the strings. The
 * constructor runs Prepare, so the sheet must be fully set first.
 */
using System;
using System.Data;

namespace App.Names2
{
	internal class NameRecord : Network.Packets.PacketBase
	{
		private App.Data.Sheets.SheetState sheet;

		internal NameRecord(App.Data.Sheets.SheetState state)
		{
			SetPacketId(241);
			sheet = state;
			Prepare();
		}

		internal void Prepare()
		{
			// Fields are written only when this check returns false and the one in WriteFields
			// returns true.
			if (Config2.FeatureFlags.atbg(17176))
			{
				return;
			}
			int len = 24;
			len = 24 + App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(sheet.Title);
			len += App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(sheet.Author);
			len += App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(sheet.Tag);
			len += App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(sheet.Caption);
			len += App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(sheet.TableStyle);
			len += App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(sheet.Suffix);
			SetPayloadLength((short)len);
			Payload = new byte[(int)GetPayloadLength()];
			WriteFields();
		}

		private void WriteFields()
		{
			if (!Config2.FeatureFlags.atbg(17180))
			{
				return;
			}
			int offset = 0;
			short value = 0;
			// Layout: 0 Index; 2 to 7 the lengths of Title, Author and Tag; 8 Kind; 10 footer
			// count; 12 a 0/1 footer marker; 14 Options; 16 Flags; 18 to 23 the other three
			// lengths; strings from 24.
			Array.Copy(BitConverter.GetBytes(sheet.Index), 0, Payload, 0, 2);
			offset = 0 + 2;
			// A null string is marked by length -1 (0xFFFF) and is then left out of the string
			// area.
			value = (short)((sheet.Title == null) ? (-1) : sheet.Title.Length);
			Array.Copy(BitConverter.GetBytes(value), 0, Payload, offset, 2);
			value = (short)((sheet.Author == null) ? (-1) : sheet.Author.Length);
			Array.Copy(BitConverter.GetBytes(value), 0, Payload, offset + 2, 2);
			value = (short)((sheet.Tag == null) ? (-1) : sheet.Tag.Length);
			Array.Copy(BitConverter.GetBytes(value), 0, Payload, offset + 4, 2);
			offset += 6;
			Array.Copy(BitConverter.GetBytes(sheet.Kind), 0, Payload, offset, 2);
			Rows.RowCollection footers = sheet.SourceRange.Footers();
			Array.Copy(BitConverter.GetBytes((short)footers.Count()), 0, Payload, offset + 2, 2);
			// 1 when the source has any footers, 0 otherwise.
			Array.Copy(BitConverter.GetBytes((short)((footers.Count() == 0) ? 0 : 1)), 0, Payload, offset + 4, 2);
			offset += 6;
			Array.Copy(BitConverter.GetBytes(sheet.Options), 0, Payload, offset, 2);
			Array.Copy(BitConverter.GetBytes(sheet.Flags), 0, Payload, offset + 2, 2);
			offset += 4;
			value = (short)((sheet.Caption == null) ? (-1) : sheet.Caption.Length);
			Array.Copy(BitConverter.GetBytes(value), 0, Payload, offset, 2);
			value = (short)((sheet.TableStyle == null) ? (-1) : sheet.TableStyle.Length);
			Array.Copy(BitConverter.GetBytes(value), 0, Payload, offset + 2, 2);
			value = (short)((sheet.Suffix == null) ? (-1) : sheet.Suffix.Length);
			Array.Copy(BitConverter.GetBytes(value), 0, Payload, offset + 4, 2);
			offset += 6;
			// The strings follow in the same order as their lengths, with offset advanced by the
			// bytes each one writes.
			if (sheet.Title != null)
			{
				offset += aon.StringEncoder.WriteFlaggedString(Payload, offset, sheet.Title);
			}
			if (sheet.Author != null)
			{
				offset += aon.StringEncoder.WriteFlaggedString(Payload, offset, sheet.Author);
			}
			if (sheet.Tag != null)
			{
				offset += aon.StringEncoder.WriteFlaggedString(Payload, offset, sheet.Tag);
			}
			if (sheet.Caption != null)
			{
				offset += aon.StringEncoder.WriteFlaggedString(Payload, offset, sheet.Caption);
			}
			if (sheet.TableStyle != null)
			{
				offset += aon.StringEncoder.WriteFlaggedString(Payload, offset, sheet.TableStyle);
			}
			if (sheet.Suffix != null)
			{
				offset += aon.StringEncoder.WriteFlaggedString(Payload, offset, sheet.Suffix);
			}
		}
	}
}
