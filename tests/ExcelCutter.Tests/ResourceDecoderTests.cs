using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// Records of a binary pivot part read by App.Resources.ResourceDecoder.
	/// </summary>
	public class ResourceDecoderTests {
		[Fact]
		public void FormulaOptionsRecordTakesTheLevelFromTheEightBitsAfterTheAxis() {
			// Record 247 (type F7 01, size 8): byte 6 holds the axis in its low nibble, and the
			// level runs from its high nibble into the low nibble of byte 7. Record 248 ends the list.
			byte[] part = { 0xF7, 0x01, 8, 5, 0, 0, 0, 0, 0, 0x32, 0x01, 0xF8, 0x01, 0 };
			object decoder = FormatterServices.GetUninitializedObject(typeof(App.Resources.ResourceDecoder));
			FieldInfo loader = typeof(App.Resources.ResourceDecoder).GetField("loader", BindingFlags.Instance | BindingFlags.NonPublic);
			loader.SetValue(decoder, FormatterServices.GetUninitializedObject(loader.FieldType));
			typeof(App.Resources.ResourceDecoder).GetField("eng", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(decoder, new App.Serialization.ByteReader(new MemoryStream(part)));
			App.Options3.CellOptions options = new App.Options3.CellOptions();
			typeof(App.Resources.ResourceDecoder).GetMethod("ReadFormulaOptions", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(decoder, new object[] { options });

			Assert.Equal(5, options.Priority);
			Assert.Equal(2, options.GetLowNibble());
			Assert.Equal(0x13, options.Level);
		}
	}
}
