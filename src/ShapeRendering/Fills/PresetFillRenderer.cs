/*
 * Draws a preset shape of kind Arc by handing fixed vertex, segment, command and glue-point tables
 * plus two adjust values to a ShapeRenderer. The tables are built once by the static constructor
 * and shared by every instance. The adjust values are chosen on each call from the shape's
 * selection options by their ids 327 and 328, with fixed defaults when nothing matches. The
 * renderer gets the integer-truncated bounds, the outline color and width, the line style color
 * and the shape angle, and then draws onto the canvas.
 */
using System;
using ShapeRendering.Fills;
using ShapeRendering.Bevels;
using ShapeRendering.Outlines;
using ShapeRendering.Borders;
using ShapeRendering.Paths;

namespace ShapeRendering.Fills
{
	/// <summary> 类别名称：弧形
	/// </summary>
	class PresetFillRenderer:bjf.ShapeBase
	{
		/// <summary>
		/// Shared by all instances and filled once in the static constructor before any instance is
		/// used.
		/// </summary>
		private static System.Drawing.Point[] Vertices;
		private static ushort[] Segments;
		private static System.Drawing.Point[] GluePoints;
		private static mi.PathCommand[] Commands;
		/// <summary>
		/// Starts at the same values as the defaults chosen in Render, which replaces it with a new
		/// array on every call.
		/// </summary>
		private int[] adjustValues = new int[]{17694720, 0};
		/// <summary> 图形构造子。
		/// 
		/// </summary>
		/// <param name="cs">
		/// 图形上下文。
		/// </param>
		/// <param name="fl">
		/// X轴坐标。
		/// </param>
		/// <param name="fr">
		/// Y轴坐标。
		/// </param>
		/// <param name="tm">
		/// 图形。
		/// </param>
		internal PresetFillRenderer(Graphics2.RenderContext cs, float fl, float fr, Diagram.Shape tm):base(cs, fl, fr, tm)
		{
		}



		/// <summary> 绘制形状。
		/// </summary>
		internal override void  Render()
		{
			int left = (int) ShapeData.GetLeft();
			int top = (int) ShapeData.GetTop();
			int width = (int) ShapeData.GetWidth();
			int height = (int) ShapeData.GetHeight();
			System.Drawing.RectangleF r = new System.Drawing.RectangleF(left, top, width, height);
			GraphicsCanvas.GetSmoothingMode();
			GraphicsCanvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
			int bgcolor = 17694720, partcolor = 0;
			System.Collections.ArrayList l = ShapeData.selection.Options;
			// Zero options, or three or more, fall to the default branch and use both defaults;
			// for example, a single option with id 328 and value 5000 keeps the first default and
			// sets the second value to 5000.
			switch (l.Count)
			{
				
				default: 
					bgcolor = 17694720;
					partcolor = 0;
					break;
				
				// One option with id 327 sets the first value and 328 sets the second. Any other
				// id keeps both defaults.
				case 1: 
					if (((ayg.ShapeOption) l[0]).GetId() == 327)
					{
						bgcolor = System.Convert.ToInt32(((ayg.ShapeOption) l[0]).GetValue());
						partcolor = 0;
					}
					else if (((ayg.ShapeOption) l[0]).GetId() == 328)
					{
						bgcolor = 17694720;
						partcolor = System.Convert.ToInt32(((ayg.ShapeOption) l[0]).GetValue());
					}
					break;
				
				// Pairs match only in the order shown. For a 328/329 pair the second value comes
				// from the first option. Any other pair keeps both defaults.
				case 2: 
					if (((ayg.ShapeOption) l[0]).GetId() == 327 && ((ayg.ShapeOption) l[1]).GetId() == 328)
					{
						bgcolor = System.Convert.ToInt32(((ayg.ShapeOption) l[0]).GetValue());
						partcolor = System.Convert.ToInt32(((ayg.ShapeOption) l[1]).GetValue());
					}
					else if (((ayg.ShapeOption) l[0]).GetId() == 327 && ((ayg.ShapeOption) l[1]).GetId() == 329)
					{
						bgcolor = System.Convert.ToInt32(((ayg.ShapeOption) l[0]).GetValue());
						partcolor = 0;
					}
					else if (((ayg.ShapeOption) l[0]).GetId() == 328 && ((ayg.ShapeOption) l[1]).GetId() == 329)
					{
						bgcolor = 17694720;
						partcolor = System.Convert.ToInt32(((ayg.ShapeOption) l[0]).GetValue());
					}
					break;
				
			}
			// A fresh array is assigned each time, so every definition gets the values of its own
			// call.
			this.adjustValues = new int[]{bgcolor, partcolor};
			Presets.ShapeDefinition definition = new Presets.ShapeDefinition(Vertices, Segments, Commands, adjustValues, null, 21600, 21600, int.MinValue, int.MinValue, GluePoints);

			// The bounds come from GetLeft and GetTop truncated to int rather than from OriginX
			// and OriginY; the outline style supplies the stroke color and width, and the line
			// style supplies the fill color.
			Rendering2.ShapeRenderer shp2 = new Rendering2.ShapeRenderer(bxq.ShapeKind.Arc, left, top, width, height, ShapeData.GetOutlineStyle().GetColor(), ShapeData.GetOutlineStyle().GetWidth(), ShapeData.GetLineStyle().GetColor(), definition);
			// The shape's angle is passed on as the renderer's offset value before drawing.
			shp2.SetOffsetValue(ShapeData.GetAngle());
			shp2.Draw(GraphicsCanvas, ShapeData, r);
		}
		
		/// <summary>
		/// Runs once, before the first instance is created, so the tables are set before any Render
		/// reads them.
		/// </summary>
		static PresetFillRenderer()
		{
			Vertices = new System.Drawing.Point[] { new System.Drawing.Point(0, 0), new System.Drawing.Point(21600, 21600), new System.Drawing.Point(int.MinValue, int.MinValue + 1), new System.Drawing.Point(int.MinValue + 2, int.MinValue + 3), new System.Drawing.Point(10800, 10800), new System.Drawing.Point(int.MinValue, int.MinValue + 1), new System.Drawing.Point(0, 0), new System.Drawing.Point(21600, 21600), new System.Drawing.Point(int.MinValue, int.MinValue + 1), new System.Drawing.Point(int.MinValue + 2, int.MinValue + 3) };
			Segments = new ushort[] { 42244, 2, 24576, 32788, 42244, 32768 };
			GluePoints = new System.Drawing.Point[] { new System.Drawing.Point(int.MinValue, int.MinValue + 1), new System.Drawing.Point(int.MinValue + 2, int.MinValue + 3), new System.Drawing.Point(10800, 10800) };
			Commands = new mi.PathCommand[] { new mi.PathCommand((ushort) 0x4000, 10800, 1028, 0), new mi.PathCommand((ushort) 0x4000, 10800, 1029, 0), new mi.PathCommand((ushort) 0x4000, 10800, 1030, 0), new mi.PathCommand((ushort) 0x4000, 10800, 1031, 0), new mi.PathCommand((ushort) 0x400A, 10800, 327, 0), new mi.PathCommand((ushort) 0x4009, 10800, 327, 0), new mi.PathCommand((ushort) 0x400A, 10800, 328, 0), new mi.PathCommand((ushort) 0x4009, 10800, 328, 0) };
		}
	}
}
