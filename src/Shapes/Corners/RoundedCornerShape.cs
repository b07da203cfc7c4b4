/*
 * Draws a figure made of five pieces that are filled and outlined one by one: a main outline, a
 * band as tall as the corner size along the top or bottom edge, a curl at one end of that band,
 * and two small parts at the opposite corner on the same side. Format.ZOrder 1 to 4 chooses the
 * edge and the side. Draw builds one brush and one pen and gets all five pieces from
 * CreateCornerPath with the same bounds. It fills them unless the style is none, passes each with
 * the pen to imethod_18 unless the stroke is empty, and then calls base.DrawText. All piece
 * geometry scales from one corner size.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Corners
{
    internal class RoundedCornerShape : ShapeRendering5.ShapeRenderer
    {
        internal RoundedCornerShape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagramming.DiagramShape shape) : base(context, offsetX, offsetY, shape)
        {
        }

        //填充图形
        internal override void Draw()
        {
            // These four values go unchanged to every CreateCornerPath call, so all five pieces
            // are laid out in one rectangle.
            float x = Format.Left();
            float y = Format.Top();
            float width = Format.Width();
            float height = Format.Height();
            RectangleF bounds = new RectangleF(x, y, width, height);
            // The brush is built from this whole-rectangle path rather than from any single piece,
            // and that one brush fills all five pieces.
            GraphicsPath boundsPath = new GraphicsPath();
            boundsPath.AddRectangle(bounds);
            Brush brush = App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(Format.Style(), boundsPath);
            Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(Format.Stroke());
            // Piece 0 is the main outline, 1 the band, 2 the curl at one end of the band, and 3
            // and 4 the two parts at the opposite corner on the same side.
            GraphicsPath path0 = this.CreateCornerPath(x, y, width, height, 0);
            GraphicsPath path1 = this.CreateCornerPath(x, y, width, height, 1);
            GraphicsPath path2 = this.CreateCornerPath(x, y, width, height, 2);
            GraphicsPath path3 = this.CreateCornerPath(x, y, width, height, 3);
            GraphicsPath path4 = this.CreateCornerPath(x, y, width, height, 4);
            if (!Format.Style().GetIsNone())
            {
                // All filling ends before the first imethod_18 call. Piece 3 is filled before
                // piece 2, while imethod_18 gets the pieces in index order.
                Graphics.FillPath(brush, path0);
                Graphics.FillPath(brush, path1);
                Graphics.FillPath(brush, path3);
                Graphics.FillPath(brush, path2);
                Graphics.FillPath(brush, path4);
            }
            if (!Format.Stroke().IsEmpty())
            {
                Graphics.imethod_18(pen, path0);
                Graphics.imethod_18(pen, path1);
                Graphics.imethod_18(pen, path2);
                Graphics.imethod_18(pen, path3);
                Graphics.imethod_18(pen, path4);
            }
            base.DrawText();
        }

        /// <summary>
        /// Returns a fresh GraphicsPath on every call for the piece chosen by type; any type other
        /// than 0 to 3 takes the last branch, the same as 4. Arc angles are in degrees clockwise
        /// from the positive x axis because y grows downward, so a negative sweep runs
        /// counterclockwise.
        /// </summary>
        private GraphicsPath CreateCornerPath(float x, float y, float width, float height, int type)
        {
            GraphicsPath path = new GraphicsPath();
            // cornerSize is kcd[0] per 100000 of the shorter of Format.Width() and
            // Format.Height(), or 13630 per 100000 when extra is null or kcd is empty. For 200 by
            // 100 with no kcd this gives 13630 * 100 / 100000 = 13.63, and kcd[0] = 25000 gives
            // 25. kcd[0] goes through Convert.ToSingle, so it must convert to float.
            float cornerSize = 0f;
            if (Format.extra != null)
            {
                cornerSize = ((Format.extra.kcd.Count <= 0) ? (13630f * ((Format.Width() <= Format.Height()) ? Format.Width() : Format.Height()) / 100000f) : (Convert.ToSingle(Format.extra.kcd[0]) * ((Format.Width() <= Format.Height()) ? Format.Width() : Format.Height()) / 100000f));
            }
            else
            {
                cornerSize = 13630f * ((Format.Width() <= Format.Height()) ? Format.Width() : Format.Height()) / 100000f;
            }
            float size = cornerSize;
            // There is no default branch, so a ZOrder outside 1 to 4 returns an empty path.
            switch (Format.ZOrder)
            {
                // Layout 1: the band runs along the top edge, the curl sits under its left end,
                // and pieces 3 and 4 sit at the bottom-left corner.
                case 1:
                    if (type == 0)
                    {
                        // Piece 0 opens with a half circle over the top of the box from x+size to
                        // x+2size, then runs down the line x+size and curves out to the bottom
                        // edge at x+size/2.
                        path.AddArc(x + size, y, size, size, 0f, -180f);
                        path.AddLine(x + size, y + size / 2f, x + size, y + height - size / 2f);
                        path.AddArc(x, y + height - size, size, size, 0f, 90f);
                        // StartFigure makes the next segment the start of a new figure instead of
                        // joining it to the previous point. When filled, each open figure is
                        // closed with a straight line back to its own start.
                        path.StartFigure();
                        path.AddLine(x + size / 2f, y + height, x + width - 1.5f * size, y + height);
                        path.AddArc(x + width - 2f * size, y + height - size, size, size, 90f, -90f);
                        path.AddLine(x + width - size, y + height - size / 2f, x + width - size, y + size);
                        // This arc has a diameter of size/2 and is centred at (x+1.5size,
                        // y+0.75size). With size 13.63 that is about (x+20.4, y+10.2) with radius
                        // 3.4. It is joined to the climb up x+width-size by a straight segment
                        // along y+size.
                        path.AddArc(x + 1.25f * size, y + size / 2f, size / 2f, size / 2f, 90f, 180f);
                        path.AddLine(x + 1.5f * size, y + size / 2f, x + 2f * size, y + size / 2f);
                    }
                    else if (type == 1)
                    {
                        // Piece 1 is a right half circle, then, as its own figure, a band from y
                        // to y+size running from x+1.5size to x+width-size/2 with a rounded right
                        // end. With size 13.63 and width 200, the band spans x+20.445 to
                        // x+193.185.
                        path.AddArc(x + size, y, size, size, -90f, 180f);
                        path.StartFigure();
                        path.AddLine(x + 1.5f * size, y + size, x + width - size / 2f, y + size);
                        path.AddArc(x + width - size, y, size, size, 90f, -180f);
                        path.AddLine(x + width - size / 2f, y, x + 1.5f * size, y);
                    }
                    else if (type == 2)
                    {
                        // Piece 2 is a single closed figure: a quarter of the size-wide circle,
                        // then the left half of the small circle. CloseFigure then draws a line
                        // back to the first arc's start.
                        path.AddArc(x + size, y, size, size, 0f, 90f);
                        path.AddArc(x + 1.25f * size, y + size / 2f, size / 2f, size / 2f, 90f, 180f);
                        path.CloseFigure();
                    }
                    else if (type == 3)
                    {
                        // Piece 3 is a small half circle bulging right, plus a separate open
                        // three-sided outline around the box from x+size/2 to x+size across and
                        // y+height-size to y+height-size/2 down.
                        path.AddArc(x + 0.25f * size, y + height - size, size / 2f, size / 2f, -90f, 180f);
                        path.StartFigure();
                        path.AddLine(x + size / 2f, y + height - size / 2f, x + size, y + height - size / 2f);
                        path.AddLine(x + size, y + height - size / 2f, x + size, y + height - size);
                        path.AddLine(x + size, y + height - size, x + size / 2f, y + height - size);
                    }
                    else
                    {
                        // Piece 4 traces the small circle's right half in the other direction. In
                        // a new figure it then draws three quarters of the corner circle, from its
                        // top through left and bottom to (x+size, y+height-size/2), and ends with
                        // a line back in to x+size/2.
                        path.AddArc(x + 0.25f * size, y + height - size, size / 2f, size / 2f, 90f, -180f);
                        path.StartFigure();
                        path.AddArc(x, y + height - size, size, size, -90f, -270f);
                        path.AddLine(x + size, y + height - size / 2f, x + size / 2f, y + height - size / 2f);
                    }
                    break;
                // Layout 2 is layout 1 turned upside down: the band is along the bottom edge, the
                // curl at its left end, and pieces 3 and 4 at the top-left corner.
                case 2:
                    if (type == 0)
                    {
                        path.AddArc(x + size, y + height - size, size, size, 0f, 180f);
                        path.AddLine(x + size, y + height - size / 2f, x + size, y + size / 2f);
                        path.AddArc(x, y, size, size, 0f, -90f);
                        path.StartFigure();
                        path.AddLine(x + size / 2f, y, x + width - 1.5f * size, y);
                        path.AddArc(x + width - 2f * size, y, size, size, 270f, 90f);
                        path.AddLine(x + width - size, y + size / 2f, x + width - size, y + height - size);
                        path.AddArc(x + 1.25f * size, y + height - size, size / 2f, size / 2f, 270f, -180f);
                        path.AddLine(x + 1.5f * size, y + height - size / 2f, x + 2f * size, y + height - size / 2f);
                    }
                    else if (type == 1)
                    {
                        path.AddArc(x + size, y + height - size, size, size, 270f, 180f);
                        path.StartFigure();
                        path.AddLine(x + 1.5f * size, y + height, x + width - size / 2f, y + height);
                        path.AddArc(x + width - size, y + height - size, size, size, 90f, -180f);
                        path.AddLine(x + width - size / 2f, y + height - size, x + 1.5f * size, y + height - size);
                    }
                    else if (type == 2)
                    {
                        path.AddArc(x + size, y + height - size, size, size, 0f, -90f);
                        path.AddArc(x + 1.25f * size, y + height - size, size / 2f, size / 2f, 270f, -180f);
                        path.CloseFigure();
                    }
                    else if (type == 3)
                    {
                        path.AddArc(x + 0.25f * size, y + size / 2f, size / 2f, size / 2f, 270f, 180f);
                        path.StartFigure();
                        path.AddLine(x + size / 2f, y + size, x + size, y + size);
                        path.AddLine(x + size, y + size, x + size, y + size / 2f);
                        path.AddLine(x + size, y + size / 2f, x + size / 2f, y + size / 2f);
                    }
                    else
                    {
                        path.AddArc(x + 0.25f * size, y + size / 2f, size / 2f, size / 2f, 270f, 180f);
                        path.StartFigure();
                        path.AddArc(x, y, size, size, 90f, 270f);
                        path.AddLine(x + size, y + size / 2f, x + size / 2f, y + size / 2f);
                    }
                    break;
                // Layout 3: the band runs along the bottom edge with a rounded left end, the curl
                // sits at its right end, and pieces 3 and 4 sit at the top-right corner.
                case 3:
                    if (type == 0)
                    {
                        path.AddArc(x + width - 2f * size, y + height - size, size, size, 180f, -180f);
                        path.AddLine(x + width - size, y + height - size / 2f, x + width - size, y + size / 2f);
                        path.AddArc(x + width - size, y, size, size, 180f, 90f);
                        path.StartFigure();
                        path.AddLine(x + width - size / 2f, y, x + 1.5f * size, y);
                        path.AddArc(x + size, y, size, size, 270f, -90f);
                        path.AddLine(x + size, y + size / 2f, x + size, y + height - size);
                        path.AddLine(x + size, y + height - size, x + width - 1.5f * size, y + height - size);
                        path.AddArc(x + width - 1.75f * size, y + height - size, size / 2f, size / 2f, 270f, 180f);
                        path.AddLine(x + width - 1.5f * size, y + height - size / 2f, x + width - 2f * size, y + height - size / 2f);
                    }
                    else if (type == 1)
                    {
                        // In this layout piece 1 starts with the band itself, and its half circle
                        // at x+width-2size comes last as a separate figure.
                        path.AddLine(x + width - 1.5f * size, y + height - size, x + size / 2f, y + height - size);
                        path.AddArc(x, y + height - size, size, size, 270f, -180f);
                        path.AddLine(x + size / 2f, y + height, x + width - 1.5f * size, y + height);
                        path.StartFigure();
                        path.AddArc(x + width - 2f * size, y + height - size, size, size, 90f, 180f);
                    }
                    else if (type == 2)
                    {
                        path.AddArc(x + width - 2f * size, y + height - size, size, size, 270f, -90f);
                        path.AddArc(x + width - 1.75f * size, y + height - size, size / 2f, size / 2f, 90f, -180f);
                        path.CloseFigure();
                    }
                    else if (type == 3)
                    {
                        path.AddArc(x + width - 0.75f * size, y + size / 2f, size / 2f, size / 2f, 270f, -180f);
                        path.StartFigure();
                        path.AddLine(x + width - size / 2f, y + size, x + width - size, y + size);
                        path.AddLine(x + width - size, y + size, x + width - size, y + size / 2f);
                        path.AddLine(x + width - size, y + size / 2f, x + width - size / 2f, y + size / 2f);
                    }
                    else
                    {
                        // Both arcs and the line share one figure; the second arc starts where the
                        // first one ends, at (x+width-size/2, y+size).
                        path.AddArc(x + width - 0.75f * size, y + size / 2f, size / 2f, size / 2f, 270f, -180f);
                        path.AddArc(x + width - size, y, size, size, 90f, -270f);
                        path.AddLine(x + width - size, y + size / 2f, x + width - size / 2f, y + size / 2f);
                        path.StartFigure();
                    }
                    break;
                // Layout 4: the band runs along the top edge with a rounded left end, the curl
                // sits at its right end, and pieces 3 and 4 sit at the bottom-right corner.
                case 4:
                    if (type == 0)
                    {
                        path.AddArc(x + width - 2f * size, y, size, size, 180f, 180f);
                        path.AddLine(x + width - size, y + size / 2f, x + width - size, y + height - size / 2f);
                        path.AddArc(x + width - size, y + height - size, size, size, 180f, -90f);
                        path.StartFigure();
                        path.AddLine(x + width - size / 2f, y + height, x + 1.5f * size, y + height);
                        path.AddArc(x + size, y + height - size, size, size, 90f, 90f);
                        path.AddLine(x + size, y + height - size / 2f, x + size, y + size);
                        path.AddArc(x + width - 1.75f * size, y + size / 2f, size / 2f, size / 2f, 90f, -180f);
                        path.AddLine(x + width - 1.5f * size, y + size / 2f, x + width - 2f * size, y + size / 2f);
                    }
                    else if (type == 1)
                    {
                        path.AddLine(x + width - 1.5f * size, y, x + size / 2f, y);
                        path.AddArc(x, y, size, size, 270f, -180f);
                        path.AddLine(x + size / 2f, y + size, x + width - 1.5f * size, y + size);
                        path.StartFigure();
                        path.AddArc(x + width - 2f * size, y, size, size, 90f, 180f);
                    }
                    else if (type == 2)
                    {
                        path.AddArc(x + width - 2f * size, y, size, size, 180f, -90f);
                        path.AddArc(x + width - 1.75f * size, y + size / 2f, size / 2f, size / 2f, 90f, -180f);
                        path.CloseFigure();
                    }
                    else if (type == 3)
                    {
                        path.AddArc(x + width - 0.75f * size, y + height - size, size / 2f, size / 2f, 90f, 180f);
                        path.StartFigure();
                        path.AddLine(x + width - size / 2f, y + height - size, x + width - size, y + height - size);
                        path.AddLine(x + width - size, y + height - size / 2f, x + width - size / 2f, y + height - size / 2f);
                    }
                    else
                    {
                        path.AddArc(x + width - 0.75f * size, y + height - size, size / 2f, size / 2f, 90f, 180f);
                        // A positive sweep of 270 runs clockwise from the top of the corner circle
                        // through its right and bottom points to its left point, (x+width-size,
                        // y+height-size/2).
                        path.AddArc(x + width - size, y + height - size, size, size, 270f, 270f);
                        path.StartFigure();
                        path.AddLine(x + width - size, y + height - size / 2f, x + width - size / 2f, y + height - size / 2f);
                    }
                    break;
            }
            // Draw only fills this path and passes it to imethod_18.
            return path;
        }
    }
}
