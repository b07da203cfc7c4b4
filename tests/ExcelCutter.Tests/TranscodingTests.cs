using System.Text;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// Formula bytes of the compact layout expanded into the wide layout (App.Transcoding.Transcoder).
	/// </summary>
	public class TranscodingTests {
		[Fact]
		public void SingleByteTextInAnArrayConstantKeepsAccentedLetters() {
			// An array token (32) and its table: one cell holding the single-byte text "é".
			byte[] data = { 8, 0, 32, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 0, 0, 0xE9 };
			byte[] result = App.Transcoding.Transcoder.Encode(data, -1, 0, 0, false);
			Assert.Equal("é", Encoding.Unicode.GetString(result, result.Length - 2, 2));
		}
	}
}
