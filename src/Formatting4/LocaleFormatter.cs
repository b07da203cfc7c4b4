/*
 * Holds one culture's formatting state and builds formatters for it. The culture comes either from
 * a CultureInfo through ApplyCulture or from a language id through ApplyLanguageId. A change of
 * either rebuilds settings and drops every lazily created helper, so each is recreated for the new
 * culture on next access. GetFormatter maps a numeric index through the lazily built formatStrings
 * table to a pattern. GetPatternFormatter turns patterns into bvg.IFormatBranch objects through
 * TypeNameParser, backed by a pattern cache, with the general NumberFormat2 as fallback.
 * FormatValue and FormatWithPattern then format a value with the shared formatContext.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Formatting4
{
    /// <summary>
    /// 此类包含区域相关的参数设置，用于控制数据格式化处理方式和格式化结果。
    /// </summary>
    internal class LocaleFormatter
    {
        // 语种标识
        private anj.LanguageId languageId;
        /// <summary>
        /// Flag reported by IsEnabled and changed only by SetEnabled or CopyFrom; culture changes
        /// leave it alone.
        /// </summary>
        private bool enabled;
        // 当前对象
        private bra.IPaletteProvider context;
        // 系统支持的语种标识
        private short cultureId;
        /// <summary>
        /// Culture from which settings, the lazy helpers and the format-string table are built.
        /// </summary>
        private CultureInfo culture;
        /// <summary>
        /// This field and the parsers, table, cache and general format below are created on first
        /// use and cleared by ResetCaches. Each therefore reflects the culture in force when it was
        /// built.
        /// </summary>
        private Symbols.CultureSymbolMatcher symbolMatcher;
        /// <summary>
        /// Locale data rebuilt by ResetCaches on every culture change. The helpers and
        /// GetFormatString read it through LocaleData or directly.
        /// </summary>
        private Formatting10.FormatSettings2 settings;
        private Parsing3.NumberParser numberParser;
        private App.DateParsing.DateTimeParser dateTimeParser;
        // 固定字符串
        private string[] formatStrings;
        // 解析结果缓冲区
        private Hashtable formatterCache;
        private Formatting.Numeric.NumberFormat2 generalFormat;
        private Options5.PlaceholderOptions formatContext;
        /// <summary>
        /// Set to 11 by both constructors and carried over by CopyFrom; nothing here changes it.
        /// </summary>
        private int version;

        /// <summary>
        /// 构造方法
        /// </summary>
        public LocaleFormatter()
        {
            // formatContext is created before the culture is applied and survives culture changes.
            // FormatValue and FormatWithPattern pass this one object to every formatter.
            this.formatContext = new Options5.PlaceholderOptions();
            this.version = 11;
            // With no culture set yet, ApplyCulture(null) always takes the current culture and
            // builds settings.
            this.ApplyCulture(null);
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="languageId">语种标识</param>
        public LocaleFormatter(anj.LanguageId languageId)
        {
            //
            // 私有成员初始化
            //
            this.formatContext = new Options5.PlaceholderOptions();
            this.version = 11;
            //
            // 相关属性初始化
            // 
            if (languageId == anj.LanguageId.Default)
            {
                // The Default id follows CultureInfo.CurrentCulture through ApplyCulture. Any
                // other id goes through ApplyLanguageId, which maps it to an LCID and a culture.
                this.ApplyCulture(null);
            }
            else
            {
                this.ApplyLanguageId(languageId);
            }
        }

        /// <summary>
        /// Takes culture state from source and shares its settings and symbolMatcher objects rather
        /// than building new ones. The parsers, format-string table, pattern cache and general
        /// format are nulled so this instance rebuilds them lazily. context and formatContext are
        /// not copied, so each instance keeps its own.
        /// </summary>
        internal void CopyFrom(LocaleFormatter source)
        {
            this.enabled = source.enabled;
            this.languageId = source.languageId;
            this.culture = source.culture;
            this.cultureId = source.cultureId;
            this.settings = source.settings;
            this.symbolMatcher = source.symbolMatcher;
            this.version = source.version;
            this.dateTimeParser = null;
            this.numberParser = null;
            this.formatStrings = null;
            this.formatterCache = null;
            this.generalFormat = null;
        }

        private void ResetCaches()
        {
            // settings must be rebuilt first, and only after culture is assigned, because every
            // lazily rebuilt helper reads it. Callers therefore set culture, cultureId and
            // languageId before calling.
            this.settings = new Formatting10.FormatSettings2(this.culture);
            this.symbolMatcher = null;
            this.dateTimeParser = null;
            this.numberParser = null;
            this.formatStrings = null;
            this.formatterCache = null;
            this.generalFormat = null;
        }

        public CultureInfo Culture()
        {
            return this.culture;
        }

        public void ApplyCulture(CultureInfo culture)
        {
            // A null culture means follow the current culture. It is applied only when no culture
            // is set yet or a specific language was chosen. Once on Default, a repeated null call
            // keeps the culture captured earlier, even if CultureInfo.CurrentCulture has changed
            // since.
            if (culture == null)
            {
                if (this.culture == null || this.languageId != anj.LanguageId.Default)
                {
                    this.culture = CultureInfo.CurrentCulture;
                    this.languageId = anj.LanguageId.Default;
                    this.cultureId = BitTests.LocaleMapper.GetLcid(CultureInfo.CurrentCulture);
                    this.ResetCaches();
                }
            }
            else if (!culture.Equals(this.culture))
            {
                // A different culture also derives cultureId and, from it, languageId, keeping the
                // three fields in step. An Equals culture leaves every cache in place.
                this.culture = culture;
                this.cultureId = BitTests.LocaleMapper.GetLcid(culture);
                this.languageId = BitTests.LocaleMapper.FromLcid(this.cultureId);
                this.ResetCaches();
            }
        }

        public anj.LanguageId LanguageId()
        {
            return this.languageId;
        }

        public void ApplyLanguageId(anj.LanguageId languageId)
        {
            // Setting the id already held does nothing, so caches survive. After switching to
            // Default, a later ApplyCulture(null) does nothing because languageId is already
            // Default.
            if (this.languageId != languageId)
            {
                this.languageId = languageId;
                if (languageId == anj.LanguageId.Default)
                {
                    this.culture = CultureInfo.CurrentCulture;
                    this.cultureId = BitTests.LocaleMapper.GetLcid(this.culture);
                }
                else
                {
                    // A specific id yields both the LCID and the culture from the id itself, not
                    // from each other.
                    this.cultureId = BitTests.LocaleMapper.ToLcid(languageId);
                    this.culture = CultureAccess.CultureProvider.GetCulture(languageId);
                }
                this.ResetCaches();
            }
        }

        public bool IsEnabled()
        {
            return this.enabled;
        }

        public void SetEnabled(bool value)
        {
            this.enabled = value;
        }

        /// <summary>
        /// context is only stored and returned; CopyFrom does not copy it.
        /// </summary>
        internal bra.IPaletteProvider Context()
        {
            return this.context;
        }

        internal void SetContext(bra.IPaletteProvider value)
        {
            this.context = value;
        }

        internal short CultureId()
        {
            return this.cultureId;
        }

        internal Formatting10.FormatSettings2 LocaleData()
        {
            return this.settings;
        }

        internal Symbols.CultureSymbolMatcher NumberFormatter()
        {
            // Built on first call from the current culture and settings, and reused by both
            // parsers below, so they share one matcher.
            if (this.symbolMatcher == null)
            {
                this.symbolMatcher = new Symbols.CultureSymbolMatcher(this.culture, this.LocaleData());
            }
            return this.symbolMatcher;
        }

        internal Parsing3.NumberParser DateFormatter()
        {
            if (this.numberParser == null)
            {
                // Lazily builds a NumberParser. Its options carry the shared symbol matcher and
                // the culture, and the parser is built from options.GetCulture() together with
                // LocaleData.
                Options6.ParserOptions options = new Options6.ParserOptions();
                options.SetMatcher(this.NumberFormatter());
                options.SetCulture(this.culture);
                this.numberParser = new Parsing3.NumberParser(options.GetCulture(), this.LocaleData(), options);
            }
            return this.numberParser;
        }

        internal App.DateParsing.DateTimeParser TimeFormatter()
        {
            if (this.dateTimeParser == null)
            {
                // Same wiring as above but builds a DateTimeParser; each parser gets its own
                // ParserOptions.
                Options6.ParserOptions options = new Options6.ParserOptions();
                options.SetMatcher(this.NumberFormatter());
                options.SetCulture(this.culture);
                this.dateTimeParser = new App.DateParsing.DateTimeParser(options.GetCulture(), this.LocaleData(), options);
            }
            return this.dateTimeParser;
        }

        /// <summary>
        /// 返回字符串对象
        /// </summary>
        /// <param name="index">字符串序号</param>
        /// <returns>指定语言的字符串对象</returns>
        internal string GetFormatString(int index)
        {
            // The table is built once, only when atbg(4200) is false, and kept until ResetCaches
            // or CopyFrom clears it. Entries are filled in the order below because later entries
            // copy or extend earlier ones.
            if (!Config2.FeatureFlags.atbg(4200))
            {
                if (this.formatStrings == null)
                {
                    // The culture's currency symbol wrapped between two fixed strings. Entries 5
                    // to 8, 42 and 44 embed it, so they follow the culture's currency.
                    string currencyText = Config2.FeatureFlags.atbh(150458) + this.culture.NumberFormat.CurrencySymbol + Config2.FeatureFlags.atbh(150464);
                    StringBuilder builder = new StringBuilder(20);
                    this.formatStrings = new string[59];
                    this.formatStrings[0] = Config2.FeatureFlags.atbh(150470);
                    this.formatStrings[1] = Config2.FeatureFlags.atbh(150488);
                    this.formatStrings[2] = Config2.FeatureFlags.atbh(150494);
                    this.formatStrings[3] = Config2.FeatureFlags.atbh(150506);
                    this.formatStrings[4] = Config2.FeatureFlags.atbh(150520);
                    // Cultures that LocaleMapper reports as East Asian for cultureId get their own
                    // variants of entries 5 to 8 and 37 to 44; all later entries are shared.
                    if (BitTests.LocaleMapper.IsEastAsianCulture(this.cultureId))
                    {
                        // One StringBuilder is reused for the whole table, so it is cleared before
                        // each composed entry.
                        builder.Length = 0;
                        this.formatStrings[5] = builder.Append(currencyText).Append(Config2.FeatureFlags.atbh(150540)).Append(currencyText).Append(Config2.FeatureFlags.atbh(150556)).ToString();
                        builder.Length = 0;
                        this.formatStrings[6] = builder.Append(currencyText).Append(Config2.FeatureFlags.atbh(150572)).Append(currencyText).Append(Config2.FeatureFlags.atbh(150598)).ToString();
                        builder.Length = 0;
                        this.formatStrings[7] = builder.Append(currencyText).Append(Config2.FeatureFlags.atbh(150614)).Append(currencyText).Append(Config2.FeatureFlags.atbh(150636)).ToString();
                        builder.Length = 0;
                        this.formatStrings[8] = builder.Append(currencyText).Append(Config2.FeatureFlags.atbh(150658)).Append(currencyText).Append(Config2.FeatureFlags.atbh(150690)).ToString();
                        this.formatStrings[37] = Config2.FeatureFlags.atbh(150712);
                        this.formatStrings[38] = Config2.FeatureFlags.atbh(150740);
                        this.formatStrings[39] = Config2.FeatureFlags.atbh(150778);
                        this.formatStrings[40] = Config2.FeatureFlags.atbh(150818);
                        this.formatStrings[41] = Config2.FeatureFlags.atbh(150868);
                        builder.Length = 0;
                        this.formatStrings[42] = builder.Append(Config2.FeatureFlags.atbh(150952)).Append(currencyText).Append(Config2.FeatureFlags.atbh(150960)).Append(currencyText).Append(Config2.FeatureFlags.atbh(150988)).Append(currencyText).Append(Config2.FeatureFlags.atbh(151018)).ToString();
                        this.formatStrings[43] = Config2.FeatureFlags.atbh(151048);
                        builder.Length = 0;
                        this.formatStrings[44] = builder.Append(Config2.FeatureFlags.atbh(151148)).Append(currencyText).Append(Config2.FeatureFlags.atbh(151156)).Append(currencyText).Append(Config2.FeatureFlags.atbh(151190)).Append(currencyText).Append(Config2.FeatureFlags.atbh(151226)).ToString();
                    }
                    else
                    {
                        builder.Length = 0;
                        this.formatStrings[5] = builder.Append(currencyText).Append(Config2.FeatureFlags.atbh(151260)).Append(currencyText).Append(Config2.FeatureFlags.atbh(151282)).ToString();
                        builder.Length = 0;
                        this.formatStrings[6] = builder.Append(currencyText).Append(Config2.FeatureFlags.atbh(151298)).Append(currencyText).Append(Config2.FeatureFlags.atbh(151330)).ToString();
                        builder.Length = 0;
                        this.formatStrings[7] = builder.Append(currencyText).Append(Config2.FeatureFlags.atbh(151346)).Append(currencyText).Append(Config2.FeatureFlags.atbh(151374)).ToString();
                        builder.Length = 0;
                        this.formatStrings[8] = builder.Append(currencyText).Append(Config2.FeatureFlags.atbh(151396)).Append(currencyText).Append(Config2.FeatureFlags.atbh(151434)).ToString();
                        this.formatStrings[37] = Config2.FeatureFlags.atbh(151456);
                        this.formatStrings[38] = Config2.FeatureFlags.atbh(151490);
                        this.formatStrings[39] = Config2.FeatureFlags.atbh(151534);
                        this.formatStrings[40] = Config2.FeatureFlags.atbh(151580);
                        this.formatStrings[41] = Config2.FeatureFlags.atbh(151636);
                        builder.Length = 0;
                        this.formatStrings[42] = builder.Append(Config2.FeatureFlags.atbh(151718)).Append(currencyText).Append(Config2.FeatureFlags.atbh(151726)).Append(currencyText).Append(Config2.FeatureFlags.atbh(151754)).Append(currencyText).Append(Config2.FeatureFlags.atbh(151782)).ToString();
                        this.formatStrings[43] = Config2.FeatureFlags.atbh(151812);
                        builder.Length = 0;
                        this.formatStrings[44] = builder.Append(Config2.FeatureFlags.atbh(151910)).Append(currencyText).Append(Config2.FeatureFlags.atbh(151918)).Append(currencyText).Append(Config2.FeatureFlags.atbh(151952)).Append(currencyText).Append(Config2.FeatureFlags.atbh(151986)).ToString();
                    }
                    this.formatStrings[9] = Config2.FeatureFlags.atbh(152020);
                    this.formatStrings[10] = Config2.FeatureFlags.atbh(152028);
                    this.formatStrings[11] = Config2.FeatureFlags.atbh(152042);
                    this.formatStrings[12] = Config2.FeatureFlags.atbh(152062);
                    this.formatStrings[13] = Config2.FeatureFlags.atbh(152076);
                    builder.Length = 0;
                    // Entry 14 lays out a fixed string, TrueText and FalseText in the culture's
                    // date order through AppendSignedParts. With DayMonthYear and separator '/',
                    // it reads FalseText/TrueText/ followed by the fixed string.
                    this.formatStrings[14] = this.AppendSignedParts(Config2.FeatureFlags.atbh(152094), this.settings.TrueText(), this.settings.FalseText(), builder).ToString();
                    // Entries 15 and 16 both start with FalseText. Only their suffix depends on
                    // whether cultureId shares a primary language with 7.
                    if (BitTests.LocaleMapper.IsSamePrimaryLanguage(7, this.cultureId))
                    {
                        builder.Length = 0;
                        this.formatStrings[15] = builder.Append(this.settings.FalseText()).Append(Config2.FeatureFlags.atbh(152106)).ToString();
                        builder.Length = 0;
                        this.formatStrings[16] = builder.Append(this.settings.FalseText()).Append(Config2.FeatureFlags.atbh(152124)).ToString();
                    }
                    else
                    {
                        builder.Length = 0;
                        this.formatStrings[15] = builder.Append(this.settings.FalseText()).Append(Config2.FeatureFlags.atbh(152136)).ToString();
                        builder.Length = 0;
                        this.formatStrings[16] = builder.Append(this.settings.FalseText()).Append(Config2.FeatureFlags.atbh(152154)).ToString();
                    }
                    this.formatStrings[17] = Config2.FeatureFlags.atbh(152166);
                    this.formatStrings[18] = Config2.FeatureFlags.atbh(152182);
                    this.formatStrings[19] = Config2.FeatureFlags.atbh(152206);
                    this.formatStrings[20] = Config2.FeatureFlags.atbh(152236);
                    builder.Length = 0;
                    // Entry 21 joins the settings' NaN, infinity and negative infinity texts with
                    // fixed separators.
                    this.formatStrings[21] = builder.Append(this.settings.NanText()).Append(Config2.FeatureFlags.atbh(152248)).Append(this.settings.InfinityText()).Append(Config2.FeatureFlags.atbh(152254)).Append(this.settings.NegativeInfinityText()).ToString();
                    builder.Length = 0;
                    // Entry 22 extends entry 14, so 14 must already be set.
                    this.formatStrings[22] = builder.Append(this.formatStrings[14]).Append(Config2.FeatureFlags.atbh(152260)).ToString();
                    this.formatStrings[23] = Config2.FeatureFlags.atbh(152274);
                    // Several entries alias earlier ones, each taking its source's value at build
                    // time: 24 is 23 and 26 is 25. Further down, 29, 51, 53, 54 and 58 are 28,
                    // while 36, 50, 52 and 57 are 27, and 55 is 34.
                    this.formatStrings[24] = this.formatStrings[23];
                    this.formatStrings[25] = Config2.FeatureFlags.atbh(152316);
                    this.formatStrings[26] = this.formatStrings[25];
                    builder.Length = 0;
                    // Entries 27 and 28 place the 年, 月 and 日 markers as quoted literals next to
                    // TrueText and FalseText.
                    this.formatStrings[27] = builder.Append(Config2.FeatureFlags.atbh(152370)).Append('年').Append('"').Append(this.settings.TrueText()).Append('"').Append('月').Append('"').ToString();
                    builder.Length = 0;
                    this.formatStrings[28] = builder.Append(this.settings.TrueText()).Append('"').Append('月').Append('"').Append(this.settings.FalseText()).Append('"').Append('日').Append('"').ToString();
                    this.formatStrings[29] = this.formatStrings[28];
                    builder.Length = 0;
                    // Entry 30 joins TrueText, FalseText and a fixed string with the culture's
                    // separator in this fixed order, not in the culture's date order.
                    this.formatStrings[30] = builder.Append(this.settings.TrueText()).Append(this.settings.Separator()).Append(this.settings.FalseText()).Append(this.settings.Separator()).Append(Config2.FeatureFlags.atbh(152384)).ToString();
                    builder.Length = 0;
                    // Entry 31 uses AppendDateParts, so the parts and their 年, 月 and 日 suffixes
                    // follow the culture's date order. It may be replaced further down.
                    this.formatStrings[31] = this.AppendDateParts(Config2.FeatureFlags.atbh(152392), Config2.FeatureFlags.atbh(152404) + '年' + Config2.FeatureFlags.atbh(152410), this.settings.TrueText(), Config2.FeatureFlags.atbh(152416) + '月' + Config2.FeatureFlags.atbh(152422), this.settings.FalseText(), Config2.FeatureFlags.atbh(152428) + '日' + Config2.FeatureFlags.atbh(152434), builder).ToString();
                    builder.Length = 0;
                    // Entry 32 puts NanText before the quoted 时 and 分 markers. Entry 33 adds 秒 to
                    // it, 34 prefixes the AM and PM marker strings joined by '/', and 35 adds 秒 to
                    // 34, so these four must be built in this order.
                    this.formatStrings[32] = builder.Append(this.settings.NanText()).Append('"').Append('时').Append(Config2.FeatureFlags.atbh(152440)).Append('分').Append('"').ToString();
                    builder.Length = 0;
                    this.formatStrings[33] = builder.Append(this.formatStrings[32]).Append(Config2.FeatureFlags.atbh(152452)).Append('秒').Append('"').ToString();
                    builder.Length = 0;
                    this.formatStrings[34] = builder.Append(DateSystem.DateConstants.AmMarkers).Append('/').Append(DateSystem.DateConstants.PmMarkers).Append(this.formatStrings[32]).ToString();
                    builder.Length = 0;
                    this.formatStrings[35] = builder.Append(this.formatStrings[34]).Append(Config2.FeatureFlags.atbh(152462)).Append('秒').Append('"').ToString();
                    this.formatStrings[36] = this.formatStrings[27];
                    this.formatStrings[45] = Config2.FeatureFlags.atbh(152472);
                    this.formatStrings[46] = Config2.FeatureFlags.atbh(152486);
                    this.formatStrings[47] = Config2.FeatureFlags.atbh(152508);
                    this.formatStrings[48] = Config2.FeatureFlags.atbh(152526);
                    this.formatStrings[49] = Config2.FeatureFlags.atbh(152546);
                    this.formatStrings[50] = this.formatStrings[27];
                    this.formatStrings[51] = this.formatStrings[28];
                    this.formatStrings[52] = this.formatStrings[27];
                    this.formatStrings[53] = this.formatStrings[28];
                    this.formatStrings[54] = this.formatStrings[28];
                    this.formatStrings[55] = this.formatStrings[34];
                    // For cultures sharing primary language 17, entry 31 is rebuilt in a fixed
                    // year-month-day order and 56 gets a month-day form. For 18, 56 is a fixed
                    // string, and otherwise 56 copies 35. The aliases above point at 27, 28 and
                    // 34, so replacing 31 here leaves them unchanged.
                    if (BitTests.LocaleMapper.IsSamePrimaryLanguage(17, this.cultureId))
                    {
                        builder.Length = 0;
                        this.formatStrings[31] = builder.Append(Config2.FeatureFlags.atbh(152552)).Append('年').Append(Config2.FeatureFlags.atbh(152566)).Append('月').Append(Config2.FeatureFlags.atbh(152576)).Append('日').ToString();
                        builder.Length = 0;
                        this.formatStrings[56] = builder.Append(Config2.FeatureFlags.atbh(152586)).Append('月').Append(Config2.FeatureFlags.atbh(152594)).Append('日').Append('"').ToString();
                    }
                    else if (BitTests.LocaleMapper.IsSamePrimaryLanguage(18, this.cultureId))
                    {
                        builder.Length = 0;
                        this.formatStrings[56] = Config2.FeatureFlags.atbh(152604);
                    }
                    else
                    {
                        this.formatStrings[56] = this.formatStrings[35];
                    }
                    this.formatStrings[57] = this.formatStrings[27];
                    this.formatStrings[58] = this.formatStrings[28];
                }
            }
            // Indexes outside 0 to 58 return null, which GetFormatter turns into the general
            // format.
            return (index >= 0 && index < this.formatStrings.Length) ? this.formatStrings[index] : null;
        }

        /// <summary>
        /// 返回格式化的上下文信息
        /// </summary>
        /// <returns>信息包</returns>
        internal Options5.PlaceholderOptions FormatContext()
        {
            return this.formatContext;
        }

        /// <summary>
        /// 由格式序号得到格式化对象，再用它格式化数据对象
        /// </summary>
        /// <param name="index">格式序号</param>
        /// <param name="value">数据对象</param>
        /// <returns>格式化结果</returns>
        internal Masking.MaskBuffer FormatValue(int index, object value)
        {
            // Every value formatted by this instance goes through the same shared formatContext
            // object.
            return this.GetFormatter(index).Format(this.formatContext, value);
        }

        /// <summary>
        /// 由格式字符串得到格式化对象，再用它格式化数据对象
        /// </summary>
        /// <param name="pattern">格式字符串</param>
        /// <param name="value">数据对象</param>
        /// <param name="useCache">是否使用缓冲区</param>
        /// <returns>格式化结果</returns>
        internal Masking.MaskBuffer FormatWithPattern(string pattern, object value, bool useCache)
        {
            return this.GetPatternFormatter(pattern, useCache).Format(this.formatContext, value);
        }

        /// <summary>
        /// 由整数获取通过该整数表示的字符串，再由字符串得到格式化对象
        /// </summary>
        /// <param name="index">表示字符串的整数</param>
        /// <returns>格式化对象</returns>
        internal bvg.IFormatBranch GetFormatter(int index)
        {
            // Index 0, and any index without a table entry, uses the general format. Other indexes
            // are parsed with caching on. For example, index 60 gets null from GetFormatString and
            // so falls back to the general format.
            if (index == 0)
            {
                return this.GetGeneralFormat();
            }
            string pattern = this.GetFormatString(index);
            return (pattern == null) ? this.GetGeneralFormat() : this.GetPatternFormatter(pattern, true);
        }

        /// <summary>
        /// 由字符串得到格式化对象
        /// </summary>
        /// <param name="pattern">格式字符串</param>
        /// <param name="useCache">是否使用缓冲区</param>
        /// <returns>格式化对象</returns>
        internal bvg.IFormatBranch GetPatternFormatter(string pattern, bool useCache)
        {
            // A null pattern, or one equal to the atbh(152628) string, maps to the general format
            // without touching the cache.
            if (pattern != null && !pattern.Equals(Config2.FeatureFlags.atbh(152628)))
            {
                // An existing cache is consulted even when useCache is false; it is created only
                // when useCache is true, with an initial capacity of 50. This method never adds
                // entries, so a miss always builds a new formatter through TypeNameParser, which
                // receives useCache.
                if (this.formatterCache != null)
                {
                    object cached = this.formatterCache[pattern];
                    if (cached != null)
                    {
                        return (bvg.IFormatBranch) cached;
                    }
                }
                else if (useCache)
                {
                    this.formatterCache = new Hashtable(50);
                }
                return new TypeNameParsing.TypeNameParser(this).ParseTypeName(pattern, useCache);
            }
            return this.GetGeneralFormat();
        }

        // The workbook code reaches the members above by these names as well.

        /// <summary>
        /// A null pattern formats with the general format.
        /// </summary>
        internal Masking.MaskBuffer Format(string pattern, object value, bool useCache)
        {
            return this.FormatWithPattern(pattern, value, useCache);
        }

        internal Formatting.Numeric.NumberFormat2 GetGeneralFormat()
        {
            // The general format is a NumberFormat2 over a fresh ColorTagParser whose Palette is
            // this formatter. It is built once and reused until ResetCaches or CopyFrom clears it.
            if (this.generalFormat == null)
            {
                ColorMarkup.ColorTagParser parser = new ColorMarkup.ColorTagParser();
                parser.Palette = this;
                this.generalFormat = new Formatting.Numeric.NumberFormat2(parser, null, null);
            }
            return this.generalFormat;
        }

        internal int Version()
        {
            return this.version;
        }

        /// <summary>
        /// 返回解析结果缓冲区
        /// </summary>
        /// <returns>缓冲区</returns>
        internal Hashtable LookupTable()
        {
            // Null until a GetPatternFormatter call with useCache true creates it, and null again
            // after ResetCaches or CopyFrom.
            return this.formatterCache;
        }

        /// <summary>
        /// 格式化年月日的字符串
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <param name="day">日</param>
        /// <param name="builder">需要重复使用的参数</param>
        /// <returns>日期字符串</returns>
        internal StringBuilder AppendSignedParts(string year, string month, string day, StringBuilder builder)
        {
            // When atbg(4204) is true, only year is appended. That branch runs before the null
            // check, so it needs a non-null builder.
            if (Config2.FeatureFlags.atbg(4204))
            {
                builder.Append(year);
                return builder;
            }
            if (builder == null)
            {
                builder = new StringBuilder();
            }
            // Parts are joined by settings.Separator() in the order settings.Dialect() gives; a
            // value outside the six orders appends nothing. For example, with parts Y, M and D and
            // separator '/', YearMonthDay gives Y/M/D and DayMonthYear gives D/M/Y.
            switch (this.settings.Dialect())
            {
                case ces.DateOrder.YearMonthDay:
                    builder.Append(year);
                    builder.Append(this.settings.Separator());
                    builder.Append(month);
                    builder.Append(this.settings.Separator());
                    builder.Append(day);
                    break;
                case ces.DateOrder.DayMonthYear:
                    builder.Append(day);
                    builder.Append(this.settings.Separator());
                    builder.Append(month);
                    builder.Append(this.settings.Separator());
                    builder.Append(year);
                    break;
                case ces.DateOrder.MonthDayYear:
                    builder.Append(month);
                    builder.Append(this.settings.Separator());
                    builder.Append(day);
                    builder.Append(this.settings.Separator());
                    builder.Append(year);
                    break;
                case ces.DateOrder.YearDayMonth:
                    builder.Append(year);
                    builder.Append(this.settings.Separator());
                    builder.Append(day);
                    builder.Append(this.settings.Separator());
                    builder.Append(month);
                    break;
                case ces.DateOrder.MonthYearDay:
                    builder.Append(month);
                    builder.Append(this.settings.Separator());
                    builder.Append(year);
                    builder.Append(this.settings.Separator());
                    builder.Append(day);
                    break;
                case ces.DateOrder.DayYearMonth:
                    builder.Append(day);
                    builder.Append(this.settings.Separator());
                    builder.Append(year);
                    builder.Append(this.settings.Separator());
                    builder.Append(month);
                    break;
            }
            return builder;
        }

        /// <summary>
        /// 格式化带后缀的年月日字符串
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="yearSuffix">年的后缀</param>
        /// <param name="month">月</param>
        /// <param name="monthSuffix">月的后缀</param>
        /// <param name="day">日</param>
        /// <param name="daySuffix">日的后缀</param>
        /// <param name="builder">需要重复使用的参数</param>
        /// <returns>日期字符串</returns>
        internal StringBuilder AppendDateParts(string year, string yearSuffix, string month, string monthSuffix, string day, string daySuffix, StringBuilder builder)
        {
            // When atbg(4208) is true, only yearSuffix is appended, again before the null check.
            if (Config2.FeatureFlags.atbg(4208))
            {
                builder.Append(yearSuffix);
                return builder;
            }
            if (builder == null)
            {
                builder = new StringBuilder();
            }
            // Uses the same six orders as AppendSignedParts, but each part is followed by its own
            // suffix and no separator is added. With MonthDayYear, the result is month,
            // monthSuffix, day, daySuffix, year, yearSuffix.
            switch (this.settings.Dialect())
            {
                case ces.DateOrder.YearMonthDay:
                    builder.Append(year);
                    builder.Append(yearSuffix);
                    builder.Append(month);
                    builder.Append(monthSuffix);
                    builder.Append(day);
                    builder.Append(daySuffix);
                    break;
                case ces.DateOrder.DayMonthYear:
                    builder.Append(day);
                    builder.Append(daySuffix);
                    builder.Append(month);
                    builder.Append(monthSuffix);
                    builder.Append(year);
                    builder.Append(yearSuffix);
                    break;
                case ces.DateOrder.MonthDayYear:
                    builder.Append(month);
                    builder.Append(monthSuffix);
                    builder.Append(day);
                    builder.Append(daySuffix);
                    builder.Append(year);
                    builder.Append(yearSuffix);
                    break;
                case ces.DateOrder.YearDayMonth:
                    builder.Append(year);
                    builder.Append(yearSuffix);
                    builder.Append(day);
                    builder.Append(daySuffix);
                    builder.Append(month);
                    builder.Append(monthSuffix);
                    break;
                case ces.DateOrder.MonthYearDay:
                    builder.Append(month);
                    builder.Append(monthSuffix);
                    builder.Append(year);
                    builder.Append(yearSuffix);
                    builder.Append(day);
                    builder.Append(daySuffix);
                    break;
                case ces.DateOrder.DayYearMonth:
                    builder.Append(day);
                    builder.Append(daySuffix);
                    builder.Append(year);
                    builder.Append(yearSuffix);
                    builder.Append(month);
                    builder.Append(monthSuffix);
                    break;
            }
            return builder;
        }
    }
}
