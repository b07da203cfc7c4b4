namespace App.Formatting2
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Font settings of a cell format.
    /// </summary>
    [ComVisible(true), Serializable()]
    public class CellFormat
    {
        #region -- Exposed Methods --------------------------

        /// <summary>
        /// Gets the text label of the vertical placement of the text.
        /// </summary>
        internal string GetUnderlineLabel()
        {
            switch (this.GetUnderlineKind())
            {
                case fv.Alignment.Superscript:
                    return Config2.FeatureFlags.atbh(105760);
                case fv.Alignment.Subscript:
                    return Config2.FeatureFlags.atbh(105774);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Sets the vertical placement of the text from its text label.
        /// </summary>
        internal void ApplyUnderlineLabel(string label)
        {
            // A null or empty label resets to baseline, and an unrecognised label leaves the
            // placement unchanged. ToLower uses the current culture. GetUnderlineLabel returns
            // null for baseline, which this maps back to baseline.
            if (label != null && label != "")
            {
                string lowered = label.ToLower();

                if (lowered == Config2.FeatureFlags.atbh(105788))
                    this.SetUnderlineKind(fv.Alignment.Superscript);
                else if (lowered == Config2.FeatureFlags.atbh(105802))
                    this.SetUnderlineKind(fv.Alignment.Subscript);
                else if (lowered == Config2.FeatureFlags.atbh(105816))
                    this.SetUnderlineKind(fv.Alignment.Baseline);
            }
            else
            {
                this.SetUnderlineKind(fv.Alignment.Baseline);
            }
        }

        /// <summary>
        /// The character set of the font.
        /// </summary>
        internal byte GetCharset() { return charset; }

        /// <summary>
        /// Sets the character set of the font.
        /// </summary>
        internal void SetCharset(byte value)
        {
            charset = value;

            MarkChanged(aui.FormatFlag.Charset);
        }

        /// <summary>
        /// Gets the palette index of the font color.
        /// </summary>
        internal int GetMaxValue()
        {
            // 32767 stands for automatic color here and is also handed to FindPaletteIndex. The
            // found result is not checked.
            if (Appearance.IsAutomatic())
                return 32767;

            bool found = false;
            return Appearance.FindPaletteIndex(Sheet, 32767, out found);
        }

        /// <summary>
        /// Fields are assigned directly, so a new format starts with no change bits and its tag is
        /// not notified. The defaults are weight 400, 200 twips (10 pt), sourceIndex -1 and pattern
        /// kind 2. Charset stays 0 because UpdateCharset is not called for the default name.
        /// </summary>
        internal CellFormat(Runtime2.Workbook2 sheet, object tag)
        {
            this.fontWeight = 400;
            this.sourceIndex = -1;
            this.fontName = Config2.FeatureFlags.atbh(105828);
            this.fontSizeTwips = 200;
            this.Sheet = sheet;
            this.tag = tag;
            this.Appearance = new Fills.ColorChoice(false);
            this.Appearance.SetOpaque(true);

            this.patternKind = 2;
        }

        /// <summary>
        /// The same, with the effects flag of the font color given (chart fonts pass true, so
        /// their color keeps tint effects as luminance items).
        /// </summary>
        internal CellFormat(Runtime2.Workbook2 sheet, object tag, bool usesEffects)
            : this(sheet, tag)
        {
            this.Appearance.SetUsesEffects(usesEffects);
        }

        /// <summary>
        /// Gets the object bound to the format.
        /// </summary>
        internal object GetTag()
        {
            return this.tag;
        }

        /// <summary>
        /// Sets the object bound to the format.
        /// </summary>
        internal void SetTag(object tag)
        {
            this.tag = tag;
        }

        /// <summary>
        /// Returns true if the bound object is a placement.
        /// </summary>
        internal bool HasPlotTag()
        {
            return this.tag != null && this.tag is global::Packets.Placement.PlacementInfo;
        }

        /// <summary>
        /// Gets whether the font is italic.
        /// </summary>
        public bool IsItalic()
        {
            // Italic is bit 2 (0x4) of flags.
            return ((this.flags & 0x00004) != 0);
        }

        /// <summary>
        /// Sets whether the font is italic.
        /// </summary>
        public void SetItalic(bool value)
        {
            if (value)
                this.flags |= 0x00004;
            else
                this.flags &= ~0x0004;

            MarkChanged(aui.FormatFlag.Italic);
        }

        /// <summary>
        /// Gets whether the font is bold (weight of 700 or more).
        /// </summary>
        public bool IsBold()
        {
            // The threshold is 700, so a weight of 600 is not bold.
            return this.fontWeight >= 700;
        }

        /// <summary>
        /// Sets whether the font is bold.
        /// </summary>
        public void SetBold(bool value)
        {
            // true sets exactly 700, even from 900. false sets 400, even from 600.
            if (value)
                this.fontWeight = 700;
            else
                this.fontWeight = 400;

            MarkChanged(aui.FormatFlag.Bold);
        }

        /// <summary>
        /// Same as SetBold, but records no change and does not notify the tag.
        /// </summary>
        internal void ApplyBoldWeight(bool value)
        {
            if (value)
            {
                this.fontWeight = 700; return;
            }
            this.fontWeight = 400;
        }

        /// <summary>
        /// Gets the direction of the text.
        /// </summary>
        public cnr.ReadingOrder GetDirection()
        {
            // Bits 5-6 hold 1 for right-to-left and 2 for left-to-right. Both 0 and the unused 3
            // read as Context.
            switch ((this.flags & 0x0060) >> 5)
            {
                case 0:
                    return cnr.ReadingOrder.Context;
                case 1:
                    return cnr.ReadingOrder.RightToLeft;
                case 2:
                    return cnr.ReadingOrder.LeftToRight;
                default:
                    return cnr.ReadingOrder.Context;
            }
        }

        /// <summary>
        /// Sets the direction of the text.
        /// </summary>
        public void SetDirection(cnr.ReadingOrder value)
        {
            // clear all bits
            this.flags &= ~0x0060;

            // Direction has no change bit, so this setter records nothing and does not notify the
            // tag.
            switch (value)
            {
                case cnr.ReadingOrder.Context:
                    break;
                case cnr.ReadingOrder.RightToLeft:
                    this.flags |= 0x0020;
                    break;
                case cnr.ReadingOrder.LeftToRight:
                    this.flags |= 0x0040;
                    break;
            }
        }

        /// <summary>
        /// Gets the wrap setting.
        /// </summary>
        public abr.TextFitMode GetWrap()
        {
            // Bits 3-4 hold 1 for Wrap and 2 for Shrink; the unused 3 reads as None.
            switch ((this.flags & 0x0018) >> 3)
            {
                case 0:
                    return abr.TextFitMode.None;
                case 1:
                    return abr.TextFitMode.Wrap;
                case 2:
                    return abr.TextFitMode.Shrink;
                default:
                    return abr.TextFitMode.None;
            }
        }

        /// <summary>
        /// Sets the wrap setting.
        /// </summary>
        public void SetWrap(abr.TextFitMode value)
        {
            // clear all bits
            this.flags &= ~0x0018;

            switch (value)
            {
                case abr.TextFitMode.Wrap:
                    this.flags |= 0x0008;
                    break;
                case abr.TextFitMode.Shrink:
                    this.flags |= 0x0010;
                    break;
                case abr.TextFitMode.None:
                    break;
            }

            MarkChanged(aui.FormatFlag.Wrap);
        }

        /// <summary>
        /// Gets whether the default wrap setting is used.
        /// </summary>
        public bool IsDefaultWrap()
        {
            // Only Wrap counts; Shrink reads as false.
            return (this.GetWrap() == abr.TextFitMode.Wrap);
        }

        /// <summary>
        /// Sets whether the default wrap setting is used.
        /// </summary>
        public void SetDefaultWrap(bool value)
        {
            // true always sets Wrap. false turns Wrap into None but leaves Shrink or None
            // untouched, and still records a Wrap change.
            if (value)
            {
                this.SetWrap(abr.TextFitMode.Wrap);
                return;
            }

            if (this.GetWrap() == abr.TextFitMode.Wrap)
            {
                this.SetWrap(abr.TextFitMode.None);
                return;
            }

            MarkChanged(aui.FormatFlag.Wrap);
        }

        /// <summary>
        /// Gets the direction of the tint: 2 if negative, 1 if positive, otherwise 0.
        /// </summary>
        internal byte GetTintDirection()
        {
            // The codes match byte 8 of the record read by LoadFromBytes.
            int currentTint = this.tint;

            if (currentTint < 0)
                return (byte)(2);
            if (currentTint > 0)
                return (byte)(1);
            return (byte)(0);
        }

        /// <summary>
        /// Gets the tint.
        /// </summary>
        internal int GetTint()
        {
            return this.tint;
        }

        /// <summary>
        /// Sets the tint.
        /// </summary>
        internal void SetTint(int value)
        {
            this.tint = value;

            this.MarkChanged(aui.FormatFlag.Tint);
        }

        /// <summary>
        /// Gets the tint in percent.
        /// </summary>
        public double GetTintPercent()
        {
            return (double)this.tint / DateSystem.DateConstants.PercentUnit * 100.0;
        }

        /// <summary>
        /// Sets the tint in percent.
        /// </summary>
        public void SetTintPercent(double value)
        {
            // PercentUnit stands for 100 percent. The int cast truncates toward zero, so fractions
            // of a unit are lost and GetTintPercent may not return the value set.
            this.tint = (int)(value / 100.0 * DateSystem.DateConstants.PercentUnit);

            this.MarkChanged(aui.FormatFlag.Tint);
        }

        /// <summary>
        /// Gets whether the tint is positive.
        /// </summary>
        public bool HasPositiveTint()
        {
            return this.tint > 0;
        }

        /// <summary>
        /// Sets whether the tint is positive.
        /// </summary>
        public void SetPositiveTint(bool value)
        {
            // Keeps an existing positive tint and otherwise sets 30 percent of PercentUnit. false
            // clears only a positive tint and leaves a negative one. The change is recorded even
            // when the tint did not move.
            if (value)
            {
                if (this.tint <= 0)
                    this.tint = 30 * DateSystem.DateConstants.PercentUnit / 100;
            }
            else if (this.tint > 0)
            {
                this.tint = 0;
            }

            this.MarkChanged(aui.FormatFlag.Tint);
        }

        /// <summary>
        /// Gets whether the tint is negative.
        /// </summary>
        public bool HasNegativeTint()
        {
            return this.tint < 0;
        }

        /// <summary>
        /// Sets whether the tint is negative.
        /// </summary>
        public void SetNegativeTint(bool value)
        {
            // Mirrors SetPositiveTint: a tint that is zero or positive becomes -25 percent of
            // PercentUnit.
            if (value)
            {
                if (this.tint >= 0)
                    this.tint = -25 * DateSystem.DateConstants.PercentUnit / 100;
            }
            else if (this.tint < 0)
            {
                this.tint = 0;
            }

            this.MarkChanged(aui.FormatFlag.Tint);
        }

        /// <summary>
        /// Gets the weight of the font.
        /// </summary>
        internal int GetFontWeight()
        {
            return this.fontWeight;
        }

        /// <summary>
        /// Sets the weight of the font (0 to 900, 0 meaning normal).
        /// </summary>
        internal void SetFontWeight(int value)
        {
            // Out-of-range values are ignored and no change is recorded. 0 means normal (400).
            // Other values round down to hundreds, so 750 becomes 700 and 50 becomes 0.
            if (value >= 0 && value <= 900)
            {
                if (value == 0)
                    this.fontWeight = 400;
                else
                    this.fontWeight = (short)(value / 100 * 100);

                this.MarkChanged(aui.FormatFlag.Bold);
            }
        }

        /// <summary>
        /// Gets the underline style of the font.
        /// </summary>
        public k.UnderlineStyle GetNumberFormat()
        {
            return (k.UnderlineStyle)((this.flags & 0x0001F000) >> 12);
        }

        /// <summary>
        /// Sets the underline style of the font.
        /// </summary>
        public void SetNumberFormat(k.UnderlineStyle value)
        {
            // The style occupies the five bits 12 to 16, so only values 0 to 31 fit. A larger
            // value would reach bit 17, which IsLocked reads.
            byte styleData = (byte)value;

            // Clear existing
            this.flags &= ~0x0001F000;

            // Set new
            this.flags |= styleData << 12;

            this.MarkChanged(aui.FormatFlag.Underline);
        }

        /// <summary>
        /// Gets the pattern kind.
        /// </summary>
        internal byte GetPatternKind()
        {
            return this.patternKind;
        }

        /// <summary>
        /// Sets the pattern kind.
        /// </summary>
        internal void SetPatternKind(byte value)
        {
            this.patternKind = value;

            this.MarkChanged(aui.FormatFlag.PatternKind);
        }

        /// <summary>
        /// Gets the name of the font.
        /// </summary>
        public string GetFontName()
        {
            return this.fontName;
        }

        /// <summary>
        /// Sets the name of the font, adjusts the character set and resets the vertical placement.
        /// </summary>
        public void SetFontName(string value)
        {
            this.fontName = value;

            this.MarkChanged(aui.FormatFlag.FontName);

            this.UpdateCharset();

            this.SetUnderlineKind(fv.Alignment.Baseline);
        }

        /// <summary>
        /// Sets the name of the font and adjusts the character set.
        /// </summary>
        internal void ApplyFontName(string value)
        {
            this.fontName = value;

            this.MarkChanged(aui.FormatFlag.FontName);

            this.UpdateCharset();
        }

        /// <summary>
        /// Sets the name of the font, adjusts the character set and sets the vertical placement.
        /// </summary>
        internal void ApplyFontNameWithUnderline(string value, fv.Alignment underlineKind)
        {
            this.fontName = value;

            this.MarkChanged(aui.FormatFlag.FontName);

            this.UpdateCharset();

            this.SetUnderlineKind(underlineKind);
        }

        /// <summary>
        /// Names are matched exactly and case-sensitively. Three names give charset 134 and every
        /// other name gives 0. This overwrites any charset set before and records no Charset
        /// change.
        /// </summary>
        private void UpdateCharset()
        {
            string name = this.fontName;

            if (name == Config2.FeatureFlags.atbh(105856) ||
                name == Config2.FeatureFlags.atbh(105864) ||
                name == Config2.FeatureFlags.atbh(105872))
            {
                this.charset = 134;
            }
            else
            {
                this.charset = 0;
            }
        }

        /// <summary>
        /// Gets the size of the font in points.
        /// </summary>
        public double GetFontSize()
        {
            return (this.fontSizeTwips / 20.0);
        }

        /// <summary>
        /// Sets the size of the font in points.
        /// </summary>
        public void SetFontSize(double value)
        {
            // Written as !(value >= 1) so that NaN is rejected too. The upper bound of 409 gives
            // 8180 twips, well inside ushort.
            if (!(value >= 1) || value > 409)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(105928));

            // Twips are points times 20, truncated. So 11 pt gives 220, and 10.52 pt gives 210,
            // which reads back as 10.5.
            this.fontSizeTwips = (ushort)(value * 20.0);
            this.MarkChanged(aui.FormatFlag.FontSize);
        }

        /// <summary>
        /// Gets the size of the font in whole points.
        /// </summary>
        public int GetFontSizeRounded()
        {
            // Integer division truncates, so 210 twips gives 10.
            return (short)(this.fontSizeTwips / 20);
        }

        /// <summary>
        /// Sets the size of the font in whole points.
        /// </summary>
        public void SetWholeFontSize(int value)
        {
            if (value < 1 || value > 409)
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(105984));

            this.fontSizeTwips = (ushort)(value * 20);
            this.MarkChanged(aui.FormatFlag.FontSize);
        }

        /// <summary>
        /// Same conversion as SetFontSize, without the range check, without recording a change and
        /// without notifying the tag.
        /// </summary>
        internal void SetFontSizeRaw(double value)
        {
            this.fontSizeTwips = (ushort)(value * 20.0);
        }

        /// <summary>
        /// Gets the size of the font in twips.
        /// </summary>
        internal int GetFontSizeTwips()
        {
            return this.fontSizeTwips;
        }

        /// <summary>
        /// Sets the size of the font in twips.
        /// </summary>
        internal void SetFontSizeTwips(int value)
        {
            // No range check here; the value is cast to ushort as given.
            this.fontSizeTwips = (ushort)value;
            this.MarkChanged(aui.FormatFlag.FontSize);
        }

        /// <summary>
        /// Gets the theme color of the font, or null if the color is not a theme color.
        /// </summary>
        public ComExports.ScaleSetting GetThemeColor()
        {
            if (this.Appearance.ColorKind() == ahc.ValueKind.Theme)
            {
                con.ColorRef color = global::Conversion.EnumConverter.ToPaletteIndex(this.Appearance.RgbValue());

                return new ComExports.ScaleSetting(color, this.Appearance.Transparency());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Sets the theme color of the font.
        /// </summary>
        public void SetThemeColor(ComExports.ScaleSetting value)
        {
            // value must not be null, because GetOwner is called on it.
            this.Appearance.SetColor(ahc.ValueKind.Theme, global::Conversion.EnumConverter.FromPaletteIndex(value.GetOwner()));
            this.Appearance.Transparency(value.GetRatio());

            this.MarkChanged(aui.FormatFlag.Color);
        }

        /// <summary>
        /// Gets the color of the font.
        /// </summary>
        public Color GetColor()
        {
            if (this.Appearance.IsAutomatic())
                return System.Drawing.Color.Black;
            else
                return this.Appearance.ToColor(Sheet.GetWorkbook());
        }

        /// <summary>
        /// Sets the color of the font.
        /// </summary>
        public void SetColor(Color value)
        {
            // Color.Empty selects automatic color, which GetColor reports as Black. Effects are
            // cleared in both branches.
            if (value.IsEmpty)
                this.Appearance.SetOpaque(true);
            else
                this.Appearance.SetColor(ahc.ValueKind.Rgb, value.ToArgb());

            this.Appearance.ClearEffects();

            this.MarkChanged(aui.FormatFlag.Color);
        }

        /// <summary>
        /// Returns true if this has the same attributes as the passed format.
        /// </summary>
        public bool EqualsBasic(CellFormat other)
        {
            // Compares Appearance, size, name, weight and all flags bits, locked and direction
            // included. Tint, charset, pattern kind, change bits and source index are ignored. A
            // null other throws NullReferenceException.
            if (this.Appearance.IsEquivalentTo(other.Appearance) &&
                this.fontSizeTwips == other.fontSizeTwips &&
                this.fontName == other.fontName &&
                this.flags == other.flags &&
                this.fontWeight == other.fontWeight)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if this has the same attributes and tint as the passed format.
        /// </summary>
        internal bool EqualsWithTint(CellFormat other)
        {
            if (this.Appearance.IsEquivalentTo(other.Appearance) &&
                this.fontSizeTwips == other.fontSizeTwips &&
                this.fontName == other.fontName &&
                this.flags == other.flags &&
                this.fontWeight == other.fontWeight &&
                this.tint == other.tint)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if this has the same attributes, tint and changes as the passed format.
        /// </summary>
        internal bool EqualsWithTintAndChangeMask(CellFormat other)
        {
            if (this.Appearance.IsEquivalentTo(other.Appearance) &&
                this.fontSizeTwips == other.fontSizeTwips &&
                this.fontName == other.fontName &&
                this.flags == other.flags &&
                this.changeMask == other.changeMask &&
                this.fontWeight == other.fontWeight &&
                this.tint == other.tint)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if this has the same attributes and tint as the passed format, comparing colors across the given workbooks.
        /// </summary>
        internal bool EqualsWithColorRange(CellFormat other, Metadata7.Workbook2 thisWorkbook, Metadata7.Workbook2 otherWorkbook)
        {
            // Compares the same fields as EqualsWithTint, but the colors are compared relative to
            // the two workbooks.
            if (this.Appearance.IsEquivalentWithin(other.Appearance, thisWorkbook, otherWorkbook) &&
                this.fontSizeTwips == other.fontSizeTwips &&
                this.fontName == other.fontName &&
                this.flags == other.flags &&
                this.fontWeight == other.fontWeight &&
                this.tint == other.tint)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies all attributes from the passed format.
        /// </summary>
        internal void CopyFrom(CellFormat other)
        {
            // Copies every attribute, change bits included, but assigns the fields directly, so
            // the tag is not notified. Sheet and tag stay as they were. Nothing is copied when
            // Config2.FeatureFlags.atbg(3088) is true.
            if (Config2.FeatureFlags.atbg(3088))
                return;

            this.charset = other.charset;

            // An indexed color refers to the source workbook's palette. Across workbooks it is
            // therefore resolved to RGB through other.Sheet.GetWorkbook() before it is stored.
            if (!object.ReferenceEquals(this.Sheet, other.Sheet) && other.Appearance.ColorKind() == ahc.ValueKind.Indexed)
            {
                this.Appearance.SetColor(ahc.ValueKind.Rgb, other.Appearance.ToRgb(other.Sheet.GetWorkbook()));
            }
            else
            {
                this.Appearance.CopyFrom(other.Appearance);
            }

            this.patternKind = other.patternKind;
            this.fontSizeTwips = other.fontSizeTwips;
            this.fontName = other.fontName;
            this.changeMask = other.changeMask;
            this.flags = other.flags;
            this.fontWeight = other.fontWeight;
            this.sourceIndex = other.sourceIndex;
            this.tint = other.tint;
        }

        /// <summary>
        /// Source index of the format.
        /// </summary>
        internal int GetSourceIndex() { return this.sourceIndex; }

        /// <summary>
        /// Source index of the format.
        /// </summary>
        internal void SetSourceIndex(int value) { this.sourceIndex = value; }

        /// <summary>
        /// Gets whether the format is locked.
        /// </summary>
        public bool IsLocked()
        {
            // Locked is bit 17 (0x20000). Setting it records no change, but it still takes part in
            // every Equals method through flags.
            return ((this.flags & 131072) != 0);
        }

        /// <summary>
        /// Sets whether the format is locked.
        /// </summary>
        public void SetLocked(bool value)
        {
            if (value)
                this.flags |= 131072;
            else
                this.flags &= ~131072;
        }

        /// <summary>
        /// Gets the vertical placement of the text.
        /// </summary>
        internal fv.Alignment GetUnderlineKind()
        {
            // Bits 7-8 hold 1 for superscript and 2 for subscript. Both 0 and the unused 3 read as
            // baseline.
            switch ((this.flags >> 7) & 3)
            {
                case 0:
                    return fv.Alignment.Baseline;
                case 1:
                    return fv.Alignment.Superscript;
                case 2:
                    return fv.Alignment.Subscript;
                default:
                    return fv.Alignment.Baseline;
            }
        }

        /// <summary>
        /// Sets the vertical placement of the text.
        /// </summary>
        internal void SetUnderlineKind(fv.Alignment value)
        {
            short newBitFlags = 0;
            switch (value)
            {
                case fv.Alignment.Superscript:
                    newBitFlags = 1;
                    break;
                case fv.Alignment.Subscript:
                    newBitFlags = 2;
                    break;
            }

            // Clears bits 7 and 8 (384 is 0x180). Baseline only clears them and records no change,
            // so an UnderlineKind bit set earlier stays set.
            this.flags &= ~384;

            if (newBitFlags != 0)
            {
                this.flags |= newBitFlags << 7;
                this.MarkChanged(aui.FormatFlag.UnderlineKind);
            }
        }

        internal void ResetChangeMask()
        {
            this.changeMask = 0;
        }

        /// <summary>
        /// Applies the attributes that were changed in the passed format.
        /// </summary>
        internal void ApplyChanges(CellFormat other)
        {
            // Transfers only the attributes whose change bits are set in other. It goes through
            // this format's setters, so each one also sets this format's own change bit and
            // notifies its tag. Pattern kind, charset and vertical placement are not carried.
            // Nothing happens unless Config2.FeatureFlags.atbg(3092) is true.
            if (Config2.FeatureFlags.atbg(3092))
            {
                if (other.HasChanged(aui.FormatFlag.FontName))
                    this.ApplyFontName(other.fontName);

                // The size travels in whole points, so 210 twips (10.5 pt) arrives as 200. A
                // source below 20 twips rounds to 0 and makes SetWholeFontSize throw.
                if (other.HasChanged(aui.FormatFlag.FontSize))
                    this.SetWholeFontSize(other.GetFontSizeRounded());

                if (other.HasChanged(aui.FormatFlag.Color))
                {
                    this.Appearance.CopyFrom(other.Appearance);
                    this.MarkChanged(aui.FormatFlag.Color);
                }

                if (other.HasChanged(aui.FormatFlag.Italic))
                    this.SetItalic(other.IsItalic());

                // Only the Wrap state is carried. A Shrink source reads as false, which clears
                // Wrap here but leaves Shrink or None in place.
                if (other.HasChanged(aui.FormatFlag.Wrap))
                    this.SetDefaultWrap(other.IsDefaultWrap());

                if (other.HasChanged(aui.FormatFlag.Tint))
                    this.SetTint(other.GetTint());

                if (other.HasChanged(aui.FormatFlag.Underline))
                    this.SetNumberFormat(other.GetNumberFormat());

                if (other.HasChanged(aui.FormatFlag.Bold))
                    this.SetFontWeight(other.GetFontWeight());
            }
        }

        /// <summary>
        /// Values are appended with no separator. Tint, change bits and source index are not part
        /// of the result. The color appears as GetColor reports it.
        /// </summary>
        internal void AppendSignature(StringBuilder sb)
        {
            sb.Append(this.charset.ToString());
            sb.Append(this.GetColor().ToString());
            sb.Append(this.patternKind.ToString());
            sb.Append(this.fontSizeTwips.ToString());
            sb.Append(this.flags.ToString());
            sb.Append(this.fontName);
            sb.Append(this.fontWeight.ToString());
        }

        /// <summary>
        /// Reads a font record. Bytes 0-1 hold the size in twips and byte 2 the attribute bits.
        /// Bytes 4-5 hold the color index, bytes 6-7 the weight and byte 8 the tint direction. Byte
        /// 0x0A holds the underline, 0x0B the pattern kind and 0x0C the charset. Byte 0x0E holds
        /// the name length in characters, 0x0F the name encoding, and the name starts at 0x10. The
        /// array must hold at least 16 bytes plus the name, or reading throws. Bytes 3, 9 and 0x0D
        /// are not read. Nothing is done when Config2.FeatureFlags.atbg(3096) is true.
        /// </summary>
        internal void LoadFromBytes(byte[] data)
        {
            if (Config2.FeatureFlags.atbg(3096))
                return;

            this.fontSizeTwips = BitConverter.ToUInt16(data, 0x0000);
            this.MarkChanged(aui.FormatFlag.FontSize);

            // Attribute bits
            int bits = (data[0x0002] & 0x01);

            if (bits == 1)
                this.fontWeight = 700;
            else
                this.fontWeight = 400;

            bits = (data[0x0002] & 0x02);

            this.SetItalic(bits != 0);

            bits = (data[0x0002] & 0x08);

            // Bit 0x08 lands in the Wrap state, which GetFontStyle reports as Strikeout. A clear
            // bit keeps an existing Shrink setting.
            this.SetDefaultWrap(bits != 0);

            int colorIndex = BitConverter.ToUInt16(data, 0x0004);

            // Only palette indexes 0 to 63 are kept. Any other value gets the same SetOpaque(true)
            // call the constructor makes.
            if (colorIndex < 64 && colorIndex >= 0)
                this.Appearance.SetColor(ahc.ValueKind.Indexed, colorIndex);
            else
                this.Appearance.SetOpaque(true);

            // Runs after the bold bit and wins whenever the stored weight is 0 to 900. A weight of
            // 0 turns the bold bit's 700 back into 400, and 650 becomes 600. A weight above 900
            // leaves the bold bit's result in place.
            this.SetFontWeight(BitConverter.ToUInt16(data, 0x0006));

            // Codes match GetTintDirection. The setters keep an existing tint of the same sign,
            // and 0 leaves the tint as it was, so loading into a used format does not reset it.
            switch (data[0x0008])
            {
                case 1:
                    this.SetPositiveTint(true);
                    break;
                case 2:
                    this.SetNegativeTint(true);
                    break;
                case 0:
                    break;
            }

            switch (data[0x000A])
            {
                case 0x21:
                    this.SetNumberFormat(k.UnderlineStyle.SingleAccounting); break;
                case 0x22:
                    this.SetNumberFormat(k.UnderlineStyle.DoubleAccounting); break;
                case 0x01:
                    this.SetNumberFormat(k.UnderlineStyle.Single); break;
                case 0x02:
                    this.SetNumberFormat(k.UnderlineStyle.Double); break;
                default: this.SetNumberFormat(k.UnderlineStyle.None); break;
            }

            this.patternKind = data[0x000B];
            // The charset comes straight from the record. The name below is assigned directly, so
            // UpdateCharset does not overwrite it.
            this.charset = data[0x000C];

            // Byte 0x0E counts characters, so a Unicode name of length 5 reads 10 bytes. Any
            // encoding byte other than 0 or 1 throws.
            switch (data[0x000F])
            {
                case 0:
                    this.fontName = Encoding.ASCII.GetString(data, 0x0010, data[0x000E]);
                    break;
                case 1:
                    this.fontName = Encoding.Unicode.GetString(data, 0x0010, data[0x000E] * (2));
                    break;
                default:
                    throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(106040));
            }

            string name = this.fontName;

            // Runs last, so for these exact names weight 700 or italic holds whatever the record's
            // bits said. The weight is assigned directly, so no Bold change is recorded.
            if (name == Config2.FeatureFlags.atbh(106070) || name == Config2.FeatureFlags.atbh(106112))
                this.fontWeight = 700;
            else if (name == Config2.FeatureFlags.atbh(106130) || name == Config2.FeatureFlags.atbh(106164))
                this.SetItalic(true);
        }

        /// <summary>
        /// Returns true if the given attribute was changed.
        /// </summary>
        internal bool HasChanged(aui.FormatFlag flag)
        {
            // When Config2.FeatureFlags.atbg(3100) is true, every query returns HasNegativeTint()
            // whatever flag is asked.
            if (Config2.FeatureFlags.atbg(3100))
                return this.HasNegativeTint();

            // The bit layout mirrors MarkChanged: 0 tint, 1 pattern kind, 2 charset, 3 vertical
            // placement, 4 outline, 5 shadow, 6 condense, 7 name, 8 size, 9 color, 10 bold, 11
            // italic, 12 wrap, 13 underline. The two tint-sign queries also require the current
            // tint to have that sign.
            switch (flag)
            {
                case aui.FormatFlag.Any: return (this.changeMask != 0);
                case aui.FormatFlag.FontSize: return (this.changeMask & 256) != 0;
                case aui.FormatFlag.FontName: return (this.changeMask & 128) != 0;
                case aui.FormatFlag.PatternKind: return (this.changeMask & (1 << 1)) != 0;
                case aui.FormatFlag.Charset: return (this.changeMask & (1 << 2)) != 0;
                case aui.FormatFlag.Color: return (this.changeMask & 512) != 0;
                case aui.FormatFlag.Bold: return (this.changeMask & 1024) != 0;
                case aui.FormatFlag.Italic: return (this.changeMask & 2048) != 0;
                case aui.FormatFlag.Underline: return (this.changeMask & 8192) != 0;
                case aui.FormatFlag.Wrap: return (this.changeMask & 4096) != 0;
                case aui.FormatFlag.NegativeTint: return (this.changeMask & (1 << 0)) != 0 && this.HasNegativeTint();
                case aui.FormatFlag.PositiveTint: return (this.changeMask & (1 << 0)) != 0 && this.HasPositiveTint();
                case aui.FormatFlag.Tint: return (this.changeMask & (1 << 0)) != 0;
                case aui.FormatFlag.UnderlineKind: return (this.changeMask & (1 << 3)) != 0;
                case aui.FormatFlag.Outline: return (this.changeMask & (1 << 4)) != 0;
                case aui.FormatFlag.Shadow: return (this.changeMask & (1 << 5)) != 0;
                case aui.FormatFlag.Condense: return (this.changeMask & (1 << 6)) != 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Records that the given attribute was changed and notifies the bound object.
        /// </summary>
        internal void MarkChanged(aui.FormatFlag flag)
        {
            // Bits are recorded before the tag is told. Any, NegativeTint and PositiveTint set no
            // bit. When Config2.FeatureFlags.atbg(3104) is false, nothing is recorded or notified.
            if (Config2.FeatureFlags.atbg(3104))
            {
                switch (flag)
                {
                    case aui.FormatFlag.UnderlineKind: this.changeMask |= (1 << 3); break;
                    case aui.FormatFlag.Outline: this.changeMask |= (1 << 4); break;
                    case aui.FormatFlag.Shadow: this.changeMask |= (1 << 5); break;
                    case aui.FormatFlag.Condense: this.changeMask |= (1 << 6); break;
                    case aui.FormatFlag.FontSize: this.changeMask |= 256; break;
                    case aui.FormatFlag.FontName: this.changeMask |= 128; break;
                    case aui.FormatFlag.PatternKind: this.changeMask |= (1 << 1); break;
                    case aui.FormatFlag.Charset: this.changeMask |= (1 << 2); break;
                    case aui.FormatFlag.Color: this.changeMask |= 512; break;
                    case aui.FormatFlag.Bold: this.changeMask |= 1024; break;
                    case aui.FormatFlag.Italic: this.changeMask |= 2048; break;
                    case aui.FormatFlag.Underline: this.changeMask |= 8192; break;
                    case aui.FormatFlag.Wrap: this.changeMask |= 4096; break;
                    case aui.FormatFlag.Tint: this.changeMask |= (1 << 0); break;
                }

                if (this.tag != null)
                {
                    if (this.tag is Formatting3.CellStyle)
                    {
                        Formatting3.CellStyle style = (Formatting3.CellStyle)this.tag;
                        if (!style.IsPropertiesSet())
                            style.SetPropertiesSet(true);
                    }
                    else if (this.tag is global::Packets.Placement.PlacementInfo)
                    {
                        global::Packets.Placement.PlacementInfo placement = (global::Packets.Placement.PlacementInfo)this.tag;

                        // Only size, pattern kind, bold and italic changes make the placement
                        // recompute its bounds. It is passed the size in whole points, so 11.5 pt
                        // gives 11.
                        switch (flag)
                        {
                            case aui.FormatFlag.FontSize:
                            case aui.FormatFlag.PatternKind:
                            case aui.FormatFlag.Bold:
                            case aui.FormatFlag.Italic:
                                placement.ComputeBounds(this.GetFontSizeRounded());
                                return;
                            default:
                                return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the font style matching the attributes of the format.
        /// </summary>
        internal FontStyle GetFontStyle()
        {
            FontStyle style = FontStyle.Regular;

            if (this.IsBold())
                style |= FontStyle.Bold;
            if (this.IsItalic())
                style |= FontStyle.Italic;
            // The Wrap state, filled from the record's 0x08 bit, is reported as strikeout.
            if (this.IsDefaultWrap())
                style |= FontStyle.Strikeout;
            // Every underline style other than None maps to Underline, the accounting styles
            // included.
            if (this.GetNumberFormat() != k.UnderlineStyle.None)
                style |= FontStyle.Underline;

            return style;
        }

        /// <summary>
        /// Describes the format as text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            if (!Config2.FeatureFlags.atbg(3108))
            {
                sb = new StringBuilder();

                sb.Append(Config2.FeatureFlags.atbh(106200));
                sb.Append(this.fontName);
                // The size is printed in points, so 210 twips shows as 10.5.
                sb.Append(Config2.FeatureFlags.atbh(106244) + this.GetFontSize());

                if (!this.IsBold() && !this.IsItalic())
                    sb.Append(Config2.FeatureFlags.atbh(106252));
                else
                {
                    if (this.IsBold())
                        sb.Append(Config2.FeatureFlags.atbh(106274));
                    if (this.IsItalic())
                        sb.Append(Config2.FeatureFlags.atbh(106290));
                }
            }

            switch (this.GetNumberFormat())
            {
                case k.UnderlineStyle.Single:
                    sb.Append(Config2.FeatureFlags.atbh(106310));
                    break;
                case k.UnderlineStyle.Double:
                    sb.Append(Config2.FeatureFlags.atbh(106336));
                    break;
                case k.UnderlineStyle.SingleAccounting:
                    sb.Append(Config2.FeatureFlags.atbh(106376));
                    break;
                case k.UnderlineStyle.DoubleAccounting:
                    sb.Append(Config2.FeatureFlags.atbh(106424));
                    break;
            }

            sb.Append(Config2.FeatureFlags.atbh(106486) + this.GetColor());
            sb.Append(Config2.FeatureFlags.atbh(106494));

            return sb.ToString();
        }

        #endregion

        #region -- Other names ------------------------------

        // The style code calls the font settings above by other names as well; each one below
        // only forwards.

        internal void SetEnabled(bool value) { this.SetBold(value); }

        internal void SetStrikeout(bool value) { this.SetDefaultWrap(value); }

        internal void SetUnderline(k.UnderlineStyle value) { this.SetNumberFormat(value); }

        /// <summary>
        /// true makes the text superscript; false returns superscript text to the baseline and
        /// leaves subscript as it is.
        /// </summary>
        internal void SetSuperscript(bool value)
        {
            if (value)
                this.SetUnderlineKind(fv.Alignment.Superscript);
            else if (this.GetUnderlineKind() == fv.Alignment.Superscript)
                this.SetUnderlineKind(fv.Alignment.Baseline);
        }

        internal bool IsSuperscript() { return this.GetUnderlineKind() == fv.Alignment.Superscript; }

        /// <summary>
        /// true makes the text subscript; false returns subscript text to the baseline and leaves
        /// superscript as it is.
        /// </summary>
        internal void SetSubscript(bool value)
        {
            if (value)
                this.SetUnderlineKind(fv.Alignment.Subscript);
            else if (this.GetUnderlineKind() == fv.Alignment.Subscript)
                this.SetUnderlineKind(fv.Alignment.Baseline);
        }

        internal bool IsSubscript() { return this.GetUnderlineKind() == fv.Alignment.Subscript; }

        internal void SetName(string value) { this.SetFontName(value); }

        internal void SetSize(double value) { this.SetFontSize(value); }

        /// <summary>
        /// The font family, which is kept as the pattern kind.
        /// </summary>
        internal void SetFontFamily(int value) { this.SetPatternKind((byte)value); }

        internal int GetFontFamily() { return this.GetPatternKind(); }

        /// <summary>
        /// The font color, the same object as Appearance.
        /// </summary>
        internal Fills.ColorChoice nek { get { return this.Appearance; } }

        // The drawing importer assigns a read colour choice here as a whole.
        internal Fills.ColorChoice Color { get { return this.Appearance; } set { this.Appearance = value; } }

        internal bool IsSet(aui.FormatFlag flag) { return this.HasChanged(flag); }

        #endregion
        #region -- Members ----------------------------------

        //Begin Fields...

        /// <summary>
        /// Character set of the font
        /// </summary>
        private byte charset;

        /// <summary>
        /// The color settings of the font
        /// </summary>
        internal Fills.ColorChoice Appearance;

        /// <summary>
        /// The workbook the format belongs to
        /// </summary>
        internal Runtime2.Workbook2 Sheet;

        /// <summary>
        /// The object bound to this format
        /// </summary>
        private object tag;

        /// <summary>
        /// Size of the font in twips
        /// </summary>
        private ushort fontSizeTwips;

        /// <summary>
        /// Tint of the text (positive raises, negative lowers)
        /// </summary>
        private int tint;

        /// <summary>
        /// Weight of the font
        /// </summary>
        private short fontWeight;

        /// <summary>
        /// Pattern kind
        /// </summary>
        private byte patternKind;

        /// <summary>
        /// The name of the font
        /// </summary>
        private string fontName;

        /// <summary>
        /// Source index of the format
        /// </summary>
        private int sourceIndex;

        /// <summary>
        /// Attribute bits: italic, direction, wrap, vertical placement, underline style, locked
        /// </summary>
        private int flags;

        /// <summary>
        /// Bits of the changed attributes
        /// </summary>
        private short changeMask;

        //End Fields...

        #endregion
    }
}
