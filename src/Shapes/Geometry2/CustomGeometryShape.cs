/*
 * Draws a shape from fixed geometry tables through the shared ShapeRenderer, with a single adjust
 * value taken from the shape's options. The vertex, segment, path-command, connection-site and
 * text-rectangle tables never change; only the adjust value varies, and it is rebuilt on every
 * Draw before the ShapeDefinition is put together. After the renderer has drawn onto the canvas,
 * the base class draws the shape's text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ayg;
using bjf;
using bxq;
using cpn;
using Diagram;
using mi;
using Presets;
using Rendering2;

namespace Shapes.Geometry2
{
	class CustomGeometryShape:ShapeBase
	{
		//Path Props
		private static readonly  System.Drawing.Point [] vertices=new System.Drawing.Point[]{new System.Drawing.Point(int.MinValue,0),new System.Drawing.Point(0,-2147483647),new System.Drawing.Point(0,-2147483646),new System.Drawing.Point(int.MinValue,21600),new System.Drawing.Point(-2147483645,21600),new System.Drawing.Point(21600,-2147483646),new System.Drawing.Point(21600,-2147483647),new System.Drawing.Point(-2147483645,0),new System.Drawing.Point(int.MinValue,0),new System.Drawing.Point(int.MinValue,0),new System.Drawing.Point(0,-2147483647),new System.Drawing.Point(0,-2147483646),new System.Drawing.Point(int.MinValue,21600),new System.Drawing.Point(-2147483645,21600),new System.Drawing.Point(21600,-2147483646),new System.Drawing.Point(21600,-2147483647),new System.Drawing.Point(-2147483645,0)};
		private static readonly  System.UInt16 [] segmentInfo=new System.UInt16[]{42753,1,43009,1,42753,1,43009,1,24576,33044,42753,1,43009,32768,42753,1,43009,32768};
		private static readonly  System.Drawing.Point [] connectionSites=new System.Drawing.Point[]{new System.Drawing.Point(10800,0),new System.Drawing.Point(0,10800),new System.Drawing.Point(10800,21600),new System.Drawing.Point(21600,10800)};
		/// <summary>
		/// The renderer evaluates these path commands together with the adjust values; they are
		/// passed along unchanged.
		/// </summary>
		private static readonly  PathCommand[] pathCommands=new PathCommand[]{new PathCommand(24576,320,327, 0),new PathCommand(24576,321,327, 0),new PathCommand(40960,323,0, 327),new PathCommand(40960,322,0, 327),new PathCommand(8322,327,0, 450),new PathCommand(8192,1028,0, 10800),new PathCommand(32768, 0, 0, 327),new PathCommand(40960,1030,0, 1029),new PathCommand(40960, 320,0,1031),new PathCommand(40960,321,0, 1031),new PathCommand(24576,322,1031, 0),new PathCommand(24576,323,1031, 0),new PathCommand(40960, 320, 0, 1029),new PathCommand(40960, 321, 0, 1029),new PathCommand(24576,322,1029, 0),new PathCommand(24576,323,1029, 0)};
		private static readonly  TextRectangle[] textRectangles=new TextRectangle[]{new TextRectangle(new Point(int.MinValue + 8, int.MinValue + 9), new Point(int.MinValue + 10, int.MinValue + 11))};

		/// <summary>
		/// This holds the single adjust value. Each Draw replaces the value set in the constructor,
		/// so only Draw decides what the renderer gets.
		/// </summary>
		private int [] adjustValues;

		internal CustomGeometryShape(Graphics2.RenderContext context,float x,float y,Shape shape)
			:base(context,x,y,shape)
		{
			adjustValues=new int  [] {(int)0xe10};
		}

		internal override void Draw()
		{
			// Bounds are truncated to integers before they reach the renderer.
			int left=(int)ShapeData.GetLeft();
			int top=(int)ShapeData.GetTop();
			int width=(int)ShapeData.GetWidth();
			int height=(int)ShapeData.GetHeight();
			RectangleF gdirect=new RectangleF(left,top,width,height);
			GraphicsCanvas.GetSmoothingMode();
			GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);
			int securityPara=0;
			// The first option's value is used as the adjust value as it is, with no scaling to
			// the shape size; without options, a fixed default is used instead.
			if(ShapeData.selection.Options.Count>0)
			{			
				securityPara=Convert.ToInt32(((ShapeOption)(ShapeData.selection.Options[0]))
					.GetValue());
				adjustValues=new int [] {securityPara};
			}
			else
			{
				adjustValues=new int [] {0x708};
			}

			ShapeDefinition [] formulaArray=new ShapeDefinition [] 
				{
					new ShapeDefinition(  vertices,
					segmentInfo,
					pathCommands,
					adjustValues,
					textRectangles,
					0x5460,
					0x5460,
					int.MinValue,
					int.MinValue,
					connectionSites)};
			// An empty fill colour becomes white on the line style before the renderer reads the
			// colour.
			if(ShapeData.GetLineStyle().IsColorEmpty())
				ShapeData.GetLineStyle().SetColor(Color.White);
			ShapeRenderer shapeDrawer =new ShapeRenderer(
				ShapeKind.BracketPair,
				left,
				top,
				width,
				height,
				ShapeData.GetOutlineStyle().GetLineColor(),
				ShapeData.GetOutlineStyle().GetLineWidth(),
				ShapeData.GetLineStyle().GetColor(),
				formulaArray[0]);
			// The angle goes to the renderer before Draw. The text is drawn last so it appears
			// over the shape.
			shapeDrawer.SetOffsetValue(ShapeData.GetAngle());
			shapeDrawer.Draw(GraphicsCanvas,ShapeData,gdirect);
			base.DrawText();
		}
	}
}
