/*
 * Draws a preset shape from geometry tables that belong to the type, varied by three adjust values
 * held per instance. The static constructor fills the connection-point, text-rectangle, formula,
 * segment and vertex tables once, and all instances read the same tables. On each DrawArrowCallout
 * the bounds come from ihl, the selected options become the three adjust values, and a
 * ShapeDefinition built from tables and values is drawn by a ShapeRenderer with the outline width
 * and colour, line colour and angle. Text comes from the base class after the shape is drawn.
 * Options present at draw time overwrite the stored values for later draws.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ayg;
using cpn;
using mi;
using Rendering2;
using bjf;
using bxq;
using Presets;
using Graphics2;
using Diagram;

namespace ArrowShapesAlt
{
	internal class ArrowCalloutVariantShape : ShapeBase
	{
		/// <summary>
		/// Hands position and element to ShapeBase unchanged and sets only the starting adjust
		/// values.
		/// </summary>
		internal ArrowCalloutVariantShape(RenderContext printer, float left, float top, Shape element) : base(printer, left, top, element)
		{
			// 5400, 16200 and 2700 are also the fallbacks DrawArrowCallout writes into any slot no
			// option supplies, so these are the values a shape has when nothing overrides them.
			this.adjustValues = new int[]
			{
				5400,
				16200,
				2700
			};
		}

		internal override void DrawArrowCallout()
		{
			// The casts drop fractions, so a width of 99.9 becomes 99; the renderer and the
			// rectangle both use these truncated numbers.
			int left = (int)ihl.GetLeft();
			int top = (int)ihl.GetTop();
			int width = (int)ihl.GetWidth();
			int height = (int)ihl.GetHeight();
			RectangleF rect = new RectangleF((float)left, (float)top, (float)width, (float)height);
			ihh.imethod_54();
			// Smoothing is set to anti-alias and left that way when the method ends.
			ihh.imethod_55(SmoothingMode.AntiAlias);
			// Defaults are written up front, so a branch that fills one or two slots, or a list
			// that matches no branch, leaves every other slot at 5400, 16200 or 2700.
			int adjust1 = 5400;
			int adjust2 = 16200;
			int adjust3 = 2700;
			// An empty option list skips the mapping and keeps whatever adjustValues already
			// holds.
			if (ihl.selection.iil.Count > 0)
			{
				// One option goes by id, two by an ascending pair of ids, three by list position;
				// any other count falls back to the defaults.
				int count = ihl.selection.iil.Count;
				// With one option, 327, 328 and 329 are matched to their slots and every other id
				// keeps all three defaults.
				if (count != 1)
				{
					if (count != 2)
					{
						if (count != 3)
						{
							// Four or more options are ignored entirely and the defaults are
							// written back.
							adjust1 = 5400;
							adjust2 = 16200;
							adjust3 = 2700;
						}
						else
						{
							// No id check at three options: the first value lands in slot one, the
							// second in slot two, the third in slot three, and a value
							// Convert.ToInt32 cannot convert is thrown out of this method.
							adjust1 = Convert.ToInt32(((ShapeOption)ihl.selection.iil[0]).GetValue());
							adjust2 = Convert.ToInt32(((ShapeOption)ihl.selection.iil[1]).GetValue());
							adjust3 = Convert.ToInt32(((ShapeOption)ihl.selection.iil[2]).GetValue());
						}
					}
					else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 327 && ((ShapeOption)ihl.selection.iil[1]).GetId() == 328)
					{
						// Pairs must arrive in ascending id order; 327 followed by 328 matches
						// here, while 328 followed by 327 matches nothing and leaves the defaults.
						adjust1 = Convert.ToInt32(((ShapeOption)ihl.selection.iil[0]).GetValue());
						adjust2 = Convert.ToInt32(((ShapeOption)ihl.selection.iil[1]).GetValue());
						adjust3 = 2700;
					}
					else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 327 && ((ShapeOption)ihl.selection.iil[1]).GetId() == 329)
					{
						// Example: ids 327 and 329 with values 8000 and 3000 give {8000, 16200,
						// 3000}.
						adjust1 = Convert.ToInt32(((ShapeOption)ihl.selection.iil[0]).GetValue());
						adjust2 = 16200;
						adjust3 = Convert.ToInt32(((ShapeOption)ihl.selection.iil[1]).GetValue());
					}
					else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 328 && ((ShapeOption)ihl.selection.iil[1]).GetId() == 329)
					{
						// Any other pair, such as a repeated id, skips all three checks and keeps
						// the defaults.
						adjust1 = 5400;
						adjust2 = Convert.ToInt32(((ShapeOption)ihl.selection.iil[0]).GetValue());
						adjust3 = Convert.ToInt32(((ShapeOption)ihl.selection.iil[1]).GetValue());
					}
				}
				else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 327)
				{
					adjust1 = Convert.ToInt32(((ShapeOption)ihl.selection.iil[0]).GetValue());
					adjust2 = 16200;
					adjust3 = 2700;
				}
				else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 328)
				{
					adjust1 = 5400;
					// Example: a single option with id 328 and value 12000 gives {5400, 12000,
					// 2700}.
					adjust2 = Convert.ToInt32(((ShapeOption)ihl.selection.iil[0]).GetValue());
					adjust3 = 2700;
				}
				else if (((ShapeOption)ihl.selection.iil[0]).GetId() == 329)
				{
					adjust1 = 5400;
					adjust2 = 16200;
					adjust3 = Convert.ToInt32(((ShapeOption)ihl.selection.iil[0]).GetValue());
				}
				ArrowCalloutVariantShape shape = this;
				int[] values = new int[3];
				values[0] = adjust1;
				values[1] = adjust2;
				values[2] = adjust3;
				// A new array is stored whenever options exist, so earlier values vanish even when
				// the ids matched nothing and only defaults were written.
				shape.adjustValues = values;
			}
			// A new definition wraps the shared tables and this instance's adjustValues on each
			// draw.
			ShapeDefinition definition = new ShapeDefinition(vertices, segments, formulas, adjustValues, textRectangles, 21600, 21600, 10800, 10800, connectionPoints);
			// If the line style has no colour it is given white before the renderer constructor
			// reads its colour.
			if (ihl.GetLineStyle().IsColorEmpty())
			{
				ihl.GetLineStyle().SetColor(Color.White);
			}
			// The angle is set on the renderer with SetOffsetValue before Draw, and the shape kind
			// is fixed for this class.
			ShapeRenderer renderer;
			(renderer = new ShapeRenderer(ShapeKind.EllipseRibbon2, left, top, width, height, ihl.GetOutlineStyle().GetColor(), ihl.GetOutlineStyle().GetWidth(), ihl.GetLineStyle().GetColor(), definition)).SetOffsetValue(ihl.GetAngle());
			renderer.Draw(ihh, ihl, rect);
			// Text painting follows the renderer's draw.
			base.PaintText();
		}

		/// <summary>
		/// Executed once before the type's first use; the tables it fills are not changed again
		/// anywhere in this class.
		/// </summary>
		static ArrowCalloutVariantShape()
		{
			// Four connection points, whose large negative values are passed on to ShapeDefinition
			// as they are.
			Point[] connections = new Point[4];
			connections[0] = new Point(10800, 0);
			connections[1] = new Point(2700, -2147483635);
			connections[2] = new Point(10800, -2147483612);
			connections[3] = new Point(18900, -2147483635);
			ArrowCalloutVariantShape.connectionPoints = connections;
			TextRectangle[] rects = new TextRectangle[1];
			rects[0] = new TextRectangle(-2147483643, -2147483619, -2147483632, -2147483641);
			ArrowCalloutVariantShape.textRectangles = rects;
			// Exactly 78 formula entries, each index 0 to 77 assigned below.
			PathCommand[] commands = new PathCommand[78];
			commands[0] = new PathCommand(24576, 329, 1061, 0);
			commands[1] = new PathCommand(8193, 327, 1, 3);
			commands[2] = new PathCommand(24576, 1024, 1063, 0);
			commands[3] = new PathCommand(8193, 327, 2, 3);
			commands[4] = new PathCommand(40960, 1030, 0, 1072);
			commands[5] = new PathCommand(8192, 327, 0, 0);
			commands[6] = new PathCommand(24576, 1053, 1061, 0);
			commands[7] = new PathCommand(24576, 1053, 328, 0);
			commands[8] = new PathCommand(8192, 327, 2700, 0);
			commands[9] = new PathCommand(24576, 1081, 328, 0);
			commands[10] = new PathCommand(40960, 1033, 0, 1082);
			commands[11] = new PathCommand(8192, 1063, 21600, 0);
			commands[12] = new PathCommand(57345, 1086, 1086, 1071);
			commands[13] = new PathCommand(24576, 1042, 1088, 0);
			commands[14] = new PathCommand(32768, 21600, 0, 1025);
			commands[15] = new PathCommand(32768, 21600, 0, 1027);
			commands[16] = new PathCommand(32768, 21600, 0, 327);
			commands[17] = new PathCommand(32768, 21600, 0, 1032);
			commands[18] = new PathCommand(24576, 1036, 1061, 0);
			commands[19] = new PathCommand(8192, 327, 900, 0);
			commands[20] = new PathCommand(24576, 1031, 1093, 0);
			commands[21] = new PathCommand(8192, 327, 1800, 0);
			commands[22] = new PathCommand(24576, 1048, 1100, 0);
			commands[23] = new PathCommand(8192, 327, 2700, 0);
			commands[24] = new PathCommand(24576, 1097, 328, 0);
			commands[25] = new PathCommand(24576, 1048, 1061, 0);
			commands[26] = new PathCommand(32768, 21600, 0, 1043);
			commands[27] = new PathCommand(32768, 21600, 0, 1045);
			commands[28] = new PathCommand(32768, 21600, 0, 1047);
			commands[29] = new PathCommand(57345, 1069, 1069, 1071);
			commands[30] = new PathCommand(8193, 1091, 2, 3);
			commands[31] = new PathCommand(24576, 1053, 1094, 0);
			commands[32] = new PathCommand(8193, 1092, 1, 3);
			commands[33] = new PathCommand(32768, 21600, 0, 1056);
			commands[34] = new PathCommand(32768, 21600, 0, 1054);
			commands[35] = new PathCommand(24576, 328, 1055, 0);
			commands[36] = new PathCommand(8192, 328, 0, 0);
			commands[37] = new PathCommand(32768, 21600, 0, 1062);
			commands[38] = new PathCommand(24576, 328, 329, 0);
			commands[39] = new PathCommand(24577, 1064, 1065, 1);
			commands[40] = new PathCommand(16385, 10800, 1066, 1);
			commands[41] = new PathCommand(8192, 1067, 0, 1);
			commands[42] = new PathCommand(24577, 329, 1, 5400);
			commands[43] = new PathCommand(32768, 1, 0, 1068);
			commands[44] = new PathCommand(8193, 1025, 1, 10800);
			commands[45] = new PathCommand(32768, 1, 0, 1070);
			commands[46] = new PathCommand(8193, 327, 1, 10800);
			commands[47] = new PathCommand(32769, 1, 1, 329);
			commands[48] = new PathCommand(24577, 1073, 1074, 1);
			commands[49] = new PathCommand(24577, 1075, 1066, 1);
			commands[50] = new PathCommand(40960, 1069, 0, 1076);
			commands[51] = new PathCommand(32768, 10800, 0, 327);
			commands[52] = new PathCommand(32768, 1, 0, 1077);
			commands[53] = new PathCommand(8193, 1027, 1, 10800);
			commands[54] = new PathCommand(57345, 1079, 1079, 1071);
			commands[55] = new PathCommand(32768, 1, 0, 1080);
			commands[56] = new PathCommand(8193, 1032, 1, 10800);
			commands[57] = new PathCommand(24576, 1078, 1061, 0);
			commands[58] = new PathCommand(24577, 1083, 1084, 1);
			commands[59] = new PathCommand(24577, 1085, 1066, 1);
			commands[60] = new PathCommand(40960, 1079, 0, 1069);
			commands[61] = new PathCommand(32768, 10800, 0, 1032);
			commands[62] = new PathCommand(32768, 1, 0, 1087);
			commands[63] = new PathCommand(1, 2700, 1, 10800);
			commands[64] = new PathCommand(8193, 328, 1, 2);
			commands[65] = new PathCommand(32768, 1, 0, 1090);
			commands[66] = new PathCommand(8193, 1054, 1, 10800);
			commands[67] = new PathCommand(8192, 327, 5400, 0);
			commands[68] = new PathCommand(8192, 327, 21600, 0);
			commands[69] = new PathCommand(24577, 1073, 1, -12);
			commands[70] = new PathCommand(24577, 1073, 1095, 1);
			commands[71] = new PathCommand(40960, 1089, 0, 1069);
			commands[72] = new PathCommand(8193, 1043, 1, 10800);
			commands[73] = new PathCommand(57345, 1098, 1098, 1071);
			commands[74] = new PathCommand(32768, 1, 0, 1099);
			commands[75] = new PathCommand(8193, 1047, 1, 10800);
			commands[76] = new PathCommand(24577, 1101, 1066, -12);
			commands[77] = new PathCommand(32768, 10800, 0, 1047);
			ArrowCalloutVariantShape.formulas = commands;
			ArrowCalloutVariantShape.segments = new ushort[]
			{
			8193,
			2,
			8193,
			2,
			24576,
			32768,
			8193,
			2,
			8193,
			2,
			24576,
			32768,
			8193,
			2,
			24576,
			32770,
			8193,
			2,
			24576,
			32770,
			8194,
			1,
			8194,
			1,
			24576,
			32768
			};
			// Forty-nine vertices with repeats: indices 0 and 10 hold the same point, and 4, 22,
			// 27 and 47 share another.
			Point[] points = new Point[49];
			points[0] = new Point(0, int.MinValue);
			points[1] = new Point(-2147483647, -2147483646);
			points[2] = new Point(-2147483645, -2147483644);
			points[3] = new Point(-2147483643, -2147483642);
			points[4] = new Point(-2147483643, -2147483641);
			points[5] = new Point(-2147483640, -2147483639);
			points[6] = new Point(-2147483643, -2147483638);
			points[7] = new Point(-2147483647, -2147483637);
			points[8] = new Point(0, 21600);
			points[9] = new Point(2700, -2147483635);
			points[10] = new Point(0, int.MinValue);
			points[11] = new Point(21600, int.MinValue);
			points[12] = new Point(-2147483634, -2147483646);
			points[13] = new Point(-2147483633, -2147483644);
			points[14] = new Point(-2147483632, -2147483642);
			points[15] = new Point(-2147483632, -2147483641);
			points[16] = new Point(-2147483631, -2147483639);
			points[17] = new Point(-2147483632, -2147483638);
			points[18] = new Point(-2147483634, -2147483637);
			points[19] = new Point(21600, 21600);
			points[20] = new Point(18900, -2147483635);
			points[21] = new Point(21600, int.MinValue);
			points[22] = new Point(-2147483643, -2147483641);
			points[23] = new Point(-2147483629, -2147483628);
			points[24] = new Point(-2147483627, -2147483626);
			points[25] = new Point(-2147483625, -2147483624);
			points[26] = new Point(-2147483625, -2147483623);
			points[27] = new Point(-2147483643, -2147483641);
			points[28] = new Point(-2147483632, -2147483641);
			points[29] = new Point(-2147483622, -2147483628);
			points[30] = new Point(-2147483621, -2147483626);
			points[31] = new Point(-2147483620, -2147483624);
			points[32] = new Point(-2147483620, -2147483623);
			points[33] = new Point(-2147483632, -2147483641);
			points[34] = new Point(-2147483643, -2147483619);
			points[35] = new Point(-2147483618, -2147483617);
			points[36] = new Point(-2147483616, 0);
			points[37] = new Point(10800, 0);
			points[38] = new Point(-2147483615, 0);
			points[39] = new Point(-2147483614, -2147483617);
			points[40] = new Point(-2147483632, -2147483619);
			points[41] = new Point(-2147483632, -2147483641);
			points[42] = new Point(-2147483614, -2147483613);
			points[43] = new Point(-2147483615, -2147483612);
			points[44] = new Point(10800, -2147483612);
			points[45] = new Point(-2147483616, -2147483612);
			points[46] = new Point(-2147483618, -2147483613);
			points[47] = new Point(-2147483643, -2147483641);
			points[48] = new Point(-2147483643, -2147483619);
			ArrowCalloutVariantShape.vertices = points;
		}

		/// <summary>
		/// Shared by every instance; set only by the static constructor.
		/// </summary>
		private static readonly Point[] connectionPoints;

		private static TextRectangle[] textRectangles;

		/// <summary>
		/// Per instance: begins at the constructor defaults and is swapped for a new array whenever
		/// DrawArrowCallout sees options.
		/// </summary>
		private int[] adjustValues;

		private static readonly PathCommand[] formulas;

		private static readonly ushort[] segments;

		private static readonly Point[] vertices;
	}
}
