/*
 * Draws a diamond-style preset shape with four adjustment values per instance. The outline,
 * segment codes, formulas, connection sites and text box are static and built once for all
 * instances. Draw reads the shape's bounds and takes adjustment values from the options when there
 * are any. It builds a ShapeDefinition on a 21600 by 21600 frame, renders it through a
 * ShapeRenderer, and paints text last.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SquareShapes
{
	class DiamondShape : bjf.ShapeBase
	{
		private static readonly Point[] vertices;
		private static readonly ushort[] segments;
		private static readonly Point[] connectionSites;
		private static readonly mi.PathCommand[] formulas;
		/// <summary>
		/// The constructor seeds the same defaults Draw starts from. Draw replaces the array only
		/// when options exist, so an empty list keeps the array from the last draw.
		/// </summary>
		private int[] adjustValues;
		private static readonly cpn.TextRectangle[] textRectangles;
		internal DiamondShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
			this.adjustValues = new int[]
			{
				-1800,
				24300,
				-1800,
				4050
			};
		}
		internal override void Draw()
		{
			// The casts drop fractions, so bounds and the renderer both see truncated integers.
			int left = (int)this.ShapeData.GetLeft();
			int top = (int)this.ShapeData.GetTop();
			int width = (int)this.ShapeData.GetWidth();
			int height = (int)this.ShapeData.GetHeight();
			RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
			this.GraphicsCanvas.imethod_54();
			this.GraphicsCanvas.imethod_55(SmoothingMode.AntiAlias);
			ArrayList options = this.ShapeData.selection.iil;
			int adjust1 = -1800;
			int adjust2 = 24300;
			int adjust3 = -1800;
			int adjust4 = 4050;
			// Defaults are restored on every draw. A list with only id 329 set to -900 gives
			// {-1800, 24300, -900, 4050}.
			if (this.ShapeData.selection.iil.Count > 0)
			{
				// Ids 327 to 330 set the values in order, and other ids are skipped. If an id
				// repeats, the last one wins. Convert.ToInt32 yields 0 for null and throws on
				// unconvertible or overflowing values.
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
			Presets.ShapeDefinition definition = new Presets.ShapeDefinition(DiamondShape.vertices, DiamondShape.segments, DiamondShape.formulas, this.adjustValues, DiamondShape.textRectangles, 21600, 21600, int.MinValue, int.MinValue, DiamondShape.connectionSites);
			// The renderer copies the line color at construction, so this default must come first.
			// The White fallback is stored in the shape's line style for later draws.
			if (this.ShapeData.GetLineStyle().IsColorEmpty())
			{
				this.ShapeData.GetLineStyle().SetColor(Color.White);
			}
			Rendering2.ShapeRenderer renderer = new Rendering2.ShapeRenderer((bxq.ShapeKind)178, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWidth(), this.ShapeData.GetLineStyle().GetColor(), definition);
			renderer.SetOffsetValue(this.ShapeData.GetAngle());
			renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
			// Text is painted after the shape so it appears above it.
			base.PaintText();
		}
		static DiamondShape()
		{
			// The first five points run around the frame corners and close at the origin.
			DiamondShape.vertices = new Point[]
			{
				new Point(0, 0),
				new Point(21600, 0),
				new Point(21600, 21600),
				new Point(0, 21600),
				new Point(0, 0),
				new Point(int.MinValue, -2147483647),
				new Point(-2147483646, -2147483645)
			};
			DiamondShape.segments = new ushort[]
			{
				4,
				24576,
				32784,
				1,
				43520,
				32768
			};
			// The first four sites are the midpoints of the top, left, bottom and right edges.
			DiamondShape.connectionSites = new Point[]
			{
				new Point(10800, 0),
				new Point(0, 10800),
				new Point(10800, 21600),
				new Point(21600, 10800),
				new Point(int.MinValue, -2147483647)
			};
			// Each of the eight entries references one of ids 327 to 334.
			DiamondShape.formulas = new mi.PathCommand[]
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
			// The text box spans the full frame.
			DiamondShape.textRectangles = new cpn.TextRectangle[]
			{
				new cpn.TextRectangle(0, 0, 21600, 21600)
			};
		}
	}
}
