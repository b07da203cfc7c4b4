/*
 * Draws a frame-style preset shape with four adjustment values per instance. Its static tables are
 * built once and shared by all instances; the path tables here are shorter than for the other
 * shapes. Draw reads the bounds and rebuilds the values from any options. It builds a
 * ShapeDefinition on a 21600 by 21600 frame, renders it through a ShapeRenderer, and then paints
 * the text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PathShapes2
{
	class FrameShape : bjf.ShapeBase
	{
		private static readonly Point[] vertices;
		private static readonly ushort[] segments;
		private static readonly Point[] connectionSites;
		private static readonly mi.PathCommand[] formulas;
		/// <summary>
		/// The constructor seeds this with the same defaults Draw uses. It is replaced only when
		/// the option list is non-empty, so an empty list keeps the array from the last draw.
		/// </summary>
		private int[] adjustValues;
		private static readonly cpn.TextRectangle[] textRectangles;
		internal FrameShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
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
			// Fractional bounds are truncated by these casts before use.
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
			// Values start from the defaults each draw. Only id 327 set to 0 gives {0, 24300,
			// -1800, 4050}.
			if (this.ShapeData.selection.iil.Count > 0)
			{
				// Ids 327 to 330 map in order to the four values, and other ids are ignored. A
				// later duplicate wins. Convert.ToInt32 gives 0 for null and throws when
				// conversion fails or overflows.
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
			Presets.ShapeDefinition definition = new Presets.ShapeDefinition(FrameShape.vertices, FrameShape.segments, FrameShape.formulas, this.adjustValues, FrameShape.textRectangles, 21600, 21600, int.MinValue, int.MinValue, FrameShape.connectionSites);
			// This has to run before the renderer copies the line color in its constructor. White
			// is written into the shape's line style and persists.
			if (this.ShapeData.GetLineStyle().IsColorEmpty())
			{
				this.ShapeData.GetLineStyle().SetColor(Color.White);
			}
			Rendering2.ShapeRenderer renderer = new Rendering2.ShapeRenderer((bxq.ShapeKind)180, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWidth(), this.ShapeData.GetLineStyle().GetColor(), definition);
			renderer.SetOffsetValue(this.ShapeData.GetAngle());
			renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
			// Text is drawn after the shape so it stays on top.
			base.PaintText();
		}
		static FrameShape()
		{
			// The first five points trace and close the 21600-unit frame rectangle.
			FrameShape.vertices = new Point[]
			{
				new Point(0, 0),
				new Point(21600, 0),
				new Point(21600, 21600),
				new Point(0, 21600),
				new Point(0, 0),
				new Point(int.MinValue, -2147483647),
				new Point(-2147483646, -2147483645)
			};
			FrameShape.segments = new ushort[]
			{
				4,
				24576,
				32768,
				1,
				43520,
				32768
			};
			// The first four sites are the midpoints of the four edges.
			FrameShape.connectionSites = new Point[]
			{
				new Point(10800, 0),
				new Point(0, 10800),
				new Point(10800, 21600),
				new Point(21600, 10800),
				new Point(int.MinValue, -2147483647)
			};
			// The eight entries each reference one of ids 327 to 334.
			FrameShape.formulas = new mi.PathCommand[]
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
			// The text box covers the whole frame.
			FrameShape.textRectangles = new cpn.TextRectangle[]
			{
				new cpn.TextRectangle(0, 0, 21600, 21600)
			};
		}
	}
}
