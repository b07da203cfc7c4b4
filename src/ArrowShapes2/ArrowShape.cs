/*
 * Draws an arrow-style preset shape inside the shape's bounds. The outline, segment codes,
 * formulas, connection sites and text box are static tables. They are built once in the static
 * constructor and shared by every instance; only the six adjustment values belong to each
 * instance. Draw reads the bounds and rebuilds the adjustment values from the shape's options when
 * any exist. It packs everything into a ShapeDefinition on a 21600 by 21600 frame, has a
 * ShapeRenderer draw it, and paints text last.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ArrowShapes2
{
	class ArrowShape : bjf.ShapeBase
	{
		private static readonly Point[] vertices;
		private static readonly ushort[] segments;
		private static readonly Point[] connectionSites;
		private static readonly mi.PathCommand[] formulas;
		/// <summary>
		/// This is the only per-instance table. The constructor seeds it with the same six defaults
		/// Draw starts from, so a shape with no options still renders. Draw replaces the whole
		/// array whenever options exist and otherwise leaves the last stored array in place.
		/// </summary>
		private int[] adjustValues;
		private static readonly cpn.TextRectangle[] textRectangles;
		internal ArrowShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
			this.adjustValues = new int[]
			{
				-10080,
				24300,
				-3600,
				4050,
				-1800,
				4050
			};
		}
		internal override void Draw()
		{
			// The casts truncate toward zero, so a left of 10.7 becomes 10, and bounds below is
			// built from the truncated values.
			int left = (int)this.ShapeData.GetLeft();
			int top = (int)this.ShapeData.GetTop();
			int width = (int)this.ShapeData.GetWidth();
			int height = (int)this.ShapeData.GetHeight();
			RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
			this.GraphicsCanvas.imethod_54();
			this.GraphicsCanvas.imethod_55(SmoothingMode.AntiAlias);
			ArrayList options = this.ShapeData.selection.iil;
			int adjust1 = -10080;
			int adjust2 = 24300;
			int adjust3 = -3600;
			int adjust4 = 4050;
			int adjust5 = -1800;
			int adjust6 = 4050;
			// Values are rebuilt from the defaults on every draw, not from the last stored array.
			// An option list holding only id 328 with value 20000 yields {-10080, 20000, -3600,
			// 4050, -1800, 4050}.
			if (this.ShapeData.selection.iil.Count > 0)
			{
				// Ids 327 to 332 map in order to the six values, and other ids are ignored. When
				// an id repeats, the later option wins. Convert.ToInt32 turns a null value into 0
				// and throws on a value it cannot convert or that lies outside the int range.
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
					if (option.GetId() == 331)
					{
						adjust5 = Convert.ToInt32(option.GetValue());
					}
					if (option.GetId() == 332)
					{
						adjust6 = Convert.ToInt32(option.GetValue());
					}
				}
				this.adjustValues = new int[]
				{
					adjust1,
					adjust2,
					adjust3,
					adjust4,
					adjust5,
					adjust6
				};
			}
			Presets.ShapeDefinition definition = new Presets.ShapeDefinition(ArrowShape.vertices, ArrowShape.segments, ArrowShape.formulas, this.adjustValues, ArrowShape.textRectangles, 21600, 21600, int.MinValue, int.MinValue, ArrowShape.connectionSites);
			// This must come before the renderer is built, because the renderer takes the line
			// color as a constructor argument. The fallback writes White into the shape's own line
			// style, so the change persists after this draw.
			if (this.ShapeData.GetLineStyle().IsColorEmpty())
			{
				this.ShapeData.GetLineStyle().SetColor(Color.White);
			}
			Rendering2.ShapeRenderer renderer = new Rendering2.ShapeRenderer((bxq.ShapeKind)51, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWidth(), this.ShapeData.GetLineStyle().GetColor(), definition);
			renderer.SetOffsetValue(this.ShapeData.GetAngle());
			renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
			// Text is painted after the shape so the shape does not cover it.
			base.PaintText();
		}
		static ArrowShape()
		{
			// The first five points walk the corners of the 21600-unit frame and return to (0,0),
			// closing the rectangle.
			ArrowShape.vertices = new Point[]
			{
				new Point(0, 0),
				new Point(21600, 0),
				new Point(21600, 21600),
				new Point(0, 21600),
				new Point(0, 0),
				new Point(int.MinValue, -2147483647),
				new Point(-2147483646, -2147483645),
				new Point(-2147483644, -2147483643),
				new Point(-2147483644, 0),
				new Point(-2147483644, 21600)
			};
			ArrowShape.segments = new ushort[]
			{
				4,
				24576,
				32768,
				2,
				43520,
				32768,
				1,
				43520,
				32803
			};
			// The first four sites are the midpoints of the top, left, bottom and right edges,
			// each 10800 units along.
			ArrowShape.connectionSites = new Point[]
			{
				new Point(10800, 0),
				new Point(0, 10800),
				new Point(10800, 21600),
				new Point(21600, 10800),
				new Point(int.MinValue, -2147483647)
			};
			// Each of the eight entries references one of ids 327 to 334, the same numbers Draw
			// matches against option ids.
			ArrowShape.formulas = new mi.PathCommand[]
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
			// One text box spans the whole frame.
			ArrowShape.textRectangles = new cpn.TextRectangle[]
			{
				new cpn.TextRectangle(0, 0, 21600, 21600)
			};
		}
	}
}
