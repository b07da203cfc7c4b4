/*
 * Measures and draws chart text with GDI+ through a RenderContext. The absolute rotation picks the
 * path. 0 measures inside the layout box. 90 measures with the box's sides swapped and swaps the
 * answer back. In MeasureRotatedText, 255 stacks one character per row. Any other angle measures
 * the text without a box and scales its rotated bounding box into the layout box with
 * FitRotatedSize. MeasureWrappedText gets a tighter width by drawing the text into a small bitmap
 * and counting blank pixel columns. sidewaysCharacters is static state shared by all calls and
 * filled on first use.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;

namespace TextMeasurement
{
    internal struct TextMeasurer
    {
        /// <summary>
        /// Filled once by IsSidewaysCharacter with twelve strings and only read after that;
        /// DrawVerticalText draws any character found here with vertical direction.
        /// </summary>
        private static string[] sidewaysCharacters;

        #region 计算

        /// <summary>
        /// The layout box ie limits every branch except 255, which ignores it and the alignments; a
        /// negative rotation is measured like its positive value.
        /// </summary>
        public static Size MeasureRotatedText(Graphics2.RenderContext @as, string bg, int by, Font @do, SizeF ie, alf.TextAlignment @if, alf.TextAlignment @in)
        {
            Size @is = MeasureWithTrailingSpaces(@as, bg, @do, ie, @if, @in);

            switch (Math.Abs(by))
            {
                case 0:
                    return @is;
                case 90: // 文本垂直 需要旋转
                    // The box is passed as (height, width) and the result swapped back, so a
                    // 40×100 box is measured as 100×40 horizontal text.
                    Size qq = MeasureWithTrailingSpaces(@as, bg, @do, new SizeF((int)ie.Height, (int)ie.Width), @if, @in);
                    return new Size(qq.Height, qq.Width);
                case 255:
                    Size @add = MeasureTextBox(@as, Config2.FeatureFlags.atbh(241066), @do);
                    // Stacked text is as wide as the one fixed string and one row high per
                    // character, so 4 characters with 16 px rows give a height of 64.
                    @add.Height *= bg.Length;

                    return @add;
                default:
                    // The extent is taken without the layout box, and FitRotatedSize then fits the
                    // turned result into ie.
                    SizeF @and = @as.GetTextExtentPointW_Ex(bg, @do, new PointF(0F, 0F),
                        new StringFormat(StringFormat.GenericTypographic));

                    return FitRotatedSize(@and, ie, Math.Abs(by));
            }
        }

        /// <summary>
        /// Uses the default StringFormat plus the trailing-space flag, so trailing spaces add to
        /// the width.
        /// </summary>
        private static Size MeasureWithTrailingSpaces(Graphics2.RenderContext @as, string bg, Font by, SizeF @do, alf.TextAlignment ie, alf.TextAlignment @if)
        {
            StringFormat @in = new StringFormat();
            @in.Alignment = ToStringAlignment(ie);
            @in.LineAlignment = ToStringAlignment(@if);
            @in.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

            SizeF @is = @as.MeasureString(bg, by, @do, @in);

            int on = ato.ChartMath.RoundUp(@is.Width);
            int @or = ato.ChartMath.RoundUp(@is.Height);

            return new Size(on, @or);
        }

        /// <summary>
        /// Computes the bounding box of a w×h rectangle turned by the angle, then shrinks it
        /// proportionally to fit bg's width and then bg's height.
        /// </summary>
        private static Size FitRotatedSize(SizeF @as, SizeF bg, int by)
        {
            double @if = 0;
            double ie = bg.Width;

            // Only the angle modulo 90 counts, so 120 acts like 30 and 180 like 0; the radians lie
            // in [0, π/2).
            double @do = Math.Abs(by % 90) / 180d * Math.PI; // (0,PI/2)
            // Example: 100×20 text at 30° gives width 100·0.866 + 20·0.5 = 96.6 and height 100·0.5
            // + 20·0.866 = 67.3.
            ie = @as.Width * Math.Cos(@do) + @as.Height * Math.Sin(@do);
            @if = @as.Width * Math.Sin(@do) + @as.Height * Math.Cos(@do);

            if (ie > bg.Width) // 文本宽度大于约束宽度
            {
                // With an 80×100 box the width 96.6 becomes 80 and the height 80·67.3/96.6 ≈ 55.7,
                // which then fits.
                @if = bg.Width * @if / ie; // 利用相似三角形的比例性质
                ie = bg.Width;
            }

            if (@if > bg.Height) // 文本高度大于约束高度
            {
                ie = bg.Height * ie / @if;
                @if = bg.Height;
            }

            return new Size(ato.ChartMath.RoundUp(ie), ato.ChartMath.RoundUp(@if));
        }

        /// <summary>
        /// Plain MeasureString with no box or format, with both sides rounded through
        /// ChartMath.RoundUp.
        /// </summary>
        internal static Size MeasureTextBox(Graphics2.RenderContext @as, string bg, Font by)
        {
            SizeF @do = @as.MeasureString(bg, by);

            int ie = ato.ChartMath.RoundUp(@do.Width);
            int @if = ato.ChartMath.RoundUp(@do.Height);

            return new Size(ie, @if);
        }

        /// <summary>
        /// Follows the same dispatch as MeasureRotatedText, but measures with the typographic
        /// format and no trailing-space flag. 255 has no case here, so it reaches FitRotatedSize as
        /// 255 % 90 = 75 degrees.
        /// </summary>
        public static Size MeasureFormattedSize(Graphics2.RenderContext @as, string bg, int by, Font @do, SizeF ie, alf.TextAlignment @if, alf.TextAlignment @in)
        {
            SizeF @is = default(SizeF);

            switch (Math.Abs(by))
            {
                case 0:
                    return MeasureTypographic(@as, bg, @do, ie, @if, @in);
                case 90: // 文本垂直 需要旋转
                    Size on = MeasureTypographicFitted(@as, bg, @do, new Size((int)ie.Height, (int)ie.Width), @if, @in);
                    return new Size(on.Height, on.Width);
            }

            @is = @as.GetTextExtentPointW_Ex(bg, @do, new PointF(0F, 0F), // 获取文本宽高
                new StringFormat(StringFormat.GenericTypographic));

            return FitRotatedSize(@is, ie, Math.Abs(by));
        }

        private static Size MeasureTypographic(Graphics2.RenderContext @as, string bg, Font by, SizeF @do, alf.TextAlignment ie, alf.TextAlignment @if)
        {
            StringFormat @in = new StringFormat(StringFormat.GenericTypographic);
            @in.Alignment = ToStringAlignment(ie);
            @in.LineAlignment = ToStringAlignment(@if);

            SizeF @is = @as.MeasureString(bg, by, @do, @in);

            int on = ato.ChartMath.RoundUp(@is.Width);
            int @or = ato.ChartMath.RoundUp(@is.Height);

            return new Size(on, @or);
        }

        /// <summary>
        /// A width of int.MaxValue keeps the text from wrapping.
        /// </summary>
        public static SizeF MeasureUnboundedSize(Graphics2.RenderContext @as, string bg, Font by) // 文本总长度
        {
            StringFormat @do = new StringFormat(StringFormat.GenericTypographic);

            SizeF ie = @as.MeasureString(bg, by, int.MaxValue, @do);

            int @if = ato.ChartMath.RoundUp(ie.Width);
            int @in = ato.ChartMath.RoundUp(ie.Height);

            return new SizeF(@if, @in);
        }

        /// <summary>
        /// Returns the text's width without blank margin, in stages. The font value ie, read from
        /// imethod_2 and rounded, sets the 1.5 × ie height threshold used below. Null or empty text
        /// returns width 0 and height ie.
        /// </summary>
        public static SizeF MeasureWrappedText(Graphics2.RenderContext @as, string bg, Font by, SizeF @do) // 文本边界
        {
            @do = new SizeF(@do.Width, @do.Height);

            int ie = ato.ChartMath.RoundUp(@as.imethod_0().imethod_2(by));

            if (bg != null && bg.Length > 0)
            {
                Regex @if = new Regex(Config2.FeatureFlags.atbh(241072));
                Regex @in = new Regex(Config2.FeatureFlags.atbh(241080));

                // If the whole text fails the second pattern but its last character matches it, a
                // fixed suffix is appended before the next test.
                if (!@in.IsMatch(bg) && @in.IsMatch(bg.Substring(bg.Length - 1)))
                {
                    bg += Config2.FeatureFlags.atbh(241100);
                }

                // Text failing the first pattern but matching the second skips the bitmap scan; a
                // height above 1.5 × ie is returned as measured.
                if (!@if.IsMatch(bg) && @in.IsMatch(bg))
                {
                    SizeF @is = @as.GetTextExtentPointW_Ex(bg, by, new PointF(0F, 0F), // 获取文本宽高
                     new StringFormat(StringFormatFlags.MeasureTrailingSpaces));

                    if (@is.Height > ie * 1.5F)
                    {
                        return @is;
                    }

                    string on = Config2.FeatureFlags.atbh(241106);

                    // The width becomes width(on+bg+on) minus twice width(on), each measured
                    // recursively with an unlimited box. For example, 34 − 2·10 gives 14, and a
                    // result of 0 or less falls back to ie / 5.
                    string or = on + bg + on;

                    SizeF qq = new SizeF(int.MaxValue, int.MaxValue),
                        @add = MeasureWrappedText(@as, on, by, qq), and = MeasureWrappedText(@as, or, by, qq);


                    float cut = and.Width - 2 * add.Width > 0
                        ? and.Width - 2 * add.Width
                        : ie / 5f;
                    return new SizeF(cut, @is.Height);
                }

                StringFormat @for = new StringFormat(StringFormat.GenericTypographic);
                @for.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

                SizeF @get = @as.MeasureString(bg, by, @do, @for);

                bool @int = false;

                // When the height is below 1.5 × ie, a fixed suffix is appended and the box
                // widened by ie. The text is then measured again, and @int selects the second scan
                // below.
                if (@get.Height < ie * 1.5F)
                {
                    bg += Config2.FeatureFlags.atbh(241130);

                    @do.Width += ie;

                    @get = @as.MeasureString(bg, by, @do, @for);

                    @int = true;
                }

                int key = ato.ChartMath.RoundUp(@get.Height);

                // The bitmap needs both sides of at least 1 px, so zero width or a height rounding
                // below 1 returns the plain measurement.
                if (key >= 1 && @get.Width >= 1) // 存在 文本宽度为0 但文本高度并不为0的情况
                {
                    // The bitmap spans a tenth of the text width, at least 10 px, so only the
                    // right end of the text is scanned; a width of 120 gives 12 px.
                    int let = (int)(@get.Width * 0.1);

                    if (let < 10) let = 10;

                    // 1. 创建一张宽度为文本宽度0.1倍和高度为文本高度的空白图片

                    using (Bitmap @new = new Bitmap(let, key))
                    using (System.Drawing.Graphics @not = System.Drawing.Graphics.FromImage(@new))
                    {
                        // 2. 在图片右侧对齐位置绘制文本

                        float @out = ato.ChartMath.RoundUp(@get.Width);

                        if (!@int)
                        {
                            @not.Clear(Color.White);

                            // Starting at let − out places the text's right edge on the bitmap's
                            // right edge.
                            RectangleF @ref = new RectangleF(let - @out,
                                0, @out, key);

                            @not.DrawString(bg, by, System.Drawing.Brushes.Black, @ref, @for);

                            // 3. 通过循环计算图片剩余空白的宽度

                            for (int @set = let - (1); @set >= 0; @set--)
                            {
                                // Each blank column from the right lowers out by one. The first
                                // column with a non-white pixel in any row restores the last
                                // decrement and stops. Width 120 with three blank columns at the
                                // right ends at 117.
                                @out--;

                                int @try = 0;

                                for (; @try < key; @try++)
                                {
                                    if (@new.GetPixel(@set, @try).R != 255) // 此行文本占位
                                        break;
                                }

                                if (@try < key)
                                {
                                    @out++;
                                    break;
                                }
                            }

                        }
                        else
                        {
                            @not.Clear(Color.White);

                            @not.DrawString(bg, by, System.Drawing.Brushes.Black,
                                let - @out, 0,
                                @for);

                            // In both scans a bitmap with no ink leaves out at the rounded width
                            // minus let.
                            for (int args = let - (1); args >= 0; args--)
                            {
                                @out--;

                                // Only pixel row ie / 2 is tested, and the break comes after the
                                // decrement, so the first inked column is subtracted too.
                                if (@new.GetPixel(args, ie / 2).R != 255) // 此行文本占位
                                    break;
                            }
                        }
                        // 4. 图片宽度与控件重叠部分即无文本部分 然后文本宽度减去无文本部分宽度即为权宜之计真正结果宽度

                        return new SizeF(@out, key);
                    }
                }

                // With the suffix branch this size includes the suffix and the widened box.
                return @get;
            }

            return new SizeF(0, ie);
        }

        /// <summary>
        /// Left and Top map to Near, Right and Bottom to Far, and Center or any other value to
        /// Center.
        /// </summary>
        public static StringAlignment ToStringAlignment(alf.TextAlignment @as)
        {
            switch (@as)
            {
                case alf.TextAlignment.Center: return StringAlignment.Center;
                case alf.TextAlignment.Left:
                case alf.TextAlignment.Top: return StringAlignment.Near;
                case alf.TextAlignment.Right:
                case alf.TextAlignment.Bottom: return StringAlignment.Far;
                default: return StringAlignment.Center;
            }
        }

        /// <summary>
        /// Returns the largest MeasureTextBox width among the pieces the pattern splits off,
        /// starting from 0.
        /// </summary>
        public static float MeasureWidestLine(Graphics2.RenderContext @as, string bg, Font by)
        {
            Regex @do = new Regex(Config2.FeatureFlags.atbh(241136));
            string[] ie = @do.Split(bg);

            float @if = 0F;

            for (int @in = 0; @in < ie.Length; @in++)
            {
                Size @is = MeasureTextBox(@as, ie[@in], by);

                if (@is.Width > @if) @if = @is.Width;
            }

            return @if;
        }

        /// <summary>
        /// Returns how much the plain MeasureString box exceeds the MeasureWrappedText result for
        /// an unlimited box.
        /// </summary>
        public static SizeF MeasureTextPadding(Graphics2.RenderContext @as, string bg, Font by)
        {
            Size @do = new Size(int.MaxValue, int.MaxValue);

            Size ie = MeasureTextBox(@as, bg, by);
            SizeF @if = MeasureWrappedWithSize(@as, bg, by, @do);

            return new SizeF(ie.Width - @if.Width, ie.Height - @if.Height);
        }

        /// <summary>
        /// This method and the three below only copy a Size into a SizeF and forward it.
        /// </summary>
        public static Size MeasureRotatedWithSize(Graphics2.RenderContext @as, string bg, int by, Font @do, Size ie, alf.TextAlignment @if, alf.TextAlignment @in)
        {
            SizeF @is = new SizeF(ie.Width, ie.Height);

            return MeasureRotatedText(@as, bg, by, @do, @is, @if, @in);
        }

        public static Size MeasureFormattedWithSize(Graphics2.RenderContext @as, string bg, int by, Font @do, Size ie, alf.TextAlignment @if, alf.TextAlignment @in)
        {
            SizeF @is = new SizeF(ie.Width, ie.Height);

            return MeasureFormattedSize(@as, bg, by, @do, @is, @if, @in);
        }

        public static Size MeasureTypographicFitted(Graphics2.RenderContext @as, string bg, Font by, Size @do, alf.TextAlignment ie, alf.TextAlignment @if)
        {
            SizeF @in = new SizeF(@do.Width, @do.Height);

            return MeasureTypographic(@as, bg, by, @in, ie, @if);
        }

        public static SizeF MeasureWrappedWithSize(Graphics2.RenderContext @as, string bg, Font by, Size @do)
        {
            SizeF ie = new SizeF(@do.Width, @do.Height);

            return MeasureWrappedText(@as, bg, by, ie);
        }
        #endregion

        #region 辅助

        public static void DrawVerticalText(Graphics2.RenderContext @as, string bg, Font by, Color @do, float ie, float @if, float @in, float @is)
        {
            if (string.IsNullOrEmpty(bg))
            {
                return;
            }

            SizeF on = @as.MeasureString(bg.Substring(0, 1), by);

            using (Brush @or = new SolidBrush(@do))
            {
                for (int qq = 0; qq < bg.Length; qq++)
                {
                    string @add = bg.Substring(qq, 1);

                    SizeF @and = @as.MeasureString(@add, by);

                    if (on.Height * (qq + 1) > @is)
                    {
                        break;
                    }

                    if (IsSidewaysCharacter(@add))
                    {
                        StringFormat cut = new StringFormat();
                        cut.FormatFlags |= StringFormatFlags.DirectionVertical;

                        @as.DrawString(@add, by, @or, // 让单词垂直居中 设定上下左右间距等于宽(高的一半)的一半
                            ie - (@and.Height - on.Width) / 2f, @if, cut);
                    }
                    else
                    {
                        // Centred on the first character's width: widths 8 against 12 shift x by
                        // +2.
                        @as.DrawString(@add, by, @or, ie - (@and.Width - on.Width) / 2f,
                            @if);
                    }

                    @if += on.Height;
                }
            }
        }
        #endregion

        #region 私有

        /// <summary>
        /// Exact string match against the cached list; null returns false before the list is built.
        /// </summary>
        private static bool IsSidewaysCharacter(string @as)
        {
            if (@as == null)
            {
                return false;
            }

            if (sidewaysCharacters == null)
            {
                sidewaysCharacters = new string[]
                {
                    Config2.FeatureFlags.atbh(241146),
                    Config2.FeatureFlags.atbh(241152),
                    Config2.FeatureFlags.atbh(241158),
                    Config2.FeatureFlags.atbh(241164),
                    Config2.FeatureFlags.atbh(241170),
                    Config2.FeatureFlags.atbh(241176),
                    Config2.FeatureFlags.atbh(241182),
                    Config2.FeatureFlags.atbh(241188),
                    Config2.FeatureFlags.atbh(241194),
                    Config2.FeatureFlags.atbh(241200),
                    Config2.FeatureFlags.atbh(241206),
                    Config2.FeatureFlags.atbh(241212)
                };
            }

            return Array.IndexOf(sidewaysCharacters, @as) >= 0;
        }

        #endregion
    }
}
