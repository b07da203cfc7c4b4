/*
 * Draws a chevron-style preset shape, and carries eight adjustment values per instance. The
 * vertex, segment, formula, connection-site and text-box tables are static and built once. Every
 * instance and every draw shares them. On each Draw the bounds are read and the eight values are
 * rebuilt from the shape's options if the list is non-empty. The result is wrapped in a
 * ShapeDefinition on a 21600 by 21600 frame and handed to a ShapeRenderer, and text is painted
 * over the result.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ChevronShapes
{
	class ChevronShape : bjf.ShapeBase
	{
		private static readonly Point[] vertices;
		private static readonly ushort[] segments;
		private static readonly Point[] connectionSites;
		private static readonly mi.PathCommand[] formulas;
		/// <summary>
		/// The constructor seeds the same eight defaults Draw uses. Draw swaps in a new array only
		/// when options exist, so an empty option list reuses whatever array was stored last.
		/// </summary>
		private int[] adjustValues;
		private static readonly cpn.TextRectangle[] textRectangles;
		internal ChevronShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
			this.adjustValues = new int[]
			{
				23400,
				24400,
				25200,
				21600,
				25200,
				4050,
				23400,
				4050
			};
		}
		internal override void Draw()
		{
			// These int casts drop any fractional part of the position and size before both the
			// renderer and bounds use them.
			int left = (int)this.ShapeData.GetLeft();
			int top = (int)this.ShapeData.GetTop();
			int width = (int)this.ShapeData.GetWidth();
			int height = (int)this.ShapeData.GetHeight();
			RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
			this.GraphicsCanvas.imethod_54();
			this.GraphicsCanvas.imethod_55(SmoothingMode.AntiAlias);
			ArrayList options = this.ShapeData.selection.iil;
			int adjust1 = 23400;
			int adjust2 = 24400;
			int adjust3 = 25200;
			int adjust4 = 21600;
			int adjust5 = 25200;
			int adjust6 = 4050;
			int adjust7 = 23400;
			int adjust8 = 4050;
			// Unmatched values fall back to the defaults, never to earlier values. A list with
			// only id 334 set to 5000 gives {23400, 24400, 25200, 21600, 25200, 4050, 23400,
			// 5000}.
			if (this.ShapeData.selection.iil.Count > 0)
			{
				// Ids 327 through 334 fill the eight values in order, and anything else is
				// skipped. A repeated id keeps the last value seen. Convert.ToInt32 returns 0 for
				// a null value and throws for values it cannot convert or that overflow an int.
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
					if (option.GetId() == 333)
					{
						adjust7 = Convert.ToInt32(option.GetValue());
					}
					if (option.GetId() == 334)
					{
						adjust8 = Convert.ToInt32(option.GetValue());
					}
				}
				this.adjustValues = new int[]
				{
					adjust1,
					adjust2,
					adjust3,
					adjust4,
					adjust5,
					adjust6,
					adjust7,
					adjust8
				};
			}
			Presets.ShapeDefinition definition = new Presets.ShapeDefinition(ChevronShape.vertices, ChevronShape.segments, ChevronShape.formulas, this.adjustValues, ChevronShape.textRectangles, 21600, 21600, int.MinValue, int.MinValue, ChevronShape.connectionSites);
			// The renderer takes the line color when it is constructed, so this default has to be
			// applied first. It writes White back into the shape's line style, where it stays for
			// later draws.
			if (this.ShapeData.GetLineStyle().IsColorEmpty())
			{
				this.ShapeData.GetLineStyle().SetColor(Color.White);
			}
			Rendering2.ShapeRenderer renderer = new Rendering2.ShapeRenderer((bxq.ShapeKind)52, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWidth(), this.ShapeData.GetLineStyle().GetColor(), definition);
			renderer.SetOffsetValue(this.ShapeData.GetAngle());
			renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
			// Text goes on last so the filled shape does not hide it.
			base.PaintText();
		}
		static ChevronShape()
		{
			// The first five points trace the frame's corners and come back to the origin. The
			// remaining points are passed to ShapeDefinition exactly as written.
			ChevronShape.vertices = new Point[]
			{
				new Point(0, 0),
				new Point(21600, 0),
				new Point(21600, 21600),
				new Point(0, 21600),
				new Point(0, 0),
				new Point(int.MinValue, -2147483647),
				new Point(-2147483646, -2147483645),
				new Point(-2147483644, -2147483643),
				new Point(-2147483642, -2147483641),
				new Point(-2147483642, 0),
				new Point(-2147483642, 21600)
			};
			ChevronShape.segments = new ushort[]
			{
				4,
				24576,
				32768,
				3,
				43520,
				32768,
				1,
				43520,
				32803
			};
			// Sites one to four sit at the middle of the top, left, bottom and right edges of the
			// 21600 frame.
			ChevronShape.connectionSites = new Point[]
			{
				new Point(10800, 0),
				new Point(0, 10800),
				new Point(10800, 21600),
				new Point(21600, 10800),
				new Point(int.MinValue, -2147483647)
			};
			// There are eight entries, one for each of ids 327 to 334, the ids Draw reads from the
			// options.
			ChevronShape.formulas = new mi.PathCommand[]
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
			// The text box covers the full frame.
			ChevronShape.textRectangles = new cpn.TextRectangle[]
			{
				new cpn.TextRectangle(0, 0, 21600, 21600)
			};
		}
	}
}
