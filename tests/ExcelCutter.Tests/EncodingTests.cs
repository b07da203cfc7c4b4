using System.IO;
using System.Text;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// The stream filters of the PDF writer: the bytes they encode and the /Filter entry they declare.
	/// </summary>
	public class EncodingTests {
		[Fact]
		public void DeflatedStreamsAreDeclaredAsFlate() {
			Pdf.Filters.StreamFilter filter = Pdf.Filters.StreamFilter.Create(bfu.ColorMode.Deflate, fa.ConnectionLevel.Flate);
			MemoryStream output = new MemoryStream();
			filter.WriteFilterEntry(new aqw.ContentWriter(output));
			Assert.Equal("/Filter /FlateDecode\r\n", Encoding.ASCII.GetString(output.ToArray()));
			Assert.Equal(0x78, filter.Encode(new MemoryStream(new byte[] { 1, 2, 3 })).ToArray()[0]);
		}
	}
}
