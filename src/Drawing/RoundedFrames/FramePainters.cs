/*
 * Three painters draw diagram shapes with GDI+ paths sized from the shape's bounds and its
 * adjustment values, using the shared 0–21600 coordinate range. RoundedFramePainter and
 * BeveledFramePainter follow the same Paint routine. It asks their private BuildPath for five
 * separate pieces (0 to 4), fills them with brushes made from the line style, outlines all five
 * with one pen from the outline style, and then paints the label. ShapeData.index (1 to 4) picks
 * one of four mirrored layouts of the pieces. WaveFramePainter instead overrides GetPath and
 * returns one closed outline made of two Bezier waves, which the base class renders.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace Drawing.RoundedFrames
{
    /// <summary>
    /// Paints a shape made of a vertical band between x = left + r and x = left + width − r, with r
    /// taken from the adjustment. The band has a strip rolled along one horizontal edge and a curl
    /// at one corner. The four values of ShapeData.index select which edge and corner are used.
    /// </summary>
    class RoundedFramePainter : bjf.ShapeBase
    {
        /// <summary>
        /// Passes the render context, position and shape straight to the base class and keeps no
        /// state of its own; every value used later is read from ShapeData.
        /// </summary>
        internal RoundedFramePainter(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape)
            : base(context, x, y, shape)
        {
        }

        /// <summary>
        /// Builds all five pieces first, then fills them, then outlines them, so every outline
        /// lands on top of every fill. Each piece is a separate GraphicsPath from BuildPath, keyed
        /// by its piece number.
        /// </summary>
        internal override void Paint()
        {
            // The bounds come from ShapeData, not from the x and y given to the constructor.
            // BuildPath receives these same values, so the pieces line up with the shape's stored
            // box.
            float left = ShapeData.GetLeft();
            float top = ShapeData.GetTop();
            float width = ShapeData.GetWidth();
            float height = ShapeData.GetHeight();

            RectangleF tmpRec = new RectangleF(left, top, width, height);
            // One pen serves all five outlines. It is built even when the outline style is empty,
            // but it is only used inside the outline guard below.
            Pen p = Diagram.Rendering2.ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle());
            // Pieces 0, 1 and 3 get a plain path brush. Pieces 2 and 4, the small inner curls, get
            // a gradient brush with fixed 0.8 and 0 arguments, which gives them a shaded look
            // against the flat pieces.
            GraphicsPath g1 = BuildPath(left, top, width, height, 0);
            Brush b1 = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), g1);

            GraphicsPath g2 = BuildPath(left, top, width, height, 1);
            Brush b2 = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), g2);

            GraphicsPath g3 = BuildPath(left, top, width, height, 2);
            // The gradient brush takes its bounds from g3 itself, so it must be created after g3
            // is built.
            Brush b3 = Diagram.Rendering2.ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), g3, 0.8f, 0f);

            GraphicsPath g4 = BuildPath(left, top, width, height, 3);
            Brush b4 = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), g4);

            GraphicsPath g5 = BuildPath(left, top, width, height, 4);
            Brush b5 = Diagram.Rendering2.ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), g5, 0.8f, 0f);
            // The fill order is 0, 1, 3, 2, 4. The shaded pieces 2 and 4 are painted after the
            // flat ones, so where they overlap piece 1 or piece 3 the shading shows on top. GDI+
            // FillPath closes every open figure implicitly, so the pieces that BuildPath left open
            // are still filled as regions.
            if (ShapeData.GetLineStyle().IsEmpty() == false)
            {
                GraphicsCanvas.FillPath(b1, g1);
                GraphicsCanvas.FillPath(b2, g2);
                GraphicsCanvas.FillPath(b4, g4);
                GraphicsCanvas.FillPath(b3, g3);
                GraphicsCanvas.FillPath(b5, g5);
            }


            // Outlines are drawn only after all fills and only when an outline style is set.
            // DrawPath leaves open figures open, so the pieces built with StartFigure show gaps in
            // their strokes.
            if (ShapeData.GetOutlineStyle().IsEmpty() == false)
            {
                GraphicsCanvas.DrawPath(p, g1);
                GraphicsCanvas.DrawPath(p, g2);
                GraphicsCanvas.DrawPath(p, g3);
                GraphicsCanvas.DrawPath(p, g4);
                GraphicsCanvas.DrawPath(p, g5);
            }
            // The label is painted last so the frame pieces never cover the text.
            base.PaintLabel();
        }

        /// <summary>
        /// Returns piece i (0 to 4) of the layout chosen by ShapeData.index. The width and height
        /// arguments place the geometry, but the curl size is computed from ShapeData's own width
        /// and height. In every AddArc call the rectangle is f_radius or f_radius / 2 wide. So
        /// f_radius is the diameter of the large curls, and the small inner curls have a quarter of
        /// that, f_radius / 4, as their radius.
        /// </summary>
        private GraphicsPath BuildPath(float left, float top, float width, float height, int i)
        {
            GraphicsPath path = new GraphicsPath();
            float f_adj = 0;   //系数
            // The first adjustment value scales the shorter side of the shape over 21600. With no
            // adjustment the value 2761 is used. For example, a 200 × 100 shape has shorter side
            // 100, so the default gives 2761 × 100 / 21600 ≈ 12.78. An adjustment of 5400 gives
            // 25.
            if (ShapeData.selection.Adjustments.Count > 0)
                f_adj = Convert.ToSingle(((ayg.ShapeOption)(ShapeData.selection.Adjustments[0])).GetValue()) * (ShapeData.GetWidth() > ShapeData.GetHeight() ? ShapeData.GetHeight() : ShapeData.GetWidth()) / 21600f;
            else
                f_adj = 2761 * (ShapeData.GetWidth() > ShapeData.GetHeight() ? ShapeData.GetHeight() : ShapeData.GetWidth()) / 21600f;
            // f_radius is used as the width and height of the arc rectangles, so it is a diameter,
            // not a radius. Corners are offset by f_radius / 2 to reach the arc centers.
            float f_radius = f_adj;
            // Only the values 1 to 4 build geometry. Any other index falls to the default and
            // returns an empty path, so the five fills and outlines draw nothing.
            switch (ShapeData.index)
            {
                // Case 1 rolls the strip along the top edge and puts the curl at the bottom-left
                // corner. Piece 0 is the body: its left side runs down x = left + f_radius and its
                // right side runs down x = left + width − f_radius.
                case 1:
                    if (i == 0)
                    {
                        // GDI+ measures angles clockwise from the positive x axis because y grows
                        // downward. So a start of 0 with sweep −180 traces the upper half of the
                        // circle centered at (left + 1.5r, top + r/2), going from its right point
                        // to its left point.
                        path.AddArc(left + f_radius, top, f_radius, f_radius, 0, -180);
                        path.AddLine(left + f_radius, top + f_radius / 2, left + f_radius, top + height - f_radius / 2);
                        path.AddArc(left, top + height - f_radius, f_radius, f_radius, 0, 90);
                        // StartFigure begins a new figure without closing the previous one. The
                        // left edge and the rest of the body therefore stay separate strokes, with
                        // no connecting segment drawn between them.
                        path.StartFigure();
                        path.AddLine(left + f_radius / 2, top + height, left + width - 1.5f * f_radius, top + height);
                        path.AddArc(left + width - 2 * f_radius, top + height - f_radius, f_radius, f_radius, 90, -90);
                        path.AddLine(left + width - f_radius, top + height - f_radius / 2, left + width - f_radius, top + f_radius);
                        // This small arc, r/2 across, ends inside the top roll. Together with the
                        // closing line, it tucks the body's top edge into the roll.
                        path.AddArc(left + 1.25f * f_radius, top + f_radius / 2, f_radius / 2, f_radius / 2, 90, 180);
                        path.AddLine(left + 1.5f * f_radius, top + f_radius / 2, left + 2 * f_radius, top + f_radius / 2);
                    }
                    else if (i == 1)
                    {
                        // Piece 1 is the rolled strip along the top. It has a half circle at the
                        // left roll, then a band from x = left + 1.5r to the rounded right end at
                        // left + width − r/2.
                        path.AddArc(left + f_radius, top, f_radius, f_radius, -90, 180);
                        path.StartFigure();
                        path.AddLine(left + 1.5f * f_radius, top + f_radius, left + width - f_radius / 2, top + f_radius);
                        path.AddArc(left + width - f_radius, top, f_radius, f_radius, 90, -180);
                        path.AddLine(left + width - f_radius / 2, top, left + 1.5f * f_radius, top);
                    }
                    else if (i == 2)
                    {
                        // Piece 2 is the shaded curl inside the top-left roll. It is a quarter of
                        // the large circle joined to the small circle's half, and CloseFigure
                        // seals it into one region.
                        path.AddArc(left + f_radius, top, f_radius, f_radius, 0, 90);
                        path.AddArc(left + 1.25f * f_radius, top + f_radius / 2, f_radius / 2, f_radius / 2, 90, 180);
                        path.CloseFigure();
                    }
                    else if (i == 3)
                    {
                        // Piece 3 is the flat part of the bottom-left curl. It is a half of the
                        // small circle plus a three-sided box from y = top + height − r/2 up to
                        // top + height − r.
                        path.AddArc(left + 0.25f * f_radius, top + height - f_radius, f_radius / 2, f_radius / 2, -90, 180);
                        path.StartFigure();
                        path.AddLine(left + f_radius / 2, top + height - f_radius / 2, left + f_radius, top + height - f_radius / 2);
                        path.AddLine(left + f_radius, top + height - f_radius / 2, left + f_radius, top + height - f_radius);
                        path.AddLine(left + f_radius, top + height - f_radius, left + f_radius / 2, top + height - f_radius);
                    }
                    else
                    {
                        // Piece 4 is the shaded part of the bottom-left curl. The sweep of −270
                        // wraps three quarters of the large circle, running counterclockwise from
                        // its top point around to its right point.
                        path.AddArc(left + 0.25f * f_radius, top + height - f_radius, f_radius / 2, f_radius / 2, 90, -180);
                        path.StartFigure();
                        path.AddArc(left, top + height - f_radius, f_radius, f_radius, -90, -270);
                        path.AddLine(left + f_radius, top + height - f_radius / 2, left + f_radius / 2, top + height - f_radius / 2);
                    }
                    break;
                // Case 2 is case 1 flipped top to bottom. Every y near top becomes the matching y
                // near top + height, and each arc's angles are mirrored to match. The roll
                // therefore runs along the bottom and the curl sits at the top-left.
                case 2:
                    if (i == 0)
                    {
                        path.AddArc(left + f_radius, top + height - f_radius, f_radius, f_radius, 0, 180);
                        path.AddLine(left + f_radius, top + height - f_radius / 2, left + f_radius, top + f_radius / 2);
                        path.AddArc(left, top, f_radius, f_radius, 0, -90);
                        path.StartFigure();
                        path.AddLine(left + f_radius / 2, top, left + width - 1.5f * f_radius, top);
                        path.AddArc(left + width - 2 * f_radius, top, f_radius, f_radius, 270, 90);
                        path.AddLine(left + width - f_radius, top + f_radius / 2, left + width - f_radius, top + height - f_radius);
                        path.AddArc(left + 1.25f * f_radius, top + height - f_radius, f_radius / 2, f_radius / 2, 270, -180);
                        path.AddLine(left + 1.5f * f_radius, top + height - f_radius / 2, left + 2 * f_radius, top + height - f_radius / 2);
                    }
                    else if (i == 1)
                    {
                        path.AddArc(left + f_radius, top + height - f_radius, f_radius, f_radius, 270, 180);
                        path.StartFigure();
                        path.AddLine(left + 1.5f * f_radius, top + height, left + width - f_radius / 2, top + height);
                        path.AddArc(left + width - f_radius, top + height - f_radius, f_radius, f_radius, 90, -180);
                        path.AddLine(left + width - f_radius / 2, top + height - f_radius, left + 1.5f * f_radius, top + height - f_radius);

                    }
                    else if (i == 2)
                    {
                        path.AddArc(left + f_radius, top + height - f_radius, f_radius, f_radius, 0, -90);
                        path.AddArc(left + 1.25f * f_radius, top + height - f_radius, f_radius / 2, f_radius / 2, 270, -180);
                        path.CloseFigure();
                    }
                    else if (i == 3)
                    {
                        path.AddArc(left + 0.25f * f_radius, top + f_radius / 2, f_radius / 2, f_radius / 2, 270, 180);
                        path.StartFigure();
                        path.AddLine(left + f_radius / 2, top + f_radius, left + f_radius, top + f_radius);
                        path.AddLine(left + f_radius, top + f_radius, left + f_radius, top + f_radius / 2);
                        path.AddLine(left + f_radius, top + f_radius / 2, left + f_radius / 2, top + f_radius / 2);
                    }
                    else
                    {
                        path.AddArc(left + 0.25f * f_radius, top + f_radius / 2, f_radius / 2, f_radius / 2, 270, 180);
                        path.StartFigure();
                        path.AddArc(left, top, f_radius, f_radius, 90, 270);
                        path.AddLine(left + f_radius, top + f_radius / 2, left + f_radius / 2, top + f_radius / 2);
                    }
                    break;
                // Case 3 is case 2 mirrored left to right. x offsets from left become offsets from
                // left + width, and start angles change, for example 0 to 180 with the sweep
                // negated. The roll runs along the bottom and the curl sits at the top-right.
                case 3:
                    if (i == 0)
                    {
                        path.AddArc(left + width - 2 * f_radius, top + height - f_radius, f_radius, f_radius, 180, -180);
                        path.AddLine(left + width - f_radius, top + height - f_radius / 2, left + width - f_radius, top + f_radius / 2);
                        path.AddArc(left + width - f_radius, top, f_radius, f_radius, 180, 90);
                        path.StartFigure();
                        path.AddLine(left + width - f_radius / 2, top, left + 1.5f * f_radius, top);
                        path.AddArc(left + f_radius, top, f_radius, f_radius, 270, -90);
                        path.AddLine(left + f_radius, top + f_radius / 2, left + f_radius, top + height - f_radius);
                        path.AddLine(left + f_radius, top + height - f_radius, left + width - 1.5f * f_radius, top + height - f_radius);
                        path.AddArc(left + width - 1.75f * f_radius, top + height - f_radius, f_radius / 2, f_radius / 2, 270, 180);
                        path.AddLine(left + width - 1.5f * f_radius, top + height - f_radius / 2, left + width - 2 * f_radius, top + height - f_radius / 2);
                    }
                    else if (i == 1)
                    {
                        // The strip for case 3 is drawn as one figure from its straight edges. The
                        // StartFigure after it puts the roll's left half circle in a separate
                        // figure.
                        path.AddLine(left + width - 1.5f * f_radius, top + height - f_radius, left + f_radius / 2, top + height - f_radius);
                        path.AddArc(left, top + height - f_radius, f_radius, f_radius, 270, -180);
                        path.AddLine(left + f_radius / 2, top + height, left + width - 1.5f * f_radius, top + height);
                        path.StartFigure();
                        path.AddArc(left + width - 2 * f_radius, top + height - f_radius, f_radius, f_radius, 90, 180);
                    }
                    else if (i == 2)
                    {
                        path.AddArc(left + width - 2 * f_radius, top + height - f_radius, f_radius, f_radius, 270, -90);
                        path.AddArc(left + width - 1.75f * f_radius, top + height - f_radius, f_radius / 2, f_radius / 2, 90, -180);
                        path.CloseFigure();
                    }
                    else if (i == 3)
                    {
                        path.AddArc(left + width - 0.75f * f_radius, top + f_radius / 2, f_radius / 2, f_radius / 2, 270, -180);
                        path.StartFigure();
                        path.AddLine(left + width - f_radius / 2, top + f_radius, left + width - f_radius, top + f_radius);
                        path.AddLine(left + width - f_radius, top + f_radius, left + width - f_radius, top + f_radius / 2);
                        path.AddLine(left + width - f_radius, top + f_radius / 2, left + width - f_radius / 2, top + f_radius / 2);
                    }
                    else
                    {
                        path.AddArc(left + width - 0.75f * f_radius, top + f_radius / 2, f_radius / 2, f_radius / 2, 270, -180);
                        path.AddArc(left + width - f_radius, top, f_radius, f_radius, 90, -270);
                        path.AddLine(left + width - f_radius, top + f_radius / 2, left + width - f_radius / 2, top + f_radius / 2);
                        // This StartFigure comes after the last segment, so it opens an empty
                        // figure and changes nothing that is drawn.
                        path.StartFigure();
                    }
                    break;
                // Case 4 is case 1 mirrored left to right. The roll stays along the top, and the
                // curl moves to the bottom-right corner.
                case 4:
                    if (i == 0)
                    {
                        path.AddArc(left + width - 2f * f_radius, top, f_radius, f_radius, 180, 180);
                        path.AddLine(left + width - f_radius, top + f_radius / 2, left + width - f_radius, top + height - f_radius / 2);
                        path.AddArc(left + width - f_radius, top + height - f_radius, f_radius, f_radius, 180, -90);
                        path.StartFigure();
                        path.AddLine(left + width - f_radius / 2, top + height, left + 1.5f * f_radius, top + height);
                        path.AddArc(left + f_radius, top + height - f_radius, f_radius, f_radius, 90, 90);
                        path.AddLine(left + f_radius, top + height - f_radius / 2, left + f_radius, top + f_radius);
                        path.AddArc(left + width - 1.75f * f_radius, top + f_radius / 2, f_radius / 2, f_radius / 2, 90, -180);
                        path.AddLine(left + width - 1.5f * f_radius, top + f_radius / 2, left + width - 2 * f_radius, top + f_radius / 2);
                    }
                    else if (i == 1)
                    {
                        path.AddLine(left + width - 1.5f * f_radius, top, left + f_radius / 2, top);
                        path.AddArc(left, top, f_radius, f_radius, 270, -180);
                        path.AddLine(left + f_radius / 2, top + f_radius, left + width - 1.5f * f_radius, top + f_radius);
                        path.StartFigure();
                        path.AddArc(left + width - 2 * f_radius, top, f_radius, f_radius, 90, 180);
                    }
                    else if (i == 2)
                    {
                        path.AddArc(left + width - 2 * f_radius, top, f_radius, f_radius, 180, -90);
                        path.AddArc(left + width - 1.75f * f_radius, top + f_radius / 2, f_radius / 2, f_radius / 2, 90, -180);
                        path.CloseFigure();
                    }
                    else if (i == 3)
                    {
                        path.AddArc(left + width - 0.75f * f_radius, top + height - f_radius, f_radius / 2, f_radius / 2, 90, 180);
                        path.StartFigure();
                        path.AddLine(left + width - f_radius / 2, top + height - f_radius, left + width - f_radius, top + height - f_radius);
                        path.AddLine(left + width - f_radius, top + height - f_radius / 2, left + width - f_radius / 2, top + height - f_radius / 2);
                    }
                    else
                    {
                        path.AddArc(left + width - 0.75f * f_radius, top + height - f_radius, f_radius / 2, f_radius / 2, 90, 180);
                        path.AddArc(left + width - f_radius, top + height - f_radius, f_radius, f_radius, 270, 270);
                        path.StartFigure();
                        path.AddLine(left + width - f_radius, top + height - f_radius / 2, left + width - f_radius / 2, top + height - f_radius / 2);
                    }
                    break;
                // An unknown index leaves the path empty, and it is returned as is.
                default:
                    break;
            }
            return path;
        }
    }
}

namespace Drawing.BeveledFrames
{
    /// <summary>
    /// Paints a shape made of a horizontal band between y = top + r and y = top + height − r. It
    /// has a strip rolled along one vertical edge and a curl at one corner. The paint routine
    /// matches the rounded painter's, so piece numbers, brushes and draw order mean the same here.
    /// </summary>
    class BeveledFramePainter : bjf.ShapeBase
    {
        /// <summary>
        /// Passes everything to the base class; the painter keeps no fields of its own.
        /// </summary>
        internal BeveledFramePainter(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape)
            : base(context, x, y, shape)
        {
        }

        /// <summary>
        /// Builds the five pieces, fills them in the order 0, 1, 3, 2, 4 so the shaded pieces end
        /// on top, then outlines them, then paints the label. Fills are skipped when the line style
        /// is empty, and outlines are skipped when the outline style is empty.
        /// </summary>
        internal override void Paint()
        {
            float left = ShapeData.GetLeft();
            float top = ShapeData.GetTop();
            float width = ShapeData.GetWidth();
            float height = ShapeData.GetHeight();
            RectangleF tmpRec = new RectangleF(left, top, width, height);
            Pen p = Diagram.Rendering2.ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle());
            // As in the rounded painter, only pieces 2 and 4 use the gradient brush. That brush is
            // sized from its own path, so each path is built before its brush.
            GraphicsPath g1 = BuildPath(left, top, width, height, 0);
            Brush b1 = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), g1);

            GraphicsPath g2 = BuildPath(left, top, width, height, 1);
            Brush b2 = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), g2);

            GraphicsPath g3 = BuildPath(left, top, width, height, 2);
            Brush b3 = Diagram.Rendering2.ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), g3, 0.8f, 0f);

            GraphicsPath g4 = BuildPath(left, top, width, height, 3);
            Brush b4 = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), g4);

            GraphicsPath g5 = BuildPath(left, top, width, height, 4);
            Brush b5 = Diagram.Rendering2.ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), g5, 0.8f, 0f);
            if (ShapeData.GetLineStyle().IsEmpty() == false)
            {
                GraphicsCanvas.FillPath(b1, g1);
                GraphicsCanvas.FillPath(b2, g2);
                GraphicsCanvas.FillPath(b4, g4);
                GraphicsCanvas.FillPath(b3, g3);
                GraphicsCanvas.FillPath(b5, g5);
            }

            if (ShapeData.GetOutlineStyle().IsEmpty() == false)
            {
                GraphicsCanvas.DrawPath(p, g1);
                GraphicsCanvas.DrawPath(p, g2);
                GraphicsCanvas.DrawPath(p, g3);
                GraphicsCanvas.DrawPath(p, g4);
                GraphicsCanvas.DrawPath(p, g5);
            }
            base.PaintLabel();
        }

        /// <summary>
        /// Same contract as the rounded BuildPath: piece i of the layout chosen by ShapeData.index,
        /// with f_radius as the diameter of the large curls. Here the default value is 2588 and the
        /// roll sits on a side edge.
        /// </summary>
        private GraphicsPath BuildPath(float left, float top, float width, float height, int i)
        {
            GraphicsPath path = new GraphicsPath();
            float f_adj = 0;   //系数
            // The size comes from the first adjustment when there is one, otherwise from 2588,
            // scaled by the shorter side over 21600. For example, a 300 × 120 shape has shorter
            // side 120, so the default gives 2588 × 120 / 21600 ≈ 14.38.
            if (ShapeData.selection.Adjustments.Count > 0)
                f_adj = Convert.ToSingle(((ayg.ShapeOption)(ShapeData.selection.Adjustments[0])).GetValue()) * (ShapeData.GetWidth() > ShapeData.GetHeight() ? ShapeData.GetHeight() : ShapeData.GetWidth()) / 21600f;
            else
                f_adj = 2588 * (ShapeData.GetWidth() > ShapeData.GetHeight() ? ShapeData.GetHeight() : ShapeData.GetWidth()) / 21600f;
            float f_radius = f_adj;
            // This switch has no default branch, so an index outside 1 to 4 returns an empty path
            // and nothing is painted.
            switch (ShapeData.index)
            {
                // Case 1 puts the roll along the left edge and the curl at the top-right corner.
                // Piece 0 runs along y = top + r, dips into the left roll through the small arc,
                // then returns along y = top + height − r and up the right edge x = left + width.
                case 1:
                    if (i == 0)
                    {
                        path.AddArc(left + width - f_radius, top, f_radius, f_radius, 0, 90);
                        path.AddLine(left + width - f_radius / 2, top + f_radius, left + f_radius / 2, top + f_radius);
                        path.AddArc(left, top + f_radius, f_radius, f_radius, 270, -180);
                        // This climbs from the bottom of the left roll's circle (top + 2r) to the
                        // start of the small inner arc at top + 1.5r. The body then continues from
                        // the roll's inner side.
                        path.AddLine(left + f_radius / 2, top + 2 * f_radius, left + f_radius / 2, top + 1.5f * f_radius);
                        path.AddArc(left + 0.5f * f_radius, top + 1.25f * f_radius, f_radius / 2, f_radius / 2, 180, 180);
                        path.AddLine(left + f_radius, top + height - f_radius, left + width - f_radius / 2, top + height - f_radius);
                        path.AddArc(left + width - f_radius, top + height - 2 * f_radius, f_radius, f_radius, 90, -90);
                        path.AddLine(left + width, top + height - 1.5f * f_radius, left + width, top + f_radius / 2);
                    }
                    else if (i == 1)
                    {
                        // Piece 1 is the flat part of the top-right curl. It is a small half
                        // circle plus a three-sided box between x = left + width − r and x = left
                        // + width − r/2.
                        path.AddArc(left + width - f_radius, top + 0.25f * f_radius, f_radius / 2, f_radius / 2, 180, -180);
                        path.StartFigure();
                        path.AddLine(left + width - f_radius / 2, top + f_radius / 2, left + width - f_radius / 2, top + f_radius);
                        path.AddLine(left + width - f_radius / 2, top + f_radius, left + width - f_radius, top + f_radius);
                        path.AddLine(left + width - f_radius, top + f_radius, left + width - f_radius, top + f_radius / 2);
                    }
                    else if (i == 2)
                    {
                        // Piece 2 is the shaded top-right curl: the small arc followed by three
                        // quarters of the large circle. Its final line sits in a separate figure.
                        path.AddArc(left + width - f_radius, top + 0.25f * f_radius, f_radius / 2, f_radius / 2, 0, 180);
                        path.AddArc(left + width - f_radius, top, f_radius, f_radius, 180, 270);
                        path.StartFigure();
                        path.AddLine(left + width - f_radius / 2, top + f_radius, left + width - f_radius / 2, top + f_radius / 2);
                    }
                    else if (i == 3)
                    {
                        // Piece 3 is the strip rolled along the left edge, between x = left and x
                        // = left + r, with a rounded bottom end. The half circle at the top of the
                        // roll is kept as its own figure.
                        path.AddLine(left + f_radius, top + 1.5f * f_radius, left + f_radius, top + height - f_radius / 2);
                        path.AddArc(left, top + height - f_radius, f_radius, f_radius, 0, 180);
                        path.AddLine(left, top + height - f_radius / 2, left, top + 1.5f * f_radius);
                        path.StartFigure();
                        path.AddArc(left, top + f_radius, f_radius, f_radius, 180, -180);
                    }
                    else
                    {
                        // Piece 4 is the shaded curl inside the left roll. CloseFigure joins the
                        // small arc and the quarter of the large circle into one region.
                        path.AddArc(left + 0.5f * f_radius, top + 1.25f * f_radius, f_radius / 2, f_radius / 2, 180, 180);
                        path.AddArc(left, top + f_radius, f_radius, f_radius, 0, 90);
                        path.CloseFigure();
                    }
                    break;
                // Case 2 is case 1 flipped top to bottom. The roll stays on the left and the curl
                // moves to the bottom-right corner.
                case 2:
                    if (i == 0)
                    {
                        path.AddArc(left + width - f_radius, top + height - f_radius, f_radius, f_radius, 0, -90);
                        path.AddLine(left + width - f_radius / 2, top + height - f_radius, left + f_radius / 2, top + height - f_radius);
                        path.AddArc(left, top + height - 2 * f_radius, f_radius, f_radius, 90, 180);
                        path.AddLine(left + f_radius / 2, top + height - 2 * f_radius, left + f_radius / 2, top + height - 1.5f * f_radius);
                        path.AddArc(left + 0.5f * f_radius, top + height - 1.75f * f_radius, f_radius / 2, f_radius / 2, 180, -180);
                        path.AddLine(left + f_radius, top + f_radius, left + width - f_radius / 2, top + f_radius);
                        path.AddArc(left + width - f_radius, top + f_radius, f_radius, f_radius, 270, 90);
                        path.AddLine(left + width, top + 1.5f * f_radius, left + width, top + height - f_radius / 2);
                    }
                    else if (i == 1)
                    {
                        path.AddArc(left + width - f_radius, top + height - .75f * f_radius, f_radius / 2, f_radius / 2, 180, 180);
                        path.StartFigure();
                        path.AddLine(left + width - f_radius / 2, top + height - f_radius / 2, left + width - f_radius / 2, top + height - f_radius);
                        path.AddLine(left + width - f_radius / 2, top + height - f_radius, left + width - f_radius, top + height - f_radius);
                        path.AddLine(left + width - f_radius, top + height - f_radius, left + width - f_radius, top + height - f_radius / 2);

                    }
                    else if (i == 2)
                    {
                        // Piece 2 in this case never calls CloseFigure. It still fills as one
                        // region because FillPath closes open figures.
                        path.AddArc(left + width - f_radius, top + height - 0.75f * f_radius, f_radius / 2, f_radius / 2, 0, -180);
                        path.AddArc(left + width - f_radius, top + height - f_radius, f_radius, f_radius, 180, -270);
                        path.AddLine(left + width - f_radius / 2, top + height - f_radius, left + width - f_radius / 2, top + height - f_radius / 2);
                    }
                    else if (i == 3)
                    {
                        path.AddLine(left, top + height - 1.5f * f_radius, left, top + f_radius / 2);
                        path.AddArc(left, top, f_radius, f_radius, 180, 180);
                        path.AddLine(left + f_radius, top + f_radius / 2, left + f_radius, top + height - 1.5f * f_radius);
                        path.StartFigure();
                        path.AddArc(left, top + height - 2 * f_radius, f_radius, f_radius, 0, -180);
                    }
                    else
                    {
                        path.AddArc(left + 0.5f * f_radius, top + height - 1.75f * f_radius, f_radius / 2, f_radius / 2, 180, -180);
                        path.AddArc(left, top + height - 2 * f_radius, f_radius, f_radius, 0, -90);
                        path.CloseFigure();
                    }
                    break;
                // Case 3 is case 2 mirrored left to right. The roll moves to the right edge and
                // the curl sits at the bottom-left corner.
                case 3:
                    if (i == 0)
                    {
                        path.AddArc(left, top + height - f_radius, f_radius, f_radius, 180, 90);
                        path.AddLine(left + f_radius / 2, top + height - f_radius, left + width - f_radius / 2, top + height - f_radius);
                        path.AddArc(left + width - f_radius, top + height - 2 * f_radius, f_radius, f_radius, 90, -180);
                        path.AddLine(left + width - f_radius / 2, top + height - 2 * f_radius, left + width - f_radius / 2, top + height - 1.5f * f_radius);
                        path.AddArc(left + width - f_radius, top + height - 1.75f * f_radius, f_radius / 2, f_radius / 2, 0, 180);
                        path.AddLine(left + width - f_radius, top + f_radius, left + f_radius / 2, top + f_radius);
                        path.AddArc(left, top + f_radius, f_radius, f_radius, 270, -90);
                        path.AddLine(left, top + 1.5f * f_radius, left, top + height - f_radius / 2);
                    }
                    else if (i == 1)
                    {
                        path.AddArc(left + 0.5f * f_radius, top + height - .75f * f_radius, f_radius / 2, f_radius / 2, 180, 180);
                        path.StartFigure();
                        path.AddLine(left + f_radius, top + height - f_radius / 2, left + f_radius, top + height - f_radius);
                        path.AddLine(left + f_radius, top + height - f_radius, left + f_radius / 2, top + height - f_radius);
                        path.AddLine(left + f_radius / 2, top + height - f_radius, left + f_radius / 2, top + height - f_radius / 2);

                    }
                    else if (i == 2)
                    {
                        // Two arcs with no CloseFigure. The second arc sweeps 270 degrees
                        // clockwise from the right point of the large bottom-left circle.
                        path.AddArc(left + f_radius / 2, top + height - .75f * f_radius, f_radius / 2, f_radius / 2, 180, 180);
                        path.AddArc(left, top + height - f_radius, f_radius, f_radius, 0, 270);
                    }
                    else if (i == 3)
                    {
                        path.AddLine(left + width, top + height - 1.5f * f_radius, left + width, top + f_radius / 2);
                        path.AddArc(left + width - f_radius, top, f_radius, f_radius, 0, -180);
                        path.AddLine(left + width - f_radius, top + f_radius / 2, left + width - f_radius, top + height - 1.5f * f_radius);
                        path.StartFigure();
                        path.AddArc(left + width - f_radius, top + height - 2 * f_radius, f_radius, f_radius, 180, 180);
                    }
                    else
                    {
                        path.AddArc(left + width - f_radius, top + height - 1.75f * f_radius, f_radius / 2, f_radius / 2, 0, 180);
                        path.AddArc(left + width - f_radius, top + height - 2 * f_radius, f_radius, f_radius, 180, 90);
                        path.CloseFigure();
                    }
                    break;
                // Case 4 is case 1 mirrored left to right. The roll is on the right edge and the
                // curl is at the top-left corner.
                case 4:
                    if (i == 0)
                    {
                        path.AddArc(left, top, f_radius, f_radius, 180, -90);
                        path.AddLine(left + f_radius / 2, top + f_radius, left + width - f_radius / 2, top + f_radius);
                        path.AddArc(left + width - f_radius, top + f_radius, f_radius, f_radius, 270, 180);
                        path.AddLine(left + width - f_radius / 2, top + 2 * f_radius, left + width - f_radius / 2, top + 1.5f * f_radius);
                        path.AddArc(left + width - f_radius, top + 1.25f * f_radius, f_radius / 2, f_radius / 2, 0, -180);
                        path.AddLine(left + width - f_radius, top + height - f_radius, left + f_radius / 2, top + height - f_radius);
                        path.AddArc(left, top + height - 2 * f_radius, f_radius, f_radius, 90, 90);
                        path.AddLine(left, top + height - 1.5f * f_radius, left, top + f_radius / 2);
                    }
                    else if (i == 1)
                    {
                        path.AddArc(left + 0.5f * f_radius, top + 0.25f * f_radius, f_radius / 2, f_radius / 2, 180, -180);
                        path.StartFigure();
                        path.AddLine(left + f_radius, top + f_radius / 2, left + f_radius, top + f_radius);
                        path.AddLine(left + f_radius, top + f_radius, left + f_radius / 2, top + f_radius);
                        path.AddLine(left + f_radius / 2, top + f_radius, left + f_radius / 2, top + f_radius / 2);
                    }
                    else if (i == 2)
                    {
                        path.AddArc(left + f_radius / 2, top + 0.25f * f_radius, f_radius / 2, f_radius / 2, 180, -180);
                        // A sweep of −270 runs counterclockwise from the right point, around the
                        // top and left, to the bottom of the top-left circle.
                        path.AddArc(left, top, f_radius, f_radius, 0, -270);
                    }
                    else if (i == 3)
                    {
                        path.AddLine(left + width, top + 1.5f * f_radius, left + width, top + height - f_radius / 2);
                        path.AddArc(left + width - f_radius, top + height - f_radius, f_radius, f_radius, 0, 180);
                        path.AddLine(left + width - f_radius, top + height - f_radius / 2, left + width - f_radius, top + 1.5f * f_radius);
                        path.StartFigure();
                        path.AddArc(left + width - f_radius, top + f_radius, f_radius, f_radius, 180, -180);
                    }
                    else
                    {
                        path.AddArc(left + width - f_radius, top + 1.25f * f_radius, f_radius / 2, f_radius / 2, 0, -180);
                        path.AddArc(left + width - f_radius, top + f_radius, f_radius, f_radius, 180, -90);
                        path.CloseFigure();
                    }
                    break;
            }

            // Any index that did not match a case reaches here with an empty path.
            return path;
        }
    }
}

namespace Drawing.WaveFrames
{
    /// <summary>
    /// Paints a wavy band. Its top edge and bottom edge are single Bezier waves, and the two can be
    /// shifted sideways against each other. Unlike the other two painters, it only supplies an
    /// outline through GetPath, and the base class does the filling and outlining.
    /// </summary>
    class WaveFramePainter : bjf.ShapeBase
    {
        internal WaveFramePainter(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape)
            : base(context, x, y, shape)
        {
        }

        /// <summary>
        /// The bounds come from ShapeData rather than from the rectangle passed in, so the result
        /// depends only on the stored shape.
        /// </summary>
        internal override GraphicsPath GetPath(RectangleF tmpRec)
        {
            float left = ShapeData.GetLeft();
            float top = ShapeData.GetTop();
            float width = ShapeData.GetWidth();
            float height = ShapeData.GetHeight();
            return BuildPath(left, top, width, height);
        }

        /// <summary>
        /// Returns one closed figure made of two cubic Beziers, optionally mirrored left to right.
        /// f_adj is the wave's vertical amplitude factor, scaled from height, and dx is the
        /// horizontal shift, scaled from width.
        /// </summary>
        private GraphicsPath BuildPath(float left, float top, float width, float height)
        {
            GraphicsPath tmp_path = new GraphicsPath();
            float f_adj = 0;    //系数调整
            float dx = 0;   //中间线偏移量
            // The number of adjustments decides how they are read. With none, the defaults are
            // used. With two, the first sets the amplitude and the second sets the shift. With
            // one, its id decides which of the two it sets.
            switch (ShapeData.selection.Adjustments.Count)
            {
                case 1:
                    // When the only adjustment has id 327 it sets the amplitude and the shift
                    // stays 0. Any other id is read as the shift, and the amplitude keeps its
                    // default.
                    if (((ayg.ShapeOption)(ShapeData.selection.Adjustments[0])).GetId() == 327)
                    {
                        f_adj = Convert.ToSingle(((ayg.ShapeOption)(ShapeData.selection.Adjustments[0])).GetValue()) * height / 21600;  //调整系数
                        dx = 0 * width / 21600;    //偏移量
                    }
                    else
                    {
                        f_adj = 2880 * height / 21600;  //调整系数
                        // The shift is measured from the midpoint 10800. For example, a value of
                        // 16200 on a 216-wide shape gives (16200 − 10800) × 216 / 21600 = 54, and
                        // a value of 5400 gives −54.
                        dx = (Convert.ToSingle(((ayg.ShapeOption)(ShapeData.selection.Adjustments[0])).GetValue()) - 10800f) * width / 21600f;    //偏移量
                    }
                    break;
                case 2:
                    f_adj = Convert.ToSingle(((ayg.ShapeOption)(ShapeData.selection.Adjustments[0])).GetValue()) * height / 21600;  //调整系数
                    dx = (Convert.ToSingle(((ayg.ShapeOption)(ShapeData.selection.Adjustments[1])).GetValue()) - 10800f) * width / 21600f;    //偏移量
                    break;
                default:
                    // The default amplitude is 2880 / 21600 of the height. For example, 108 high
                    // gives f_adj = 14.4, and the default shift is 0.
                    f_adj = 2880 * height / 21600;  //调整系数
                    dx = 0 * width / 21600;    //偏移量
                    break;

            }


            // Each wave spans delta_x, which is the width less twice the shift. For example, width
            // 216 with dx = 54 gives delta_x = 108. If |dx| exceeds half the width, delta_x goes
            // negative.
            float delta_x = width - 2 * Math.Abs(dx);
            // The band is always built unmirrored; with exactly one of the two flips set it is
            // mirrored left to right below, as the double wave draws it.
            {
                // A positive shift slides the bottom wave right by 2|dx|, and a negative shift
                // slides the top wave right instead. For example, with dx = 54 and width 216, the
                // top runs from left to left + 108 and the bottom from left + 108 to left + 216.
                // With dx = 0 both edges span the full width.
                if (dx >= 0)
                {
                    // The top edge runs left to right at y = top + f_adj. Its control points sit
                    // at top − 2f_adj and top + 4f_adj at the same x, which makes an S-shaped wave
                    // that starts and ends on the same baseline.
                    tmp_path.AddBezier(left, top + f_adj, left + delta_x / 2, top - 2f * f_adj, left + 1f * delta_x / 2, top + 4f * f_adj, left + delta_x, top + f_adj);
                    // The bottom edge runs right to left, so the figure goes around in one
                    // direction. Its control points use the opposite signs (+2f_adj, then −4f_adj)
                    // around top + height − f_adj.
                    tmp_path.AddBezier(left + width, top + height - f_adj, left + 2 * Math.Abs(dx) + 1f * delta_x / 2, top + height + 2f * f_adj, left + 2 * Math.Abs(dx) + delta_x / 2, top + height - 4f * f_adj, left + 2 * Math.Abs(dx), top + height - f_adj);
                    // CloseFigure adds the straight side edges: one from the bottom wave's end
                    // back to the top wave's start, and one implicitly joining the top wave's end
                    // to the bottom wave's start.
                    tmp_path.CloseFigure();
                }
                else
                {
                    // Mirror of the positive case. The top wave now starts at left + 2|dx| and
                    // ends at the right edge, and the bottom wave runs from left + delta_x back to
                    // left.
                    tmp_path.AddBezier(left + 2 * Math.Abs(dx), top + f_adj, left + 2 * Math.Abs(dx) + delta_x / 2, top - 2f * f_adj, left + 2 * Math.Abs(dx) + delta_x / 2, top + 4f * f_adj, left + width, top + f_adj);
                    tmp_path.AddBezier(left + delta_x, top + height - f_adj, left + delta_x / 2, top + height + 2f * f_adj, left + delta_x / 2, top + height - 4f * f_adj, left, top + height - f_adj);
                    tmp_path.CloseFigure();
                }
            }
            // The mirroring happens when exactly one of GetIsHighlighted and GetIsVisible is true.
            // The matrix maps x to 2·left + width − x and leaves y unchanged, which reflects the
            // path about the center line x = left + width / 2. For example, with left 10 and width
            // 100, x = 10 maps to 110 and x = 110 maps to 10.
            if (ShapeData.GetIsHighlighted() != ShapeData.GetIsVisible())
                tmp_path.Transform(new Matrix(-1, 0, 0, 1, 2 * left + width, 0));
            // The caller receives a new path on every call; nothing is cached between calls.
            return tmp_path;
        }
    }
}
