using System;
using System.IO;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// The STYLE records (0x0293) that the .xls writer puts in the workbook globals for named styles.
	/// The write stops later, at the locale table built from hidden (blank) names.
	/// </summary>
	public class BuiltInStyleTests {
		static byte BuiltInId(string name) {
			Metadata7.Workbook2 book = new Metadata7.Workbook2();
			Formatting3.CellStyle style = new Formatting3.CellStyle();
			style.SetStyleName(name);
			int index = book.Worksheets().Styles().Append(style);
			MemoryStream output = new MemoryStream();
			AssemblyWriting.AssemblyImageWriter writer = new AssemblyWriting.AssemblyImageWriter(book, new Tables5.PackageOptions(book));
			Assert.Throws<ArgumentException>(() => writer.WriteAssembly(new BinaryIo.ByteStreamWriter(output), new int[book.Worksheets().Count]));
			byte[] data = output.ToArray();
			for (int at = 0; at + 4 <= data.Length; at += 4 + BitConverter.ToUInt16(data, at + 2)) {
				if (BitConverter.ToUInt16(data, at) == 0x0293 && BitConverter.ToUInt16(data, at + 4) == (index | 0x8000)) {
					return data[at + 6];
				}
			}
			throw new InvalidOperationException("no STYLE record for " + name);
		}

		[Fact]
		public void NoDecimalStylesGetTheirOwnBuiltInIds() {
			Assert.Equal(4, BuiltInId("Currency"));
			Assert.Equal(6, BuiltInId("Comma [0]"));
			Assert.Equal(7, BuiltInId("Currency [0]"));
		}
	}
}
