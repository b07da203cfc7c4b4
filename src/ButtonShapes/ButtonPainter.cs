/*
 * Paints a button made of a front face with a curved lower edge and two inverted-L strips above
 * and to the right of it. Each strip is offset up and right by one more step, so together they
 * read as stacked backing plates. Draw stores the step sizes in horkA and horkB, fills all three
 * outlines when the style is visible, and strokes the same outlines when the stroke is visible. It
 * then calls the DrawText override, which reads the same fields to place the label inside the
 * face. Because only Draw sets these fields, DrawText sees zero steps if it runs first.
 */
#region Using Directives

using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;
using Diagramming;
using Graphics2;
using ShapeRendering5;
using Shapes8;

#endregion 

namespace ButtonShapes
{
    /// <summary>
    /// Paints a button with a curved lower edge and stacked backing plates.
    /// </summary>
    class ButtonPainter : ShapeRenderer
    {
        #region Constructor

        internal ButtonPainter(RenderContext context, float x, float y, DiagramShape shape)
            : base(context, x, y, shape) { }

        #endregion

        #region Init

        /// <summary>
        /// These are the step sizes shared by Draw and DrawText: horkA is the horizontal offset
        /// between layers and horkB the vertical one.
        /// </summary>
        private float
            horkA,
            horkB;

        #endregion 

        #region Internal Methods

        /// <summary>
        /// Draws the curved front face and the two backing plates.
        /// </summary>
        internal override void Draw()
        {
            // The steps scale with the bounds. For a 100 by 50 shape, horkA is 7.4 and horkB is
            // 4.6.
            horkA = 0.074f * Format.Bounds().Width;
            horkB = 0.092f * Format.Bounds().Height;
            RenderContext g = Graphics;
            SmoothingMode oldMode = g.GetSmoothingMode();
            g.SetSmoothingMode(SmoothingMode.AntiAlias);
            float x = TextInsetTop;
            float y = TextInsetRight;
            // The plates are sized from Format.Width() and Format.Height(), while the face and the
            // steps use Format.Bounds().
            float width = Format.Width();
            float height = Format.Height();
            // The face starts two vertical steps down and is two steps narrower and shorter than
            // the bounds. In the example it is 85.2 by 40.8 at (x, y+9.2).
            RectangleF lessBox = new RectangleF(
                x, y + horkB * 2,
                Format.Bounds().Width - 2 * horkA, Format.Bounds().Height - 2 * horkB);
            Pen forePen = DiagramRenderer.CreateLinePen(Format.Stroke());
            GraphicsPath thePath = new GraphicsPath();
            thePath.AddRectangle(lessBox);
            Brush backBrush = DiagramRenderer.CreatePathBrush(Format.Style(), thePath);

            if (!Format.Style().IsTransparent()) 
            {
                // This is the same outline as case 1 of the curved flag builder. The right side
                // stops at 0.8 of the face height and the left side at 0.93, and a Bezier joins
                // them. With controls at 0.8 and 1.13 in that order, the curve's midpoint falls at
                // 0.94, from (0.8 + 2.4 + 3.39 + 0.93) / 8.
                GraphicsPath topPath = new GraphicsPath();
                PointF[] tPoints = new PointF[4];
                tPoints[0] = new PointF(lessBox.X, lessBox.Y);
                tPoints[1] = new PointF(lessBox.X + lessBox.Width, lessBox.Y);
                tPoints[2] = new PointF(lessBox.X + lessBox.Width, lessBox.Y + 0.8f * lessBox.Height);
                tPoints[3] = new PointF(lessBox.X, lessBox.Y + 0.93f * lessBox.Height);
                PointF control1 = new PointF(lessBox.X + lessBox.Width / 2, lessBox.Y + lessBox.Height * 1.13f);
                PointF control2 = new PointF(lessBox.X + lessBox.Width / 2, lessBox.Y + 0.8f * lessBox.Height);
                topPath.AddLine(tPoints[0], tPoints[1]);
                topPath.AddLine(tPoints[1], tPoints[2]);
                topPath.AddBezier(tPoints[2], control2, control1, tPoints[3]);
                topPath.AddLine(tPoints[3], tPoints[0]);
                topPath.CloseFigure();
                g.FillPath(backBrush, topPath);
                // The nearer plate is a band from y+horkB to y+2*horkB across the top, plus a band
                // between two steps and one step inside the right edge. That right band reaches
                // down to y+horkB+0.66*height.
                GraphicsPath botPath = new GraphicsPath();
                PointF[] botPoints = new PointF[6];
                botPoints[0] = new PointF(x + horkA, y + 2 * horkB);
                botPoints[1] = new PointF(x + horkA, y + horkB);
                botPoints[2] = new PointF(x + width - horkA, y + horkB);
                botPoints[3] = new PointF(x + width - horkA, y + horkB + 0.66f * height);
                botPoints[4] = new PointF(x + width - 2 * horkA, y + horkB + 0.66f * height);
                botPoints[5] = new PointF(x + width - 2 * horkA, y + 2 * horkB);
                botPath.AddPolygon(botPoints);
                g.FillPath(backBrush, botPath);
                // The farther plate repeats that shape one step further up and right, reaching y
                // and x+width.
                GraphicsPath backPath = new GraphicsPath();
                PointF[] backPoints = new PointF[6];
                backPoints[0] = new PointF(x + 2 * horkA, y + horkB);
                backPoints[1] = new PointF(x + 2 * horkA, y);
                backPoints[2] = new PointF(x + width, y);
                backPoints[3] = new PointF(x + width, y + 0.66f * height);
                backPoints[4] = new PointF(x + width - horkA, y + 0.66f * height);
                backPoints[5] = new PointF(x + width - horkA, y + horkB);
                backPath.AddPolygon(backPoints);
                g.FillPath(backBrush, backPath);
            }
            // The stroke pass rebuilds the three outlines point for point, so any geometry change
            // has to be made in both blocks.
            if (!Format.Stroke().IsTransparent()) 
            {
                GraphicsPath mTopPath = new GraphicsPath();
                PointF[] mTPoints = new PointF[4];
                mTPoints[0] = new PointF(lessBox.X, lessBox.Y);
                mTPoints[1] = new PointF(lessBox.X + lessBox.Width, lessBox.Y);
                mTPoints[2] = new PointF(lessBox.X + lessBox.Width, lessBox.Y + 0.8f * lessBox.Height);
                mTPoints[3] = new PointF(lessBox.X, lessBox.Y + 0.93f * lessBox.Height);
                PointF control1 = new PointF(lessBox.X + lessBox.Width / 2, lessBox.Y + lessBox.Height * 1.13f);
                PointF control2 = new PointF(lessBox.X + lessBox.Width / 2, lessBox.Y + 0.8f * lessBox.Height);
                mTopPath.AddLine(mTPoints[0], mTPoints[1]);
                mTopPath.AddLine(mTPoints[1], mTPoints[2]);
                mTopPath.AddBezier(mTPoints[2], control2, control1, mTPoints[3]);
                mTopPath.AddLine(mTPoints[3], mTPoints[0]);
                mTopPath.CloseFigure();
                g.DrawPath(forePen, mTopPath);
                GraphicsPath mBotPath = new GraphicsPath();
                PointF[] mBotPoints = new PointF[6];
                mBotPoints[0] = new PointF(x + horkA, y + 2 * horkB);
                mBotPoints[1] = new PointF(x + horkA, y + horkB);
                mBotPoints[2] = new PointF(x + width - horkA, y + horkB);
                mBotPoints[3] = new PointF(x + width - horkA, y + horkB + 0.66f * height);
                mBotPoints[4] = new PointF(x + width - 2 * horkA, y + horkB + 0.66f * height);
                mBotPoints[5] = new PointF(x + width - 2 * horkA, y + 2 * horkB);
                mBotPath.AddPolygon(mBotPoints);
                g.DrawPath(forePen, mBotPath);
                GraphicsPath mBackPath = new GraphicsPath();
                PointF[] mBackPoints = new PointF[6];
                mBackPoints[0] = new PointF(x + 2 * horkA, y + horkB);
                mBackPoints[1] = new PointF(x + 2 * horkA, y);
                mBackPoints[2] = new PointF(x + width, y);
                mBackPoints[3] = new PointF(x + width, y + 0.66f * height);
                mBackPoints[4] = new PointF(x + width - horkA, y + 0.66f * height);
                mBackPoints[5] = new PointF(x + width - horkA, y + horkB);
                mBackPath.AddPolygon(mBackPoints);
                g.DrawPath(forePen, mBackPath);
            }
            // This call resolves to the override below, not the base version.
            DrawText();
            g.SetSmoothingMode(oldMode);
        }

        /// <summary>
        /// Draws the label inside the front face of the button.
        /// </summary>
        internal override void DrawText()
        {
            // The text box starts from the full bounds. It is pulled in by half the pen width when
            // a stroke is drawn.
            RectangleF textBox = Format.Bounds();
            if (!Format.Stroke().IsTransparent())
                textBox.Inflate(-(Format.Stroke().Width() / 2), -(Format.Stroke().Width() / 2));
            float spacing = DiagramRenderer.GetFontSpacing(Format.Font());
            // StartArrow supplies the alignment here. Right-aligned text moves right by one font
            // spacing, and left-aligned text loses that spacing from its width.
            if (Format.StartArrow() == TextAlignment.Right || Format.StartArrow() == TextAlignment.BottomRight)
                textBox.X += spacing;
            else if (Format.StartArrow() == TextAlignment.Left || Format.StartArrow() == TextAlignment.BottomLeft)
                textBox.Width -= spacing;
            textBox.X += (float)Format.GetMatrix().OffsetX();
            // Two vertical steps move the text down to the top of the face, and three horizontal
            // steps come off the width to keep the text clear of the plates.
            textBox.Y += (float)Format.GetMatrix().OffsetY() + horkB * 2;
            textBox.Width -= horkA * 3;
            // A box shorter than one font line is grown to the font height around its old centre.
            // For example, height 10 with a 16-unit font moves Y up by 3 and sets the height to
            // 16.
            if (textBox.Height < Format.Font().Height)
            {
                float shift = (Format.Font().Height - textBox.Height) / 2;
                textBox = new RectangleF(textBox.X, textBox.Y - shift, textBox.Width, Format.Font().Height);
            }
            DiagramRenderer.DrawLabel(Graphics, Format, textBox, Format.Text(), Format.Shadow(),
                Format.Font(), Format.Color(), Format.StartArrow(), Format.EndArrow());
        }

        #endregion
    }
}
