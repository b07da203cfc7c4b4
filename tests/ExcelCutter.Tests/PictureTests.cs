using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// A sheet's pictures (Imaging.PictureElement) and the image each keeps in the book's store.
	/// </summary>
	public class PictureTests {
		[Fact]
		public void RemovingTheImageOfAPictureWithoutOneLeavesItWithoutAnImageEntry() {
			Spreadsheet3.Sheet sheet = new Metadata7.Workbook2().Worksheets().GetSheet(0);
			gl.ItemList items = new gl.ItemList(sheet.Book(), sheet, new bgk.BlockOwner(sheet.Book(), ann.ContextKind.None), sheet, -1);
			Imaging.PictureElement picture = (Imaging.PictureElement)items.CreateShape(bwq.ItemKind.Picture);
			picture.SetImageBytes(null);
			Assert.Null(picture.GetLayout().GetProperties().GetEntry(16644));
		}

		[Fact]
		public void LinkingAPictureWhoseImageWasRemovedKeepsNoImage() {
			Spreadsheet3.Sheet sheet = new Metadata7.Workbook2().Worksheets().GetSheet(0);
			gl.ItemList items = new gl.ItemList(sheet.Book(), sheet, new bgk.BlockOwner(sheet.Book(), ann.ContextKind.None), sheet, -1);
			Imaging.PictureElement picture = (Imaging.PictureElement)items.CreateShape(bwq.ItemKind.Picture);
			MemoryStream png = new MemoryStream();
			new Bitmap(1, 1).Save(png, ImageFormat.Png);
			picture.SetImageBytes(png.ToArray());
			picture.SetImageBytes(null);
			picture.SetAltText("a.png");
			Assert.Null(picture.GetImageBytes());
		}

		[Fact]
		public void APictureReportsItsImageWidthAsItsWidth() {
			Spreadsheet3.Sheet sheet = new Metadata7.Workbook2().Worksheets().GetSheet(0);
			gl.ItemList items = new gl.ItemList(sheet.Book(), sheet, new bgk.BlockOwner(sheet.Book(), ann.ContextKind.None), sheet, -1);
			Imaging.PictureElement picture = (Imaging.PictureElement)items.CreateShape(bwq.ItemKind.Picture);
			MemoryStream jpeg = new MemoryStream();
			new Bitmap(4, 1).Save(jpeg, ImageFormat.Jpeg);
			picture.SetImageBytes(jpeg.ToArray());
			Assert.Equal(new[] { 4, 1 }, new[] { picture.GetImageWidth(), picture.GetImageHeight() });
		}
	}
}
