/*
 * Draws a free-form shape from a stored list of path entries, each holding two scale values and a
 * list of drawing commands with points. getPolyPath walks those commands in order and scales each
 * point from the entry's own coordinate range into the shape's bounds, using integer arithmetic.
 * It adds lines, Bezier curves, arcs and figure breaks to a GraphicsPath. Draw builds the bounds
 * rectangle and gets the paths. It fills each path with the shape's brush and strokes it with its
 * pen unless style or stroke is none, then draws the text. Drawing happens only when feature flag
 * 12968 is enabled.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Graphics2;
using Config2;
using bnt;
using Lists2;
using Storage;
using Diagramming;
using ShapeRendering5;
using Collections2;
using App.Diagrams.Rendering;

namespace PathShapes
{
    internal class PathShape : ShapeRenderer
    {
        internal PathShape( RenderContext newLabel, float newTextLeft, float newTextTop, DiagramShape newTextbox )
            : base( newLabel, newTextLeft, newTextTop, newTextbox )
        {
        }

        /// <summary>
        /// Returns null when there is no format list, and otherwise an array with one slot per
        /// entry.
        /// </summary>
        private GraphicsPath[] getPolyPath( RectangleF newRectangle )
        {
            GraphicsPath    graphpath1 = new GraphicsPath();              
            if( Format.GetFormat() == null )
            {
                return null;
            }

            EntryList2 newAbsPath = Format.GetFormat();

            int pathNum = 0;
            pathNum = newAbsPath.GetEntries().Count;

            GraphicsPath[] newPath = new GraphicsPath[pathNum];
           

            int left = 0;
            int top = 0;
            int right = 0;
            int bottom = 0;
            int x2 = 0;
            int y2 = 0;
            int x3 = 0;
            int y3 = 0;
            int x4 = 0;
            int y4 = 0;
            // The bounds are truncated to int here, so all later scaling is integer math.
            int newX = (int)newRectangle.X ;
            int newY = (int)newRectangle.Y ;
            int newWidth2 = (int)newRectangle.Width ;
            int newHeight2 = (int)newRectangle.Height;

            // x3 and y3 carry the pen position from command to command and from entry to entry. A
            // line or curve that comes before any MoveTo starts from 0,0 or from where the
            // previous entry ended.
            for (int pathid = 0; pathid < pathNum; pathid++)
            {
                // The second value divides the X coordinates and the first divides the Y
                // coordinates, so a point whose X equals left lands on the right edge.
                left = (int)(((ItemStore)newAbsPath.GetEntries()[pathid]).GetSecondValue());
                top = (int)(((ItemStore)newAbsPath.GetEntries()[pathid]).GetFirstValue());
                // Raising a zero divisor to 1 avoids a division by zero. A negative divisor is
                // only moved one step toward zero.
                if (left <= 0)
                {
                    left++;
                }
                if (top <= 0)
                {
                    top++;
                }

                foreach(ItemCollection pathcommend in ((ItemStore)newAbsPath.GetEntries()[pathid]).GetItems())
                {
                    // Slots beyond the command's point count stay at (0,0). A command with no
                    // points, or with more than four, leaves all four slots at (0,0).
                    Point[] pt = new Point[4];
                    if (pathcommend.GetItems().Count == 1)
                    {
                        pt[0] = (Point)pathcommend.GetItems()[0];
                    }
                    else if (pathcommend.GetItems().Count == 2)
                    {
                        pt[0] = (Point)pathcommend.GetItems()[0];
                        pt[1] = (Point)pathcommend.GetItems()[1];
                    }
                    else if (pathcommend.GetItems().Count == 3)
                    {
                        pt[0] = (Point)pathcommend.GetItems()[0];
                        pt[1] = (Point)pathcommend.GetItems()[1];
                        pt[2] = (Point)pathcommend.GetItems()[2];
                    }
                    else if (pathcommend.GetItems().Count == 4)
                    {
                        pt[0] = (Point)pathcommend.GetItems()[0];
                        pt[1] = (Point)pathcommend.GetItems()[1];
                        pt[2] = (Point)pathcommend.GetItems()[2];
                        pt[3] = (Point)pathcommend.GetItems()[3];
                    }

                    // Commands of any other kind are skipped.
                    switch (pathcommend.GetLayoutInfo())
                    {
                        case LayoutInfo.LineTo:
                            // LineTo takes its target from pt[1], not pt[0]. Example: pt[1].X =
                            // 500, left = 1000, width 200 and X 10 give 500*200/1000 + 10 = 110,
                            // and integer division drops any remainder.
                            x2 = pt[1].X * newWidth2 / left + newX ;
                            y2 = pt[1].Y * newHeight2 / top + newY;
                            graphpath1.AddLine(x3, y3, x2, y2);
                            x3 = x2;
                            y3 = y2;
                            break;

                        // CurveTo uses pt[1] and pt[2] as control points and pt[3] as the end
                        // point, then moves the pen to that end point.
                        case LayoutInfo.CurveTo:
                            x2 = pt[1].X * newWidth2 / left + newX;
                            y2 = pt[1].Y * newHeight2 / top + newY;
                            x4 = pt[2].X * newWidth2 / left + newX;
                            y4 = pt[2].Y * newHeight2 / top + newY;
                            right = pt[3].X * newWidth2 / left + newX;
                            bottom = pt[3].Y * newHeight2 / top + newY;
                            graphpath1.AddBezier(x3, y3, x2, y2, x4, y4, right, bottom);
                            x3 = right;
                            y3 = bottom;
                            break;

                        case LayoutInfo.MoveTo:
                            // StartFigure stops the new figure from being joined to the previous
                            // one by a line.
                            graphpath1.StartFigure();
                            x3 = pt[0].X * newWidth2 / left + newX;
                            y3 = pt[0].Y * newHeight2 / top + newY;
                            break;

                        case LayoutInfo.CloseFigure:
                            graphpath1.CloseFigure();
                            break;

                        // ArcTo's bounding box starts at the shape's top-left corner and is twice
                        // the scaled pt[1] in size. pt[2], scaled the same way, supplies the start
                        // and sweep angles in degrees, and the pen position becomes the top-left
                        // corner.
                        case LayoutInfo.ArcTo:
                            x3 = newX;
                            y3 = newY;

                            x2 = pt[1].X * newWidth2 / left;
                            y2 = pt[1].Y * newHeight2 / top;
                            x4 = pt[2].X * newWidth2 / left;
                            y4 = pt[2].Y * newHeight2 / top;
                            graphpath1.AddArc(x3, y3, x2 *2, y2*2, (float)x4, (float)y4);
                            break;
                    }
                }
                newPath[pathid] = graphpath1;
            }
            return    newPath;
        }

        internal override void Draw()
        {
            // Only an enabled flag 12968 draws anything; otherwise Draw does nothing, not even
            // text.
            if( FeatureFlags.IsEnabled( 12968 ) )
            {
                float x = Format.Bounds().X;
                float y = Format.Bounds().Y;
                float totalw = Format.Bounds().Width;
                float totalh = Format.Bounds().Height;            
                RectangleF newRectangle = new  RectangleF( x,y,totalw,totalh );                

                // The current smoothing mode is saved before switching to antialiasing, so that
                // the last step can put it back.
                SmoothingMode ceg1 = Graphics.GetSmoothingMode();
                Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
                GraphicsPath graphpath1 = new GraphicsPath();
                // The brush is built against a path that covers the whole bounds rectangle.
                graphpath1.AddRectangle(newRectangle);                 
                Brush brush1 = DiagramRenderer.CreatePathBrush( Format.Style(), graphpath1 );
                Pen pen1 = DiagramRenderer.CreateLinePen( Format.Stroke() );
                

                
                // A null result, meaning there is no format list, and an empty array both end
                // drawing before the text is drawn.
                GraphicsPath[] graphpath = getPolyPath(newRectangle);
                if(  graphpath == null )
                {
                    return;
                }
                int length2 = graphpath.Length;
                if (length2 == 0)
                {
                    return;
                }
                for (int i = 0; i < length2; i++)
                {
                    // Fill comes before stroke, so the outline is drawn over the fill.
                    if(!Format.Style().IsNone())
                    {
                        Graphics.FillPath(brush1, graphpath[i]);
                    }                             
                    if (!Format.Stroke().IsNone())
                    {
                        Graphics.DrawPath(pen1, graphpath[i]);
                    }                      
                }
                // The text is drawn after all paths, so it lands on top of them.
                base.DrawText();
                Graphics.SetSmoothingMode(ceg1);
            }
        }
    }
}
