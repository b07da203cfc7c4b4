/*
 * Translates between three format enumerations (bp.OutputKind, cnu.AlgorithmKind and
 * qk.CsvFormat), file extensions and label strings, and builds the SaveOptions.SaveSettings
 * subclass that matches a chosen format. Extension lookups go through two dictionaries, ixk and
 * ixl on cdo.LookupCache2, each built on first use and kept afterwards. CreateConverter takes an
 * OutputKind and can resolve Auto from a file name through ResolveFormatFromExtension;
 * CreateConverterFor takes an AlgorithmKind. Several methods first check a
 * Config2.FeatureFlags.atbg number and, when it returns true, return a fixed result without doing
 * their normal work.
 */
using bwl;
using System;
using System.IO;

namespace Codecs
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class FormatFactory
    {
        /// <summary>
        /// Maps an OutputKind onto the AlgorithmKind of the same name, treating Auto as Xlsx; any
        /// kind the switch does not name, such as Unknown, Fods, Sxc, Json or Markdown, returns
        /// fallback unchanged.
        /// </summary>
        internal static cnu.AlgorithmKind MapKind(bp.OutputKind kind, cnu.AlgorithmKind fallback)
        {
            switch (kind)
            {
            case bp.OutputKind.Auto:
                return cnu.AlgorithmKind.Xlsx;
            case bp.OutputKind.Csv:
                return cnu.AlgorithmKind.Csv;
            case bp.OutputKind.Xls:
                return cnu.AlgorithmKind.Xls;
            case bp.OutputKind.Xlsx:
                return cnu.AlgorithmKind.Xlsx;
            case bp.OutputKind.Xlsm:
                return cnu.AlgorithmKind.Xlsm;
            case bp.OutputKind.Xltx:
                return cnu.AlgorithmKind.Xltx;
            case bp.OutputKind.Xltm:
                return cnu.AlgorithmKind.Xltm;
            case bp.OutputKind.TabDelimited:
                return cnu.AlgorithmKind.TabDelimited;
            case bp.OutputKind.Html:
                return cnu.AlgorithmKind.Html;
            case bp.OutputKind.Ods:
                return cnu.AlgorithmKind.Ods;
            case bp.OutputKind.SpreadsheetML:
                return cnu.AlgorithmKind.SpreadsheetML;
            case bp.OutputKind.Xlsb:
                return cnu.AlgorithmKind.Xlsb;
            case bp.OutputKind.Xlam:
                return cnu.AlgorithmKind.Xlam;
            case bp.OutputKind.MHtml:
                return cnu.AlgorithmKind.MHtml;
            }
            return fallback;
        }

        internal static SaveOptions.SaveSettings CreateConverter(string fileName, bp.OutputKind kind, SaveOptions.SaveSettings settings)
        {
            // The extension decides the kind only when atbg(14436) returns false, the kind is Auto
            // and a file name is given. For example, "report.csv" yields ".csv", which is then
            // looked up in ResolveFormatFromExtension; a name with no extension gives an empty
            // string and the kind stays Auto.
            if (!Config2.FeatureFlags.atbg(14436) && kind == bp.OutputKind.Auto && fileName != null)
            {
                string text = System.IO.Path.GetExtension(fileName);
                // The emptiness check keeps ResolveFormatFromExtension from reading extension[0]
                // of an empty string.
                if (!string.IsNullOrEmpty(text))
                {
                    kind = ResolveFormatFromExtension(text);
                }
            }
            // Auto left unresolved, or an extension the table does not know (Unknown), falls back
            // to an ExportConverter that takes its kind from settings.GetExportSettings().
            if (kind == bp.OutputKind.Auto || kind == bp.OutputKind.Unknown)
            {
                return new Converters.ExportConverter(settings);
            }
            // Each branch picks the SaveSettings subclass for the kind. Most pass settings along,
            // but MHtml, Fods, Sxc and Json are built from the kind alone and Markdown from no
            // arguments, so settings does not reach those objects through this method. Any kind
            // not listed also ends in ExportConverter(settings).
            switch (kind)
            {
            case bp.OutputKind.Xls:
                return new Spreadsheet.Setup.PageSetupOptions(settings);
            case bp.OutputKind.Xlsx:
            case bp.OutputKind.Xlsm:
            case bp.OutputKind.Xltx:
            case bp.OutputKind.Xltm:
                return new Converters.ExportConverter(kind, settings);
            case bp.OutputKind.Csv:
            case bp.OutputKind.TabDelimited:
                return new bsb.CsvOptions(kind, settings);
            case bp.OutputKind.Html:
                return new Options3.HtmlSaveOptions(settings);
            case bp.OutputKind.Ods:
                return new bwh.ImageOptions(settings);
            case bp.OutputKind.SpreadsheetML:
                return new bhp.PlainTextOptions(settings);
            case bp.OutputKind.Xlsb:
                return new aef.FormatOptions(settings);
            case bp.OutputKind.Xlam:
                return new cfh.HtmlOptions(settings);
            case bp.OutputKind.MHtml:
                return new Options3.HtmlSaveOptions(bp.OutputKind.MHtml);
            case bp.OutputKind.Fods:
                return new bju.WorkbookOptions(kind);
            case bp.OutputKind.Sxc:
                return new Spreadsheet.ImageExport.ImageSaveOptions(kind);
            case bp.OutputKind.Json:
                return new Spreadsheet.TiffExport.TiffSaveOptions(kind);
            case bp.OutputKind.Markdown:
                return new Spreadsheet.Layout.LayoutOptions();
            }
            return new Converters.ExportConverter(settings);
        }

        /// <summary>
        /// Looks an extension up as an AlgorithmKind. When atbg(14440) returns true, it returns
        /// default(cnu.AlgorithmKind), the enum's zero value, rather than fallback; otherwise a
        /// null extension or one not in the table yields fallback. The extension is lower-cased
        /// but, unlike in ResolveFormatFromExtension, nothing is put in front of it, so the
        /// caller's form must match the table keys exactly.
        /// </summary>
        internal static cnu.AlgorithmKind ResolveMediaKind(string extension, cnu.AlgorithmKind fallback)
        {
            cnu.AlgorithmKind result = default(cnu.AlgorithmKind);
            if (Config2.FeatureFlags.atbg(14440))
            {
                return result;
            }
            result = fallback;
            string text;
            if (extension != null && (text = extension.ToLower()) != null)
            {
                // The 20-entry table in cdo.LookupCache2.ixk is built on the first call that gets
                // this far and reused afterwards; its keys come from atbh and its values are the
                // case numbers below.
                if (cdo.LookupCache2.ixk == null)
                {
                    System.Collections.Generic.Dictionary<string, int> dictionary = 
                        new System.Collections.Generic.Dictionary<string, int>(20);
                    dictionary.Add(Config2.FeatureFlags.atbh(315080), 0);
                    dictionary.Add(Config2.FeatureFlags.atbh(315092), 1);
                    dictionary.Add(Config2.FeatureFlags.atbh(315104), 2);
                    dictionary.Add(Config2.FeatureFlags.atbh(315118), 3);
                    dictionary.Add(Config2.FeatureFlags.atbh(315132), 4);
                    dictionary.Add(Config2.FeatureFlags.atbh(315144), 5);
                    dictionary.Add(Config2.FeatureFlags.atbh(315158), 6);
                    dictionary.Add(Config2.FeatureFlags.atbh(315172), 7);
                    dictionary.Add(Config2.FeatureFlags.atbh(315186), 8);
                    dictionary.Add(Config2.FeatureFlags.atbh(315198), 9);
                    dictionary.Add(Config2.FeatureFlags.atbh(315212), 10);
                    dictionary.Add(Config2.FeatureFlags.atbh(315224), 11);
                    dictionary.Add(Config2.FeatureFlags.atbh(315240), 12);
                    dictionary.Add(Config2.FeatureFlags.atbh(315252), 13);
                    dictionary.Add(Config2.FeatureFlags.atbh(315264), 14);
                    dictionary.Add(Config2.FeatureFlags.atbh(315276), 15);
                    dictionary.Add(Config2.FeatureFlags.atbh(315288), 16);
                    dictionary.Add(Config2.FeatureFlags.atbh(315300), 17);
                    dictionary.Add(Config2.FeatureFlags.atbh(315314), 18);
                    dictionary.Add(Config2.FeatureFlags.atbh(315326), 19);
                    cdo.LookupCache2.ixk = dictionary;
                }
                int num;
                if (!cdo.LookupCache2.ixk.TryGetValue(text, out num))
                {
                    return result;
                }
                // Several entries share a result: 0 and 1 give Xls, 8 and 9 give Html, and 10 and
                // 11 give MHtml. Entries 17 and 18 give Sxc and Json, which
                // ResolveFormatFromExtension's table has no entries for.
                switch (num)
                {
                case 0:
                case 1:
                    result = cnu.AlgorithmKind.Xls;
                    break;
                case 2:
                    result = cnu.AlgorithmKind.Xlsx;
                    break;
                case 3:
                    result = cnu.AlgorithmKind.Xlsm;
                    break;
                case 4:
                    result = cnu.AlgorithmKind.Xlsb;
                    break;
                case 5:
                    result = cnu.AlgorithmKind.Xltx;
                    break;
                case 6:
                    result = cnu.AlgorithmKind.Xlam;
                    break;
                case 7:
                    result = cnu.AlgorithmKind.Xltm;
                    break;
                case 8:
                case 9:
                    result = cnu.AlgorithmKind.Html;
                    break;
                case 10:
                case 11:
                    result = cnu.AlgorithmKind.MHtml;
                    break;
                case 12:
                    result = cnu.AlgorithmKind.TabDelimited;
                    break;
                case 13:
                    result = cnu.AlgorithmKind.Csv;
                    break;
                case 14:
                    result = cnu.AlgorithmKind.Ods;
                    break;
                case 15:
                    result = cnu.AlgorithmKind.SpreadsheetML;
                    break;
                case 16:
                    result = cnu.AlgorithmKind.Fods;
                    break;
                case 17:
                    result = cnu.AlgorithmKind.Sxc;
                    break;
                case 18:
                    result = cnu.AlgorithmKind.Json;
                    break;
                case 19:
                    result = cnu.AlgorithmKind.Markdown;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Maps an extension to an OutputKind, returning Unknown when atbg(14444) returns true or
        /// when the lowered extension is not in the table. The argument must be non-null and
        /// non-empty, because extension[0] is read first: an empty string throws
        /// IndexOutOfRangeException and null throws NullReferenceException.
        /// </summary>
        public static bp.OutputKind ResolveFormatFromExtension(string extension)
        {
            string text;
            if (Config2.FeatureFlags.atbg(14444))
            {
                return bp.OutputKind.Unknown;
            }
            // An extension whose first character is not '.' gets the atbh(315338) string put in
            // front before lowering and lookup.
            if (extension[0] != '.')
            {
                extension = Config2.FeatureFlags.atbh(315338) + extension;
            }
            if ((text = extension.ToLower()) != null)
            {
                // The 19-entry table in cdo.LookupCache2.ixl is built lazily in the same way as
                // ixk in ResolveMediaKind but is a separate dictionary.
                if (cdo.LookupCache2.ixl == null)
                {
                    System.Collections.Generic.Dictionary<string, int> dictionary = 
                        new System.Collections.Generic.Dictionary<string, int>(19);
                    dictionary.Add(Config2.FeatureFlags.atbh(315344), 0);
                    dictionary.Add(Config2.FeatureFlags.atbh(315356), 1);
                    dictionary.Add(Config2.FeatureFlags.atbh(315368), 2);
                    dictionary.Add(Config2.FeatureFlags.atbh(315382), 3);
                    dictionary.Add(Config2.FeatureFlags.atbh(315396), 4);
                    dictionary.Add(Config2.FeatureFlags.atbh(315408), 5);
                    dictionary.Add(Config2.FeatureFlags.atbh(315422), 6);
                    dictionary.Add(Config2.FeatureFlags.atbh(315436), 7);
                    dictionary.Add(Config2.FeatureFlags.atbh(315450), 8);
                    dictionary.Add(Config2.FeatureFlags.atbh(315462), 9);
                    dictionary.Add(Config2.FeatureFlags.atbh(315476), 10);
                    dictionary.Add(Config2.FeatureFlags.atbh(315488), 11);
                    dictionary.Add(Config2.FeatureFlags.atbh(315504), 12);
                    dictionary.Add(Config2.FeatureFlags.atbh(315516), 13);
                    dictionary.Add(Config2.FeatureFlags.atbh(315528), 14);
                    dictionary.Add(Config2.FeatureFlags.atbh(315540), 15);
                    dictionary.Add(Config2.FeatureFlags.atbh(315552), 16);
                    dictionary.Add(Config2.FeatureFlags.atbh(315564), 17);
                    dictionary.Add(Config2.FeatureFlags.atbh(315576), 18);
                    cdo.LookupCache2.ixl = dictionary;
                }
                int num;
                if (cdo.LookupCache2.ixl.TryGetValue(text, out num))
                {
                    // The pairs 0/1, 8/9, 10/11 and 15/16 each collapse to one kind (Xls, Html,
                    // MHtml and SpreadsheetML); entry 17 gives Fods and 18 gives Markdown, and no
                    // entry gives Sxc or Json.
                    switch (num)
                    {
                    case 0:
                    case 1:
                        return bp.OutputKind.Xls;
                    case 2:
                        return bp.OutputKind.Xlsx;
                    case 3:
                        return bp.OutputKind.Xlsm;
                    case 4:
                        return bp.OutputKind.Xlsb;
                    case 5:
                        return bp.OutputKind.Xltx;
                    case 6:
                        return bp.OutputKind.Xlam;
                    case 7:
                        return bp.OutputKind.Xltm;
                    case 8:
                    case 9:
                        return bp.OutputKind.Html;
                    case 10:
                    case 11:
                        return bp.OutputKind.MHtml;
                    case 12:
                        return bp.OutputKind.TabDelimited;
                    case 13:
                        return bp.OutputKind.Csv;
                    case 14:
                        return bp.OutputKind.Ods;
                    case 15:
                    case 16:
                        return bp.OutputKind.SpreadsheetML;
                    case 17:
                        return bp.OutputKind.Fods;
                    case 18:
                        return bp.OutputKind.Markdown;
                    }
                }
            }
            return bp.OutputKind.Unknown;
        }

        /// <summary>
        /// Applies the same leading-character rule and lower-casing as ResolveFormatFromExtension,
        /// then returns true only when the result equals one of four atbh strings. There is no
        /// feature-flag check here, and an empty string throws at extension[0].
        /// </summary>
        public static bool IsSupportedExtension(string extension)
        {
            if (extension[0] == '.')
            {
                extension = extension.ToLower();
            }
            else
            {
                extension = Config2.FeatureFlags.atbh(315588) + extension.ToLower();
            }
            string text;
            return (text = extension) != null && 
                (text == Config2.FeatureFlags.atbh(315594) ||
                 text == Config2.FeatureFlags.atbh(315606) ||
                 text == Config2.FeatureFlags.atbh(315620) ||
                 text == Config2.FeatureFlags.atbh(315634));
        }

        /// <summary>
        /// Returns an atbh label string for seven qk.CsvFormat values, with Csv handled in the
        /// default branch; every other value, such as Auto or Unknown, gives null.
        /// </summary>
        public static string GetFormatLabel(qk.CsvFormat format)
        {
            switch (format)
            {
            case qk.CsvFormat.TabDelimited:
                return Config2.FeatureFlags.atbh(315646);
            case qk.CsvFormat.SpreadsheetML:
                return Config2.FeatureFlags.atbh(315658);
            case qk.CsvFormat.Xlsb:
                return Config2.FeatureFlags.atbh(315670);
            case qk.CsvFormat.Xlam:
                return Config2.FeatureFlags.atbh(315682);
            case qk.CsvFormat.Xls:
                return Config2.FeatureFlags.atbh(315696);
            case qk.CsvFormat.Xlsx:
                return Config2.FeatureFlags.atbh(315708);
            default:
                if (format != qk.CsvFormat.Csv)
                {
                    return null;
                }
                return Config2.FeatureFlags.atbh(315722);
            }
        }

        /// <summary>
        /// Unlisted CsvFormat values return bp.OutputKind.Unknown. Combined with MapToLegacyFormat,
        /// this is not a round trip for every kind: Xltm goes to CsvFormat.Xlsx and comes back as
        /// OutputKind.Xlsx.
        /// </summary>
        public static bp.OutputKind MapFormatCode(qk.CsvFormat format)
        {
            switch (format)
            {
            case qk.CsvFormat.TabDelimited:
                return bp.OutputKind.TabDelimited;
            case qk.CsvFormat.SpreadsheetML:
                return bp.OutputKind.SpreadsheetML;
            case qk.CsvFormat.Xlsb:
                return bp.OutputKind.Xlsb;
            case qk.CsvFormat.Xlam:
                return bp.OutputKind.Xlam;
            case qk.CsvFormat.Auto:
                return bp.OutputKind.Auto;
            case qk.CsvFormat.Csv:
                return bp.OutputKind.Csv;
            case qk.CsvFormat.Xls:
                return bp.OutputKind.Xls;
            case qk.CsvFormat.Xlsx:
                return bp.OutputKind.Xlsx;
            }
            return bp.OutputKind.Unknown;
        }

        /// <summary>
        /// Returns a description string for twelve OutputKind values and null for any other,
        /// including Auto, Unknown, MHtml, Fods and Markdown.
        /// </summary>
        public static string GetFormatDescription(bp.OutputKind kind)
        {
            switch (kind)
            {
            case bp.OutputKind.Csv:
                return Config2.FeatureFlags.atbh(315734);
            case bp.OutputKind.Xls:
                return Config2.FeatureFlags.atbh(315746);
            case bp.OutputKind.Xlsx:
                return Config2.FeatureFlags.atbh(315758);
            case bp.OutputKind.Xlsm:
                return Config2.FeatureFlags.atbh(315772);
            case bp.OutputKind.Xltx:
                return Config2.FeatureFlags.atbh(315786);
            case bp.OutputKind.Xltm:
                return Config2.FeatureFlags.atbh(315800);
            case bp.OutputKind.TabDelimited:
                return Config2.FeatureFlags.atbh(315814);
            case bp.OutputKind.Html:
                return Config2.FeatureFlags.atbh(315826);
            case bp.OutputKind.Ods:
                return Config2.FeatureFlags.atbh(315840);
            case bp.OutputKind.SpreadsheetML:
                return Config2.FeatureFlags.atbh(315852);
            case bp.OutputKind.Xlsb:
                return Config2.FeatureFlags.atbh(315864);
            case bp.OutputKind.Xlam:
                return Config2.FeatureFlags.atbh(315876);
            default:
                return null;
            }
        }

        /// <summary>
        /// Several kinds merge here: Xlsx, Xltx, Xlsm and Xltm all become CsvFormat.Xlsx, while
        /// Html, Ods and any unlisted kind become CsvFormat.Unknown.
        /// </summary>
        public static qk.CsvFormat MapToLegacyFormat(bp.OutputKind kind)
        {
            switch (kind)
            {
            case bp.OutputKind.Auto:
                return qk.CsvFormat.Auto;
            case bp.OutputKind.Csv:
                return qk.CsvFormat.Csv;
            case bp.OutputKind.Xls:
                return qk.CsvFormat.Xls;
            case bp.OutputKind.Xlsx:
            case bp.OutputKind.Xltx:
                return qk.CsvFormat.Xlsx;
            case bp.OutputKind.Xlsm:
            case bp.OutputKind.Xltm:
                return qk.CsvFormat.Xlsx;
            case bp.OutputKind.Html:
            case bp.OutputKind.Ods:
                return qk.CsvFormat.Unknown;
            case bp.OutputKind.TabDelimited:
                return qk.CsvFormat.TabDelimited;
            case bp.OutputKind.SpreadsheetML:
                return qk.CsvFormat.SpreadsheetML;
            case bp.OutputKind.Xlsb:
                return qk.CsvFormat.Xlsb;
            case bp.OutputKind.Xlam:
                return qk.CsvFormat.Xlam;
            }
            return qk.CsvFormat.Unknown;
        }

        /// <summary>
        /// Builds settings keyed by AlgorithmKind. When atbg(14448) returns true, the switch is
        /// skipped and every kind gets an Xlsx ExportConverter, which is also what any kind the
        /// switch does not name receives. Excel2, Excel3, Excel4 and Xls share PageSetupOptions,
        /// and XlsbLegacy and Xlsb share aef.FormatOptions.
        /// </summary>
        internal static SaveOptions.SaveSettings CreateConverterFor(cnu.AlgorithmKind kind, SaveOptions.SaveSettings settings)
        {
            if (!Config2.FeatureFlags.atbg(14448))
            {
                switch (kind)
                {
                case cnu.AlgorithmKind.Csv:
                    return new bsb.CsvOptions(bp.OutputKind.Csv, settings);
                case cnu.AlgorithmKind.Excel2:
                case cnu.AlgorithmKind.Excel3:
                case cnu.AlgorithmKind.Excel4:
                case cnu.AlgorithmKind.Xls:
                    return new Spreadsheet.Setup.PageSetupOptions(settings);
                case cnu.AlgorithmKind.Xlsx:
                    return new Converters.ExportConverter(bp.OutputKind.Xlsx, settings);
                case cnu.AlgorithmKind.Xlsm:
                    return new Converters.ExportConverter(bp.OutputKind.Xlsm, settings);
                case cnu.AlgorithmKind.Xltx:
                    return new Converters.ExportConverter(bp.OutputKind.Xltx, settings);
                case cnu.AlgorithmKind.Xltm:
                    return new Converters.ExportConverter(bp.OutputKind.Xltm, settings);
                case cnu.AlgorithmKind.XlsbLegacy:
                case cnu.AlgorithmKind.Xlsb:
                    return new aef.FormatOptions(settings);
                case cnu.AlgorithmKind.TabDelimited:
                    return new bsb.CsvOptions(bp.OutputKind.TabDelimited, settings);
                case cnu.AlgorithmKind.Html:
                    return new Options3.HtmlSaveOptions(settings);
                case cnu.AlgorithmKind.Ods:
                    return new bwh.ImageOptions(settings);
                case cnu.AlgorithmKind.SpreadsheetML:
                    return new bhp.PlainTextOptions(settings);
                case cnu.AlgorithmKind.Xlam:
                    return new cfh.HtmlOptions(settings);
                case cnu.AlgorithmKind.MHtml:
                    // Unlike CreateConverter, the MHtml case here passes settings plus a true
                    // argument to HtmlSaveOptions.
                    return new Options3.HtmlSaveOptions(settings, true);
                case cnu.AlgorithmKind.Fods:
                    return bju.WorkbookOptions.Wrap(settings);
                case cnu.AlgorithmKind.Sxc:
                    // Changes the caller's settings object itself, setting its export kind to Sxc
                    // before wrapping it, so the caller sees that change after the call returns.
                    settings.SetExportSettings(bp.OutputKind.Sxc);
                    return Spreadsheet.ImageExport.ImageSaveOptions.Wrap(settings);
                case cnu.AlgorithmKind.Json:
                    return Spreadsheet.TiffExport.TiffSaveOptions.FromOptions(settings);
                case cnu.AlgorithmKind.Markdown:
                    return new Spreadsheet.Layout.LayoutOptions(settings);
                }
            }
            return new Converters.ExportConverter(bp.OutputKind.Xlsx, settings);
        }
    }
}
