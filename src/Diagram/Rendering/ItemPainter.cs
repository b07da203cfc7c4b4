/*
 * Paints individual diagram shapes onto a RenderContext: text boxes and captions, straight
 * connectors, look-alikes of form controls (check box, radio button, list box, drop-down, bevel
 * frame), images, and a long run of numbered kinds that each hand the shape to a dedicated
 * renderer class. Most of the Draw methods first test a FeatureFlags.atbg code, and the polarity
 * differs from method to method: some return early when it is true, others draw only inside the
 * true branch. Shared helpers do the common work. DrawBackground fills and outlines the shape's
 * rectangle, FitTextBounds and GetInscribedSquare fit text inside an ellipse, LoadImage and
 * CreateShadedImage produce bitmaps, and DrawScrollButton draws raised buttons. For diagonal
 * lines, DrawConnector writes startPoint and endPoint back onto the shape, and DrawArrow later
 * reads startPoint to draw its pointer line.
 */
using Config2;
using Diagram.Rendering2;
using Fills4;
using Graphics2;
using Imaging;
using System.Windows.Forms;
using Media;
using Resources;
using ShapeInterop;
using Shapes8;
using cnc;

namespace Diagram.Rendering {
    /// <summary>
    /// Holds no fields and every member is static, so the struct only groups the painters; callers
    /// pass the RenderContext and the Shape on each call and nothing is kept between calls.
    /// </summary>
    internal struct ItemPainter {
        /// <summary>
        /// Draws the shape's background and then its text inside the hit bounds, and draws nothing
        /// when FeatureFlags.atbg(11892) is true. The text rectangle is first shrunk by half the
        /// outline width so the text does not run over the stroke. It is then moved by the font
        /// padding according to GetStartArrow(), shifted by the tooltip offsets, and finally grown
        /// to at least one font height before DrawLabel paints it.
        /// </summary>
        internal static void DrawTextItem(RenderContext context, Shape shape) {
            if (FeatureFlags.atbg(11892)) return;
            DrawBackground(context, shape);
            System.Drawing.RectangleF textBounds = shape.GetHitBounds();
            // Inflate with negative values shrinks every side: an outline 4 wide takes 2 off each
            // edge, so a 100 by 40 box becomes 96 by 36.
            if (!shape.GetOutlineStyle().IsNone()) textBounds.Inflate(-(shape.GetOutlineStyle().GetWidth() / 2f), -(shape.GetOutlineStyle().GetWidth() / 2f));
            float padding = ShapeRenderer.GetFontPadding(shape.GetFont());
            // Left or Near adds the padding to X without changing Width, so the whole box moves
            // right by the padding. Right or Far only reduces Width, so just the right edge moves
            // in. Any other value leaves the box as it is.
            if (shape.GetStartArrow() == TextAlignment.Left || shape.GetStartArrow() == TextAlignment.Near) {
                textBounds.X += padding;
            } else if (shape.GetStartArrow() == TextAlignment.Right || shape.GetStartArrow() == TextAlignment.Far) {
                textBounds.Width -= padding;
            }
            // The offsets from GetTooltip().GetX() and GetY() move the box without resizing it.
            textBounds.X += (float)shape.GetTooltip().GetX();
            textBounds.Y += (float)shape.GetTooltip().GetY();
            // A box shorter than one line of text is grown to exactly the font height while
            // keeping its vertical center. With a font height of 20 and a box 12 high, offset is
            // 4, so Y moves up by 4 and the height becomes 20.
            if (textBounds.Height < shape.GetFont().Height) {
                float offset = ((float)shape.GetFont().Height - textBounds.Height) / 2f;
                textBounds = new System.Drawing.RectangleF(textBounds.X, textBounds.Y - offset, textBounds.Width, (float)shape.GetFont().Height);
            }
            // DrawLabel receives the adjusted rectangle plus the shape's fill style, font, color
            // and the two values read through GetStartArrow() and GetEndArrow(); the text layout
            // itself happens there, not in this struct.
            ShapeRenderer.DrawLabel(context, shape, textBounds, shape.GetText(), shape.GetFillStyle(), shape.GetFont(), shape.GetColor(), shape.GetStartArrow(), shape.GetEndArrow());
        }
        /// <summary>
        /// Draws the shape as one straight line through context.imethod_15, but only when the
        /// outline style is not none and FeatureFlags.atbg(11896) is false. Each end is pulled back
        /// by an inset that depends on its arrow kind. A zero-width shape is drawn vertically, a
        /// zero-height shape horizontally, and anything else as a diagonal whose direction
        /// shape.index chooses. Only the diagonal case stores the final endpoints in
        /// shape.startPoint and shape.endPoint.
        /// </summary>
        internal static void DrawConnector(RenderContext context, Shape shape) {
            if (FeatureFlags.atbg(11896)) return;
            if (!shape.GetOutlineStyle().IsNone()) {
                System.Drawing.Pen pen = ShapeRenderer.CreatePen(shape.GetOutlineStyle());
                double lineWidth = (double)shape.GetOutlineStyle().GetWidth();
                double startInset = 0d;
                // Only a Triangle start arrow pulls its end back, by 0.6 times the line width.
                // Oval, Diamond, Open, Stealth and any kind not listed leave the inset at zero. A
                // 5-unit line with a Triangle start gets a start inset of 3.
                switch (shape.GetOutlineStyle().GetStartArrowKind()) {
                case ArrowKind.Oval:
                case ArrowKind.Diamond:
                    startInset = 0d;
                    break;
                case ArrowKind.Open:
                    startInset = 0d;
                    break;
                case ArrowKind.Stealth:
                    startInset = 0d;
                    break;
                case ArrowKind.Triangle:
                    startInset = lineWidth * 0.6000000238418579;
                    break;
                }
                // The end arrow follows the same rule but is computed separately, so each end can
                // carry a different kind and a different inset.
                double endInset = 0d;
                switch (shape.GetOutlineStyle().GetEndArrowKind()) {
                case ArrowKind.Oval:
                case ArrowKind.Diamond:
                    endInset = 0d;
                    break;
                case ArrowKind.Open:
                    endInset = 0d;
                    break;
                case ArrowKind.Stealth:
                    endInset = 0d;
                    break;
                case ArrowKind.Triangle:
                    endInset = lineWidth * 0.6000000238418579;
                    break;
                }
                System.Drawing.PointF start;
                System.Drawing.PointF end;
                // A zero-width shape is vertical. It runs at the hit-bounds X from the hit-bounds
                // top down to the bottom of GetBounds(), so the two rectangles together set its
                // length.
                if (shape.GetWidth() == 0f) {
                    start = new System.Drawing.PointF(shape.GetHitBounds().X, shape.GetHitBounds().Y);
                    end = new System.Drawing.PointF(shape.GetHitBounds().X, shape.GetBounds().Bottom);
                    // For index 1 or 4 the top point goes first, so the start inset trims the top
                    // and the end inset trims the bottom. Any other index reverses the direction:
                    // the bottom point goes first and takes the start inset, so the start arrow
                    // sits at the bottom.
                    if (shape.index == 1 || shape.index == 4) {
                        start.Y += (float)startInset;
                        end.Y -= (float)endInset;
                        context.imethod_15(pen, start, end);
                    } else {
                        end.Y -= (float)startInset;
                        start.Y += (float)endInset;
                        context.imethod_15(pen, end, start);
                    }
                    return;
                }
                // A zero-height shape is horizontal, from GetLeft() to GetLeft() plus GetWidth()
                // at GetTop(). Index 1 or 2 runs left to right; any other index passes the right
                // point first and trims it by the start inset.
                if (shape.GetHeight() == 0f) {
                    start = new System.Drawing.PointF(shape.GetLeft(), shape.GetTop());
                    end = new System.Drawing.PointF(shape.GetLeft() + shape.GetWidth(), shape.GetTop());
                    if (shape.index == 1 || shape.index == 2) {
                        start.X += (float)startInset;
                        end.X -= (float)endInset;
                        context.imethod_15(pen, start, end);
                    } else {
                        end.X -= (float)startInset;
                        start.X += (float)endInset;
                        context.imethod_15(pen, end, start);
                    }
                    return;
                }
                // For a diagonal, each inset is split into X and Y parts along the line's
                // direction by scaling with width over length and height over length. With width
                // 30 and height 40 the length is 50, so an inset of 3 moves that end 1.8 across
                // and 2.4 vertically.
                double length = System.Math.Sqrt(System.Math.Pow((double)shape.GetWidth(), 2d) + System.Math.Pow((double)shape.GetHeight(), 2d));
                double startDx = (double)shape.GetWidth() * startInset / length;
                double startDy = (double)shape.GetHeight() * startInset / length;
                double endDx = (double)shape.GetWidth() * endInset / length;
                double endDy = (double)shape.GetHeight() * endInset / length;
                // These are the four corners of the box spanned from the hit-bounds origin by
                // GetWidth() and GetHeight(); only two of them are used, and index picks which
                // two.
                System.Drawing.PointF topLeft = new System.Drawing.PointF(shape.GetHitBounds().X, shape.GetHitBounds().Y);
                System.Drawing.PointF bottomLeft = new System.Drawing.PointF(shape.GetHitBounds().X, shape.GetHitBounds().Y + shape.GetHeight());
                System.Drawing.PointF bottomRight = new System.Drawing.PointF(shape.GetHitBounds().X + shape.GetWidth(), shape.GetHitBounds().Y + shape.GetHeight());
                System.Drawing.PointF topRight = new System.Drawing.PointF(shape.GetHitBounds().X + shape.GetWidth(), shape.GetHitBounds().Y);
                // Index 1 runs from top-left to bottom-right, and both insets move the two ends
                // toward each other along that diagonal.
                if (shape.index == 1) {
                    topLeft.X += (float)startDx;
                    topLeft.Y += (float)startDy;
                    bottomRight.X -= (float)endDx;
                    bottomRight.Y -= (float)endDy;
                    context.imethod_15(pen, topLeft, bottomRight);
                    // The trimmed endpoints are kept on the shape. DrawArrow later tests
                    // startPoint against PointF.Empty to decide whether to draw its pointer line.
                    shape.startPoint = topLeft;
                    shape.endPoint = bottomRight;
                    return;
                }
                // Index 2 runs from bottom-left to top-right: the start moves right and up, and
                // the end moves left and down.
                if (shape.index == 2) {
                    bottomLeft.X += (float)startDx;
                    bottomLeft.Y -= (float)startDy;
                    topRight.X -= (float)endDx;
                    topRight.Y += (float)endDy;
                    context.imethod_15(pen, bottomLeft, topRight);
                    shape.startPoint = bottomLeft;
                    shape.endPoint = topRight;
                    return;
                }
                // Index 3 is index 1 reversed, starting at the bottom-right corner, so the start
                // inset now trims that corner.
                if (shape.index == 3) {
                    bottomRight.X -= (float)startDx;
                    bottomRight.Y -= (float)startDy;
                    topLeft.X += (float)endDx;
                    topLeft.Y += (float)endDy;
                    context.imethod_15(pen, bottomRight, topLeft);
                    shape.startPoint = bottomRight;
                    shape.endPoint = topLeft;
                    return;
                }
                // Any index other than 1, 2 or 3, including 0, falls through to the top-right to
                // bottom-left diagonal.
                topRight.X -= (float)startDx;
                topRight.Y += (float)startDy;
                bottomLeft.X += (float)endDx;
                bottomLeft.Y -= (float)endDy;
                context.imethod_15(pen, topRight, bottomLeft);
                shape.startPoint = topRight;
                shape.endPoint = bottomLeft;
            }
        }
        /// <summary>
        /// Draws a background and a text label like DrawTextItem, with two differences: the text
        /// box starts from GetBounds() instead of the hit bounds, and a Right or Far alignment
        /// takes an extra 5 units off the width. Nothing is drawn when FeatureFlags.atbg(11900) is
        /// true.
        /// </summary>
        internal static void DrawCaption(RenderContext context, Shape shape) {
            if (FeatureFlags.atbg(11900)) return;
            DrawBackground(context, shape);
            System.Drawing.RectangleF textBounds = shape.GetBounds();
            if (!shape.GetOutlineStyle().IsNone()) textBounds.Inflate(-(shape.GetOutlineStyle().GetWidth() / 2f), -(shape.GetOutlineStyle().GetWidth() / 2f));
            float padding = ShapeRenderer.GetFontPadding(shape.GetFont());
            if (shape.GetStartArrow() == TextAlignment.Left || shape.GetStartArrow() == TextAlignment.Near) {
                textBounds.X += padding;
            } else if (shape.GetStartArrow() == TextAlignment.Right || shape.GetStartArrow() == TextAlignment.Far) {
                // With a padding of 3, Right or Far cuts the width by 8, which keeps the text 5
                // units further from the right edge than DrawTextItem does.
                textBounds.Width -= padding + 5f;
            }
            // The tooltip X and Y are added after the alignment step, so they shift whatever box
            // the alignment produced.
            textBounds.X += (float)shape.GetTooltip().GetX();
            textBounds.Y += (float)shape.GetTooltip().GetY();
            // The same minimum-height rule as the other text painters applies: a short box grows
            // around its center to exactly one font height.
            if (textBounds.Height < shape.GetFont().Height) {
                float offset = ((float)shape.GetFont().Height - textBounds.Height) / 2f;
                textBounds = new System.Drawing.RectangleF(textBounds.X, textBounds.Y - offset, textBounds.Width, (float)shape.GetFont().Height);
            }
            ShapeRenderer.DrawLabel(context, shape, textBounds, shape.GetText(), shape.GetFillStyle(), shape.GetFont(), shape.GetColor(), shape.GetStartArrow(), shape.GetEndArrow());
        }
        /// <summary>
        /// Fills an ellipse in the shape's bounds, strokes it through context.imethod_10, and then
        /// writes the text in the rectangle that FitTextBounds places inside that ellipse.
        /// Everything is skipped when FeatureFlags.atbg(11904) is true. The fill brush comes from
        /// GetLineStyle() and the stroke pen from GetOutlineStyle().
        /// </summary>
        internal static void DrawFilledTextItem(RenderContext context, Shape shape) {
            if (FeatureFlags.atbg(11904)) return;
            System.Drawing.RectangleF bounds = shape.GetBounds();
            if (!shape.GetLineStyle().IsNone()) {
                System.Drawing.Brush brush = ShapeRenderer.CreateRectBrush(shape.GetLineStyle(), shape.GetBounds());
                context.FillEllipse(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
            if (!shape.GetOutlineStyle().IsNone()) {
                // The arrow kinds are set to None here and not set back, so the shape's outline
                // style keeps ArrowKind.None after this call. DrawBackground and the image
                // painters instead save the kinds and restore them.
                shape.GetOutlineStyle().SetStartArrowKind(ArrowKind.None);
                shape.GetOutlineStyle().SetEndArrowKind(ArrowKind.None);
                System.Drawing.Pen pen = ShapeRenderer.CreatePen(shape.GetOutlineStyle());
                context.imethod_10(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
            System.Drawing.RectangleF textBounds = shape.GetBounds();
            // The text box is first shrunk by half the outline width and then replaced by the
            // rectangle FitTextBounds fits inside the ellipse of that shrunken box. Padding and
            // the minimum-height rule apply to that result, and the tooltip offsets used by
            // DrawTextItem are not applied here.
            if (!shape.GetOutlineStyle().IsNone()) textBounds.Inflate(-(shape.GetOutlineStyle().GetWidth() / 2f), -(shape.GetOutlineStyle().GetWidth() / 2f));
            textBounds = FitTextBounds(textBounds, shape.GetFont().Height);
            float padding = ShapeRenderer.GetFontPadding(shape.GetFont());
            if (shape.GetStartArrow() == TextAlignment.Left || shape.GetStartArrow() == TextAlignment.Near) {
                textBounds.X += padding;
            } else if (shape.GetStartArrow() == TextAlignment.Right || shape.GetStartArrow() == TextAlignment.Far) {
                textBounds.Width -= padding;
            }
            if (textBounds.Height < shape.GetFont().Height) {
                float offset = ((float)shape.GetFont().Height - textBounds.Height) / 2f;
                textBounds = new System.Drawing.RectangleF(textBounds.X, textBounds.Y - offset, textBounds.Width, (float)shape.GetFont().Height);
            }
            ShapeRenderer.DrawLabel(context, shape, textBounds, shape.GetText(), shape.GetFillStyle(), shape.GetFont(), shape.GetColor(), shape.GetStartArrow(), shape.GetEndArrow());
        }
        /// <summary>
        /// Draws only the text, in GetBounds() grown to at least one font height around its
        /// vertical center. It uses a transparent fill, black color and fixed Left and Near values,
        /// and has no feature-flag check. The shape's own color, fill style and outline are
        /// ignored.
        /// </summary>
        internal static void DrawCenteredText(RenderContext context, Shape shape) {
            System.Drawing.RectangleF textBounds = shape.GetBounds();
            if (textBounds.Height < shape.GetFont().Height) {
                float offset = ((float)shape.GetFont().Height - textBounds.Height) / 2f;
                textBounds = new System.Drawing.RectangleF(textBounds.X, textBounds.Y - offset, textBounds.Width, (float)shape.GetFont().Height);
            }
            ShapeRenderer.DrawLabel(context, shape, textBounds, shape.GetText(), BorderStyle2.Transparent, shape.GetFont(), System.Drawing.Color.Black, TextAlignment.Left, TextAlignment.Near);
        }
        /// <summary>
        /// Draws a black open frame whose top edge leaves a gap, with the text centered on that
        /// edge inside the gap. It draws only when FeatureFlags.atbg(11908) is true; otherwise it
        /// does nothing.
        /// </summary>
        internal static void DrawLabeledBracket(RenderContext context, Shape shape) {
            if (FeatureFlags.atbg(11908)) {
                float leftGap = 8f;
                float rightGap = 8f;
                System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black);
                System.Drawing.SizeF textSize = context.MeasureString(shape.GetText(), shape.GetFont());
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(shape.GetLeft(), shape.GetTop(), shape.GetWidth(), shape.GetHeight());
                // The text keeps 8 units of frame to its left and at least 8 to its right. If the
                // text does not fit, its width is cut to the shape width minus 16; otherwise
                // rightGap grows to fill the rest. Example: a 100-wide shape with 50-wide text
                // gives rightGap 42, so the gap runs from X+8 to X+58.
                if (textSize.Width + leftGap + rightGap > shape.GetWidth()) textSize.Width = shape.GetWidth() - leftGap - rightGap; else rightGap = shape.GetWidth() - leftGap - textSize.Width;
                // The frame goes from the left stub along the left side, the bottom and the right
                // side to the right stub. The bottom is placed at Bottom minus 1 so the line stays
                // inside the shape's height.
                System.Drawing.Drawing2D.GraphicsPath frame = new System.Drawing.Drawing2D.GraphicsPath();
                frame.AddLine(bounds.X, bounds.Y, bounds.X + leftGap, bounds.Y);
                frame.AddLine(bounds.X, bounds.Y, bounds.X, bounds.Bottom - 1f);
                frame.AddLine(bounds.X, bounds.Bottom - 1f, bounds.Right, bounds.Bottom - 1f);
                frame.AddLine(bounds.Right, bounds.Bottom - 1f, bounds.Right, bounds.Y);
                frame.AddLine(bounds.Right, bounds.Y, bounds.Right - rightGap, bounds.Y);
                context.imethod_18(pen, frame);
                // The text box starts half its height above bounds.Y, so the caption is centered
                // on the top edge and fills the gap left in the frame.
                System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(bounds.X + leftGap, bounds.Y - textSize.Height / 2f, textSize.Width, textSize.Height);
                context.DrawString(shape.GetText(), shape.GetFont(), new System.Drawing.SolidBrush(System.Drawing.Color.Black), textBounds);
            }
        }
        /// <summary>
        /// Draws a raised, button-like panel and then the label clipped to the shape. The panel has
        /// a face in the system Control color, a white top and left edge, a ControlDark line one
        /// unit inside the bottom and right, and a black outer bottom and right edge. Nothing is
        /// drawn when FeatureFlags.atbg(11912) is true.
        /// </summary>
        internal static void DrawBevelFrame(RenderContext context, Shape shape) {
            if (FeatureFlags.atbg(11912)) return;
            System.Drawing.Color faceColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            System.Drawing.Color shadowColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark);
            System.Drawing.Color highlightColor = System.Drawing.Color.White;
            System.Drawing.Color darkColor = System.Drawing.Color.Black;
            System.Drawing.RectangleF bounds = shape.GetBounds();
            context.FillRectangle(new System.Drawing.SolidBrush(faceColor), bounds.X, bounds.Y, bounds.Width, bounds.Height);
            // The ControlDark lines sit one unit inside the black outer ones, so the two dark
            // lines lie side by side instead of overlapping.
            System.Drawing.Drawing2D.GraphicsPath shadowPath = new System.Drawing.Drawing2D.GraphicsPath();
            shadowPath.AddLine(bounds.X + 1f, bounds.Bottom - 1f, bounds.Right - 1f, bounds.Bottom - 1f);
            shadowPath.AddLine(bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);
            context.imethod_18(new System.Drawing.Pen(shadowColor), shadowPath);
            System.Drawing.Drawing2D.GraphicsPath highlightPath = new System.Drawing.Drawing2D.GraphicsPath();
            highlightPath.AddLine(bounds.X, bounds.Y, bounds.Right, bounds.Y);
            highlightPath.AddLine(bounds.X, bounds.Y, bounds.X, bounds.Bottom);
            context.imethod_18(new System.Drawing.Pen(highlightColor), highlightPath);
            System.Drawing.Drawing2D.GraphicsPath darkPath = new System.Drawing.Drawing2D.GraphicsPath();
            darkPath.AddLine(bounds.X, bounds.Bottom, bounds.Right, bounds.Bottom);
            darkPath.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
            context.imethod_18(new System.Drawing.Pen(darkColor), darkPath);
            // The current clip from context.imethod_50() is saved and passed back to SetClip after
            // the label. Text longer than the shape is therefore cut at its edges, and the clip is
            // left unchanged for later drawing.
            System.Drawing.RectangleF previousClip = context.imethod_50();
            context.SetClip(shape.GetBounds());
            ShapeRenderer.DrawLabel(context, shape, shape.GetBounds(), shape.GetText(), shape.GetFillStyle(), shape.GetFont(), shape.GetColor(), shape.GetStartArrow(), shape.GetEndArrow());
            context.SetClip(previousClip);
        }
        /// <summary>
        /// Draws only when FeatureFlags.atbg(11916) is true: the background, a 10-unit box 5 units
        /// in from the left and centered vertically, a mark chosen by GetShadow(), and the text to
        /// the right of the box. Example: with a bounds height of 30 the box top is Y + 10.
        /// </summary>
        internal static void DrawCheckBox(RenderContext context, Shape shape) {
            if (FeatureFlags.atbg(11916)) {
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(shape.GetLeft(), shape.GetTop(), shape.GetWidth(), shape.GetHeight());
                DrawBackground(context, shape);
                float margin = 5f;
                float boxSize = 10f;
                System.Drawing.RectangleF box = new System.Drawing.RectangleF(bounds.X + margin, bounds.Y + (bounds.Height - boxSize) / 2f, boxSize, boxSize);
                // Checked draws a two-segment tick from (3,6) through (5,8) to (7,4), relative to
                // the box corner. Indeterminate fills the box with a 50 percent black-on-white
                // hatch. Any other state leaves the box empty. The box border is drawn after
                // either mark so it stays on top.
                if (shape.GetShadow() == CheckState.Checked) {
                    System.Drawing.Drawing2D.GraphicsPath checkMark = new System.Drawing.Drawing2D.GraphicsPath();
                    checkMark.AddLine(box.X + 3f, box.Y + 6f, box.X + 5f, box.Y + 8f);
                    checkMark.AddLine(box.X + 5f, box.Y + 8f, box.X + 7f, box.Y + 4f);
                    context.imethod_18(new System.Drawing.Pen(System.Drawing.Color.Black), checkMark);
                } else if (shape.GetShadow() == CheckState.Indeterminate) {
                    System.Drawing.Brush hatchBrush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, System.Drawing.Color.Black, System.Drawing.Color.White);
                    context.FillRectangle(hatchBrush, box.X, box.Y, box.Width, box.Height);
                }
                context.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.Black), box.X, box.Y, box.Width, box.Height);
                System.Drawing.SizeF textSize = context.MeasureString(shape.GetText(), shape.GetFont());
                // The text box starts one unit right of the box, runs to the shape's right edge,
                // and is centered vertically on the measured text height. Clipping to it keeps
                // long text inside the shape, and the earlier clip is restored afterward.
                System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(box.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - box.Right - 1f, textSize.Height);
                System.Drawing.RectangleF previousClip = context.imethod_50();
                context.SetClip(textBounds);
                context.DrawText(shape.GetText(), shape.GetFont(), new System.Drawing.SolidBrush(shape.GetColor()), textBounds.Location);
                context.SetClip(previousClip);
            }
        }
        /// <summary>
        /// Draws a 10-unit circle 5 units from the left and centered vertically, with a white
        /// interior, a black dot when GetShadow() is Checked, and clipped text to the right. The
        /// shape's background is drawn first. Nothing is drawn when FeatureFlags.atbg(11920) is
        /// true.
        /// </summary>
        internal static void DrawRadioButton(RenderContext context, Shape shape) {
            if (FeatureFlags.atbg(11920)) return;
            System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(shape.GetLeft(), shape.GetTop(), shape.GetWidth(), shape.GetHeight());
            DrawBackground(context, shape);
            float margin = 5f;
            float circleSize = 10f;
            System.Drawing.RectangleF circle = new System.Drawing.RectangleF(bounds.X + margin, bounds.Y + (bounds.Height - circleSize) / 2f, circleSize, circleSize);
            // context.imethod_19 receives the circle rectangle with a 0 to 360 degree range for
            // the outline. The white pie after it is one unit smaller on every side so the outline
            // stays visible, and its 450-degree sweep from -90 covers the whole circle.
            context.imethod_19(new System.Drawing.Pen(System.Drawing.Color.Black), circle.X, circle.Y, circle.Width, circle.Height, 0f, 360f);
            System.Drawing.Brush innerBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
            context.FillPie(innerBrush, circle.X + 1f, circle.Y + 1f, circle.Width - 2f, circle.Height - 2f, -90f, 450f);
            // The dot is half the circle size, 5 units, placed at an offset of 2.5, so it is
            // centered: 2.5 plus half of 5 is 5, the circle's center.
            if (shape.GetShadow() == CheckState.Checked) context.FillPie(new System.Drawing.SolidBrush(System.Drawing.Color.Black), circle.X + 2.5f, circle.Y + 2.5f, circleSize / 2f, circleSize / 2f, 0f, 360f);
            System.Drawing.SizeF textSize = context.MeasureString(shape.GetText(), shape.GetFont());
            // The text is placed and clipped the same way as in DrawCheckBox, measured from the
            // circle's right edge, and the previous clip is restored afterward.
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(circle.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - circle.Right - 1f, textSize.Height);
            System.Drawing.RectangleF previousClip = context.imethod_50();
            context.SetClip(textBounds);
            context.DrawText(shape.GetText(), shape.GetFont(), new System.Drawing.SolidBrush(shape.GetColor()), textBounds.Location);
            context.SetClip(previousClip);
        }
        /// <summary>
        /// Draws only when FeatureFlags.atbg(11924) is true. The list area is white with a border
        /// on its top, left and bottom, and holds one row per item starting at item GetZOrder().
        /// Each row whose index appears in GetAttachedShapes() gets an outline. A 14-unit scroll
        /// bar has up and down buttons and, when some items are hidden, a thumb. Items come from
        /// GetLayers() and are shown through Convert.ToString.
        /// </summary>
        internal static void DrawListBox(RenderContext context, Shape shape) {
            if (FeatureFlags.atbg(11924)) {
                System.Drawing.RectangleF bounds = shape.GetBounds();
                float scrollBarWidth = 14f;
                System.Drawing.RectangleF listArea = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width - scrollBarWidth, bounds.Height);
                context.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.White), listArea.X, listArea.Y, listArea.Width, listArea.Height);
                System.Drawing.Drawing2D.GraphicsPath listBorder = new System.Drawing.Drawing2D.GraphicsPath();
                listBorder.AddLine(listArea.X, listArea.Y, listArea.Right, listArea.Y);
                listBorder.AddLine(listArea.X, listArea.Y, listArea.X, listArea.Bottom);
                listBorder.AddLine(listArea.X, listArea.Bottom, listArea.Right, listArea.Bottom);
                context.imethod_18(new System.Drawing.Pen(System.Drawing.Color.Black), listBorder);
                // Every row gets the height measured for one fixed sample string in the shape's
                // font, so all rows are the same height whatever each item's text is.
                System.Drawing.SizeF sampleSize = context.MeasureString(FeatureFlags.atbh(249108), shape.GetFont());
                float rowHeight = sampleSize.Height;
                float rowTop = bounds.Y + 1f;
                int row = shape.GetZOrder();
                // The loop stops when GetLayers() is null, when the row index reaches the item
                // count, or when the next row would start at or below bounds.Bottom minus 1. A row
                // that starts just above that limit is still drawn in full, so the last row can
                // extend past the bottom.
                for (; shape.GetLayers() != null; ++row) {
                    if (row >= shape.GetLayers().Count || rowTop >= bounds.Bottom - 1f) {
                        break;
                    }
                    string itemText = System.Convert.ToString(shape.GetLayers()[row]);
                    // Rows start one unit in from the left and are two units narrower than the
                    // list area, so the text and the selection rectangles sit inside the border.
                    System.Drawing.RectangleF rowBounds = new System.Drawing.RectangleF(bounds.X + 1f, rowTop, listArea.Width - 2f, rowHeight);
                    context.DrawString(itemText, shape.GetFont(), new System.Drawing.SolidBrush(shape.GetColor()), rowBounds);
                    if (shape.GetAttachedShapes() != null) {
                        // Each selected entry is converted with Convert.ToInt16 and compared to
                        // the row index, and a match draws a black rectangle around the row. A
                        // duplicate entry draws the same rectangle again.
                        foreach (object selected in shape.GetAttachedShapes()) if (System.Convert.ToInt16(selected) == row) context.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.Black), rowBounds.X, rowBounds.Y, rowBounds.Width, rowBounds.Height);
                    }
                    rowTop += rowHeight;
                }
                // lastRow is the index of the last row drawn. When no row was drawn it is
                // GetZOrder() minus 1, and the thumb calculation below uses it either way.
                int lastRow = row - 1;
                System.Drawing.RectangleF scrollBar = new System.Drawing.RectangleF(listArea.Right + 1f, listArea.Y, scrollBarWidth, bounds.Height);
                // The scroll bar starts one unit right of the list area and is filled with a fixed
                // gray one unit taller than the shape. It holds an 11-unit up button at the top
                // and an 11-unit down button at the bottom.
                context.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(212, 208, 200)), scrollBar.X, scrollBar.Y, scrollBar.Width, scrollBar.Height + 1f);
                // The up button is drawn inline, with the same face and first three edge lines as
                // DrawScrollButton but a shorter black edge, so it does not depend on
                // FeatureFlags.atbg(11928). The down button and the thumb go through
                // DrawScrollButton and appear only when that check is true. A 2 by 2 black square
                // at offset 5 marks each button.
                System.Drawing.RectangleF upButton = new System.Drawing.RectangleF(scrollBar.X, scrollBar.Y, scrollBarWidth, 11f);
                context.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control)), upButton.X, upButton.Y, upButton.Width, upButton.Height);
                context.imethod_16(new System.Drawing.Pen(System.Drawing.Color.White), upButton.X + 1f, upButton.Y + 1f, upButton.X + 1f, upButton.Bottom - 1f);
                context.imethod_16(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), upButton.X + 1f, upButton.Bottom, upButton.Right - 2f, upButton.Bottom);
                context.imethod_16(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), upButton.Right - 1f, upButton.Y + 1f, upButton.Right - 1f, upButton.Bottom - 1f);
                System.Drawing.Drawing2D.GraphicsPath upEdge = new System.Drawing.Drawing2D.GraphicsPath();
                upEdge.AddLine(upButton.Right, upButton.Y, upButton.Right, upButton.Bottom);
                upEdge.AddLine(upButton.Right - 1f, upButton.Bottom, upButton.Right, upButton.Bottom);
                context.imethod_18(new System.Drawing.Pen(System.Drawing.Color.Black), upEdge);
                context.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Black), upButton.X + 5f, upButton.Y + 5f, 2f, 2f);
                System.Drawing.RectangleF downButton = new System.Drawing.RectangleF(scrollBar.X, scrollBar.Bottom - 11f, scrollBarWidth, 11f);
                DrawScrollButton(context, downButton);
                context.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Black), downButton.X + 5f, downButton.Y + 5f, 2f, 2f);
                // The thumb is drawn only when some items are not shown, that is, when lastRow -
                // GetZOrder() + 1 is less than the item count. The track is bounds.Height minus
                // the two 11-unit buttons. Example: 20 items, GetZOrder() 0, 5 rows shown and
                // height 80 give a track of 58. The thumb is then 5/20 × 58 = 14.5 high and starts
                // 0/20 × 58 = 0 below the up button.
                if (shape.GetLayers() != null && lastRow - shape.GetZOrder() < shape.GetLayers().Count - 1) {
                    float thumbHeight = ((float)(lastRow - shape.GetZOrder() + 1) / (float)shape.GetLayers().Count) * (bounds.Height - upButton.Height - downButton.Height);
                    float thumbOffset = ((float)shape.GetZOrder() / (float)shape.GetLayers().Count) * (bounds.Height - upButton.Height - downButton.Height);
                    System.Drawing.RectangleF thumb = new System.Drawing.RectangleF(scrollBar.X, scrollBar.Y + upButton.Height + thumbOffset, scrollBarWidth, thumbHeight);
                    DrawScrollButton(context, thumb);
                }
            }
        }
        /// <summary>
        /// Draws a raised button in the given rectangle, only when FeatureFlags.atbg(11928) is
        /// true. It has a Control face, a white inner left line, ControlDark inner bottom and right
        /// lines, and a black right edge that continues one unit below the rectangle.
        /// </summary>
        private static void DrawScrollButton(RenderContext context, System.Drawing.RectangleF button) {
            if (FeatureFlags.atbg(11928)) {
                context.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control)), button.X, button.Y, button.Width, button.Height);
                context.imethod_16(new System.Drawing.Pen(System.Drawing.Color.White), button.X + 1f, button.Y + 1f, button.X + 1f, button.Bottom - 1f);
                context.imethod_16(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), button.X + 1f, button.Bottom, button.Right - 2f, button.Bottom);
                context.imethod_16(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), button.Right - 1f, button.Y + 1f, button.Right - 1f, button.Bottom - 1f);
                System.Drawing.Drawing2D.GraphicsPath edge = new System.Drawing.Drawing2D.GraphicsPath();
                edge.AddLine(button.Right, button.Y, button.Right, button.Bottom);
                edge.AddLine(button.Right - 1f, button.Bottom, button.Right, button.Bottom);
                edge.AddLine(button.Right - 1f, button.Bottom, button.Right - 1f, button.Bottom + 1f);
                edge.AddLine(button.X, button.Bottom + 1f, button.Right - 1f, button.Bottom + 1f);
                context.imethod_18(new System.Drawing.Pen(System.Drawing.Color.Black), edge);
            }
        }
        /// <summary>
        /// Draws a white box with a square button at its right edge and a down-pointing black
        /// triangle in the button. When the shape is wider than tall, it also draws a bordered text
        /// area that shows GetHint(). Nothing is drawn when FeatureFlags.atbg(11932) is true.
        /// </summary>
        internal static void DrawDropDown(RenderContext context, Shape shape) {
            if (FeatureFlags.atbg(11932)) return;
            System.Drawing.RectangleF bounds = shape.GetBounds();
            context.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.White), bounds.X, bounds.Y, bounds.Width, bounds.Height);
            float buttonWidth = 0f;
            // The button side equals the shorter side of the shape, so a 120 by 25 shape gets a
            // 25-unit button. When the shape is not wider than tall, the button is as wide as the
            // whole shape, and the text area and hint are skipped.
            if (bounds.Width > bounds.Height) buttonWidth = bounds.Height; else buttonWidth = bounds.Width;
            if (bounds.Width > bounds.Height) {
                System.Drawing.RectangleF textArea = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width - buttonWidth, bounds.Height);
                System.Drawing.Drawing2D.GraphicsPath textBorder = new System.Drawing.Drawing2D.GraphicsPath();
                textBorder.AddLine(textArea.X, textArea.Y, textArea.Right, textArea.Y);
                textBorder.AddLine(textArea.X, textArea.Y, textArea.X, textArea.Bottom);
                textBorder.AddLine(textArea.X, textArea.Bottom, textArea.Right, textArea.Bottom);
                context.imethod_18(new System.Drawing.Pen(System.Drawing.Color.Black), textBorder);
                // A null or empty hint draws no text. The hint box spans the full shape rather
                // than just the text area; it is shifted 5 units right and drawn with Left and
                // Center.
                if ((object)shape.GetHint() != null && shape.GetHint() != "") {
                    System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(shape.GetLeft(), shape.GetTop(), shape.GetWidth(), shape.GetHeight());
                    textBounds.X += 5f;
                    ShapeRenderer.DrawLabel(context, shape, textBounds, shape.GetHint(), shape.GetFillStyle(), shape.GetFont(), shape.GetColor(), TextAlignment.Left, TextAlignment.Center);
                }
            }
            System.Drawing.RectangleF button = new System.Drawing.RectangleF(bounds.Right - buttonWidth, bounds.Y, buttonWidth, bounds.Height);
            // The button is drawn for every shape size: a Control face, a white inner left line,
            // ControlDark inner bottom and right lines, and a black outer right and bottom edge.
            context.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control)), button.X, button.Y, button.Width, button.Height);
            context.imethod_16(new System.Drawing.Pen(System.Drawing.Color.White), button.X + 1f, button.Y + 1f, button.X + 1f, button.Bottom - 2f);
            context.imethod_16(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), button.X + 1f, button.Bottom - 1f, button.Right - 1f, button.Bottom - 1f);
            context.imethod_16(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), button.Right - 1f, button.Y + 1f, button.Right - 1f, button.Bottom - 2f);
            System.Drawing.Drawing2D.GraphicsPath buttonEdge = new System.Drawing.Drawing2D.GraphicsPath();
            buttonEdge.AddLine(button.Right, button.Y, button.Right, button.Bottom);
            buttonEdge.AddLine(button.Right, button.Bottom, button.X, button.Bottom);
            context.imethod_18(new System.Drawing.Pen(System.Drawing.Color.Black), buttonEdge);
            // The triangle is scaled to the button. Its left corner sits 7/25 across and 10/25
            // down, its size is 6/25 of the button width, its top edge is twice that size, and its
            // tip lies that size lower. For a 25-unit button the top edge runs from X+7 to X+19 at
            // Y+10, and the tip is at X+13, Y+16.
            System.Drawing.PointF arrowOrigin = new System.Drawing.PointF(button.X + 7f * button.Width / 25f, bounds.Y + 10f * button.Height / 25f);
            float arrowSize = (6f * buttonWidth) / 25f;
            System.Drawing.Drawing2D.GraphicsPath arrow = new System.Drawing.Drawing2D.GraphicsPath();
            arrow.AddLine(arrowOrigin, new System.Drawing.PointF(arrowOrigin.X + 2f * arrowSize, arrowOrigin.Y));
            arrow.AddLine(new System.Drawing.PointF(arrowOrigin.X + 2f * arrowSize, arrowOrigin.Y), new System.Drawing.PointF(arrowOrigin.X + arrowSize, arrowOrigin.Y + arrowSize));
            arrow.AddLine(new System.Drawing.PointF(arrowOrigin.X + arrowSize, arrowOrigin.Y + arrowSize), arrowOrigin);
            context.FillPath(new System.Drawing.SolidBrush(System.Drawing.Color.Black), arrow);
        }
        /// <summary>
        /// Draws only when FeatureFlags.atbg(11936) is true. It draws the background and then the
        /// text, inset 3 units horizontally and 1 vertically, in black with Left and Near. When
        /// shape.startPoint has been set, it adds a line from that point to a corner of the shape
        /// with an arrow cap at the start.
        /// </summary>
        internal static void DrawArrow(RenderContext context, Shape shape) {
            if (FeatureFlags.atbg(11936)) {
                DrawBackground(context, shape);
                System.Drawing.RectangleF textBounds = shape.GetBounds();
                textBounds.Inflate(-3f, -1f);
                ShapeRenderer.DrawLabel(context, shape, textBounds, shape.GetText(), BorderStyle2.Transparent, shape.GetFont(), System.Drawing.Color.Black, TextAlignment.Left, TextAlignment.Near);
                // shape.startPoint is written by DrawConnector for diagonal lines. PointF.Empty is
                // the point (0, 0) and means no point was stored, so a real start exactly at the
                // origin also skips the line.
                if (shape.startPoint != System.Drawing.PointF.Empty) {
                    System.Drawing.RectangleF bounds = shape.GetBounds();
                    System.Drawing.PointF topLeft = new System.Drawing.PointF(bounds.X, bounds.Y);
                    System.Drawing.PointF topRight = new System.Drawing.PointF(bounds.Right, bounds.Y);
                    System.Drawing.PointF bottomRight = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
                    System.Drawing.Pen pen = ShapeRenderer.CreatePen(shape.GetOutlineStyle());
                    // StartCap applies to the start of the drawn line, which is shape.startPoint,
                    // the first point passed to imethod_15.
                    pen.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                    System.Drawing.PointF target;
                    // A start left of the shape's left edge connects to the top-left corner.
                    // Otherwise, a start below the bottom connects to the bottom-right corner, and
                    // any other start to the top-right corner. Example: with bounds from (10,10)
                    // to (50,30), a start at (60,40) chooses (50,30).
                    if (topLeft.X <= shape.startPoint.X) if (bottomRight.Y < shape.startPoint.Y) target = bottomRight; else target = topRight; else target = topLeft;
                    context.imethod_15(pen, shape.startPoint, target);
                }
            }
        }
        /// <summary>
        /// Draws only when FeatureFlags.atbg(11940) is true. It fills the shape with its line-style
        /// brush, draws the picture held in shape.pen (cropped or shaded according to its
        /// adjustment host), disposes it, and strokes an outline just outside the image. If
        /// LoadImage returns null, the method returns before the outline, so the shape gets its
        /// fill but no border.
        /// </summary>
        internal static void DrawImageItem(RenderContext context, Shape shape) {
            if (FeatureFlags.atbg(11940)) {
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(shape.GetLeft(), shape.GetTop(), shape.GetWidth(), shape.GetHeight());
                if (!shape.GetLineStyle().IsNone()) {
                    System.Drawing.Brush brush = ShapeRenderer.CreateRectBrush(shape.GetLineStyle(), bounds);
                    context.iba(brush, bounds);
                }
                // shape.pen goes through object before the cast, so a value of another type
                // throws, while null passes the cast and makes LoadImage return null.
                PictureElement picture = (PictureElement)(object)shape.pen;
                System.Drawing.Image image = LoadImage(picture);
                if (image == null) return;
                ShapeAdjustmentHost adjustments = picture.GetAdjustmentHost();
                // The four adjustments are used as fractions of the image trimmed from each side:
                // Adjustment3 left, Adjustment4 right, Adjustment1 top and Adjustment2 bottom.
                // Example: a 200 by 100 image with left 0.1 and right 0.2 gives a source X of 20
                // and a source width of 140.
                double cropLeft = adjustments.Adjustment3;
                double cropRight = adjustments.Adjustment4;
                double cropTop = adjustments.Adjustment1;
                double cropBottom = adjustments.Adjustment2;
                float sourceX = (float)((double)image.Size.Width * cropLeft);
                float sourceY = (float)((double)image.Size.Height * cropTop);
                float sourceWidth = (float)((double)image.Size.Width * (1d - cropLeft - cropRight));
                float sourceHeight = (float)((double)image.Size.Height * (1d - cropTop - cropBottom));
                // Any nonzero crop draws the source rectangle, in pixels, into the shape rectangle
                // truncated to whole units; the flip flags are not read on this path. With no crop
                // the whole image is stretched over the shape. If either flip flag is set, the
                // image is first replaced by the gray bitmap from CreateShadedImage.
                if (cropLeft + cropRight + cropTop + cropBottom != 0d) {
                    if (image != null) context.imethod_13(image, new System.Drawing.Rectangle((int)shape.GetLeft(), (int)shape.GetTop(), (int)shape.GetWidth(), (int)shape.GetHeight()), sourceX, sourceY, sourceWidth, sourceHeight, System.Drawing.GraphicsUnit.Pixel);
                } else if (image != null)
                    if (!adjustments.FlipHorizontal && !adjustments.FlipVertical) context.imethod_12(image, shape.GetLeft(), shape.GetTop(), shape.GetWidth(), shape.GetHeight()); else {
                        image = CreateShadedImage(image, shape);
                        context.imethod_12(image, shape.GetLeft(), shape.GetTop(), shape.GetWidth(), shape.GetHeight());
                    }
                if (image != null) image.Dispose();
                // The arrow kinds are saved, cleared while the pen is built and then restored, so
                // the shape's style ends as it was. Inflating by half the outline width lets a pen
                // centered on the rectangle lay its inner edge along the image edge: a width of 4
                // grows each side by 2.
                if (!shape.GetOutlineStyle().IsNone()) {
                    ArrowKind startKind = shape.GetOutlineStyle().GetStartArrowKind();
                    ArrowKind endKind = shape.GetOutlineStyle().GetEndArrowKind();
                    shape.GetOutlineStyle().SetStartArrowKind(ArrowKind.None);
                    shape.GetOutlineStyle().SetEndArrowKind(ArrowKind.None);
                    System.Drawing.Pen pen = ShapeRenderer.CreatePen(shape.GetOutlineStyle());
                    bounds.Inflate(shape.GetOutlineStyle().GetWidth() / 2f, shape.GetOutlineStyle().GetWidth() / 2f);
                    context.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    shape.GetOutlineStyle().SetStartArrowKind(startKind);
                    shape.GetOutlineStyle().SetEndArrowKind(endKind);
                }
            }
        }
        /// <summary>
        /// Returns a new bitmap of the image scaled to the shape's width and height, truncated to
        /// whole pixels, in which each visible pixel becomes an opaque gray. Pure black is treated
        /// as white first. The gray value is the average of the three channels, each scaled by 0.8
        /// and truncated. Example: (100, 150, 200) gives 80 + 120 + 160 = 360, divided by 3 is 120;
        /// black becomes 204.
        /// </summary>
        private static System.Drawing.Bitmap CreateShadedImage(System.Drawing.Image image, Shape shape) {
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image, (int)shape.GetWidth(), (int)shape.GetHeight());
            float factor = 0.8f;
            for (int x = bitmap.Width - 1; x >= 0; --x) {
                for (int y = bitmap.Height - 1; y >= 0; --y) {
                    System.Drawing.Color pixel = bitmap.GetPixel(x, y);
                    int alpha = (int)pixel.A;
                    int red = (int)pixel.R;
                    int green = (int)pixel.G;
                    int blue = (int)pixel.B;
                    // Only fully transparent pixels are skipped and left as they are;
                    // semi-transparent pixels are shaded and come out with alpha 255.
                    if (alpha == 0) continue;
                    if (red + blue + green == 0) {
                        red = 255;
                        green = 255;
                        blue = 255;
                    }
                    int gray = ((int)((float)red * factor) + (int)((float)blue * factor) + (int)((float)green * factor)) / 3;
                    bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(255, gray, gray, gray));
                }
            }
            return bitmap;
        }
        /// <summary>
        /// Draws only when FeatureFlags.atbg(11948) is true. It decodes the bytes from the
        /// MediaItem in shape.pen, stretches the image over the shape, and then strokes the same
        /// outside outline as DrawImageItem. Null or empty data draws no image, but the outline is
        /// still drawn.
        /// </summary>
        internal static void DrawEmbeddedImage(RenderContext context, Shape shape) {
            if (FeatureFlags.atbg(11948)) {
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(shape.GetLeft(), shape.GetTop(), shape.GetWidth(), shape.GetHeight());
                byte[] data = ((MediaItem)(object)shape.pen).GetItemBytes();
                if (data != null) {
                    System.IO.Stream stream = new System.IO.MemoryStream(data);
                    if (stream != null && stream.Length != 0L) {
                        // The image is disposed before the stream is closed, because
                        // Image.FromStream needs its stream to stay open for as long as the image
                        // is in use.
                        System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
                        context.imethod_12(image, shape.GetLeft(), shape.GetTop(), shape.GetWidth(), shape.GetHeight());
                        if (image != null) image.Dispose();
                    }
                    if (stream != null) stream.Close();
                }
                // The arrow kinds are saved, cleared and restored, and the rectangle is inflated
                // by half the width, exactly as in DrawImageItem.
                if (!shape.GetOutlineStyle().IsNone()) {
                    ArrowKind startKind = shape.GetOutlineStyle().GetStartArrowKind();
                    ArrowKind endKind = shape.GetOutlineStyle().GetEndArrowKind();
                    shape.GetOutlineStyle().SetStartArrowKind(ArrowKind.None);
                    shape.GetOutlineStyle().SetEndArrowKind(ArrowKind.None);
                    System.Drawing.Pen pen = ShapeRenderer.CreatePen(shape.GetOutlineStyle());
                    bounds.Inflate(shape.GetOutlineStyle().GetWidth() / 2f, shape.GetOutlineStyle().GetWidth() / 2f);
                    context.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    shape.GetOutlineStyle().SetStartArrowKind(startKind);
                    shape.GetOutlineStyle().SetEndArrowKind(endKind);
                }
            }
        }
        /// <summary>
        /// Returns a new image or null, and DrawImageItem disposes what it receives. Embedded bytes
        /// win when present and non-empty. Otherwise only a picture whose IsLocked() is true is
        /// loaded, from the location in GetAltText(). That location is downloaded through
        /// ResourceLoader.DownloadStream when it contains a fixed marker string, or read from disk
        /// when a file exists there. A null picture, a failed or null download, or a missing file
        /// gives null.
        /// </summary>
        internal static System.Drawing.Image LoadImage(PictureElement picture) {
            if (picture == null) return null;
            byte[] data = picture.GetImageBytes();
            if (data != null && data.Length > 0) {
                System.IO.Stream memoryStream = new System.IO.MemoryStream(data);
                return System.Drawing.Image.FromStream(memoryStream);
            }
            if (picture.IsLocked()) {
                string location = picture.GetAltText();
                if (location.IndexOf(FeatureFlags.atbh(249114)) >= 0) {
                    // Any exception from the download or from decoding is caught and becomes null,
                    // so a bad remote image leaves DrawImageItem with its fill only.
                    try {
                        System.IO.Stream downloadStream = ResourceLoader.DownloadStream(location);
                        if (downloadStream == null) {
                            return null;
                        }
                        return System.Drawing.Image.FromStream(downloadStream);
                    } catch {
                        return null;
                    }
                }
                // The file branch is outside the try, so an exception from Image.FromFile reaches
                // the caller. Image.FromFile keeps the file locked until the returned image is
                // disposed.
                if (System.IO.File.Exists(location))
                    return System.Drawing.Image.FromFile(location);
                return null;
            }
            return null;
        }
        /// <summary>
        /// Returns the largest axis-aligned rectangle that fits inside the ellipse drawn in bounds.
        /// It is the width divided by the square root of 2 wide and the height divided by the
        /// square root of 2 high, centered in bounds. Example: 100 by 40 at (0,0) gives about
        /// (14.64, 5.86) with a size of 70.71 by 28.28. When FeatureFlags.atbg(11952) is true it
        /// returns an empty rectangle at the origin.
        /// </summary>
        private static System.Drawing.RectangleF FitTextBounds(System.Drawing.RectangleF bounds, int fontHeight) {
            if (FeatureFlags.atbg(11952)) {
                return new System.Drawing.RectangleF(new System.Drawing.PointF(), new System.Drawing.SizeF());
            }
            float shortHalf = 0f;
            float longHalf = 0f;
            bool isWide = true;
            if (bounds.Width > bounds.Height) {
                isWide = true;
                shortHalf = bounds.Height / 2f;
                longHalf = bounds.Width / 2f;
            } else {
                isWide = false;
                shortHalf = bounds.Width / 2f;
                longHalf = bounds.Height / 2f;
            }
            // Each square is centered radius units right and down from the origin, so only its
            // span along its own axis lines up with bounds. The span along the other axis is
            // discarded below.
            System.Drawing.RectangleF shortSquare = GetInscribedSquare(shortHalf, bounds.Location);
            System.Drawing.RectangleF longSquare = GetInscribedSquare(longHalf, bounds.Location);
            System.Drawing.PointF location = new System.Drawing.PointF();
            System.Drawing.SizeF size = new System.Drawing.SizeF();
            // isWide only decides which square supplies the horizontal span and which the vertical
            // one; both branches give the same rectangle.
            if (isWide) {
                location.X = longSquare.Left;
                location.Y = shortSquare.Top;
                size.Width = longSquare.Width;
                size.Height = shortSquare.Height;
            } else {
                location.X = shortSquare.Left;
                location.Y = longSquare.Top;
                size.Width = shortSquare.Width;
                size.Height = longSquare.Height;
            }
            return new System.Drawing.RectangleF(location, size);
        }
        /// <summary>
        /// Returns the square inscribed in a circle of the given radius whose bounding box starts
        /// at origin. The angle is 45 degrees in radians, so the side is radius times the square
        /// root of 2 and the corner sits radius times (1 minus cos 45) in from the origin. Radius
        /// 10 gives a side of about 14.14 starting about 2.93 in.
        /// </summary>
        private static System.Drawing.RectangleF GetInscribedSquare(float radius, System.Drawing.PointF origin) {
            float centerX = origin.X + radius;
            float centerY = origin.Y + radius;
            double angle = 0.7853981633974483;
            float left = (float)(centerX - radius * System.Math.Cos(angle));
            float top = (float)(centerY - radius * System.Math.Sin(angle));
            float side = (float)(2f * radius * System.Math.Cos(angle));
            return new System.Drawing.RectangleF(left, top, side, side);
        }
        /// <summary>
        /// Fills the shape's bounds with a brush built from GetLineStyle() for that rectangle's
        /// path, then strokes the rectangle with the outline style. Either step is skipped when its
        /// style is none, and both when FeatureFlags.atbg(11956) is true. The fill uses
        /// GetBounds(), while the stroke uses GetLeft(), GetTop(), GetWidth() and GetHeight().
        /// </summary>
        private static void DrawBackground(RenderContext context, Shape shape) {
            if (FeatureFlags.atbg(11956)) return;
            if (!shape.GetLineStyle().IsNone()) {
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddRectangle(shape.GetBounds());
                System.Drawing.Brush brush = ShapeRenderer.CreatePathBrush(shape.GetLineStyle(), path);
                context.iba(brush, shape.GetBounds());
            }
            if (!shape.GetOutlineStyle().IsNone()) {
                // The arrow kinds are cleared only while the pen is created and are then set back.
                // The rectangle pen therefore carries no arrow kinds, and the style that other
                // painters read stays unchanged.
                ArrowKind startKind = shape.GetOutlineStyle().GetStartArrowKind();
                ArrowKind endKind = shape.GetOutlineStyle().GetEndArrowKind();
                shape.GetOutlineStyle().SetStartArrowKind(ArrowKind.None);
                shape.GetOutlineStyle().SetEndArrowKind(ArrowKind.None);
                System.Drawing.Pen pen = ShapeRenderer.CreatePen(shape.GetOutlineStyle());
                context.DrawRectangle(pen, shape.GetLeft(), shape.GetTop(), shape.GetWidth(), shape.GetHeight());
                shape.GetOutlineStyle().SetStartArrowKind(startKind);
                shape.GetOutlineStyle().SetEndArrowKind(endKind);
            }
        }
        /// <summary>
        /// Lines with GetWidth() of 1 or less go to ArrowLineRenderer. Thicker lines go through
        /// DrawConnector.
        /// </summary>
        internal static void DrawGenericItem(RenderContext context, Shape shape) {
            ArrowRendering.ArrowLineRenderer renderer = new ArrowRendering.ArrowLineRenderer(context, shape.GetLeft(), shape.GetTop(), shape);
            if (shape.GetOutlineStyle().GetWidth() <= 1f) {
                renderer.Render();
                return;
            }
            DrawConnector(context, shape);
        }
        /// <summary>
        /// Each RenderItemKind method from here on follows one pattern: it builds a renderer of a
        /// specific shape class from the context, the shape's left and top, and the shape itself,
        /// then calls that renderer's drawing method once. This struct keeps no reference to the
        /// renderer, so a new one is made on every call.
        /// </summary>
        internal static void RenderItemKind001(RenderContext context, Shape shape) {
            PresetRendering.PresetShapeRenderer renderer = new PresetRendering.PresetShapeRenderer(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Render();
        }
        /// <summary>
        /// Like kind 001, kind 002 draws through Render rather than PaintShape; the method called
        /// must be the one the chosen renderer class exposes.
        /// </summary>
        internal static void RenderItemKind002(RenderContext context, Shape shape) {
            GeometryRendering.CustomGeometryRenderer renderer = new GeometryRendering.CustomGeometryRenderer(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Render();
        }
        /// <summary>
        /// Kinds 003 to 009 draw through BuildShape instead of PaintShape, so moving one of these
        /// kinds to another renderer class also means changing the method called.
        /// </summary>
        internal static void RenderItemKind003(RenderContext context, Shape shape) {
            ArcShapes.ArcShape renderer = new ArcShapes.ArcShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.BuildShape();
        }
        internal static void RenderItemKind004(RenderContext context, Shape shape) {
            MultiAdjustShapes.TripleAdjustShape renderer = new MultiAdjustShapes.TripleAdjustShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.BuildShape();
        }
        internal static void RenderItemKind005(RenderContext context, Shape shape) {
            TriangleShapes2.RightTriangleShape renderer = new TriangleShapes2.RightTriangleShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.BuildShape();
        }
        internal static void RenderItemKind006(RenderContext context, Shape shape) {
            ComplexShapes.ComplexShape renderer = new ComplexShapes.ComplexShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.BuildShape();
        }
        internal static void RenderItemKind007(RenderContext context, Shape shape) {
            StepShapes.StepShape renderer = new StepShapes.StepShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.BuildShape();
        }
        internal static void RenderItemKind008(RenderContext context, Shape shape) {
            LongPathShapes.LongPathShape renderer = new LongPathShapes.LongPathShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.BuildShape();
        }
        internal static void RenderItemKind009(RenderContext context, Shape shape) {
            ExtendedPathShapes.ExtendedPathShape renderer = new ExtendedPathShapes.ExtendedPathShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.BuildShape();
        }
        /// <summary>
        /// From kind 010 most renderers are driven through PaintShape. The exceptions call Draw,
        /// DrawLevel, Paint, Render, RenderShape, DrawShape or DrawArrowCallout.
        /// </summary>
        internal static void RenderItemKind010(RenderContext context, Shape shape) {
            Outlines2.ArrowShape renderer = new Outlines2.ArrowShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind011(RenderContext context, Shape shape) {
            Shapes.Brackets2.BracketShape renderer = new Shapes.Brackets2.BracketShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind012(RenderContext context, Shape shape) {
            StepArrowShapes.StepArrowShape renderer = new StepArrowShapes.StepArrowShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind013(RenderContext context, Shape shape) {
            Outlines.BracketShape renderer = new Outlines.BracketShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind014(RenderContext context, Shape shape) {
            Shapes.Tabs.TrapezoidTabShape renderer = new Shapes.Tabs.TrapezoidTabShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind015(RenderContext context, Shape shape) {
            Shapes.Arrows4.ArrowPath renderer = new Shapes.Arrows4.ArrowPath(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind016(RenderContext context, Shape shape) {
            chv.CrossShape renderer = new chv.CrossShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// Four different ArrowShape classes are used: Outlines2 for kind 010, App.Shapes.Arrow for
        /// kind 017, Shapes.Arrows for kind 078 and ArrowShapes2 for kind 124. The namespace, not
        /// the class name, decides which geometry a kind gets.
        /// </summary>
        internal static void RenderItemKind017(RenderContext context, Shape shape) {
            App.Shapes.Arrow.ArrowShape renderer = new App.Shapes.Arrow.ArrowShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind018(RenderContext context, Shape shape) {
            Geometry.Arrows.ThreeWayArrowShape renderer = new Geometry.Arrows.ThreeWayArrowShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind019(RenderContext context, Shape shape) {
            App.Shapes.Cube.CubeShape renderer = new App.Shapes.Cube.CubeShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind020(RenderContext context, Shape shape) {
            Geometry.Callouts.SplitArrowShape renderer = new Geometry.Callouts.SplitArrowShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// Four kinds use a class named PentagonShape from different namespaces: Geometry.Polygons
        /// for 021, Drawing.Pentagons for 033, Diagram.Pentagon for 046 and Shapes.Pentagons for
        /// 071.
        /// </summary>
        internal static void RenderItemKind021(RenderContext context, Shape shape) {
            Geometry.Polygons.PentagonShape renderer = new Geometry.Polygons.PentagonShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind022(RenderContext context, Shape shape) {
            App.Shapes.Chevron.ChevronShape renderer = new App.Shapes.Chevron.ChevronShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// Kind 023 is the only kind here that draws through DrawLevel.
        /// </summary>
        internal static void RenderItemKind023(RenderContext context, Shape shape) {
            Indicators.LevelIndicator renderer = new Indicators.LevelIndicator(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.DrawLevel();
        }
        internal static void RenderItemKind024(RenderContext context, Shape shape) {
            Shapes6.ThickArrowShape renderer = new Shapes6.ThickArrowShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind025(RenderContext context, Shape shape) {
            Shapes.Arrows3.NotchedArrowShape renderer = new Shapes.Arrows3.NotchedArrowShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind026(RenderContext context, Shape shape) {
            Shapes.Arrows2.ArrowCalloutShape renderer = new Shapes.Arrows2.ArrowCalloutShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// Kinds 027, 092, 096 and 116 each use a CalloutShape from a different namespace:
        /// Callouts, App.Shapes.Variants, Shapes.Callouts and Drawing.Callouts. Kind 092's class
        /// draws through RenderShape and kind 096's through DrawShape.
        /// </summary>
        internal static void RenderItemKind027(RenderContext context, Shape shape) {
            Callouts.CalloutShape renderer = new Callouts.CalloutShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind028(RenderContext context, Shape shape) {
            ShapeGeometries.ArrowPathShape renderer = new ShapeGeometries.ArrowPathShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind029(RenderContext context, Shape shape) {
            Shapes.Presets.RoundedCalloutPath renderer = new Shapes.Presets.RoundedCalloutPath(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// The global:: prefix reaches the RibbonShape type in the global namespace. Kinds 052, 094
        /// and 100 use other ribbon classes, from App.Drawing.Ribbon, App.Shapes.Legacy and
        /// Shapes.Ribbon.
        /// </summary>
        internal static void RenderItemKind030(RenderContext context, Shape shape) {
            global::RibbonShape renderer = new global::RibbonShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind031(RenderContext context, Shape shape) {
            PlusShapes.PlusShape renderer = new PlusShapes.PlusShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind032(RenderContext context, Shape shape) {
            Diagram.Rectangle.RectangleShape renderer = new Diagram.Rectangle.RectangleShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind033(RenderContext context, Shape shape) {
            Drawing.Pentagons.PentagonShape renderer = new Drawing.Pentagons.PentagonShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind034(RenderContext context, Shape shape) {
            Drawing.Quads.RectangularPolygonShape renderer = new Drawing.Quads.RectangularPolygonShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind035(RenderContext context, Shape shape) {
            Shapes.Slanted.SlantedQuadPath renderer = new Shapes.Slanted.SlantedQuadPath(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind036(RenderContext context, Shape shape) {
            Shapes.Tab.TabPath renderer = new Shapes.Tab.TabPath(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// Kinds 037, 040, 041, 107 and 108 use painter classes that expose Paint rather than
        /// PaintShape.
        /// </summary>
        internal static void RenderItemKind037(RenderContext context, Shape shape) {
            Shapes.Pill.PillIconPainter renderer = new Shapes.Pill.PillIconPainter(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Paint();
        }
        internal static void RenderItemKind038(RenderContext context, Shape shape) {
            Shapes.Hexagon2.HexagonPath renderer = new Shapes.Hexagon2.HexagonPath(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind039(RenderContext context, Shape shape) {
            Shapes.Shield.ShieldPath renderer = new Shapes.Shield.ShieldPath(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind040(RenderContext context, Shape shape) {
            Shapes.Grid.GridIconPainter renderer = new Shapes.Grid.GridIconPainter(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Paint();
        }
        internal static void RenderItemKind041(RenderContext context, Shape shape) {
            Shapes.Can2.CanIconPainter renderer = new Shapes.Can2.CanIconPainter(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Paint();
        }
        internal static void RenderItemKind042(RenderContext context, Shape shape) {
            Shapes.Trapezoid.TrapezoidPath renderer = new Shapes.Trapezoid.TrapezoidPath(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind043(RenderContext context, Shape shape) {
            Shapes.Wedge.WedgePath renderer = new Shapes.Wedge.WedgePath(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind044(RenderContext context, Shape shape) {
            Shapes.SmallTriangle.SmallTrianglePath renderer = new Shapes.SmallTriangle.SmallTrianglePath(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// Kinds 045, 047, 053 and 054 draw through Draw, while the other Diagram kinds around them
        /// use PaintShape.
        /// </summary>
        internal static void RenderItemKind045(RenderContext context, Shape shape) {
            Diagram.Bookmark.BookmarkShape renderer = new Diagram.Bookmark.BookmarkShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind046(RenderContext context, Shape shape) {
            Diagram.Pentagon.PentagonShape renderer = new Diagram.Pentagon.PentagonShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind047(RenderContext context, Shape shape) {
            Diagram.PredefinedProcess.PredefinedProcessShape renderer = new Diagram.PredefinedProcess.PredefinedProcessShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind048(RenderContext context, Shape shape) {
            Diagram.Tape.TapeShape renderer = new Diagram.Tape.TapeShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind049(RenderContext context, Shape shape) {
            Diagram.Delay.DelayShape renderer = new Diagram.Delay.DelayShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// Diamonds come from four classes: Diagram.Diamond for 050, Shapes.Diamond2 for 055,
        /// App.Shapes.Diamonds for 063 and SquareShapes for 130, the last drawn through Draw.
        /// </summary>
        internal static void RenderItemKind050(RenderContext context, Shape shape) {
            Diagram.Diamond.DiamondShape renderer = new Diagram.Diamond.DiamondShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind051(RenderContext context, Shape shape) {
            Diagram.Document.DocumentShape renderer = new Diagram.Document.DocumentShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind052(RenderContext context, Shape shape) {
            App.Drawing.Ribbon.RibbonPathShape renderer = new App.Drawing.Ribbon.RibbonPathShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind053(RenderContext context, Shape shape) {
            Diagram.Junction.JunctionShape renderer = new Diagram.Junction.JunctionShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind054(RenderContext context, Shape shape) {
            Diagram.SummingJunction.SummingJunctionShape renderer = new Diagram.SummingJunction.SummingJunctionShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind055(RenderContext context, Shape shape) {
            Shapes.Diamond2.DiamondPath renderer = new Shapes.Diamond2.DiamondPath(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// Rounded rectangles come from three classes: Drawing.RoundedRect for 056,
        /// Shapes.RoundedRect for 064 and Shapes.RoundedRectangles for 080.
        /// </summary>
        internal static void RenderItemKind056(RenderContext context, Shape shape) {
            Drawing.RoundedRect.RoundedRectShape renderer = new Drawing.RoundedRect.RoundedRectShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// Triangle kinds use four classes: TriangleShapes2.RightTriangleShape for 005,
        /// Shapes.SmallTriangle for 044, Shapes.Triangle for 057 and Shapes.Triangle2 for 067.
        /// </summary>
        internal static void RenderItemKind057(RenderContext context, Shape shape) {
            Shapes.Triangle.TrianglePath renderer = new Shapes.Triangle.TrianglePath(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind058(RenderContext context, Shape shape) {
            Diagram.Hexagon.HexagonShape renderer = new Diagram.Hexagon.HexagonShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// Kinds 059 and 068 both use a class named EllipseShape, from Drawing.Ellipses and from
        /// Shapes.Ellipses.
        /// </summary>
        internal static void RenderItemKind059(RenderContext context, Shape shape) {
            Drawing.Ellipses.EllipseShape renderer = new Drawing.Ellipses.EllipseShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind060(RenderContext context, Shape shape) {
            mu.PolylineShape renderer = new mu.PolylineShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind061(RenderContext context, Shape shape) {
            Shapes.CutRectangles.CutCornerShape renderer = new Shapes.CutRectangles.CutCornerShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind062(RenderContext context, Shape shape) {
            Shapes.Trapezoid2.TrapezoidShape renderer = new Shapes.Trapezoid2.TrapezoidShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind063(RenderContext context, Shape shape) {
            App.Shapes.Diamonds.DiamondShape renderer = new App.Shapes.Diamonds.DiamondShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind064(RenderContext context, Shape shape) {
            Shapes.RoundedRect.RoundedRectangleShape renderer = new Shapes.RoundedRect.RoundedRectangleShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind065(RenderContext context, Shape shape) {
            Shapes.Octagons.OctagonShape renderer = new Shapes.Octagons.OctagonShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind066(RenderContext context, Shape shape) {
            Shapes.Flag.FlagShape renderer = new Shapes.Flag.FlagShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind067(RenderContext context, Shape shape) {
            Shapes.Triangle2.TriangleShape renderer = new Shapes.Triangle2.TriangleShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind068(RenderContext context, Shape shape) {
            Shapes.Ellipses.EllipseShape renderer = new Shapes.Ellipses.EllipseShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// Hexagons come from three classes: Shapes.Hexagon2 for 038, Diagram.Hexagon for 058 and
        /// Shapes.Hexagon4 for 069.
        /// </summary>
        internal static void RenderItemKind069(RenderContext context, Shape shape) {
            Shapes.Hexagon4.HexagonShape renderer = new Shapes.Hexagon4.HexagonShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind070(RenderContext context, Shape shape) {
            ShapeRendering.Paths.RoundedCornerPathProvider renderer = new ShapeRendering.Paths.RoundedCornerPathProvider(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind071(RenderContext context, Shape shape) {
            Shapes.Pentagons.PentagonShape renderer = new Shapes.Pentagons.PentagonShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// Kinds 072, 074, 084, 086, 087 and 088 use renderer classes that expose Render.
        /// </summary>
        internal static void RenderItemKind072(RenderContext context, Shape shape) {
            ShapeRendering.Borders.BorderBandRenderer renderer = new ShapeRendering.Borders.BorderBandRenderer(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Render();
        }
        internal static void RenderItemKind073(RenderContext context, Shape shape) {
            App.Shapes.Corners.CornerFoldShape renderer = new App.Shapes.Corners.CornerFoldShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind074(RenderContext context, Shape shape) {
            ShapeRendering.Bevels.BevelShadingRenderer renderer = new ShapeRendering.Bevels.BevelShadingRenderer(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Render();
        }
        internal static void RenderItemKind075(RenderContext context, Shape shape) {
            Shapes.Corner.CornerShape renderer = new Shapes.Corner.CornerShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind076(RenderContext context, Shape shape) {
            arc.SmileyFace renderer = new arc.SmileyFace(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind077(RenderContext context, Shape shape) {
            App.Shapes.Rings.DonutShape renderer = new App.Shapes.Rings.DonutShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind078(RenderContext context, Shape shape) {
            Shapes.Arrows.ArrowShape renderer = new Shapes.Arrows.ArrowShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind079(RenderContext context, Shape shape) {
            Shapes.Preset.GaugeShape renderer = new Shapes.Preset.GaugeShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind080(RenderContext context, Shape shape) {
            Shapes.RoundedRectangles.RoundedRectShape renderer = new Shapes.RoundedRectangles.RoundedRectShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind081(RenderContext context, Shape shape) {
            Shapes.Brace.BraceShape renderer = new Shapes.Brace.BraceShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind082(RenderContext context, Shape shape) {
            Shapes.Bevel.BevelShape renderer = new Shapes.Bevel.BevelShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind083(RenderContext context, Shape shape) {
            App.Shapes.Arcs.ArcTextShape renderer = new App.Shapes.Arcs.ArcTextShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind084(RenderContext context, Shape shape) {
            ShapeRendering.Fills.PresetFillRenderer renderer = new ShapeRendering.Fills.PresetFillRenderer(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Render();
        }
        internal static void RenderItemKind085(RenderContext context, Shape shape) {
            Shapes.Geometry2.CustomGeometryShape renderer = new Shapes.Geometry2.CustomGeometryShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind086(RenderContext context, Shape shape) {
            CornerRendering.CornerShapeRenderer renderer = new CornerRendering.CornerShapeRenderer(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Render();
        }
        internal static void RenderItemKind087(RenderContext context, Shape shape) {
            FrameRendering.CornerFrameRenderer renderer = new FrameRendering.CornerFrameRenderer(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Render();
        }
        internal static void RenderItemKind088(RenderContext context, Shape shape) {
            ShapeRendering.Outlines.OutlineArcRenderer renderer = new ShapeRendering.Outlines.OutlineArcRenderer(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Render();
        }
        /// <summary>
        /// Star kinds are spread over several classes: Shapes.Stars through DrawShape for 089,
        /// App.Shapes.Star through Draw for 091, and PaintShape for the four- and five-point stars
        /// of 097 and 098 and the pentagram of 102.
        /// </summary>
        internal static void RenderItemKind089(RenderContext context, Shape shape) {
            Shapes.Stars.StarShape renderer = new Shapes.Stars.StarShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.DrawShape();
        }
        internal static void RenderItemKind090(RenderContext context, Shape shape) {
            Shapes.Cloud.CloudShape renderer = new Shapes.Cloud.CloudShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind091(RenderContext context, Shape shape) {
            App.Shapes.Star.StarShape renderer = new App.Shapes.Star.StarShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        /// <summary>
        /// Kinds 092, 093, 094, 114 and 117 draw through RenderShape.
        /// </summary>
        internal static void RenderItemKind092(RenderContext context, Shape shape) {
            App.Shapes.Variants.CalloutShape renderer = new App.Shapes.Variants.CalloutShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.RenderShape();
        }
        internal static void RenderItemKind093(RenderContext context, Shape shape) {
            App.Shapes7.ArcShape renderer = new App.Shapes7.ArcShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.RenderShape();
        }
        internal static void RenderItemKind094(RenderContext context, Shape shape) {
            App.Shapes.Legacy.RibbonShape renderer = new App.Shapes.Legacy.RibbonShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.RenderShape();
        }
        internal static void RenderItemKind095(RenderContext context, Shape shape) {
            ceq.FourWayArrowShape renderer = new ceq.FourWayArrowShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind096(RenderContext context, Shape shape) {
            Shapes.Callouts.CalloutShape renderer = new Shapes.Callouts.CalloutShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.DrawShape();
        }
        internal static void RenderItemKind097(RenderContext context, Shape shape) {
            oy.FourPointStarShape renderer = new oy.FourPointStarShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind098(RenderContext context, Shape shape) {
            cgk.FivePointStarShape renderer = new cgk.FivePointStarShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind099(RenderContext context, Shape shape) {
            Shapes.Badge.BadgeShape renderer = new Shapes.Badge.BadgeShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind100(RenderContext context, Shape shape) {
            Shapes.Ribbon.RibbonShape renderer = new Shapes.Ribbon.RibbonShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind101(RenderContext context, Shape shape) {
            Shapes.Compass.CompassShape renderer = new Shapes.Compass.CompassShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind102(RenderContext context, Shape shape) {
            Shapes.Pentagram.PentagramShape renderer = new Shapes.Pentagram.PentagramShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// Kinds 103 to 106 each use a separate sunburst class, Sunburst8Shape, Sunburst16Shape,
        /// Sunburst24Shape and Sunburst32Shape, all through PaintShape.
        /// </summary>
        internal static void RenderItemKind103(RenderContext context, Shape shape) {
            Shapes.Sunburst8.Sunburst8Shape renderer = new Shapes.Sunburst8.Sunburst8Shape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind104(RenderContext context, Shape shape) {
            all.Sunburst16Shape renderer = new all.Sunburst16Shape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind105(RenderContext context, Shape shape) {
            Shapes.Sunburst24.Sunburst24Shape renderer = new Shapes.Sunburst24.Sunburst24Shape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind106(RenderContext context, Shape shape) {
            Shapes.Sunburst32.Sunburst32Shape renderer = new Shapes.Sunburst32.Sunburst32Shape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind107(RenderContext context, Shape shape) {
            Drawing.RoundedFrames.RoundedFramePainter renderer = new Drawing.RoundedFrames.RoundedFramePainter(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Paint();
        }
        internal static void RenderItemKind108(RenderContext context, Shape shape) {
            Drawing.BeveledFrames.BeveledFramePainter renderer = new Drawing.BeveledFrames.BeveledFramePainter(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Paint();
        }
        internal static void RenderItemKind109(RenderContext context, Shape shape) {
            Drawing.WaveFrames.WaveFramePainter renderer = new Drawing.WaveFrames.WaveFramePainter(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind110(RenderContext context, Shape shape) {
            Shapes5.WaveShape renderer = new Shapes5.WaveShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind111(RenderContext context, Shape shape) {
            Shapes.Flowchart.CornerArcPath renderer = new Shapes.Flowchart.CornerArcPath(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        /// <summary>
        /// Kinds 112 and 113 are the only ones that draw through DrawArrowCallout; kind 026's
        /// ArrowCalloutShape uses PaintShape instead.
        /// </summary>
        internal static void RenderItemKind112(RenderContext context, Shape shape) {
            ArrowShapes3.ArrowCalloutShape renderer = new ArrowShapes3.ArrowCalloutShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.DrawArrowCallout();
        }
        internal static void RenderItemKind113(RenderContext context, Shape shape) {
            ArrowShapesAlt.ArrowCalloutVariantShape renderer = new ArrowShapesAlt.ArrowCalloutVariantShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.DrawArrowCallout();
        }
        internal static void RenderItemKind114(RenderContext context, Shape shape) {
            ShapeRenderingAlt.FourHandleShape renderer = new ShapeRenderingAlt.FourHandleShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.RenderShape();
        }
        internal static void RenderItemKind115(RenderContext context, Shape shape) {
            Shapes.Geometry.AdjustableShape renderer = new Shapes.Geometry.AdjustableShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind116(RenderContext context, Shape shape) {
            Drawing.Callouts.CalloutShape renderer = new Drawing.Callouts.CalloutShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.PaintShape();
        }
        internal static void RenderItemKind117(RenderContext context, Shape shape) {
            ShapeRendering3.TwoHandleShape renderer = new ShapeRendering3.TwoHandleShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.RenderShape();
        }
        internal static void RenderItemKind118(RenderContext context, Shape shape) {
            ShapeFrames.CloudShape renderer = new ShapeFrames.CloudShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        /// <summary>
        /// Kinds 119, 120 and 121 use the four-, six- and eight-adjust shape classes, all through
        /// Render.
        /// </summary>
        internal static void RenderItemKind119(RenderContext context, Shape shape) {
            ShapeRendering2.FourAdjustShape renderer = new ShapeRendering2.FourAdjustShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Render();
        }
        internal static void RenderItemKind120(RenderContext context, Shape shape) {
            SixAdjustShapes.SixAdjustShape renderer = new SixAdjustShapes.SixAdjustShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Render();
        }
        internal static void RenderItemKind121(RenderContext context, Shape shape) {
            EightAdjustShapes.EightAdjustShape renderer = new EightAdjustShapes.EightAdjustShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Render();
        }
        /// <summary>
        /// Kinds 122 to 125 all draw through Draw.
        /// </summary>
        internal static void RenderItemKind122(RenderContext context, Shape shape) {
            PathShapes2.FrameShape renderer = new PathShapes2.FrameShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind123(RenderContext context, Shape shape) {
            OutlineShapes.PlaqueShape renderer = new OutlineShapes.PlaqueShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind124(RenderContext context, Shape shape) {
            ArrowShapes2.ArrowShape renderer = new ArrowShapes2.ArrowShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind125(RenderContext context, Shape shape) {
            ChevronShapes.ChevronShape renderer = new ChevronShapes.ChevronShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        /// <summary>
        /// Kinds 126 to 129 and 131 to 133 map to AdjustedPresetShape D, E, F, G, A, B and C in
        /// that order, not alphabetically, and all draw through DrawShape.
        /// </summary>
        internal static void RenderItemKind126(RenderContext context, Shape shape) {
            Shapes.PresetsD.AdjustedPresetShapeD renderer = new Shapes.PresetsD.AdjustedPresetShapeD(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.DrawShape();
        }
        internal static void RenderItemKind127(RenderContext context, Shape shape) {
            Shapes.PresetsE.AdjustedPresetShapeE renderer = new Shapes.PresetsE.AdjustedPresetShapeE(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.DrawShape();
        }
        internal static void RenderItemKind128(RenderContext context, Shape shape) {
            Shapes.PresetsF.AdjustedPresetShapeF renderer = new Shapes.PresetsF.AdjustedPresetShapeF(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.DrawShape();
        }
        internal static void RenderItemKind129(RenderContext context, Shape shape) {
            Shapes.PresetsG.AdjustedPresetShapeG renderer = new Shapes.PresetsG.AdjustedPresetShapeG(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.DrawShape();
        }
        internal static void RenderItemKind130(RenderContext context, Shape shape) {
            SquareShapes.DiamondShape renderer = new SquareShapes.DiamondShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
        internal static void RenderItemKind131(RenderContext context, Shape shape) {
            Shapes.PresetsA.AdjustedPresetShapeA renderer = new Shapes.PresetsA.AdjustedPresetShapeA(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.DrawShape();
        }
        internal static void RenderItemKind132(RenderContext context, Shape shape) {
            Shapes.PresetsB.AdjustedPresetShapeB renderer = new Shapes.PresetsB.AdjustedPresetShapeB(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.DrawShape();
        }
        internal static void RenderItemKind133(RenderContext context, Shape shape) {
            Shapes.PresetsC.AdjustedPresetShapeC renderer = new Shapes.PresetsC.AdjustedPresetShapeC(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.DrawShape();
        }
        /// <summary>
        /// Kind 134, the last, draws text through TextRendering2.TextShape and Draw, whereas the
        /// text painters at the top of this struct go through ShapeRenderer.DrawLabel.
        /// </summary>
        internal static void RenderItemKind134(RenderContext context, Shape shape) {
            TextRendering2.TextShape renderer = new TextRendering2.TextShape(context, shape.GetLeft(), shape.GetTop(), shape);
            renderer.Draw();
        }
    }
}
