/*
 * Renders diagram elements onto a Graphics2.RenderContext; each routine takes the context and one
 * Diagramming.DiagramShape and reads the shape's bounds, stroke, style, font and text. The
 * hand-drawn routines cover connector lines with trimmed ends, an ellipse field with an inscribed
 * label, caption boxes, tab headers, raised borders, check boxes, radio buttons, a list with a
 * scroll bar, a scroll bar, an arrow callout and two image kinds. Most of them run on only one
 * result of Config2.FeatureFlags.atbg for their own number: true for some, false for others. They
 * share DrawFrame for fill and border, DrawScrollButton for bevelled buttons, GetInscribedBounds
 * with GetInscribedSquare for the text area of an ellipse, and ResolveImage for loading pictures
 * from bytes, a web location or a file. The long tail of methods forwards to per-shape painter
 * classes; each is built from the context, the shape's Left() and Top(), and the shape, and is
 * drawn once.
 */
namespace App.Drawing {
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using static System.Math;
    using System.Net;

    internal partial struct ElementPainter {
        /// <summary>
        /// Draws the shape as one straight connector across its box and pulls an end in when that
        /// end's head kind is const_5. ZOrder sets the direction: with zero width the line is
        /// vertical, with zero height it is horizontal, and otherwise it runs corner to corner. The
        /// diagonal branch also writes the trimmed endpoints into shape.Location and shape.Offset,
        /// while the straight branches leave them untouched. Nothing is drawn when atbg(12772) is
        /// true or the stroke is empty.
        /// </summary>
        internal static void DrawConnectorEnds(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            if (!Config2.FeatureFlags.atbg(12772)) {
                if (!shape.Stroke().IsEmpty()) {
                    // The pen is built once from the stroke and is reused by whichever branch
                    // below draws.
                    Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(shape.Stroke());
                    double strokeWidth = shape.Stroke().Width();
                    // Insets are in stroke-width units and start at zero, so only const_5 moves an
                    // end; const_1 through const_4 and every other kind leave the end on the box
                    // edge.
                    double startInset = 0.0;
                    switch (shape.Stroke().GetStartHead()) {
                        case bmz.ArrowHeadKind.const_1:
                        case bmz.ArrowHeadKind.const_2:
                            break;

                        case bmz.ArrowHeadKind.const_3:
                        case bmz.ArrowHeadKind.const_4:
                            break;

                        case bmz.ArrowHeadKind.const_5:
                            // 0.6000000238418579 is the float 0.6 widened to double, so the inset
                            // is about 60% of the stroke width: a 5-unit stroke pulls the start in
                            // by about 3.0.
                            startInset = strokeWidth * 0.6000000238418579;
                            break;

                        default:
                            break;
                    }
                    // The end head is handled like the start head, with its own inset, so the two
                    // ends can differ.
                    double endInset = 0.0;
                    switch (shape.Stroke().GetEndHead()) {
                        case bmz.ArrowHeadKind.const_1:
                        case bmz.ArrowHeadKind.const_2:
                            break;

                        case bmz.ArrowHeadKind.const_3:
                        case bmz.ArrowHeadKind.const_4:
                            break;

                        case bmz.ArrowHeadKind.const_5:
                            endInset = strokeWidth * 0.6000000238418579;
                            break;

                        default:
                            break;
                    }
                    // Zero width is tested first, so a shape with zero width and zero height takes
                    // this vertical branch and becomes a zero-length segment at its top-left
                    // corner.
                    if (shape.Width() == 0f) {
                        PointF start = new PointF(shape.Left(), shape.Top());
                        PointF end = new PointF(shape.Left(), shape.Bounds().Bottom);
                        // ZOrder 1 or 4 puts the start at the top, so the start moves down and the
                        // end moves up. Any other value flips the direction: the start inset is
                        // subtracted from the lower point and that point is passed first. With Top
                        // 10, Bottom 110, startInset 3 and endInset 0, ZOrder 1 gives 13 to 110,
                        // while ZOrder 2 passes (x, 107) and then (x, 10).
                        if ((shape.ZOrder == 1) || (shape.ZOrder == 4)) {
                            start.Y += (float) startInset;
                            end.Y -= (float) endInset;
                            ctx.imethod_15(pen, start, end);
                        }
                        else {
                            end.Y -= (float) startInset;
                            start.Y += (float) endInset;
                            ctx.imethod_15(pen, end, start);
                        }
                    }
                    else if (shape.Height() == 0f) {
                        PointF start = new PointF(shape.Left(), shape.Top());
                        PointF end = new PointF(shape.Left() + shape.Width(), shape.Top());
                        if ((shape.ZOrder == 1) || (shape.ZOrder == 2)) {
                            start.X += (float) startInset;
                            end.X -= (float) endInset;
                            ctx.imethod_15(pen, start, end);
                        }
                        else {
                            end.X -= (float) startInset;
                            start.X += (float) endInset;
                            ctx.imethod_15(pen, end, start);
                        }
                    }
                    else {
                        // The inset is spread along the diagonal by scaling the unit direction
                        // (Width/length, Height/length). For Width 30 and Height 40 the length is
                        // 50, so a start inset of 3 gives dx = 1.8 and dy = 2.4, which moves the
                        // point exactly 3 units along the line.
                        double length = Sqrt(Pow((double) shape.Width(), 2.0) + Pow((double) shape.Height(), 2.0));
                        double startDx = (shape.Width() * startInset) / length;
                        double startDy = (shape.Height() * startInset) / length;
                        double endDx = (shape.Width() * endInset) / length;
                        double endDy = (shape.Height() * endInset) / length;
                        // All four corners are built; each ZOrder branch picks one opposite pair,
                        // moves both points toward each other and ignores the other two.
                        PointF topLeft = new PointF(shape.Left(), shape.Top());
                        PointF bottomLeft = new PointF(shape.Left(), shape.Top() + shape.Height());
                        PointF bottomRight = new PointF(shape.Left() + shape.Width(), shape.Top() + shape.Height());
                        PointF topRight = new PointF(shape.Left() + shape.Width(), shape.Top());
                        // ZOrder 1 runs top-left to bottom-right, 2 bottom-left to top-right, 3
                        // bottom-right to top-left, and any other value top-right to bottom-left.
                        // In every case the first point passed carries the start inset.
                        if (shape.ZOrder == 1) {
                            topLeft.X += (float) startDx;
                            topLeft.Y += (float) startDy;
                            bottomRight.X -= (float) endDx;
                            bottomRight.Y -= (float) endDy;
                            ctx.imethod_15(pen, topLeft, bottomRight);
                            // Location and Offset receive the trimmed ends, not the box corners,
                            // so a later read gets points already moved in by the insets.
                            shape.Location = topLeft;
                            shape.Offset = bottomRight;
                        }
                        else if (shape.ZOrder == 2) {
                            // The bottom-left start moves right and up (Y decreases) and the
                            // top-right end moves left and down, so both move toward the box
                            // centre.
                            bottomLeft.X += (float) startDx;
                            bottomLeft.Y -= (float) startDy;
                            topRight.X -= (float) endDx;
                            topRight.Y += (float) endDy;
                            ctx.imethod_15(pen, bottomLeft, topRight);
                            shape.Location = bottomLeft;
                            shape.Offset = topRight;
                        }
                        else if (shape.ZOrder == 3) {
                            bottomRight.X -= (float) startDx;
                            bottomRight.Y -= (float) startDy;
                            topLeft.X += (float) endDx;
                            topLeft.Y += (float) endDy;
                            ctx.imethod_15(pen, bottomRight, topLeft);
                            shape.Location = bottomRight;
                            shape.Offset = topLeft;
                        }
                        else {
                            // This fallback branch takes ZOrder 4 and every other value, including
                            // 0 and numbers outside 1 to 4.
                            topRight.X -= (float) startDx;
                            topRight.Y += (float) startDy;
                            bottomLeft.X += (float) endDx;
                            bottomLeft.Y -= (float) endDy;
                            ctx.imethod_15(pen, topRight, bottomLeft);
                            shape.Location = topRight;
                            shape.Offset = bottomLeft;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws an elliptical field that fills the shape's bounds, then places its text in the
        /// centred rectangle that GetInscribedBounds takes from the ellipse, adjusted for font
        /// height and alignment. Runs only when atbg(12776) is true. The fill is skipped when the
        /// style is none and the outline when the stroke is empty; the label is always drawn.
        /// </summary>
        internal static void DrawFieldFrame(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            if (Config2.FeatureFlags.atbg(12776)) {
                RectangleF rc = shape.Bounds();
                if (!shape.Style().GetIsNone()) {
                    Brush brush = App.Diagrams.Rendering.DiagramRenderer.CreateBaseBrush(shape.Style(), shape.Bounds());
                    // The ellipse uses the full bounds, so a square shape gives a circle.
                    ctx.FillEllipse(brush, rc.X, rc.Y, rc.Width, rc.Height);
                }
                if (!shape.Stroke().IsEmpty()) {
                    // Both head kinds on the shape's stroke are set to const_0 before the pen for
                    // the closed outline is created.
                    shape.Stroke().SetStartHead(bmz.ArrowHeadKind.const_0);
                    shape.Stroke().SetEndHead(bmz.ArrowHeadKind.const_0);
                    Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(shape.Stroke());
                    ctx.imethod_10(pen, rc.X, rc.Y, rc.Width, rc.Height);
                }
                // The text area is taken again from the bounds, so it starts from the same box the
                // ellipse used.
                RectangleF textRect = shape.Bounds();
                if (!shape.Stroke().IsEmpty()) {
                    // A negative Inflate moves every side inward. A 4-unit stroke shrinks the box
                    // by 2 on each side, which is 4 in width and 4 in height, so the text starts
                    // at the inner edge of the outline.
                    textRect.Inflate(-shape.Stroke().Width() / 2f, -shape.Stroke().Width() / 2f);
                }
                // For a 200 by 100 box the inscribed rectangle is about 141.4 by 70.7, centred in
                // the box.
                textRect = GetInscribedBounds(textRect);
                // A rectangle shorter than one line of the font is grown to exactly the font
                // height around its centre. A 10-high rectangle with a 16-high font moves up by 3
                // and becomes 16 high, so its centre line stays where it was.
                if (textRect.Height < shape.Font().Height) {
                    float offset = (shape.Font().Height - textRect.Height) / 2f;
                    textRect = new RectangleF(textRect.X, textRect.Y - offset, textRect.Width, (float) shape.Font().Height);
                }
                float spacing = App.Diagrams.Rendering.DiagramRenderer.GetFontSpacing(shape.Font());
                Shapes8.TextAlignment alignment = shape.StartArrow();
                // Only shape.StartArrow() chooses the branch. With const_7 or const_9 the
                // rectangle shifts right by the spacing and keeps its width. With const_0 or
                // const_8 it loses that much width on the right. Any other alignment leaves it
                // unchanged.
                if ((alignment != Shapes8.TextAlignment.const_7) && (alignment != Shapes8.TextAlignment.const_9)) {
                    if ((alignment == Shapes8.TextAlignment.const_0) || (alignment == Shapes8.TextAlignment.const_8)) {
                        textRect.Width -= spacing;
                    }
                }
                else {
                    textRect.X += spacing;
                }
                // The alignment pair comes from the shape's StartArrow() and EndArrow();
                // DrawCaptionBox and DrawArrowLine pass the fixed pair const_7 and const_9
                // instead.
                App.Diagrams.Rendering.DiagramRenderer.DrawLabel(ctx, shape, textRect, shape.Text(), shape.Shadow(), shape.Font(), shape.Color(), shape.StartArrow(), shape.EndArrow());
            }
        }

        /// <summary>
        /// Draws only the shape's text, with no fill, no frame and no flag check, using fixed
        /// settings: border style const_2, black, and alignments const_7 and const_9. As in
        /// DrawFieldFrame, a box shorter than the font height is first grown around its centre to
        /// one font height.
        /// </summary>
        internal static void DrawCaptionBox(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            RectangleF rect = shape.Bounds();
            if (rect.Height < shape.Font().Height) {
                float offset = (shape.Font().Height - rect.Height) / 2f;
                rect = new RectangleF(rect.X, rect.Y - offset, rect.Width, (float) shape.Font().Height);
            }
            App.Diagrams.Rendering.DiagramRenderer.DrawLabel(ctx, shape, rect, shape.Text(), Fills4.BorderStyle2.const_2, shape.Font(), Color.Black, Shapes8.TextAlignment.const_7, Shapes8.TextAlignment.const_9);
        }

        /// <summary>
        /// Draws an open frame whose top edge is broken by the caption, and the caption sits
        /// vertically centred on that edge. Runs only when atbg(12780) is true. The frame uses a
        /// fixed 1-unit black pen and black text, not the shape's stroke or colour.
        /// </summary>
        internal static void DrawTabHeader(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            if (Config2.FeatureFlags.atbg(12780)) {
                float leftGap = 8f;
                float rightGap = 8f;
                Pen pen = new Pen(Color.Black);
                SizeF textSize = ctx.MeasureString(shape.Text(), shape.Font());
                RectangleF rect = RectangleF.Empty;
                rect = new RectangleF(shape.Left(), shape.Top(), shape.Width(), shape.Height());
                // The gaps decide where the top edge stops. Text that is too long is cut to fit:
                // with width 100 and text 90, 90 + 8 + 8 > 100, so the text width becomes 84 and
                // the right gap stays 8. Otherwise the right gap takes the rest: with text 40 the
                // right gap is 52, so the top line from the right edge ends exactly where the
                // caption ends.
                if ((textSize.Width + leftGap) + rightGap > shape.Width()) {
                    textSize.Width = (shape.Width() - leftGap) - rightGap;
                }
                else {
                    rightGap = (shape.Width() - leftGap) - textSize.Width;
                }
                // GraphicsPath joins each new AddLine segment to the end of the previous one. The
                // jump from (X+8, Y) back to (X, Y) therefore retraces the left stub, and the
                // figure stays one open line. The bottom edge sits at Bottom - 1, one unit inside
                // the box, while the top edge sits on Y.
                GraphicsPath path = new GraphicsPath();
                path.AddLine(rect.X, rect.Y, rect.X + leftGap, rect.Y);
                path.AddLine(rect.X, rect.Y, rect.X, rect.Bottom - 1f);
                path.AddLine(rect.X, rect.Bottom - 1f, rect.Right, rect.Bottom - 1f);
                path.AddLine(rect.Right, rect.Bottom - 1f, rect.Right, rect.Y);
                path.AddLine(rect.Right, rect.Y, rect.Right - rightGap, rect.Y);
                ctx.imethod_18(pen, path);
                // The caption rectangle starts after the left gap and straddles the top edge, with
                // half its height above Y and half below, so the text covers the break in the
                // line.
                RectangleF captionRect = new RectangleF(rect.X + leftGap, rect.Y - (textSize.Height / 2f), textSize.Width, textSize.Height);
                // The caption always uses a new solid black brush; the shape's colour does not
                // affect it.
                ctx.DrawString(shape.Text(), shape.Font(), new SolidBrush(Color.Black), captionRect);
            }
        }

        /// <summary>
        /// Draws a raised panel: a Control-coloured fill, white top and left edges, black outer
        /// bottom and right edges, and a ControlDark line one unit inside those two. It then draws
        /// the shape's label clipped to its bounds. Runs only when atbg(12784) is false.
        /// </summary>
        internal static void DrawRaisedBorder(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            if (!Config2.FeatureFlags.atbg(12784)) {
                Color control = Color.FromKnownColor(KnownColor.Control);
                Color controlDark = Color.FromKnownColor(KnownColor.ControlDark);
                Color white = Color.White;
                Color black = Color.Black;
                RectangleF rc = shape.Bounds();
                // The fill comes first so the edge lines drawn after it sit on top.
                ctx.FillRectangle(new SolidBrush(control), rc.X, rc.Y, rc.Width, rc.Height);
                GraphicsPath path = new GraphicsPath();
                // The dark inner line runs one unit inside the bottom and right edges, and the
                // black lines drawn later sit on the outer edges themselves.
                path.AddLine((rc.X + 1f), (rc.Bottom - 1f), (rc.Right - 1f), (rc.Bottom - 1f));
                path.AddLine((rc.Right - 1f), (rc.Y + 1f), (rc.Right - 1f), (rc.Bottom - 1f));
                ctx.imethod_18(new Pen(controlDark), path);
                GraphicsPath path2 = new GraphicsPath();
                path2.AddLine(rc.X, rc.Y, rc.Right, rc.Y);
                path2.AddLine(rc.X, rc.Y, rc.X, rc.Bottom);
                ctx.imethod_18(new Pen(white), path2);
                GraphicsPath path3 = new GraphicsPath();
                path3.AddLine(rc.X, rc.Bottom, rc.Right, rc.Bottom);
                path3.AddLine(rc.Right, rc.Y, rc.Right, rc.Bottom);
                ctx.imethod_18(new Pen(black), path3);
                // The graphics state is saved before the clip is set and restored after the label.
                // The clip to the shape's bounds therefore applies only to the label, and later
                // drawing is not clipped. imethod_50 is called between the save and the clip.
                GraphicsState state = ctx.SaveState();
                ctx.imethod_50();
                ctx.SetClip(shape.Bounds());
                App.Diagrams.Rendering.DiagramRenderer.DrawLabel(ctx, shape, shape.Bounds(), shape.Text(), shape.Shadow(), shape.Font(), shape.Color(), shape.StartArrow(), shape.EndArrow());
                ctx.RestoreState(state);
            }
        }

        /// <summary>
        /// Draws a form check box. DrawFrame paints the background and border, a 10-unit box sits 5
        /// units from the left and is centred vertically, and the text follows the box, clipped to
        /// the space on its right. Runs only when atbg(12788) is false. shape.Data() picks the
        /// mark: const_1 draws a tick, const_2 a 50% hatch, and any other value leaves the box
        /// empty.
        /// </summary>
        internal static void DrawCheckBox(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            if (!Config2.FeatureFlags.atbg(12788)) {
                RectangleF rect = new RectangleF(shape.Left(), shape.Top(), shape.Width(), shape.Height());
                DrawFrame(ctx, shape);
                float margin = 5f;
                float boxSize = 10f;
                // For a shape at Y = 0 with height 30, the box top is (30 - 10) / 2 = 10, so the
                // box spans 10 to 20.
                RectangleF box = new RectangleF(rect.X + margin, rect.Y + ((rect.Height - boxSize) / 2f), boxSize, boxSize);
                if (shape.Data() == adh.CheckState.const_1) {
                    GraphicsPath path = new GraphicsPath();
                    // The tick is two joined segments in box coordinates, from (3,6) down to (5,8)
                    // and then up to (7,4), all inside the 10-unit box.
                    path.AddLine((box.X + 3f), (box.Y + 6f), (box.X + 5f), (box.Y + 8f));
                    path.AddLine((box.X + 5f), (box.Y + 8f), (box.X + 7f), (box.Y + 4f));
                    ctx.imethod_18(new Pen(Color.Black), path);
                }
                else if (shape.Data() == adh.CheckState.const_2) {
                    HatchBrush brush = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White);
                    ctx.FillRectangle(brush, box.X, box.Y, box.Width, box.Height);
                }
                // The box outline is drawn after the mark, so the hatch fill does not cover its
                // edges.
                ctx.DrawRectangle(new Pen(Color.Black), box.X, box.Y, box.Width, box.Height);
                SizeF textSize = ctx.MeasureString(shape.Text(), shape.Font());
                // The text area starts 1 unit right of the box and runs to the shape's right edge.
                // With X = 0 and width 120 the box ends at 15, so the text starts at 16 and is 104
                // wide. It is as tall as the measured text and centred vertically.
                RectangleF textRect = new RectangleF(box.Right + 1f, rect.Y + ((rect.Height - textSize.Height) / 2f), (rect.Right - box.Right) - 1f, textSize.Height);
                // Save, clip and restore confine the text to its area; the restore removes the
                // clip again for later drawing.
                GraphicsState state = ctx.SaveState();
                ctx.imethod_50();
                ctx.SetClip(textRect);
                ctx.DrawText(shape.Text(), shape.Font(), new SolidBrush(shape.Color()), textRect.Location);
                ctx.RestoreState(state);
            }
        }

        /// <summary>
        /// Draws a form radio button with the same layout as DrawCheckBox: DrawFrame, then a
        /// 10-unit circle 5 units in from the left and centred vertically, then clipped text. Runs
        /// only when atbg(12792) is false. Only CheckState const_1 adds the filled dot.
        /// </summary>
        internal static void DrawRadioButton(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            if (!Config2.FeatureFlags.atbg(12792)) {
                RectangleF rect = new RectangleF(shape.Left(), shape.Top(), shape.Width(), shape.Height());
                DrawFrame(ctx, shape);
                float margin = 5f;
                float circleSize = 10f;
                RectangleF circle = new RectangleF(rect.X + margin, rect.Y + ((rect.Height - circleSize) / 2f), circleSize, circleSize);
                // The circle outline is passed to imethod_19 as a full sweep, from 0 to 360
                // degrees.
                ctx.imethod_19(new Pen(Color.Black), circle.X, circle.Y, circle.Width, circle.Height, 0f, 360f);
                SolidBrush brush = new SolidBrush(Color.White);
                // The white interior is inset by 1 on each side. Its sweep of 450 degrees from -90
                // is more than a full turn, so the whole disc is covered.
                ctx.FillPie(brush, (circle.X + 1f), (circle.Y + 1f), (circle.Width - 2f), (circle.Height - 2f), -90f, 450f);
                if (shape.Data() == adh.CheckState.const_1) {
                    brush = new SolidBrush(Color.Black);
                    // The dot is 5 units wide at an offset of 2.5, so its centre (2.5 + 2.5 = 5)
                    // matches the centre of the 10-unit circle.
                    ctx.FillPie(brush, (circle.X + 2.5f), (circle.Y + 2.5f), circleSize / 2f, circleSize / 2f, 0f, 360f);
                }
                SizeF textSize = ctx.MeasureString(shape.Text(), shape.Font());
                // The text rectangle follows the check-box rule: from 1 unit right of the circle
                // to the shape's right edge, as tall as the text and centred vertically.
                RectangleF textRect = new RectangleF(circle.Right + 1f, rect.Y + ((rect.Height - textSize.Height) / 2f), (rect.Right - circle.Right) - 1f, textSize.Height);
                GraphicsState state = ctx.SaveState();
                ctx.imethod_50();
                ctx.SetClip(textRect);
                ctx.DrawText(shape.Text(), shape.Font(), new SolidBrush(shape.Color()), textRect.Location);
                ctx.RestoreState(state);
            }
        }

        /// <summary>
        /// Draws a list box with a vertical scroll bar on its right side. Visible rows come from
        /// shape.Handles(), starting at shape.Index(), and rows whose indices appear in
        /// shape.Points() get a black outline. The scroll bar has up and down buttons and a thumb
        /// sized to the share of items that fit. Runs only when atbg(12796) is false.
        /// </summary>
        internal static void DrawListWithScrollBar(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            if (!Config2.FeatureFlags.atbg(12796)) {
                float lineHeight;
                RectangleF bounds = RectangleF.Empty;
                bounds = shape.Bounds();
                float barWidth = 14f;
                // The list keeps the full height and leaves the right 14 units for the scroll bar.
                RectangleF listRect = new RectangleF(bounds.X, bounds.Y, bounds.Width - barWidth, bounds.Height);
                ctx.FillRectangle(new SolidBrush(Color.White), listRect.X, listRect.Y, listRect.Width, listRect.Height);
                // The list border is open on its right side, where the scroll bar's track begins.
                GraphicsPath path = new GraphicsPath();
                path.AddLine(listRect.X, listRect.Y, listRect.Right, listRect.Y);
                path.AddLine(listRect.X, listRect.Y, listRect.X, listRect.Bottom);
                path.AddLine(listRect.X, listRect.Bottom, listRect.Right, listRect.Bottom);
                ctx.imethod_18(new Pen(Color.Black), path);
                // Every row takes the height of the string returned by atbh(256022), measured in
                // the shape's font, so all rows are equal whatever each item's text is.
                SizeF textSize = ctx.MeasureString(Config2.FeatureFlags.atbh(256022), shape.Font());
                lineHeight = textSize.Height;
                RectangleF itemRect = RectangleF.Empty;
                float itemTop = bounds.Y + 1f;
                int index;
                // The loop stops at the end of Handles() or when the next row would start at or
                // below Bottom - 1. A row that starts just above that line is still given the full
                // lineHeight. When Handles() is null no row is drawn, and index stays at
                // shape.Index().
                for (index = shape.Index(); (shape.Handles() != null) && ((index < shape.Handles().Count) && (itemTop < (bounds.Bottom - 1f))); index++) {
                    // Convert.ToString turns each handle into text, and a null entry becomes an
                    // empty string.
                    string s = Convert.ToString(shape.Handles()[index]);
                    itemRect = new RectangleF(bounds.X + 1f, itemTop, listRect.Width - 2f, lineHeight);
                    ctx.DrawString(s, shape.Font(), new SolidBrush(shape.Color()), itemRect);
                    if (shape.Points() != null) {
                        // Each entry of Points() is converted with Convert.ToInt16 and compared
                        // with the row's index. A repeated value outlines the same row again, and
                        // an entry that cannot be converted to a 16-bit integer throws.
                        foreach (object selected in shape.Points()) {
                            if (Convert.ToInt16(selected) == index) {
                                ctx.DrawRectangle(new Pen(Color.Black), itemRect.X, itemRect.Y, itemRect.Width, itemRect.Height);
                            }
                        }
                    }
                    itemTop += lineHeight;
                }
                // After the loop, index is one past the last drawn row. lastIndex is therefore the
                // last visible item, or shape.Index() - 1 when no row was drawn.
                int lastIndex = index - 1;
                RectangleF track = RectangleF.Empty;
                // The track starts one unit right of the list, and its fill is drawn one unit
                // taller than the bounds in the fixed colour (0xd4, 0xd0, 200).
                track = new RectangleF(listRect.Right + 1f, listRect.Y, barWidth, bounds.Height);
                ctx.FillRectangle(new SolidBrush(Color.FromArgb(0xd4, 0xd0, 200)), track.X, track.Y, track.Width, track.Height + 1f);
                RectangleF upButton = RectangleF.Empty;
                // The 11-unit up button at the top of the track is drawn inline rather than
                // through DrawScrollButton, so it appears whatever atbg(12824) returns. It ends
                // with a 2 by 2 black dot placed 5 units in.
                upButton = new RectangleF(track.X, track.Y, barWidth, 11f);
                ctx.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), upButton.X, upButton.Y, upButton.Width, upButton.Height);
                ctx.imethod_16(new Pen(Color.White), upButton.X + 1f, upButton.Y + 1f, upButton.X + 1f, upButton.Bottom - 1f);
                ctx.imethod_16(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), upButton.X + 1f, upButton.Bottom, upButton.Right - 2f, upButton.Bottom);
                ctx.imethod_16(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), upButton.Right - 1f, upButton.Y + 1f, upButton.Right - 1f, upButton.Bottom - 1f);
                GraphicsPath path2 = new GraphicsPath();
                path2.AddLine(upButton.Right, upButton.Y, upButton.Right, upButton.Bottom);
                path2.AddLine(upButton.Right - 1f, upButton.Bottom, upButton.Right, upButton.Bottom);
                ctx.imethod_18(new Pen(Color.Black), path2);
                ctx.FillRectangle(new SolidBrush(Color.Black), upButton.X + 5f, upButton.Y + 5f, 2f, 2f);
                RectangleF downButton = RectangleF.Empty;
                // The 11-unit down button at the bottom of the track goes through
                // DrawScrollButton, which paints only when atbg(12824) is true; its black dot is
                // drawn either way.
                downButton = new RectangleF(track.X, track.Bottom - 11f, barWidth, 11f);
                DrawScrollButton(ctx, downButton);
                ctx.FillRectangle(new SolidBrush(Color.Black), downButton.X + 5f, downButton.Y + 5f, 2f, 2f);
                // The thumb appears only when not every item is visible, that is, when the visible
                // count lastIndex - Index + 1 is less than Count. Its height is the visible share
                // of the space between the buttons, and its offset is the scrolled share. With 50
                // items, 10 visible, Index 20 and a height of 122, the space is 100, so the thumb
                // is 20 high and starts 40 below the up button.
                if ((shape.Handles() != null) && ((lastIndex - shape.Index()) < (shape.Handles().Count - 1))) {
                    float thumbHeight = ((float) ((lastIndex - shape.Index()) + 1) / shape.Handles().Count) * ((bounds.Height - upButton.Height) - downButton.Height);
                    float thumbOffset = ((float) shape.Index() / shape.Handles().Count) * ((bounds.Height - upButton.Height) - downButton.Height);
                    RectangleF thumb = new RectangleF(track.X, (track.Y + upButton.Height) + thumbOffset, barWidth, thumbHeight);
                    // The thumb also goes through DrawScrollButton, so it too is painted only when
                    // atbg(12824) is true.
                    DrawScrollButton(ctx, thumb);
                }
            }
        }

        /// <summary>
        /// Draws a scroll-bar style control: a white field, and a square button at its right end
        /// with a bevel and a filled downward triangle. When the shape is wider than tall, it adds
        /// an outline and optional Tag text. Runs only when atbg(12800) is false.
        /// </summary>
        internal static void DrawScrollBar(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            if (!Config2.FeatureFlags.atbg(12800)) {
                float buttonSize;
                RectangleF bounds = RectangleF.Empty;
                bounds = shape.Bounds();
                ctx.FillRectangle(new SolidBrush(Color.White), bounds.X, bounds.Y, bounds.Width, bounds.Height);
                // The button's side is the shorter of width and height, so a 120 by 20 shape gets
                // a 20 by 20 button at its right end.
                if (bounds.Width > bounds.Height) {
                    buttonSize = bounds.Height;
                }
                else {
                    buttonSize = bounds.Width;
                }
                // The outlined field and the Tag label appear only for a wide shape. In a tall or
                // square shape the button size equals the width, so the button covers the whole
                // box.
                if (bounds.Width > bounds.Height) {
                    RectangleF fieldRect = new RectangleF(bounds.X, bounds.Y, bounds.Width - buttonSize, bounds.Height);
                    GraphicsPath path = new GraphicsPath();
                    path.AddLine(fieldRect.X, fieldRect.Y, fieldRect.Right, fieldRect.Y);
                    path.AddLine(fieldRect.X, fieldRect.Y, fieldRect.X, fieldRect.Bottom);
                    path.AddLine(fieldRect.X, fieldRect.Bottom, fieldRect.Right, fieldRect.Bottom);
                    ctx.imethod_18(new Pen(Color.Black), path);
                    // The label is skipped when Tag() is null or empty. Otherwise it starts 5
                    // units in from the left, inside the full shape box.
                    if ((shape.Tag() != null) && (shape.Tag() != "")) {
                        RectangleF labelRect = new RectangleF(shape.Left(), shape.Top(), shape.Width(), shape.Height());
                        labelRect.X += 5f;
                        App.Diagrams.Rendering.DiagramRenderer.DrawLabel(ctx, shape, labelRect, shape.Tag(), shape.Shadow(), shape.Font(), shape.Color(), Shapes8.TextAlignment.const_7, Shapes8.TextAlignment.const_1);
                    }
                }
                RectangleF buttonRect = RectangleF.Empty;
                // The button spans the full height and sits flush with the right edge.
                buttonRect = new RectangleF(bounds.Right - buttonSize, bounds.Y, buttonSize, bounds.Height);
                ctx.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), buttonRect.X, buttonRect.Y, buttonRect.Width, buttonRect.Height);
                // The bevel is drawn inline: white one unit in on the left, ControlDark one unit
                // in along the bottom and right, then a black path down the right edge and back
                // along the bottom edge.
                ctx.imethod_16(new Pen(Color.White), buttonRect.X + 1f, buttonRect.Y + 1f, buttonRect.X + 1f, buttonRect.Bottom - 2f);
                ctx.imethod_16(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), buttonRect.X + 1f, buttonRect.Bottom - 1f, buttonRect.Right - 1f, buttonRect.Bottom - 1f);
                ctx.imethod_16(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), buttonRect.Right - 1f, buttonRect.Y + 1f, buttonRect.Right - 1f, buttonRect.Bottom - 2f);
                GraphicsPath path2 = new GraphicsPath();
                path2.AddLine(buttonRect.Right, buttonRect.Y, buttonRect.Right, buttonRect.Bottom);
                path2.AddLine(buttonRect.Right, buttonRect.Bottom, buttonRect.X, buttonRect.Bottom);
                ctx.imethod_18(new Pen(Color.Black), path2);
                // The arrow is placed in 25ths of the button: its origin is at 7/25 of the width
                // and 10/25 of the height, and its size is 6/25 of the button side. For a 25-unit
                // button the triangle's corners are (7,10), (19,10) and (13,16) relative to the
                // button, so it points down.
                PointF arrowOrigin = new PointF(buttonRect.X + ((7f * buttonRect.Width) / 25f), bounds.Y + ((10f * buttonRect.Height) / 25f));
                float arrowSize = (6f * buttonSize) / 25f;
                GraphicsPath path3 = new GraphicsPath();
                path3.AddLine(arrowOrigin, new PointF(arrowOrigin.X + (2f * arrowSize), arrowOrigin.Y));
                path3.AddLine(new PointF(arrowOrigin.X + (2f * arrowSize), arrowOrigin.Y), new PointF(arrowOrigin.X + arrowSize, arrowOrigin.Y + arrowSize));
                path3.AddLine(new PointF(arrowOrigin.X + arrowSize, arrowOrigin.Y + arrowSize), arrowOrigin);
                ctx.FillPath(new SolidBrush(Color.Black), path3);
            }
        }

        /// <summary>
        /// Draws a callout box. DrawFrame paints it first, then the text is drawn inset by 3
        /// horizontally and 1 vertically. When shape.Location is not PointF.Empty, a leader line
        /// runs from Location to a corner of the box, with an arrowhead at the Location end. Runs
        /// only when atbg(12804) is true.
        /// </summary>
        internal static void DrawArrowLine(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            if (Config2.FeatureFlags.atbg(12804)) {
                DrawFrame(ctx, shape);
                RectangleF rc = shape.Bounds();
                // Inflate with -3 and -1 narrows the box by 6 in total and lowers its height by 2.
                rc.Inflate(-3f, -1f);
                App.Diagrams.Rendering.DiagramRenderer.DrawLabel(ctx, shape, rc, shape.Text(), Fills4.BorderStyle2.const_2, shape.Font(), Color.Black, Shapes8.TextAlignment.const_7, Shapes8.TextAlignment.const_9);
                if (shape.Location != PointF.Empty) {
                    PointF target;
                    RectangleF bounds = shape.Bounds();
                    PointF topLeft = new PointF(bounds.X, bounds.Y);
                    PointF topRight = new PointF(bounds.Right, bounds.Y);
                    PointF bottomRight = new PointF(bounds.Right, bounds.Bottom);
                    Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(shape.Stroke());
                    // LineCap.ArrowAnchor on StartCap puts the arrowhead at the first point
                    // passed, which is Location.
                    pen.StartCap = LineCap.ArrowAnchor;
                    // The target corner depends on where Location lies. If it is left of the box,
                    // the line goes to the top-left corner; otherwise it goes to bottom-right when
                    // Location is below the box and to top-right when it is not. For bounds
                    // (10,10,50,20) and Location (100,50): 10 <= 100 and bottom 30 < 50, so the
                    // line ends at (60,30). A Location exactly on the left edge counts as not
                    // left.
                    if (topLeft.X <= shape.Location.X) {
                        if (bottomRight.Y < shape.Location.Y) {
                            target = bottomRight;
                        }
                        else {
                            target = topRight;
                        }
                    }
                    else {
                        target = topLeft;
                    }
                    ctx.imethod_15(pen, shape.Location, target);
                }
            }
        }

        /// <summary>
        /// Draws a picture shape: a background fill from its style, the image from ResolveImage
        /// cropped by four fractions, and a rectangular border around the image. Runs only when
        /// atbg(12808) is true. shape.Theme is cast to Imaging.PictureElement, so a non-null Theme
        /// of another type throws InvalidCastException. When no image can be resolved, the method
        /// returns after the fill and draws no border.
        /// </summary>
        internal static void DrawImageWithBorder(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            if (Config2.FeatureFlags.atbg(12808)) {
                RectangleF rect = new RectangleF(shape.Left(), shape.Top(), shape.Width(), shape.Height());
                if (!shape.Style().GetIsNone()) {
                    Brush brush = App.Diagrams.Rendering.DiagramRenderer.CreateBaseBrush(shape.Style(), rect);
                    ctx.iba(brush, rect);
                }
                Image image = ResolveImage((global::Imaging.PictureElement) shape.Theme);
                if (image == null) {
                    return;
                }
                if (image != null) {
                    // The crop fractions come from the adjustment host: Adjustment3 for the left,
                    // Adjustment4 for the right, Adjustment1 for the top and Adjustment2 for the
                    // bottom. Each is a share of the image size.
                    double cropLeft = shape.Theme.GetAdjustmentHost().Adjustment3;
                    double cropRight = shape.Theme.GetAdjustmentHost().Adjustment4;
                    double cropTop = shape.Theme.GetAdjustmentHost().Adjustment1;
                    double cropBottom = shape.Theme.GetAdjustmentHost().Adjustment2;
                    Size size = image.Size;
                    // For a 200 by 100 image with left 0.1 and right 0.2, the source starts at x =
                    // 20 and is 200 × 0.7 = 140 wide.
                    float sourceX = (float) (size.Width * cropLeft);
                    float sourceY = (float) (size.Height * cropTop);
                    float sourceWidth = (float) (size.Width * ((1.0 - cropLeft) - cropRight));
                    float sourceHeight = (float) (size.Height * ((1.0 - cropTop) - cropBottom));
                    // The source rectangle is widened by half a pixel on each side: its origin
                    // moves by -0.5 and each size grows by 1.
                    RectangleF rc = new RectangleF(sourceX - 0.5f, sourceY - 0.5f, sourceWidth + 1f, sourceHeight + 1f);
                    // A crop is applied only when the four fractions do not sum to zero; otherwise
                    // imethod_12 scales the whole image into the shape's box. Fractions that
                    // cancel out, such as 0.1 and -0.1, also take the uncropped path.
                    if (((cropLeft + cropRight) + cropTop) + cropBottom != 0.0) {
                        ctx.imethod_14(image, rect, rc, GraphicsUnit.Pixel);
                    }
                    else {
                        ctx.imethod_12(image, shape.Left(), shape.Top(), shape.Width(), shape.Height());
                    }
                }
                if (image != null) {
                    // The image is disposed here after drawing, because ResolveImage hands
                    // ownership of the image to its caller.
                    image.Dispose();
                }
                if (!shape.Stroke().IsEmpty()) {
                    // The head kinds are saved and set to const_0 while the pen is built and the
                    // border drawn, then restored, so the stroke ends the call as it began.
                    bmz.ArrowHeadKind startKind = shape.Stroke().GetStartHead();
                    bmz.ArrowHeadKind endKind = shape.Stroke().GetEndHead();
                    shape.Stroke().SetStartHead(bmz.ArrowHeadKind.const_0);
                    shape.Stroke().SetEndHead(bmz.ArrowHeadKind.const_0);
                    Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(shape.Stroke());
                    // The border rectangle grows by half the stroke width on each side, so a
                    // 4-unit stroke is drawn around a box that is 2 units larger than the image on
                    // every side.
                    rect.Inflate(shape.Stroke().Width() / 2f, shape.Stroke().Width() / 2f);
                    ctx.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                    shape.Stroke().SetStartHead(startKind);
                    shape.Stroke().SetEndHead(endKind);
                }
            }
        }

        /// <summary>
        /// Draws the image held as bytes by the Media.MediaItem in shape.Theme, scaled to the
        /// shape's box, then adds the same bordered rectangle as DrawImageWithBorder. Runs only
        /// when atbg(12812) is false.
        /// </summary>
        internal static void DrawEmbeddedImage(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            if (!Config2.FeatureFlags.atbg(12812)) {
                RectangleF rect = new RectangleF(shape.Left(), shape.Top(), shape.Width(), shape.Height());
                global::Media.MediaItem item = shape.Theme as global::Media.MediaItem;
                byte[] buffer = item.GetItemBytes();
                // Null bytes skip the image and go straight to the border. An empty array gives a
                // zero-length stream and is skipped too.
                if (buffer != null) {
                    Stream stream = new MemoryStream(buffer);
                    if ((stream != null) && (stream.Length != 0L)) {
                        // The image is drawn and disposed before the stream is closed, because
                        // Image.FromStream needs the stream open while the image is in use.
                        Image image = Image.FromStream(stream);
                        ctx.imethod_12(image, shape.Left(), shape.Top(), shape.Width(), shape.Height());
                        if (image != null) {
                            image.Dispose();
                        }
                    }
                    if (stream != null) {
                        stream.Close();
                    }
                }
                // This border step matches DrawImageWithBorder: the heads are saved and set to
                // const_0, the rectangle grows by half the stroke width, and the heads are
                // restored.
                if (!shape.Stroke().IsEmpty()) {
                    bmz.ArrowHeadKind startKind = shape.Stroke().GetStartHead();
                    bmz.ArrowHeadKind endKind = shape.Stroke().GetEndHead();
                    shape.Stroke().SetStartHead(bmz.ArrowHeadKind.const_0);
                    shape.Stroke().SetEndHead(bmz.ArrowHeadKind.const_0);
                    Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(shape.Stroke());
                    rect.Inflate(shape.Stroke().Width() / 2f, shape.Stroke().Width() / 2f);
                    ctx.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                    shape.Stroke().SetStartHead(startKind);
                    shape.Stroke().SetEndHead(endKind);
                }
            }
        }

        /// <summary>
        /// Loads a picture's image, trying sources in order. The stored image bytes come first;
        /// then, only when IsLocked() is true, the alt text is used as a web location or a file
        /// path. Returns null when the picture is null, the bytes are empty, the picture is not
        /// locked, a web load fails, or no file exists at that path. The caller owns the returned
        /// Image and must dispose it.
        /// </summary>
        internal static Image ResolveImage(global::Imaging.PictureElement picture) {
            if (picture == null) {
                return null;
            }
            if (picture.GetImageBytes() != null) {
                // Any non-null byte array is used first, even when alt text is also set. The
                // stream stays open because Image.FromStream reads from it for the image's
                // lifetime.
                Stream stream = new MemoryStream(picture.GetImageBytes());
                if (stream == null) {
                    return null;
                }
                if (stream.Length == 0L) {
                    return null;
                }
                return Image.FromStream(stream);
            }
            // Without stored bytes, an unlocked picture returns null and its alt text is never
            // read.
            if (!picture.IsLocked()) {
                return null;
            }
            string str = picture.GetAltText();
            // Alt text that contains the string returned by atbh(256028) is opened through
            // WebClient. Any exception during the open or the decode is caught and turned into
            // null.
            if (str.IndexOf(Config2.FeatureFlags.atbh(256028)) >= 0) {
                try {
                    Stream stream2 = new WebClient().OpenRead(str);
                    if (stream2 == null) {
                        return null;
                    }
                    return Image.FromStream(stream2);
                }
                catch {
                    return null;
                }
            }
            // Otherwise the alt text is treated as a file path; Image.FromFile keeps that file
            // open until the image is disposed.
            if (File.Exists(str)) {
                return Image.FromFile(str);
            }
            return null;
        }

        /// <summary>
        /// Returns rc scaled on each side by cos 45° (about 0.7071) about its centre. That is the
        /// rectangle inscribed in the ellipse filling rc, with its corners on the ellipse's 45°
        /// points. It is built from two squares, one from half the short side and one from half the
        /// long side, and each dimension is taken from the square that matches it. Returns
        /// RectangleF.Empty when atbg(12816) is true.
        /// </summary>
        private static RectangleF GetInscribedBounds(RectangleF rc) {
            float innerRadius;
            float outerRadius;
            if (Config2.FeatureFlags.atbg(12816)) {
                return RectangleF.Empty;
            }
            innerRadius = 0f;
            outerRadius = 0f;
            bool isWide = true;
            // A square rc counts as tall, which gives the same result because both radii are then
            // equal.
            if (rc.Width > rc.Height) {
                isWide = true;
                innerRadius = rc.Height / 2f;
                outerRadius = rc.Width / 2f;
            }
            else {
                isWide = false;
                innerRadius = rc.Width / 2f;
                outerRadius = rc.Height / 2f;
            }
            // Both squares share rc's top-left corner as origin. For a 200 by 100 rc, the inner
            // square (radius 50) is about 70.7 wide and starts 14.6 in, and the outer square
            // (radius 100) is about 141.4 wide and starts 29.3 in.
            RectangleF innerSquare = GetInscribedSquare(innerRadius, rc.Location);
            RectangleF outerSquare = GetInscribedSquare(outerRadius, rc.Location);
            PointF location = new PointF();
            SizeF size = new SizeF();
            // In the wide case, x position and width come from the outer square and y position and
            // height from the inner one. That gives (29.3, 14.6, 141.4, 70.7) relative to rc,
            // centred on (100, 50). The tall case swaps the roles.
            if (isWide) {
                location.X = outerSquare.Left;
                location.Y = innerSquare.Top;
                size.Width = outerSquare.Width;
                size.Height = innerSquare.Height;
            }
            else {
                location.X = innerSquare.Left;
                location.Y = outerSquare.Top;
                size.Width = innerSquare.Width;
                size.Height = outerSquare.Height;
            }
            return new RectangleF(location, size);
        }

        /// <summary>
        /// Returns the square inscribed in the circle whose bounding square has its top-left at
        /// origin and a side of 2 × radius. The angle is π/4, so each side is 2r·cos 45° = r√2 and
        /// the square is centred on the circle. Radius 50 gives a side of about 70.71, starting
        /// about 14.64 in from origin on both axes.
        /// </summary>
        private static RectangleF GetInscribedSquare(float radius, PointF origin) {
            float centerX = origin.X + radius;
            float centerY = origin.Y + radius;
            double angle = 0.78539816339744828;
            float left = (float) (centerX - (radius * Cos(angle)));
            float top = (float) (centerY - (radius * Sin(angle)));
            float side = (float) ((2f * radius) * Cos(angle));
            return new RectangleF(left, top, side, side);
        }

        /// <summary>
        /// Paints a shape's rectangular background and border. The fill uses a path brush made from
        /// the bounds and is skipped when the style is none; the border is skipped when the stroke
        /// is empty. Runs only when atbg(12820) is false. DrawCheckBox, DrawRadioButton and
        /// DrawArrowLine call it before drawing their own content.
        /// </summary>
        private static void DrawFrame(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            if (!Config2.FeatureFlags.atbg(12820)) {
                if (!shape.Style().GetIsNone()) {
                    GraphicsPath path = new GraphicsPath();
                    path.AddRectangle(shape.Bounds());
                    Brush brush = App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(shape.Style(), path);
                    ctx.iba(brush, shape.Bounds());
                }
                if (!shape.Stroke().IsEmpty()) {
                    // The head kinds are set to const_0 only while the pen is created and the
                    // border drawn, and are then put back, so callers see the stroke unchanged.
                    bmz.ArrowHeadKind startKind = shape.Stroke().GetStartHead();
                    bmz.ArrowHeadKind endKind = shape.Stroke().GetEndHead();
                    shape.Stroke().SetStartHead(bmz.ArrowHeadKind.const_0);
                    shape.Stroke().SetEndHead(bmz.ArrowHeadKind.const_0);
                    Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(shape.Stroke());
                    // Strokes 1 unit wide or thinner are placed at GetLayoutBounds()'s X and Y,
                    // and thicker ones at Left() and Top(); both cases use the shape's own width
                    // and height.
                    if (shape.Stroke().Width() <= 1f) {
                        ctx.DrawRectangle(pen, shape.GetLayoutBounds().X, shape.GetLayoutBounds().Y, shape.Width(), shape.Height());
                    }
                    else {
                        ctx.DrawRectangle(pen, shape.Left(), shape.Top(), shape.Width(), shape.Height());
                    }
                    shape.Stroke().SetStartHead(startKind);
                    shape.Stroke().SetEndHead(endKind);
                }
            }
        }

        /// <summary>
        /// Paints a bevelled button into rc: a Control fill, a white line down the left,
        /// ControlDark along the bottom edge and one unit inside the right, then black down the
        /// right edge and along one unit below the bottom. The line at Bottom + 1 puts ink one unit
        /// outside rc. Paints nothing unless atbg(12824) is true, which also governs the down
        /// button and thumb in DrawListWithScrollBar.
        /// </summary>
        private static void DrawScrollButton(Graphics2.RenderContext ctx, RectangleF rc) {
            if (Config2.FeatureFlags.atbg(12824)) {
                ctx.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), rc.X, rc.Y, rc.Width, rc.Height);
                ctx.imethod_16(new Pen(Color.White), rc.X + 1f, rc.Y + 1f, rc.X + 1f, rc.Bottom - 1f);
                ctx.imethod_16(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), rc.X + 1f, rc.Bottom, rc.Right - 2f, rc.Bottom);
                ctx.imethod_16(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), rc.Right - 1f, rc.Y + 1f, rc.Right - 1f, rc.Bottom - 1f);
                GraphicsPath path = new GraphicsPath();
                path.AddLine(rc.Right, rc.Y, rc.Right, rc.Bottom);
                path.AddLine(rc.Right - 1f, rc.Bottom, rc.Right, rc.Bottom);
                path.AddLine(rc.Right - 1f, rc.Bottom, rc.Right - 1f, rc.Bottom + 1f);
                path.AddLine(rc.X, rc.Bottom + 1f, rc.Right - 1f, rc.Bottom + 1f);
                ctx.imethod_18(new Pen(Color.Black), path);
            }
        }

        /// <summary>
        /// Like every method from here to the end except DrawArrowCap, this builds a painter from
        /// the context, the shape's Left() and Top() as its origin, and the shape itself, then
        /// calls Draw once and does not keep the object. None of these forwarding methods checks a
        /// feature flag.
        /// </summary>
        internal static void DrawShapePainter(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Painting.ShapePainter(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawGuardedShapePainter(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Effects.GuardedShapePainter(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawDialGauge(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing.Gauges.DialGauge(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// RoundedRectangleShape exists in several namespaces: App.Shapes.Rounded here,
        /// Drawing.RoundedRects in DrawRoundedRectangleShape2, App.Shapes6 in
        /// DrawRoundedRectangleShape3 and Frames2 in DrawRoundedRectangleShape4. Each entry point
        /// therefore reaches a different class.
        /// </summary>
        internal static void DrawRoundedRectangleShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Rounded.RoundedRectangleShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// CutCornerShape comes from App.Shapes.CutCorner here; DrawCutCornerShape2 uses the class
        /// of the same name in CutCornerShapes, and DrawCutCornerShapeBuilder uses a separate
        /// builder in RoundedShapes.Tertiary.
        /// </summary>
        internal static void DrawCutCornerShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.CutCorner.CutCornerShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// TriangleShape comes from App.Shapes4 here and from Drawing.Triangles in
        /// DrawTriangleShape2. The global:: prefix ties each call to its namespace whatever the
        /// usings at the top of the file bring in.
        /// </summary>
        internal static void DrawTriangleShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes4.TriangleShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawTriangleShape2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing.Triangles.TriangleShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// TabShape comes from Tabs here, from App.Shapes.Tab in DrawTabShape2 and from GARVOVAN in
        /// DrawTabShape3.
        /// </summary>
        internal static void DrawTabShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Tabs.TabShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawRoundedRectangleShape2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing.RoundedRects.RoundedRectangleShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// DiamondShape comes from DiamondShapes here and from Shapes.Diamond in DrawDiamondShape2.
        /// </summary>
        internal static void DrawDiamondShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::DiamondShapes.DiamondShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// PentagonShape comes from Polygons here; DrawPentagonShape2 uses a PentagonShape declared
        /// in the global namespace.
        /// </summary>
        internal static void DrawPentagonShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Polygons.PentagonShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawNotchedBannerShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Banner.NotchedBannerShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawChamferedRectangleShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Chamfers.ChamferedRectangleShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawMultiCornerShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Polygon.MultiCornerShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// BevelShape comes from Shapes here; DrawBevelShape2 uses ShapeBevels.BevelShape.
        /// </summary>
        internal static void DrawBevelShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.BevelShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCornerShapeBuilder(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::RoundedShapes.Primary.CornerShapeBuilder(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawSimpleCornerShapeBuilder(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::RoundedShapes.Secondary.SimpleCornerShapeBuilder(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCutCornerShapeBuilder(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::RoundedShapes.Tertiary.CutCornerShapeBuilder(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawRoundedRectangleShape3(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes6.RoundedRectangleShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// The ArrowCap is constructed in both branches but drawn only for strokes 1 unit wide or
        /// thinner. A thicker stroke goes to DrawConnectorEnds instead, which draws only when
        /// atbg(12772) is false and can rewrite shape.Location and shape.Offset.
        /// </summary>
        internal static void DrawArrowCap(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            global::App.Arrows.ArrowCap cap = new global::App.Arrows.ArrowCap(ctx, shape.Left(), shape.Top(), shape);
            if (shape.Stroke().Width() <= 1f) {
                cap.Draw();
            }
            else {
                DrawConnectorEnds(ctx, shape);
            }
        }

        /// <summary>
        /// CalloutShape comes from App.Shapes here, from App.Shapes.Callouts in DrawCalloutShape2,
        /// from Drawing.Shapes.Callout in DrawCalloutShape3 and from GARVOVAN in DrawCalloutShape4.
        /// </summary>
        internal static void DrawCalloutShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.CalloutShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// This ShapePainter comes from Drawing4, not the Painting.ShapePainter used by
        /// DrawShapePainter.
        /// </summary>
        internal static void DrawShapePainter2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing4.ShapePainter(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawTabShape2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Tab.TabShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCalloutArrowPath(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Callout.CalloutArrowPath(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawSevenPointShapePath(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Drawing.Shapes.SevenPointShapePath(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCalloutShape2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Callouts.CalloutShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawThickArrowPath(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Thick.ThickArrowPath(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawTenPointShapePath(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Drawing.Geometry.TenPointShapePath(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawBevelShape2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::ShapeBevels.BevelShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// CylinderShape comes from App.Shapes.Cylinder here; DrawCylinderShape2 uses
        /// Shapes7.CylinderShape.
        /// </summary>
        internal static void DrawCylinderShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Cylinder.CylinderShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawDiamondWithCrossShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.DiamondCross.DiamondWithCrossShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCornerCutFrameShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.CornerCutFrame.CornerCutFrameShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCutCornerShape2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::CutCornerShapes.CutCornerShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawFramePathBuilder(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Frame.FramePathBuilder(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawRoundedRectangleShape4(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Frames2.RoundedRectangleShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// PieShape comes from PieShapes here; DrawPieShape2 uses App.Shapes.Pie, and
        /// DrawPieSliceShape uses Charts.PieSliceShape.
        /// </summary>
        internal static void DrawPieShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::PieShapes.PieShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawBevelRectShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Bevel.BevelRectShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawPolygonPathBuilder(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Polygon.PolygonPathBuilder(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// OverlayRenderer comes from Drawing.Overlay here; DrawOverlayRenderer2 uses
        /// Overlay.OverlayRenderer.
        /// </summary>
        internal static void DrawOverlayRenderer(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing.Overlay.OverlayRenderer(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawRectangleRenderer(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Rendering5.RectangleRenderer(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawTwoValueShapeOverlay(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Overlays.TwoValueShapeOverlay(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawThreeValueShapeOverlay(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing3.ThreeValueShapeOverlay(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCornerRoundPainter(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Corner2.CornerRoundPainter(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawScallopFramePainter(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Scallop.ScallopFramePainter(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCrossOutline(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Cross.CrossOutline(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawMathMinusShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.MathMinus.MathMinusShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// CrossShape comes from Shapes.Cross3 here, from Drawing.Shapes.Cross in DrawCrossShape2
        /// and from the global namespace in DrawCrossShape3.
        /// </summary>
        internal static void DrawCrossShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Cross3.CrossShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawEqualShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Equal.EqualShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawStackedBarShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.StackedBar.StackedBarShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// BracketShape comes from App.Shapes.Bracket here, from Shapes.Brackets in
        /// DrawBracketShape2 and from Brackets in DrawBracketShape3.
        /// </summary>
        internal static void DrawBracketShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Bracket.BracketShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCylinderShape2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes7.CylinderShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// HexagonPathBuilder in Shapes.Hexagon is a separate class from the HexagonShape classes
        /// used by DrawHexagonShape (Shapes.Hexagon3) and DrawHexagonShape2
        /// (Drawing.Shapes.Hexagon).
        /// </summary>
        internal static void DrawHexagonPathBuilder(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Hexagon.HexagonPathBuilder(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawDecagonShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::DecagonShapes.DecagonShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawDodecagonShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::DodecagonShapes.DodecagonShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawPieSliceShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Charts.PieSliceShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawPieShape2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Pie.PieShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawLabelOutline(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing.LabelOutlines.LabelOutline(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawSegmentPathPainter(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Segment.SegmentPathPainter(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawLightningShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Lightning.LightningShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawBevelFrame(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Bevel2.BevelFrame(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawEllipseRingShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Ellipse.EllipseRingShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawBlockArcShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.BlockArc.BlockArcShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawArrowShapePainter(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Arrow.ArrowShapePainter(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawRectangleShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Rectangle.RectangleShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawDividedRectangleShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Divided.DividedRectangleShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawGridBoxPainter(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::BoxShapes.GridBoxPainter(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawWaveShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Wave.WaveShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawQuadPathBuilder(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::PolygonShapes.QuadPathBuilder(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawTrapezoidPathBuilder(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::TrapezoidShapes.TrapezoidPathBuilder(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawPentagonPathBuilder(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::PentagonShapes.PentagonPathBuilder(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// The GARVOVAN namespace supplies the TagShape, QuadShape, TabShape, CalloutShape and
        /// SlantShape used by their entry points here.
        /// </summary>
        internal static void DrawTagShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::GARVOVAN.TagShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCanShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Can.CanShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawAsteriskShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Asterisk.AsteriskShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawQuadShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::GARVOVAN.QuadShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawDiamondShape2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Diamond.DiamondShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawTrianglePathBuilder(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::TriangleShapes.TrianglePathBuilder(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawScrollShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Scroll.ScrollShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawTabShape3(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::GARVOVAN.TabShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCurvedArrowShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.CurvedArrow.CurvedArrowShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawScrollPainter(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::ScrollShapes.ScrollPainter(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawRoundedTabPainter(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::TabShapes.RoundedTabPainter(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawNotchedTabPathBuilder(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::ArrowShapes.NotchedTabPathBuilder(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCalloutShape3(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing.Shapes.Callout.CalloutShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawBadgeShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing.Shapes.Badge.BadgeShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCrossArrowShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Cross.CrossArrowShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCloudShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Cloud.CloudShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawTextOutline(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing.TextOutlines.TextOutline(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// RoundedTabRectangleShape is declared in the global namespace, as are the
        /// TabbedRectangleShape, ArrowShape, PentagonShape and CrossShape used further down.
        /// </summary>
        internal static void DrawRoundedTabRectangleShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::RoundedTabRectangleShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawArcCornerShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Bracket.ArcCornerShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawFrameOutline(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Frames.FrameOutline(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawTabbedRectangleShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::TabbedRectangleShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawNotchedPolygonShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Notched2.NotchedPolygonShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawRouteGraphLayer(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Routing.RouteGraphLayer(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// ArrowShape comes from the global namespace here; DrawArrowShape2 uses
        /// App.Shapes.Arrows.ArrowShape.
        /// </summary>
        internal static void DrawArrowShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::ArrowShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawPentagonShape2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::PentagonShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawHexagonShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Hexagon3.HexagonShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawPentagonArrowShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Pentagon.PentagonArrowShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawArrowShape2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Arrows.ArrowShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawWarpedTextShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Warp.WarpedTextShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCrossShape2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing.Shapes.Cross.CrossShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawPolygonStarShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing.Shapes.PolygonStar.PolygonStarShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawHexagonShape2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing.Shapes.Hexagon.HexagonShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawHeptagonShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing.Shapes.Heptagon.HeptagonShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawOctagonShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Drawing.Shapes.Octagon.OctagonShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        /// <summary>
        /// Each star count from 10 through 32 has its own class in its own Shapes.StarN namespace.
        /// </summary>
        internal static void DrawStar10Shape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Star10.Star10Shape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawStar12Shape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Star12.Star12Shape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawStar16Shape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Star16.Star16Shape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawStar24Shape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Star24.Star24Shape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawStar32Shape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Star32.Star32Shape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCalloutShape4(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::GARVOVAN.CalloutShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCurvedFlagPathBuilder(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::FlagShapes.CurvedFlagPathBuilder(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawButtonPainter(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::ButtonShapes.ButtonPainter(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawSlantShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::GARVOVAN.SlantShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawOverlayRenderer2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Overlay.OverlayRenderer(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawNotchedOutline(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Notch.NotchedOutline(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawNotchedArrowPath(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Notched.NotchedArrowPath(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawNotchedArrowShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Notch.NotchedArrowShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCrossArrowPath(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Cross2.CrossArrowPath(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawCrossShape3(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::CrossShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawBatteryIcon(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Drawing.Battery.BatteryIcon(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawTwoEdgeShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Gauges.Pointers.TwoEdgeShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawBarRenderer(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Charts.Bars.BarRenderer(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawZigzagShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Gauges.Zigzags.ZigzagShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawWedgeRenderer(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Charts.Wedges.WedgeRenderer(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawMultiZigzagShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Gauges.Ribbons.MultiZigzagShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawLinearBevelShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Gauges.Bevels.LinearBevelShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawMarkerShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Markers.MarkerShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawFilledBoxRenderer(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Diagrams.Bars.FilledBoxRenderer(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawBracketShape2(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Brackets.BracketShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawChevronRenderer(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Diagrams.Chevrons.ChevronRenderer(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawOutlineRenderer(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Diagrams.Shapes.OutlineRenderer(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawFilledFrameRenderer(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Diagrams.Frames.FilledFrameRenderer(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawZoneOverlayRenderer(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Charts.Rendering.ZoneOverlayRenderer(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawRoundedCornerShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.Corners.RoundedCornerShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawRoundedTabShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.RoundedTabs.RoundedTabShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawFlatTabShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.FlatTabs.FlatTabShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawOutlineTabShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.OutlineTabs.OutlineTabShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawBezierTabShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Shapes.BezierTabs.BezierTabShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawBracketShape3(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Brackets.BracketShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawDashedOutline(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::DashedFrames.DashedOutline(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawShapeDrawer(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::App.Shapes.Rendering.ShapeDrawer(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawChartSeriesPainter(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Charts.Series.ChartSeriesPainter(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawGraphPathLayer(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Overlay2.GraphPathLayer(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawPathShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::PathShapes.PathShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawGradientShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::GradientShapes.GradientShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawGaugeShape(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::GaugeShapes.GaugeShape(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawPathOverlayPainter(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Hud.PathOverlayPainter(ctx, shape.Left(), shape.Top(), shape).Draw();
        }

        internal static void DrawOutlineRectangleLayer(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            new global::Charting20.OutlineRectangleLayer(ctx, shape.Left(), shape.Top(), shape).Draw();
        }
    }
}
