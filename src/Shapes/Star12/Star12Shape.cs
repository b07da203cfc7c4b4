/*
 * Builds a twelve-pointed star path for a rectangle and places the shape's label in a smaller
 * central box. CreatePath puts outer vertices every 30° on the ellipse inscribed in the rectangle,
 * starting at its rightmost point, and puts inner vertices midway on a similar ellipse scaled by 2
 * * innerRadius / height. DrawText takes GetLayoutBounds, keeps a central part of it, insets it
 * for the stroke, adjusts it for the alignment's font spacing, offsets it by the matrix and passes
 * the result to DrawLabel.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Star12
{
    internal class Star12Shape : ShapeRendering5.ShapeRenderer
    {
        internal Star12Shape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagramming.DiagramShape shape) : base(context, offsetX, offsetY, shape)
        {
        }

        //绘制路径12角星
        internal override GraphicsPath CreatePath(RectangleF rec)
        {
            // Despite the names, these hold the rectangle's top-left corner and its full width and
            // height. The centre is reached by adding half of each.
            float centerx = default(float);
            float centery = default(float);
            float halfwidth = default(float);
            float halfheight = default(float);
            centerx = rec.X;
            centery = rec.Y;
            halfwidth = rec.Width;
            halfheight = rec.Height;
            float innerRadius = 0f;
            // All six branches give rec.Height * (kcd[0] or 38541) / 100000, because the chosen
            // minimum or maximum is always the height. Height 100 gives 38.541.
            if (Format.extra != null)
            {
                if (Format.extra.kcd.Count > 0)
                {
                    if (halfwidth > halfheight)
                    {
                        float minSide = Math.Min(halfwidth, halfheight);
                        innerRadius = minSide * Convert.ToSingle(Format.extra.kcd[0]) / 100000f;
                    }
                    else
                    {
                        float maxSide = Math.Max(halfwidth, halfheight);
                        innerRadius = maxSide * Convert.ToSingle(Format.extra.kcd[0]) / 100000f;
                    }
                }
                else if (halfwidth > halfheight)
                {
                    float minSide = Math.Min(halfwidth, halfheight);
                    innerRadius = minSide * 38541f / 100000f;
                }
                else
                {
                    float maxSide = Math.Max(halfwidth, halfheight);
                    innerRadius = maxSide * 38541f / 100000f;
                }
            }
            else if (halfwidth > halfheight)
            {
                double minSide = Math.Min(halfwidth, halfheight);
                innerRadius = (float)minSide * 38541f / 100000f;
            }
            else
            {
                double maxSide = Math.Max(halfwidth, halfheight);
                innerRadius = (float)maxSide * 38541f / 100000f;
            }
            // These reduce to width = 2 * innerRadius (77.082 for height 100). p scales it by
            // width over height, so a rectangle 200 wide gives 154.164.
            float popper = rec.Height / 2f - innerRadius;
            float width = halfheight - 2f * popper;
            float p = width * halfwidth / halfheight;
            GraphicsPath path = new GraphicsPath();
            PointF[] points = new PointF[3];
            // Pass i joins the outer vertex at 30i degrees through the inner vertex at 15 + 30i to
            // the outer vertex at 30(i + 1). Negating sin keeps the angles counterclockwise on
            // screen.
            for (int i = 0; i < 12; i++)
            {
                // Coordinates are cut to whole numbers toward zero by the (int) cast.
                points[0] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians(i * 30)) * (double)halfwidth / 2.0), 
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians(i * 30)) * (double)halfheight / 2.0));
                points[2] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians((i + 1) * 30)) * (double)halfwidth / 2.0), 
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians((i + 1) * 30)) * (double)halfheight / 2.0));
                points[1] = new PointF(
                    (float)(int)(centerx + halfwidth / 2f + Math.Cos(AngleMath.AngleConverter.DegreesToRadians(15 + i * 30)) * (double)p / 2.0), 
                    (float)(int)(centery + halfheight / 2f + -Math.Sin(AngleMath.AngleConverter.DegreesToRadians(15 + i * 30)) * (double)width / 2.0));
                // Consecutive lines in the one open figure are joined. The last pass ends at 360°,
                // the same direction as the first point, and the path is never closed here.
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
            }
            return path;
        }

        /// <summary>
        /// Replaces the base label placement with a box drawn from the middle of the layout bounds.
        /// </summary>
        internal override void DrawText()
        {
            // The box keeps 48 percent of each dimension, with 26 percent cut off each side but 27
            // percent above and 25 percent below. Bounds (0, 0, 200, 100) give (52, 27, 96, 48).
            RectangleF rec = new RectangleF(
                Format.GetLayoutBounds().X + Format.GetLayoutBounds().Width * 0.26f, 
                Format.GetLayoutBounds().Y + Format.GetLayoutBounds().Height * 0.27f, 
                Format.GetLayoutBounds().Width * 0.48f, 
                Format.GetLayoutBounds().Height * 0.48f);
            // Unless method_0 reports true, every side moves in by half of Stroke().Width().
            if (!Format.Stroke().IsEmpty())
            {
                // For example, a stroke of 2 turns (52, 27, 96, 48) into (53, 28, 94, 46).
                rec.Inflate(-(Format.Stroke().Width() / 2f), -(Format.Stroke().Width() / 2f));
            }
            float spacing = App.Diagrams.Rendering.DiagramRenderer.GetFontSpacing(Format.Font());
            // const_7 and const_9 shift the whole box right by the font spacing, keeping its
            // width. const_0 and const_8 pull in only its right edge. Any other value leaves it as
            // it is.
            switch (Format.StartArrow())
            {
                case Shapes8.TextAlignment.const_7:
                case Shapes8.TextAlignment.const_9:
                    rec.X += spacing;
                    break;
                case Shapes8.TextAlignment.const_0:
                case Shapes8.TextAlignment.const_8:
                    rec.Width -= spacing;
                    break;
            }
            // The matrix offset is added last, so the inset and the spacing are worked out before
            // the box is moved.
            rec.X += (float)Format.GetMatrix().GetLeft();
            rec.Y += (float)Format.GetMatrix().GetTop();
            App.Diagrams.Rendering.DiagramRenderer.DrawLabel(Graphics, Format, rec, Format.Text(), Format.Shadow(), Format.Font(), Format.Color(), Format.StartArrow(), Format.EndArrow());
        }
    }
}
