/*
 * Stateless text helpers that turn cell data, styles, rules and links into escaped or
 * human-readable strings. A family of per-character escapers (XML-like, HTML with nbsp,
 * percent-encoding, search-term quoting) is driven by small loops that copy unmatched characters
 * unchanged. The style describers assemble header, border and alignment fragments, which
 * BuildItemDescription then joins. NormalizeMarkup is the only method with shared state: it
 * memoizes its output in the static FormatCache.
 */
namespace TextFormatting
{
  using System;
  using System.Collections;
  using System.Text;
  using aem;
  using Runtime2;
  using ajs;
  using Config2;
  using atl;
  using aui;
  using Cells4;
  using k;
  using mt;
  using rv;
  using App.Formatting2;
  using App.StyleConversion;
  using App.Records2;
  using App.Spreadsheet;
  using App.Spreadsheet2;
  using Converters2;
  using Evaluation2;
  using Formatting3;
  using Geometry3;
  using Links;

  internal class MarkupHelpers
  {
    /// <summary>
    /// Memo for NormalizeMarkup, keyed by a mode prefix plus the input text. A missing key reads
    /// back as null from the Hashtable, which the lookup treats as a cache miss.
    /// </summary>
    internal static Hashtable FormatCache;

    static MarkupHelpers()
    {
      FormatCache = new Hashtable();
    }

    /// <summary>
    /// Returns false when style is null. The background colors are compared on RGB only: the
    /// 0xFFFFFF mask drops alpha, so two colors differing only in transparency count as equal. A
    /// color difference or any nonzero fill pattern returns true. Otherwise the result is true only
    /// if borders exist and at least one of the four edges has a line style other than None.
    /// </summary>
    internal static bool AreEquivalentItems(CellStyle style, CellStyle other)
    {
      if (style == null) return false;
      if (((style.BackgroundColor().ToArgb() & 0xFFFFFF) != (other.BackgroundColor().ToArgb() & 0xFFFFFF)) || style.FillPattern() != 0) return true;
      if (style.GetBordersIfPresent() == null) return false;
      return style.Borders().GetSlot(BorderEdge.Top).GetLineStyle() != BorderLineStyle.None
        || style.Borders().GetSlot(BorderEdge.Bottom).GetLineStyle() != BorderLineStyle.None
        || style.Borders().GetSlot(BorderEdge.Left).GetLineStyle() != BorderLineStyle.None
        || style.Borders().GetSlot(BorderEdge.Right).GetLineStyle() != BorderLineStyle.None;
    }

    /// <summary>
    /// Left-pads with zeros by inserting at the front once per missing digit. For example, (7, 3)
    /// gives "7", then "07", then "007". When the digits already meet or exceed len, the loop runs
    /// zero times and the text is returned unchanged.
    /// </summary>
    internal static string PadNumber(int val, int len)
    {
      StringBuilder buf = new StringBuilder(len);
      string str = val.ToString();
      buf.Append(str);
      for (int i = 0; i < (len - str.Length); i++) buf.Insert(0, '0');
      return buf.ToString();
    }

    /// <summary>
    /// Null stays null, and empty stays empty. Each character goes through escapeInXmlChar, so
    /// spaces are kept as real spaces rather than turned into &amp;nbsp;.
    /// </summary>
    internal static string EscapeHtml(string s)
    {
      if (s == null) return null;
      if (s.Length == 0) return "";

      StringBuilder @out = new StringBuilder(s.Length);

      for (int i = 0; i < s.Length; i++)
      {
        char cc = s[i];
        string esc = escapeInXmlChar(cc);
        if (esc != null)
        {
          @out.Append(esc);
        }
        else
        {
          @out.Append(cc);
        }
      }

      return @out.ToString();
    }

    /// <summary>
    /// A null return means the caller copies the character as is. Only CR, LF and the four
    /// markup-significant characters are replaced.
    /// </summary>
    private static string escapeInXmlChar(char @in)
    {
      switch (@in)
      {
        case '\r':
          return "&#13;";
        case '\n':
          return "&#10;";
        case '<':
          return "&lt;";
        case '>':
          return "&gt;";
        case '&':
          return "&amp;";
        case '"':
          return "&quot;";
      }

      return null;
    }

    /// <summary>
    /// Same table as escapeInXmlChar, except that a space also becomes &amp;nbsp;.
    /// </summary>
    private static string escapeInHtmlChar(char @in)
    {
      switch (@in)
      {
        case '\r':
          return "&#13;";
        case '\n':
          return "&#10;";
        case '<':
          return "&lt;";
        case '>':
          return "&gt;";
        case '&':
          return "&amp;";
        case ' ':
          return "&nbsp;";
        case '"':
          return "&quot;";
      }

      return null;
    }

    /// <summary>
    /// Percent-encodes only the eight listed characters, using two uppercase hex digits. For
    /// example, ' ' (32) becomes "%20" and '/' (47) becomes "%2F". Everything else, including
    /// non-ASCII text, is left for the caller to copy unchanged.
    /// </summary>
    private static string escapeInUriChar(char @in)
    {
      switch (@in)
      {
        case ' ':
        case '#':
        case '%':
        case '&':
        case '+':
        case '/':
        case '=':
        case '?':
          return "%" + ((int)@in).ToString("X2");
      }

      return null;
    }

    /// <summary>
    /// Applies escapeInUriChar to each character. Null and empty inputs are returned as null and ""
    /// respectively.
    /// </summary>
    internal static string FormEncode(string s)
    {
      if (s == null) return null;
      if (s.Length == 0) return "";

      StringBuilder @out = new StringBuilder(s.Length);

      for (int i = 0; i < s.Length; i++)
      {
        char cc = s[i];
        string esc = escapeInUriChar(cc);
        if (esc != null)
        {
          @out.Append(esc);
        }
        else
        {
          @out.Append(cc);
        }
      }

      return @out.ToString();
    }

    /// <summary>
    /// Applies escapeInHtmlChar to each character, so spaces come out as &amp;nbsp; and markup
    /// characters become entities. No percent-encoding happens here.
    /// </summary>
    internal static string UrlEncode(string s)
    {
      if (s == null) return null;
      if (s.Length == 0) return "";

      StringBuilder @out = new StringBuilder(s.Length);

      for (int i = 0; i < s.Length; i++)
      {
        char cc = s[i];
        string esc = escapeInHtmlChar(cc);
        if (esc != null)
        {
          @out.Append(esc);
        }
        else
        {
          @out.Append(cc);
        }
      }

      return @out.ToString();
    }

    /// <summary>
    /// Returns a label, the displayed text, and a raw value. For numbers and dates, the raw slot is
    /// filled only when the style carries a number format id or a raw format string; otherwise it
    /// stays null. Error cells use a fixed text unless a format value exists. Any kind not listed
    /// leaves all three entries null.
    /// </summary>
    internal static string[] BuildDetailRow(Cell cell)
    {
      string[] row = new string[3];

      switch (cell.GetValueKind())
      {
        case CellKind.Boolean:
          row[0] = FeatureFlags.atbh(573632);
          row[1] = cell.GetBoolValue() ? FeatureFlags.atbh(573658) : FeatureFlags.atbh(573644);
          row[2] = row[1];
          break;
        case CellKind.Error:
          row[0] = FeatureFlags.atbh(573670);
          row[1] = FeatureFlags.atbh(573680);
          if (cell.GetValueForFormat() != null) row[1] = cell.GetValueForFormat().ToString();
          row[2] = row[1];
          break;
        case CellKind.Number:
        case CellKind.DateTime:
          row[0] = FeatureFlags.atbh(573698);
          row[1] = cell.GetFormattedText();
          CellStyle style = cell.GetStyle();
          if (style.NumberFormatId() != 0 || !string.IsNullOrEmpty(style.GetNumberFormatRaw())) row[2] = EnumTextMapper.FormatDouble(cell.GetDoubleValue());
          break;
        case CellKind.Text:
        case CellKind.RichText:
          row[0] = FeatureFlags.atbh(573708);
          row[1] = cell.GetFormattedText();
          row[2] = row[1];
          break;
      }

      return row;
    }

    /// <summary>
    /// None and any unlisted style both map to an empty string.
    /// </summary>
    internal static string GetKindName(UnderlineStyle style)
    {
      switch (style)
      {
        case UnderlineStyle.None:
          return "";
        case UnderlineStyle.Single:
          return FeatureFlags.atbh(573718);
        case UnderlineStyle.Double:
          return FeatureFlags.atbh(573774);
        case UnderlineStyle.SingleAccounting:
          return FeatureFlags.atbh(573884);
        case UnderlineStyle.DoubleAccounting:
          return FeatureFlags.atbh(574014);
        default:
          return "";
      }
    }

    /// <summary>
    /// Unlisted styles return null here, unlike GetExtendedCategoryName, which returns "". Callers
    /// must therefore handle null.
    /// </summary>
    internal static string GetCategoryName(LineStyle style)
    {
      switch (style)
      {
        case LineStyle.Thin:
          return FeatureFlags.atbh(574146);
        case LineStyle.Medium:
          return FeatureFlags.atbh(574184);
        case LineStyle.Dashed:
          return FeatureFlags.atbh(574236);
        case LineStyle.Dotted:
          return FeatureFlags.atbh(574284);
        case LineStyle.Thick:
          return FeatureFlags.atbh(574318);
        case LineStyle.Double:
          return FeatureFlags.atbh(574358);
        case LineStyle.Hair:
          return FeatureFlags.atbh(574398);
        case LineStyle.MediumDashed:
          return FeatureFlags.atbh(574432);
        default:
          return null;
      }
    }

    /// <summary>
    /// Covers only five styles; every other style yields an empty string.
    /// </summary>
    internal static string GetExtendedCategoryName(LineStyle style)
    {
      switch (style)
      {
        case LineStyle.DashDot:
          return FeatureFlags.atbh(574468);
        case LineStyle.None:
          return FeatureFlags.atbh(574508);
        case LineStyle.Thin:
          return FeatureFlags.atbh(574554);
        case LineStyle.Dashed:
          return FeatureFlags.atbh(574600);
        case LineStyle.Double:
          return FeatureFlags.atbh(574656);
        default:
          return "";
      }
    }

    /// <summary>
    /// Assumes fixed 32-byte entries, so index 3 maps to offset 96.
    /// </summary>
    internal static long GetByteOffset(int index) => index * 32;

    /// <summary>
    /// Only links that Classify reports as kind 2 are resolved. An address without '!' is treated
    /// as a name: every named item is scanned and the last match replaces the address. The result
    /// must then split into exactly two non-empty parts, the second being a cell reference. For
    /// example, "'Sheet 1'!A1" gives the sheet Sheet 1 and the range A1. Any exception is swallowed
    /// and ends as a false return.
    /// </summary>
    internal static bool TryGetLookupEntry(Workbook2 workbook, HyperlinkModel link, out string sheetName, out Extent range)
    {
      if (link.Classify(workbook) == 2)
      {
        try
        {
          string address = link.Address;
          if (address.IndexOf('!') == -1)
          {
            for (int i = 0; i < workbook.GetNamedItems().Count; i++)
            {
              PokemonRecord record = workbook.GetNamedItems().GetAt(i);
              if (record.GetSpeciesName().Equals(link.Address)) address = record.GetDecodedText();
            }
          }

          string[] parts = address.Split('!');
          if (parts.Length == 2 && !string.IsNullOrEmpty(parts[0]) && !string.IsNullOrEmpty(parts[1]) && WorkbookUtilities.IsCellReference(parts[1]))
          {
            // Strips the quotes around sheet names that contain spaces, and a leading '=' carried
            // over from a named item's text.
            sheetName = parts[0].Trim('\'', '=');
            range = EnumTextMapper.ParseRange(parts[1]);
            return true;
          }
        }
        catch
        {
        }
      }

      // The out parameters must be assigned on every failure path, so both get neutral values
      // here.
      sheetName = null;
      range = default(Extent);
      return false;
    }

    internal static string BuildKeyText(Extent range) => FeatureFlags.atbh(574704) + EnumTextMapper.FormatRangeA1(range);

    /// <summary>
    /// Null and empty both return "", whereas the other encoders in this class return null for null
    /// input.
    /// </summary>
    internal static string EscapeSearchTerm(string s)
    {
      if (s == null || s.Length == 0) return "";

      StringBuilder @out = new StringBuilder(s.Length);

      for (int i = 0; i < s.Length; i++)
      {
        @out.Append(escapeInSearchChar(s[i]));
      }

      return @out.ToString();
    }

    /// <summary>
    /// Double quotes get their own fixed replacement. Special characters get a fixed prefix placed
    /// before the character itself. Anything else is copied through.
    /// </summary>
    private static string escapeInSearchChar(char @in)
    {
      if (@in == '"') return FeatureFlags.atbh(574722);
      if (isSearchSpecialChar(@in)) return FeatureFlags.atbh(574736) + @in;
      return @in.ToString();
    }

    /// <summary>
    /// Exactly twelve punctuation characters count as special.
    /// </summary>
    private static bool isSearchSpecialChar(char @in)
    {
      switch (@in)
      {
        case '#':
        case '(':
        case ')':
        case ',':
        case '.':
        case '/':
        case ':':
        case ';':
        case '@':
        case '[':
        case '\\':
        case ']':
          return true;
      }

      return false;
    }

    /// <summary>
    /// Joins the font, border and alignment fragments, each of which is empty when its attribute
    /// group is unset. If the combined text ends with the fixed separator, exactly one trailing
    /// character is dropped.
    /// </summary>
    internal static string BuildItemDescription(CellValue value)
    {
      CellStyle style = value.GetTokens();
      string header = BuildHeaderText(style);
      string stats = BuildStatsText(style);
      string footer = BuildFooterText(style);
      string text = header + stats + footer;
      if (text.EndsWith(FeatureFlags.atbh(574742))) text = text.Substring(0, text.Length - 1);
      return text;
    }

    /// <summary>
    /// Returns "" unless the Font attribute is set. Fragments are then added in a fixed order:
    /// color, italic, bold, underline, strikeout. Italic is read from the format itself without
    /// checking an attribute flag, while the others each require their own flag.
    /// </summary>
    internal static string BuildHeaderText(CellStyle style)
    {
      if (!style.IsAttributeSet(FormatFlag.Font)) return "";

      CellFormat format = style.Properties();
      StringBuilder builder = new StringBuilder(100);

      if (style.IsAttributeSet(FormatFlag.FontColor))
      {
        if (format.Appearance.GetCharset())
          builder.Append(FeatureFlags.atbh(574748));
        else
          builder.Append(FeatureFlags.atbh(574786) + EnumTextMapper.FormatHexColor(format.GetColor()) + FeatureFlags.atbh(574804));
      }

      if (format.IsItalic()) builder.Append(FeatureFlags.atbh(574810));

      if (style.IsAttributeSet(FormatFlag.FontBold))
      {
        if (format.IsBold())
          builder.Append(FeatureFlags.atbh(574850));
        else
          builder.Append(FeatureFlags.atbh(574886));
      }

      if (style.IsAttributeSet(FormatFlag.FontUnderline))
      {
        string underline = Converters4.DescribeMode(format.GetNumberFormat());
        builder.Append(FeatureFlags.atbh(574922) + underline + FeatureFlags.atbh(574968));
      }

      if (style.IsAttributeSet(FormatFlag.FontStrikeout))
      {
        if (format.IsDefaultWrap())
          builder.Append(FeatureFlags.atbh(574974));
        else
          builder.Append(FeatureFlags.atbh(575028));
      }

      return builder.ToString();
    }

    /// <summary>
    /// When borders are flagged, either all four edges are described in the order top, right,
    /// bottom, left, or a single fixed text is used when the style has no borders.
    /// </summary>
    internal static string BuildStatsText(CellStyle style)
    {
      if (!style.IsAttributeSet(FormatFlag.Borders)) return "";

      StringBuilder builder = new StringBuilder(100);

      if (style.HasBorders())
      {
        builder.Append(FeatureFlags.atbh(575078) + Converters4.DescribeSlot(style, BorderEdge.Top) + FeatureFlags.atbh(575104));
        builder.Append(FeatureFlags.atbh(575110) + Converters4.DescribeSlot(style, BorderEdge.Right) + FeatureFlags.atbh(575140));
        builder.Append(FeatureFlags.atbh(575146) + Converters4.DescribeSlot(style, BorderEdge.Bottom) + FeatureFlags.atbh(575178));
        builder.Append(FeatureFlags.atbh(575184) + Converters4.DescribeSlot(style, BorderEdge.Left) + FeatureFlags.atbh(575212));
      }
      else
      {
        builder.Append(FeatureFlags.atbh(575218));
      }

      return builder.ToString();
    }

    /// <summary>
    /// Delegates only when at least one of horizontal alignment, wrap or vertical alignment is
    /// flagged; otherwise it returns "".
    /// </summary>
    internal static string BuildFooterText(CellStyle style)
    {
      if (!style.IsAttributeSet(FormatFlag.HorizontalAlignment) && !style.IsAttributeSet(FormatFlag.TextWrap) && !style.IsAttributeSet(FormatFlag.VerticalAlignment)) return "";
      return Converters4.BuildDescription(style);
    }

    /// <summary>
    /// A leading '=' marks a formula. It is dropped, and two fixed substitutions are applied.
    /// Localized numbers pass through unchanged, and any other text is wrapped in a fixed prefix
    /// and suffix.
    /// </summary>
    internal static string FormatFilterValue(string s)
    {
      if (s == null || s.Length == 0) return "";

      if (s[0] == '=') return s.Substring(1).Replace(FeatureFlags.atbh(575246), FeatureFlags.atbh(575252)).Replace(FeatureFlags.atbh(575264), FeatureFlags.atbh(575270));
      if (WorkbookUtilities.IsLocalizedNumber(s)) return s;
      return FeatureFlags.atbh(575282) + s + FeatureFlags.atbh(575288);
    }

    /// <summary>
    /// Returns null for unlisted rule kinds, and for a CellIs rule whose value type is None.
    /// </summary>
    internal static string GetTypeLabel(CellValue value)
    {
      string label = null;
      if (value.GetRuleKind() == ItemKind.CellIs && value.ValueKind != DataType.None) label = EnumTextMapper.FormatPatternType(value.ValueKind);
      else if (value.GetRuleKind() == ItemKind.ContainsText) label = FeatureFlags.atbh(575294);
      else if (value.GetRuleKind() == ItemKind.NotContainsText) label = FeatureFlags.atbh(575322);
      else if (value.GetRuleKind() == ItemKind.BeginsWith) label = FeatureFlags.atbh(575348);
      else if (value.GetRuleKind() == ItemKind.EndsWith) label = FeatureFlags.atbh(575372);
      return label;
    }

    internal static string NormalizeMarkup(string str, bool escapeTags)
    {
      if (str == null) return null;
      if (str.Length == 0) return "";

      // The mode prefix keeps the escaped and unescaped results for the same text as separate
      // cache entries.
      string key = (escapeTags ? "1:" : "0:") + str;
      object cached = FormatCache[key];
      if (cached != null) return (string)cached;

      StringBuilder builder = new StringBuilder(str.Length);

      int counter = str.Length;
      int index = 0;
      while (index < counter)
      {
        char c = str[index];

        switch (c)
        {
          case '<':
            if (escapeTags)
              builder.Append("&lt;");
            else
              builder.Append(c);
            break;
          case '>':
            if (escapeTags)
              builder.Append("&gt;");
            else
              builder.Append(c);
            break;
          case '&':
            // Escaped in both modes, so an existing "&lt;" becomes "&amp;lt;".
            builder.Append("&amp;");
            break;
          case '\n':
            builder.Append("<br>");
            break;
          default:
            builder.Append(c);
            break;
        }
        index++;
      }

      // Second pass over the escaped text: runs of spaces are made visible in HTML. The flag
      // lastChar is true outside a run and false after the run's first &nbsp;. For example, "a  b"
      // becomes "a&nbsp; b": the first space emits &nbsp;, and the space before 'b' emits a plain
      // space and resets the flag.
      counter = builder.Length;
      StringBuilder @out = new StringBuilder(counter);

      bool lastChar = true;

      for (int i = 0; i < counter - 1; i++)
      {
        char firstChar = builder[i];
        if (firstChar == ' ' && builder[i + 1] == ' ')
        {
          if (lastChar)
          {
            @out.Append("&nbsp;");
            lastChar = false;
          }
          else
          {
            @out.Append("&nbsp; ");
          }
        }
        else if ((firstChar == ' ') && (!lastChar))
        {
          @out.Append(' ');
          lastChar = true;
        }
        else
        {
          @out.Append(firstChar);
        }
      }

      // The final character is handled apart from the loop because the loop never looks past it.
      // If a run of two or more spaces reaches the end, the flag is still false and that last
      // space is written as <br>.
      if (counter > 0)
      {
        char lastChar1 = builder[counter - 1];
        if (!lastChar)
          @out.Append("<br>");
        else
          @out.Append(lastChar1);
      }

      string @string = @out.ToString();
      FormatCache[key] = @string;
      return @string;
    }

    /// <summary>
    /// There are 72 points per inch, and adding 0.5 before truncation rounds positive results to
    /// the nearest pixel. For example, 10 points at 96 DPI gives 13.33 + 0.5 = 13.83, which becomes
    /// 13.
    /// </summary>
    public static int ConvertPointsToPixels(int screenDPI, double points) => (int)(points * screenDPI / 72d + 0.5);
  }
}
