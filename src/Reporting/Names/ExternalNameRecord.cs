/*
 * Fills record 651 with the sheet's tab color at offset 2 and its code name as a prefixed string
 * from offset 10. The buffer is 14 bytes plus two per code-name character.
 */
using PacketBase = bpa.PacketBase;
using RecordSerializer = Records9.RecordSerializer;
using Sheet = Spreadsheet3.Sheet;

namespace Reporting.Names
{
	internal class ExternalNameRecord : PacketBase
	{
		internal ExternalNameRecord()
		{
			this.lht = 651;
		}

		internal void WriteExternalName(Sheet sheet)
		{
			string codeName = sheet.CodeName();
			int num = 14;
			if (codeName != null)
			{
				num += codeName.Length * 2;
			}
			this.lhs = new byte[num];
			this.WriteRgbColor(this.lhs, 2, sheet.TabColor());
			int num2 = 10;
			RecordSerializer.WritePrefixedString(this.lhs, ref num2, codeName);
		}
	}
}
