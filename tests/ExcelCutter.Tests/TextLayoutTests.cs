using System.Drawing;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// Rich text laid out and drawn by TextLayout3.TextBlockLayout, as the trendline renderers draw
	/// a data label whose runs have their own fonts.
	/// </summary>
	public class TextLayoutTests {
		[Fact]
		public void LettersAndDigitsAreDrawn() {
			Bitmap bitmap = new Bitmap(200, 40);
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap)) g.Clear(Color.White);
			Graphics2.RenderContext context = new Graphics2.RenderContext(bitmap);
			Labels.DataLabelCollection runs = new Labels.DataLabelCollection();
			runs.Add("Sales 2024", new Font(FontFamily.GenericSansSerif, 14), Color.Black, acl.LegendEntryKind.Text);
			Rendering.Text2.AlignmentSettings alignment = new Rendering.Text2.AlignmentSettings();
			new TextLayout3.TextBlockLayout(new RectangleF(0, 0, 200, 40), alignment, runs, new Font(FontFamily.GenericSansSerif, 14)).Draw(context);
			context.Render();

			int ink = 0;
			for (int x = 0; x < bitmap.Width; x++)
				for (int y = 0; y < bitmap.Height; y++)
					if (bitmap.GetPixel(x, y).R < 128) ink++;
			Assert.True(ink > 50, "ink pixels: " + ink);
		}
	}
}
