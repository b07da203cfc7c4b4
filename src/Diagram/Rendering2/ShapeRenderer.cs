/*
 * Static helpers that turn shape style data into GDI+ drawing objects, draw shape labels, measure
 * text and work out the rectangles that shapes and connectors cover, arrowheads and outline width
 * included. CreatePen builds dashes and compound stripes, then calls ApplyArrowCaps, which calls
 * SetArrowCap once for each end that has an arrow. DrawLabel sends a label either to
 * DrawTextLayout or to DrawPlainText, and both measure through MeasureText. GetConnectorBounds
 * gathers corner and arrowhead points with GetPerpendicularPoints, then reduces them through
 * ToPointArray and GetBoundingRect. DefaultFont is the only shared state; each other member works
 * on its arguments and returns new objects.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using App.Text;
using Rendering.Text;

namespace Diagram.Rendering2
{
    /// <summary>
    /// CommonDraw: 公共制图函数
    /// </summary>
    internal struct ShapeRenderer
    {
        /// <summary>
        /// 国标缺省字体
        /// </summary>
        internal static System.Drawing.Font DefaultFont = new System.Drawing.Font("isocp", 8f);

        /// <summary>
        /// 返回填充刷
        /// </summary>
        /// <param name="style">填充样式</param>
        /// <param name="Region">区域样式：矩形、椭圆、菱形、任意区域</param>
        /// <returns>画刷</returns>
        internal static System.Drawing.Brush CreatePathBrush(Rendering4.FillStyle style, System.Drawing.Drawing2D.GraphicsPath Region)
        {
            // A default style returns a brush of Color.Empty, whose alpha is 0, so filling with it
            // leaves nothing visible. Every branch returns a new Brush, and the caller owns it and
            // must dispose it.
            if (style.IsDefault)
                return new SolidBrush(Color.Empty);
            Brush brush = null;
            // An effect builds its brush from the path itself. Without an effect the brush is
            // solid in style.BorderColor, not in a separate fill colour.
            if (style.HasEffect())
                brush = style.GetEffect().GetBrush(Region, null, false, 1f);
            else
                brush = new SolidBrush(style.BorderColor);
            return brush;
        }

        /// <summary>
        /// 按系数计算新的填充画刷
        /// </summary>
        /// <param name="style">填充样式</param>
        /// <param name="Region">区域 GraphicsPath</param>
        /// <param name="ratio">比率</param>
        /// <param name="rightOffset">偏移亮度: 正为加亮，负为变暗</param>
        internal static System.Drawing.Brush CreatePathGradientBrush(Rendering4.FillStyle style, System.Drawing.Drawing2D.GraphicsPath Region, float ratio, float rightOffset)
        {
            // Same early exit as CreatePathBrush. Here ratio and rightOffset reach only the effect
            // branch through GetShapeBrush. The plain branch ignores them and gives an unscaled
            // BorderColor brush, unlike CreateRectGradientBrush, which scales the solid colour.
            if (style.IsDefault)
                return new SolidBrush(Color.Empty);

            Brush brush = null;
            if (style.HasEffect())
            {
                brush = style.GetEffect().GetShapeBrush(style, Region, ratio, rightOffset);
            }
            else
            {
                brush = new SolidBrush(style.BorderColor);
            }
            return brush;
        }

        /// <summary>
        /// 返回填充刷
        /// </summary>
        /// <param name="style">填充样式</param>
        /// <param name="Region">区域样式：矩形、椭圆、菱形、任意区域</param>
        /// <returns>画刷</returns>
        internal static System.Drawing.Brush CreateRectBrush(Rendering4.FillStyle style, RectangleF Region)
        {
            // Rectangle form of CreatePathBrush. Effects get the rectangle through GetRectBrush,
            // and plain styles get a solid BorderColor brush.
            if (style.IsDefault)
                return new SolidBrush(Color.Empty);
            Brush brush = null;
            if (style.HasEffect())
                brush = style.GetEffect().GetRectBrush(Region);
            else
                brush = new SolidBrush(style.BorderColor);
            return brush;
        }

        /// <summary>
        /// 按系数计算新的填充画刷
        /// </summary>
        /// <param name="style">填充样式</param>
        /// <param name="Region">区域矩形</param>
        /// <param name="ratio">比率</param>
        /// <param name="rightOffset">偏移亮度: 正为加亮，负为变暗</param>
        internal static System.Drawing.Brush CreateRectGradientBrush(Rendering4.FillStyle style, RectangleF Region, float ratio, float rightOffset)
        {
            // This is the reverse of CreatePathGradientBrush. Effects ignore ratio and rightOffset
            // and get the same brush as CreateRectBrush, while the plain colour goes through
            // ScaleColor.
            if (style.IsDefault)
                return new SolidBrush(Color.Empty);
            Brush brush = null;
            if (style.HasEffect())
            {
                brush = style.GetEffect().GetRectBrush(Region);
            }
            else
            {
                // Example: BorderColor (200,100,50), rightOffset 20, ratio 0.5 becomes
                // (220,120,70) after the offset and (110,60,35) after scaling, with alpha kept.
                brush = new SolidBrush(ScaleColor(style, ratio, rightOffset));
            }
            return brush;
        }

        /// <summary>
        /// 返回轮廓线笔
        /// </summary>
        /// <param name="LooK">线型</param>
        /// <returns>画笔</returns>
        internal static System.Drawing.Pen CreatePen(bhf.LineStyle LooK)
        {
            // Each call returns a new Pen that the caller must dispose. Dash pattern, compound
            // stripes and arrow caps are set in that order, each on the same pen.
            Pen pen = null;
            // A style marked none gets a transparent pen of default width 1 and returns at once,
            // so it never gets dash, compound or arrow settings.
            if (LooK.IsNone())
                return new Pen(Color.Empty);
            // GetWidth's value is cast to float and used as the pen width in drawing units.
            pen = new Pen(LooK.GetColor(), (float)LooK.GetWidth());
            // Dash styles are set only when GetCompoundStyle() reports NotCompound. The compound stripes below
            // come from GetCompoundLines() either way.
            if (LooK.GetCompoundStyle() == sp.CompoundStyleCode.NotCompound)
            {
                // Maps the style's dash codes onto GDI+ dash styles. Several codes share one GDI+
                // style: LongDash, LongDashDotDot and Dot all become Dot, and LongDashDot becomes
                // Solid. Codes not listed keep the Pen's default Solid.
                switch (LooK.GetDashStyle())
                {
                    case anx.DashStyleCode.LongDash:
                        pen.DashStyle = DashStyle.Dot;
                        break;
                    case anx.DashStyleCode.LongDashDotDot:
                        pen.DashStyle = DashStyle.Dot;
                        pen.DashCap = DashCap.Round;
                        break;
                    case anx.DashStyleCode.LongDashDot:
                        pen.DashStyle = DashStyle.Solid;
                        break;
                    case anx.DashStyleCode.Dot:
                        pen.DashStyle = DashStyle.Dot;
                        break;
                    // GDI+ dash pattern entries are multiples of the pen width. On a 2-unit pen,
                    // {4,4} draws 8-unit dashes with 8-unit gaps.
                    case anx.DashStyleCode.SmallDashedLargeDash:
                        pen.DashStyle = DashStyle.Custom;
                        Pen pen2 = pen;
                        float[] array = new float[2];
                        array[0] = 4f;
                        array[1] = 4f;
                        pen2.DashPattern = array;
                        break;
                    // The pattern alternates dash, gap, dot, gap: 4 on, 3 off, 1 on, 3 off, each
                    // in multiples of the pen width.
                    case anx.DashStyleCode.LongDashDotMix:
                        pen.DashStyle = DashStyle.Custom;
                        pen.DashPattern = new float[]
				{
					4f,
					3f,
					1f,
					3f
				};
                        break;
                    case anx.DashStyleCode.Dash:
                        pen.DashStyle = DashStyle.Dash;
                        break;
                    case anx.DashStyleCode.Solid:
                        pen.DashStyle = DashStyle.Solid;
                        break;
                }
            }
            // A CompoundArray holds pairs of start and end fractions across the pen width, and
            // each pair is one painted stripe. Codes not listed leave the pen as a single solid
            // stroke.
            switch (LooK.GetCompoundLines())
            {
                // Stripes 0–1/6, 1/3–2/3 and 5/6–1 give thin, thick, thin. On a 6-unit pen that is
                // 1-unit outer stripes, a 2-unit middle stripe and 1-unit gaps.
                case sp.CompoundStyleCode.ThickBetweenThin:
                    pen.CompoundArray = new float[]
				{
					0f,
					0.16666667f,
					0.33333334f,
					0.6666667f,
					0.8333333f,
					1f
				};
                    break;
                // Stripes 0–0.2 and 0.4–1: on a 10-unit pen, a 2-unit stripe, a 2-unit gap, then a
                // 6-unit stripe.
                case sp.CompoundStyleCode.ThickThin:
                    pen.CompoundArray = new float[]
				{
					0f,
					0.2f,
					0.4f,
					1f
				};
                    break;
                // The mirror of ThickThin: stripes 0–0.6 and 0.8–1, so the thick stripe comes
                // first.
                case sp.CompoundStyleCode.ThinThick:
                    pen.CompoundArray = new float[]
				{
					0f,
					0.6f,
					0.8f,
					1f
				};
                    break;
                // Two equal stripes, 0–1/3 and 2/3–1, with a gap of the same width between them.
                case sp.CompoundStyleCode.DoubleLine:
                    pen.CompoundArray = new float[]
				{
					0f,
					0.33333334f,
					0.6666667f,
					1f
				};
                    break;
            }
            // Arrow caps go on last, after dashes and compound stripes, so they are on the pen
            // that is returned.
            ApplyArrowCaps(pen, LooK);
            return pen;
        }

        /// <summary>
        /// Sets each end on its own; an end whose kind is SNone keeps the pen's default cap. The
        /// length code goes to SetArrowCap's arrowWsizen parameter and the width code to arrowsize.
        /// </summary>
        private static void ApplyArrowCaps(Pen pen, bhf.LineStyle LooK)
        {
            if (LooK.GetStartArrowKind() != cnc.ArrowKind.SNone)
            {
                SetArrowCap(pen, LooK.GetStartArrowKind(), LooK.GetStartArrowLength(), LooK.GetStartArrowWidth(), true, LooK);
            }
            if (LooK.GetEndArrowKind() != cnc.ArrowKind.SNone)
            {
                SetArrowCap(pen, LooK.GetEndArrowKind(), LooK.GetEndArrowLength(), LooK.GetEndArrowWidth(), false, LooK);
            }
        }

        /// <summary>
        /// 绘制文本
        /// </summary>
        /// <param name="g">图形</param>
        /// <param name="lrz">图元</param>
        /// <param name="lr">矩形</param>
        /// <param name="ln">文本</param>
        /// <param name="isY">文字样式</param>
        /// <param name="lt">字体</param>
        /// <param name="lu">颜色</param>
        /// <param name="lv">文字水平对齐方式</param>
        /// <param name="lw">文字垂直对齐方式</param>
        internal static void DrawLabel(Graphics2.RenderContext g, Shape lrz, RectangleF lr, string ln, Fills4.BorderStyle2 isY, System.Drawing.Font lt, Color lu, Shapes8.TextAlignment lv, Shapes8.TextAlignment lw)
        {
            // A shape with one or more connections always takes the layout path, which reads
            // everything from the shape. The ln, isY, lt, lu, lv and lw arguments then go unused.
            if (lrz.GetConnections().Count > 0)
            {
                DrawTextLayout(g, lrz, lr);
                return;
            }
            // Without connections, a null or empty string draws nothing, and no measuring is done.
            if (ln != null && ln != "")
            {
                int lwq = 0;
                // Maps the border style to an angle in degrees for DrawPlainText: VertFareast
                // gives -90, Vert270 gives 90, and all other styles give 0, which draws unrotated.
                switch (isY)
                {
                    default:
                        lwq = 0;
                        break;
                    case Fills4.BorderStyle2.VertFareast:
                        lwq = -90;
                        break;
                    case Fills4.BorderStyle2.Vert270:
                        lwq = 90;
                        break;
                    case Fills4.BorderStyle2.HorzAnticlockwise:
                        lwq = 0;
                        break;
                    case Fills4.BorderStyle2.Stack:
                        lwq = 0;
                        break;
                }
                DrawPlainText(g, lrz, lr, ln, lwq, lt, lu, lv, lw);
                return;
            }
        }

        /// <summary>
        /// Draws connected text through TextLayout4 and takes every layout setting from the shape.
        /// For the two vertical styles it sets a rotation matrix on g first.
        /// </summary>
        private static void DrawTextLayout(Graphics2.RenderContext g, Shape lrz, RectangleF lr)
        {
            TextLayoutOptions lrw = new TextLayoutOptions();
            // Trimming comes from the geometry and the flags from the fill style. Horizontal
            // alignment comes from GetStartArrow and vertical alignment from GetEndArrow, both
            // converted through ToStringAlignment.
            lrw.SetTrimming(lrz.GetGeometry());
            lrw.SetHorizontalAlignment(ToStringAlignment(lrz.GetStartArrow()));
            lrw.SetLayoutFlags(lrz.GetFillStyle());
            lrw.SetVerticalAlignment(ToStringAlignment(lrz.GetEndArrow()));
            SizeF ls;
            // For Vert270 the shape's own text is measured with no width limit. lr is then
            // narrowed to that width, keeping its X, Y and height, so the later rotation turns
            // about the text and not about the whole box.
            if (lrz.GetFillStyle() == Fills4.BorderStyle2.Vert270)
            {
                ls = MeasureText(g, lrz.GetText(), lrz.GetFont(), new SizeF(int.MaxValue, int.MaxValue));
                lr = new RectangleF(lr.X, lr.Y, ls.Width, lr.Height);
            }
            // The layout is built from the possibly narrowed lr, so any later use of lr.Width in
            // this method sees the measured width.
            TextLayout4 lrv = new TextLayout4(lr, lrw, lrz.GetConnections(), lrz.GetFont());
            Shapes8.TextAlignment lum = lrz.GetEndArrow();
            Shapes8.TextAlignment lul = lrz.GetStartArrow();
            // Vert270 rotates by -90 degrees and VertFareast by +90, both about the centre of lr.
            if (lrz.GetFillStyle() == Fills4.BorderStyle2.Vert270 || lrz.GetFillStyle() == Fills4.BorderStyle2.VertFareast)
            {
                float lv = -90f;
                if (lrz.GetFillStyle() == Fills4.BorderStyle2.VertFareast)
                    lv = 90f;
                // The centre is cut to whole units with int casts. All translations below are
                // worked out from this truncated point.
                Point lwr = new Point((int)(lr.Left + lr.Width / 2f), (int)(lr.Top + lr.Height / 2f));
                Matrix lmatrix = new Matrix();
                // Matrix.Translate prepends by default, so each translation below is applied in
                // the text's unrotated frame before the rotation. X offsets move along the line of
                // text and Y offsets across it.
                lmatrix.RotateAt(lv, new PointF((float)lwr.X, (float)lwr.Y));
                // One translation is chosen for each pair of vertical (lum) and horizontal (lul)
                // alignment. Pairs not listed keep the bare rotation. Example for Center/Center:
                // lr.X 0, width 40, shape width 100 gives a centre X of 20 and a Y offset of
                // -(20-50) = 30.
                if (lum == Shapes8.TextAlignment.Center && lul == Shapes8.TextAlignment.Center)
                    lmatrix.Translate(0f, -(lwr.X - lrz.GetWidth() / 2f));
                else if (lum == Shapes8.TextAlignment.Top && lul == Shapes8.TextAlignment.Center)
                    lmatrix.Translate(lr.Height / 2f - lr.Width / 2f, lr.Height / 2f - (lwr.X - lrz.GetWidth() / 2f) - 5f);
                else if (lum == Shapes8.TextAlignment.Top && lul == Shapes8.TextAlignment.Left)
                    lmatrix.Translate(lr.Height / 2f - lr.Width / 4f, lr.Height / 2f - lwr.X - 5f);
                else if (lum == Shapes8.TextAlignment.Top && lul == Shapes8.TextAlignment.Right)
                {
                    // For Top/Right, the sign of the half-width term depends on whether the shape
                    // is wider than lr. The same wider-or-narrower test picks the formula for each
                    // Bottom and Justify pair below.
                    if (lrz.GetWidth() > lr.Width)
                        lmatrix.Translate(lr.Height / 2f - lr.Width / 2f, lrz.GetHeight() / 2f + lrz.GetWidth() / 2f);
                    else
                        lmatrix.Translate(lr.Height / 2f - lr.Width / 2f, lrz.GetHeight() / 2f - lrz.GetWidth() / 2f);
                }
                else if (lum == Shapes8.TextAlignment.Top && lul == Shapes8.TextAlignment.Justify)
                    lmatrix.Translate(lr.Height / 2f - lr.Width / 4f, lr.Height / 2f - lwr.X - 5f);
                else if (lum == Shapes8.TextAlignment.Center && lul == Shapes8.TextAlignment.Left)
                    lmatrix.Translate(0f, -(lwr.X - lr.Left));
                else if (lum == Shapes8.TextAlignment.Center && lul == Shapes8.TextAlignment.Right)
                    lmatrix.Translate(0f, -(lwr.X - lrz.GetWidth() + lr.Left));
                else if (lum == Shapes8.TextAlignment.Center && lul == Shapes8.TextAlignment.Justify)
                    lmatrix.Translate(0f, -(lwr.X - lr.Left));
                else if (lum == Shapes8.TextAlignment.Bottom && lul == Shapes8.TextAlignment.Left)
                {
                    if (lr.Width > lrz.GetWidth())
                        lmatrix.Translate(-(lr.Height / 2f - lr.Width / 2f), -(lr.Height / 2f + lrz.GetWidth()));
                    else
                        lmatrix.Translate(-(lr.Height / 2f - lr.Width / 2f), -(lr.Height / 2f + lr.Width / 2f - lr.Left));
                }
                else if (lum == Shapes8.TextAlignment.Bottom && lul == Shapes8.TextAlignment.Center)
                {
                    if (lr.Width > lrz.GetWidth())
                        lmatrix.Translate(-(lr.Height / 2f - lr.Width / 2f), -(lr.Height / 2f + lrz.GetWidth() / 2f - lr.Left));
                    else
                        lmatrix.Translate(-(lr.Height / 2f - lr.Width / 2f), -(lr.Height / 2f - (lrz.GetWidth() / 2f - lr.Width / 2f) - lr.Left));
                }
                else if (lum == Shapes8.TextAlignment.Bottom && lul == Shapes8.TextAlignment.Right)
                {
                    if (lr.Width > lrz.GetWidth())
                        lmatrix.Translate(-(lr.Height / 2f - lrz.GetWidth()), -(lr.Height / 2f + lrz.GetWidth() / 2f + lr.Left));
                    else
                        lmatrix.Translate(-(lr.Height / 2f - (lrz.GetWidth() - lr.Width + 10f)), -(lr.Height / 2f - lrz.GetWidth() / 2f - lr.Left));
                }
                else if (lum == Shapes8.TextAlignment.Bottom && lul == Shapes8.TextAlignment.Justify)
                {
                    if (lr.Width > lrz.GetWidth())
                        lmatrix.Translate(-(lr.Height / 2f - lr.Width / 2f), -(lr.Height / 2f + lrz.GetWidth()));
                    else
                        lmatrix.Translate(-(lr.Height / 2f - lr.Width / 2f), -(lr.Height / 2f + lr.Width / 2f - lr.Left));
                }
                else if (lum == Shapes8.TextAlignment.Justify && lul == Shapes8.TextAlignment.Left)
                    lmatrix.Translate((float)lwr.X - lr.Height / 2f, (float)lwr.Y - lr.Width / 2f);
                else if (lum == Shapes8.TextAlignment.Justify && lul == Shapes8.TextAlignment.Center)
                {
                    // For Justify/Center with a narrow shape, the offset uses half the shape
                    // width. Otherwise a quarter of the excess width is moved between the two
                    // axes.
                    if (lrz.GetWidth() < lr.Width)
                    {
                        lmatrix.Translate((float)lwr.X - lr.Height / 2f, (float)lwr.Y - lrz.GetWidth() / 2f);
                    }
                    else
                    {
                        // Example: shape width 120 and lr width 80 give num = 10, so the text
                        // moves 10 back along X and 10 forward along Y.
                        float num = (lrz.GetWidth() - lr.Width) / 4f;
                        lmatrix.Translate((float)lwr.X - lr.Height / 2f - num, (float)lwr.Y + num);
                    }
                }
                else if (lum == Shapes8.TextAlignment.Justify && lul == Shapes8.TextAlignment.Right)
                {
                    // For Justify/Right with a shape wider than lr, the whole excess width num2 is
                    // taken off X, not a quarter of it as in the Center case.
                    if (lrz.GetWidth() < lr.Width)
                        lmatrix.Translate((float)lwr.X - lr.Height / 2f, lr.Height / 2f - lr.Width / 2f + lrz.GetWidth() / 2f);
                    else
                    {
                        float num2 = lrz.GetWidth() - lr.Width;
                        lmatrix.Translate((float)lwr.X - lr.Height / 2f - num2, (float)lwr.Y + lrz.GetWidth() / 2f);
                    }
                }
                else if (lum == Shapes8.TextAlignment.Justify && lul == Shapes8.TextAlignment.Justify)
                    lmatrix.Translate((float)lwr.X - lr.Height / 2f, (float)lwr.Y - lr.Width / 2f);
                // The matrix is handed to g before Layout runs. Nothing in this method restores g
                // afterwards.
                g.imethod_58(lmatrix);
            }
            // Runs for every style. Horizontal styles get no matrix from this method, so they lay
            // out in g's current transform.
            lrv.Layout(g);
        }

        /// <summary>
        /// Draws unconnected text. It either stacks it in a narrow column or aligns it with a
        /// StringFormat, then draws it straight or rotated about the centre of lr.
        /// </summary>
        private static void DrawPlainText(Graphics2.RenderContext g, Shape lrz, RectangleF lr, string ln, int isz, System.Drawing.Font lt, Color lu, Shapes8.TextAlignment lv, Shapes8.TextAlignment lw)
        {
            StringFormat lx = new StringFormat(StringFormat.GenericTypographic);
            // lwb is the text's unbounded size. The stack branch estimates its column height from
            // it, and the 90-degree branch uses its width to shift the text.
            SizeF lwb = MeasureText(g, ln, lt, new SizeF(int.MaxValue, int.MaxValue));
            // Stack draws the text in a column 12 units wide, with the column's position picked
            // from the alignment pair. DrawLabel passes only non-empty text, so the division by
            // ln.Length below never divides by zero.
            if (lrz.GetFillStyle() == Fills4.BorderStyle2.Stack)
            {
                float num = 12f;
                int length = ln.Length;
                int num2 = length * 2 - 1;
                // Estimated height of the stack: the average character width times (2n-1).
                // Example: "ABC" 30 wide gives 10 per character and n = 3, so the height is 10 × 5
                // = 50.
                float single = lwb.Width / (float)length * (float)num2;
                // Several X values here use lr.Width (for example lr.Width/2 - 6) and not lr.X, so
                // those positions are measured from 0. The centred-row cases use the estimated
                // height to put the column's middle at lr.Height/2.
                if (lw == Shapes8.TextAlignment.Center && lv == Shapes8.TextAlignment.Center)
                    lr = new RectangleF(lr.Width / 2f - num / 2f, lr.Y, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Top && lv == Shapes8.TextAlignment.Left)
                    lr = new RectangleF(lr.X, lr.Y, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Top && lv == Shapes8.TextAlignment.Center)
                    lr = new RectangleF(lr.Width / 2f - num / 2f, lr.Y, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Top && lv == Shapes8.TextAlignment.Right)
                    lr = new RectangleF(lr.Width - num / 2f, lr.Y, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Top && lv == Shapes8.TextAlignment.Justify)
                    lr = new RectangleF(lr.Width - num, lr.Y, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Center && lv == Shapes8.TextAlignment.Left)
                    lr = new RectangleF(lr.X, lr.Height / 2f - single / 2f, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Center && lv == Shapes8.TextAlignment.Right)
                    lr = new RectangleF(lr.Width - num / 2f, lr.Height / 2f - single / 2f, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Center && lv == Shapes8.TextAlignment.Justify)
                    lr = new RectangleF(lr.Width - num, lr.Height / 2f - single / 2f, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Bottom && lv == Shapes8.TextAlignment.Left)
                    lr = new RectangleF(lr.X, lr.Height / 2f, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Bottom && lv == Shapes8.TextAlignment.Center)
                    lr = new RectangleF(lr.Width / 2f - num / 2f, lr.Height / 2f, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Bottom && lv == Shapes8.TextAlignment.Right)
                    lr = new RectangleF(lr.Width - num / 2f, lr.Height / 2f, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Bottom && lv == Shapes8.TextAlignment.Justify)
                    lr = new RectangleF(lr.Width - num, lr.Height / 2f, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Justify && lv == Shapes8.TextAlignment.Left)
                    lr = new RectangleF(lr.X, lr.Y, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Justify && lv == Shapes8.TextAlignment.Center)
                    lr = new RectangleF(lr.Width / 2f - num / 2f, lr.Y, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Justify && lv == Shapes8.TextAlignment.Right)
                    lr = new RectangleF(lr.Width - num / 2f, lr.Y, num, lr.Height);
                else if (lw == Shapes8.TextAlignment.Justify && lv == Shapes8.TextAlignment.Justify)
                    lr = new RectangleF(lr.Width - num, lr.Y, num, lr.Height);
            }
            else
            {
                // Outside Stack, alignment comes from lv and lw. The Stack branch keeps
                // GenericTypographic's default Near alignment and places the text only through its
                // rectangle.
                lx.Alignment = ToStringAlignment(lv);
                lx.LineAlignment = ToStringAlignment(lw);
            }
            // Only the size of the angle picks the branch. 0 draws straight into lr, 90 uses the
            // quarter-turn branch, and any other size uses the general rotated branch. The sign
            // still sets the turning direction.
            int num3 = Math.Abs(isz);
            double num4;
            SizeF sizeF;
            if (num3 != 0)
            {
                if (num3 != 90)
                {
                    // The diagonal of lr is the longest run a rotated line can have inside the
                    // box, so it is the width limit for a no-wrap measure. Example: 30 by 40 gives
                    // 50.
                    num4 = Math.Sqrt(Math.Pow((double)lr.Width, 2.0) + Math.Pow((double)lr.Height, 2.0));
                    lx.FormatFlags = StringFormatFlags.NoWrap;
                    sizeF = g.MeasureString(ln, lt, (int)num4, lx);
                    // Moves the origin to the centre of lr and turns by -isz, so the text
                    // rectangle can be centred on (0,0).
                    g.TranslateTransform(lr.Left + lr.Width / 2f, lr.Top + lr.Height / 2f);
                    g.RotateTransform((float)(-isz));
                    // The rectangle is centred on the origin, so the text sits at the centre of lr
                    // after the preceding TranslateTransform and RotateTransform calls.
                    RectangleF rectangleF = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
                    g.DrawStringF(ln, lt, new SolidBrush(lu), rectangleF, lx);
                    // Called right after the rotated draw, so the DrawStringF above is the only
                    // drawing done under this Translate/Rotate pair.
                    g.Reset();
                }
                else
                {
                    // Quarter-turn branch. The centre is cut to whole units, and the text box is
                    // rebuilt with its width and height swapped.
                    Point point = new Point((int)(lr.Left + lr.Width / 2f), (int)(lr.Top + lr.Height / 2f));
                    g.TranslateTransform((float)point.X, (float)point.Y);
                    g.RotateTransform((float)(-isz));
                    // After turning, vertical alignment becomes a shift along the turned X axis of
                    // (lr.Height - text width + 10). Top moves forward, Bottom moves back, and
                    // Center and Justify do not move. Example: height 100 and text width 40 give
                    // 70.
                    if (lw != Shapes8.TextAlignment.Bottom)
                    {
                        if (lw == Shapes8.TextAlignment.Top)
                            g.TranslateTransform(lr.Height - lwb.Width + 10f, 0f);
                    }
                    else
                        g.TranslateTransform(-(lr.Height - lwb.Width + 10f), 0f);
                    // The box is centred on the new origin with its sides swapped, because after a
                    // quarter turn the room along the line of text is the original height.
                    lr = new RectangleF(-(lr.Height / 2f), -(lr.Width / 2f), lr.Height, lr.Width);
                    g.DrawStringF(ln, lt, new SolidBrush(lu), lr, lx);
                    g.Reset();
                }
            }
            else
            {
                g.DrawStringF(ln, lt, new SolidBrush(lu), lr, lx);
            }
        }

        /// <summary>
        /// 得到文本水平/垂直对齐方式
        /// </summary>
        /// <param name="Inform">文本水平/垂直对齐方式</param>
        /// <returns>StringAlignment: Near-水平左/垂直上;Center-水平/垂直居中;Far-水平右/垂直下;</returns>
        public static System.Drawing.StringAlignment ToStringAlignment(Shapes8.TextAlignment Inform)
        {
            // The same mapping serves both axes. Center gives Center; Top, Left and any unlisted
            // value such as Justify give Near; Bottom and Right give Far.
            if (Inform == Shapes8.TextAlignment.Center)
                return StringAlignment.Center;
            if (Inform != Shapes8.TextAlignment.Left)
            {
                if (Inform == Shapes8.TextAlignment.Top)
                    return StringAlignment.Near;
                if (Inform == Shapes8.TextAlignment.Bottom || Inform == Shapes8.TextAlignment.Right)
                    return StringAlignment.Far;
                return StringAlignment.Near;
            }
            return StringAlignment.Near;
        }

        /// <summary>
        /// 将浮点数向上取整
        /// </summary>
        /// <param name="Inform">浮点数</param>
        /// <returns>大于或等于 d 且等于数学整数的最小整数</returns>
        internal static int CeilToInt(double Inform)
        {
            // Rounds toward positive infinity before the cast: 2.1 becomes 3, -2.1 becomes -2, and
            // 5.0 stays 5.
            return (int)Math.Ceiling(Inform);
        }

        /// <summary>
        /// 计算字符串的长度
        /// </summary>
        /// <param name="graph">平台</param>
        /// <param name="text">文本</param>
        /// <param name="font">字体</param>
        /// <param name="layoutArea">布局框</param>
        /// <returns>文本长度</returns>
        public static System.Drawing.SizeF MeasureText(Graphics2.RenderContext graph, string text, System.Drawing.Font font, SizeF layoutArea)
        {
            // lwq is the ceiling of the value graph.imethod_0().imethod_2 returns for the font. It
            // is the height returned for empty text, and 1.5 × lwq is the line-height limit used
            // in both branches below.
            int lwq = CeilToInt((double)graph.imethod_0().imethod_2(font));
            // Null or empty text returns a zero width with a height of lwq, and does no regex or
            // bitmap work.
            if (text != null && text.Length != 0)
            {
                // The pattern text comes from atbh(16802). It is tested on the whole string and on
                // its last character, and a match on either sends the text to the extent-based
                // branch below.
                Regex regex = new Regex(Config2.FeatureFlags.atbh(16802));
                if (!regex.IsMatch(text) && !regex.IsMatch(text.Substring(text.Length - 1)))
                {
                    StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
                    // MeasureTrailingSpaces makes trailing blanks count toward the width; GDI+
                    // leaves them out by default.
                    sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                    SizeF sizeF = graph.MeasureString(text, font, layoutArea, sf);
                    bool flag = false;
                    // A height under 1.5 × lwq means one line. The text then gets the atbh(16822)
                    // string appended, the layout gets lwq more width, and the text is measured
                    // again. flag records this for the pixel scan. Example: lwq 12 gives a
                    // threshold of 18, so a height of 14 qualifies.
                    if (sizeF.Height < (float)lwq * 1.5f)
                    {
                        text += Config2.FeatureFlags.atbh(16822);
                        layoutArea.Width += (float)lwq;
                        sizeF = graph.MeasureString(text, font, layoutArea, sf);
                        flag = true;
                    }
                    // The bitmap scan runs only when the measured box is at least 1 unit each way.
                    // Smaller results are returned as GDI+ measured them.
                    int num = CeilToInt((double)sizeF.Height);
                    if (num >= 1 && sizeF.Width >= 1f)
                    {
                        // Only a strip at the right end of the text is drawn: 10% of the measured
                        // width, at least 10 pixels. Example: width 250 gives 25, and width 60
                        // gives 10.
                        int num2 = (int)((double)sizeF.Width * 0.1);
                        if (num2 < 10)
                            num2 = 10;
                        // Each call makes a new bitmap and Graphics. Both are disposed before the
                        // return below.
                        Bitmap bitmap = new Bitmap(num2, num);
                        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
                        float width = (float)CeilToInt((double)sizeF.Width);
                        // In both branches the text is drawn with its right end at the strip's
                        // right edge, by starting at x = num2 - width. Blank columns are then
                        // scanned right to left, and each one takes a pixel off the width.
                        if (!flag)
                        {
                            graphics.Clear(Color.White);
                            // Without the appended suffix, the text is drawn into a rectangle, and
                            // every row of each column is checked for a pixel whose red channel is
                            // not 255.
                            RectangleF layoutRectangle = new RectangleF((float)num2 - width, 0f, width, (float)num);
                            graphics.DrawString(text, font, System.Drawing.Brushes.Black, layoutRectangle, sf);
                            // Each column first takes 1 off the width, and the column holding ink
                            // gives it back. Example: width 100 with columns 9, 8 and 7 blank and
                            // ink in column 6 ends at 97. A fully blank strip ends at width -
                            // num2.
                            for (int i = num2 - 1; i >= 0; i--)
                            {
                                width -= 1f;
                                int j = 0;
                                for (; j < num; j++)
                                {
                                    Color pixel = bitmap.GetPixel(i, j);
                                    if (pixel.R != 255)
                                    {
                                        break;
                                    }
                                }
                                if (j < num)
                                {
                                    width += 1f;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // With the suffix appended, the text is drawn at a point, and only the
                            // row at lwq/2 is checked. The column where ink is found stays
                            // subtracted. Example: width 100 with columns 9 and 8 blank and ink in
                            // 7 ends at 97.
                            graphics.Clear(Color.White);
                            graphics.DrawString(text, font, System.Drawing.Brushes.Black, (float)num2 - width, 0f, sf);
                            for (int k = num2 - 1; k >= 0; k--)
                            {
                                width -= 1f;
                                if (bitmap.GetPixel(k, lwq / 2).R != 255)
                                {
                                    break;
                                }
                            }
                        }
                        // Both GDI+ objects are freed whichever scan branch ran. The null checks
                        // never fail here, because both objects were just created.
                        if (bitmap != null)
                            bitmap.Dispose();
                        if (graphics != null)
                            graphics.Dispose();
                        // Returns the trimmed pixel width with the height rounded up, as in the
                        // example above.
                        return new SizeF(width, (float)num);
                    }
                    // Returned only when the measured height or width was below 1, so the bitmap
                    // scan was skipped.
                    return sizeF;
                }
                else
                {
                    // Text matching the pattern is measured through the context's extent call, at
                    // the origin, with trailing spaces counted.
                    SizeF sizeF2 = graph.GetTextExtentPointW_Ex(text, font, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
                    // An extent taller than 1.5 × lwq is taken as multi-line and returned
                    // unchanged.
                    if (sizeF2.Height > (float)lwq * 1.5f)
                        return sizeF2;
                    // The atbh(16828) string is placed on both sides of the text, and both strings
                    // are measured again through this method. Each recursive call tests its new
                    // string against the pattern.
                    string @string = Config2.FeatureFlags.atbh(16828);
                    string text2 = @string + text + @string;
                    SizeF layoutArea2 = new SizeF(int.MaxValue, int.MaxValue);
                    SizeF sizeF3 = MeasureText(graph, @string, font, layoutArea2);
                    SizeF sizeF4 = MeasureText(graph, text2, font, layoutArea2);
                    float width2;
                    // The text width is the wrapped width minus two marker widths. Example: marker
                    // 8 and wrapped 30 give 14. A result of zero or less falls back to lwq/5, so
                    // lwq 12 gives 2.4.
                    if (sizeF4.Width - 2f * sizeF3.Width > 0f)
                        width2 = sizeF4.Width - 2f * sizeF3.Width;
                    else
                        width2 = (float)lwq / 5f;
                    return new SizeF(width2, sizeF2.Height);
                }
            }
            else
            {
                // Matches the empty-text rule: zero width, one line height.
                return new SizeF(0f, (float)lwq);
            }
        }

        /// <summary>
        /// 得到文本字体尺寸的Y
        /// </summary>
        internal static float GetFontPadding(System.Drawing.Font font)
        {
            // A quarter of the font's size, in the font's own unit: an 8-point font gives 2.
            return (float)(font.Size / 4f);
        }

        /// <summary>
        /// 得到连接线含箭头的矩形范围
        /// </summary>
        /// <param name="tZs">图段矩形</param>
        /// <returns>矩形范围</returns>
        internal static System.Drawing.RectangleF GetConnectorBounds(Shape tZs)
        {
            // Starts from the four corners of the shape's bounds, so the result is never smaller
            // than the shape. A visible outline adds points for each end's arrowhead, and the
            // whole set is reduced to an enclosing integer rectangle.
            bhf.LineStyle LooK = tZs.GetOutlineStyle();
            ArrayList points = new ArrayList();
            points.Add(new PointF(tZs.GetLeft(), tZs.GetTop()));
            points.Add(new PointF(tZs.GetLeft(), tZs.GetBounds().Bottom));
            points.Add(new PointF(tZs.GetBounds().Right, tZs.GetTop()));
            points.Add(new PointF(tZs.GetBounds().Right, tZs.GetBounds().Bottom));
            // A style marked none adds no arrow points, so the result is just the bounds rounded
            // out by GetBoundingRect.
            if (!LooK.IsNone())
            {
                float widt = (float)LooK.GetWidth();
                float asw = 0f;
                float bsR = 0f;
                // bsR comes from the start arrow's width code: 2, 3 or 5 pen widths, or 0 for
                // other codes. asw comes from its length code on the same 2/3/5 scale. Example:
                // width 2 with Medm and Oval gives 6 and 6, and a Line kind adds 4 to each, making
                // 10.
                switch (LooK.GetStartArrowWidth())
                {
                    case bgd.CapSizeCode.Shor_End:
                        bsR = 2f * widt;
                        break;
                    case bgd.CapSizeCode.Medm_End:
                        bsR = 3f * widt;
                        break;
                    case bgd.CapSizeCode.Long_End:
                        bsR = 5f * widt;
                        break;
                }
                switch (LooK.GetStartArrowLength())
                {
                    case btz.ArrowSizeCode.Sq_End:
                        asw = 2f * widt;
                        break;
                    case btz.ArrowSizeCode.Oval_End:
                        asw = 3f * widt;
                        break;
                    case btz.ArrowSizeCode.Round_End:
                        asw = 5f * widt;
                        break;
                }
                // The Line kind gets 2 more pen widths on both sizes, so the open V cap fits
                // inside the box.
                if (LooK.GetStartArrowKind() == cnc.ArrowKind.Line)
                {
                    asw += 2f * widt;
                    bsR += 2f * widt;
                }
                // asz is the length of the shape's diagonal. hwo and hwp are how far bsR reaches
                // along that diagonal in x and in y. Example: 30 by 40 gives asz = 50, and bsR =
                // 10 gives hwo = 6 and hwp = 8. A zero-size shape gives 0/0, which is NaN.
                double asz = Math.Sqrt(Math.Pow((double)tZs.GetWidth(), 2.0) + Math.Pow((double)tZs.GetHeight(), 2.0));
                double hwo = 0.0;
                double hwp = 0.0;
                // Only the three arrow-shaped kinds move the base point in from the corner.
                // Diamond and Circle keep offset 0 here and add a point beyond the corner further
                // down.
                switch (LooK.GetStartArrowKind())
                {
                    case cnc.ArrowKind.OutArrow:
                    case cnc.ArrowKind.InArrow:
                    case cnc.ArrowKind.Line:
                        hwo = tZs.GetWidth() * bsR / asz;
                        hwp = tZs.GetHeight() * bsR / asz;
                        break;
                }
                // index picks the start corner. 1 is (Left,Top), 2 is (Left,Bottom), 3 is
                // (Right,Bottom) and 4 is (Right,Top). lws and lwt move that corner toward the
                // opposite one by (hwo,hwp).
                double lws;
                if (tZs.index != 1)
                    if (tZs.index != 2)
                        lws = (double)tZs.GetBounds().Right - hwo;
                    else
                        lws = (double)tZs.GetLeft() + hwo;
                else
                    lws = (double)tZs.GetLeft() + hwo;
                double lwt;
                if (tZs.index != 1)
                    if (tZs.index != 4)
                        lwt = (double)tZs.GetBounds().Bottom - hwp;
                    else
                        lwt = (double)tZs.GetTop() + hwp;
                else
                    lwt = (double)tZs.GetTop() + hwp;
                double ltu;
                double ltb;
                double ilv;
                double ilz;
                // ltu,ltb is the start corner and ilv,ilz the opposite corner, using the same
                // index rule as above. GetPerpendicularPoints uses the pair to know the direction
                // of the line.
                switch (tZs.index)
                {
                    default:
                        ltu = (double)tZs.GetBounds().X;
                        ltb = (double)tZs.GetBounds().Y;
                        ilv = (double)tZs.GetBounds().Right;
                        ilz = (double)tZs.GetBounds().Bottom;
                        break;
                    case 1:
                        ltu = (double)tZs.GetBounds().X;
                        ltb = (double)tZs.GetBounds().Y;
                        ilv = (double)tZs.GetBounds().Right;
                        ilz = (double)tZs.GetBounds().Bottom;
                        break;
                    case 2:
                        ltu = (double)tZs.GetBounds().X;
                        ltb = (double)tZs.GetBounds().Bottom;
                        ilv = (double)tZs.GetBounds().Right;
                        ilz = (double)tZs.GetBounds().Y;
                        break;
                    case 3:
                        ltu = (double)tZs.GetBounds().Right;
                        ltb = (double)tZs.GetBounds().Bottom;
                        ilv = (double)tZs.GetBounds().X;
                        ilz = (double)tZs.GetBounds().Y;
                        break;
                    case 4:
                        ltu = (double)tZs.GetBounds().Right;
                        ltb = (double)tZs.GetBounds().Y;
                        ilv = (double)tZs.GetBounds().X;
                        ilz = (double)tZs.GetBounds().Bottom;
                        break;
                }
                // With no start arrow, two points half a pen width to each side of the corner mark
                // the stroke's width. Otherwise two points half of asw to each side of the moved
                // base point mark the arrowhead's width.
                double startArrowWidth = (double)asw;
                PointF[] maP;
                if (LooK.GetStartArrowKind() == cnc.ArrowKind.SNone)
                    maP = GetPerpendicularPoints(ltu, ltb, ltu, ltb, (double)widt, ilv, ilz);
                else
                    maP = GetPerpendicularPoints(ltu, ltb, lws, lwt, startArrowWidth, ilv, ilz);
                points.AddRange(maP);
                // A Diamond or Circle start adds one point half of bsR outward, beyond the start
                // corner along the diagonal, because those caps are centred on the line's end and
                // stick out past it.
                if (LooK.GetStartArrowKind() == cnc.ArrowKind.Diamond)
                {
                    double halfLength = (double)bsR / 2.0;
                    hwo = tZs.GetWidth() * halfLength / asz;
                    hwp = tZs.GetHeight() * halfLength / asz;
                    double num;
                    if (tZs.index != 1)
                        if (tZs.index != 2)
                            num = (double)tZs.GetBounds().Right + hwo;
                        else
                            num = (double)tZs.GetLeft() - hwo;
                    else
                        num = (double)tZs.GetLeft() - hwo;
                    double num2;
                    if (tZs.index != 1)
                        if (tZs.index != 4)
                            num2 = (double)tZs.GetBounds().Bottom + hwp;
                        else
                            num2 = (double)tZs.GetTop() - hwp;
                    else
                        num2 = (double)tZs.GetTop() - hwp;
                    points.Add(new PointF((float)num, (float)num2));
                }
                else
                {
                    if (LooK.GetStartArrowKind() == cnc.ArrowKind.Circle)
                    {
                        double halfLength = (double)bsR / 2.0;
                        hwo = tZs.GetWidth() * halfLength / asz;
                        hwp = tZs.GetHeight() * halfLength / asz;
                        double num3;
                        if (tZs.index != 1)
                            if (tZs.index != 2)
                                num3 = (double)tZs.GetBounds().Right + hwo;
                            else
                                num3 = (double)tZs.GetLeft() - hwo;
                        else
                            num3 = (double)tZs.GetLeft() - hwo;
                        double num4;
                        if (tZs.index != 1)
                            if (tZs.index != 4)
                                num4 = (double)tZs.GetBounds().Bottom + hwp;
                            else
                                num4 = (double)tZs.GetTop() - hwp;
                        else
                            num4 = (double)tZs.GetTop() - hwp;
                        points.Add(new PointF((float)num3, (float)num4));
                    }
                }

                // The end arrow repeats the start logic with iby for width and exz for length, on
                // the same 2/3/5 scale, plus 2 pen widths for Line.
                float exz = 0f;
                float iby = 0f;
                switch (LooK.GetEndArrowWidth())
                {
                    case bgd.CapSizeCode.Shor_End:
                        iby = 2f * widt;
                        break;
                    case bgd.CapSizeCode.Medm_End:
                        iby = 3f * widt;
                        break;
                    case bgd.CapSizeCode.Long_End:
                        iby = 5f * widt;
                        break;
                }
                switch (LooK.GetEndArrowLength())
                {
                    case btz.ArrowSizeCode.Sq_End:
                        exz = 2f * widt;
                        break;
                    case btz.ArrowSizeCode.Oval_End:
                        exz = 3f * widt;
                        break;
                    case btz.ArrowSizeCode.Round_End:
                        exz = 5f * widt;
                        break;
                }
                if (LooK.GetEndArrowKind() == cnc.ArrowKind.Line)
                {
                    exz += 2f * widt;
                    iby += 2f * widt;
                }
                // Same diagonal as asz. hwo_2 and hwp_2 move the end corner inward for the three
                // arrow-shaped kinds only.
                double xrange = Math.Sqrt(Math.Pow((double)tZs.GetWidth(), 2.0) + Math.Pow((double)tZs.GetHeight(), 2.0));
                double hwo_2 = 0.0;
                double hwp_2 = 0.0;
                switch (LooK.GetEndArrowKind())
                {
                    case cnc.ArrowKind.OutArrow:
                    case cnc.ArrowKind.InArrow:
                    case cnc.ArrowKind.Line:
                        hwo_2 = tZs.GetWidth() * iby / xrange;
                        hwp_2 = tZs.GetHeight() * iby / xrange;
                        break;
                }
                // The end corner is the one opposite the start: index 1 ends at (Right,Bottom), 2
                // at (Right,Top), 3 at (Left,Top) and 4 at (Left,Bottom). ltv and ltc move it
                // inward.
                double ltv;
                if (tZs.index != 3)
                    if (tZs.index != 4)
                        ltv = (double)tZs.GetBounds().Right - hwo_2;
                    else
                        ltv = (double)tZs.GetLeft() + hwo_2;
                else
                    ltv = (double)tZs.GetLeft() + hwo_2;
                double ltc;
                if (tZs.index != 3)
                    if (tZs.index != 2)
                        ltc = (double)tZs.GetBounds().Bottom - hwp_2;
                    else
                        ltc = (double)tZs.GetTop() + hwp_2;
                else
                    ltc = (double)tZs.GetTop() + hwp_2;
                double ltu_2;
                double ltb_2;
                double ilv_2;
                double ilz_2;
                // ltu_2,ltb_2 is the end corner and ilv_2,ilz_2 the start corner, so the
                // perpendicular at the end is taken along the same line.
                switch (tZs.index)
                {
                    default:
                        ltu_2 = (double)tZs.GetLeft();
                        ltb_2 = (double)tZs.GetTop();
                        ilv_2 = (double)tZs.GetBounds().Right;
                        ilz_2 = (double)tZs.GetBounds().Bottom;
                        break;
                    case 1:
                        ltu_2 = (double)tZs.GetBounds().Right;
                        ltb_2 = (double)tZs.GetBounds().Bottom;
                        ilv_2 = (double)tZs.GetLeft();
                        ilz_2 = (double)tZs.GetTop();
                        break;
                    case 2:
                        ltu_2 = (double)tZs.GetBounds().Right;
                        ltb_2 = (double)tZs.GetTop();
                        ilv_2 = (double)tZs.GetLeft();
                        ilz_2 = (double)tZs.GetBounds().Bottom;
                        break;
                    case 3:
                        ltu_2 = (double)tZs.GetLeft();
                        ltb_2 = (double)tZs.GetTop();
                        ilv_2 = (double)tZs.GetBounds().Right;
                        ilz_2 = (double)tZs.GetBounds().Bottom;
                        break;
                    case 4:
                        ltu_2 = (double)tZs.GetLeft();
                        ltb_2 = (double)tZs.GetBounds().Bottom;
                        ilv_2 = (double)tZs.GetBounds().Right;
                        ilz_2 = (double)tZs.GetTop();
                        break;
                }
                // As at the start: no arrow gives pen-width points at the corner, and an arrow
                // gives points half of exz to each side of the moved end point.
                double endArrowWidth = exz;
                PointF[] texArr;
                if (LooK.GetEndArrowKind() == cnc.ArrowKind.SNone)
                    texArr = GetPerpendicularPoints(ltu_2, ltb_2, ltu_2, ltb_2, (double)widt, ilv_2, ilz_2);
                else
                    texArr = GetPerpendicularPoints(ltu_2, ltb_2, ltv, ltc, endArrowWidth, ilv_2, ilz_2);
                points.AddRange(texArr);
                // A Diamond end adds the point half of iby beyond the end corner.
                if (LooK.GetEndArrowKind() == cnc.ArrowKind.Diamond)
                {
                    double halfLength = (double)iby / 2.0;
                    hwo_2 = tZs.GetWidth() * halfLength / xrange;
                    hwp_2 = tZs.GetHeight() * halfLength / xrange;
                    double tipX;
                    if (tZs.index != 3)
                        if (tZs.index != 4)
                            tipX = (double)tZs.GetBounds().Right + hwo_2;
                        else
                            tipX = (double)tZs.GetLeft() - hwo_2;
                    else
                        tipX = (double)tZs.GetLeft() - hwo_2;
                    double tipY;
                    if (tZs.index != 3)
                        if (tZs.index != 2)
                            tipY = (double)tZs.GetBounds().Bottom + hwp_2;
                        else
                            tipY = (double)tZs.GetTop() - hwp_2;
                    else
                        tipY = (double)tZs.GetTop() - hwp_2;
                    points.Add(new PointF((float)tipX, (float)tipY));
                }
                else if (LooK.GetEndArrowKind() == cnc.ArrowKind.Circle)
                {
                    double halfLength = (double)iby / 2.0;
                    hwo_2 = tZs.GetWidth() * halfLength / xrange;
                    hwp_2 = tZs.GetHeight() * halfLength / xrange;
                    double tipX;
                    if (tZs.index != 3)
                        if (tZs.index != 4)
                            tipX = (double)tZs.GetBounds().Right + hwo_2;
                        else
                            tipX = (double)tZs.GetLeft() - hwo_2;
                    else
                        tipX = (double)tZs.GetLeft() - hwo_2;
                    double tipY;
                    if (tZs.index != 3)
                        if (tZs.index != 2)
                            tipY = (double)tZs.GetBounds().Bottom + hwp_2;
                        else
                            tipY = (double)tZs.GetTop() - hwp_2;
                    else
                        tipY = (double)tZs.GetTop() - hwp_2;
                    points.Add(new PointF((float)tipX, (float)tipY));
                    // A Circle end also adds four points around the end corner, ±iby/2 in x and
                    // ±exz/2 in y, so that the circle's axis-aligned extent is covered.
                    points.Add(new PointF((float)(ltu_2 - iby / 2f), (float)ltb_2));
                    points.Add(new PointF((float)(ltu_2 + iby / 2f), (float)ltb_2));
                    points.Add(new PointF((float)ltu_2, (float)(ltb_2 - exz / 2f)));
                    points.Add(new PointF((float)ltu_2, (float)(ltb_2 + exz / 2f)));
                }
            }
            // ToPointArray drops nulls and unboxes the points. GetBoundingRect then rounds the box
            // out to whole units.
            return GetBoundingRect(ToPointArray(points));
        }

        /// <summary>
        /// 求箭头的直线
        /// </summary>
        /// <param name="x1">画笔开始点X</param>
        /// <param name="y1">画笔开始点Y</param>
        /// <param name="x2">箭头中点X</param>
        /// <param name="y2">箭头中点Y</param>
        /// <param name="wrange">箭头长度</param>
        /// <param name="x3">画笔收笔点X</param>
        /// <param name="y3">画笔收笔点Y</param>
        /// <returns>箭头两侧的端点</returns>
        private static System.Drawing.PointF[] GetPerpendicularPoints(double x1, double y1, double x2, double y2, double wrange, double x3, double y3)
        {
            // Returns the two points at a distance of wrange/2 on either side of (x2,y2), on the
            // line through it that is perpendicular to the line from (x1,y1) to (x3,y3).
            PointF[] arrowPts;
            // A horizontal line has a vertical perpendicular, so the points differ only in y. This
            // test comes first, so a zero-length line (both ends the same) also lands here.
            if (y3 == y1)
            {
                arrowPts = new PointF[2];
                arrowPts[0] = new PointF((float)x2, (float)((double)y2 - wrange / 2.0));
                arrowPts[1] = new PointF((float)x2, (float)((double)y2 + wrange / 2.0));
                return arrowPts;
            }
            else
            {
                // A vertical line has a horizontal perpendicular, so the points differ only in x.
                // Doing this before the slope step avoids dividing by zero.
                if (x3 == x1)
                {
                    arrowPts = new PointF[2];
                    arrowPts[0] = new PointF((float)((double)x2 - wrange / 2.0), (float)y2);
                    arrowPts[1] = new PointF((float)((double)x2 + wrange / 2.0), (float)y2);
                    return arrowPts;
                }
                else
                {
                    // The perpendicular y = m'x + c, with m' = -1/m, is put into the circle of
                    // radius wrange/2 about (x2,y2). That gives a quadratic in x with a = 1 + m'²,
                    // b = 2m'c - 2x2 - 2y2·m' and constant num6.
                    double num = (double)((y3 - y1) / (x3 - x1));
                    double num2 = -1.0 / num;
                    double num3 = (double)y2 - num2 * (double)x2;
                    double num4 = 1.0 + num2 * num2;
                    double num5 = 2.0 * num2 * num3 - 2.0 * (double)x2 - 2.0 * (double)y2 * num2;
                    double num6 = (double)x2 * (double)x2 + (double)y2 * (double)y2 + num3 * num3 - (wrange / 2.0) * (wrange / 2.0) - 2.0 * (double)y2 * num3;
                    // Example: the line from (0,0) to (10,10), point (3,3) and wrange 4 give m' =
                    // -1, c = 6, a = 2, b = -12 and num6 = 14. The roots are x = 1.586 and 4.414,
                    // with y = 4.414 and 1.586, each 2 units from (3,3).
                    double num7 = (-num5 - Math.Sqrt(num5 * num5 - 4.0 * num4 * num6)) / (2.0 * num4);
                    double num8 = (-num5 + Math.Sqrt(num5 * num5 - 4.0 * num4 * num6)) / (2.0 * num4);
                    double num9 = num2 * num7 + num3;
                    double num10 = num2 * num8 + num3;
                    PointF[] result = new PointF[]
				{
					new PointF((float)num7, (float)num9),
					new PointF((float)num8, (float)num10)
				};
                    return result;
                }
            }
        }

        /// <summary>
        /// 求点数组的矩形
        /// </summary>
        /// <param name="PointList">点数组</param>
        /// <returns>矩形</returns>
        internal static System.Drawing.RectangleF GetBoundingRect(PointF[] PointList)
        {
            // x and y hold the minimum X and Y, while left and top hold the maximum X and Y. An
            // empty array keeps all four at 0 and returns (0,0,1,1).
            float x = 0f;
            float left = 0f;
            float y = 0f;
            float top = 0f;
            if (PointList.Length > 0)
            {
                x = PointList[0].X;
                left = PointList[0].X;
                y = PointList[0].Y;
                top = PointList[0].Y;
            }
            for (int i = 1; i < PointList.Length; i++)
            {
                PointF pointF = PointList[i];
                // Any point after the first that is exactly (0,0) is skipped, because it equals
                // PointF.Empty. The first point is always used.
                if (pointF == PointF.Empty)
                    continue;
                if (pointF.X < x)
                    x = pointF.X;
                if (pointF.X > left)
                    left = pointF.X;
                if (pointF.Y < y)
                    y = pointF.Y;
                if (pointF.Y > top)
                    top = pointF.Y;
            }
            // The minimums are cut to whole numbers by int casts, and the sizes are rounded up
            // from those cut edges. Example: points (2.7,3.2) and (10.1,8.9) give (2,3,9,6).
            float num = (float)((int)x);
            float num2 = (float)((int)y);
            // A zero size becomes 1, so a single point or a degenerate line still gives a
            // rectangle at least one unit wide and high.
            float num3 = (float)((int)Math.Ceiling((double)(left - num)));
            if (num3 == 0f)
                num3 = 1f;
            float num4 = (float)((int)Math.Ceiling((double)(top - num2)));
            if (num4 == 0f)
                num4 = 1f;
            return new RectangleF(num, num2, num3, num4);
        }

        /// <summary>
        /// ArrayList转换为点数组
        /// </summary>
        /// <param name="PointList">ArrayList</param>
        /// <returns>点数组</returns>
        internal static PointF[] ToPointArray(ArrayList PointList)
        {
            // Removes nulls from the caller's own list, so the list is changed. i steps back after
            // each removal, so the entry that moves into that slot is also checked.
            for (int i = 0; i < PointList.Count; i++)
            {
                if (PointList[i] == null)
                {
                    PointList.RemoveAt(i);
                    i--;
                }
            }
            // Every entry left is unboxed to PointF. Any other type throws InvalidCastException.
            PointF[] array = new PointF[PointList.Count];
            for (int j = 0; j < PointList.Count; j++)
            {
                array[j] = (PointF)PointList[j];
            }
            return array;
        }

        /// <summary>
        /// 得到自选图形旋转后的范围
        /// </summary>
        internal static RectangleF GetRotatedBounds(Shape tZs)
        {
            // Reads two numeric options by id, 327 into WI and 328 into HI, and turns each into a
            // length as a fraction of 21600 of the shape's width or height. Either value may be
            // negative.
            float deltaOW = 0f;
            float deltaWH = 0f;
            float WI = 1111f;
            float HI = 26041f;
            // Options with other ids are ignored. If an id is missing, WI or HI keeps its starting
            // value of 1111 or 26041.
            ArrayList WHI = tZs.selection.iil;
            if (WHI.Count > 0)
            {
                foreach (ayg.ShapeOption de in WHI)
                {
                    if (de.GetId() == 327)
                        WI = Convert.ToSingle(de.GetValue());
                    if (de.GetId() == 328)
                        HI = Convert.ToSingle(de.GetValue());
                }
                // Example: width 100 with WI 1111 gives deltaOW = 5.14, and height 50 with HI
                // 26041 gives deltaWH = 60.28.
                deltaOW = Math.Abs((float)tZs.GetWidth() * (WI / 21600f));
                deltaWH = Math.Abs((float)tZs.GetHeight() * (HI / 21600f));
            }
            else
            {
                // With no options, the fixed multipliers equal 1111/21600 and 26041/21600, so the
                // result matches a list holding those two values.
                WI = 1111f;
                HI = 26041f;
                deltaOW = Math.Abs((float)tZs.GetWidth() * 0.0514351838f);
                deltaWH = Math.Abs((float)tZs.GetHeight() * 1.20560181f);
            }
            RectangleF RF = default(RectangleF);
            // With both values positive, each side takes whichever is larger, the offset or the
            // shape's own size. If an offset exactly equals the shape's width or height, none of
            // the four tests match, and RF stays all zeros before Inflate.
            if (WI > 0f && HI > 0f)
            {
                if (deltaOW > (float)tZs.GetWidth() && deltaWH > (float)tZs.GetHeight())
                    RF = new RectangleF(tZs.GetLeft(), tZs.GetTop(), deltaOW, deltaWH);
                else if (deltaOW > (float)tZs.GetWidth() && deltaWH < (float)tZs.GetHeight())
                    RF = new RectangleF(tZs.GetLeft(), tZs.GetTop(), deltaOW, tZs.GetBounds().Height);
                else if (deltaOW < (float)tZs.GetWidth() && deltaWH > (float)tZs.GetHeight())
                {
                    RF = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width, deltaWH);
                }
                else if (deltaOW < (float)tZs.GetWidth() && deltaWH < (float)tZs.GetHeight())
                {
                    RF = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width, tZs.GetBounds().Height);
                }
            }
            else if (WI < 0f && HI > 0f)
            {
                // A negative WI adds the offset and one extra unit to the width, and the height
                // takes the larger of the offset and the shape's height. The following branches
                // likewise add the offsets to both sides or to the height.
                if (deltaWH > (float)tZs.GetHeight())
                    RF = new RectangleF(tZs.GetLeft(), tZs.GetTop(), deltaOW + (float)tZs.GetBounds().Width + 1f, deltaWH);
                else
                    RF = new RectangleF(tZs.GetLeft(), tZs.GetTop(), deltaOW + (float)tZs.GetBounds().Width + 1f, tZs.GetBounds().Height);
            }
            else if (WI < 0f && HI < 0f)
                RF = new RectangleF(tZs.GetLeft(), tZs.GetTop(), deltaOW + (float)tZs.GetBounds().Width + 1f, deltaWH + (float)tZs.GetBounds().Height);
            else if (deltaOW > (float)tZs.GetWidth())
                RF = new RectangleF(tZs.GetLeft(), tZs.GetTop(), deltaOW, deltaWH + (float)tZs.GetBounds().Height + 1f);
            else
                RF = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width, deltaWH + (float)tZs.GetBounds().Height + 1f);

            // Inflate grows each side by the outline width, so the total width and height grow by
            // twice that. Example: an outline of 1 moves X back by 1 and adds 2 to the width.
            RF.Inflate((float)tZs.GetOutlineStyle().GetWidth(), (float)tZs.GetOutlineStyle().GetWidth());
            return RF;
        }

        /// <summary>
        /// 按系数计算新的颜色
        /// </summary>
        /// <param name="style">填充样式</param>
        /// <param name="ratio">系数</param>
        /// <param name="rightOffset">偏移亮度: 正为加亮，负为变暗</param>
        private static System.Drawing.Color ScaleColor(Rendering4.FillStyle style, float ratio, float rightOffset)
        {
            // Adds the offset, clamps each channel to 0–255, then multiplies by ratio. Alpha is
            // kept. The result goes to Color.FromArgb, which throws on channels outside 0–255, so
            // ratio must keep clamped channels in range.
            Color color = style.BorderColor;
            float A = (float)color.A;
            // rightOffset is cut to a whole number before it is added: 20.9 adds 20, and -3.7
            // subtracts 3.
            float R = (float)color.R + (int)rightOffset;
            R = (float)(Math.Max(0f, Math.Min(R, 255f)) * ratio);
            float G = (float)color.G + (int)rightOffset;
            G = (float)(Math.Max(0f, Math.Min(G, 255f)) * ratio);
            float B = (float)color.B + (int)rightOffset;
            B = (float)(Math.Max(0f, Math.Min(B, 255f)) * ratio);
            return Color.FromArgb((int)A, (int)R, (int)G, (int)B);
        }

        /// <summary>
        /// 设置自定义形状及外形大小
        /// </summary>
        /// <param name="TheBeginCap">画笔</param>
        /// <param name="arrowStyle">箭头样式</param>
        /// <param name="arrowWsizen">箭头宽度尺寸</param>
        /// <param name="arrowsize">箭头大小</param>
        /// <param name="IsBegin">是否起始箭头</param>
        /// <param name="LooK">线型</param>
        private static void SetArrowCap(Pen TheBeginCap, cnc.ArrowKind arrowStyle, btz.ArrowSizeCode arrowWsizen, bgd.CapSizeCode arrowsize, bool IsBegin, bhf.LineStyle LooK)
        {
            // Picks width and height values for the cap. Pens of width 1 or less use per-kind
            // tables, and thicker pens use 3 or 5. AdjustableArrowCap sizes in GDI+ are multiples
            // of the pen width, so thick pens need smaller factors.
            float arrowWidth = 0f;
            float arrowHeight = 0f;
            // With a thin pen, the length code gives a width of 4 for every listed kind, or 8 for
            // Line, whichever of the three codes is set.
            if (LooK.GetWidth() <= 1f)
            {
                if (arrowWsizen == btz.ArrowSizeCode.Sq_End)
                {
                    switch (arrowStyle)
                    {
                        case cnc.ArrowKind.OutArrow:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.InArrow:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Diamond:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Circle:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Line:
                            arrowWidth = 8f;
                            break;
                    }
                }
                else if (arrowWsizen == btz.ArrowSizeCode.Oval_End)
                {
                    switch (arrowStyle)
                    {
                        case cnc.ArrowKind.OutArrow:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.InArrow:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Diamond:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Circle:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Line:
                            arrowWidth = 8f;
                            break;
                    }
                }
                else
                {
                    switch (arrowStyle)
                    {
                        case cnc.ArrowKind.OutArrow:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.InArrow:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Diamond:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Circle:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Line:
                            arrowWidth = 8f;
                            break;
                    }
                }
                if (arrowsize == bgd.CapSizeCode.Shor_End)
                {
                    switch (arrowStyle)
                    {
                        case cnc.ArrowKind.OutArrow:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.InArrow:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Diamond:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Circle:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Line:
                            arrowHeight = 8f;
                            break;
                    }
                }
                else if (arrowsize == bgd.CapSizeCode.Medm_End)
                {
                    switch (arrowStyle)
                    {
                        case cnc.ArrowKind.OutArrow:
                            arrowHeight = 6f;
                            break;
                        case cnc.ArrowKind.InArrow:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Diamond:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Circle:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Line:
                            arrowHeight = 10f;
                            break;
                    }
                }
                else
                {
                    switch (arrowStyle)
                    {
                        case cnc.ArrowKind.OutArrow:
                            arrowHeight = 6f;
                            break;
                        case cnc.ArrowKind.InArrow:
                            arrowHeight = 6f;
                            break;
                        case cnc.ArrowKind.Diamond:
                            arrowHeight = 6f;
                            break;
                        case cnc.ArrowKind.Circle:
                            arrowHeight = 6f;
                            break;
                        case cnc.ArrowKind.Line:
                            arrowHeight = 10f;
                            break;
                    }
                }
            }
            else
            {
                // For pens wider than 1, Sq and Oval give 3 and anything else gives 5. The width
                // code follows the same rule for the height.
                if (arrowWsizen == btz.ArrowSizeCode.Sq_End)
                    arrowWidth = 3f;
                else if (arrowWsizen == btz.ArrowSizeCode.Oval_End)
                    arrowWidth = 3f;
                else
                    arrowWidth = 5f;
                if (arrowsize == bgd.CapSizeCode.Shor_End)
                    arrowHeight = 3f;
                else if (arrowsize == bgd.CapSizeCode.Medm_End)
                    arrowHeight = 3f;
                else
                    arrowHeight = 5f;
            }
            // Each kind builds a new cap object and sets it as the pen's start or end cap, as
            // IsBegin says. Kinds not listed, such as SNone, leave the pen unchanged.
            switch (arrowStyle)
            {
                case cnc.ArrowKind.OutArrow:
                    {
                        // AdjustableArrowCap is filled by default, so OutArrow draws a solid
                        // triangle with the size chosen above.
                        AdjustableArrowCap adjustableArrowCap = new AdjustableArrowCap(arrowWidth, arrowHeight);
                        if (IsBegin)
                            TheBeginCap.CustomStartCap = adjustableArrowCap;
                        else
                            TheBeginCap.CustomEndCap = adjustableArrowCap;
                        break;
                    }
                case cnc.ArrowKind.InArrow:
                    {
                        AdjustableArrowCap adjustableArrowCap2 = new AdjustableArrowCap(arrowWidth, arrowHeight);
                        // A MiddleInset of 0.9 pulls the base's middle almost up to the tip, so
                        // InArrow gives a narrow notched arrowhead and not a full triangle.
                        adjustableArrowCap2.MiddleInset = 0.9f;
                        if (IsBegin)
                            TheBeginCap.CustomStartCap = adjustableArrowCap2;
                        else
                            TheBeginCap.CustomEndCap = adjustableArrowCap2;
                        break;
                    }
                case cnc.ArrowKind.Diamond:
                    {
                        // Four points ±w/2 along x and ±h/2 along y around the line end form a
                        // diamond centred on the end. It is passed as the fill path.
                        GraphicsPath diamondPath = new GraphicsPath();
                        PointF[] diamond = new PointF[4];
                        diamond[0] = new PointF(-arrowWidth / 2f, 0f);
                        diamond[1] = new PointF(0f, -arrowHeight / 2f);
                        diamond[2] = new PointF(arrowWidth / 2f, 0f);
                        diamond[3] = new PointF(0f, arrowHeight / 2f);
                        diamondPath.AddPolygon(diamond);
                        // The path goes in as the fill argument with a null stroke, so the diamond
                        // is drawn filled.
                        CustomLineCap diamondCap = new CustomLineCap(diamondPath, null);
                        if (IsBegin)
                            TheBeginCap.CustomStartCap = diamondCap;
                        else
                            TheBeginCap.CustomEndCap = diamondCap;
                        break;
                    }
                case cnc.ArrowKind.Circle:
                    {
                        // The ellipse is centred on the line end in the same way as the diamond,
                        // and is also used as a fill path.
                        GraphicsPath graphicsPath = new GraphicsPath();
                        RectangleF rect = new RectangleF(-arrowWidth / 2f, -arrowHeight / 2f, arrowWidth, arrowHeight);
                        graphicsPath.AddEllipse(rect);
                        CustomLineCap customLineCap = new CustomLineCap(graphicsPath, null);
                        if (IsBegin)
                            TheBeginCap.CustomStartCap = customLineCap;
                        else
                            TheBeginCap.CustomEndCap = customLineCap;
                        break;
                    }
                case cnc.ArrowKind.Line:
                    // Adding half a unit to both sizes makes the open arrow a little larger.
                    // Example: a thin pen with Sq and Medm gives 8.5 by 10.5.
                    arrowWidth += 0.5f;
                    arrowHeight += 0.5f;
                    GraphicsPath graphicsPath2 = new GraphicsPath();
                    // Two strokes run from (±w/2, -h) to the tip at (0,0), forming an open V.
                    graphicsPath2.AddLine(new PointF(arrowWidth / 2f, -arrowHeight), new PointF(0f, 0f));
                    graphicsPath2.AddLine(new PointF(-arrowWidth / 2f, -arrowHeight), new PointF(0f, 0f));
                    // The path goes in as the stroke argument with a null fill, so the V is drawn
                    // as lines in the pen's own width. Round joins and round ends smooth its
                    // corners.
                    CustomLineCap customLineCap2 = new CustomLineCap(null, graphicsPath2);
                    customLineCap2.BaseCap = LineCap.Flat;
                    customLineCap2.StrokeJoin = LineJoin.Round;
                    customLineCap2.SetStrokeCaps(LineCap.Round, LineCap.Round);
                    if (IsBegin)
                        TheBeginCap.CustomStartCap = customLineCap2;
                    else
                        TheBeginCap.CustomEndCap = customLineCap2;
                    break;
            }
        }

        /// <summary>
        /// 返回自选图形的旋转后的矩形范围,结果大得多
        /// </summary>
        /// <param name="tZs">图段数据</param>
        /// <returns>范围</returns>
        internal static RectangleF GetPaddedBounds(Shape tZs)
        {
            // Returns the shape's bounds padded for one arrow kind. Every case does its work only
            // when the outline width is 1 or less, so thicker outlines return the empty default
            // rectangle (0,0,0,0).
            RectangleF rect = default(RectangleF);
            bool isbegin = false;
            bool isend = false;
            cnc.ArrowKind arrowStyle = cnc.ArrowKind.OutArrow;
            // If both ends have arrows, the end kind set below replaces the start kind. With no
            // arrows, arrowStyle stays OutArrow and both flags stay false.
            if (tZs.GetOutlineStyle().GetStartArrowKind() != cnc.ArrowKind.SNone)
            {
                arrowStyle = tZs.GetOutlineStyle().GetStartArrowKind();
                isbegin = true;
            }
            if (tZs.GetOutlineStyle().GetEndArrowKind() != cnc.ArrowKind.SNone)
            {
                arrowStyle = tZs.GetOutlineStyle().GetEndArrowKind();
                isend = true;
            }
            // In each case, nearly flat bounds (height ≤ pen width) get a fixed height and extra
            // width. Nearly upright bounds get a fixed width and extra height. Other bounds are
            // padded as each case decides.
            switch (arrowStyle)
            {
                case cnc.ArrowKind.Diamond:
                    // Diamond and Circle use a fixed size of 12 pen widths and add 5 pen widths of
                    // length for each end with an arrow. Example: pen width 1, both ends, bounds
                    // 100 by 0.5 give 110 by 12.
                    if (tZs.GetOutlineStyle().GetWidth() <= 1f)
                    {
                        if (tZs.GetBounds().Height <= tZs.GetOutlineStyle().GetWidth())
                        {
                            float num = 12f * tZs.GetOutlineStyle().GetWidth();
                            if (isbegin && isend)
                            {
                                rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + tZs.GetOutlineStyle().GetWidth() * 5f * 2f, num);
                            }
                            else
                            {
                                rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + tZs.GetOutlineStyle().GetWidth() * 5f, num);
                            }
                        }
                        else
                        {
                            if (tZs.GetBounds().Width <= tZs.GetOutlineStyle().GetWidth())
                            {
                                float num2 = 12f * tZs.GetOutlineStyle().GetWidth();
                                if (isbegin && isend)
                                {
                                    rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), num2, tZs.GetBounds().Height + 5f * tZs.GetOutlineStyle().GetWidth() * 2f);
                                }
                                else
                                {
                                    rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), num2, tZs.GetBounds().Height + 5f * tZs.GetOutlineStyle().GetWidth());
                                }
                            }
                            else
                            {
                                // Diamond pads both axes by 4 pen widths on each side. Circle does
                                // the same with 5.
                                rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + 2f * (4f * tZs.GetOutlineStyle().GetWidth()), tZs.GetBounds().Height + 2f * (4f * tZs.GetOutlineStyle().GetWidth()));
                            }
                        }
                    }
                    break;
                case cnc.ArrowKind.Circle:
                    if (tZs.GetOutlineStyle().GetWidth() <= 1f)
                    {
                        if (tZs.GetBounds().Height <= tZs.GetOutlineStyle().GetWidth())
                        {
                            float num3 = 12f * tZs.GetOutlineStyle().GetWidth();
                            if (isbegin && isend)
                            {
                                rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + tZs.GetOutlineStyle().GetWidth() * 5f * 2f, num3);
                            }
                            else
                            {
                                rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + tZs.GetOutlineStyle().GetWidth() * 5f, num3);
                            }
                        }
                        else
                        {
                            if (tZs.GetBounds().Width <= tZs.GetOutlineStyle().GetWidth())
                            {
                                float num4 = 12f * tZs.GetOutlineStyle().GetWidth();
                                if (isbegin && isend)
                                {
                                    rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), num4, tZs.GetBounds().Height + 5f * tZs.GetOutlineStyle().GetWidth() * 2f);
                                }
                                else
                                {
                                    rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), num4, tZs.GetBounds().Height + 5f * tZs.GetOutlineStyle().GetWidth());
                                }
                            }
                            else
                            {
                                rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + 2f * (5f * tZs.GetOutlineStyle().GetWidth()), tZs.GetBounds().Height + 2f * (5f * tZs.GetOutlineStyle().GetWidth()));
                            }
                        }
                    }
                    break;
                // Line ignores isbegin and isend. Flat or upright bounds get half a pen width plus
                // 1 of length. Other bounds pad the shorter axis, and equal sides keep the bounds.
                case cnc.ArrowKind.Line:
                    if (tZs.GetOutlineStyle().GetWidth() <= 1f)
                    {
                        if (tZs.GetBounds().Height <= tZs.GetOutlineStyle().GetWidth())
                        {
                            float height2 = 12f * tZs.GetOutlineStyle().GetWidth();
                            rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + tZs.GetOutlineStyle().GetWidth() / 2f + 1f, height2);
                        }
                        else
                        {
                            if (tZs.GetBounds().Width <= tZs.GetOutlineStyle().GetWidth())
                            {
                                float width2 = 12f * tZs.GetOutlineStyle().GetWidth();
                                rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), width2, tZs.GetBounds().Height + tZs.GetOutlineStyle().GetWidth() / 2f + 1f);
                            }
                            else
                            {
                                if (tZs.GetWidth() > tZs.GetHeight())
                                {
                                    rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + 10f, tZs.GetBounds().Height + 2f + 2f * (4f * tZs.GetOutlineStyle().GetWidth()));
                                }
                                else
                                {
                                    if (tZs.GetWidth() < tZs.GetHeight())
                                    {
                                        rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + 2f * (4f * tZs.GetOutlineStyle().GetWidth()), tZs.GetBounds().Height);
                                    }
                                    else
                                    {
                                        rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width, tZs.GetBounds().Height);
                                    }
                                }
                            }
                        }
                    }
                    break;
                // The default kind and OutArrow use a fixed size of 9 pen widths. When bounds are
                // neither flat nor upright, the shorter axis grows by 8 pen widths if both ends
                // have arrows, else by 4.
                default:
                    if (tZs.GetOutlineStyle().GetWidth() <= 1f)
                    {
                        if (tZs.GetBounds().Height <= tZs.GetOutlineStyle().GetWidth())
                        {
                            float a = 9f * tZs.GetOutlineStyle().GetWidth();
                            rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + tZs.GetOutlineStyle().GetWidth() / 2f + 1f, a);
                        }
                        else
                        {
                            if (tZs.GetBounds().Width <= tZs.GetOutlineStyle().GetWidth())
                            {
                                float b = 9f * tZs.GetOutlineStyle().GetWidth();
                                rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), b, tZs.GetBounds().Height);
                            }
                            else
                            {
                                if (tZs.GetWidth() > tZs.GetHeight())
                                {
                                    if (isbegin && isend)
                                    {
                                        rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width, tZs.GetBounds().Height + 2f * (4f * tZs.GetOutlineStyle().GetWidth()));
                                    }
                                    else
                                    {
                                        rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width, tZs.GetBounds().Height + 4f * tZs.GetOutlineStyle().GetWidth());
                                    }
                                }
                                else
                                {
                                    if (tZs.GetWidth() < tZs.GetHeight())
                                    {
                                        if (isbegin && isend)
                                        {
                                            rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + 2f * (4f * tZs.GetOutlineStyle().GetWidth()), tZs.GetBounds().Height);
                                        }
                                        else
                                        {
                                            rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + 4f * tZs.GetOutlineStyle().GetWidth(), tZs.GetBounds().Height);
                                        }
                                    }
                                    else
                                    {
                                        rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width, tZs.GetBounds().Height);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case cnc.ArrowKind.OutArrow:
                    if (tZs.GetOutlineStyle().GetWidth() <= 1f)
                    {
                        if (tZs.GetBounds().Height <= tZs.GetOutlineStyle().GetWidth())
                        {
                            float height = 9f * tZs.GetOutlineStyle().GetWidth();
                            rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + tZs.GetOutlineStyle().GetWidth() / 2f + 1f, height);
                        }
                        else
                        {
                            if (tZs.GetBounds().Width <= tZs.GetOutlineStyle().GetWidth())
                            {
                                float width = 9f * tZs.GetOutlineStyle().GetWidth();
                                rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), width, tZs.GetBounds().Height);
                            }
                            else
                            {
                                if (tZs.GetWidth() > tZs.GetHeight())
                                {
                                    if (isbegin && isend)
                                    {
                                        rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width, tZs.GetBounds().Height + 2f * (4f * tZs.GetOutlineStyle().GetWidth()));
                                    }
                                    else
                                    {
                                        rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width, tZs.GetBounds().Height + 4f * tZs.GetOutlineStyle().GetWidth());
                                    }
                                }
                                else
                                {
                                    if (tZs.GetWidth() < tZs.GetHeight())
                                    {
                                        if (isbegin && isend)
                                        {
                                            rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + 2f * (4f * tZs.GetOutlineStyle().GetWidth()), tZs.GetBounds().Height);
                                        }
                                        else
                                        {
                                            rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + 4f * tZs.GetOutlineStyle().GetWidth(), tZs.GetBounds().Height);
                                        }
                                    }
                                    else
                                    {
                                        rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width, tZs.GetBounds().Height);
                                    }
                                }
                            }
                        }
                    }
                    break;
                // InArrow always pads the shorter axis by 8 pen widths, whatever isbegin and isend
                // say.
                case cnc.ArrowKind.InArrow:
                    if (tZs.GetOutlineStyle().GetWidth() <= 1f)
                    {
                        if (tZs.GetBounds().Height <= tZs.GetOutlineStyle().GetWidth())
                        {
                            float height3 = 9f * tZs.GetOutlineStyle().GetWidth();
                            rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + tZs.GetOutlineStyle().GetWidth() / 2f + 1f, height3);
                        }
                        else if (tZs.GetBounds().Width <= tZs.GetOutlineStyle().GetWidth())
                        {
                            float width3 = 9f * tZs.GetOutlineStyle().GetWidth();
                            rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), width3, tZs.GetBounds().Height);
                        }
                        else if (tZs.GetWidth() > tZs.GetHeight())
                        {
                            rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width, tZs.GetBounds().Height + 2f * (4f * tZs.GetOutlineStyle().GetWidth()));
                        }
                        else if (tZs.GetWidth() < tZs.GetHeight())
                        {
                            rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + 2f * (4f * tZs.GetOutlineStyle().GetWidth()), tZs.GetBounds().Height);
                        }
                        else
                        {
                            rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width, tZs.GetBounds().Height);
                        }
                    }
                    break;
            }
            // rect is still the empty default when the outline is wider than 1.
            return rect;
        }

        /// <summary>
        /// 返回自选图形的旋转后的矩形范围
        /// </summary>
        /// <param name="tZs">图段数据</param>
        /// <returns>范围</returns>
        internal static RectangleF GetOuterBounds(Shape tZs)
        {
            // Grows the bounds to make room for arrowheads and for an offset taken from the first
            // shape option. The long axis takes the arrow room, and the short axis takes any part
            // of the offset beyond half the shape.
            float exz = 0f;
            float wV = 0f;
            float deltaL = 0f;
            float deltaT = 0f;
            float deltaW = 0f;
            float deltaH = 0f;
            // The first option counts only when its id is 327. Its value minus 10800, as a
            // fraction of 21600, scales the longer side. Example: value 27000 on a 200-wide shape
            // gives 150. tZs.selection must not be null here.
            if (tZs.selection.iil.Count > 0)
            {
                if (((ayg.ShapeOption)tZs.selection.iil[0]).GetId() == 327)
                    deltaW = (((tZs.GetWidth() > tZs.GetHeight()) ? tZs.GetWidth() : tZs.GetHeight()) * (Convert.ToSingle(((ayg.ShapeOption)tZs.selection.iil[0]).GetValue()) - 10800f) / 21600f);
                else
                    deltaW = 0f;
            }
            else
                deltaW = 0f;
            // Only the height output is kept apart for each end: exz for the start and deltaL for
            // the end. Both calls share wV for the width output.
            if (tZs.GetOutlineStyle().GetStartArrowKind() != cnc.ArrowKind.SNone)
                GetArrowSize(tZs.GetOutlineStyle().GetStartArrowKind(), tZs.GetOutlineStyle().GetStartArrowLength(), tZs.GetOutlineStyle().GetStartArrowWidth(), tZs.GetOutlineStyle(), ref wV, ref exz);
            if (tZs.GetOutlineStyle().GetEndArrowKind() != cnc.ArrowKind.SNone)
                GetArrowSize(tZs.GetOutlineStyle().GetEndArrowKind(), tZs.GetOutlineStyle().GetEndArrowLength(), tZs.GetOutlineStyle().GetEndArrowWidth(), tZs.GetOutlineStyle(), ref wV, ref deltaL);
            // For a wide shape, the height grows by the pen width plus both arrow sizes plus 1
            // when the shape's height covers each arrow. Otherwise it grows by the pen width plus
            // twice the larger arrow.
            if (tZs.GetWidth() > tZs.GetHeight())
            {
                float exw = (float)tZs.GetOutlineStyle().GetWidth();
                if (tZs.GetHeight() >= exz && tZs.GetHeight() >= deltaL)
                    deltaH += exw + exz + deltaL + 1f;
                else
                    deltaH += exw + 2f * ((exz > deltaL) ? exz : deltaL);
                // An offset beyond half the width adds its excess plus half a pen width to the
                // width. Example: width 200, offset 150 and pen 1 give 50.5.
                if (deltaW > (float)tZs.GetWidth() / 2f || deltaW < -(float)tZs.GetWidth() / 2f)
                    deltaT += Math.Abs(deltaW) - (float)tZs.GetWidth() / 2f + exw / 2f;
            }
            else
            {
                // For a shape that is tall or square, the width takes the pen width plus both
                // arrow sizes. The height takes any offset beyond half the height.
                float exw2 = (float)tZs.GetOutlineStyle().GetWidth();
                deltaT += exw2 + exz + deltaL;
                if (deltaW > (float)tZs.GetHeight() / 2f || deltaW < -(float)tZs.GetHeight() / 2f)
                    deltaH += Math.Abs(deltaW) - (float)tZs.GetHeight() / 2f + exw2 / 2f;
            }
            // Left and Top stay fixed, so all the growth goes to the right and downward.
            RectangleF rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + deltaT, tZs.GetBounds().Height + deltaH);
            return rect;
        }

        /// <summary>
        /// 得到自选图形旋转后的范围
        /// </summary>
        internal static RectangleF GetAngledBounds(Shape tZs)
        {
            // Returns the axis-aligned size of the shape's width and height after turning them by
            // GetAngle degrees, anchored at the unturned Left and Top and grown by the outline
            // width.
            RectangleF rect = default(RectangleF);
            float y = 0f;
            float exz = 0f;
            float W = 0f;
            float H = 0f;
            // Because cos(90 - a) = sin a and sin(90 - a) = cos a, the width comes to |w·cos a| +
            // |h·sin a| and the height to |w·sin a| + |h·cos a|.
            double hwo = cco.AngleMath2.DegreesToRadians(tZs.GetAngle());
            double sr = cco.AngleMath2.DegreesToRadians(90 - tZs.GetAngle());
            y = (float)(tZs.GetWidth() * Math.Sin(hwo));
            exz = (float)(tZs.GetWidth() * Math.Cos(hwo));
            W = (float)(tZs.GetHeight() * Math.Cos(sr));
            H = (float)(tZs.GetHeight() * Math.Sin(sr));
            float RW = 0f;
            float RH = 0f;
            // Example: 100 by 50 at 30 degrees gives RW = 86.6 + 25 = 111.6 and RH = 50 + 43.3 =
            // 93.3, before Inflate.
            RW = Math.Abs(exz) + Math.Abs(W);
            RH = Math.Abs(y) + Math.Abs(H);
            rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), RW, RH);
            // Inflate adds the outline width to each side, so both sizes grow by twice the pen
            // width.
            rect.Inflate((float)tZs.GetOutlineStyle().GetWidth(), (float)tZs.GetOutlineStyle().GetWidth());
            return rect;
        }

        /// <summary>
        /// 返回自选图形的旋转后的矩形范围
        /// </summary>
        /// <param name="tZs">图段数据</param>
        /// <returns>范围</returns>
        internal static RectangleF GetLabelBounds(Shape tZs)
        {
            // Works like GetOuterBounds, with three differences: the first option is read whatever
            // its id, there is a default when no options exist, and the limit tests use ≥. It also
            // adds no extra unit to the arrow room.
            float wV = 0f;
            float exz = 0f;
            float deltaL = 0f;
            float deltaT = 0f;
            float deltaW = 0f;
            float deltaH = 0f;
            float exw = tZs.GetOutlineStyle().GetWidth();
            // A null selection or an empty option list falls back to half the longer side.
            // Example: 200 by 50 gives 100, which equals width/2, so the ≥ test below adds half a
            // pen width.
            if (tZs.selection != null && tZs.selection.iil.Count > 0)
                deltaW = (((tZs.GetWidth() > tZs.GetHeight()) ? tZs.GetWidth() : tZs.GetHeight()) * (Convert.ToSingle(((ayg.ShapeOption)tZs.selection.iil[0]).GetValue()) - 10800f) / 21600f);
            else
                deltaW = (((tZs.GetWidth() > tZs.GetHeight()) ? tZs.GetWidth() : tZs.GetHeight()) * 10800f / 21600f);
            if (tZs.GetOutlineStyle().GetStartArrowKind() != cnc.ArrowKind.SNone)
                GetArrowSize(tZs.GetOutlineStyle().GetStartArrowKind(), tZs.GetOutlineStyle().GetStartArrowLength(), tZs.GetOutlineStyle().GetStartArrowWidth(), tZs.GetOutlineStyle(), ref wV, ref exz);
            if (tZs.GetOutlineStyle().GetEndArrowKind() != cnc.ArrowKind.SNone)
                GetArrowSize(tZs.GetOutlineStyle().GetEndArrowKind(), tZs.GetOutlineStyle().GetEndArrowLength(), tZs.GetOutlineStyle().GetEndArrowWidth(), tZs.GetOutlineStyle(), ref wV, ref deltaL);
            // For a wide shape, the height grows by the pen width plus both arrow sizes, with no
            // check against the shape's height.
            if (tZs.GetWidth() > tZs.GetHeight())
            {
                deltaH += exw + exz + deltaL;
                if (Math.Abs(deltaW) >= (float)tZs.GetWidth() / 2f)
                    deltaT += exw / 2f + Math.Abs(deltaW) - (float)tZs.GetWidth() / 2f;
                else
                    deltaT += 0f;
            }
            else
            {
                // For a tall or square shape, deltaT is set and not added to; it starts at 0, so
                // the result is the same.
                deltaT = exw + exz + deltaL;
                if (Math.Abs(deltaW) >= (float)tZs.GetHeight() / 2f)
                    deltaH += exw / 2f + Math.Abs(deltaW) - (float)tZs.GetHeight() / 2f;
            }
            RectangleF rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), tZs.GetBounds().Width + deltaT, tZs.GetBounds().Height + deltaH);
            return rect;
        }

        /// <summary>
        /// Fills the caller's variables with the same size tables that SetArrowCap uses, without
        /// building a cap. Kinds not listed leave the caller's values as they were.
        /// </summary>
        private static void GetArrowSize(cnc.ArrowKind TmpArrowStyle, btz.ArrowSizeCode TmpArrowWsizen, bgd.CapSizeCode TmpArrowsize, bhf.LineStyle LooK, ref float arrowWidth, ref float arrowHeight)
        {
            // For thin pens, the width-code table runs after the length-code table. For the listed
            // kinds its arrowHeight values therefore replace any height set just before.
            if (LooK.GetWidth() <= 1f)
            {
                if (TmpArrowWsizen == btz.ArrowSizeCode.Sq_End)
                {
                    switch (TmpArrowStyle)
                    {
                        case cnc.ArrowKind.OutArrow:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.InArrow:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Diamond:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Circle:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Line:
                            arrowWidth = 8f;
                            break;
                    }
                }
                else if (TmpArrowWsizen == btz.ArrowSizeCode.Oval_End)
                {
                    switch (TmpArrowStyle)
                    {
                        case cnc.ArrowKind.OutArrow:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.InArrow:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Diamond:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Circle:
                            arrowWidth = 4f;
                            break;
                        case cnc.ArrowKind.Line:
                            arrowWidth = 8f;
                            break;
                    }
                }
                else
                {
                    switch (TmpArrowStyle)
                    {
                        case cnc.ArrowKind.OutArrow:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.InArrow:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Diamond:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Circle:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Line:
                            arrowHeight = 8f;
                            break;
                    }
                }
                // Matches SetArrowCap's height table: Shor gives 4; Medm gives 6 for OutArrow and
                // 4 for the others; any other code gives 6. Line gets 8 or 10.
                if (TmpArrowsize == bgd.CapSizeCode.Shor_End)
                {
                    switch (TmpArrowStyle)
                    {
                        case cnc.ArrowKind.OutArrow:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.InArrow:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Diamond:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Circle:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Line:
                            arrowHeight = 8f;
                            break;
                    }
                }
                else if (TmpArrowsize == bgd.CapSizeCode.Medm_End)
                {
                    switch (TmpArrowStyle)
                    {
                        case cnc.ArrowKind.OutArrow:
                            arrowHeight = 6f;
                            break;
                        case cnc.ArrowKind.InArrow:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Diamond:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Circle:
                            arrowHeight = 4f;
                            break;
                        case cnc.ArrowKind.Line:
                            arrowHeight = 10f;
                            break;
                    }
                }
                else
                {
                    switch (TmpArrowStyle)
                    {
                        case cnc.ArrowKind.OutArrow:
                            arrowHeight = 6f;
                            break;
                        case cnc.ArrowKind.InArrow:
                            arrowHeight = 6f;
                            break;
                        case cnc.ArrowKind.Diamond:
                            arrowHeight = 6f;
                            break;
                        case cnc.ArrowKind.Circle:
                            arrowHeight = 6f;
                            break;
                        case cnc.ArrowKind.Line:
                            arrowHeight = 10f;
                            break;
                    }
                }
            }
            else
            {
                // Pens wider than 1 always set both outputs, to 3 or 5, whatever the kind.
                if (TmpArrowWsizen == btz.ArrowSizeCode.Sq_End)
                    arrowWidth = 3f;
                else if (TmpArrowWsizen == btz.ArrowSizeCode.Oval_End)
                    arrowWidth = 3f;
                else
                    arrowWidth = 5f;
                if (TmpArrowsize == bgd.CapSizeCode.Shor_End)
                    arrowHeight = 3f;
                else if (TmpArrowsize == bgd.CapSizeCode.Medm_End)
                    arrowHeight = 3f;
                else
                    arrowHeight = 5f;
            }
        }

        /// <summary>
        /// 得到背景，不使用图形旋转
        /// </summary>
        internal static RectangleF GetCurveBounds(Shape tZs)
        {
            // Scales four option values by the shape's width and height as fractions of 21600. It
            // grows the box only when all four are positive and two of the vertical values reach
            // below the shape.
            float x = 0f;
            float y = 0f;
            float width1 = 0f;
            float height1 = 0f;
            float num = tZs.GetLeft();
            float num2 = tZs.GetTop();
            float num3 = tZs.GetWidth();
            float num4 = tZs.GetHeight();
            float num5 = (float)tZs.GetOutlineStyle().GetWidth();
            // If any options exist, at least four must be present, since entries 0 to 3 are read.
            // Even entries scale by the width and odd entries by the height.
            if (tZs.selection.iil.Count > 0)
            {
                x = (float)((ayg.ShapeOption)tZs.selection.iil[0]).GetValue() / 21600f * num3;
                y = (float)((ayg.ShapeOption)tZs.selection.iil[1]).GetValue() / 21600f * num4;
                width1 = (float)((ayg.ShapeOption)tZs.selection.iil[2]).GetValue() / 21600f * num3;
                height1 = (float)((ayg.ShapeOption)tZs.selection.iil[3]).GetValue() / 21600f * num4;
            }
            tZs.GetIsHighlighted();
            tZs.GetIsVisible();
            // Example: height 50 with option 1 at 32400 gives y = 75. If entry 3 also exceeds 50
            // and all four are positive, the height becomes 75 plus the pen width and the width
            // grows by the pen width.
            if (x > 0f && y > 0f && width1 > 0f && height1 > 0f && y > num4 && height1 > num4)
            {
                num3 += num5;
                num4 = y + num5;
            }
            // Left and Top come straight from the shape, so any growth goes to the right and
            // downward.
            RectangleF rect = new RectangleF(tZs.GetLeft(), tZs.GetTop(), num3, num4);
            return rect;
        }
    }
}
