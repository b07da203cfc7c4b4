/*
 * Builds record 43 from a cell format. The constructor only sets the record type, so Data stays
 * unset until WriteEntity runs. WriteEntity lays out the font size, a style flag word, the weight
 * and several single-byte codes, then a color at offset 12, an underline code at 20 and the
 * length-prefixed font name from 21.
 */
namespace EntityUpdates
{
	internal class EntityDataPacket : bpa.PacketBase
	{
		internal EntityDataPacket()
		{
			this.RecordType = 43;
		}
		internal void WriteEntity(App.Formatting2.CellFormat format, Metadata7.Workbook2 workbook)
		{
			// When feature 17936 is enabled, the method returns before Data is allocated.
			if (Config2.FeatureFlags.IsEnabled(17936))
			{
				return;
			}
			// The size is 25 fixed bytes plus two per name character, since the name starts at 21
			// behind a 4-byte prefix. A 5-character name gives 25 + 10 = 35 bytes.
			int size = 25 + format.GetFontName().Length * 2;
			this.Data = new byte[size];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)format.GetFontSizeTwips()), 0, this.Data, 0, 2);
			// Italic sets the value 2 and default wrap ORs in 8, so a format with both stores 10.
			int value = 0;
			if (format.IsItalic())
			{
				value = 2;
			}
			if (format.IsDefaultWrap())
			{
				value |= 8;
			}
			System.Array.Copy(System.BitConverter.GetBytes((ushort)value), 0, this.Data, 2, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)format.GetFontWeight()), 0, this.Data, 4, 2);
			// Bytes 7 and 11 are never written and stay zero.
			this.Data[6] = format.GetTintDirection();
			this.Data[8] = (byte)atu.Codec.EncodeNumberFormat(format.GetNumberFormat());
			this.Data[9] = format.GetPatternKind();
			this.Data[10] = format.GetCharset();
			this.WriteColor(this.Data, 12, format.Appearance, 64, workbook);
			this.Data[20] = atu.Codec.EncodeUnderline(format.GetUnderlineLabel());
			int offset = 21;
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, format.GetFontName());
		}
	}
}
