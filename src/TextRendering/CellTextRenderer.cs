/*
 * Draws the framed text of chart cells and text items, and measures the space they need through
 * TextMeasurer.MeasureRotatedText. Each draw fills the frame's bounds with a brush from its fill
 * and strokes the border when visible. It then hands the text to DrawRotatedText, which picks a
 * path by absolute rotation. 255 stacks characters with DrawVerticalText, 0 draws straight, and
 * other angles turn the graphics around the box centre.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

namespace TextRendering
{
    internal struct CellTextRenderer
    {
        #region 绘制

        public static void DrawCellText(l.ChartArea @as, api.TextCell bg)
        {
            // Cells whose frame belongs to an Axis are skipped entirely when the plot area's yrd()
            // is true.
            if (bg.GetFrameFill().GetOwnerElement() is bgq.Axis && @as.GetPlotArea().yrd())
            {
                return;
            }

            bxy.BarFill by = bg.GetFrameFill();
            if (bg.HasText())
            {
                Graphics2.RenderContext @do = @as.imethod_0();
                bg.GetFrameFill().UpdateDrawBounds();
                Rectangle ie = bg.GetFrameFill().DrawBounds;

                using (Brush @if = Charting.Fills.FillHelper.CreateBrush(bg.GetFrameFill().GetFill(), GraphicsUtilities.GraphicsHelper.ToRectF(ie)))
                {
                    @do.iaz(@if, ie);
                }

                if (bg.GetFrameFill().GetBorder().IsVisible())
                {
                    @do.imethod_21(Charting.Lines.LineHelper.CreateLinePen(bg.GetFrameFill().GetBorder()), ie);
                }

                TextRenderingHint @in = @as.imethod_0().imethod_56();

                // The hint is switched to AntiAlias only when the document and frame fills are
                // both transparent. The restore below repeats this test on the frame captured in
                // by.
                if (@as.GetDocument().GetFill().IsTransparent() && bg.GetFrameFill().GetFill().IsTransparent())
                {
                    @as.imethod_0().imethod_57(TextRenderingHint.AntiAlias);
                }

                DrawRotatedText(@as.imethod_0(), by.DrawBounds, bg.Text, bg.Rotation, by.Font, by.FontColor, bg.TextHorizontalAlignment,
                    bg.TextVerticalAlignment);


                if (@as.GetDocument().GetFill().IsTransparent() && by.GetFill().IsTransparent())
                {
                    @as.imethod_0().imethod_57(@in);
                }
            }
        }

        public static void DrawFormattedText(l.ChartArea @as, cob.ChartTextItem bg)
        {
            // Nothing, frame included, is drawn when GetUnit() is 0 or the label is hidden.
            if (bg.GetUnit() != 0 && bg.IsLabelShown())
            {
                Graphics2.RenderContext by = @as.imethod_0();
                bxy.BarFill @do = bg.GetFrame();
                @do.UpdateDrawBounds();

                Rectangle ie = @do.DrawBounds;

                using (Brush @if = Charting.Fills.FillHelper.CreateBrush(@do.GetFill(), GraphicsUtilities.GraphicsHelper.ToRectF(ie)))
                {
                    by.iaz(@if, ie);
                }

                if (@do.GetBorder().IsVisible())
                {
                    by.imethod_21(Charting.Lines.LineHelper.CreateLinePen(@do.GetBorder()), ie);
                }


                DrawRotatedText(@as.imethod_0(), @do.DrawBounds, bg.GetText(), bg.Rotation, @do.Font, @do.FontColor,
                    bg.TextHorizontalAlignment, bg.TextVerticalAlignment);
            }
        }

        #endregion

        #region 计算

        /// <summary>
        /// Measures the item in the given layout size and caps the frame at the rectangle's width
        /// and height. A hidden item, or one with unit 0, leaves the caps alone.
        /// </summary>
        public static Size MeasureAndSetSize(l.ChartArea @as, cob.ChartTextItem bg, SizeF by, Rectangle @do)
        {
            bxy.BarFill ie = bg.GetFrame();
            Size @if = new Size(0, 0);

            if (bg.GetUnit() != 0 && bg.IsLabelShown())
            {
                @if = TextMeasurement.TextMeasurer.MeasureRotatedText(@as.imethod_0(), bg.GetText(), bg.Rotation, ie.Font, by, bg.TextHorizontalAlignment,
                    bg.TextVerticalAlignment);

                ie.SetMaxWidth(@do.Width);
                ie.SetMaxHeight(@do.Height);
            }

            // Written in every case, so a hidden item stores 0×0 over any earlier size.
            ie.yqb.Size = @if;

            return @if;
        }

        public static Size MeasureCellText(Graphics2.RenderContext @as, api.TextCell bg, SizeF by)
        {
            return TextMeasurement.TextMeasurer.MeasureRotatedText(@as, bg.Text, bg.Rotation, bg.GetFrameFill().Font, by, bg.TextHorizontalAlignment,
                bg.TextVerticalAlignment);
        }

        #endregion

        #region 辅助

        public static void DrawRotatedText(Graphics2.RenderContext @as, Rectangle bg, string by, int @do, Font ie, Color @if, alf.TextAlignment @in,
            alf.TextAlignment @is)
        {
            StringFormat on = new StringFormat();
            on.Alignment = TextMeasurement.TextMeasurer.ToStringAlignment(@in);
            on.LineAlignment = TextMeasurement.TextMeasurer.ToStringAlignment(@is);

            // A negative rotation takes its absolute value's case, but RotateTransform gets -@do
            // with the sign, so 90 and -90 turn opposite ways.
            switch (Math.Abs(@do))
            {
                case 255:
                    TextMeasurement.TextMeasurer.DrawVerticalText(@as, by, ie, @if, bg.X, bg.Y, bg.Width, bg.Height);
                    break;
                case 90:
                    @as.TranslateTransform(bg.Left + bg.Width / 2, bg.Top + bg.Height / 2);
                    @as.RotateTransform(-@do);

                    // Bounds (10, 20, 100, 40) translate to (60, 40) and become (-20, -50, 40,
                    // 100), with the sides swapped around the origin.
                    bg = new Rectangle(-bg.Height / 2, -bg.Width / 2,
                        bg.Height, bg.Width);

                    @as.iar(by, ie, new SolidBrush(@if), bg, on);

                    @as.Reset();

                    break;
                case 0:
                    @as.iar(by, ie, new SolidBrush(@if), bg, on);
                    break;

                default:
                    // The box's diagonal caps the measured line width; a 30×40 box gives 50.
                    double qq =
                        Math.Sqrt(Math.Pow(bg.Width, 2) +
                                  Math.Pow(bg.Height, 2));

                    // NoWrap replaces every other format flag, so the text is measured and drawn
                    // as one line.
                    on.FormatFlags = StringFormatFlags.NoWrap;

                    SizeF @add = @as.MeasureString(by, ie, (int)qq, on);

                    @as.TranslateTransform(bg.Left + bg.Width / 2, bg.Top + bg.Height / 2);
                    @as.RotateTransform(-@do);

                    // The measured text rectangle is centred on the origin, which the translate
                    // placed at the box centre.
                    RectangleF @and = new RectangleF(-@add.Width / 2, -@add.Height / 2,
                        @add.Width, @add.Height);

                    @as.DrawStringF(by, ie, new SolidBrush(@if), @and, on);

                    @as.Reset();

                    break;
            }
        }

        #endregion
    }
}
