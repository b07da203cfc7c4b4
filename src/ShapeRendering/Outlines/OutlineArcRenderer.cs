/*
 * Draws a preset shape of kind BlockArc from fixed path tables and two adjust values, in the same
 * way as the Arc renderer but with its own tables and defaults. The adjust values come from
 * options with ids 327 and 328 and are stored in the instance field only when the shape has
 * options. A gradient line style has its color set to white before the fill color is read. The
 * renderer then draws with the truncated bounds, the outline color and width, and the shape angle.
 */
using System;
using ShapeRendering.Fills;

namespace ShapeRendering.Outlines
{
	/// <summary> 类别名称：空心弧形
	/// </summary>
	class OutlineArcRenderer:bjf.ShapeBase
	{
		private static System.Drawing.Point[] Vertices;
		private static ushort[] Segments;
		private static System.Drawing.Point[] GluePoints;
		private static mi.PathCommand[] Commands;
		/// <summary>
		/// Holds the adjust values between calls; Render replaces it only when the shape has
		/// options, so with no options it keeps its initial values or those of the last call that
		/// had options.
		/// </summary>
		private int[] adjustValues = new int[]{11796480, 5400};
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
		internal OutlineArcRenderer(Graphics2.RenderContext cs, float fl, float fr, Diagram.Shape tm):base(cs, fl, fr, tm)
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
			int angle = 11796480, thickness = 5400;
			System.Collections.ArrayList l = ShapeData.selection.Options;
			if (l.Count > 0)
			{
				// Within this block the default branch covers three or more options and resets
				// both values to their defaults; zero options never reach the switch.
				switch (l.Count)
				{
					
					default: 
						angle = 11796480;
						thickness = 5400;
						break;
					
					// One option with id 327 sets the first value and 328 sets the second. Any
					// other id keeps both defaults.
					case 1: 
						if (((ayg.ShapeOption) l[0]).GetId() == 327)
						{
							angle = System.Convert.ToInt32(((ayg.ShapeOption) l[0]).GetValue());
							thickness = 5400;
						}
						else if (((ayg.ShapeOption) l[0]).GetId() == 328)
						{
							angle = 11796480;
							thickness = System.Convert.ToInt32(((ayg.ShapeOption) l[0]).GetValue());
						}
						break;
					
					// Pairs match only in the order shown. For a 328/329 pair the second value
					// comes from the first option. Any other pair keeps both defaults.
					case 2: 
						if (((ayg.ShapeOption) l[0]).GetId() == 327 && ((ayg.ShapeOption) l[1]).GetId() == 328)
						{
							angle = System.Convert.ToInt32(((ayg.ShapeOption) l[0]).GetValue());
							thickness = System.Convert.ToInt32(((ayg.ShapeOption) l[1]).GetValue());
						}
						else if (((ayg.ShapeOption) l[0]).GetId() == 327 && ((ayg.ShapeOption) l[1]).GetId() == 329)
						{
							angle = System.Convert.ToInt32(((ayg.ShapeOption) l[0]).GetValue());
							thickness = 5400;
						}
						else if (((ayg.ShapeOption) l[0]).GetId() == 328 && ((ayg.ShapeOption) l[1]).GetId() == 329)
						{
							angle = 11796480;
							thickness = System.Convert.ToInt32(((ayg.ShapeOption) l[0]).GetValue());
						}
						break;
					
				}
				// A new array is assigned only here; a list of options that matches none of the
				// cases still stores the defaults.
				this.adjustValues = new int[]{angle, thickness};
			}
			Presets.ShapeDefinition definition = new Presets.ShapeDefinition(Vertices, Segments, Commands, adjustValues, null, 21600, 21600, int.MinValue, int.MinValue, GluePoints);
			// For a gradient line style the color is set to white first, so the fill color passed
			// below is white.
			if (ShapeData.GetLineStyle().IsGradient())
				ShapeData.GetLineStyle().SetColor(System.Drawing.Color.White);

			// Bounds are truncated to whole pixels from GetLeft, GetTop, GetWidth and GetHeight,
			// not taken from OriginX and OriginY.
			Rendering2.ShapeRenderer shp2 = new Rendering2.ShapeRenderer(bxq.ShapeKind.BlockArc, left, top, width, height, ShapeData.GetOutlineStyle().GetColor(), ShapeData.GetOutlineStyle().GetWidth(), ShapeData.GetLineStyle().GetColor(), definition);
			shp2.SetOffsetValue(ShapeData.GetAngle());
			shp2.Draw(GraphicsCanvas, ShapeData, r);
		}
		
		/// <summary>
		/// Runs once before the first instance, filling the four tables shared by every
		/// OutlineArcRenderer.
		/// </summary>
		static OutlineArcRenderer()
		{
			Vertices = new System.Drawing.Point[] { new System.Drawing.Point(0, 0), new System.Drawing.Point(21600, 21600), new System.Drawing.Point(int.MinValue + 4, int.MinValue + 3), new System.Drawing.Point(int.MinValue + 2, int.MinValue + 3), new System.Drawing.Point(int.MinValue + 5, int.MinValue + 5), new System.Drawing.Point(int.MinValue + 6, int.MinValue + 6), new System.Drawing.Point(int.MinValue + 2, int.MinValue + 3), new System.Drawing.Point(int.MinValue + 4, int.MinValue + 3), new System.Drawing.Point(0, 0), new System.Drawing.Point(21600, 21600) };
			Segments = new ushort[] { 41988, 42244, 24576, 32768 };
			GluePoints = new System.Drawing.Point[] { new System.Drawing.Point(10800, int.MinValue + 15), new System.Drawing.Point(int.MinValue + 12, int.MinValue + 13), new System.Drawing.Point(10800, int.MinValue + 16), new System.Drawing.Point(int.MinValue + 14, int.MinValue + 13) };
			Commands = new mi.PathCommand[] { new mi.PathCommand((ushort) 0x400A, 10800, 327, 0), new mi.PathCommand((ushort) 0x4009, 10800, 327, 0), new mi.PathCommand((ushort) 0x2000, 1024, 10800, 0), new mi.PathCommand((ushort) 0x2000, 1025, 10800, 0), new mi.PathCommand((ushort) 0x8000, 21600, 0, 1026), new mi.PathCommand((ushort) 0x8000, 10800, 0, 328), new mi.PathCommand((ushort) 0x4000, 10800, 328, 0), new mi.PathCommand((ushort) 0x600A, 1029, 327, 0), new mi.PathCommand((ushort) 0x6009, 1029, 327, 0), new mi.PathCommand((ushort) 0x600A, 1035, 327, 0), new mi.PathCommand((ushort) 0x6009, 1035, 327, 0), new mi.PathCommand((ushort) 0x4002, 10800, 328, 0), new mi.PathCommand((ushort) 0x2000, 1033, 10800, 0), new mi.PathCommand((ushort) 0x2000, 1034, 10800, 0), new mi.PathCommand((ushort) 0x8000, 21600, 0, 1036), new mi.PathCommand((ushort) 0x2006, 1024, 21600, 0), new mi.PathCommand((ushort) 0xE006, 1024, 1030, 1029) };
		}
	}
}
