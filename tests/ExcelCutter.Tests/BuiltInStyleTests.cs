using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// Records that the .xls writer puts in the workbook globals: STYLE (0x0293) for named styles,
	/// and the natural-language formula flag (0x0160).
	/// The write stops later, at the locale table built from hidden (blank) names.
	/// </summary>
	public class BuiltInStyleTests {
		static byte[] Globals(Metadata7.Workbook2 book) {
			MemoryStream output = new MemoryStream();
			AssemblyWriting.AssemblyImageWriter writer = new AssemblyWriting.AssemblyImageWriter(book, new Tables5.PackageOptions(book));
			Assert.Throws<ArgumentException>(() => writer.WriteAssembly(new BinaryIo.ByteStreamWriter(output), new int[book.Worksheets().Count]));
			return output.ToArray();
		}

		static byte BuiltInId(string name) {
			Metadata7.Workbook2 book = new Metadata7.Workbook2();
			Formatting3.CellStyle style = new Formatting3.CellStyle();
			style.SetStyleName(name);
			int index = book.Worksheets().Styles().Append(style);
			byte[] data = Globals(book);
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

		[Fact]
		public void NaturalLanguageFlagIsWrittenOnceWithCustomViews() {
			Metadata7.Workbook2 book = new Metadata7.Workbook2();
			Type globals = typeof(Runtime2.Workbook2);
			globals.GetField("customViews", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(book.Worksheets(), new ArrayList { new byte[] { 1, 2 } });
			globals.GetField("naturalLanguageFormulas", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(book.Worksheets(), true);
			byte[] data = Globals(book);
			int count = 0;
			for (int at = 0; at + 4 <= data.Length; at += 4 + BitConverter.ToUInt16(data, at + 2)) {
				if (BitConverter.ToUInt16(data, at) == 0x0160) {
					count++;
					Assert.Equal(1, BitConverter.ToUInt16(data, at + 4));
				}
			}
			Assert.Equal(1, count);
		}
	}
}
