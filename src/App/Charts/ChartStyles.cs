/*
 * Builds preset cell styles for one workbook. Each CreateChartStyle method constructs a new
 * Formatting3.CellStyle for the given workbook, sets font, alignment, rotation and fill settings
 * on it, and returns it. Most presets also apply edge values through ApplyBorderEdgeValue, which
 * takes one of the static key fields, a value from Config2.FeatureFlags.atbh, ahc.ValueKind.Text,
 * a colour packed with ToArgb, and 0. Some presets set part of their settings only when
 * Config2.FeatureFlags.atbg returns false, and create the style after the test if it was skipped.
 * Others take a detailed flag that decides whether they apply edge values, and several simply
 * forward to another preset. Apart from the key fields, which are read on each call, the class
 * keeps no state between calls.
 */
using System;

namespace App.Charts
{
  internal class ChartStyles
  {
    /// <summary>
    /// These six fields supply the first argument of every ApplyBorderEdgeValue call in the class.
    /// They are mutable static fields rather than constants, so each preset reads the current value
    /// when it runs. Reassigning KeyPrimary from 3 would change the first argument in every preset
    /// that uses it, including the presets that only forward to another method.
    /// </summary>
    internal static int KeyDefault = 0;
    /// <summary>
    /// The key values skip 1, 2 and 6. No field here holds those numbers, so a preset can only pass
    /// 0, 3, 4, 5, 7 or 8 unless a field is reassigned at run time.
    /// </summary>
    internal static int KeyPrimary = 3;
    internal static int KeySecondary = 4;
    internal static int KeyTertiary = 5;
    /// <summary>
    /// KeyQuaternary (7) and KeyExtra (8) are used far less than the other four. They appear mostly
    /// after a gated block, as in CreateChartStyle044, 050, 069 and 084, or alone, as in
    /// CreateChartStyle021 and 075.
    /// </summary>
    internal static int KeyQuaternary = 7;
    internal static int KeyExtra = 8;

    /// <summary>
    /// Sets only SetItalic(true). CreateChartStyle323 has the same body but is separate code, so the two
    /// must be edited together to stay alike.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle001(Runtime2.Workbook2 workbook) {
      // The workbook is passed straight to the constructor with no null check, as in every preset.
      // Whatever the constructor does with a null workbook happens before any setting is made.
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetItalic(true);
      return style;
    }

    /// <summary>
    /// Sets only the horizontal alignment, to rv.LineStyle.Single. No font, fill or edge value is
    /// touched. CreateChartStyle164 has the same single call in separate code.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle002(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.SetHorizontalAlignment(rv.LineStyle.Single);
      return style;
    }

    /// <summary>
    /// This is the only preset whose extra parameter is an integer. indentLevel reaches
    /// SetIndentLevel unchanged, with no range or sign check here, after the alignment is set to
    /// Vertical. For example, indentLevel 2 yields a style with Vertical alignment and indent 2.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle003(Runtime2.Workbook2 workbook, int indentLevel) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.SetIndentLevel(indentLevel);
      return style;
    }

    /// <summary>
    /// Applies four edge values in the order 3, 4, 5, 0. The colour is Color.Black.ToArgb() each
    /// time, which evaluates to -16777216 (0xFF000000 read as a signed int). Each edge value is
    /// whatever atbh returns for that call's own argument.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle004(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349078), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349090), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349102), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349114), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Uses the same four keys and black colour as CreateChartStyle004, but every call passes a
    /// different atbh argument, so the two presets can end up with different edge values.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle005(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349126), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349138), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349150), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349162), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Only KeyPrimary (3) gets a value. Keys 4, 5 and 0 are left however the new style holds them.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle006(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349174), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Only KeyDefault, which holds 0, gets a value. CreateChartStyle006 sets KeyPrimary instead.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle007(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349186), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 4 and 7 only, skipping 3 and 5. KeyQuaternary appears here outside any gated
    /// block, which most presets that use it do not do.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle008(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349198), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyQuaternary, Config2.FeatureFlags.atbh(349210), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// White font colour via SetColor, SetBold set, and a solid black background. CreateChartStyle015
    /// forwards here. CreateChartStyle091, 124, 209 and 272 repeat the same settings in their own
    /// code, so a change here does not reach them.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle009(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      // SetColor, SetBold and the other font settings go through Properties(). Alignment, fill,
      // rotation, indent and edge values are called on the style itself, and every preset in the
      // class follows this split.
      style.Properties().SetColor(System.Drawing.Color.White);
      style.Properties().SetBold(true);
      // Every preset in this class that sets a fill calls SetFillPattern with Solid before
      // SetBackgroundColor, and this preset keeps that order.
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      return style;
    }

    /// <summary>
    /// Applies four black edge values in the order 3, 4, 5, 0, with no font, fill or alignment
    /// setting. It differs from CreateChartStyle004 only in its atbh arguments.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle010(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349222), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349234), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349246), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349258), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Keys 5 and 0 are applied after the feature check. SetBold and keys 3 and 4 depend on that check.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle011(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      // SetBold and keys 3 and 4 are set only when atbg(16124) returns false. Each
      // gated preset passes a different atbg argument, so reusing one would tie two presets to the
      // same check.
      if (!Config2.FeatureFlags.atbg(16124))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349270), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349282), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // style is still null here only when atbg(16124) returned true. The fresh style then gets
      // keys 5 and 0 and nothing else. On either path the method never returns null.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349294), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349306), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);

      return style;
    }

    /// <summary>
    /// SetFontSize(9), SetBold and Single alignment. CreateChartStyle184 sets the same three in a different
    /// order.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle012(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      // A font size of 9 is the smallest set anywhere in this class. The other presets use 11, 12
      // or 16.
      style.Properties().SetFontSize(9);
      style.Properties().SetBold(true);
      style.SetHorizontalAlignment(rv.LineStyle.Single);
      return style;
    }

    /// <summary>
    /// Applies four black edge values for keys 3, 4, 5 and 0, each taking its own atbh argument. No
    /// font, fill or alignment is set.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle013(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349318), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349330), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349342), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349354), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// The body matches CreateChartStyle013 except for the four atbh arguments. The blank line
    /// before the return changes nothing.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle014(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349366), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349378), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349390), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349402), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);

      return style;
    }

    /// <summary>
    /// Forwards to CreateChartStyle009, so each call gets the new style built there. Any edit to
    /// 009 reaches this preset as well.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle015(Runtime2.Workbook2 workbook) {
      return CreateChartStyle009(workbook);
    }

    /// <summary>
    /// Branches on atbg(16128) and on detailed. If atbg returns false and detailed is false, the
    /// style comes back with nothing set. If atbg returns false and detailed is true, keys 3, 4, 5
    /// and 0 are applied. If atbg returns true, detailed is never read and only keys 5 and 0 are
    /// applied.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle016(Runtime2.Workbook2 workbook, bool detailed) {
      Formatting3.CellStyle style = null;
      // style stays null past this block only when atbg(16128) returns true.
      if (!Config2.FeatureFlags.atbg(16128))
      {
        style = new Formatting3.CellStyle(workbook);
        if (!detailed)
        {
          // Returning here skips the null check and the key 5 and key 0 calls below, so a
          // non-detailed call with atbg false gets a style with no settings at all.
          return style;
        }
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349414), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349426), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // style is null here exactly when atbg returned true. For example, detailed false with atbg
      // true still gets keys 5 and 0, unlike detailed false with atbg false.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349438), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349450), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold is set before the detailed test, so a non-detailed result still carries SetBold but no keys.
    /// The detailed path adds key 3 inside the check, then keys 4, 5 and 0.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle017(Runtime2.Workbook2 workbook, bool detailed) {
      Formatting3.CellStyle style = null;
      // Gated on atbg(16132); SetBold and key 3 are set only when this returns false.
      if (!Config2.FeatureFlags.atbg(16132))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        if (!detailed)
        {
          return style;
        }
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349462), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // Reached with style null only when atbg(16132) returned true. In that case detailed is
      // ignored, and the fresh style gets keys 4, 5 and 0 but no SetBold.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349474), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349486), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349498), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Same shape as CreateChartStyle011, but gated on atbg(16136): SetBold and keys 3, 4 inside the
    /// check, keys 5 and 0 after it.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle018(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16136))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349510), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349522), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // style is null here only if atbg(16136) returned true. The fresh style then gets keys 5 and
      // 0, without SetBold or keys 3 and 4.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349534), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349546), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);

      return style;
    }

    /// <summary>
    /// Sets only SetBold. Many presets below repeat this exact body as separate methods: 077, 079, 086,
    /// 093, 094, 119, 121, 158, 178, 226, 234, 241, 267, 294 and 298.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle019(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      // A bold-only preset. Because no other method forwards here, a change to this body does not
      // reach the copies listed in the summary above.
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black only. Keys 5 and 0 are not set.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle020(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349558), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349570), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only KeyExtra (8), outside any gated block. CreateChartStyle075 has the same shape
    /// with its own atbh argument.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle021(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(349582), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// The white-on-black font and fill and SetBold are set only when atbg(16140) returns false. Keys
    /// 3, 4 and 0 follow the block; key 5 is not applied.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle022(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16140))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetColor(System.Drawing.Color.White);
        style.Properties().SetBold(true);
        style.SetFillPattern(bty.BorderStyle2.Solid);
        style.SetBackgroundColor(System.Drawing.Color.Black);
      }
      // If atbg(16140) returned true, the fresh style has no white font, bold or black fill, only
      // the keys 3, 4 and 0 applied below.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349594), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349606), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349618), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with keys 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle023(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      // KeyTertiary goes before KeyDefault, the 5-then-0 order most presets in the file use for
      // this pair.
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349630), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349642), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);

      return style;
    }

    /// <summary>
    /// Keys 5 and 0 in black, without SetBold.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle024(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);

      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349654), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349666), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3, 4 and 8 in black and skips keys 5 and 0. Few presets pair KeyExtra with keys
    /// 3 and 4 without a gate.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle025(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349678), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349690), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(349702), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3, 4, 5 and 0 in black, each from its own atbh argument. The result carries
    /// edge values only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle026(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349714), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349726), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349738), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349750), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Gated on atbg(16144): SetBold and keys 3, 4 inside the check, keys 5 and 0 after it.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle027(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16144))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349762), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349774), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // style is null here only when atbg(16144) returned true. The fresh style then carries keys
      // 5 and 0 alone.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349786), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349798), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);

      return style;
    }

    /// <summary>
    /// Applies keys 4, 5 and 0 without key 3. CreateChartStyle029 and 030 use the same key set with
    /// their own atbh arguments.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle028(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349810), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349822), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349834), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies the same three black keys, 4, 5 and 0, as CreateChartStyle028. Only the atbh
    /// arguments differ.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle029(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349846), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349858), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349870), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 4, 5 and 0 in black for the third time in a row of presets. Key 3 is left
    /// unset.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle030(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349882), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349894), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349906), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Gated on atbg(16148): SetBold and keys 3, 4 inside the check, keys 5 and 0 after it.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle031(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16148))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349918), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349930), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // style is null here only when atbg(16148) returned true, and the fresh style then gets keys
      // 5 and 0 only.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349942), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(349954), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);

      return style;
    }

    /// <summary>
    /// If atbg(16152) returns false, the style gets SetBold and keys 3 and 4. Keys 5, 0 and 8 are
    /// applied whichever way the check goes. With atbg returning true, the result holds keys 5, 0
    /// and 8 and no SetBold.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle032(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16152))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(349966), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(349978), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // This null check is what lets the three calls below run on both paths. Without it, a true
      // result from atbg would leave style null for the next call.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(349990), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350002), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(350014), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);

      return style;
    }

    /// <summary>
    /// Applies keys 3, 5 and 0 in black, skipping key 4 between them.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle033(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350026), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350038), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350050), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with a blue font on a solid silver fill. FromArgb(51, 51, 153) has alpha 255 and packs
    /// to 0xFF333399; FromArgb(192, 192, 192) packs to 0xFFC0C0C0.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle034(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(51, 51, 153));
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      return style;
    }

    /// <summary>
    /// Applies four black edge values in the usual 3, 4, 5, 0 order and sets no font or fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle035(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350062), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350074), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350086), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350098), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Gated on atbg(16156): SetBold and keys 3, 4 inside the check, keys 5 and 0 after it.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle036(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16156))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350110), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350122), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // Reached with style null only after atbg(16156) returned true. The result then has keys 5
      // and 0 and no SetBold.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350134), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350146), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black only, the same shape as CreateChartStyle020.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle037(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350158), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350170), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// The CreateChartStyle034 settings plus SetFontSize(11) and key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle038(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(51, 51, 153));
      style.Properties().SetFontSize(11);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      // The edge value is black even though the font is 0xFF333399. Font colour and edge colour
      // are set independently in every preset.
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350182), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Has the same flow as CreateChartStyle016, gated on atbg(16160). If atbg returns false, a
    /// non-detailed call returns an empty style and a detailed call gets keys 3, 4, 5 and 0. If
    /// atbg returns true, detailed is not read and keys 5 and 0 are applied.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle039(Runtime2.Workbook2 workbook, bool detailed) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16160))
      {
        style = new Formatting3.CellStyle(workbook);
        if (!detailed)
        {
          // Returns before any edge value is set, so no key 5 or key 0 value is applied on this
          // path.
          return style;
        }
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350196), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350208), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // Null here only when atbg(16160) returned true, so keys 5 and 0 are the only settings in
      // that case.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350220), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350232), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Same flow as CreateChartStyle017, gated on atbg(16164). SetBold comes before the detailed test,
    /// so the non-detailed result has SetBold and no keys.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle040(Runtime2.Workbook2 workbook, bool detailed) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16164))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        if (!detailed)
        {
          return style;
        }
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350244), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // If atbg(16164) returned true, the fresh style gets keys 4, 5 and 0 without SetBold,
      // whatever detailed is.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350256), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350268), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350280), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, white font, SetFontSize(11) and a solid fill of FromArgb(102, 102, 153), which packs to
    /// 0xFF666699. Keys 0 and 8 are applied in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle041(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.Properties().SetFontSize(11);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(102, 102, 153));
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350292), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      // KeyExtra comes after KeyDefault, so key 8 is the last edge value applied.
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(350306), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, solid silver fill, then keys 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle042(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350318), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350330), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 5 and 0 in black with no SetBold. It has the same key set as
    /// CreateChartStyle024.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle043(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350342), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350354), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Font colour 0xFF666699, SetBold and silver fill are set only when atbg(16168) returns false.
    /// Keys 3, 0, 7 and 8 follow the block in that order.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle044(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16168))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.Properties().SetColor(System.Drawing.Color.FromArgb(102, 102, 153));
        style.SetFillPattern(bty.BorderStyle2.Solid);
        style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      }
      // With atbg(16168) true, no font colour, bold or silver fill is set, and the fresh style
      // carries only keys 3, 0, 7 and 8.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350366), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350378), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyQuaternary, Config2.FeatureFlags.atbh(350392), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(350404), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies four black edge values, keys 3, 4, 5 and 0. There is no gate and no font or fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle045(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350416), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350428), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350440), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350452), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Uses the same key sequence as CreateChartStyle045. Only the atbh arguments differ.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle046(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350464), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350476), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350488), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350500), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only KeySecondary (4), in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle047(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350512), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 4, 5 and 0 in black, the same set as CreateChartStyle028.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle048(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350524), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350536), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350548), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold and Single alignment, then keys 5, 4 and 0. Key 5 comes before key 4 here, unlike most
    /// presets.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle049(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetHorizontalAlignment(rv.LineStyle.Single);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350560), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350572), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350584), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, Single alignment and keys 3, 4 are set only when atbg(16172) returns false. Keys 5, 0,
    /// 7 and 8 follow the block.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle050(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16172))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.SetHorizontalAlignment(rv.LineStyle.Single);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350596), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350608), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // Null here only when atbg(16172) returned true. The fresh style then has keys 5, 0, 7 and 8
      // but no bold, alignment, or keys 3 and 4.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350620), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350632), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyQuaternary, Config2.FeatureFlags.atbh(350644), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(350656), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);

      return style;
    }

    /// <summary>
    /// SetBold, Single alignment, then keys 4, 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle051(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetHorizontalAlignment(rv.LineStyle.Single);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350668), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350680), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350692), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, Single alignment and key 3 are set only when atbg(16176) returns false. Keys 4, 5 and 0
    /// follow the block.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle052(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16176))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.SetHorizontalAlignment(rv.LineStyle.Single);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350704), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // style is null at this point only after atbg(16176) returned true. Keys 4, 5 and 0 are then
      // the only settings.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350716), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350728), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350740), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);

      return style;
    }

    /// <summary>
    /// SetBold and SetFontSize(11) only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle053(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      return style;
    }

    /// <summary>
    /// SetBold and key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle054(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350752), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only KeyDefault (0), in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle055(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350768), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, white font, solid fill of FromArgb(51, 51, 51), which packs to 0xFF333333.
    /// CreateChartStyle303 repeats these settings.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle056(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(51, 51, 51));
      return style;
    }

    /// <summary>
    /// White font, SetItalic, Single alignment and the 0xFF333333 fill. SetBold is not set.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle057(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.Properties().SetItalic(true);
      style.SetHorizontalAlignment(rv.LineStyle.Single);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(51, 51, 51));
      return style;
    }

    /// <summary>
    /// The settings of CreateChartStyle057 without the Single alignment: a white italic font on a
    /// solid 0xFF333333 fill, with no SetBold.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle058(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.Properties().SetItalic(true);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(51, 51, 51));
      return style;
    }

    /// <summary>
    /// Applies only KeyPrimary (3), in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle059(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350784), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with keys 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle060(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350798), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350814), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only KeyTertiary (5), in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle061(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350830), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 0, skipping 4 and 5.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle062(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350842), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350854), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 3, in black, with its own atbh argument.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle063(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350870), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with key 3 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle064(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350882), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies one black edge value, for key 3.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle065(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350894), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies four black edge values for keys 3, 4, 5 and 0. No gate applies.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle066(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350906), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350918), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350930), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(350942), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 4, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle067(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350954), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Gated on atbg(16180): SetBold and keys 3, 4 inside the check, keys 5 and 0 after it.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle068(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16180))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(350966), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(350978), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // style is null here only if atbg(16180) returned true. The result then has keys 5 and 0
      // alone.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(350990), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351002), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold and keys 3, 4, 5 are set only when atbg(16184) returns false. Keys 0, 7 and 8 follow the
    /// block.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle069(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16184))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351014), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351026), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351038), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // Reached with style null only when atbg(16184) returned true. The fresh style then gets
      // keys 0, 7 and 8, and none of SetBold or keys 3, 4, 5.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351050), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyQuaternary, Config2.FeatureFlags.atbh(351062), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(351074), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with keys 4, 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle070(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351086), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351098), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351110), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, Single alignment and key 3 are set only when atbg(16188) returns false. Keys 4, 5 and 0
    /// follow the block.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle071(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16188))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.SetHorizontalAlignment(rv.LineStyle.Single);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351122), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // If atbg(16188) returned true, the fresh style skips SetBold, Single alignment and key 3,
      // and carries keys 4, 5 and 0.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351134), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351146), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351158), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, a solid FromArgb(255, 255, 204) fill (0xFFFFFFCC) and key 3 are set only when
    /// atbg(16192) returns false. Keys 4, 5 and 0 follow the block.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle072(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16192))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.SetFillPattern(bty.BorderStyle2.Solid);
        style.SetBackgroundColor(System.Drawing.Color.FromArgb(255, 255, 204));
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351170), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // Null here only after atbg(16192) returned true. The 0xFFFFFFCC fill and SetBold are then
      // absent, and only keys 4, 5 and 0 are set.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351182), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351194), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351206), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, SetItalic and the 0xFFFFFFCC fill, with keys 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle073(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetItalic(true);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(255, 255, 204));
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351218), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351230), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with keys 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle074(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351244), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351256), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only KeyExtra (8), in black, with no gate.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle075(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(351268), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold and the 0xFFFFFFCC fill are set only when atbg(16196) returns false. Keys 5, 0 and 8
    /// follow the block.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle076(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16196))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.SetFillPattern(bty.BorderStyle2.Solid);
        style.SetBackgroundColor(System.Drawing.Color.FromArgb(255, 255, 204));
      }
      // With atbg(16196) true, the fresh style has no bold or fill and holds keys 5, 0 and 8.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351280), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351292), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(351306), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// A bold-only body in separate code. Nothing forwards between this and the other bold-only
    /// presets.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle077(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// Applies only key 3, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle078(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351318), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets bold only, with no edge values, fill or alignment.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle079(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// Sets a solid silver fill, FromArgb(192, 192, 192) with alpha 255, and nothing else.
    /// CreateChartStyle122, 161 and 293 have the same two calls.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle080(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      return style;
    }

    /// <summary>
    /// Wrap alignment with the solid silver fill. The alignment is set before the fill pattern.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle081(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.SetHorizontalAlignment(rv.LineStyle.Wrap);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      return style;
    }

    /// <summary>
    /// Applies only key 3, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle082(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351330), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 5, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle083(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351342), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// When atbg(16200) returns false, only keys 3, 4 and 5 are set inside the check; SetBold is not
    /// set. Keys 0, 7 and 8 follow the block. CreateChartStyle085 forwards here.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle084(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16200))
      {
        style = new Formatting3.CellStyle(workbook);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351354), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351366), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351378), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // style is null here only when atbg(16200) returned true. The result then has keys 0, 7 and
      // 8 but none of keys 3, 4 and 5.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351390), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyQuaternary, Config2.FeatureFlags.atbh(351402), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(351414), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Each call returns the new style CreateChartStyle084 builds, including its atbg(16200) test.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle085(Runtime2.Workbook2 workbook) {
      return CreateChartStyle084(workbook);
    }

    /// <summary>
    /// Sets bold only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle086(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// Applies the four black keys 3, 4, 5 and 0, each from its own atbh argument.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle087(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351426), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351438), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351450), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351462), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, SetFontSize(12) and a 90-degree rotation, with no keys applied.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle088(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(12);
      style.SetRotationAngle(90); // szövegirány: 90°
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 0 in black, the same set as CreateChartStyle062.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle089(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351474), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351486), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Gated on atbg(16204): SetBold and keys 3, 4 inside the check, keys 5 and 0 after it.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle090(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16204))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351498), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351510), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // Null here only after atbg(16204) returned true. The fresh style then has keys 5 and 0
      // only.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351522), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351534), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetColor comes before SetBold here, the same order as CreateChartStyle009.
    /// CreateChartStyle124, 209 and 272 set bold first. The resulting settings are the same.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle091(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.Properties().SetBold(true);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      return style;
    }

    /// <summary>
    /// SetBold with key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle092(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351546), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets bold only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle093(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// Sets bold only, as a separate copy of the same body.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle094(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// SetBold with keys 3 and 5 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle095(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351562), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351574), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 5 in black, the key set of CreateChartStyle095 without SetBold.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle096(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351586), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351598), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Unlike every other preset, the value for key 3 comes from
    /// Converters2.EnumTextMapper.FormatChartType(lineStyle) rather than atbh, so it changes with
    /// the caller's lineStyle. The colour stays black, and lineStyle is not checked here.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle097(Runtime2.Workbook2 workbook, ajs.BorderLineStyle lineStyle) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Converters2.EnumTextMapper.FormatChartType(lineStyle), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle098(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351610), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351626), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with keys 3, 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle099(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351642), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351654), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351668), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 0, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle100(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351680), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Every edge value here uses FromArgb(128, 128, 128).ToArgb(), which is 0xFF808080, or
    /// -8355712 as a signed int. Keys 3 and 4 depend on atbg(16208) returning false. Keys 5 and 0
    /// are applied either way, and no font or fill is set.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle101(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16208))
      {
        style = new Formatting3.CellStyle(workbook);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351692), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351704), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
      }
      // style is null here only if atbg(16208) returned true. The style then holds the two grey
      // keys 5 and 0.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351716), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351728), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies four black edge values, keys 3, 4, 5 and 0.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle102(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351740), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351752), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351764), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351776), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// The colours are mixed. Inside the atbg(16212) block, key 3 is grey (-8355712) and key 4 is
    /// black (-16777216). After it, keys 5 and 0 are grey. If atbg returns true, only the grey keys
    /// 5 and 0 are present.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle103(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16212))
      {
        style = new Formatting3.CellStyle(workbook);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351788), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351800), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // Null only after atbg(16212) returned true, in which case no black edge value is applied at
      // all.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351812), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351824), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3, 4 and 5 in grey 0xFF808080 (-8355712), with no key 0, no gate and no font
    /// setting.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle104(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351836), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351848), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351860), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Key 0 is applied before key 4 here, the reverse of the order most presets use.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle105(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351872), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351884), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, key 5 in grey, then a solid fill of FromArgb(128, 128, 0), which packs to 0xFF808000.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle106(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      // The grey edge value is FromArgb(128, 128, 128).ToArgb(), -8355712. It is set before the
      // fill, while the fill uses a different colour, 0xFF808000.
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351896), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(128, 128, 0));
      return style;
    }

    /// <summary>
    /// SetBold, font 0xFF808000, solid fill FromArgb(51, 51, 0) = 0xFF333300.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle107(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(128, 128, 0));
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(51, 51, 0));
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle108(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351908), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351920), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 3, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle109(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351932), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 4, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle110(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351944), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with a solid 0xFF808000 fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle111(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(128, 128, 0));
      return style;
    }

    /// <summary>
    /// Applies four black edge values in the order 3, 4, 5, 0.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle112(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(351956), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(351968), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(351980), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(351992), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Keys 3 and 4 use FromArgb(128, 0, 0).ToArgb(): 0xFF800000, which is -8388608 as a signed
    /// int.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle113(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352004), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352016), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with keys 5 and 0 in 0xFF800000.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle114(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      // Both edge values use the 0xFF800000 colour, -8388608 once packed by ToArgb.
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352028), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352042), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 3, in 0xFF800000 (-8388608).
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle115(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352054), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 3, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle116(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352066), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle117(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352078), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352090), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Keys 3, 4 and 5 depend on atbg(16216) returning false. Keys 7 and then 0 follow either way,
    /// so 7 goes before 0. Neither path sets a font.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle118(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16216))
      {
        style = new Formatting3.CellStyle(workbook);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352102), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352114), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352126), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // Null here only when atbg(16216) returned true. The result then holds keys 7 and 0 only.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyQuaternary, Config2.FeatureFlags.atbh(352138), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352150), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets bold only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle119(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// SetBold, white font and keys 3, 4 are set only when atbg(16220) returns false. Keys 5 and 0 and
    /// the solid black fill follow the block, so the fill does not depend on the check.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle120(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16220))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.Properties().SetColor(System.Drawing.Color.White);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352162), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352178), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // If atbg(16220) returned true, the fresh style gets keys 5 and 0 and the black fill but no
      // white font or bold.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352190), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352202), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      return style;
    }

    /// <summary>
    /// Sets bold only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle121(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// Sets the solid silver fill only, the same calls as CreateChartStyle080.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle122(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      return style;
    }

    /// <summary>
    /// SetBold with key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle123(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352214), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Same settings as CreateChartStyle009, with SetBold set before the font colour.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle124(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      return style;
    }

    /// <summary>
    /// SetBold and key 0 in black, then a solid silver fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle125(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352226), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      return style;
    }

    /// <summary>
    /// SetBold with keys 4, 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle126(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352238), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352250), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352262), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 4, 5 and 0 in black without SetBold. It is the key set of CreateChartStyle126
    /// on its own.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle127(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352274), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352286), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352298), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold is set whatever detailed is. Keys 3, 4 and 5 are added only when detailed is true. Key 0
    /// is never applied here.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle128(Runtime2.Workbook2 workbook, bool detailed) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      if (detailed)
      {
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352310), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352322), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352334), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      return style;
    }

    /// <summary>
    /// Like CreateChartStyle128 without SetBold. With detailed false the style comes back with
    /// nothing set. With detailed true it gets keys 3, 4 and 5, never key 0. CreateChartStyle148,
    /// 171, 189 and 203 have the same shape.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle129(Runtime2.Workbook2 workbook, bool detailed) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      if (detailed)
      {
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352346), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352358), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352370), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      return style;
    }

    /// <summary>
    /// SetBold, Single alignment and key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle130(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetHorizontalAlignment(rv.LineStyle.Single);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352382), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Single alignment is set after the two edge values, keys 3 and 4. Most presets set alignment
    /// first.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle131(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352394), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352410), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.SetHorizontalAlignment(rv.LineStyle.Single);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle132(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352426), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352442), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, then keys 5, 0 and 4 in that order, unlike the usual ascending order.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle133(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352454), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352470), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352486), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 3, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle134(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352502), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 5, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle135(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352518), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 3, in black, with its own atbh argument.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle136(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352530), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies one more key-3-only preset in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle137(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352542), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3, 5 and 0 in black, skipping key 4.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle138(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352554), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352566), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352582), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies four black edge values, keys 3, 4, 5 and 0.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle139(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352598), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352610), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352622), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352634), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, a 0xFF800000 font and keys 3, 4 in that colour are set only when atbg(16224) returns
    /// false. After the block, keys 5 and 8 use 0xFF800000 while key 0 is black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle140(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16224))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.Properties().SetColor(System.Drawing.Color.FromArgb(128, 0, 0));
        // The edge colour FromArgb(128, 0, 0).ToArgb() is -8388608, the same 0xFF800000 as the
        // font set just above.
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352646), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352658), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      }
      // Null here only after atbg(16224) returned true. The fresh style then has keys 5, 8 and 0
      // with no font colour or bold.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352670), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(352682), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352694), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, a 0xFF808000 font, SetFontSize(12), 90-degree rotation and Vertical alignment are set only when
    /// atbg(16228) returns false. After the block, keys 3, 4 and 0 are black while key 5 is
    /// 0xFF800000.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle141(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16228))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.Properties().SetColor(System.Drawing.Color.FromArgb(128, 128, 0));
        style.Properties().SetFontSize(12);
        style.SetRotationAngle(90); // szövegirány: 90°
        style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      }
      // style is null here only when atbg(16228) returned true. Font, size, rotation and alignment
      // are then all absent, and only the four edge values are set.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352706), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352718), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352730), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352742), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// The same structure as CreateChartStyle141 under atbg(16232), but with font colour
    /// FromArgb(0, 0, 0). That colour has alpha 255 and packs to 0xFF000000, the same ARGB value as
    /// Color.Black. Key 5 is 0xFF800000, and keys 3, 4 and 0 are black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle142(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16232))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.Properties().SetColor(System.Drawing.Color.FromArgb(0, 0, 0));
        style.Properties().SetFontSize(12);
        style.SetRotationAngle(90); // szövegirány: 90°
        style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      }
      // Null only if atbg(16232) returned true. The result then has the four edge values and no
      // font, rotation or alignment.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352754), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352766), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352778), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352790), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies four black edge values, keys 3, 4, 5 and 0.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle143(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352802), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352814), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352826), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352838), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Black font colour with Vertical alignment; SetBold is not set.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle144(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.Black);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle145(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352850), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352862), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold and keys 3, 0 are set only when atbg(16236) returns false. Key 8 and the solid silver
    /// fill follow the block.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle146(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16236))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352874), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352886), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // If atbg(16236) returned true, the fresh style has no bold or keys 3 and 0, only key 8 and
      // the silver fill.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(352898), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      return style;
    }

    /// <summary>
    /// SetBold with keys 4, 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle147(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352910), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352922), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(352934), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets nothing when detailed is false. When detailed is true it applies keys 3, 4 and 5 in
    /// black and never key 0.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle148(Runtime2.Workbook2 workbook, bool detailed) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      if (detailed)
      {
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352946), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(352958), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352970), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      return style;
    }

    /// <summary>
    /// SetBold, SetFontSize(11) and key 3 in 0xFF800000 are set only when atbg(16240) returns false. Keys 5 and
    /// 0, also 0xFF800000, follow the block.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle149(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16240))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.Properties().SetFontSize(11);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(352982), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      }
      // style is null here only when atbg(16240) returned true. The result then carries the dark
      // red keys 5 and 0, without bold or a font size.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(352994), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353008), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, SetFontSize(12), 90-degree rotation, with keys 5 and 0 in 0xFF800000.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle150(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(12);
      style.SetRotationAngle(90); // szövegirány: 90°
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353020), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353032), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Keys 3 and 4 in 0xFF800000 (-8388608), then Vertical alignment. No font setting is made.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle151(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353044), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353056), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// Applies only key 3, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle152(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353068), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 3, in 0xFF800000 (-8388608).
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle153(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353080), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies key 3 in 0xFF800000 with its own atbh argument.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle154(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353092), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Another key-3-only preset in 0xFF800000 (-8388608).
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle155(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353108), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle156(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353120), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353132), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies four black edge values in the order 3, 4, 5, 0.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle157(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353144), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353156), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353168), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353180), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets bold only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle158(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// SetBold with keys 4, 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle159(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353192), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353204), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353216), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle160(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353228), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets the solid silver fill only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle161(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      return style;
    }

    /// <summary>
    /// SetBold, 90-degree rotation, Vertical alignment and key 3 are set only when atbg(16244) returns
    /// false. No SetFontSize is set, unlike CreateChartStyle141. Keys 4, 5 and 0 follow the block.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle162(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16244))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.SetRotationAngle(90); // szövegirány: 90°
        style.SetHorizontalAlignment(rv.LineStyle.Vertical);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353240), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // Null here only after atbg(16244) returned true. The fresh style then has keys 4, 5 and 0
      // with no bold, rotation or alignment.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353252), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353264), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353276), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Gated on atbg(16248): SetBold and keys 3, 4 inside the check, keys 5 and 0 after it.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle163(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16248))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353288), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353300), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // style is null here only if atbg(16248) returned true. Keys 5 and 0 are then the only
      // settings.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353312), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353324), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets Single alignment only, the same single call as CreateChartStyle002.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle164(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.SetHorizontalAlignment(rv.LineStyle.Single);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle165(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353336), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353348), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 3, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle166(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353360), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, white font and keys 0, 8 in black, then a solid 0xFF333333 fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle167(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353372), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(353384), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(51, 51, 51));
      return style;
    }

    /// <summary>
    /// SetBold with keys 4, 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle168(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353396), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353408), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353420), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 4, 5 and 0 in black without SetBold.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle169(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353432), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353444), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353456), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold always; keys 3, 4 and 5 only when detailed, as in CreateChartStyle128.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle170(Runtime2.Workbook2 workbook, bool detailed) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      if (detailed)
      {
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353468), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353480), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353492), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      return style;
    }

    /// <summary>
    /// Sets nothing unless detailed is true, in which case it applies keys 3, 4 and 5 in black. Key
    /// 0 is never set.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle171(Runtime2.Workbook2 workbook, bool detailed) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      if (detailed)
      {
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353504), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353516), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353528), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      return style;
    }

    /// <summary>
    /// SetBold with a 90-degree rotation; no SetFontSize is set.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle172(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetRotationAngle(90); // szövegirány: 90°
      return style;
    }

    /// <summary>
    /// Keys 3, 4 and 5 are set only when atbg(16252) returns false. Key 0 and Vertical alignment
    /// follow the block; SetBold is never set here.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle173(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16252))
      {
        style = new Formatting3.CellStyle(workbook);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353540), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353556), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353572), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // Null only after atbg(16252) returned true. The result then holds key 0 and Vertical
      // alignment.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353584), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// SetBold with keys 3, 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle174(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353596), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353608), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353620), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 3, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle175(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353632), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle176(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353648), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353660), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies four black edge values, keys 3, 4, 5 and 0.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle177(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353672), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353684), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353696), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353708), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets bold only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle178(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// Gated on atbg(16256): SetBold and keys 3, 4 inside the check, keys 5 and 0 after it.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle179(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16256))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353720), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353732), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // style is null here only when atbg(16256) returned true. The fresh style then has keys 5
      // and 0 only.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353744), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353756), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle180(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353768), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with a FromArgb(255, 204, 0) font (0xFFFFCC00) on a solid black fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle181(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(255, 204, 0));
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      return style;
    }

    /// <summary>
    /// Applies four black edge values in the order 3, 4, 5, 0.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle182(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353780), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353792), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353804), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353816), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle183(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353828), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353840), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Same three settings as CreateChartStyle012, with SetBold set before SetFontSize(9).
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle184(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(9);
      style.SetHorizontalAlignment(rv.LineStyle.Single);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black, each from its own atbh argument.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle185(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353852), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353864), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 3, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle186(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353876), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold and keys 3, 0 are set only when atbg(16260) returns false. Key 8 and a solid 0xFFFFCC00
    /// fill follow the block.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle187(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16260))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353888), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353900), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // If atbg(16260) returned true, the fresh style has no bold and no keys 3 or 0, just key 8
      // and the 0xFFFFCC00 fill.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(353912), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(255, 204, 0));
      return style;
    }

    /// <summary>
    /// Applies keys 4, 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle188(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353924), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353936), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(353948), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies edge values only when detailed is true: keys 3, 4 and 5 in black. A non-detailed
    /// call returns a style with nothing set.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle189(Runtime2.Workbook2 workbook, bool detailed) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      if (detailed)
      {
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353960), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(353972), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(353984), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      return style;
    }

    /// <summary>
    /// SetBold, a 0xFFFFCC00 font and keys 3, 5 are set only when atbg(16264) returns false. Key 0 and
    /// the solid black fill follow the block.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle190(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16264))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.Properties().SetColor(System.Drawing.Color.FromArgb(255, 204, 0));
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(353996), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354008), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // Null here only after atbg(16264) returned true. The style then gets key 0 and the black
      // fill but no 0xFFFFCC00 font or bold.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354020), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      return style;
    }

    /// <summary>
    /// Single alignment and keys 3, 4 are set only when atbg(16268) returns false; SetBold is not set.
    /// Keys 5 and 0 follow the block.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle191(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16268))
      {
        style = new Formatting3.CellStyle(workbook);
        style.SetHorizontalAlignment(rv.LineStyle.Single);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354032), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354044), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      // style is null only if atbg(16268) returned true. Keys 5 and 0 are then the only settings.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354056), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354068), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 3, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle192(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354080), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies key 3 in black with its own atbh argument.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle193(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354096), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies four black edge values, keys 3, 4, 5 and 0.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle194(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354108), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354120), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354132), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354144), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 4, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle195(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354156), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 4 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle196(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354168), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354180), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Keys 3, 4 and 5 depend on atbg(16272) returning false. Keys 0 and 8 follow either way. No
    /// font or fill is set, so with atbg true the style holds only keys 0 and 8.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle197(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16272))
      {
        style = new Formatting3.CellStyle(workbook);
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354192), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354204), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354216), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354228), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyExtra, Config2.FeatureFlags.atbh(354240), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies four black edge values in the order 3, 4, 5, 0.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle198(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354252), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354264), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354276), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354288), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies the same four black keys as CreateChartStyle198, with its own atbh arguments.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle199(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354300), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354312), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354324), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354336), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle200(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354348), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354360), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black, each from its own atbh argument.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle201(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354372), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354384), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 4, 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle202(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354396), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354408), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354420), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets edge values only when detailed is true: keys 3, 4 and 5. Key 0 is never applied.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle203(Runtime2.Workbook2 workbook, bool detailed) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      if (detailed)
      {
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354432), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354444), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
        style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354456), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      }
      return style;
    }

    /// <summary>
    /// Applies keys 3, 5 and 0 in black, skipping key 4.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle204(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354468), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354480), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354492), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies four black edge values, keys 3, 4, 5 and 0.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle205(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354504), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354516), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354528), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354540), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 0, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle206(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354552), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies four black edge values in the usual order.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle207(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354564), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354576), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354588), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354600), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies four black edge values. This is the target of the most forwarders in the file:
    /// CreateChartStyle221, 236, 246, 259, 274, 289, 302, 315 and 325 all return its result, so an
    /// edit here changes all ten presets.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle208(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354612), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354624), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354636), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354648), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// White font, SetBold and solid black fill. CreateChartStyle260 forwards here.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle209(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      return style;
    }

    /// <summary>
    /// The settings of CreateChartStyle209 with Wrap alignment added last. CreateChartStyle261
    /// forwards here.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle210(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      style.SetHorizontalAlignment(rv.LineStyle.Wrap);
      return style;
    }

    /// <summary>
    /// SetBold, SetFontSize(11), Vertical alignment and key 0 in black. CreateChartStyle212 forwards here.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle211(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354660), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Forwards to CreateChartStyle211 and returns the new style built there.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle212(Runtime2.Workbook2 workbook) {
      return CreateChartStyle211(workbook);
    }

    /// <summary>
    /// Sets Fill alignment only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle213(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.SetHorizontalAlignment(rv.LineStyle.Fill);
      return style;
    }

    /// <summary>
    /// SetFontSize(11) with Vertical alignment.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle214(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetFontSize(11);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// SetFontSize(11) only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle215(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetFontSize(11);
      return style;
    }

    /// <summary>
    /// SetItalic, Vertical alignment and a solid silver fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle216(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetItalic(true);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      return style;
    }

    /// <summary>
    /// The settings of CreateChartStyle216 without SetItalic: Vertical alignment and the silver
    /// fill. CreateChartStyle265 has the same calls.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle217(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      return style;
    }

    /// <summary>
    /// SetBold, Fill alignment and a solid silver fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle218(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetHorizontalAlignment(rv.LineStyle.Fill);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      return style;
    }

    /// <summary>
    /// SetBold, SetFontSize(11) and key 0 in black, as in CreateChartStyle231.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle219(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354672), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// White font on a solid black fill, without SetBold.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle220(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      return style;
    }

    /// <summary>
    /// Forwards to CreateChartStyle208, so each call gets that method's four black edge values.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle221(Runtime2.Workbook2 workbook) {
      return CreateChartStyle208(workbook);
    }

    /// <summary>
    /// SetBold, SetFontSize(11), white font and solid black fill. CreateChartStyle290 forwards here; 316 and
    /// 324 repeat the settings as separate code.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle222(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      return style;
    }

    /// <summary>
    /// The settings of CreateChartStyle222 plus Wrap alignment. CreateChartStyle291 forwards here,
    /// and CreateChartStyle317 and 327 repeat the body in their own code.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle223(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      style.SetHorizontalAlignment(rv.LineStyle.Wrap);
      return style;
    }

    /// <summary>
    /// SetBold, SetFontSize(11), Vertical alignment and a solid 0xFFFFFFCC fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle224(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(255, 255, 204));
      return style;
    }

    /// <summary>
    /// SetBold with Vertical alignment, as in CreateChartStyle309.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle225(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// Sets bold only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle226(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// SetBold, 0xFF333333 font and Vertical alignment.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle227(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(51, 51, 51));
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// SetBold with a 0xFF333333 font.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle228(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(51, 51, 51));
      return style;
    }

    /// <summary>
    /// 0xFF333333 font with Vertical alignment, without SetBold.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle229(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(51, 51, 51));
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// Sets a 0xFF333333 font only. CreateChartStyle271 has the same single call.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle230(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(51, 51, 51));
      return style;
    }

    /// <summary>
    /// Has the same three settings as CreateChartStyle219, with its own atbh argument for key 0.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle231(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354684), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle232(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354698), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(354710), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, SetFontSize(11) and a solid 0xFFFFFFCC fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle233(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(255, 255, 204));
      return style;
    }

    /// <summary>
    /// Sets bold only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle234(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// SetBold, with the font and key 0 both in 0xFF333333.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle235(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(51, 51, 51));
      // ToArgb of FromArgb(51, 51, 51) is 0xFF333333, or -13421773 as a signed int.
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354722), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(51, 51, 51).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Forwards to CreateChartStyle208.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle236(Runtime2.Workbook2 workbook) {
      return CreateChartStyle208(workbook);
    }

    /// <summary>
    /// The settings of CreateChartStyle222 plus key 0 in black, applied after the fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle237(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354734), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// The settings of CreateChartStyle223 plus key 0 in black, applied after the Wrap alignment.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle238(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      style.SetHorizontalAlignment(rv.LineStyle.Wrap);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354748), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, white font, solid 0xFF333333 fill and key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle239(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(51, 51, 51));
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354762), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 0, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle240(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354774), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets bold only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle241(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// SetBold, solid silver fill, then key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle242(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354786), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 0, in black, with its own atbh argument.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle243(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354798), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle244(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354810), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, SetFontSize(11), white font and solid 0xFF333333 fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle245(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(51, 51, 51));
      return style;
    }

    /// <summary>
    /// Forwards to CreateChartStyle208.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle246(Runtime2.Workbook2 workbook) {
      return CreateChartStyle208(workbook);
    }

    /// <summary>
    /// SetBold, SetFontSize(11), white font and solid 0xFF666699 fill. CreateChartStyle258 repeats these
    /// settings.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle247(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(102, 102, 153));
      return style;
    }

    /// <summary>
    /// The settings of CreateChartStyle247 with Wrap alignment added after the fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle248(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(102, 102, 153));
      style.SetHorizontalAlignment(rv.LineStyle.Wrap);
      return style;
    }

    /// <summary>
    /// SetBold, SetFontSize(11) and a solid FromArgb(204, 204, 255) fill, which packs to 0xFFCCCCFF.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle249(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(204, 204, 255));
      return style;
    }

    /// <summary>
    /// SetBold with key 0 in 0xFF333399.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle250(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      // The edge colour packs to 0xFF333399, which ToArgb returns as -13421671.
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354822), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(51, 51, 153).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, with the font and keys 5, 0 all in 0xFF333399.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle251(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(51, 51, 153));
      // Both edge values use 0xFF333399 (-13421671), the same colour as the font.
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354836), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(51, 51, 153).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354848), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(51, 51, 153).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, SetFontSize(11), Vertical alignment and a solid 0xFFCCCCFF fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle252(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(204, 204, 255));
      return style;
    }

    /// <summary>
    /// SetBold, Vertical alignment and key 0 in 0xFF666699.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle253(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      // The edge colour is 0xFF666699, which is -10066279 as a signed int.
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354862), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(102, 102, 153).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, 0xFF333399 font and Vertical alignment.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle254(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(51, 51, 153));
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// SetBold with a 0xFF333399 font.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle255(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(51, 51, 153));
      return style;
    }

    /// <summary>
    /// SetBold, 0xFF666699 font and Vertical alignment.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle256(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(102, 102, 153));
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// SetBold with a 0xFF666699 font.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle257(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(102, 102, 153));
      return style;
    }

    /// <summary>
    /// Its settings match CreateChartStyle247 call for call, but it does not forward there.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle258(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(102, 102, 153));
      return style;
    }

    /// <summary>
    /// Forwards to CreateChartStyle208.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle259(Runtime2.Workbook2 workbook) {
      return CreateChartStyle208(workbook);
    }

    /// <summary>
    /// Forwards to CreateChartStyle209 and returns the white-on-black bold style built there.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle260(Runtime2.Workbook2 workbook) {
      return CreateChartStyle209(workbook);
    }

    /// <summary>
    /// Forwards to CreateChartStyle210, which adds Wrap alignment to the CreateChartStyle209
    /// settings.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle261(Runtime2.Workbook2 workbook) {
      return CreateChartStyle210(workbook);
    }

    /// <summary>
    /// SetBold with a solid silver fill, as in CreateChartStyle320.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle262(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      return style;
    }

    /// <summary>
    /// SetBold with key 5 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle263(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354876), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, with the font and key 5 both in 0xFF808080 grey.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle264(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(128, 128, 128));
      // The grey edge colour ToArgb value is -8355712 (0xFF808080), the same grey as the font.
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354888), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets Vertical alignment and a solid silver fill, the same calls as CreateChartStyle217.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle265(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      return style;
    }

    /// <summary>
    /// SetBold, Vertical alignment and key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle266(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354904), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets bold only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle267(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// SetBold, 0xFF808080 font and Vertical alignment.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle268(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(128, 128, 128));
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// SetBold with a 0xFF808080 font.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle269(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(128, 128, 128));
      return style;
    }

    /// <summary>
    /// Sets a 0xFF333333 font with Vertical alignment and no SetBold, the same settings as
    /// CreateChartStyle229.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle270(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(51, 51, 51));
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// Sets the 0xFF333333 font only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle271(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(51, 51, 51));
      return style;
    }

    /// <summary>
    /// Sets bold, a white font and a solid black fill, with bold set first.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle272(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 5 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle273(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354916), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(354930), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Forwards to CreateChartStyle208.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle274(Runtime2.Workbook2 workbook) {
      return CreateChartStyle208(workbook);
    }

    /// <summary>
    /// SetBold, SetFontSize(11) and a FromArgb(153, 51, 0) font, which packs to 0xFF993300.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle275(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(153, 51, 0));
      return style;
    }

    /// <summary>
    /// The settings of CreateChartStyle275 plus Wrap alignment.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle276(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(153, 51, 0));
      style.SetHorizontalAlignment(rv.LineStyle.Wrap);
      return style;
    }

    /// <summary>
    /// SetBold, white font, Vertical alignment and a solid FromArgb(0, 0, 128) fill (0xFF000080).
    /// CreateChartStyle278 has an identical body.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle277(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(0, 0, 128));
      return style;
    }

    /// <summary>
    /// A separate copy of the CreateChartStyle277 body, with the same five calls in the same order.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle278(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(0, 0, 128));
      return style;
    }

    /// <summary>
    /// The settings of CreateChartStyle277 with Fill alignment in place of Vertical.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle279(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetHorizontalAlignment(rv.LineStyle.Fill);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(0, 0, 128));
      return style;
    }

    /// <summary>
    /// SetBold, Vertical alignment and key 0 in 0xFF993300. CreateChartStyle281 is the same except for
    /// its atbh argument.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle280(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      // The edge colour FromArgb(153, 51, 0).ToArgb() is -6737152 (0xFF993300).
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354944), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(153, 51, 0).ToArgb(), 0);
      return style;
    }

    internal static Formatting3.CellStyle CreateChartStyle281(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354956), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(153, 51, 0).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, white font, Fill alignment, solid 0xFF808080 fill and key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle282(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetHorizontalAlignment(rv.LineStyle.Fill);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(128, 128, 128));
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354968), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// The font is 0xFF000080, but key 0 uses FromArgb(51, 51, 153).ToArgb(), which is -13421671,
    /// so the edge and font colours differ.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle283(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(0, 0, 128));
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(354980), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(51, 51, 153).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with a 0xFF000080 font.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle284(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(0, 0, 128));
      return style;
    }

    /// <summary>
    /// Sets the font and key 3 both in FromArgb(0, 0, 128), whose ToArgb is -16777088, with
    /// Vertical alignment and no SetBold.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle285(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(0, 0, 128));
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(354994), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(0, 0, 128).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets the font and key 4 in 0xFF000080 (-16777088), with no alignment.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle286(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(0, 0, 128));
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(355010), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(0, 0, 128).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, SetFontSize(11), a 0xFF000080 font and key 3 in 0xFF808080 are set only when atbg(16276)
    /// returns false. Keys 4, 5 and 0, also 0xFF808080, follow the block.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle287(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = null;
      if (!Config2.FeatureFlags.atbg(16276))
      {
        style = new Formatting3.CellStyle(workbook);
        style.Properties().SetBold(true);
        style.Properties().SetFontSize(11);
        style.Properties().SetColor(System.Drawing.Color.FromArgb(0, 0, 128));
        style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(355026), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
      }
      // Null here only after atbg(16276) returned true. The fresh style then has the grey keys 4,
      // 5 and 0, without font or bold.
      if (style == null) style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(355040), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(355054), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355068), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 3 and 4 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle288(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(355082), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(355094), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Forwards to CreateChartStyle208.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle289(Runtime2.Workbook2 workbook) {
      return CreateChartStyle208(workbook);
    }

    /// <summary>
    /// Forwards to CreateChartStyle222, so each call gets that method's bold, size 11,
    /// white-on-black style.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle290(Runtime2.Workbook2 workbook) {
      return CreateChartStyle222(workbook);
    }

    /// <summary>
    /// Forwards to CreateChartStyle223, which adds Wrap alignment to the CreateChartStyle222
    /// settings.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle291(Runtime2.Workbook2 workbook) {
      return CreateChartStyle223(workbook);
    }

    /// <summary>
    /// SetBold, SetFontSize(12), white font and solid black fill. CreateChartStyle295 repeats this body.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle292(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(12);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      return style;
    }

    /// <summary>
    /// Sets the solid silver fill only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle293(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      return style;
    }

    /// <summary>
    /// Sets bold only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle294(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// Its settings match CreateChartStyle292 call for call, in separate code.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle295(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(12);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      return style;
    }

    /// <summary>
    /// Sets the silver fill first, then keys 3 and 0 in black. No font setting is made.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle296(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(355106), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355118), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold with keys 3 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle297(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(355130), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355142), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets bold only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle298(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      return style;
    }

    /// <summary>
    /// Applies key 3 in 0xFF000080 (-16777088) and key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle299(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(355154), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(0, 0, 128).ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355170), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 0, in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle300(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355182), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, SetFontSize(12) and keys 5, 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle301(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(12);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(355194), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355208), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Forwards to CreateChartStyle208.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle302(Runtime2.Workbook2 workbook) {
      return CreateChartStyle208(workbook);
    }

    /// <summary>
    /// Sets bold, a white font and a solid 0xFF333333 fill, the same calls as CreateChartStyle056.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle303(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(51, 51, 51));
      return style;
    }

    /// <summary>
    /// The settings of CreateChartStyle303 plus Wrap alignment.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle304(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(51, 51, 51));
      style.SetHorizontalAlignment(rv.LineStyle.Wrap);
      return style;
    }

    /// <summary>
    /// SetBold, white font and a solid 0xFF666699 fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle305(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(102, 102, 153));
      return style;
    }

    /// <summary>
    /// SetBold with keys 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle306(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(355222), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355234), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold and a 0xFF808080 font, but keys 5 and 0 are black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle307(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(128, 128, 128));
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(355246), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355262), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, white font, Vertical alignment and a solid 0xFF666699 fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle308(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(102, 102, 153));
      return style;
    }

    /// <summary>
    /// SetBold with Vertical alignment.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle309(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// SetBold, 0xFF808080 font and Vertical alignment.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle310(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(128, 128, 128));
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// SetBold with a 0xFF808080 font.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle311(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(128, 128, 128));
      return style;
    }

    /// <summary>
    /// Sets a 0xFF808080 font with Vertical alignment, without SetBold.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle312(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(128, 128, 128));
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// Sets the 0xFF808080 font only.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle313(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(128, 128, 128));
      return style;
    }

    /// <summary>
    /// SetBold with keys 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle314(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(355278), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355294), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Forwards to CreateChartStyle208.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle315(Runtime2.Workbook2 workbook) {
      return CreateChartStyle208(workbook);
    }

    /// <summary>
    /// Sets bold, size 11, white font and solid black fill, the same settings as
    /// CreateChartStyle222, in separate code.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle316(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      return style;
    }

    /// <summary>
    /// The settings of CreateChartStyle316 plus Wrap alignment, matching CreateChartStyle223.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle317(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      style.SetHorizontalAlignment(rv.LineStyle.Wrap);
      return style;
    }

    /// <summary>
    /// SetBold, SetFontSize(11), white font and a solid 0xFF808080 fill.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle318(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(128, 128, 128));
      return style;
    }

    /// <summary>
    /// SetBold, solid silver fill, then key 3 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle319(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(355306), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets bold with a solid silver fill, the same calls as CreateChartStyle262.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle320(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
      return style;
    }

    /// <summary>
    /// White font on a solid black fill, with key 3 in FromArgb(150, 150, 150).ToArgb(), which is
    /// 0xFF969696 or -6908266. No other preset uses that grey.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle321(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(355320), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(150, 150, 150).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies keys 4, 5 and 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle322(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(355334), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyTertiary, Config2.FeatureFlags.atbh(355346), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355358), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets italic only, with the same single call as CreateChartStyle001.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle323(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetItalic(true);
      return style;
    }

    /// <summary>
    /// Sets bold, size 11, white font and solid black fill, another separate copy of the
    /// CreateChartStyle222 settings.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle324(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      return style;
    }

    /// <summary>
    /// Forwards to CreateChartStyle208.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle325(Runtime2.Workbook2 workbook) {
      return CreateChartStyle208(workbook);
    }

    /// <summary>
    /// The settings of CreateChartStyle222 plus key 3 in black. CreateChartStyle337 has the same
    /// body.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle326(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(355370), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets bold, size 11, white font, solid black fill and Wrap alignment, the same calls as
    /// CreateChartStyle223.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle327(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      style.SetHorizontalAlignment(rv.LineStyle.Wrap);
      return style;
    }

    /// <summary>
    /// SetBold, SetFontSize(16) and Vertical alignment.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle328(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(16);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// SetBold with SetFontSize(16).
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle329(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(16);
      return style;
    }

    /// <summary>
    /// SetBold, white font, Vertical alignment, solid 0xFF808000 fill and key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle330(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(128, 128, 0));
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355382), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets Vertical alignment and key 0 in FromArgb(128, 128, 0).ToArgb(), which is -8355840
    /// (0xFF808000). No font or fill is set.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle331(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355394), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 0).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// The settings of CreateChartStyle330 with Fill alignment in place of Vertical.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle332(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetHorizontalAlignment(rv.LineStyle.Fill);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.FromArgb(128, 128, 0));
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355406), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, Vertical alignment and key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle333(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355418), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// SetBold, Fill alignment and key 0 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle334(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.SetHorizontalAlignment(rv.LineStyle.Fill);
      style.ApplyBorderEdgeValue(KeyDefault, Config2.FeatureFlags.atbh(355434), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Sets a 0xFF808000 font with Vertical alignment, without SetBold.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle335(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(128, 128, 0));
      style.SetHorizontalAlignment(rv.LineStyle.Vertical);
      return style;
    }

    /// <summary>
    /// Sets the font and key 4 both in 0xFF808000, the edge value packing to -8355840.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle336(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetColor(System.Drawing.Color.FromArgb(128, 128, 0));
      style.ApplyBorderEdgeValue(KeySecondary, Config2.FeatureFlags.atbh(355450), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 0).ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Its calls match CreateChartStyle326: bold, size 11, white-on-black, and key 3 in black.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle337(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.Properties().SetBold(true);
      style.Properties().SetFontSize(11);
      style.Properties().SetColor(System.Drawing.Color.White);
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.SetBackgroundColor(System.Drawing.Color.Black);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(355462), ahc.ValueKind.Text, System.Drawing.Color.Black.ToArgb(), 0);
      return style;
    }

    /// <summary>
    /// Applies only key 3, in FromArgb(128, 128, 0).ToArgb(), -8355840.
    /// </summary>
    internal static Formatting3.CellStyle CreateChartStyle338(Runtime2.Workbook2 workbook) {
      Formatting3.CellStyle style = new Formatting3.CellStyle(workbook);
      style.ApplyBorderEdgeValue(KeyPrimary, Config2.FeatureFlags.atbh(355474), ahc.ValueKind.Text, System.Drawing.Color.FromArgb(128, 128, 0).ToArgb(), 0);
      return style;
    }
  }
}
