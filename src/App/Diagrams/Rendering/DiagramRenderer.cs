/*
 * Turns connector and shape settings into GDI+ pens, brushes, drawn labels, text sizes and
 * enlarged bounding rectangles, all through static members of one struct. CreateLinePen reads a
 * ConnectorStyle into a new Pen, then ApplyArrowCaps and ApplyArrowCap attach sized custom caps to
 * it. DrawLabel sends shapes that hold Labels to DrawLabelLines and plain strings to
 * DrawRotatedText; both may change the RenderContext transform before drawing. MeasureText sizes
 * strings and trims blank right-hand columns by drawing into a small bitmap. The Compute methods
 * derive bounds from shape size, stroke width, arrow heads, rotation or the values in extra.kcd,
 * using GetPerpendicularPoints, ToPointArray and ToBoundingRectangle as helpers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using AngleMath;
using any;
using ape;
using aqx;
using bho;
using bmz;
using bpd;
using cb;
using cbf;
using cld;
using Config2;
using Diagramming;
using Drawing6;
using er;
using Fill;
using Fills4;
using Graphics2;
using GraphicsUtilities;
using NamedValues;
using Operations;
using PathEngine;
using PathSegments;
using Points;
using Shapes8;
using Styles;
using Text;
using TextLayout;

namespace App.Diagrams.Rendering
{
    /// <summary>
    /// 目标绘制工具类
    /// </summary>
    internal struct DiagramRenderer
    {
        #region 字段

        #region 编辑节点方框的字体
        /// <summary>
        /// One 8-point font held in a static field, so every caller shares the same instance; it is
        /// created when the type is first used, and disposing or changing it from one place affects
        /// all the others.
        /// </summary>
        internal static Font DefaultFont = new Font("宋体", 8);
        #endregion

        #endregion

        #region 方法

        #region 根据系统设置的线型得到相对应的画笔

        /// <summary>
        /// 根据系统设置的线型得到相对应的画笔
        /// </summary>
        /// <param name="lineStyle"></param>
        /// <returns></returns>
        internal static Pen CreateLinePen(ConnectorStyle lineStyle)
        {
            // An empty style still yields a Pen, one with Color.Empty and no dash, compound or cap
            // settings, so callers get an object rather than null. Both paths create a new Pen,
            // which the caller owns.
            if (lineStyle.IsEmpty())
                return new Pen(Color.Empty);
            Pen pen = null;
            // Both branches use the same GetColor() colour and Width() width. Dash styles are only
            // applied when GetCompoundLines() is 0.
            if ((int)lineStyle.GetCompoundLines() != 0)
            {
                pen = new Pen(lineStyle.GetColor(), lineStyle.Width());
            }
            else
            {
                pen = new Pen(lineStyle.GetColor(), lineStyle.Width());
                // Dash patterns are given in multiples of the pen width, so Dash {4, 4} on a
                // 2-unit pen draws 8-unit dashes with 8-unit gaps, and DashDot repeats a 4-width
                // dash, 3-width gap, 1-width dot and 3-width gap. Dash kinds with no case keep the
                // Pen default of Solid.
                switch (lineStyle.GetDashKind())
                {
                    case DashKind.Dash:
                        pen.DashStyle = DashStyle.Custom;
                        pen.DashPattern = new float[] { 4f, 4f };
                        break;
                    case DashKind.DashDot:
                        pen.DashStyle = DashStyle.Custom;
                        pen.DashPattern = new float[] { 4f, 3f, 1f, 3f };
                        break;
                    case DashKind.Dot:
                    case DashKind.SquareDot:
                    case DashKind.SystemDot:
                    case DashKind.LongDot:
                        pen.DashStyle = DashStyle.Dot;
                        break;
                    // RoundDot differs from the other dot kinds only in giving each dot rounded
                    // ends.
                    case DashKind.RoundDot:
                        pen.DashStyle = DashStyle.Dot;
                        pen.DashCap = DashCap.Round;
                        break;
                    case DashKind.Solid:
                        pen.DashStyle = DashStyle.Solid;
                        break;
                }
            }
            // Compound arrays list start and end fractions across the pen width. Double {0, 1/3,
            // 2/3, 1} draws two bands of a third each with a third-wide gap; Triple draws three
            // bands of a sixth each; ThinThick puts a 0.2 band before a 0.6 band and ThickThin the
            // reverse. Other compound kinds leave a single solid band. This switch runs after
            // either dash branch.
            switch (lineStyle.GetCompound())
            {
                case CompoundKind.Triple:
                    pen.CompoundArray = new float[] { 0f, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f };
                    break;
                case CompoundKind.ThinThick:
                    pen.CompoundArray = new float[] { 0f, 0.2f, 0.4f, 1f };
                    break;
                case CompoundKind.ThickThin:
                    pen.CompoundArray = new float[] { 0f, 0.6f, 0.8f, 1f };
                    break;
                case CompoundKind.Double:
                    pen.CompoundArray = new float[] { 0f, 0.33333334f, 0.6666667f, 1f };
                    break;
            }
            // Caps are attached last, once width, dashes and compound bands are set; ApplyArrowCap
            // picks their size from the same style.
            ApplyArrowCaps(pen, lineStyle);
            return pen;
        }

        /// <summary>
        /// 根据线型设置画笔的起点和终点箭头
        /// </summary>
        /// <param name="pen">画笔对象</param>
        /// <param name="myStyle">线型类型</param>
        private static void ApplyArrowCaps(Pen pen, ConnectorStyle myStyle)
        {
            // Start and end are handled independently, each only when its head kind is not None,
            // so a style can carry a cap at one end only. Each call passes that end's own length
            // and width classes plus the whole style, which ApplyArrowCap needs for Width().
            if (myStyle.GetStartHead() != ArrowHeadKind.None)
                ApplyArrowCap(pen, myStyle.GetStartHead(), myStyle.GetStartLength(), myStyle.GetStartWidth(), true, myStyle);
            if (myStyle.GetEndHead() != ArrowHeadKind.None)
                ApplyArrowCap(pen, myStyle.GetEndHead(), myStyle.GetEndLength(), myStyle.GetEndWidth(), false, myStyle);
        }

        /// <summary>
        /// 得到相对应线型类型箭头
        /// </summary>
        /// <param name="pen">画笔</param>
        /// <param name="arrowStyle">箭头类型</param>
        /// <param name="arrowSize">箭头长度类型</param>
        /// <param name="arrowWidth">箭头宽度类型</param>
        /// <param name="isStart">是否是起点箭头</param>
        /// <param name="lineStyle">线型</param>
        private static void ApplyArrowCap(Pen pen, ArrowHeadKind arrowStyle, ArrowSize arrowSize, ArrowWidth arrowWidth, bool isStart, ConnectorStyle lineStyle)
        {
            // capWidth and capHeight stay 0 for head kinds that none of the thin-pen switches
            // list; those kinds also fall to the default case of the final switch and return
            // before any cap is built.
            float capWidth = 0f;
            float capHeight = 0f;
            // For Width() at most 1, Small, Medium and Large give the same capWidth: 4 for the
            // filled kinds and 8 for Open. capHeight follows the width class: Narrow gives 4 or 8,
            // Medium 4 or 10, and otherwise 6 or 10.
            if (lineStyle.Width() <= 1f)
            {
                if (arrowSize == ArrowSize.Small)
                {
                    switch (arrowStyle)
                    {
                        case ArrowHeadKind.Normal:
                        case ArrowHeadKind.Diamond:
                        case ArrowHeadKind.Rectangle:
                        case ArrowHeadKind.Circle:
                            capWidth = 4f;
                            break;
                        case ArrowHeadKind.Open:
                            capWidth = 8f;
                            break;
                    }
                }
                else if (arrowSize == ArrowSize.Medium)
                {
                    switch (arrowStyle)
                    {
                        case ArrowHeadKind.Normal:
                        case ArrowHeadKind.Diamond:
                        case ArrowHeadKind.Rectangle:
                        case ArrowHeadKind.Circle:
                            capWidth = 4f;
                            break;
                        case ArrowHeadKind.Open:
                            capWidth = 8f;
                            break;
                    }
                }
                else
                {
                    switch (arrowStyle)
                    {
                        case ArrowHeadKind.Normal:
                        case ArrowHeadKind.Diamond:
                        case ArrowHeadKind.Rectangle:
                        case ArrowHeadKind.Circle:
                            capWidth = 4f;
                            break;
                        case ArrowHeadKind.Open:
                            capWidth = 8f;
                            break;
                    }
                }
                // Only arrowWidth decides capHeight here. With Width() 1, a Normal head and the
                // Wide width class, capWidth is 4 and capHeight 6, so the cap is 4 units across
                // its base and 6 from base to tip, both scaled by the pen width when drawn.
                if (arrowWidth == ArrowWidth.Narrow)
                {
                    switch (arrowStyle)
                    {
                        case ArrowHeadKind.Normal:
                        case ArrowHeadKind.Diamond:
                        case ArrowHeadKind.Rectangle:
                        case ArrowHeadKind.Circle:
                            capHeight = 4f;
                            break;
                        case ArrowHeadKind.Open:
                            capHeight = 8f;
                            break;
                    }
                }
                else if (arrowWidth == ArrowWidth.Medium)
                {
                    switch (arrowStyle)
                    {
                        case ArrowHeadKind.Normal:
                        case ArrowHeadKind.Diamond:
                        case ArrowHeadKind.Rectangle:
                        case ArrowHeadKind.Circle:
                            capHeight = 4f;
                            break;
                        case ArrowHeadKind.Open:
                            capHeight = 10f;
                            break;
                    }
                }
                else
                {
                    switch (arrowStyle)
                    {
                        case ArrowHeadKind.Normal:
                        case ArrowHeadKind.Diamond:
                        case ArrowHeadKind.Rectangle:
                        case ArrowHeadKind.Circle:
                            capHeight = 6f;
                            break;
                        case ArrowHeadKind.Open:
                            capHeight = 10f;
                            break;
                    }
                }
            }
            else
            {
                // Thicker pens use a small table instead. Custom caps scale with pen width, so
                // with Width() 3, Large and Wide give 5 and 5, which draw as 15 by 15 units.
                if (arrowSize == ArrowSize.Small)
                    capWidth = 3f;
                else if (arrowSize == ArrowSize.Medium)
                    capWidth = 3f;
                else
                    capWidth = 5f;
                if (arrowWidth == ArrowWidth.Narrow)
                    capHeight = 3f;
                else if (arrowWidth == ArrowWidth.Medium)
                    capHeight = 3f;
                else
                    capHeight = 5f;
            }
            // The head kind picks the cap shape. Cap coordinates are in the pen's cap space,
            // scaled by pen width, with the origin at the line end. Kinds without a case, None
            // included, return without touching the pen.
            switch (arrowStyle)
            {
                default:
                    return;
                case ArrowHeadKind.Normal:
                {
                    // AdjustableArrowCap takes (width, height): capWidth spans the base and
                    // capHeight runs from base to tip, and the cap is filled by default. Assigning
                    // CustomStartCap or CustomEndCap chooses which end it decorates.
                    AdjustableArrowCap arrowCap = new AdjustableArrowCap(capWidth, capHeight);
                    if (isStart)
                        pen.CustomStartCap = arrowCap;
                    else
                        pen.CustomEndCap = arrowCap;
                    break;
                }
                case ArrowHeadKind.Diamond:
                {
                    AdjustableArrowCap arrowCap = new AdjustableArrowCap(capWidth, capHeight);
                    // The only difference from Normal is a MiddleInset of 0.9 on a cap of the same
                    // width and height.
                    arrowCap.MiddleInset = 0.9f;
                    if (isStart)
                        pen.CustomStartCap = arrowCap;
                    else
                        pen.CustomEndCap = arrowCap;
                    break;
                }
                case ArrowHeadKind.Rectangle:
                {
                    GraphicsPath polygonPath = new GraphicsPath();
                    // The four vertices lie on the axes at ±capWidth/2 and ±capHeight/2, giving a
                    // rhombus centred on the line end. With capWidth 4 and capHeight 6 they are
                    // (−2, 0), (0, −3), (2, 0) and (0, 3).
                    PointF[] polygon = new PointF[4]
                    {
                        new PointF(-capWidth / 2f, 0f),
                        new PointF(0f, -capHeight / 2f),
                        new PointF(capWidth / 2f, 0f),
                        new PointF(0f, capHeight / 2f)
                    };
                    polygonPath.AddPolygon(polygon);
                    // Passing the path as the fill path and null as the stroke path makes GDI+
                    // fill the shape in the pen's colour.
                    CustomLineCap polygonCap = new CustomLineCap(polygonPath, null);
                    if (isStart)
                        pen.CustomStartCap = polygonCap;
                    else
                        pen.CustomEndCap = polygonCap;
                    break;
                }
                case ArrowHeadKind.Circle:
                {
                    GraphicsPath ellipsePath = new GraphicsPath();
                    // The ellipse is capWidth by capHeight and centred on the line end, so a 4 by
                    // 6 cap reaches 2 units to either side and 3 units along the line in each
                    // direction.
                    RectangleF ellipseRect = new RectangleF(-capWidth / 2f, -capHeight / 2f, capWidth, capHeight);
                    ellipsePath.AddEllipse(ellipseRect);
                    CustomLineCap ellipseCap = new CustomLineCap(ellipsePath, null);
                    if (isStart)
                        pen.CustomStartCap = ellipseCap;
                    else
                        pen.CustomEndCap = ellipseCap;
                    break;
                }
                case ArrowHeadKind.Open:
                {
                    // Half a unit is added to both sizes before the arms are built. With Width()
                    // 1, Small and Narrow give 8 and 8, which become 8.5, so the arms run from
                    // (4.25, −8.5) and (−4.25, −8.5) to the origin.
                    capWidth += 0.5f;
                    capHeight += 0.5f;
                    GraphicsPath linePath = new GraphicsPath();
                    linePath.AddLine(new PointF(capWidth / 2f, -capHeight), new PointF(0f, 0f));
                    linePath.AddLine(new PointF(-capWidth / 2f, -capHeight), new PointF(0f, 0f));
                    // The arms form a stroke path, not a fill path, so they are drawn as lines.
                    // The flat base, the round join where the arms meet and the round ends on each
                    // arm shape how those lines finish.
                    CustomLineCap openCap = new CustomLineCap(null, linePath);
                    openCap.BaseCap = LineCap.Flat;
                    openCap.StrokeJoin = LineJoin.Round;
                    openCap.SetStrokeCaps(LineCap.Round, LineCap.Round);
                    if (isStart)
                        pen.CustomStartCap = openCap;
                    else
                        pen.CustomEndCap = openCap;
                    break;
                }
            }
        }

        #endregion

        #region 根据当前矩形,文本,和对齐方式绘制对齐文本

        /// <summary>
        /// 根据当前矩形,文本,和对齐方式绘制对齐文本
        /// </summary>
        /// <param name="g">绘图对象</param>
        /// <param name="textObj">目标对象</param>
        /// <param name="rect">矩形</param>
        /// <param name="text">文本</param>
        /// <param name="ta">文本对齐方式</param>
        /// <param name="textFont">字体</param>
        /// <param name="foreColor">字体颜色</param>
        /// <param name="horizontalTextAlignment">水平对齐</param>
        /// <param name="verticalTextAlignment">垂直对齐</param>
        internal static void DrawLabel(RenderContext g, DiagramShape textObj, RectangleF rect, string text, BorderStyle2 ta, Font textFont, Color foreColor, TextAlignment horizontalTextAlignment, TextAlignment verticalTextAlignment)
        {
            // imethod_55 receives SmoothingMode.AntiAlias before either drawing route below runs.
            g.imethod_55(SmoothingMode.AntiAlias);
            // A shape with any Labels goes to DrawLabelLines, which reads font, alignment and
            // rotation from the shape itself, so the text, ta, textFont, foreColor and alignment
            // parameters are not used on that route. Only when Labels is empty is text drawn, and
            // null or empty text draws nothing.
            if (textObj.Labels().Count > 0)
            {
                DrawLabelLines(g, textObj, rect);
            }
            else if (text != null && text != "")
            {
                int angle = 0;
                // The angle passed on is −90 for Vertical, 90 for VerticalFlipped and 0 otherwise.
                // DrawRotatedText rotates by the negated value, so Vertical ends up turned by +90
                // degrees, the same direction DrawLabelLines uses for Vertical. Stacked also gives
                // 0 here; DrawRotatedText checks textObj.Shadow(), not ta, for Stacked.
                switch (ta)
                {
                    default:
                        angle = 0;
                        break;
                    case BorderStyle2.Vertical:
                        angle = -90;
                        break;
                    case BorderStyle2.VerticalFlipped:
                        angle = 90;
                        break;
                    case BorderStyle2.Horizontal:
                        angle = 0;
                        break;
                    case BorderStyle2.Stacked:
                        angle = 0;
                        break;
                }
                DrawRotatedText(g, textObj, rect, text, angle, textFont, foreColor, horizontalTextAlignment, verticalTextAlignment);
            }
        }

        /// <summary>
        /// 绘制分行文本
        /// </summary>
        /// <param name="g">绘图对象</param>
        /// <param name="textObj">目标对象</param>
        /// <param name="rect">矩形</param>
        private static void DrawLabelLines(RenderContext g, DiagramShape textObj, RectangleF rect)
        {
            // The TextFormat takes its settings from Layout(), horizontal alignment from
            // StartArrow(), vertical alignment from EndArrow() and the value of Shadow() through
            // SetGraphicsUnit; both alignments go through ToStringAlignment.
            TextFormat format = new TextFormat();
            format.SetStyleSettings(textObj.Layout());
            format.SetHorizontalAlignment(ToStringAlignment(textObj.StartArrow()));
            format.SetGraphicsUnit(textObj.Shadow());
            format.SetVerticalAlignment(ToStringAlignment(textObj.EndArrow()));
            // For VerticalFlipped the layout rectangle keeps its origin and height but takes the
            // unwrapped width of Text(), measured against a very large layout size. rect is
            // replaced before TextFlow is built, so the flow and the rotation centre below both
            // use the narrowed rectangle.
            if (textObj.Shadow() == BorderStyle2.VerticalFlipped)
            {
                SizeF textSize = DiagramRenderer.MeasureText(g, textObj.Text(), textObj.Font(), new SizeF(2.14748365E+09f, 2.14748365E+09f));
                rect = new RectangleF(rect.X, rect.Y, textSize.Width, rect.Height);
            }
            TextFlow flow = new TextFlow(rect, format, textObj.Labels(), textObj.Font());
            TextAlignment vertical = textObj.EndArrow();
            TextAlignment horizontal = textObj.StartArrow();
            // Only the two vertical modes build a transform; horizontal text goes straight to
            // flow.Draw with whatever transform g already has.
            if (textObj.Shadow() == BorderStyle2.VerticalFlipped || textObj.Shadow() == BorderStyle2.Vertical)
            {
                // VerticalFlipped rotates by −90 and Vertical by +90 degrees about the centre of
                // rect, whose coordinates are truncated to whole numbers by the Point cast.
                float angle = -90f;
                if (textObj.Shadow() == BorderStyle2.Vertical)
                {
                    angle = 90f;
                }
                Point center = new Point((int)(rect.Left + rect.Width / 2f), (int)(rect.Top + rect.Height / 2f));
                Matrix matrix = new Matrix();
                matrix.RotateAt(angle, new PointF(center.X, center.Y));
                // Matrix.Translate defaults to MatrixOrder.Prepend, so each offset below acts in
                // the text's own frame before the rotation about the centre. Each vertical and
                // horizontal pair has its own offset: for Center with Center, rect at X 10 and 80
                // wide and a shape Width() of 80, center.X is 50 and the offset is (0, −(50 − 40))
                // = (0, −10).
                if (vertical == TextAlignment.Center && horizontal == TextAlignment.Center)
                {
                    matrix.Translate(0f, -(center.X - textObj.Width() / 2f));
                }
                else if (vertical == TextAlignment.Top && horizontal == TextAlignment.Center)
                {
                    // Top with Center shifts x by half the difference between rect's height and
                    // width, and y by the same amount less the centre term and a further 5 units.
                    // For a 40 by 100 rect the x shift is 30.
                    matrix.Translate(rect.Height / 2f - rect.Width / 2f, rect.Height / 2f - (center.X - textObj.Width() / 2f) - 5f);
                }
                else if (vertical == TextAlignment.Top && horizontal == TextAlignment.Left)
                {
                    matrix.Translate(rect.Height / 2f - rect.Width / 4f, rect.Height / 2f - center.X - 5f);
                }
                else if (vertical == TextAlignment.Top && horizontal == TextAlignment.Right)
                {
                    // Top with Right flips the sign of the Width()/2 term depending on whether the
                    // shape is wider than rect, which can happen for VerticalFlipped after rect
                    // was narrowed to the text width above.
                    if (textObj.Width() > rect.Width)
                    {
                        matrix.Translate(rect.Height / 2f - rect.Width / 2f, textObj.Height() / 2f + textObj.Width() / 2f);
                    }
                    else
                    {
                        matrix.Translate(rect.Height / 2f - rect.Width / 2f, textObj.Height() / 2f - textObj.Width() / 2f);
                    }
                }
                else if (vertical == TextAlignment.Top && horizontal == TextAlignment.Justify)
                {
                    // Top with Justify repeats the Top with Left offset exactly.
                    matrix.Translate(rect.Height / 2f - rect.Width / 4f, rect.Height / 2f - center.X - 5f);
                }
                else if (vertical == TextAlignment.Center && horizontal == TextAlignment.Left)
                {
                    // Center with Left and Center with Justify share one offset: y moves back by
                    // the distance from rect's left edge to its centre.
                    matrix.Translate(0f, -(center.X - rect.Left));
                }
                else if (vertical == TextAlignment.Center && horizontal == TextAlignment.Right)
                {
                    // Center with Right uses the shape's full Width() together with rect.Left in
                    // the y term.
                    matrix.Translate(0f, -(center.X - textObj.Width() + rect.Left));
                }
                else if (vertical == TextAlignment.Center && horizontal == TextAlignment.Justify)
                {
                    matrix.Translate(0f, -(center.X - rect.Left));
                }
                else if (vertical == TextAlignment.Bottom && horizontal == TextAlignment.Left)
                {
                    // Bottom alignments branch on whether rect is wider than the shape, each
                    // branch using its own y term, while the x term is −(rect.Height/2 −
                    // rect.Width/2) in both.
                    if (rect.Width > textObj.Width())
                    {
                        matrix.Translate(-(rect.Height / 2f - rect.Width / 2f), -(rect.Height / 2f + textObj.Width()));
                    }
                    else
                    {
                        matrix.Translate(-(rect.Height / 2f - rect.Width / 2f), -(rect.Height / 2f + rect.Width / 2f - rect.Left));
                    }
                }
                else if (vertical == TextAlignment.Bottom && horizontal == TextAlignment.Center)
                {
                    if (rect.Width > textObj.Width())
                    {
                        matrix.Translate(-(rect.Height / 2f - rect.Width / 2f), -(rect.Height / 2f + textObj.Width() / 2f - rect.Left));
                    }
                    else
                    {
                        matrix.Translate(-(rect.Height / 2f - rect.Width / 2f), -(rect.Height / 2f - (textObj.Width() / 2f - rect.Width / 2f) - rect.Left));
                    }
                }
                else if (vertical == TextAlignment.Bottom && horizontal == TextAlignment.Right)
                {
                    if (rect.Width > textObj.Width())
                    {
                        // Bottom with Right puts the shape's Width() in the x term; for a 100-high
                        // rect and a shape 30 wide, x is −(50 − 30) = −20.
                        matrix.Translate(-(rect.Height / 2f - textObj.Width()), -(rect.Height / 2f + textObj.Width() / 2f + rect.Left));
                    }
                    else
                    {
                        matrix.Translate(-(rect.Height / 2f - (textObj.Width() - rect.Width + 10f)), -(rect.Height / 2f - textObj.Width() / 2f - rect.Left));
                    }
                }
                else if (vertical == TextAlignment.Bottom && horizontal == TextAlignment.Justify)
                {
                    // Bottom with Justify uses the same two offsets as Bottom with Left.
                    if (rect.Width > textObj.Width())
                    {
                        matrix.Translate(-(rect.Height / 2f - rect.Width / 2f), -(rect.Height / 2f + textObj.Width()));
                    }
                    else
                    {
                        matrix.Translate(-(rect.Height / 2f - rect.Width / 2f), -(rect.Height / 2f + rect.Width / 2f - rect.Left));
                    }
                }
                else if (vertical == TextAlignment.Justify && horizontal == TextAlignment.Left)
                {
                    // Justify with Left and Justify with Justify share this offset, built from the
                    // centre and half of rect's height and width.
                    matrix.Translate(center.X - rect.Height / 2f, center.Y - rect.Width / 2f);
                }
                else if (vertical == TextAlignment.Justify && horizontal == TextAlignment.Center)
                {
                    if (textObj.Width() < rect.Width)
                    {
                        matrix.Translate(center.X - rect.Height / 2f, center.Y - textObj.Width() / 2f);
                    }
                    else
                    {
                        // When the shape is at least as wide as rect, a quarter of the overflow is
                        // taken from x and added to y; a shape 120 wide on a 100-wide rect gives
                        // offset 5.
                        float offset = (textObj.Width() - rect.Width) / 4f;
                        matrix.Translate(center.X - rect.Height / 2f - offset, center.Y + offset);
                    }
                }
                else if (vertical == TextAlignment.Justify && horizontal == TextAlignment.Right)
                {
                    if (textObj.Width() < rect.Width)
                    {
                        matrix.Translate(center.X - rect.Height / 2f, rect.Height / 2f - rect.Width / 2f + textObj.Width() / 2f);
                    }
                    else
                    {
                        // overflow is the full excess width: a shape 120 wide on a 100-wide rect
                        // moves x back by a further 20 and sets y to center.Y plus half the
                        // shape's width, 60.
                        float overflow = textObj.Width() - rect.Width;
                        matrix.Translate(center.X - rect.Height / 2f - overflow, center.Y + textObj.Width() / 2f);
                    }
                }
                else if (vertical == TextAlignment.Justify && horizontal == TextAlignment.Justify)
                    matrix.Translate(center.X - rect.Height / 2f, center.Y - rect.Width / 2f);
                // The matrix is handed to imethod_58 before flow.Draw, so it is in place when
                // drawing starts. An alignment value outside the sixteen listed pairs adds no
                // offset and keeps only the rotation.
                g.imethod_58(matrix);
            }
            // TextFlow lays out Labels() inside rect with the format and Font() set above and
            // draws them through g.
            flow.Draw(g);
        }

        /// <summary>
        /// 文本
        /// </summary>
        /// <param name="g">Graphics对象</param>
        /// <param name="textObj">目标对象</param>
        /// <param name="rect">矩形位置</param>
        /// <param name="text">文本</param>
        /// <param name="angle">角度</param>
        /// <param name="textFont">字体</param>
        /// <param name="foreColor">字体颜色</param>
        /// <param name="horizontal">水平对齐</param>
        /// <param name="vertical">垂直对齐</param>
        private static void DrawRotatedText(RenderContext g, DiagramShape textObj, RectangleF rect, string text, int angle, Font textFont, Color foreColor, TextAlignment horizontal, TextAlignment vertical)
        {
            // GenericTypographic drops the extra padding GDI+ puts around text by default, and
            // LineLimit keeps only whole lines that fit the layout rectangle.
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.FormatFlags |= StringFormatFlags.LineLimit;
            // textSize is the unwrapped size of text; only the Stacked branch uses it, to estimate
            // the column height.
            SizeF textSize = MeasureText(g, text, textFont, new SizeF(2.14748365E+09f, 2.14748365E+09f));
            if (textObj.Shadow() == BorderStyle2.Stacked)
            {
                // Stacked text is laid out in a rectangle 12 units wide. columnHeight estimates
                // the column as 2n − 1 slots of the average character width: "ABC" measuring 30
                // wide gives 10 per character, 5 slots and a height of 50. DrawLabel calls this
                // only with non-empty text, so n is at least 1 on that route.
                float columnWidth = 12f;
                int charCount = text.Length;
                int slotCount = charCount * 2 - 1;
                float columnHeight = textSize.Width / charCount * slotCount;
                // The alignment pair sets the column's x and y while its height stays rect.Height.
                // Left keeps rect.X, horizontal Center gives rect.Width/2 − 6, Right rect.Width −
                // 6 and Justify rect.Width − 12; Top and Justify keep rect.Y, vertical Center
                // starts at rect.Height/2 − columnHeight/2 and Bottom at rect.Height/2. A 100-wide
                // rect with horizontal Center puts the column at x 44.
                if (vertical == TextAlignment.Center && horizontal == TextAlignment.Center)
                    rect = new RectangleF(rect.Width / 2f - columnWidth / 2f, rect.Y, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Top && horizontal == TextAlignment.Left)
                    rect = new RectangleF(rect.X, rect.Y, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Top && horizontal == TextAlignment.Center)
                    rect = new RectangleF(rect.Width / 2f - columnWidth / 2f, rect.Y, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Top && horizontal == TextAlignment.Right)
                    rect = new RectangleF(rect.Width - columnWidth / 2f, rect.Y, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Top && horizontal == TextAlignment.Justify)
                    rect = new RectangleF(rect.Width - columnWidth, rect.Y, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Center && horizontal == TextAlignment.Left)
                    rect = new RectangleF(rect.X, rect.Height / 2f - columnHeight / 2f, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Center && horizontal == TextAlignment.Right)
                    rect = new RectangleF(rect.Width - columnWidth / 2f, rect.Height / 2f - columnHeight / 2f, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Center && horizontal == TextAlignment.Justify)
                    rect = new RectangleF(rect.Width - columnWidth, rect.Height / 2f - columnHeight / 2f, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Bottom && horizontal == TextAlignment.Left)
                    rect = new RectangleF(rect.X, rect.Height / 2f, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Bottom && horizontal == TextAlignment.Center)
                    rect = new RectangleF(rect.Width / 2f - columnWidth / 2f, rect.Height / 2f, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Bottom && horizontal == TextAlignment.Right)
                    rect = new RectangleF(rect.Width - columnWidth / 2f, rect.Height / 2f, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Bottom && horizontal == TextAlignment.Justify)
                    rect = new RectangleF(rect.Width - columnWidth, rect.Height / 2f, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Justify && horizontal == TextAlignment.Left)
                    rect = new RectangleF(rect.X, rect.Y, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Justify && horizontal == TextAlignment.Center)
                    rect = new RectangleF(rect.Width / 2f - columnWidth / 2f, rect.Y, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Justify && horizontal == TextAlignment.Right)
                    rect = new RectangleF(rect.Width - columnWidth / 2f, rect.Y, columnWidth, rect.Height);
                else if (vertical == TextAlignment.Justify && horizontal == TextAlignment.Justify)
                    rect = new RectangleF(rect.Width - columnWidth, rect.Y, columnWidth, rect.Height);
            }
            else
            {
                // Alignment goes into the format only for non-Stacked text; Stacked keeps the
                // format's Near defaults and is placed through rect instead.
                format.Alignment = ToStringAlignment(horizontal);
                format.LineAlignment = ToStringAlignment(vertical);
            }
            // Math.Abs lets −90 and 90 share one case; the sign is kept in
            // RotateTransform(−angle).
            switch (Math.Abs(angle))
            {
                case 90:
                    // The origin moves to the centre of rect and the layout rectangle is rebuilt
                    // around that origin with width and height swapped, so after the quarter turn
                    // the text runs along rect's height. A 40 by 100 rect becomes (−50, −20, 100,
                    // 40).
                    g.TranslateTransform(rect.Left + rect.Width / 2f, rect.Top + rect.Height / 2f);
                    g.RotateTransform(-angle);
                    rect = new RectangleF(-rect.Height / 2f, -rect.Width / 2f, rect.Height, rect.Width);
                    g.DrawStringF(text, textFont, new SolidBrush(foreColor), rect, format);
                    g.Reset();
                    return;
                case 0:
                    // Unrotated text is drawn straight into rect with the format prepared above.
                    g.DrawStringF(text, textFont, new SolidBrush(foreColor), rect, format);
                    return;
            }
            // Any other angle draws the text on one line: NoWrap replaces every earlier flag,
            // LineLimit included, the string is measured against a width equal to rect's diagonal
            // (50 for a 30 by 40 rect, truncated to int), and the result is centred on rect's
            // centre before rotating.
            double diagonal = Math.Sqrt(Math.Pow(rect.Width, 2d) + Math.Pow(rect.Height, 2d));
            format.FormatFlags = StringFormatFlags.NoWrap;
            SizeF size = g.MeasureString(text, textFont, (int)diagonal, format);
            g.TranslateTransform(rect.Left + rect.Width / 2f, rect.Top + rect.Height / 2f);
            g.RotateTransform(-angle);
            RectangleF textRect = new RectangleF(-size.Width / 2f, -size.Height / 2f, size.Width, size.Height);
            g.DrawStringF(text, textFont, new SolidBrush(foreColor), textRect, format);
            g.Reset();
        }

        #endregion

        #region 根据字符串栅形绘制对齐转换成Graphics认可的字符串对齐方式枚举

        /// <summary>
        /// 根据字符串栅形绘制对齐转换成Graphics认可的字符串对齐方式枚举
        /// </summary>
        /// <param name="drawTextAlign">字符串绘制对齐类型</param>
        /// <returns>字符串绘制对齐类型</returns>
        public static StringAlignment ToStringAlignment(TextAlignment drawTextAlign)
        {
            // Center maps to Center, Left and Top to Near, Bottom and Right to Far, and every
            // other value, Justify among them, to Near.
            if (drawTextAlign == TextAlignment.Center)
                return StringAlignment.Center;
            if (drawTextAlign == TextAlignment.Left || drawTextAlign == TextAlignment.Top)
                return StringAlignment.Near;
            return (drawTextAlign == TextAlignment.Bottom || drawTextAlign == TextAlignment.Right) ? StringAlignment.Far : StringAlignment.Near;
        }

        #endregion

        #region Math.Ceiling计算向上取整

        /// <summary>
        /// Math.Ceiling计算向上取整
        /// </summary>
        /// <param name="number">数值</param>
        /// <returns>计算结果</returns>
        internal static int CeilToInt(double number) => (int)Math.Ceiling(number);
        #endregion

        #region 获取字符串预计绘制时行高

        /// <summary>
        /// 获取字符串预计绘制时行高
        /// </summary>
        /// <param name="g">绘图对象</param>
        /// <param name="s">字符串</param>
        /// <param name="f">字体</param>
        /// <param name="layout">预计绘制矩形</param>
        /// <returns>预计绘制时行高</returns>
        public static SizeF MeasureText(RenderContext g, string s, Font f, SizeF layout)
        {
            // lineHeight comes from imethod_2 on imethod_0() for font f, rounded up; it is the
            // height returned for empty input and the yardstick for telling one line from several
            // below.
            int lineHeight = CeilToInt(g.imethod_0().imethod_2(f));
            // Null or empty s skips all measuring and returns width 0 with one line height.
            if (s != null && s.Length != 0)
            {
                // The pattern comes from FeatureFlags.atbh and is tested against the whole string
                // and against its last character alone; a match on either sends s through the
                // padded measurement below instead of the bitmap scan.
                Regex regex = new Regex(FeatureFlags.atbh(16866));
                if (regex.IsMatch(s) || regex.IsMatch(s.Substring(s.Length - 1)))
                {
                    SizeF measured = g.GetTextExtentPointW_Ex(s, f, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
                    // A height over 1.5 line heights counts as several lines and is returned as
                    // measured; with a line height of 14 the threshold is 21.
                    if (measured.Height > lineHeight * 1.5f)
                        return measured;
                    // Single-line matches are measured between two copies of a padding string, and
                    // the padding's own width is taken off twice: a padded width of 50 and a
                    // padding width of 10 give 30. A zero or negative result becomes lineHeight/5,
                    // 3 for a line height of 15. Both helper sizes go back through MeasureText
                    // with a very large layout.
                    string padding = FeatureFlags.atbh(16892);
                    string padded = padding + s + padding;
                    SizeF maxSize = new SizeF(2.14748365E+09f, 2.14748365E+09f);
                    SizeF paddingSize = MeasureText(g, padding, f, maxSize);
                    SizeF paddedSize = MeasureText(g, padded, f, maxSize);
                    float textWidth = paddedSize.Width - 2f * paddingSize.Width > 0f ? paddedSize.Width - 2f * paddingSize.Width : lineHeight / 5f;
                    return new SizeF(textWidth, measured.Height);
                }
                // Other strings are measured with typographic spacing and trailing spaces counted,
                // inside the caller's layout size.
                StringFormat format = new StringFormat(StringFormat.GenericTypographic);
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                SizeF size = g.MeasureString(s, f, layout, format);
                bool appended = false;
                // A single-line result gets a suffix string appended and the layout widened by one
                // line height before measuring again; appended records this because the bitmap
                // scan below trims differently in that case.
                if (size.Height < lineHeight * 1.5f)
                {
                    s += FeatureFlags.atbh(16886);
                    layout.Width += lineHeight;
                    size = g.MeasureString(s, f, layout, format);
                    appended = true;
                }
                int height = CeilToInt(size.Height);
                // Results under one unit high or wide skip the scan and return the measured size
                // as it is.
                if (height >= 1 && size.Width >= 1f)
                {
                    // Only the right end of the text is drawn: the bitmap is a tenth of the
                    // measured width, at least 10 pixels, and the text is placed so its right edge
                    // meets the bitmap's right edge. A measured width of 120 gives a 12-pixel
                    // bitmap with the text starting at x −108.
                    int bitmapWidth = (int)(size.Width * 0.1);
                    if (bitmapWidth < 10)
                    {
                        bitmapWidth = 10;
                    }
                    Bitmap bitmap = new Bitmap(bitmapWidth, height);
                    System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
                    // width starts at the measured width rounded up and drops by one for each
                    // column scanned from the right.
                    float width = CeilToInt(size.Width);
                    if (!appended)
                    {
                        graphics.Clear(Color.White);
                        RectangleF layoutRectangle = new RectangleF(bitmapWidth - width, 0f, width, height);
                        graphics.DrawString(s, f, System.Drawing.Brushes.Black, layoutRectangle, format);
                        // Without the suffix, a column counts as ink when any row's red channel is
                        // below 255; the loop stops there and adds back the one it just took off,
                        // so width ends as the rounded width minus the blank columns on the right.
                        // Width 120 with three blank columns ends at 117. If every column is
                        // blank, width drops by the whole bitmap width.
                        for (int x = bitmapWidth - 1; x >= 0; x--)
                        {
                            width--;
                            int y = 0;
                            for (; y < height; y++)
                            {
                                if (bitmap.GetPixel(x, y).R != byte.MaxValue)
                                    break;
                            }
                            if (y < height)
                            {
                                width++;
                                break;
                            }
                        }
                    }
                    else
                    {
                        graphics.Clear(Color.White);
                        graphics.DrawString(s, f, System.Drawing.Brushes.Black, bitmapWidth - width, 0f, format);
                        // With the suffix, only row lineHeight/2 (integer division) is checked,
                        // and the column where ink is found is subtracted too: width 120 with
                        // three blank columns before the ink ends at 116.
                        for (int x = bitmapWidth - 1; x >= 0; x--)
                        {
                            width--;
                            if (bitmap.GetPixel(x, lineHeight / 2).R != byte.MaxValue)
                                break;
                        }
                    }
                    // The scratch bitmap and its Graphics are disposed before the trimmed width
                    // and rounded height are returned.
                    bitmap?.Dispose();
                    graphics?.Dispose();
                    return new SizeF(width, height);
                }
                return size;
            }
            return new SizeF(0f, lineHeight);
        }

        #endregion

        #region 获取字体的基线比

        /// <summary>
        /// 获取字体的基线比
        /// </summary>
        /// <param name="font">字体</param>
        /// <returns></returns>
        internal static float GetFontSpacing(Font font) => font.Size / 4f;
        #endregion

        #region 计算文本对齐方式前波形矩形区域

        /// <summary>
        /// 计算文本对齐方式前波形矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>波形矩形区域</returns>
        internal static RectangleF ComputeConnectorPoints(DiagramShape textObj)
        {
            // The four corners of the shape are added first; only a non-empty stroke adds head
            // points, so an empty stroke returns the box those corners span as ToBoundingRectangle
            // computes it.
            ConnectorStyle style = textObj.Stroke();
            ArrayList points = new ArrayList();
            points.Add(new PointF(textObj.Left(), textObj.Top()));
            points.Add(new PointF(textObj.Left(), textObj.Bounds().Bottom));
            points.Add(new PointF(textObj.Bounds().Right, textObj.Top()));
            points.Add(new PointF(textObj.Bounds().Right, textObj.Bounds().Bottom));
            if (!style.IsEmpty())
            {
                float lineWidth = style.Width();
                float startLength = 0f;
                float startWidth = 0f;
                // Start sizes scale with Width(): widths are 3, 4 and 6 times it and lengths 5, 4
                // and 6 times. With Width() 2, Medium and Medium give 8 and 8. Values not listed
                // leave 0.
                switch (style.GetStartWidth())
                {
                    case ArrowWidth.Narrow:
                        startWidth = 3f * lineWidth;
                        break;
                    case ArrowWidth.Medium:
                        startWidth = 4f * lineWidth;
                        break;
                    case ArrowWidth.Wide:
                        startWidth = 6f * lineWidth;
                        break;
                }
                switch (style.GetStartLength())
                {
                    case ArrowSize.Small:
                        startLength = 5f * lineWidth;
                        break;
                    case ArrowSize.Medium:
                        startLength = 4f * lineWidth;
                        break;
                    case ArrowSize.Large:
                        startLength = 6f * lineWidth;
                        break;
                }
                // Open heads get 2 × Width() more in both directions.
                if (style.GetStartHead() == ArrowHeadKind.Open)
                {
                    startLength += 2f * lineWidth;
                    startWidth += 2f * lineWidth;
                }
                // Head points move from the start corner along the shape's diagonal. Dividing
                // Width() and Height() by the diagonal gives the unit vector of that direction, so
                // offsetX and offsetY step startWidth along it: a 30 by 40 shape, diagonal 50,
                // with startWidth 8 gives 4.8 and 6.4. Rectangle, Circle and None heads keep 0
                // here.
                double diagonal = Math.Sqrt(Math.Pow(textObj.Width(), 2d) + Math.Pow(textObj.Height(), 2d));
                double offsetX = 0d;
                double offsetY = 0d;
                switch (style.GetStartHead())
                {
                    case ArrowHeadKind.Normal:
                    case ArrowHeadKind.Diamond:
                    case ArrowHeadKind.Open:
                        offsetX = textObj.Width() * startWidth / diagonal;
                        offsetY = textObj.Height() * startWidth / diagonal;
                        break;
                }
                // ZOrder 1 and 2 measure the tip from the left edge and 3 and 4 from the right; 1
                // and 4 from the top and 2 and 3 from the bottom. Any other ZOrder measures from
                // the bottom-right corner.
                double tipX = (textObj.ZOrder == 1 || textObj.ZOrder == 2) ? textObj.Left() + offsetX : textObj.Bounds().Right - offsetX;
                double tipY = (textObj.ZOrder == 1 || textObj.ZOrder == 4) ? textObj.Top() + offsetY : textObj.Bounds().Bottom - offsetY;
                double fromX;
                double fromY;
                double toX;
                double toY;
                // from is the start corner and to the opposite one: 1 runs top-left to
                // bottom-right, 2 bottom-left to top-right, 3 bottom-right to top-left and 4
                // top-right to bottom-left. Other values use the corners of 1.
                switch (textObj.ZOrder)
                {
                    default:
                        fromX = textObj.Bounds().X;
                        fromY = textObj.Bounds().Y;
                        toX = textObj.Bounds().Right;
                        toY = textObj.Bounds().Bottom;
                        break;
                    case 1:
                        fromX = textObj.Bounds().X;
                        fromY = textObj.Bounds().Y;
                        toX = textObj.Bounds().Right;
                        toY = textObj.Bounds().Bottom;
                        break;
                    case 2:
                        fromX = textObj.Bounds().X;
                        fromY = textObj.Bounds().Bottom;
                        toX = textObj.Bounds().Right;
                        toY = textObj.Bounds().Y;
                        break;
                    case 3:
                        fromX = textObj.Bounds().Right;
                        fromY = textObj.Bounds().Bottom;
                        toX = textObj.Bounds().X;
                        toY = textObj.Bounds().Y;
                        break;
                    case 4:
                        fromX = textObj.Bounds().Right;
                        fromY = textObj.Bounds().Y;
                        toX = textObj.Bounds().X;
                        toY = textObj.Bounds().Bottom;
                        break;
                }
                PointF[] startPoints;
                // With no start head, a pair Width() apart crosses the start corner. With a head, a
                // pair startLength apart crosses the tip.
                if (style.GetStartHead() == ArrowHeadKind.None)
                    startPoints = GetPerpendicularPoints(fromX, fromY, fromX, fromY, lineWidth, toX, toY);
                else
                    startPoints = GetPerpendicularPoints(fromX, fromY, tipX, tipY, startLength, toX, toY);
                points.AddRange(startPoints);
                // Rectangle and Circle heads add one more point half of startWidth beyond the
                // start corner, outward along the diagonal; the two branches compute the same
                // point.
                if (style.GetStartHead() == ArrowHeadKind.Rectangle)
                {
                    double half = startWidth / 2f;
                    offsetX = textObj.Width() * half / diagonal;
                    offsetY = textObj.Height() * half / diagonal;
                    double x = (textObj.ZOrder == 1 || textObj.ZOrder == 2) ? textObj.Left() - offsetX : textObj.Bounds().Right + offsetX;
                    double y = (textObj.ZOrder == 1 || textObj.ZOrder == 4) ? textObj.Top() - offsetY : textObj.Bounds().Bottom + offsetY;
                    points.Add(new PointF((float)x, (float)y));
                }
                else if (style.GetStartHead() == ArrowHeadKind.Circle)
                {
                    double half = startWidth / 2f;
                    offsetX = textObj.Width() * half / diagonal;
                    offsetY = textObj.Height() * half / diagonal;
                    double x = (textObj.ZOrder == 1 || textObj.ZOrder == 2) ? textObj.Left() - offsetX : textObj.Bounds().Right + offsetX;
                    double y = (textObj.ZOrder == 1 || textObj.ZOrder == 4) ? textObj.Top() - offsetY : textObj.Bounds().Bottom + offsetY;
                    points.Add(new PointF((float)x, (float)y));
                }
                // End sizes follow the same scheme, except that Small gives 3 × Width() for the
                // length.
                float endLength = 0f;
                float endWidth = 0f;
                switch (style.GetEndWidth())
                {
                    case ArrowWidth.Narrow:
                        endWidth = 3f * lineWidth;
                        break;
                    case ArrowWidth.Medium:
                        endWidth = 4f * lineWidth;
                        break;
                    case ArrowWidth.Wide:
                        endWidth = 6f * lineWidth;
                        break;
                }
                switch (style.GetEndLength())
                {
                    case ArrowSize.Small:
                        endLength = 3f * lineWidth;
                        break;
                    case ArrowSize.Medium:
                        endLength = 4f * lineWidth;
                        break;
                    case ArrowSize.Large:
                        endLength = 6f * lineWidth;
                        break;
                }
                if (style.GetEndHead() == ArrowHeadKind.Open)
                {
                    endLength += 2f * lineWidth;
                    endWidth += 2f * lineWidth;
                }
                // The end side repeats the start logic at the opposite corner, with its own size
                // table, and the diagonal is computed again from the same Width() and Height().
                double endDiagonal = Math.Sqrt(Math.Pow(textObj.Width(), 2d) + Math.Pow(textObj.Height(), 2d));
                double endOffsetX = 0d;
                double endOffsetY = 0d;
                switch (style.GetEndHead())
                {
                    case ArrowHeadKind.Normal:
                    case ArrowHeadKind.Diamond:
                    case ArrowHeadKind.Open:
                        endOffsetX = textObj.Width() * endWidth / endDiagonal;
                        endOffsetY = textObj.Height() * endWidth / endDiagonal;
                        break;
                }
                // For the end tip, ZOrder 3 and 4 measure from the left edge and 3 and 2 from the
                // top edge; other values measure from the right and bottom.
                double endTipX = (textObj.ZOrder == 3 || textObj.ZOrder == 4) ? textObj.Left() + endOffsetX : textObj.Bounds().Right - endOffsetX;
                double endTipY = (textObj.ZOrder == 3 || textObj.ZOrder == 2) ? textObj.Top() + endOffsetY : textObj.Bounds().Bottom - endOffsetY;
                double endFromX;
                double endFromY;
                double endToX;
                double endToY;
                // endFrom is the end corner and endTo the start corner: 1 ends bottom-right, 2
                // top-right, 3 top-left and 4 bottom-left. Values outside 1 to 4 use top-left as
                // endFrom, as 3 does.
                switch (textObj.ZOrder)
                {
                    default:
                        endFromX = textObj.Left();
                        endFromY = textObj.Top();
                        endToX = textObj.Bounds().Right;
                        endToY = textObj.Bounds().Bottom;
                        break;
                    case 1:
                        endFromX = textObj.Bounds().Right;
                        endFromY = textObj.Bounds().Bottom;
                        endToX = textObj.Left();
                        endToY = textObj.Top();
                        break;
                    case 2:
                        endFromX = textObj.Bounds().Right;
                        endFromY = textObj.Top();
                        endToX = textObj.Left();
                        endToY = textObj.Bounds().Bottom;
                        break;
                    case 3:
                        endFromX = textObj.Left();
                        endFromY = textObj.Top();
                        endToX = textObj.Bounds().Right;
                        endToY = textObj.Bounds().Bottom;
                        break;
                    case 4:
                        endFromX = textObj.Left();
                        endFromY = textObj.Bounds().Bottom;
                        endToX = textObj.Bounds().Right;
                        endToY = textObj.Top();
                        break;
                }
                PointF[] endPoints;
                if (style.GetEndHead() == ArrowHeadKind.None)
                    endPoints = GetPerpendicularPoints(endFromX, endFromY, endFromX, endFromY, lineWidth, endToX, endToY);
                else
                    endPoints = GetPerpendicularPoints(endFromX, endFromY, endTipX, endTipY, endLength, endToX, endToY);
                points.AddRange(endPoints);
                if (style.GetEndHead() == ArrowHeadKind.Rectangle)
                {
                    double half = endWidth / 2f;
                    endOffsetX = textObj.Width() * half / endDiagonal;
                    endOffsetY = textObj.Height() * half / endDiagonal;
                    double x = (textObj.ZOrder == 3 || textObj.ZOrder == 4) ? textObj.Left() - endOffsetX : textObj.Bounds().Right + endOffsetX;
                    double y = (textObj.ZOrder == 3 || textObj.ZOrder == 2) ? textObj.Top() - endOffsetY : textObj.Bounds().Bottom + endOffsetY;
                    points.Add(new PointF((float)x, (float)y));
                }
                else if (style.GetEndHead() == ArrowHeadKind.Circle)
                {
                    double half = endWidth / 2f;
                    endOffsetX = textObj.Width() * half / endDiagonal;
                    endOffsetY = textObj.Height() * half / endDiagonal;
                    double x = (textObj.ZOrder == 3 || textObj.ZOrder == 4) ? textObj.Left() - endOffsetX : textObj.Bounds().Right + endOffsetX;
                    double y = (textObj.ZOrder == 3 || textObj.ZOrder == 2) ? textObj.Top() - endOffsetY : textObj.Bounds().Bottom + endOffsetY;
                    points.Add(new PointF((float)x, (float)y));
                    // A Circle end head also adds four points around the end corner, endWidth/2 to
                    // either side in x and endLength/2 above and below in y. With stroke width 2
                    // and Medium for both classes these sit 4 units out.
                    points.Add(new PointF((float)(endFromX - endWidth / 2f), (float)endFromY));
                    points.Add(new PointF((float)(endFromX + endWidth / 2f), (float)endFromY));
                    points.Add(new PointF((float)endFromX, (float)(endFromY - endLength / 2f)));
                    points.Add(new PointF((float)endFromX, (float)(endFromY + endLength / 2f)));
                }
            }
            // The list is stripped of nulls, turned into an array and reduced to a whole-unit
            // bounding rectangle.
            return ToBoundingRectangle(ToPointArray(points));
        }

        #endregion

        #region 计算文本对齐方式后矩形区域

        /// <summary>
        /// 计算文本对齐方式后矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>矩形区域</returns>
        internal static RectangleF ComputeLabelBounds(DiagramShape textObj)
        {
            // Every branch fills result only when Width() is at most 1. Otherwise the zero rectangle
            // is returned.
            RectangleF result = default(RectangleF);
            // When both ends have heads, kind ends up as the end head's kind, so the start head's
            // kind matters only when there is no end head; hasStart and hasEnd still record both.
            bool hasStart = false;
            bool hasEnd = false;
            ArrowHeadKind kind = ArrowHeadKind.None;
            if (textObj.Stroke().GetStartHead() != ArrowHeadKind.None)
            {
                kind = textObj.Stroke().GetStartHead();
                hasStart = true;
            }
            if (textObj.Stroke().GetEndHead() != ArrowHeadKind.None)
            {
                kind = textObj.Stroke().GetEndHead();
                hasEnd = true;
            }
            switch (kind)
            {
                case ArrowHeadKind.Normal:
                    if (textObj.Stroke().Width() <= 1f)
                    {
                        // A box no taller than Width() is treated as a horizontal line: the height
                        // becomes 9 × Width() and the width grows by Width()/2 + 1. A width of 100
                        // with Width() 1 gives 101.5 by 9.
                        if (textObj.Bounds().Height <= textObj.Stroke().Width())
                        {
                            float height = 9f * textObj.Stroke().Width();
                            result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + textObj.Stroke().Width() / 2f + 1f, height);
                        }
                        else if (textObj.Bounds().Width <= textObj.Stroke().Width())
                        {
                            // A box no wider than the stroke width is treated as a vertical line
                            // the same way: its width becomes 9 × stroke width and its height is
                            // kept.
                            float width = 9f * textObj.Stroke().Width();
                            result = new RectangleF(textObj.Left(), textObj.Top(), width, textObj.Bounds().Height);
                        }
                        else if (textObj.Width() > textObj.Height())
                        {
                            // Wider-than-tall boxes grow in height by 4 × stroke width for one
                            // head or 8 × for two; taller boxes grow in width the same way; equal
                            // Width() and Height() keep the bounds. A 100 by 50 box with stroke
                            // width 1 and heads at both ends becomes 100 by 58.
                            if (hasStart && hasEnd)
                                result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width, textObj.Bounds().Height + 2f * (4f * textObj.Stroke().Width()));
                            else
                                result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width, textObj.Bounds().Height + 4f * textObj.Stroke().Width());
                        }
                        else if (textObj.Width() < textObj.Height())
                        {
                            if (hasStart && hasEnd)
                                result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + 2f * (4f * textObj.Stroke().Width()), textObj.Bounds().Height);
                            else
                                result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + 4f * textObj.Stroke().Width(), textObj.Bounds().Height);
                        }
                        else
                        {
                            result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width, textObj.Bounds().Height);
                        }
                    }
                    break;
                case ArrowHeadKind.Diamond:
                    if (textObj.Stroke().Width() <= 1f)
                    {
                        // Diamond matches Normal except that the wide and tall cases add 8 ×
                        // stroke width whether one or both ends have a head.
                        if (textObj.Bounds().Height <= textObj.Stroke().Width())
                        {
                            float height = 9f * textObj.Stroke().Width();
                            result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + textObj.Stroke().Width() / 2f + 1f, height);
                        }
                        else if (textObj.Bounds().Width <= textObj.Stroke().Width())
                        {
                            float width = 9f * textObj.Stroke().Width();
                            result = new RectangleF(textObj.Left(), textObj.Top(), width, textObj.Bounds().Height);
                        }
                        else if (textObj.Width() > textObj.Height())
                        {
                            result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width, textObj.Bounds().Height + 2f * (4f * textObj.Stroke().Width()));
                        }
                        else if (textObj.Width() < textObj.Height())
                        {
                            result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + 2f * (4f * textObj.Stroke().Width()), textObj.Bounds().Height);
                        }
                        else
                        {
                            result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width, textObj.Bounds().Height);
                        }
                    }
                    break;
                case ArrowHeadKind.Rectangle:
                    if (textObj.Stroke().Width() <= 1f)
                    {
                        if (textObj.Bounds().Height <= textObj.Stroke().Width())
                        {
                            // Rectangle and Circle heads on a flat line get 12 × Width() of height
                            // and 5 × Width() of length for each end with a head.
                            float height = 12f * textObj.Stroke().Width();
                            if (hasStart && hasEnd)
                                result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + textObj.Stroke().Width() * 5f * 2f, height);
                            else
                                result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + textObj.Stroke().Width() * 5f, height);
                        }
                        else if (textObj.Bounds().Width <= textObj.Stroke().Width())
                        {
                            float width = 12f * textObj.Stroke().Width();
                            if (hasStart && hasEnd)
                                result = new RectangleF(textObj.Left(), textObj.Top(), width, textObj.Bounds().Height + 5f * textObj.Stroke().Width() * 2f);
                            else
                                result = new RectangleF(textObj.Left(), textObj.Top(), width, textObj.Bounds().Height + 5f * textObj.Stroke().Width());
                        }
                        else
                        {
                            // Boxes that are neither flat nor thin grow by 8 × stroke width in
                            // both directions: 100 by 50 with stroke width 1 becomes 108 by 58.
                            result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + 2f * (4f * textObj.Stroke().Width()), textObj.Bounds().Height + 2f * (4f * textObj.Stroke().Width()));
                        }
                    }
                    break;
                case ArrowHeadKind.Circle:
                    if (textObj.Stroke().Width() <= 1f)
                    {
                        if (textObj.Bounds().Height <= textObj.Stroke().Width())
                        {
                            float height = 12f * textObj.Stroke().Width();
                            if (hasStart && hasEnd)
                                result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + textObj.Stroke().Width() * 5f * 2f, height);
                            else
                                result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + textObj.Stroke().Width() * 5f, height);
                        }
                        else if (textObj.Bounds().Width <= textObj.Stroke().Width())
                        {
                            float width = 12f * textObj.Stroke().Width();
                            if (hasStart && hasEnd)
                                result = new RectangleF(textObj.Left(), textObj.Top(), width, textObj.Bounds().Height + 5f * textObj.Stroke().Width() * 2f);
                            else
                                result = new RectangleF(textObj.Left(), textObj.Top(), width, textObj.Bounds().Height + 5f * textObj.Stroke().Width());
                        }
                        else
                        {
                            // Circle heads on a box that is neither flat nor thin add 10 × stroke
                            // width to each dimension instead of Rectangle's 8.
                            result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + 2f * (5f * textObj.Stroke().Width()), textObj.Bounds().Height + 2f * (5f * textObj.Stroke().Width()));
                        }
                    }
                    break;
                case ArrowHeadKind.Open:
                    if (textObj.Stroke().Width() <= 1f)
                    {
                        if (textObj.Bounds().Height <= textObj.Stroke().Width())
                        {
                            float height = 12f * textObj.Stroke().Width();
                            result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + textObj.Stroke().Width() / 2f + 1f, height);
                        }
                        else if (textObj.Bounds().Width <= textObj.Stroke().Width())
                        {
                            float width = 12f * textObj.Stroke().Width();
                            // A thin vertical box with an Open head gets 12 × stroke width of
                            // width and stroke width/2 + 1 more height, mirroring the flat case.
                            result = new RectangleF(textObj.Left(), textObj.Top(), width, textObj.Bounds().Height + textObj.Stroke().Width() / 2f + 1f);
                        }
                        else if (textObj.Width() > textObj.Height())
                        {
                            // Open heads on a wide box add a fixed 10 to the width and 2 + 8 ×
                            // Width() to the height.
                            result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + 10f, textObj.Bounds().Height + 2f + 2f * (4f * textObj.Stroke().Width()));
                        }
                        else if (textObj.Width() < textObj.Height())
                        {
                            // Open heads on a tall box add 8 × stroke width to the width whether
                            // one or both ends have a head.
                            result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + 2f * (4f * textObj.Stroke().Width()), textObj.Bounds().Height);
                        }
                        else
                        {
                            result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width, textObj.Bounds().Height);
                        }
                    }
                    break;
                default:
                    // Reached when neither end has a head or the chosen kind has no case above.
                    // With no heads, hasStart and hasEnd are both false, so a 100 by 50 box with
                    // stroke width 1 becomes 100 by 54.
                    if (textObj.Stroke().Width() <= 1f)
                    {
                        if (textObj.Bounds().Height <= textObj.Stroke().Width())
                        {
                            // With no heads, a flat line still gets 2 × Width() of height so that it
                            // keeps some area.
                            float height = 2f * textObj.Stroke().Width();
                            result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + textObj.Stroke().Width() / 2f + 1f, height);
                        }
                        else if (textObj.Bounds().Width <= textObj.Stroke().Width())
                        {
                            float width = 2f * textObj.Stroke().Width();
                            result = new RectangleF(textObj.Left(), textObj.Top(), width, textObj.Bounds().Height);
                        }
                        else if (textObj.Width() > textObj.Height())
                        {
                            if (hasStart && hasEnd)
                                result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width, textObj.Bounds().Height + 2f * (4f * textObj.Stroke().Width()));
                            else
                                result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width, textObj.Bounds().Height + 4f * textObj.Stroke().Width());
                        }
                        else if (textObj.Width() < textObj.Height())
                        {
                            if (hasStart && hasEnd)
                                result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + 2f * (4f * textObj.Stroke().Width()), textObj.Bounds().Height);
                            else
                                result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + 4f * textObj.Stroke().Width(), textObj.Bounds().Height);
                        }
                        else
                        {
                            result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width, textObj.Bounds().Height);
                        }
                    }
                    break;
            }
            return result;
        }

        #endregion

        #region 计算文本文本外延矩形区域

        /// <summary>
        /// 计算文本文本外延矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>文本外延矩形</returns>
        internal static RectangleF ComputeBoundsWithCaps(DiagramShape textObj)
        {
            float startLength = 0f;
            float capWidth = 0f;
            float endLength = 0f;
            float extraWidth = 0f;
            float extraHeight = 0f;
            float offset = 0f;
            float lineWidth = textObj.Stroke().Width();
            // With extra set, offset scales the longer side by (kcd[0] − 50000)/100000: 80000 on a
            // 200 by 100 shape gives 60 and 50000 gives 0. Without extra it is half the longer
            // side.
            if (textObj.extra != null)
                offset = (textObj.Width() > textObj.Height() ? textObj.Width() : textObj.Height()) * (Convert.ToSingle(textObj.extra.kcd[0]) - 50000f) / 100000f;
            else
                offset = (textObj.Width() > textObj.Height() ? textObj.Width() : textObj.Height()) * 50000f / 100000f;
            // GetArrowCapSize writes each head's size into startLength or endLength through its
            // last ref; capWidth receives the other size from both calls. A missing head leaves
            // its length at 0.
            if (textObj.Stroke().GetStartHead() != ArrowHeadKind.None)
            {
                GetArrowCapSize(textObj.Stroke().GetStartHead(), textObj.Stroke().GetStartLength(), textObj.Stroke().GetStartWidth(), textObj.Stroke(), ref capWidth, ref startLength);
            }
            if (textObj.Stroke().GetEndHead() != ArrowHeadKind.None)
            {
                GetArrowCapSize(textObj.Stroke().GetEndHead(), textObj.Stroke().GetEndLength(), textObj.Stroke().GetEndWidth(), textObj.Stroke(), ref capWidth, ref endLength);
            }
            // Wide shapes grow in height by Width() plus both head lengths; tall shapes grow in
            // width. Width grows only once the offset reaches half the side. With no extra the
            // offset equals half the longer side exactly, so the growth is Width()/2.
            if (textObj.Width() > textObj.Height())
            {
                // With stroke width 1 and Normal heads of Medium width at both ends, each length
                // is 6, so a 200 by 100 shape grows in height by 13; with offset 60 the width
                // stays, since 60 is below 100.
                extraHeight += lineWidth + startLength + endLength;
                if (Math.Abs(offset) >= textObj.Width() / 2f)
                    extraWidth += lineWidth / 2f + Math.Abs(offset) - textObj.Width() / 2f;
            }
            else
            {
                // Shapes not wider than tall, squares included, swap roles: extraWidth takes the
                // stroke width plus both head lengths, and the height grows only once |offset|
                // reaches half the height.
                extraWidth = lineWidth + startLength + endLength;
                if (Math.Abs(offset) >= textObj.Height() / 2f)
                    extraHeight += lineWidth / 2f + Math.Abs(offset) - textObj.Height() / 2f;
            }
            return new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width + extraWidth, textObj.Bounds().Height + extraHeight);
        }

        /// <summary>
        /// 获取端点线说明文本外延矩形区域
        /// </summary>
        /// <param name="arrowStyle">箭头类型</param>
        /// <param name="arrowSize">箭头长度类型</param>
        /// <param name="arrowWidth">箭头宽度类型</param>
        /// <param name="myPen">线型</param>
        /// <param name="spaceWidth">箭头宽度</param>
        /// <param name="spaceHeight">箭头长度</param>
        private static void GetArrowCapSize(ArrowHeadKind arrowStyle, ArrowSize arrowSize, ArrowWidth arrowWidth, ConnectorStyle myPen, ref float spaceWidth, ref float spaceHeight)
        {
            // For Width() at most 1 the sizes are fixed per kind. The width branch writes
            // spaceHeight after the size branch, so the width class decides spaceHeight. Kinds not
            // listed leave both refs untouched.
            if (myPen.Width() <= 1f)
            {
                if (arrowSize == ArrowSize.Small)
                {
                    switch (arrowStyle)
                    {
                        case ArrowHeadKind.Normal:
                        case ArrowHeadKind.Diamond:
                        case ArrowHeadKind.Rectangle:
                        case ArrowHeadKind.Circle:
                            spaceWidth = 4f;
                            break;
                        case ArrowHeadKind.Open:
                            spaceWidth = 8f;
                            break;
                    }
                }
                else if (arrowSize == ArrowSize.Medium)
                {
                    switch (arrowStyle)
                    {
                        case ArrowHeadKind.Normal:
                        case ArrowHeadKind.Diamond:
                        case ArrowHeadKind.Rectangle:
                        case ArrowHeadKind.Circle:
                            spaceWidth = 4f;
                            break;
                        case ArrowHeadKind.Open:
                            spaceWidth = 8f;
                            break;
                    }
                }
                else
                {
                    switch (arrowStyle)
                    {
                        case ArrowHeadKind.Normal:
                        case ArrowHeadKind.Diamond:
                        case ArrowHeadKind.Rectangle:
                        case ArrowHeadKind.Circle:
                            spaceHeight = 4f;
                            break;
                        case ArrowHeadKind.Open:
                            spaceHeight = 8f;
                            break;
                    }
                }
                if (arrowWidth == ArrowWidth.Narrow)
                {
                    switch (arrowStyle)
                    {
                        case ArrowHeadKind.Normal:
                        case ArrowHeadKind.Diamond:
                        case ArrowHeadKind.Rectangle:
                        case ArrowHeadKind.Circle:
                            spaceHeight = 4f;
                            break;
                        case ArrowHeadKind.Open:
                            spaceHeight = 8f;
                            break;
                    }
                }
                else if (arrowWidth == ArrowWidth.Medium)
                {
                    // Medium width is the one case where Normal differs from the other filled
                    // kinds, 6 rather than 4. Stroke width 1, Normal, Medium size and Medium width
                    // give spaceWidth 4 and spaceHeight 6.
                    switch (arrowStyle)
                    {
                        case ArrowHeadKind.Normal:
                            spaceHeight = 6f;
                            break;
                        case ArrowHeadKind.Diamond:
                        case ArrowHeadKind.Rectangle:
                        case ArrowHeadKind.Circle:
                            spaceHeight = 4f;
                            break;
                        case ArrowHeadKind.Open:
                            spaceHeight = 10f;
                            break;
                    }
                }
                else
                {
                    switch (arrowStyle)
                    {
                        case ArrowHeadKind.Normal:
                        case ArrowHeadKind.Diamond:
                        case ArrowHeadKind.Rectangle:
                        case ArrowHeadKind.Circle:
                            spaceHeight = 6f;
                            break;
                        case ArrowHeadKind.Open:
                            spaceHeight = 10f;
                            break;
                    }
                }
                return;
            }
            // Thicker pens ignore the head kind: Small and Medium give spaceWidth 3 and anything
            // else 5; Narrow and Medium give spaceHeight 3 and anything else 5.
            if (arrowSize == ArrowSize.Small)
                spaceWidth = 3f;
            else if (arrowSize == ArrowSize.Medium)
                spaceWidth = 3f;
            else
                spaceWidth = 5f;
            if (arrowWidth == ArrowWidth.Narrow)
            {
                spaceHeight = 3f;
            }
            else if (arrowWidth == ArrowWidth.Medium)
            {
                spaceHeight = 3f;
            }
            else
            {
                spaceHeight = 5f;
            }
        }

        #endregion

        #region 计算前矩形区域

        /// <summary>
        /// 计算文本文本外延矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>文本外延矩形</returns>
        internal static RectangleF ComputeEllipseBounds(DiagramShape textObj)
        {
            float width = 0f;
            float height = 0f;
            // Each axis reaches half its side plus the absolute adjust fraction of that side:
            // width is W/2 + |W × kcd[0]/100000| and height the same from kcd[1], which falls back
            // to 61957 when kcd holds only one value.
            if (textObj.extra != null)
            {
                width = textObj.Width() / 2f + Math.Abs(textObj.Width() * (Convert.ToSingle(textObj.extra.kcd[0]) / 100000f));
                height = textObj.Height() / 2f + Math.Abs(textObj.Height() * ((textObj.extra.kcd.Count > 1 ? Convert.ToSingle(textObj.extra.kcd[1]) : 61957f) / 100000f));
            }
            else
            {
                // With the defaults a 100 by 100 shape gives width 70.473 and height 111.957, so
                // only the height goes beyond the shape.
                width = textObj.Width() / 2f + Math.Abs(textObj.Width() * -0.20473f);
                height = textObj.Height() / 2f + Math.Abs(textObj.Height() * 0.61957f);
            }
            RectangleF result = default(RectangleF);
            // Each dimension takes the larger of the computed extent and the shape's own size, and
            // the rectangle stays anchored at Left() and Top().
            if (width > textObj.Width() && height > textObj.Height())
            {
                result = new RectangleF(textObj.Left(), textObj.Top(), width, height);
            }
            else if (width > textObj.Width() && height <= textObj.Height())
            {
                result = new RectangleF(textObj.Left(), textObj.Top(), width, textObj.Bounds().Height);
            }
            else if (width <= textObj.Width() && height > textObj.Height())
            {
                result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width, height);
            }
            else if (width <= textObj.Width() && height <= textObj.Height())
            {
                result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Bounds().Width, textObj.Bounds().Height);
            }
            // Inflating by half of Width() on each side adds one full Width() to each dimension.
            result.Inflate(textObj.Stroke().Width() / 2f, textObj.Stroke().Width() / 2f);
            return result;
        }

        #endregion

        #region 计算扇区外延矩形区域

        /// <summary>
        /// 计算扇区外延矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>文本外延矩形</returns>
        internal static RectangleF ComputeRotatedBounds(DiagramShape textObj)
        {
            // Because cos(90° − θ) = sin θ and sin(90° − θ) = cos θ, width is |W cos θ| + |H sin
            // θ| and height |W sin θ| + |H cos θ|, the size of the axis-aligned box around the
            // rotated shape. At 30° a 100 by 50 shape gives about 111.6 by 93.3; at 0° it stays
            // 100 by 50.
            double angle = AngleConverter.DegreesToRadians(textObj.Rotation());
            double complement = AngleConverter.DegreesToRadians(90 - textObj.Rotation());
            float widthSin = (float)(textObj.Width() * Math.Sin(angle));
            float widthCos = (float)(textObj.Width() * Math.Cos(angle));
            float heightCos = (float)(textObj.Height() * Math.Cos(complement));
            float heightSin = (float)(textObj.Height() * Math.Sin(complement));
            float width = Math.Abs(widthCos) + Math.Abs(heightCos);
            float height = Math.Abs(widthSin) + Math.Abs(heightSin);
            // The box keeps Left() and Top() as its corner rather than being centred on the shape.
            RectangleF result = new RectangleF(textObj.Left(), textObj.Top(), width, height);
            // Inflate adds Width() on every side, which is 2 × Width() per dimension.
            result.Inflate(textObj.Stroke().Width(), textObj.Stroke().Width());
            return result;
        }

        #endregion

        #region 计算弧外延矩形区域

        /// <summary>
        /// 计算弧外延矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>文本外延矩形</returns>
        internal static RectangleF ComputeRotatedBoundsWithStroke(DiagramShape textObj)
        {
            // Same rotated size and stroke inflation as ComputeRotatedBounds.
            double angle = AngleConverter.DegreesToRadians(textObj.Rotation());
            double complement = AngleConverter.DegreesToRadians(90 - textObj.Rotation());
            float widthSin = (float)(textObj.Width() * Math.Sin(angle));
            float widthCos = (float)(textObj.Width() * Math.Cos(angle));
            float heightCos = (float)(textObj.Height() * Math.Cos(complement));
            float heightSin = (float)(textObj.Height() * Math.Sin(complement));
            float width = Math.Abs(widthCos) + Math.Abs(heightCos);
            float height = Math.Abs(widthSin) + Math.Abs(heightSin);
            RectangleF result = new RectangleF(textObj.Left(), textObj.Top(), width, height);
            result.Inflate(textObj.Stroke().Width(), textObj.Stroke().Width());
            // If either end has a head, 4 units go to the shorter side only; when width and height
            // are equal, Height grows.
            if (textObj.Stroke().GetStartHead() != ArrowHeadKind.None || textObj.Stroke().GetEndHead() != ArrowHeadKind.None)
            {
                if (result.Width < result.Height)
                {
                    result.Width += 4f;
                }
                else
                {
                    result.Height += 4f;
                }
            }
            return result;
        }

        #endregion

        #region 计算圆角外延矩形区域

        /// <summary>
        /// 计算圆角外延矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>文本外延矩形</returns>
        internal static RectangleF ComputeRotatedExtent(DiagramShape textObj)
        {
            // Computes exactly what ComputeRotatedBounds does: the rotated box size at Left() and
            // Top(), inflated by the stroke width on every side.
            double angle = AngleConverter.DegreesToRadians(textObj.Rotation());
            double complement = AngleConverter.DegreesToRadians(90 - textObj.Rotation());
            float widthSin = (float)(textObj.Width() * Math.Sin(angle));
            float widthCos = (float)(textObj.Width() * Math.Cos(angle));
            float heightCos = (float)(textObj.Height() * Math.Cos(complement));
            float heightSin = (float)(textObj.Height() * Math.Sin(complement));
            float width = Math.Abs(widthCos) + Math.Abs(heightCos);
            float height = Math.Abs(widthSin) + Math.Abs(heightSin);
            RectangleF result = new RectangleF(textObj.Left(), textObj.Top(), width, height);
            result.Inflate(textObj.Stroke().Width(), textObj.Stroke().Width());
            return result;
        }

        #endregion

        #region 根据图形设置的颜色，透明度，亮度获取用于绘制font的颜色

        /// <summary>
        /// 根据图形设置的颜色，透明度，亮度获取用于绘制font的颜色
        /// </summary>
        /// <param name="graphic">图形</param>
        /// <param name="factor">系数</param>
        /// <param name="brightness">亮度</param>
        /// <returns></returns>
        private static Color AdjustColor(FillStyle graphic, float factor, float brightness)
        {
            // Alpha is kept. For each channel, brightness is truncated to an integer and added,
            // the sum is clamped to 0–255, then scaled by factor and truncated. Colour (100, 150,
            // 200) with brightness 20.7 and factor 0.5 becomes (60, 85, 110).
            Color color = graphic.GetFillColor();
            float alpha = color.A;
            float red = color.R + (int)brightness;
            red = Math.Max(0f, Math.Min(red, 255f)) * factor;
            float green = color.G + (int)brightness;
            green = Math.Max(0f, Math.Min(green, 255f)) * factor;
            float blue = color.B + (int)brightness;
            blue = Math.Max(0f, Math.Min(blue, 255f)) * factor;
            // Scaling comes after clamping, so a factor above 1 can lift a channel past 255, or a
            // negative factor take it below 0, and Color.FromArgb rejects either with
            // ArgumentException.
            return Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
        }

        #endregion

        #region 根据图形画板获取Brush

        /// <summary>
        /// 根据图形画板获取Brush
        /// </summary>
        /// <param name="graphic">图形</param>
        /// <param name="rectF">矩形</param>
        /// <param name="factor">系数</param>
        /// <param name="brightness">亮度</param>
        /// <returns></returns>
        internal static Brush CreateFillBrush(FillStyle graphic, RectangleF rectF, float factor, float brightness)
        {
            // A fill marked none yields a transparent Color.Empty brush rather than null.
            // Otherwise a paint, when present, builds the brush for rectF and factor and
            // brightness are not used; without one, the fill colour goes through AdjustColor.
            if (graphic.GetIsNone())
                return new SolidBrush(Color.Empty);
            Brush brush = null;
            brush = (graphic.HasPaint() ? graphic.GetPaint().GetBrush(rectF) : new SolidBrush(AdjustColor(graphic, factor, brightness)));
            return brush;
        }

        #endregion

        #region 根据图形获取Brush

        /// <summary>
        /// 根据图形获取Brush
        /// </summary>
        /// <param name="brush">图形画板</param>
        /// <param name="rectF">矩形</param>
        /// <returns>Brush</returns>
        internal static Brush CreateBaseBrush(FillStyle brush, RectangleF rectF)
        {
            // Same choice as CreateFillBrush, but the plain fill colour is used unchanged.
            if (brush.GetIsNone())
                return new SolidBrush(Color.Empty);
            Brush result = null;
            result = (brush.HasPaint() ? brush.GetPaint().GetBrush(rectF) : new SolidBrush(brush.GetFillColor()));
            return result;
        }

        #endregion

        #region 根据图形画板、路径获取Brush

        /// <summary>
        /// 根据图形画板、路径获取Brush
        /// </summary>
        /// <param name="brush">图形画板</param>
        /// <param name="path">路径</param>
        /// <returns>Brush</returns>
        internal static Brush CreatePathBrush(FillStyle brush, GraphicsPath path)
        {
            // For paint-based fills the brush is built from path through GetStrokeBrush with null,
            // false and 1 as its other arguments, not from a rectangle.
            if (brush.GetIsNone())
                return new SolidBrush(Color.Empty);
            Brush result = null;
            result = (brush.HasPaint() ? brush.GetPaint().GetStrokeBrush(path, null, false, 1f) : new SolidBrush(brush.GetFillColor()));
            return result;
        }

        #endregion

        #region 计算云形向后外延矩形区域

        /// <summary>
        /// 计算云形向后外延矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>文本外延矩形</returns>
        internal static RectangleF ComputeTopBounds(DiagramShape textObj)
        {
            float y1 = 0f;
            float x1 = 0f;
            float y2 = 0f;
            float x2 = 0f;
            // Adjust values are fractions of 100000: kcd[0] scales Height() into y1, kcd[1]
            // Width() into x1, kcd[2] Height() into y2 and kcd[3] Width() into x2, each later
            // index falling back to its default when kcd is shorter. kcd[0] is read without a
            // Count check, so a set extra needs at least one value.
            if (textObj.extra != null)
            {
                y1 = Convert.ToSingle(textObj.extra.kcd[0]) / 100000f * textObj.Height();
                x1 = (textObj.extra.kcd.Count > 1 ? Convert.ToSingle(textObj.extra.kcd[1]) : -8333f) / 100000f * textObj.Width();
                y2 = (textObj.extra.kcd.Count > 2 ? Convert.ToSingle(textObj.extra.kcd[2]) : 112500f) / 100000f * textObj.Height();
                x2 = (textObj.extra.kcd.Count > 3 ? Convert.ToSingle(textObj.extra.kcd[3]) : -38333f) / 100000f * textObj.Width();
            }
            else
            {
                y1 = 0.1875f * textObj.Height();
                x1 = -0.08333f * textObj.Width();
                y2 = 1.125f * textObj.Height();
                x2 = -0.38333f * textObj.Width();
            }
            // Only the part of a range outside 0 to the side counts: the negative minimum and
            // anything above the side. With the defaults a 120 by 80 shape has x at −10 and −46
            // and y at 15 and 90, so it grows by 46 and 10, to 166 by 90, before the stroke
            // inflation.
            float extraWidth = 0f;
            float minX = x1 > x2 ? x2 : x1;
            float maxX = x1 < x2 ? x2 : x1;
            if (minX < 0f)
                extraWidth += -minX;
            if (maxX > textObj.Width())
                extraWidth += maxX - textObj.Width();
            float extraHeight = 0f;
            float minY = y1 > y2 ? y2 : y1;
            float maxY = y1 < y2 ? y2 : y1;
            if (minY < 0f)
                extraHeight += -minY;
            if (maxY > textObj.Height())
                extraHeight += maxY - textObj.Height();
            // Left and Top stay put, so overhang to the left or top shows up only as extra size.
            // Inflate then adds Width()/2 on each side.
            RectangleF result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Width() + extraWidth, textObj.Height() + extraHeight);
            result.Inflate(textObj.Stroke().Width() / 2f, textObj.Stroke().Width() / 2f);
            return result;
        }

        #endregion

        #region 计算云形向前外延矩形区域

        /// <summary>
        /// 计算云形向前外延矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>文本外延矩形</returns>
        internal static RectangleF ComputeRightBounds(DiagramShape textObj)
        {
            float x1 = 0f;
            float y1 = 0f;
            float x2 = 0f;
            float y2 = 0f;
            float x3 = 0f;
            float y3 = 0f;
            // Three points here: kcd[0] gives y2 and kcd[1] x2, kcd[2] y3 and kcd[3] x3, kcd[4] y1
            // and kcd[5] x1, with missing later values taking the defaults shown.
            if (textObj.extra != null)
            {
                x1 = (textObj.extra.kcd.Count > 5 ? Convert.ToSingle(textObj.extra.kcd[5]) : -46667f) / 100000f * textObj.Width();
                y1 = (textObj.extra.kcd.Count > 4 ? Convert.ToSingle(textObj.extra.kcd[4]) : 112500f) / 100000f * textObj.Height();
                x2 = (textObj.extra.kcd.Count > 1 ? Convert.ToSingle(textObj.extra.kcd[1]) : -8333f) / 100000f * textObj.Width();
                y2 = Convert.ToSingle(textObj.extra.kcd[0]) / 100000f * textObj.Height();
                x3 = (textObj.extra.kcd.Count > 3 ? Convert.ToSingle(textObj.extra.kcd[3]) : -16667f) / 100000f * textObj.Width();
                y3 = (textObj.extra.kcd.Count > 2 ? Convert.ToSingle(textObj.extra.kcd[2]) : 18750f) / 100000f * textObj.Height();
            }
            else
            {
                x1 = -0.46667f * textObj.Width();
                y1 = 1.125f * textObj.Height();
                x2 = -0.08333f * textObj.Width();
                y2 = 0.1875f * textObj.Height();
                x3 = -0.16667f * textObj.Width();
                y3 = 0.1875f * textObj.Height();
            }
            float extraWidth = 0f;
            // The nested conditionals take the minimum and maximum of x1, x2 and x3, and of the
            // three y values below. The defaults on a 120 by 80 shape give x at −56, −10 and −20
            // and y at 90, 15 and 15, so the result is 176 by 90 before inflation.
            float minX = x3 > (x1 > x2 ? x2 : x1) ? (x1 > x2 ? x2 : x1) : x3;
            float maxX = x3 < (x1 < x2 ? x2 : x1) ? (x1 < x2 ? x2 : x1) : x3;
            if (minX < 0f)
                extraWidth += -minX;
            if (maxX > textObj.Width())
                extraWidth += maxX - textObj.Width();
            float extraHeight = 0f;
            float minY = y3 > (y1 > y2 ? y2 : y1) ? (y1 > y2 ? y2 : y1) : y3;
            float maxY = y3 < (y1 < y2 ? y2 : y1) ? (y1 < y2 ? y2 : y1) : y3;
            if (minY < 0f)
                extraHeight += -minY;
            if (maxY > textObj.Height())
                extraHeight += maxY - textObj.Height();
            RectangleF result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Width() + extraWidth, textObj.Height() + extraHeight);
            result.Inflate(textObj.Stroke().Width() / 2f, textObj.Stroke().Width() / 2f);
            return result;
        }

        #endregion

        #region 计算云形反向斜外延矩形区域

        /// <summary>
        /// 计算云形反向斜外延矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>文本外延矩形</returns>
        internal static RectangleF ComputeLeftBounds(DiagramShape textObj)
        {
            float x1 = 0f;
            float y1 = 0f;
            float x2 = 0f;
            float y2 = 0f;
            float x3 = 0f;
            float y3 = 0f;
            float x4 = 0f;
            float y4 = 0f;
            // Four points, where kcd[2k] gives the y and kcd[2k + 1] the x of point k + 1.
            if (textObj.extra != null)
            {
                x1 = (textObj.extra.kcd.Count > 1 ? Convert.ToSingle(textObj.extra.kcd[1]) : -8333f) / 100000f * textObj.Width();
                y1 = Convert.ToSingle(textObj.extra.kcd[0]) / 100000f * textObj.Height();
                x2 = (textObj.extra.kcd.Count > 3 ? Convert.ToSingle(textObj.extra.kcd[3]) : -16667f) / 100000f * textObj.Width();
                y2 = (textObj.extra.kcd.Count > 2 ? Convert.ToSingle(textObj.extra.kcd[2]) : 18750f) / 100000f * textObj.Height();
                x3 = (textObj.extra.kcd.Count > 5 ? Convert.ToSingle(textObj.extra.kcd[5]) : -16667f) / 100000f * textObj.Width();
                y3 = (textObj.extra.kcd.Count > 4 ? Convert.ToSingle(textObj.extra.kcd[4]) : 100000f) / 100000f * textObj.Height();
                x4 = (textObj.extra.kcd.Count > 7 ? Convert.ToSingle(textObj.extra.kcd[7]) : -8333f) / 100000f * textObj.Width();
                y4 = (textObj.extra.kcd.Count > 6 ? Convert.ToSingle(textObj.extra.kcd[6]) : 112963f) / 100000f * textObj.Height();
            }
            else
            {
                x1 = -0.08333f * textObj.Width();
                y1 = 0.1875f * textObj.Height();
                x2 = -0.16667f * textObj.Width();
                y2 = 0.1875f * textObj.Height();
                x3 = -0.16667f * textObj.Width();
                y3 = 1f * textObj.Height();
                x4 = -0.08333f * textObj.Width();
                y4 = 1.12963f * textObj.Height();
            }
            float extraWidth = 0f;
            // x4 and y4 are folded into the three-way minimum and maximum. With the defaults a 120
            // by 80 shape reaches x −20 and y about 90.37, growing to 140 by about 90.37.
            float minX = x3 > (x1 > x2 ? x2 : x1) ? (x1 > x2 ? x2 : x1) : x3;
            minX = x4 > minX ? minX : x4;
            float maxX = x3 < (x1 < x2 ? x2 : x1) ? (x1 < x2 ? x2 : x1) : x3;
            maxX = x4 < maxX ? maxX : x4;
            if (minX < 0f)
                extraWidth += -minX;
            if (maxX > textObj.Width())
                extraWidth += maxX - textObj.Width();
            float extraHeight = 0f;
            float minY = y3 > (y1 > y2 ? y2 : y1) ? (y1 > y2 ? y2 : y1) : y3;
            minY = y4 > minY ? minY : y4;
            float maxY = y3 < (y1 < y2 ? y2 : y1) ? (y1 < y2 ? y2 : y1) : y3;
            maxY = y4 < maxY ? maxY : y4;
            if (minY < 0f)
                extraHeight += -minY;
            if (maxY > textObj.Height())
                extraHeight += maxY - textObj.Height();
            RectangleF result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Width() + extraWidth, textObj.Height() + extraHeight);
            result.Inflate(textObj.Stroke().Width() / 2f, textObj.Stroke().Width() / 2f);
            return result;
        }

        #endregion

        #region 计算云形正向斜外延矩形区域

        /// <summary>
        /// 计算云形正向斜外延矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>文本外延矩形</returns>
        internal static RectangleF ComputeBottomBounds(DiagramShape textObj)
        {
            float x1 = 0f;
            float x2 = 0f;
            float y1 = 0f;
            float y2 = 0f;
            // Reads the same indices and defaults as ComputeTopBounds, so both return the same
            // rectangle for the same shape.
            if (textObj.extra != null)
            {
                x1 = (textObj.extra.kcd.Count > 1 ? Convert.ToSingle(textObj.extra.kcd[1]) : -8333f) / 100000f * textObj.Width();
                x2 = (textObj.extra.kcd.Count > 3 ? Convert.ToSingle(textObj.extra.kcd[3]) : -38333f) / 100000f * textObj.Width();
                y1 = Convert.ToSingle(textObj.extra.kcd[0]) / 100000f * textObj.Height();
                y2 = (textObj.extra.kcd.Count > 2 ? Convert.ToSingle(textObj.extra.kcd[2]) : 112500f) / 100000f * textObj.Height();
            }
            else
            {
                x1 = -0.08333f * textObj.Width();
                x2 = -0.38333f * textObj.Width();
                y1 = 0.1875f * textObj.Height();
                y2 = 1.125f * textObj.Height();
            }
            float extraWidth = 0f;
            float minX = x1 > x2 ? x2 : x1;
            float maxX = x1 < x2 ? x2 : x1;
            if (minX < 0f)
                extraWidth += -minX;
            if (maxX > textObj.Width())
                extraWidth += maxX - textObj.Width();
            float extraHeight = 0f;
            float minY = y1 > y2 ? y2 : y1;
            float maxY = y1 < y2 ? y2 : y1;
            if (minY < 0f)
                extraHeight += -minY;
            if (maxY > textObj.Height())
                extraHeight += maxY - textObj.Height();
            RectangleF result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Width() + extraWidth, textObj.Height() + extraHeight);
            result.Inflate(textObj.Stroke().Width() / 2f, textObj.Stroke().Width() / 2f);
            return result;
        }

        #endregion

        #region 计算云形凹形正向斜外延矩形区域

        /// <summary>
        /// 计算云形凹形正向斜外延矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>文本外延矩形</returns>
        internal static RectangleF ComputeOffsetRightBounds(DiagramShape textObj)
        {
            float x1 = 0f;
            float y1 = 0f;
            float x2 = 0f;
            float y2 = 0f;
            float x3 = 0f;
            float y3 = 0f;
            // Index mapping, defaults and result are identical to ComputeRightBounds.
            if (textObj.extra != null)
            {
                x1 = (textObj.extra.kcd.Count > 5 ? Convert.ToSingle(textObj.extra.kcd[5]) : -46667f) / 100000f * textObj.Width();
                y1 = (textObj.extra.kcd.Count > 4 ? Convert.ToSingle(textObj.extra.kcd[4]) : 112500f) / 100000f * textObj.Height();
                x2 = (textObj.extra.kcd.Count > 1 ? Convert.ToSingle(textObj.extra.kcd[1]) : -8333f) / 100000f * textObj.Width();
                y2 = Convert.ToSingle(textObj.extra.kcd[0]) / 100000f * textObj.Height();
                x3 = (textObj.extra.kcd.Count > 3 ? Convert.ToSingle(textObj.extra.kcd[3]) : -16667f) / 100000f * textObj.Width();
                y3 = (textObj.extra.kcd.Count > 2 ? Convert.ToSingle(textObj.extra.kcd[2]) : 18750f) / 100000f * textObj.Height();
            }
            else
            {
                x1 = -0.46667f * textObj.Width();
                y1 = 1.125f * textObj.Height();
                x2 = -0.08333f * textObj.Width();
                y2 = 0.1875f * textObj.Height();
                x3 = -0.16667f * textObj.Width();
                y3 = 0.1875f * textObj.Height();
            }
            float extraWidth = 0f;
            float minX = x3 > (x1 > x2 ? x2 : x1) ? (x1 > x2 ? x2 : x1) : x3;
            float maxX = x3 < (x1 < x2 ? x2 : x1) ? (x1 < x2 ? x2 : x1) : x3;
            if (minX < 0f)
                extraWidth += -minX;
            if (maxX > textObj.Width())
                extraWidth += maxX - textObj.Width();
            float extraHeight = 0f;
            float minY = y3 > (y1 > y2 ? y2 : y1) ? (y1 > y2 ? y2 : y1) : y3;
            float maxY = y3 < (y1 < y2 ? y2 : y1) ? (y1 < y2 ? y2 : y1) : y3;
            if (minY < 0f)
                extraHeight += -minY;
            if (maxY > textObj.Height())
                extraHeight += maxY - textObj.Height();
            RectangleF result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Width() + extraWidth, textObj.Height() + extraHeight);
            result.Inflate(textObj.Stroke().Width() / 2f, textObj.Stroke().Width() / 2f);
            return result;
        }

        #endregion

        #region 计算云形凹形反向斜外延矩形区域

        /// <summary>
        /// 计算云形凹形反向斜外延矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>文本外延矩形</returns>
        internal static RectangleF ComputeOffsetLeftBounds(DiagramShape textObj)
        {
            float x1 = 0f;
            float y1 = 0f;
            float x2 = 0f;
            float y2 = 0f;
            float x3 = 0f;
            float y3 = 0f;
            float x4 = 0f;
            float y4 = 0f;
            // Same layout as ComputeLeftBounds except the defaults for kcd[3] (−8333) and kcd[7]
            // (−8918). On a 120 by 80 shape the minimum x is still −20 from x3, so the default
            // result matches ComputeLeftBounds.
            if (textObj.extra != null)
            {
                x1 = (textObj.extra.kcd.Count > 1 ? Convert.ToSingle(textObj.extra.kcd[1]) : -8333f) / 100000f * textObj.Width();
                y1 = Convert.ToSingle(textObj.extra.kcd[0]) / 100000f * textObj.Height();
                x2 = (textObj.extra.kcd.Count > 3 ? Convert.ToSingle(textObj.extra.kcd[3]) : -8333f) / 100000f * textObj.Width();
                y2 = (textObj.extra.kcd.Count > 2 ? Convert.ToSingle(textObj.extra.kcd[2]) : 18750f) / 100000f * textObj.Height();
                x3 = (textObj.extra.kcd.Count > 5 ? Convert.ToSingle(textObj.extra.kcd[5]) : -16667f) / 100000f * textObj.Width();
                y3 = (textObj.extra.kcd.Count > 4 ? Convert.ToSingle(textObj.extra.kcd[4]) : 100000f) / 100000f * textObj.Height();
                x4 = (textObj.extra.kcd.Count > 7 ? Convert.ToSingle(textObj.extra.kcd[7]) : -8918f) / 100000f * textObj.Width();
                y4 = (textObj.extra.kcd.Count > 6 ? Convert.ToSingle(textObj.extra.kcd[6]) : 112963f) / 100000f * textObj.Height();
            }
            else
            {
                x1 = -0.08333f * textObj.Width();
                y1 = 0.1875f * textObj.Height();
                x2 = -0.08333f * textObj.Width();
                y2 = 0.1875f * textObj.Height();
                x3 = -0.16667f * textObj.Width();
                y3 = 1f * textObj.Height();
                x4 = -0.08918f * textObj.Width();
                y4 = 1.12963f * textObj.Height();
            }
            float extraWidth = 0f;
            float minX = x3 > (x1 > x2 ? x2 : x1) ? (x1 > x2 ? x2 : x1) : x3;
            minX = x4 > minX ? minX : x4;
            float maxX = x3 < (x1 < x2 ? x2 : x1) ? (x1 < x2 ? x2 : x1) : x3;
            maxX = x4 < maxX ? maxX : x4;
            if (minX < 0f)
                extraWidth += -minX;
            if (maxX > textObj.Width())
                extraWidth += maxX - textObj.Width();
            float extraHeight = 0f;
            float minY = y3 > (y1 > y2 ? y2 : y1) ? (y1 > y2 ? y2 : y1) : y3;
            minY = y4 > minY ? minY : y4;
            float maxY = y3 < (y1 < y2 ? y2 : y1) ? (y1 < y2 ? y2 : y1) : y3;
            maxY = y4 < maxY ? maxY : y4;
            if (minY < 0f)
                extraHeight += -minY;
            if (maxY > textObj.Height())
                extraHeight += maxY - textObj.Height();
            RectangleF result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Width() + extraWidth, textObj.Height() + extraHeight);
            result.Inflate(textObj.Stroke().Width() / 2f, textObj.Stroke().Width() / 2f);
            return result;
        }


        /// <summary>
        /// 计算纸型向前外延矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>文本外延矩形</returns>
        internal static RectangleF ComputeCornerBounds(DiagramShape textObj)
        {
            float width = textObj.Width();
            float height = textObj.Height();
            float offsetX = 0f;
            float offsetY = 0f;
            float extraWidth = 0f;
            float extraHeight = 0f;
            if (textObj.extra != null)
            {
                // kcd[0] sets the x offset and kcd[1] the y offset, each as a fraction of 100000
                // of Width() or Height().
                offsetX = Convert.ToSingle(textObj.extra.kcd[0]) / 100000f * width;
                offsetY = (textObj.extra.kcd.Count > 1 ? Convert.ToSingle(textObj.extra.kcd[1]) : 62500f) / 100000f * height;
            }
            else
            {
                offsetX = -0.20833f * width;
                offsetY = 0.625f * height;
            }
            // A side grows only when its offset reaches past half the side, by the excess plus a
            // thirty-sixth of the side. With the defaults a 72 by 72 shape has |offsetX| 15, under
            // 36, so no growth, and offsetY 45, giving 45 − 36 + 2 = 11, so the result is 72 by 83
            // before the stroke inflation.
            extraWidth = (Math.Abs(offsetX) > width / 2f) ? (Math.Abs(offsetX) - width / 2f + width / 36f) : 0f;
            extraHeight = (Math.Abs(offsetY) > height / 2f) ? (Math.Abs(offsetY) - height / 2f + height / 36f) : 0f;
            RectangleF result = new RectangleF(textObj.Left(), textObj.Top(), textObj.Width() + extraWidth, textObj.Height() + extraHeight);
            result.Inflate(textObj.Stroke().Width() / 2f, textObj.Stroke().Width() / 2f);
            return result;
        }

        #region 根据线段集合点求直线与圆形交点



        /// <summary>
        /// 根据线段集合点求直线与圆形交点
        /// </summary>
        /// <param name="startX">起始点X坐标</param>
        /// <param name="startY">起始点Y坐标</param>
        /// <param name="endX">终点X坐标</param>
        /// <param name="endY">终点Y坐标</param>
        /// <param name="r">半径</param>
        /// <param name="centerX">圆心X坐标</param>
        /// <param name="centerY">圆心Y坐标</param>
        /// <returns>交点集合</returns>
        private static PointF[] GetPerpendicularPoints(double startX, double startY, double endX, double endY, double r, double centerX, double centerY)
        {
            PointF[] array;
            // The two points lie r/2 either side of (endX, endY), across the direction from start
            // to center. A horizontal direction (equal Y) gives a vertical pair and a vertical one
            // (equal X) a horizontal pair; equal Y is tested first, so start equal to center also
            // gives a vertical pair. The tests compare start with center; end only supplies the
            // position.
            if (centerY == startY)
            {
                array = new PointF[2]
                {
                    new PointF((float)endX, (float)(endY - r / 2.0)),
                    new PointF((float)endX, (float)(endY + r / 2.0))
                };
            }
            else if (centerX == startX)
            {
                array = new PointF[2]
                {
                    new PointF((float)(endX - r / 2.0), (float)endY),
                    new PointF((float)(endX + r / 2.0), (float)endY)
                };
            }
            else
            {
                // Otherwise the perpendicular through end is y = perpendicular·x + intercept, and
                // putting it into the circle of radius r/2 around end gives a·x² + b·x + c = 0,
                // whose two roots are the points. Start (0, 0), center (2, 2), end (1, 1) and r =
                // 2√2 give slope 1, perpendicular −1, intercept 2, a 2, b −4 and c 0, hence (0, 2)
                // and (2, 0).
                double slope = (centerY - startY) / (centerX - startX);
                double perpendicular = -1.0 / slope;
                double intercept = endY - perpendicular * endX;
                double a = 1.0 + perpendicular * perpendicular;
                double b = 2.0 * perpendicular * intercept - 2.0 * endX - 2.0 * endY * perpendicular;
                double c = endX * endX + endY * endY + intercept * intercept - r / 2.0 * (r / 2.0) - 2.0 * endY * intercept;
                double x1 = (-b - Math.Sqrt(b * b - 4.0 * a * c)) / (2.0 * a);
                double x2 = (-b + Math.Sqrt(b * b - 4.0 * a * c)) / (2.0 * a);
                double y1 = perpendicular * x1 + intercept;
                double y2 = perpendicular * x2 + intercept;
                array = new PointF[2]
                {
                    new PointF((float)x1, (float)y1),
                    new PointF((float)x2, (float)y2)
                };
            }
            return array;
        }

        #endregion

        #region 根据多个点求多个点位置的最大时的矩形(起点－选择准线头)

        /// <summary>
        /// 根据多个点求矩形
        /// </summary>
        /// <param name="ps">点的集合</param>
        /// <returns>矩形</returns>
        internal static RectangleF ToBoundingRectangle(PointF[] ps)
        {
            // An empty array gives (0, 0, 1, 1), since every bound stays 0 and zero sizes become
            // 1.
            float minX = 0f;
            float maxX = 0f;
            float minY = 0f;
            float maxY = 0f;
            if (ps.Length > 0)
            {
                minX = ps[0].X;
                maxX = ps[0].X;
                minY = ps[0].Y;
                maxY = ps[0].Y;
            }
            for (int i = 1; i < ps.Length; i++)
            {
                PointF pointF = ps[i];
                // Points after the first that equal PointF.Empty, (0, 0), are skipped; the first
                // point is used even when it is (0, 0).
                if (pointF == PointF.Empty)
                    continue;
                if (pointF.X < minX)
                    minX = pointF.X;
                if (pointF.X > maxX)
                    maxX = pointF.X;
                if (pointF.Y < minY)
                    minY = pointF.Y;
                if (pointF.Y > maxY)
                    maxY = pointF.Y;
            }
            // Left and top are truncated toward zero and width and height rounded up from them, so
            // fractional points stay covered: (1.7, 2.2) and (5.3, 4.0) give left 1, top 2, width
            // ceil(4.3) = 5 and height 2. A zero extent becomes 1, so a single point still gives a
            // 1 by 1 rectangle.
            float left = (int)minX;
            float top = (int)minY;
            float width = (int)Math.Ceiling((double)(maxX - left));
            if (width == 0f)
                width = 1f;
            float height = (int)Math.Ceiling((double)(maxY - top));
            if (height == 0f)
                height = 1f;
            return new RectangleF(left, top, width, height);
        }

        #endregion

        #region 集合转换成数组

        /// <summary>
        /// 集合转换成数组
        /// </summary>
        /// <param name="selectedPointF">ArrayList类型对象</param>
        /// <returns>PointF数组</returns>
        internal static PointF[] ToPointArray(ArrayList selectedPointF)
        {
            // Nulls are removed from the caller's own list, and i steps back after each removal so
            // the element that moves into the freed slot is checked too.
            for (int i = 0; i < selectedPointF.Count; i++)
            {
                if (selectedPointF[i] == null)
                {
                    selectedPointF.RemoveAt(i);
                    i--;
                }
            }
            // Every remaining entry must be a boxed PointF; any other type makes the unboxing cast
            // throw InvalidCastException.
            PointF[] array = new PointF[selectedPointF.Count];
            for (int j = 0; j < selectedPointF.Count; j++)
            {
                array[j] = (PointF)selectedPointF[j];
            }
            return array;
        }

        #endregion

        #region 外圈带子线条

        #region 计算弧形外延矩形区域

        /// <summary>
        /// 计算弧形外延矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>文本外延矩形</returns>
        internal static RectangleF ComputeGlyphBounds(DiagramShape textObj)
        {
            long adjust = 0L;
            // The single adjust value is kcd[0] when extra holds at least one value and 50000
            // otherwise; here an empty kcd is checked before indexing.
            if (textObj.extra != null && textObj.extra.kcd.Count > 0)
            {
                adjust = Convert.ToInt64(textObj.extra.kcd[0]);
            }
            else
            {
                adjust = 50000L;
            }
            // The name strings come from FeatureFlags.atbh and the long arguments go to the
            // builder unchanged; this method only assembles them.
            NamedValue[] values = new NamedValue[1]
            {
                new NamedValue(FeatureFlags.atbh(16916), adjust)
            };
            OperationRule[] rules = new OperationRule[1]
            {
                new OperationRule(FeatureFlags.atbh(16928), PropertyKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false)
            };
            StyleRule[] styles = new StyleRule[1]
            {
                new StyleRule(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L)
            };
            PathSegment[] segments = new PathSegment[1];
            // Four point kinds, one move and three lines, go with the eight long values in the
            // segment.
            PointKind[] pointKinds = new PointKind[4]
            {
                PointKind.MoveTo,
                PointKind.LineTo,
                PointKind.LineTo,
                PointKind.LineTo
            };
            segments[0] = new PathSegment(pointKinds, new long[] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329611L, -27273042329610L, -27273042329611L }, 0L, 0L, PathFillMode.Normal, true, true);
            ShapeBuilder builder = new ShapeBuilder(values, rules, null, styles, segments, new PointPair(-27273042329608L, -27273042329609L), new PointPair(-27273042329610L, -27273042329611L));
            // ApplySource is called with RenderQuality.Default before BuildPaths lays the path out
            // over the shape's Left(), Top() and Bounds() size.
            builder.ApplySource(RenderQuality.Default);
            float left = textObj.Left();
            float top = textObj.Top();
            float width = textObj.Bounds().Width;
            float height = textObj.Bounds().Height;
            RectangleF bounds = new RectangleF(left, top, width, height);
            GraphicsPath[] paths = builder.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            // Only the first built path is measured, and its bounds are returned with no stroke
            // allowance.
            return GraphicsHelper.GetBounds(paths[0]);
        }

        /// <summary>
        /// 计算城墙外延矩形区域
        /// </summary>
        /// <param name="textObj">目标对象</param>
        /// <returns>文本外延矩形</returns>
        internal static RectangleF ComputeGlyphBoundsWithPadding(DiagramShape textObj)
        {
            long adjust1 = 0L;
            long adjust2 = 0L;
            if (textObj.extra != null)
            {
                // kcd[0] and kcd[1] are read whenever extra is set; a missing kcd[1] falls back to
                // 50000.
                adjust1 = Convert.ToInt64(textObj.extra.kcd[0]);
                adjust2 = textObj.extra.kcd.Count > 1 ? Convert.ToInt64(textObj.extra.kcd[1]) : 50000L;
            }
            else
            {
                adjust1 = 50000L;
                adjust2 = 50000L;
            }
            // Two adjust values feed the builder, with four operation rules and two style rules;
            // as in ComputeGlyphBounds, names come from FeatureFlags.atbh and the numbers pass
            // through unchanged.
            NamedValue[] values = new NamedValue[2]
            {
                new NamedValue(FeatureFlags.atbh(16936), adjust1),
                new NamedValue(FeatureFlags.atbh(16948), adjust2)
            };
            OperationRule[] rules = new OperationRule[4]
            {
                new OperationRule(FeatureFlags.atbh(16960), PropertyKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
                new OperationRule(FeatureFlags.atbh(16968), PropertyKind.AddDivide, -27273042329612L, -27273042329610L, 2L, false),
                new OperationRule(FeatureFlags.atbh(16976), PropertyKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
                new OperationRule(FeatureFlags.atbh(16984), PropertyKind.AddDivide, -27273042329609L, -27273042329614L, 2L, false)
            };
            StyleRule[] styles = new StyleRule[2]
            {
                new StyleRule(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329615L),
                new StyleRule(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329613L, -27273042329614L)
            };
            PathSegment[] segments = new PathSegment[1];
            // Five point kinds, one move and four lines, go with the ten long values in the
            // segment.
            PointKind[] pointKinds = new PointKind[5]
            {
                PointKind.MoveTo,
                PointKind.LineTo,
                PointKind.LineTo,
                PointKind.LineTo,
                PointKind.LineTo
            };
            segments[0] = new PathSegment(pointKinds, new long[] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329614L, -27273042329610L, -27273042329614L, -27273042329610L, -27273042329611L }, 0L, 0L, PathFillMode.Normal, true, true);
            ShapeBuilder builder = new ShapeBuilder(values, rules, null, styles, segments, new PointPair(-27273042329608L, -27273042329609L), new PointPair(-27273042329610L, -27273042329611L));
            builder.ApplySource(RenderQuality.Default);
            float left = textObj.Left();
            float top = textObj.Top();
            float width = textObj.Bounds().Width;
            float height = textObj.Bounds().Height;
            RectangleF bounds = new RectangleF(left, top, width, height);
            GraphicsPath[] paths = builder.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            // Bounds are taken from the first built path only, before the stroke allowance is
            // added.
            RectangleF result = GraphicsHelper.GetBounds(paths[0]);
            // The stroke allowance is Width() on every side.
            result.Inflate(textObj.Stroke().Width(), textObj.Stroke().Width());
            // The returned rectangle is a new one built from the inflated rectangle's four fields,
            // with the same values.
            return new RectangleF(result.X, result.Y, result.Width, result.Height);
        }

        #endregion

        #endregion
        #endregion

        #endregion
    }
}
