using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// Save options turned into another format's options by Codecs.FormatFactory.CreateConverterFor.
	/// </summary>
	public class ImageExportTests {
		[Fact]
		public void TiffOptionsMadeFromImageOptionsLeaveTheSourceFormatAlone() {
			Spreadsheet.ImageExport.ImageSaveOptions source = new Spreadsheet.ImageExport.ImageSaveOptions(bp.OutputKind.Sxc);
			source.GetImageSaveSettings().SetOutputKind(bp.OutputKind.Xps);
			source.GetImageSaveSettings().SetResolution(200f, 200f);

			Spreadsheet.TiffExport.TiffSaveOptions tiff = (Spreadsheet.TiffExport.TiffSaveOptions)Codecs.FormatFactory.CreateConverterFor(cnu.AlgorithmKind.Json, source);

			Assert.Equal(bp.OutputKind.Json, tiff.GetImageSaveSettings().GetOutputKind());
			Assert.Equal(200f, tiff.GetImageSaveSettings().GetHorizontalDpi());
			Assert.Equal(bp.OutputKind.Xps, source.GetImageSaveSettings().GetOutputKind());
		}
	}
}
