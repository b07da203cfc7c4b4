using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// Image output: save options turned into another format's options by
	/// Codecs.FormatFactory.CreateConverterFor, and a chart sheet's picture placed by
	/// Charting2.ChartRenderer.LoadImage, as ReportPageRenderer does for a chart page.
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

		[Fact]
		public void ChartImageLoadedForACellIsAddedToTheOverlay() {
			Charting2.ChartRenderer renderer = new Charting2.ChartRenderer(null);
			renderer.InitializeOverlay();
			renderer.Series = new cgd.LayoutContext(0, 0);
			renderer.BoxWidth = 40f;
			renderer.BoxHeight = 30f;
			System.IO.MemoryStream png = new System.IO.MemoryStream();
			new System.Drawing.Bitmap(4, 3).Save(png, System.Drawing.Imaging.ImageFormat.Png);
			png.Position = 0;

			renderer.LoadImage(png);

			Assert.IsType<Images.ImageElement>(Assert.Single(renderer.OverlayGroup.GetChildren()));
		}
	}
}
