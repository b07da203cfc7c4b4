using System;

namespace Counting
{
	/// <summary>
	/// Opens the table style section of the binary style part (record 508, closed by 509): the
	/// number of styles that follow, then the names of the default table and pivot table styles.
	/// </summary>
	internal class CountHeader : bpa.PacketBase
	{
		internal CountHeader(zp.AttributeList styles)
		{
			this.lht = 508;
			string tableStyle = styles.GetDefaultTableStyle();
			string pivotStyle = styles.GetDefaultPivotStyle();
			this.lhs = new byte[4 + StringSize(tableStyle) + StringSize(pivotStyle)];
			Array.Copy(BitConverter.GetBytes(styles.Count), 0, this.lhs, 0, 4);
			int offset = 4;
			Records9.RecordSerializer.WritePrefixedString(this.lhs, ref offset, tableStyle);
			Records9.RecordSerializer.WritePrefixedString(this.lhs, ref offset, pivotStyle);
		}

		/// <summary>
		/// A length-prefixed string: 4 bytes of length, then two bytes a character (none for a null
		/// string, which is written as length -1).
		/// </summary>
		internal static int StringSize(string text)
		{
			return 4 + (text == null ? 0 : text.Length * 2);
		}
	}
}
