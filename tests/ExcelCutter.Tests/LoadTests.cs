using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// Opening a workbook, as MainUi.MainForm.LoadWorkbook does. The stream and extension names the
	/// readers look up are hidden strings, blank here (Config2.FeatureFlags), so a load stops there;
	/// the readers behind that lookup are tested on their own.
	/// </summary>
	public class LoadTests {
		static string Write(string extension, byte[] bytes) {
			string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);
			File.WriteAllBytes(path, bytes);
			return path;
		}

		[Fact]
		public void XlsLoadOpensTheCompoundFileAndStopsAtTheBlankStreamName() {
			string path = Write(".xls", Samples.CompoundFile("Workbook", Samples.WorkbookStream(12, 3)));
			Errors2.FormulaException e = Assert.Throws<Errors2.FormulaException>(() => new Metadata7.Workbook2(path, new Common.ExportOptions()));
			Assert.Equal(Codes3.ErrorCode.StreamNotFound, e.code);
		}

		[Fact]
		public void XlsxLoadStopsAtTheBlankExtensionTable() {
			// Seven blank extensions go into one dictionary: the second one throws.
			MemoryStream zip = new MemoryStream();
			using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(zip, System.IO.Compression.ZipArchiveMode.Create, true)) {
				archive.CreateEntry("xl/workbook.xml");
			}
			string path = Write(".xlsx", zip.ToArray());
			Assert.Throws<ArgumentException>(() => new Metadata7.Workbook2(path, new Common.ExportOptions()));
		}

		[Fact]
		public void UnknownContentIsRejected() {
			string path = Write(".bin", new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
			Errors2.FormulaException e = Assert.Throws<Errors2.FormulaException>(() => new Metadata7.Workbook2(path));
			Assert.Equal(Codes3.ErrorCode.InvalidFileFormat, e.code);
		}

		static Metadata7.Workbook2 ReadBiff(byte[] workbookStream) {
			// The compound file reader finds the stream by its real name; the BIFF8 reader then
			// reads it, as ReadWorkbookStream would once the stream name is known.
			Archive2.CompoundFile2 file = new Archive2.CompoundFile2(new MemoryStream(Samples.CompoundFile("Workbook", workbookStream)));
			MemoryStream stream = file.Root.GetStream("Workbook");
			Metadata7.Workbook2 book = new Metadata7.Workbook2();
			Biff.Workbook.WorkbookReader reader = new Biff.Workbook.WorkbookReader(book, null);
			typeof(Biff.Workbook.WorkbookReader).GetMethod("ReadWorkbook", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(reader, new object[] { stream });
			return book;
		}

		[Fact]
		public void BiffReaderGivesTheRowsAndColumnsMainFormCounts() {
			Metadata7.Workbook2 book = ReadBiff(Samples.WorkbookStream(12, 3));

			Assert.Equal(1, book.Worksheets().Count);
			Spreadsheet5.Worksheet2 sheet = book.Worksheets().GetSheet(0).SheetData();
			Assert.Equal(12, sheet.CellStore().Count);
			Assert.Equal(3, sheet.GetLastColumnIndex() + 1);
			Assert.Equal("H1", sheet.GetItem(0, 1).GetValueForFormat());
			Assert.Equal(52.0, sheet.GetItem(5, 2).GetValueForFormat());
			Assert.Equal(Cells4.CellKind.Number, sheet.GetItem(5, 2).GetValueKind());
		}

		[Fact]
		public void BiffReaderKeepsLatin1LettersInAnArrayFormulasCachedText() {
			// B1 holds {=A1}: FORMULA marks a string result, ARRAY follows, then STRING with the
			// text stored one byte a character (grbit 0), which is Latin-1.
			Metadata7.Workbook2 book = ReadBiff(Samples.WorkbookStream(2, 1, w => {
				Samples.Record(w, 0x0006, Samples.Bytes(f => {
					f.Write((ushort)0); f.Write((ushort)1); f.Write((ushort)15);
					f.Write(new byte[] { 0, 0, 0, 0, 0, 0, 0xFF, 0xFF }); f.Write((ushort)0); f.Write(0);
					f.Write((ushort)5); f.Write((byte)0x02); f.Write((ushort)0); f.Write((ushort)1);
				}));
				Samples.Record(w, 0x0221, Samples.Bytes(a => {
					a.Write((ushort)0); a.Write((ushort)0); a.Write((byte)1); a.Write((byte)1); a.Write((ushort)0); a.Write(0);
					a.Write((ushort)5); a.Write((byte)0x44); a.Write((ushort)0); a.Write((ushort)0xC000);
				}));
				Samples.Record(w, 0x0207, new byte[] { 4, 0, 0, 0x63, 0x61, 0x66, 0xE9 });
			}));
			Assert.Equal("caf\u00e9", book.Worksheets().GetSheet(0).SheetData().GetItem(0, 1).GetValueForFormat());
		}
	}
}
