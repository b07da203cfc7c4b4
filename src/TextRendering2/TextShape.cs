/*
 * Draws a text label, with an optional drop shadow, on the render context, but only when feature
 * flag 12064 is set. The label settings choose the font family, the italic style and the size. The
 * text-block style supplies the shadow's color, alpha, width and offset, and the line and outline
 * styles give the gradient. The text is measured first, so that a brush can be built over a
 * rectangle of the measured size before the same text is drawn with it.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace TextRendering2
{
	internal class TextShape : bjf.ShapeBase
	{
		internal TextShape(Graphics2.RenderContext g, float xPap, float yPap, Diagram.Shape rendShape):base(g, xPap, yPap, rendShape)
		{
		}

		//the method that draws the drop shadow effect
		internal override void Draw()
		{
			if (!Config2.FeatureFlags.atbg(12064)) return;

			//get the graphics - we'll need it.
			Graphics2.RenderContext g = GraphicsCanvas;

			//use Anti aliasing
			g.imethod_55( System.Drawing.Drawing2D.SmoothingMode.AntiAlias );

			Rendering.Styling.StyleSettings fillFormat = ShapeData.GetTextBlock();
			Rendering.Items.EntryModel textProperties = ShapeData.GetLabel();

			//work out the font style
			FontStyle fs = FontStyle.Regular;
			if ( textProperties.GetSelected() )
				fs = FontStyle.Italic;

			//get the outline alpha 0-255
			int outlineAlpha = (int)(255.0 * fillFormat.GetOffsetX());
			// Alpha treats GetOffsetX as a fraction from 0 to 1, so 0.5 gives 127 after
			// truncation. Width is GetOffsetY minus GetRatio, also truncated: 6.8 - 2 gives 4.
			int outlineWidth = (int)(fillFormat.GetOffsetY() - fillFormat.GetRatio());

			ShapeData.GetLineStyle().GetEffect().GetTextureBuilder();
			ShapeRendering.ShapeEffects path = new ShapeRendering.ShapeEffects();
			path.SetGradient(ShapeData.GetLineStyle().GetColor(), ShapeData.GetOutlineStyle().GetColor(), (int)ShapeData.GetOutlineStyle().GetWidth());

			// When the style is not visible, shadows are only switched off and no shadow color or
			// offset is set. The shadow offset point is (GetOffsetY, GetWidth), each truncated to
			// int.
			if (fillFormat.GetVisible()) 
			{
				path.SetShadowEnabled(true);
				path.ClearEffects();
				path.SetShadow( Color.FromArgb( outlineAlpha, fillFormat.GetPrimaryColor().R, fillFormat.GetPrimaryColor().G, fillFormat.GetPrimaryColor().B ), outlineWidth, new System.Drawing.Point((int)fillFormat.GetOffsetY(), (int)fillFormat.GetWidth() ) );
			}
			else 
				path.SetShadowEnabled(false);

			FontFamily family = new FontFamily(textProperties.GetDescription());

			StringFormat textFormat = new StringFormat();
			float textUsedWidthEx = 0, textUsedHeightEx = 0;
			
			//measure the text
			path.MeasureText(g,family, fs, textProperties.GetLevel() + 12, textProperties.GetLabel(),new System.Drawing.Point(-10,0), textFormat, ref textUsedWidthEx, ref textUsedHeightEx );
			
			// The measure and draw calls both use size level + 12 and origin (-10, 0). They must
			// stay equal, or the brush rectangle will not match the drawn text.
			System.Drawing.RectangleF  boundsExact = new System.Drawing.RectangleF(0, 0, textUsedWidthEx, textUsedHeightEx );

			System.Drawing.Drawing2D.GraphicsPath textPath = new System.Drawing.Drawing2D.GraphicsPath();
			
			textPath.AddRectangle(boundsExact);

			System.Drawing.Brush theTextBrush = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), textPath);
			
			path.SetBrushGradient(theTextBrush, ShapeData.GetOutlineStyle().GetColor(), (int)ShapeData.GetOutlineStyle().GetWidth());
			
			path.DrawText(g,family, fs, textProperties.GetLevel() + 12, textProperties.GetLabel(),new System.Drawing.Point(-10,0), textFormat );
		}
	}
}
