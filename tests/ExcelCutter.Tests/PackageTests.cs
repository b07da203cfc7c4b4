using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// The zip layer under the .xlsx reader and writer (Settings4.PackageArchive, kq.WriteOptions),
	/// checked against the framework's own zip classes.
	/// </summary>
	public class PackageTests {
		[Fact]
		public void PackageArchiveReadsStoredAndDeflatedEntries() {
			MemoryStream zip = new MemoryStream();
			using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true)) {
				using (StreamWriter writer = new StreamWriter(archive.CreateEntry("xl/workbook.xml", CompressionLevel.Optimal).Open())) {
					writer.Write(new string('a', 5000) + "<workbook/>");
				}
				using (StreamWriter writer = new StreamWriter(archive.CreateEntry("[Content_Types].xml", CompressionLevel.NoCompression).Open())) {
					writer.Write("<Types/>");
				}
			}
			zip.Position = 0;
			Settings4.PackageArchive package = Settings4.PackageArchive.Open(zip);
			Assert.Null(package.GetEntry("xl/styles.xml"));
			Assert.Equal(new string('a', 5000) + "<workbook/>", new StreamReader(package.OpenEntry(package.GetEntry("XL/Workbook.xml"))).ReadToEnd());
			Assert.Equal("<Types/>", new StreamReader(package.OpenEntry(package.GetEntry("[Content_Types].xml"))).ReadToEnd());
		}

		[Fact]
		public void WriteOptionsWritesAZipOthersRead() {
			MemoryStream output = new MemoryStream();
			kq.WriteOptions zip = new kq.WriteOptions(output);
			zip.PutNextEntry("xl/workbook.xml");
			byte[] body = Encoding.UTF8.GetBytes(new string('b', 3000));
			zip.Write(body, 0, body.Length);
			zip.PutNextEntry("docProps/app.xml");
			zip.Finish();

			output.Position = 0;
			using (ZipArchive archive = new ZipArchive(output, ZipArchiveMode.Read)) {
				Assert.Equal(2, archive.Entries.Count);
				Assert.Equal(new string('b', 3000), new StreamReader(archive.GetEntry("xl/workbook.xml").Open()).ReadToEnd());
				Assert.Equal(0, archive.GetEntry("docProps/app.xml").Length);
			}
		}
	}
}
