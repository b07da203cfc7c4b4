using System.Drawing;
using System.Drawing.Drawing2D;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// The outlines that drawing shapes build, and the text effects they measure.
	/// </summary>
	public class ShapeDrawingTests {
		[Fact]
		public void MeasuringWithShadowEnabledButNotSetMeasuresThePrimaryText() {
			ShapeRendering.ShapeEffects effects = new ShapeRendering.ShapeEffects();
			effects.SetGradient(Color.Black, Color.Red, 1);
			effects.SetShadowEnabled(true);
			float width = 0f, height = 0f;
			using (Bitmap bitmap = new Bitmap(200, 100)) {
				Graphics2.RenderContext context = new Graphics2.RenderContext(bitmap);
				Assert.True(effects.MeasureText(context, FontFamily.GenericSansSerif, FontStyle.Regular, 12, "Ab", Point.Empty, new StringFormat(), ref width, ref height));
			}
			Assert.True(width > 0f && height > 0f);
		}
	}
}
