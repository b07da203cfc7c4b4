/*
 * Draws an arc-text style shape by passing fixed path tables and one adjust value to a generic
 * ShapeRenderer, then lays out the shape's text label. Draw and DrawLabel each read the adjust
 * value from the first selection item on their own. When nothing is selected, Draw falls back to
 * 1800 and DrawLabel to 1736, so the outline and the text inset can use different values. Draw
 * finishes by calling DrawLabel, which resets the canvas state before it measures the text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System;
using Diagram;
using Graphics2;
using Presets;
using Rendering2;
using Shapes8;
using ayg;
using bjf;
using bxq;
using cpn;
using mi;

namespace App.Shapes.Arcs
{
	internal class ArcTextShape : ShapeBase
	{
		/// <summary>
		/// Vertex table shared by every instance and passed unchanged into the ShapeDefinition
		/// built in Draw; nothing in this class reads its entries.
		/// </summary>
		private static readonly Point[] vertices = {new Point(-2147483644, 0), new Point(int.MinValue, -2147483647), new Point(int.MinValue, -2147483642), new Point(0, 10800), new Point(int.MinValue, -2147483641), new Point(int.MinValue, -2147483646), new Point(-2147483644, 21600), new Point(-2147483640, 21600), new Point(-2147483645, -2147483646), new Point(-2147483645, -2147483641), new Point(21600, 10800), new Point(-2147483645, -2147483642), new Point(-2147483645, -2147483647), new Point(-2147483640, 0), new Point(-2147483644, 0), new Point(-2147483644, 0), new Point(int.MinValue, -2147483647), new Point(int.MinValue, -2147483642), new Point(0, 10800), new Point(int.MinValue, -2147483641), new Point(int.MinValue, -2147483646), new Point(-2147483644, 21600), new Point(-2147483640, 21600), new Point(-2147483645, -2147483646), new Point(-2147483645, -2147483641), new Point(21600, 10800), new Point(-2147483645, -2147483642), new Point(-2147483645, -2147483647), new Point(-2147483640, 0)};

		/// <summary>
		/// Segment command codes paired with the vertex table; they are also only passed through,
		/// never read here.
		/// </summary>
		private static readonly ushort[] segments = {42753, 1, 43009, 42753, 1, 43009, 1, 42753, 1, 43009, 42753, 1, 43009, 1, 24576, 32784, 42753, 1, 43009, 42753, 1, 43009, 32768, 42753, 1, 43009, 42753, 1, 43009, 32768};

		/// <summary>
		/// Four connection points at the middle of each side of the 21600-unit extents that are
		/// passed alongside them to ShapeDefinition.
		/// </summary>
		private static readonly Point[] gluePoints = {new Point(10800, 0), new Point(0, 10800), new Point(10800, 21600), new Point(21600, 10800)};

		/// <summary>
		/// Computed-value entries handed to ShapeDefinition together with the adjust values; this
		/// class does not evaluate them.
		/// </summary>
		private static readonly PathCommand[] formulas = {new PathCommand(24576, 320, 327, 0), new PathCommand(24576, 321, 327, 0), new PathCommand(40960, 323, 0, 327), new PathCommand(40960, 322, 0, 327), new PathCommand(8193, 1024, 2, 1), new PathCommand(8193, 327, 2, 1), new PathCommand(32768, 10800, 0, 327), new PathCommand(32768, 21600, 0, 1030), new PathCommand(40960, 322, 0, 1029), new PathCommand(8193, 327, 1, 3), new PathCommand(24576, 1033, 327, 0), new PathCommand(24576, 320, 1034, 0), new PathCommand(24576, 321, 1033, 0), new PathCommand(40960, 322, 0, 1034), new PathCommand(40960, 323, 0, 1033)};

		/// <summary>
		/// Current adjust values; Draw replaces this array on every call, so a changed selection
		/// takes effect on the next repaint.
		/// </summary>
		private int[] adjustValues;

		private static readonly TextRectangle[] textRectangles = {new TextRectangle(new Point(-2147483637, -2147483636), new Point(-2147483635, -2147483634))};

		internal ArcTextShape(RenderContext ctx_, float cox_, float coy_, Shape shape_) : base(ctx_, cox_, coy_, shape_)
		{
			// Starts with the same 1800 default that Draw falls back to when no option is
			// selected.
			this.adjustValues = new int[] {1800};
		}

		internal override void Draw()
		{
			// Bounds are truncated to whole units; the same values size the renderer and the
			// rectangle handed to its Draw call.
			int x = (int)ShapeData.GetLeft();
			int y = (int)ShapeData.GetTop();
			int width = (int)ShapeData.GetWidth();
			int height = (int)ShapeData.GetHeight();
			RectangleF rect = new RectangleF(x, y, width, height);
			GraphicsCanvas.GetSmoothingMode();
			GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);
			int adjVal = 0;
			// Only the first selection item counts, and its value goes through Convert.ToInt32, so
			// it must be convertible to an integer.
			if (ShapeData.selection.Items.Count > 0)
			{
				adjVal = Convert.ToInt32(((ShapeOption)ShapeData.selection.Items[0]).GetValue());
				this.adjustValues = new int[] {adjVal};
			}

			else
			{
				this.adjustValues = new int[] {1800};
			}

			ShapeDefinition myCustomShape = new ShapeDefinition(vertices, segments, formulas, adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, gluePoints);
			// An unset line style is given white before it is read, so the renderer receives a
			// concrete colour rather than an unset one.
			if (ShapeData.GetLineStyle().IsUnset())
				ShapeData.GetLineStyle().SetColor(Color.White);
			// Outline colour and width come from the outline style; the third colour comes from
			// the line style set just above.
			ShapeRenderer shapeRenderer = new ShapeRenderer(ShapeKind.BracePair, x, y, width, height, ShapeData.GetOutlineStyle().GetLineColor(), ShapeData.GetOutlineStyle().GetLineWidth(), ShapeData.GetLineStyle().GetColor(), myCustomShape);
			// The shape's angle is passed as the renderer's offset value before drawing.
			shapeRenderer.SetOffsetValue(ShapeData.GetAngle());
			shapeRenderer.Draw(GraphicsCanvas, ShapeData, rect);
			// The label is drawn last so the text sits on top of the shape.
			DrawLabel();
		}

		internal override void DrawLabel()
		{
			GraphicsCanvas.ResetState();
			// ** padding operations
			RectangleF rect = ShapeData.GetBounds();
			float adjVal = 0.0f;
			RectangleF rect1 = ShapeData.GetBounds();
			float width = rect1.Width;
			RectangleF rect2 = ShapeData.GetBounds();
			float height = rect2.Height;
			if (ShapeData.selection.Items.Count > 0)
				adjVal = (float)Convert.ToSingle(((ShapeOption)ShapeData.selection.Items[0]).GetValue());
			else
				adjVal = 1736;
			// The adjust value is scaled by the shorter side over 21600: adjVal 1800 on a 200 by
			// 100 box gives 1800 * 100 / 21600 = 8.33.
			float adjdiff = (adjVal * ((width > height) ? height : width)) / 21600;
			// With an outline, each side's horizontal inset is half of adjdiff plus sixteen times
			// the line width, and the vertical inset uses only the line part. Line width 1 and
			// adjdiff 8.33 shrink each side by 12.17 horizontally and by 8 vertically.
			if (!ShapeData.GetOutlineStyle().IsEmpty())
				rect.Inflate(-((adjdiff + (ShapeData.GetOutlineStyle().GetLineWidth() * 16)) / 2.0f), -((ShapeData.GetOutlineStyle().GetLineWidth() * 16) / 2.0f));
			float textfitdiff = Diagram.Rendering2.ShapeRenderer.GetFontPadding(ShapeData.GetFont());
			// Left alignments move the box right by the font padding without narrowing it, and
			// right alignments narrow it by the same amount; other values leave it unchanged.
			switch (ShapeData.GetStartArrow())
			{
				case TextAlignment.Left:
				case TextAlignment.BottomLeft:
					rect.X += textfitdiff;
					break;
				case TextAlignment.Right:
				case TextAlignment.BottomRight:
					rect.Width -= textfitdiff;
					break;
			}

			Diagram.Rendering2.ShapeRenderer.DrawLabel(GraphicsCanvas, ShapeData, rect, ShapeData.GetText(), ShapeData.GetFillStyle(), ShapeData.GetFont(), ShapeData.GetColor(), ShapeData.GetStartArrow(), ShapeData.GetEndArrow());
		}
	}
}
