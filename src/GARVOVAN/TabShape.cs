/*
 * Builds an outline with one flat side and one side rounded into a half ellipse that spans the
 * whole rectangle; Format.ZOrder 1 or 2 rounds the right side and 3 or 4 the left. Lines and the
 * arc are added in drawing order, so GraphicsPath joins them into one closed figure.
 */
using ShapeRendering5;
using Graphics2;
using Diagramming;

namespace GARVOVAN
{
    internal class TabShape : ShapeRenderer
    {
        internal TabShape(RenderContext sc, float xscale, float yscale, DiagramShape sgp) : base(sc, xscale, yscale, sgp) { }
        internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF ReginsionTemp)
        {
            float x = ReginsionTemp.X;
            float y = ReginsionTemp.Y;
            float width = ReginsionTemp.Width;
            float height = ReginsionTemp.Height;
            System.Drawing.Drawing2D.GraphicsPath myPath = new System.Drawing.Drawing2D.GraphicsPath();
            switch (Format.ZOrder)
            {
                case 1:
                case 2:
                    {
                        myPath.AddLine(x, y, x + 0.5f * width, y);
                        // The arc uses the full rectangle as its ellipse and sweeps 180 degrees
                        // from the top (270) through the right to the bottom, so the rounded side
                        // reaches the right edge.
                        myPath.AddArc(x, y, width, height, 270, 180);
                        myPath.AddLine(x + width / 2, y + height, x, y + height);
                        myPath.AddLine(x, y + height, x, y);
                        break;
                    }
                case 3:
                case 4:
                    {
                        // Here the arc starts at the bottom (90) and sweeps through the left to
                        // the top; the lines then run along the top, down the right edge and back
                        // to the bottom centre where the arc began.
                        myPath.AddArc(x, y, width, height, 90, 180);
                        myPath.AddLine(x + width / 2, y, x + width, y);
                        myPath.AddLine(x + width, y, x + width, y + height);
                        myPath.AddLine(x + width, y + height, x + width / 2, y + height);
                        break;
                    }
            }
            myPath.CloseFigure();
            return myPath;
        }
    }
}
