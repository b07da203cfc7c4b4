/*
 * Draws a cloud shape from a fixed outline of points plus two adjustment values. The static tables
 * are built once and shared. Unlike the other preset shapes, Draw does not scan every option. It
 * picks values by how many options there are and by which ids sit at which positions. The result
 * goes into a ShapeDefinition on a 21600 by 21600 frame and through a ShapeRenderer, after which
 * text is painted over it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ShapeFrames
{
	class CloudShape : bjf.ShapeBase
	{
		private static readonly Point[] vertices;
		private static readonly ushort[] segments;
		private static readonly Point[] connectionSites;
		private static readonly mi.PathCommand[] formulas;
		/// <summary>
		/// The constructor seeds the two defaults Draw starts from. The array is replaced only when
		/// the option list is non-empty; an empty list reuses the last stored pair.
		/// </summary>
		private int[] adjustValues;
		private static readonly cpn.TextRectangle[] textRectangles;
		internal CloudShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
			this.adjustValues = new int[]
			{
				1350,
				25920
			};
		}
		internal override void Draw()
		{
			// These int casts truncate fractional bounds for both the renderer and bounds.
			int left = (int)this.ShapeData.GetLeft();
			int top = (int)this.ShapeData.GetTop();
			int width = (int)this.ShapeData.GetWidth();
			int height = (int)this.ShapeData.GetHeight();
			RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
			this.GraphicsCanvas.imethod_54();
			this.GraphicsCanvas.imethod_55(SmoothingMode.AntiAlias);
			int adjust1 = 1350;
			int adjust2 = 25920;
			if (this.ShapeData.selection.iil.Count > 0)
			{
				// The count decides the branch. Zero cannot reach the switch, one and two match by
				// position, and anything larger takes the default branch.
				int count = this.ShapeData.selection.iil.Count;
				switch (count)
				{
				// This branch is reached only for three or more options, and it ignores all of
				// them. For example, [327, 328, 329] still gives {1350, 25920}.
				default:
					adjust1 = 1350;
					adjust2 = 25920;
					break;
				// A single option overrides only the value its id selects: 327 sets the first
				// value and 328 sets the second. Any other id keeps both defaults.
				case 1:
					if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 327)
					{
						// Convert.ToInt32 maps a null value to 0 and throws when a value cannot be
						// converted or overflows an int.
						adjust1 = Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
						adjust2 = 25920;
					}
					else if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 328)
					{
						adjust1 = 1350;
						adjust2 = Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
					}
					break;
				// Pairs are matched by position. 327 then 328 sets both values. 327 then 329 keeps
				// the second default. 328 then 329 takes the second value from slot 0. The same
				// ids in reverse order match none of these and keep both defaults.
				case 2:
					// Duplicates such as 327 then 327 match none of the branches and keep both
					// defaults.
					if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 327 && ((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetId() == 328)
					{
						adjust1 = Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
						adjust2 = Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetValue());
					}
					else if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 327 && ((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetId() == 329)
					{
						adjust1 = Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
						adjust2 = 25920;
					}
					else if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 328 && ((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetId() == 329)
					{
						adjust1 = 1350;
						adjust2 = Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
					}
					break;
				}
				// This runs for every non-empty list, including the branches that keep only
				// defaults. A stored pair from an earlier draw is therefore reset to {1350, 25920}
				// whenever no branch applies.
				this.adjustValues = new int[]
				{
					adjust1,
					adjust2
				};
			}
			Presets.ShapeDefinition definition = new Presets.ShapeDefinition(CloudShape.vertices, CloudShape.segments, CloudShape.formulas, this.adjustValues, CloudShape.textRectangles, 21600, 21600, int.MinValue, int.MinValue, CloudShape.connectionSites);
			if (this.ShapeData.GetLineStyle().IsColorEmpty())
			{
				// The renderer takes the line color in its constructor, so this default must be
				// set first. It is written into the shape's line style and persists.
				this.ShapeData.GetLineStyle().SetColor(Color.White);
			}
			Rendering2.ShapeRenderer renderer = new Rendering2.ShapeRenderer((bxq.ShapeKind)106, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWidth(), this.ShapeData.GetLineStyle().GetColor(), definition);
			renderer.SetOffsetValue(this.ShapeData.GetAngle());
			renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
			// Text is painted over the finished shape so the shape cannot hide it.
			base.PaintText();
		}
		static CloudShape()
		{
			// The first 67 points form the outline: a start point at (1930, 7160) followed by 66
			// more, ending back on the start. Next come eleven groups of four points each. Nine
			// groups begin exactly on an outline vertex, and two begin 10 units to the right of
			// one in x. The table closes with six points passed to ShapeDefinition as written.
			CloudShape.vertices = new Point[]
			{
				new Point(1930, 7160),
				new Point(1530, 4490),
				new Point(3400, 1970),
				new Point(5270, 1970),
				new Point(5860, 1950),
				new Point(6470, 2210),
				new Point(6970, 2600),
				new Point(7450, 1390),
				new Point(8340, 650),
				new Point(9340, 650),
				new Point(10004, 690),
				new Point(10710, 1050),
				new Point(11210, 1700),
				new Point(11570, 630),
				new Point(12330, 0),
				new Point(13150, 0),
				new Point(13840, 0),
				new Point(14470, 460),
				new Point(14870, 1160),
				new Point(15330, 440),
				new Point(16020, 0),
				new Point(16740, 0),
				new Point(17910, 0),
				new Point(18900, 1130),
				new Point(19110, 2710),
				new Point(20240, 3150),
				new Point(21060, 4580),
				new Point(21060, 6220),
				new Point(21060, 6720),
				new Point(21000, 7200),
				new Point(20830, 7660),
				new Point(21310, 8460),
				new Point(21600, 9450),
				new Point(21600, 10460),
				new Point(21600, 12750),
				new Point(20310, 14680),
				new Point(18650, 15010),
				new Point(18650, 17200),
				new Point(17370, 18920),
				new Point(15770, 18920),
				new Point(15220, 18920),
				new Point(14700, 18710),
				new Point(14240, 18310),
				new Point(13820, 20240),
				new Point(12490, 21600),
				new Point(11000, 21600),
				new Point(9890, 21600),
				new Point(8840, 20790),
				new Point(8210, 19510),
				new Point(7620, 20000),
				new Point(7930, 20290),
				new Point(6240, 20290),
				new Point(4850, 20290),
				new Point(3570, 19280),
				new Point(2900, 17640),
				new Point(1300, 17600),
				new Point(480, 16300),
				new Point(480, 14660),
				new Point(480, 13900),
				new Point(690, 13210),
				new Point(1070, 12640),
				new Point(380, 12160),
				new Point(0, 11210),
				new Point(0, 10120),
				new Point(0, 8590),
				new Point(840, 7330),
				new Point(1930, 7160),
				new Point(1930, 7160),
				new Point(1950, 7410),
				new Point(2040, 7690),
				new Point(2090, 7920),
				new Point(6970, 2600),
				new Point(7200, 2790),
				new Point(7480, 3050),
				new Point(7670, 3310),
				new Point(11210, 1700),
				new Point(11130, 1910),
				new Point(11080, 2160),
				new Point(11030, 2400),
				new Point(14870, 1160),
				new Point(14720, 1400),
				new Point(14640, 1720),
				new Point(14540, 2010),
				new Point(19110, 2710),
				new Point(19130, 2890),
				new Point(19230, 3290),
				new Point(19190, 3380),
				new Point(20830, 7660),
				new Point(20660, 8170),
				new Point(20430, 8620),
				new Point(20110, 8990),
				new Point(18660, 15010),
				new Point(18740, 14200),
				new Point(18280, 12200),
				new Point(17000, 11450),
				new Point(14240, 18310),
				new Point(14320, 17980),
				new Point(14350, 17680),
				new Point(14370, 17360),
				new Point(8220, 19510),
				new Point(8060, 19250),
				new Point(7960, 18950),
				new Point(7860, 18640),
				new Point(2900, 17640),
				new Point(3090, 17600),
				new Point(3280, 17540),
				new Point(3460, 17450),
				new Point(1070, 12640),
				new Point(1400, 12900),
				new Point(1780, 13130),
				new Point(2330, 13040),
				new Point(int.MinValue, -2147483647),
				new Point(-2147483646, -2147483645),
				new Point(-2147483644, -2147483643),
				new Point(-2147483642, -2147483641),
				new Point(-2147483640, -2147483639),
				new Point(-2147483638, -2147483637)
			};
			CloudShape.segments = new ushort[]
			{
				8214,
				24576,
				32768,
				8193,
				32768,
				8193,
				32768,
				8193,
				32768,
				8193,
				32768,
				8193,
				32768,
				8193,
				32768,
				8193,
				32768,
				8193,
				32768,
				8193,
				32768,
				8193,
				32768,
				8193,
				32768,
				46338,
				24576,
				32768,
				46338,
				24576,
				32768,
				46338,
				24576,
				32768
			};
			// The four sites lie near the middles of the top, left, bottom and right sides. The
			// top one sits at y 1220 and the left one at x 50 rather than on the frame edge,
			// matching where the outline reaches.
			CloudShape.connectionSites = new Point[]
			{
				new Point(10800, 1220),
				new Point(50, 10800),
				new Point(10800, 21600),
				new Point(21600, 10800),
				new Point(-2147483624, -2147483623)
			};
			// Ids 327 and 328, the two ids Draw reads from the options, appear here combined with
			// the constants 600, 10800 and 0. The other entries reference numbers from 1036 upward
			// and are kept exactly as written.
			CloudShape.formulas = new mi.PathCommand[]
			{
				new mi.PathCommand(16384, 9000, 1036, 0),
				new mi.PathCommand(16384, 9000, 1037, 0),
				new mi.PathCommand(16384, 12600, 1036, 0),
				new mi.PathCommand(16384, 12600, 1037, 0),
				new mi.PathCommand(16384, 9600, 1038, 0),
				new mi.PathCommand(16384, 9600, 1039, 0),
				new mi.PathCommand(16384, 12000, 1038, 0),
				new mi.PathCommand(16384, 12000, 1039, 0),
				new mi.PathCommand(8192, 327, 0, 600),
				new mi.PathCommand(8192, 328, 0, 600),
				new mi.PathCommand(8192, 327, 600, 0),
				new mi.PathCommand(8192, 328, 600, 0),
				new mi.PathCommand(57355, 1040, 1046, 1047),
				new mi.PathCommand(57356, 1040, 1046, 1047),
				new mi.PathCommand(57355, 1041, 1046, 1047),
				new mi.PathCommand(57356, 1041, 1046, 1047),
				new mi.PathCommand(8192, 1043, 12600, 0),
				new mi.PathCommand(8192, 1042, 15600, 0),
				new mi.PathCommand(8193, 1043, 2, 0),
				new mi.PathCommand(8193, 1044, 1, 3),
				new mi.PathCommand(8192, 1045, 0, 17400),
				new mi.PathCommand(24704, 1046, 1047, 0),
				new mi.PathCommand(8192, 327, 0, 10800),
				new mi.PathCommand(8192, 328, 0, 10800),
				new mi.PathCommand(8192, 327, 0, 0),
				new mi.PathCommand(8192, 328, 0, 0)
			};
			// The text box runs from (3000, 3320) to (17110, 17330), inset from the frame on all
			// sides so text stays inside the cloud's outline.
			CloudShape.textRectangles = new cpn.TextRectangle[]
			{
				new cpn.TextRectangle(new Point(3000, 3320), new Point(17110, 17330))
			};
		}
	}
}
