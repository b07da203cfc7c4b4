/*
 * Builds a workbook's predefined named cell styles and turns label indexes into texts. BuildStyle
 * creates one CellStyle per call and reads the workbook's default style for font name, size and
 * underline kind. It then sets font, fill and border parts, usually following each group of
 * settings with a SetAttribute call for the matching FormatFlag. The accent cases share
 * CopyCellFormat for the font and ApplyBorder for a themed solid fill, and the boxed cases share
 * ApplyOutline for four equal edges. GetLabelText stands apart and only maps an index to an atbh
 * text.
 */
namespace Styling5
{
    using Runtime2;
    using ahc;
    using ajs;
    using Config2;
    using atl;
    using aui;
    using bfz;
    using bty;
    using Formatting3;
    using fv;
    using k;
    using System;
    using System.Drawing;

    /// <summary>
    /// The class has no state: every member is static and works only on the arguments it receives.
    /// </summary>
    internal class ReportStyles
    {
        // Methods
        public static string GetLabelText(int index)
        {
            // Indexes 0 to 22 and 37 to 49 each have a text, 36 in all. Indexes 23 to 36,
            // negatives and anything above 49 fall through to null, so callers must handle a null
            // result.
            switch (index)
            {
                case 0:
                    return FeatureFlags.atbh(184004);

                case 1:
                    return FeatureFlags.atbh(184022);

                case 2:
                    return FeatureFlags.atbh(184028);

                case 3:
                    return FeatureFlags.atbh(184040);

                case 4:
                    return FeatureFlags.atbh(184054);

                case 5:
                    return FeatureFlags.atbh(184074);

                case 6:
                    return FeatureFlags.atbh(184112);

                case 7:
                    return FeatureFlags.atbh(184160);

                case 8:
                    return FeatureFlags.atbh(184210);

                case 9:
                    return FeatureFlags.atbh(184270);

                case 10:
                    return FeatureFlags.atbh(184278);

                case 11:
                    return FeatureFlags.atbh(184292);

                case 12:
                    return FeatureFlags.atbh(184312);

                case 13:
                    return FeatureFlags.atbh(184326);

                case 14:
                    return FeatureFlags.atbh(184344);

                case 15:
                    return FeatureFlags.atbh(184364);

                case 16:
                    return FeatureFlags.atbh(184384);

                case 17:
                    return FeatureFlags.atbh(184398);

                case 18:
                    return FeatureFlags.atbh(184414);

                case 19:
                    return FeatureFlags.atbh(184438);

                case 20:
                    return FeatureFlags.atbh(184468);

                case 21:
                    return FeatureFlags.atbh(184480);

                case 22:
                    return FeatureFlags.atbh(184498);

                case 37:
                    return FeatureFlags.atbh(184524);

                case 38:
                    return FeatureFlags.atbh(184562);

                case 39:
                    return FeatureFlags.atbh(184610);

                case 40:
                    return FeatureFlags.atbh(184660);

                case 41:
                    return FeatureFlags.atbh(184720);

                case 42:
                    return FeatureFlags.atbh(184802);

                case 43:
                    return FeatureFlags.atbh(184878);

                case 44:
                    return FeatureFlags.atbh(184976);

                case 45:
                    return FeatureFlags.atbh(185068);

                case 46:
                    return FeatureFlags.atbh(185082);

                case 47:
                    return FeatureFlags.atbh(185100);

                case 48:
                    return FeatureFlags.atbh(185116);

                case 49:
                    return FeatureFlags.atbh(185134);
            }
            return null;
        }

        /// <summary>
        /// Builds one predefined cell style for the given source and names it. Each call returns a
        /// new CellStyle, and the workbook's style from GetDefaultStyle is only read, never changed. A source
        /// with no case here gives null.
        /// </summary>
        internal static CellStyle BuildStyle(PageSource source, Workbook2 workbook)
        {
            // The style is created and flagged before the switch, so even an unlisted source
            // builds a CellStyle that is then dropped when null is returned.
            CellStyle style = new CellStyle(workbook);
            // SetSheetIndexFlag(false) applies to every case and comes before any case-specific
            // setting.
            style.SetSheetIndexFlag(false);
            // Font name, size and the second ApplyFontNameWithUnderline argument come from this style in most cases, so
            // the built styles follow the workbook's own font.
            CellStyle defaultStyle = workbook.GetDefaultStyle();
            // The cases fall into groups. Normal copies the default style, and five cases set only
            // a number format. The rest set a font through Properties() and, in some cases, a fill
            // through BackgroundValue and borders through Borders().
            switch (source)
            {
                case PageSource.Normal:
                    // CopyFrom runs before the name is set, so if CopyFrom carries a name across,
                    // this case's own name overwrites it.
                    style.CopyFrom(defaultStyle);
                    style.SetStyleNameValue(FeatureFlags.atbh(185140));
                    return style;

                // This case and the next four set only a number format index and a name. They set
                // no font, fill or border values and make no SetAttribute call, so whatever the
                // new CellStyle holds at creation stays.
                case PageSource.Comma:
                    style.SetNumberFormatIndex(43);
                    style.SetStyleNameValue(FeatureFlags.atbh(185156));
                    return style;

                case PageSource.Currency:
                    style.SetNumberFormatIndex(44);
                    style.SetStyleNameValue(FeatureFlags.atbh(185170));
                    return style;

                case PageSource.Percent:
                    style.SetNumberFormatIndex(9);
                    style.SetStyleNameValue(FeatureFlags.atbh(185190));
                    return style;

                case PageSource.CommaNoDecimals:
                    style.SetNumberFormatIndex(41);
                    style.SetStyleNameValue(FeatureFlags.atbh(185208));
                    return style;

                case PageSource.CurrencyNoDecimals:
                    style.SetNumberFormatIndex(42);
                    style.SetStyleNameValue(FeatureFlags.atbh(185230));
                    return style;

                // Hyperlink and FollowedHyperlink differ only in their names. Both take the
                // default font name, underline kind and rounded size, colour the font with
                // Color.Blue as an RGB value, and set the Font flag before passing
                // UnderlineStyle.Single to SetNumberFormat.
                case PageSource.Hyperlink:
                    style.SetStyleNameValue(FeatureFlags.atbh(185258));
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), defaultStyle.Properties().GetUnderlineKind());
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    // Color.Blue.ToArgb() yields a packed int, passed with ValueKind.Rgb just like
                    // the plain integers in later cases.
                    style.Properties().nek.SetColor(ValueKind.Rgb, Color.Blue.ToArgb());
                    style.SetAttribute(FormatFlag.Font);
                    style.Properties().SetNumberFormat(UnderlineStyle.Single);
                    return style;

                case PageSource.FollowedHyperlink:
                    style.SetStyleNameValue(FeatureFlags.atbh(185280));
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), defaultStyle.Properties().GetUnderlineKind());
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    style.Properties().nek.SetColor(ValueKind.Rgb, Color.Blue.ToArgb());
                    style.SetAttribute(FormatFlag.Font);
                    style.Properties().SetNumberFormat(UnderlineStyle.Single);
                    return style;

                // Note passes Alignment.Minor as the second ApplyFontNameWithUnderline argument
                // where Hyperlink passes the default style's GetUnderlineKind(). It then sets font
                // family 2 and theme colour 1, a solid RGB fill, and a thin outline on all four
                // edges from ApplyOutline using one RGB value for every edge.
                case PageSource.Note:
                    style.SetStyleNameValue(FeatureFlags.atbh(185320));
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), Alignment.Minor);
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    // Font family 2 is hard-coded in most cases that set a font, but Hyperlink,
                    // FollowedHyperlink, Neutral, Bad and Good set no family, and the accent cases
                    // take it from the default style.
                    style.Properties().SetFontFamily(2);
                    style.Properties().nek.SetColor(ValueKind.Theme, 1);
                    style.SetAttribute(FormatFlag.Font);
                    style.SetFillPattern(BorderStyle2.Solid);
                    // The fill colour goes through BackgroundValue on the style itself, while the
                    // font colour goes through Properties().nek and each border colour through its
                    // slot's uko.
                    style.BackgroundValue.SetColor(ValueKind.Rgb, 16777164);
                    style.SetAttribute(FormatFlag.Fill);
                    ApplyOutline(style, BorderLineStyle.Thin, 11711154);
                    return style;

                // WarningText has the same font setup as Note except for a Color.Red font, and it
                // sets neither a fill nor a border.
                case PageSource.WarningText:
                    style.SetStyleNameValue(FeatureFlags.atbh(185332));
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), Alignment.Minor);
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    style.Properties().SetFontFamily(2);
                    style.Properties().nek.SetColor(ValueKind.Rgb, Color.Red.ToArgb());
                    style.SetAttribute(FormatFlag.Font);
                    return style;

                // Title is the only case whose font name comes from atbh rather than from the
                // default style. It passes Alignment.Major and fixes the size at 18, so its font
                // does not follow the workbook's font.
                case PageSource.Title:
                    style.SetStyleNameValue(FeatureFlags.atbh(185360));
                    style.Properties().ApplyFontNameWithUnderline(FeatureFlags.atbh(185374), Alignment.Major);
                    style.Properties().SetBold(true);
                    style.Properties().SetFontSize(18);
                    style.Properties().SetFontFamily(2);
                    style.Properties().nek.SetColor(ValueKind.Theme, 3);
                    style.SetAttribute(FormatFlag.Font);
                    return style;

                // Heading1 to Heading3 share bold, font family 2, theme colour 3 and a bottom
                // border in theme colour 4. They differ in size (15, 13, 11), border line (Thick,
                // Thick, Medium) and the tint applied to the border colour.
                case PageSource.Heading1:
                    style.SetStyleNameValue(FeatureFlags.atbh(185392));
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), defaultStyle.Properties().GetUnderlineKind());
                    style.Properties().SetBold(true);
                    style.Properties().SetFontSize(15);
                    style.Properties().SetFontFamily(2);
                    style.Properties().nek.SetColor(ValueKind.Theme, 3);
                    style.SetAttribute(FormatFlag.Font);
                    style.Borders().GetSlot(BorderEdge.Bottom).SetLineStyle(BorderLineStyle.Thick);
                    style.Borders().GetSlot(BorderEdge.Bottom).uko.SetColor(ValueKind.Theme, 4);
                    style.SetAttribute(FormatFlag.BottomBorder);
                    return style;

                case PageSource.Heading2:
                    style.SetStyleNameValue(FeatureFlags.atbh(185412));
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), defaultStyle.Properties().GetUnderlineKind());
                    style.Properties().SetBold(true);
                    style.Properties().SetFontSize(13);
                    style.Properties().SetFontFamily(2);
                    style.Properties().nek.SetColor(ValueKind.Theme, 3);
                    style.SetAttribute(FormatFlag.Font);
                    style.Borders().GetSlot(BorderEdge.Bottom).SetLineStyle(BorderLineStyle.Thick);
                    style.Borders().GetSlot(BorderEdge.Bottom).uko.SetColor(ValueKind.Theme, 4);
                    // Heading1 applies no tint. Heading2 passes this value to ApplyTransparency
                    // and Heading3 a smaller one, both after the theme colour has been set on uko.
                    style.Borders().GetSlot(BorderEdge.Bottom).uko.ApplyTransparency(0.499984740745262);
                    style.SetAttribute(FormatFlag.BottomBorder);
                    return style;

                case PageSource.Heading3:
                    style.SetStyleNameValue(FeatureFlags.atbh(185432));
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), defaultStyle.Properties().GetUnderlineKind());
                    style.Properties().SetBold(true);
                    // Size 11 is fixed here, while Heading4 below takes the default style's
                    // rounded size.
                    style.Properties().SetFontSize(11);
                    style.Properties().SetFontFamily(2);
                    style.Properties().nek.SetColor(ValueKind.Theme, 3);
                    style.SetAttribute(FormatFlag.Font);
                    style.Borders().GetSlot(BorderEdge.Bottom).SetLineStyle(BorderLineStyle.Medium);
                    style.Borders().GetSlot(BorderEdge.Bottom).uko.SetColor(ValueKind.Theme, 4);
                    style.Borders().GetSlot(BorderEdge.Bottom).uko.ApplyTransparency(0.3999755851924192);
                    style.SetAttribute(FormatFlag.BottomBorder);
                    return style;

                // Heading4 keeps the heading font setup but sets no border at all.
                case PageSource.Heading4:
                    style.SetStyleNameValue(FeatureFlags.atbh(185452));
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), defaultStyle.Properties().GetUnderlineKind());
                    style.Properties().SetBold(true);
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    style.Properties().SetFontFamily(2);
                    style.Properties().nek.SetColor(ValueKind.Theme, 3);
                    style.SetAttribute(FormatFlag.Font);
                    return style;

                // Input, Output and Calculation set bold before the font name, then use
                // Alignment.Minor, family 2 and an RGB font colour. Each adds a solid RGB fill and
                // a thin ApplyOutline. Output and Calculation share their fill and outline values
                // and differ only in font colour.
                case PageSource.Input:
                    style.SetStyleNameValue(FeatureFlags.atbh(185472));
                    style.Properties().SetBold(true);
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), Alignment.Minor);
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    style.Properties().SetFontFamily(2);
                    style.Properties().nek.SetColor(ValueKind.Rgb, 4145014);
                    style.SetAttribute(FormatFlag.Font);
                    style.SetFillPattern(BorderStyle2.Solid);
                    style.BackgroundValue.SetColor(ValueKind.Rgb, 16764057);
                    style.SetAttribute(FormatFlag.Fill);
                    ApplyOutline(style, BorderLineStyle.Thin, 8355711);
                    return style;

                case PageSource.Output:
                    style.SetStyleNameValue(FeatureFlags.atbh(185486));
                    style.Properties().SetBold(true);
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), Alignment.Minor);
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    style.Properties().SetFontFamily(2);
                    style.Properties().nek.SetColor(ValueKind.Rgb, 4144959);
                    style.SetAttribute(FormatFlag.Font);
                    style.SetFillPattern(BorderStyle2.Solid);
                    style.BackgroundValue.SetColor(ValueKind.Rgb, 15921906);
                    style.SetAttribute(FormatFlag.Fill);
                    ApplyOutline(style, BorderLineStyle.Thin, 4144959);
                    return style;

                case PageSource.Calculation:
                    style.SetStyleNameValue(FeatureFlags.atbh(185502));
                    style.Properties().SetBold(true);
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), Alignment.Minor);
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    style.Properties().SetFontFamily(2);
                    style.Properties().nek.SetColor(ValueKind.Rgb, 16416000);
                    style.SetAttribute(FormatFlag.Font);
                    style.SetFillPattern(BorderStyle2.Solid);
                    style.BackgroundValue.SetColor(ValueKind.Rgb, 15921906);
                    style.SetAttribute(FormatFlag.Fill);
                    ApplyOutline(style, BorderLineStyle.Thin, 4144959);
                    return style;

                // CheckCell follows the same layout but uses theme colour 0 for the font and a
                // Double outline.
                case PageSource.CheckCell:
                    style.SetStyleNameValue(FeatureFlags.atbh(185528));
                    style.Properties().SetBold(true);
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), Alignment.Minor);
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    style.Properties().SetFontFamily(2);
                    style.Properties().nek.SetColor(ValueKind.Theme, 0);
                    style.SetAttribute(FormatFlag.Font);
                    style.SetFillPattern(BorderStyle2.Solid);
                    style.BackgroundValue.SetColor(ValueKind.Rgb, 10855845);
                    style.SetAttribute(FormatFlag.Fill);
                    ApplyOutline(style, BorderLineStyle.Double, 4144959);
                    return style;

                // LinkedCell is not bold and has no fill. Its only border is a Double bottom edge
                // in an RGB colour, where the headings use a theme colour. Its font colour is the
                // same value as Calculation's.
                case PageSource.LinkedCell:
                    style.SetStyleNameValue(FeatureFlags.atbh(185552));
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), Alignment.Minor);
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    style.Properties().SetFontFamily(2);
                    style.Properties().nek.SetColor(ValueKind.Rgb, 16416000);
                    style.SetAttribute(FormatFlag.Font);
                    style.Borders().GetSlot(BorderEdge.Bottom).SetLineStyle(BorderLineStyle.Double);
                    style.Borders().GetSlot(BorderEdge.Bottom).uko.SetColor(ValueKind.Rgb, 16744449);
                    style.SetAttribute(FormatFlag.BottomBorder);
                    return style;

                // Total is the only case that sets exactly the top and bottom edges: a Double
                // bottom and a Thin top, both in theme colour 4, each followed by its own flag.
                case PageSource.Total:
                    style.SetStyleNameValue(FeatureFlags.atbh(185578));
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), defaultStyle.Properties().GetUnderlineKind());
                    style.Properties().SetBold(true);
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    style.Properties().SetFontFamily(2);
                    style.Properties().nek.SetColor(ValueKind.Theme, 3);
                    style.SetAttribute(FormatFlag.Font);
                    style.Borders().GetSlot(BorderEdge.Bottom).SetLineStyle(BorderLineStyle.Double);
                    style.Borders().GetSlot(BorderEdge.Bottom).uko.SetColor(ValueKind.Theme, 4);
                    style.SetAttribute(FormatFlag.BottomBorder);
                    style.Borders().GetSlot(BorderEdge.Top).SetLineStyle(BorderLineStyle.Thin);
                    style.Borders().GetSlot(BorderEdge.Top).uko.SetColor(ValueKind.Theme, 4);
                    style.SetAttribute(FormatFlag.TopBorder);
                    return style;

                // Neutral, Bad and Good share one layout: the default font name, underline kind
                // and size with no family set, an RGB font colour, and a solid RGB fill with no
                // borders.
                case PageSource.Neutral:
                    style.SetStyleNameValue(FeatureFlags.atbh(185592));
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), defaultStyle.Properties().GetUnderlineKind());
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    style.Properties().nek.SetColor(ValueKind.Rgb, 10249472);
                    style.SetAttribute(FormatFlag.Font);
                    style.SetFillPattern(BorderStyle2.Solid);
                    style.BackgroundValue.SetColor(ValueKind.Rgb, 16771996);
                    style.SetAttribute(FormatFlag.Fill);
                    return style;

                case PageSource.Bad:
                    style.SetStyleNameValue(FeatureFlags.atbh(185604));
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), defaultStyle.Properties().GetUnderlineKind());
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    style.Properties().nek.SetColor(ValueKind.Rgb, 10223622);
                    style.SetAttribute(FormatFlag.Font);
                    style.SetFillPattern(BorderStyle2.Solid);
                    style.BackgroundValue.SetColor(ValueKind.Rgb, 16762830);
                    style.SetAttribute(FormatFlag.Fill);
                    return style;

                case PageSource.Good:
                    style.SetStyleNameValue(FeatureFlags.atbh(185614));
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), defaultStyle.Properties().GetUnderlineKind());
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    style.Properties().nek.SetColor(ValueKind.Rgb, 24832);
                    style.SetAttribute(FormatFlag.Font);
                    style.SetFillPattern(BorderStyle2.Solid);
                    style.BackgroundValue.SetColor(ValueKind.Rgb, 13037518);
                    style.SetAttribute(FormatFlag.Fill);
                    return style;

                // The 24 accent cases pair CopyCellFormat with ApplyBorder. The theme index is the
                // accent number plus 3, from 4 for Accent1 up to 9 for Accent6. The tint is 0d for
                // the plain case, 0.7999… for Percent20, 0.5999… for Percent40 and 0.3999… for
                // Percent60. Plain and Percent60 use font theme 0, while Percent20 and Percent40
                // use font theme 1.
                case PageSource.Accent1:
                    CopyCellFormat(style, defaultStyle, 0);
                    ApplyBorder(style, 4, 0d);
                    // In the accent cases the name is set after the formatting, the reverse of
                    // most other cases, and neither helper touches the name.
                    style.SetStyleNameValue(FeatureFlags.atbh(185632));
                    return style;

                case PageSource.Accent1Percent20:
                    CopyCellFormat(style, defaultStyle, 1);
                    ApplyBorder(style, 4, 0.7999816888943144);
                    style.SetStyleNameValue(FeatureFlags.atbh(185650));
                    return style;

                case PageSource.Accent1Percent40:
                    CopyCellFormat(style, defaultStyle, 1);
                    ApplyBorder(style, 4, 0.5999938962981048);
                    style.SetStyleNameValue(FeatureFlags.atbh(185680));
                    return style;

                case PageSource.Accent1Percent60:
                    CopyCellFormat(style, defaultStyle, 0);
                    ApplyBorder(style, 4, 0.3999755851924192);
                    style.SetStyleNameValue(FeatureFlags.atbh(185710));
                    return style;

                case PageSource.Accent2:
                    CopyCellFormat(style, defaultStyle, 0);
                    ApplyBorder(style, 5, 0d);
                    style.SetStyleNameValue(FeatureFlags.atbh(185740));
                    return style;

                case PageSource.Accent2Percent20:
                    CopyCellFormat(style, defaultStyle, 1);
                    ApplyBorder(style, 5, 0.7999816888943144);
                    style.SetStyleNameValue(FeatureFlags.atbh(185758));
                    return style;

                case PageSource.Accent2Percent40:
                    CopyCellFormat(style, defaultStyle, 1);
                    ApplyBorder(style, 5, 0.5999938962981048);
                    style.SetStyleNameValue(FeatureFlags.atbh(185788));
                    return style;

                case PageSource.Accent2Percent60:
                    CopyCellFormat(style, defaultStyle, 0);
                    ApplyBorder(style, 5, 0.3999755851924192);
                    style.SetStyleNameValue(FeatureFlags.atbh(185818));
                    return style;

                case PageSource.Accent3:
                    CopyCellFormat(style, defaultStyle, 0);
                    ApplyBorder(style, 6, 0d);
                    style.SetStyleNameValue(FeatureFlags.atbh(185848));
                    return style;

                case PageSource.Accent3Percent20:
                    CopyCellFormat(style, defaultStyle, 1);
                    ApplyBorder(style, 6, 0.7999816888943144);
                    style.SetStyleNameValue(FeatureFlags.atbh(185866));
                    return style;

                case PageSource.Accent3Percent40:
                    CopyCellFormat(style, defaultStyle, 1);
                    ApplyBorder(style, 6, 0.5999938962981048);
                    style.SetStyleNameValue(FeatureFlags.atbh(185896));
                    return style;

                case PageSource.Accent3Percent60:
                    CopyCellFormat(style, defaultStyle, 0);
                    ApplyBorder(style, 6, 0.3999755851924192);
                    style.SetStyleNameValue(FeatureFlags.atbh(185926));
                    return style;

                case PageSource.Accent4:
                    CopyCellFormat(style, defaultStyle, 0);
                    ApplyBorder(style, 7, 0d);
                    style.SetStyleNameValue(FeatureFlags.atbh(185956));
                    return style;

                case PageSource.Accent4Percent20:
                    CopyCellFormat(style, defaultStyle, 1);
                    ApplyBorder(style, 7, 0.7999816888943144);
                    style.SetStyleNameValue(FeatureFlags.atbh(185974));
                    return style;

                case PageSource.Accent4Percent40:
                    CopyCellFormat(style, defaultStyle, 1);
                    ApplyBorder(style, 7, 0.5999938962981048);
                    style.SetStyleNameValue(FeatureFlags.atbh(186004));
                    return style;

                case PageSource.Accent4Percent60:
                    CopyCellFormat(style, defaultStyle, 0);
                    ApplyBorder(style, 7, 0.3999755851924192);
                    style.SetStyleNameValue(FeatureFlags.atbh(186034));
                    return style;

                case PageSource.Accent5:
                    CopyCellFormat(style, defaultStyle, 0);
                    ApplyBorder(style, 8, 0d);
                    style.SetStyleNameValue(FeatureFlags.atbh(186064));
                    return style;

                case PageSource.Accent5Percent20:
                    CopyCellFormat(style, defaultStyle, 1);
                    ApplyBorder(style, 8, 0.7999816888943144);
                    style.SetStyleNameValue(FeatureFlags.atbh(186082));
                    return style;

                case PageSource.Accent5Percent40:
                    CopyCellFormat(style, defaultStyle, 1);
                    ApplyBorder(style, 8, 0.5999938962981048);
                    style.SetStyleNameValue(FeatureFlags.atbh(186112));
                    return style;

                case PageSource.Accent5Percent60:
                    CopyCellFormat(style, defaultStyle, 0);
                    ApplyBorder(style, 8, 0.3999755851924192);
                    style.SetStyleNameValue(FeatureFlags.atbh(186142));
                    return style;

                case PageSource.Accent6:
                    CopyCellFormat(style, defaultStyle, 0);
                    ApplyBorder(style, 9, 0d);
                    style.SetStyleNameValue(FeatureFlags.atbh(186172));
                    return style;

                case PageSource.Accent6Percent20:
                    CopyCellFormat(style, defaultStyle, 1);
                    ApplyBorder(style, 9, 0.7999816888943144);
                    style.SetStyleNameValue(FeatureFlags.atbh(186190));
                    return style;

                case PageSource.Accent6Percent40:
                    CopyCellFormat(style, defaultStyle, 1);
                    ApplyBorder(style, 9, 0.5999938962981048);
                    style.SetStyleNameValue(FeatureFlags.atbh(186220));
                    return style;

                case PageSource.Accent6Percent60:
                    CopyCellFormat(style, defaultStyle, 0);
                    ApplyBorder(style, 9, 0.3999755851924192);
                    style.SetStyleNameValue(FeatureFlags.atbh(186250));
                    return style;

                // Explanatory text is the only style that sets SetItalic. It has a gray RGB font and no
                // fill or border.
                case PageSource.ExplanatoryText:
                    style.SetStyleNameValue(FeatureFlags.atbh(186280));
                    style.Properties().SetItalic(true);
                    style.Properties().ApplyFontNameWithUnderline(defaultStyle.Properties().GetFontName(), Alignment.Minor);
                    style.Properties().SetFontSize(defaultStyle.Properties().GetFontSizeRounded());
                    style.Properties().SetFontFamily(2);
                    // This RGB value is the same one Input passes to ApplyOutline.
                    style.Properties().nek.SetColor(ValueKind.Rgb, 8355711);
                    style.SetAttribute(FormatFlag.Font);
                    return style;
            }
            return null;
        }

        /// <summary>
        /// Despite its name, this sets a fill, not a border: a solid pattern, the Fill flag, a
        /// theme background colour, and then ApplyTransparency with the tint. With 0d, as in the
        /// plain accent cases, ApplyTransparency is still called. The Fill flag is set before the
        /// colour here, whereas the inline filled cases set it after.
        /// </summary>
        internal static void ApplyBorder(CellStyle style, int themeIndex, double tint)
        {
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetAttribute(FormatFlag.Fill);
            style.BackgroundValue.SetColor(ValueKind.Theme, themeIndex);
            style.BackgroundValue.ApplyTransparency(tint);
        }

        /// <summary>
        /// Copies font size, name and family from source and sets the font colour to theme index
        /// fontTheme. The source's underline kind is not copied; Alignment.Minor is passed instead.
        /// Only target is changed. Unlike the inline cases, which hard-code family 2, the family
        /// here follows the source.
        /// </summary>
        internal static void CopyCellFormat(CellStyle target, CellStyle source, int fontTheme)
        {
            target.Properties().SetFontSize(source.Properties().GetFontSizeRounded());
            target.Properties().ApplyFontNameWithUnderline(source.Properties().GetFontName(), Alignment.Minor);
            target.Properties().SetFontFamily(source.Properties().GetFontFamily());
            target.Properties().nek.SetColor(ValueKind.Theme, fontTheme);
            target.SetAttribute(FormatFlag.Font);
        }

        /// <summary>
        /// Gives all four edges, in the order left, top, right, bottom, the same line style and RGB
        /// colour, each followed by its own FormatFlag. Note, Input, Output, Calculation and
        /// CheckCell use it.
        /// </summary>
        private static void ApplyOutline(CellStyle style, BorderLineStyle line, int rgb)
        {
            style.Borders().GetSlot(BorderEdge.Left).SetLineStyle(line);
            style.Borders().GetSlot(BorderEdge.Left).uko.SetColor(ValueKind.Rgb, rgb);
            style.SetAttribute(FormatFlag.LeftBorder);
            style.Borders().GetSlot(BorderEdge.Top).SetLineStyle(line);
            style.Borders().GetSlot(BorderEdge.Top).uko.SetColor(ValueKind.Rgb, rgb);
            style.SetAttribute(FormatFlag.TopBorder);
            style.Borders().GetSlot(BorderEdge.Right).SetLineStyle(line);
            style.Borders().GetSlot(BorderEdge.Right).uko.SetColor(ValueKind.Rgb, rgb);
            style.SetAttribute(FormatFlag.RightBorder);
            style.Borders().GetSlot(BorderEdge.Bottom).SetLineStyle(line);
            style.Borders().GetSlot(BorderEdge.Bottom).uko.SetColor(ValueKind.Rgb, rgb);
            style.SetAttribute(FormatFlag.BottomBorder);
        }
    }
}
