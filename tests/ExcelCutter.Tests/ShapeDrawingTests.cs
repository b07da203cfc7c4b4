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

		[Fact]
		public void BevelWithOnlyItsFirstInsetCutsTheTopLeftCornerToo() {
			Diagramming.DiagramShape shape = new Diagramming.DiagramShape(caw.ShapeType.Shape);
			shape.extra = new Collections8.ArgumentList();
			shape.extra.Items.Add(20000);
			shape.ZOrder = 1;
			GraphicsPath path = new Shapes.BevelShape(null, 0f, 0f, shape).CreatePath(new RectangleF(0f, 0f, 100f, 100f));
			// The inset is 20: both the top-left and the bottom-right corner are cut off.
			Assert.False(path.IsVisible(2f, 2f));
			Assert.False(path.IsVisible(98f, 98f));
			Assert.True(path.IsVisible(50f, 50f));
		}

		[Fact]
		public void VerticalLineWithTriangleHeadsOnBothEndsIsTrimmedAtBothEnds() {
			Diagramming.DiagramShape shape = new Diagramming.DiagramShape(caw.ShapeType.Line);
			shape.SetHeight(100f);
			shape.ZOrder = 1;
			shape.Stroke().SetWidth(1f);
			shape.Stroke().SetStartHead(bmz.ArrowHeadKind.Triangle);
			shape.Stroke().SetEndHead(bmz.ArrowHeadKind.Triangle);
			GraphicsPath path = new App.Arrows.ArrowCap(null, 0f, 0f, shape).CreatePath(new RectangleF(0f, 0f, 0f, 100f));
			PointF[] points = path.PathPoints;
			Assert.Equal(5f, points[0].Y);
			Assert.Equal(95f, points[points.Length - 1].Y);
		}

		[Fact]
		public void CloudCalloutWithOnlyItsFirstAdjustmentDrawsWithoutError() {
			Diagramming.DiagramShape shape = new Diagramming.DiagramShape(caw.ShapeType.Shape);
			shape.SetWidth(100f);
			shape.SetHeight(100f);
			shape.SetFont(new Font(FontFamily.GenericSansSerif, 10));
			shape.SetMatrix(new Layout4.Margins2());
			shape.extra = new Collections8.ArgumentList();
			shape.extra.Items.Add(-20833);
			using (Bitmap bitmap = new Bitmap(100, 100))
				new App.Charts.Rendering.ZoneOverlayRenderer(new Graphics2.RenderContext(bitmap), 0f, 0f, shape).Draw();
		}

		[Fact]
		public void RoundedCalloutWithAFourthOptionOtherThan330KeepsTheDefaultOutline() {
			Diagram.Shape shape = new Diagram.Shape(cmo.ShapeKind.Group);
			RectangleF box = new RectangleF(0f, 0f, 216f, 216f);
			PointF[] defaults = new Shapes.Presets.RoundedCalloutPath(null, 0f, 0f, shape).BuildPath(box).PathPoints;
			foreach (int id in new[] { 327, 328, 329, 331 }) {
				ayg.ShapeOption option = new ayg.ShapeOption();
				option.SetKey(id);
				option.SetValue(1000);
				shape.selection.iil.Add(option);
			}
			Assert.Equal(defaults, new Shapes.Presets.RoundedCalloutPath(null, 0f, 0f, shape).BuildPath(box).PathPoints);
		}
	}
}
