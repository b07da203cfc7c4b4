/*
 * Draws a plaque-style preset shape that has four adjustment values per instance. Shared static
 * tables, built once, hold the outline, segment codes, formulas, connection sites and text box.
 * Draw reads the shape's bounds and overrides the four values from the options when any are
 * present. It feeds all tables into a ShapeDefinition on a 21600 by 21600 frame, renders it
 * through a ShapeRenderer, and paints text last.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace OutlineShapes
{
	class PlaqueShape : bjf.ShapeBase
	{
		private static readonly Point[] vertices;
		private static readonly ushort[] segments;
		private static readonly Point[] connectionSites;
		private static readonly mi.PathCommand[] formulas;
		/// <summary>
		/// The constructor seeds the same four defaults Draw starts from. Draw replaces the array
		/// only for a non-empty option list; otherwise the previous array is kept.
		/// </summary>
		private int[] adjustValues;
		private static readonly cpn.TextRectangle[] textRectangles;
		internal PlaqueShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
			this.adjustValues = new int[]
			{
				-8280,
				24300,
				-1800,
				4050
			};
		}
		internal override void Draw()
		{
			// The casts truncate, so fractional positions and sizes lose their fraction in both
			// the renderer call and bounds.
			int left = (int)this.ShapeData.GetLeft();
			int top = (int)this.ShapeData.GetTop();
			int width = (int)this.ShapeData.GetWidth();
			int height = (int)this.ShapeData.GetHeight();
			RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
			this.GraphicsCanvas.imethod_54();
			this.GraphicsCanvas.imethod_55(SmoothingMode.AntiAlias);
			ArrayList options = this.ShapeData.selection.iil;
			int adjust1 = -8280;
			int adjust2 = 24300;
			int adjust3 = -1800;
			int adjust4 = 4050;
			// Every draw starts over from the defaults. A list holding just id 330 with value 3000
			// produces {-8280, 24300, -1800, 3000}.
			if (this.ShapeData.selection.iil.Count > 0)
			{
				// Ids 327 to 330 set the four values in order, and other ids have no effect. A
				// duplicate id takes its last value. Convert.ToInt32 maps null to 0 and throws for
				// unconvertible or out-of-range values.
				foreach (ayg.ShapeOption option in options)
				{
					if (option.GetId() == 327)
					{
						adjust1 = Convert.ToInt32(option.GetValue());
					}
					if (option.GetId() == 328)
					{
						adjust2 = Convert.ToInt32(option.GetValue());
					}
					if (option.GetId() == 329)
					{
						adjust3 = Convert.ToInt32(option.GetValue());
					}
					if (option.GetId() == 330)
					{
						adjust4 = Convert.ToInt32(option.GetValue());
					}
				}
				this.adjustValues = new int[]
				{
					adjust1,
					adjust2,
					adjust3,
					adjust4
				};
			}
			Presets.ShapeDefinition definition = new Presets.ShapeDefinition(PlaqueShape.vertices, PlaqueShape.segments, PlaqueShape.formulas, this.adjustValues, PlaqueShape.textRectangles, 21600, 21600, int.MinValue, int.MinValue, PlaqueShape.connectionSites);
			// The renderer receives the line color at construction, so this default must be
			// applied first. Setting White changes the shape's stored line style, not just this
			// draw.
			if (this.ShapeData.GetLineStyle().IsColorEmpty())
			{
				this.ShapeData.GetLineStyle().SetColor(Color.White);
			}
			Rendering2.ShapeRenderer renderer = new Rendering2.ShapeRenderer((bxq.ShapeKind)50, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWidth(), this.ShapeData.GetLineStyle().GetColor(), definition);
			renderer.SetOffsetValue(this.ShapeData.GetAngle());
			renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
			// Painting text after the shape keeps the text visible above it.
			base.PaintText();
		}
		static PlaqueShape()
		{
			// The first five points outline the frame and close at (0,0).
			PlaqueShape.vertices = new Point[]
			{
				new Point(0, 0),
				new Point(21600, 0),
				new Point(21600, 21600),
				new Point(0, 21600),
				new Point(0, 0),
				new Point(int.MinValue, -2147483647),
				new Point(-2147483646, -2147483645),
				new Point(-2147483646, 0),
				new Point(-2147483646, 21600)
			};
			PlaqueShape.segments = new ushort[]
			{
				4,
				24576,
				32768,
				1,
				43520,
				32768,
				1,
				43520,
				32803
			};
			// The first four sites are the edge midpoints: top, left, bottom, right.
			PlaqueShape.connectionSites = new Point[]
			{
				new Point(10800, 0),
				new Point(0, 10800),
				new Point(10800, 21600),
				new Point(21600, 10800),
				new Point(int.MinValue, -2147483647)
			};
			// Each entry references one of ids 327 to 334.
			PlaqueShape.formulas = new mi.PathCommand[]
			{
				new mi.PathCommand(8192, 327, 0, 0),
				new mi.PathCommand(8192, 328, 0, 0),
				new mi.PathCommand(8192, 329, 0, 0),
				new mi.PathCommand(8192, 330, 0, 0),
				new mi.PathCommand(8192, 331, 0, 0),
				new mi.PathCommand(8192, 332, 0, 0),
				new mi.PathCommand(8192, 333, 0, 0),
				new mi.PathCommand(8192, 334, 0, 0)
			};
			// A single text box fills the frame.
			PlaqueShape.textRectangles = new cpn.TextRectangle[]
			{
				new cpn.TextRectangle(0, 0, 21600, 21600)
			};
		}
	}
}
