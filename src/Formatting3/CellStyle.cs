using System;
using System.Drawing;
using System.Text;
using App.Formatting2;
using Fills;

namespace Formatting3
{
    /// <summary>
    /// Format of a cell or a named style (an XF): number format, font, alignment, borders, fill
    /// and protection, with the flags that tell which of them the format sets. A cell format
    /// (HasSheetIndex) points at its named style through ParentIndex.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class CellStyle
    {
        // State flag bits, as in the used-attribute byte of the binary XF record.
        private const byte NumberFormatUsed = 0x04;
        private const byte FontUsed = 0x08;
        private const byte AlignmentUsed = 0x10;
        private const byte BordersUsed = 0x20;
        private const byte FillUsed = 0x40;
        private const byte ProtectionUsed = 0x80;

        private Runtime2.Workbook2 workbook;
        private CellFormat properties;
        private App.Borders.BorderSet borders;
        private int numberFormatIndex;
        private string numberFormat;
        private bool dateFormat;
        private string styleName;
        private int parentIndex;
        private bool sheetIndex;
        private byte stateFlags;
        private ulong attributeFlags;
        private bty.BorderStyle2 fillPattern;
        internal ColorChoice BackgroundValue;
        internal ColorChoice ForegroundValue;
        private rv.LineStyle horizontalAlignment;
        private rv.LineStyle verticalAlignment;
        private int indentLevel;
        private int rotationAngle;
        private bool wrapText;
        private bool shrinkToFit;
        private bool locked;
        private bool hidden;
        private bool overflowAllowed;
        private bool marked;
        private jf.AlignmentKind readingOrder;
        private bool usesThemeColors;
        private kp.GradientKind themeColorKind;
        private int themeTint;

        /// <summary>
        /// A format with no workbook, as a caller builds one before handing it to a cell; the
        /// cell's workbook adopts a copy.
        /// </summary>
        public CellStyle() : this(null)
        {
        }

        /// <summary>
        /// A new format is a cell format with every value at its default: General alignment,
        /// bottom vertical alignment, no fill, locked.
        /// </summary>
        internal CellStyle(Runtime2.Workbook2 workbook)
        {
            this.workbook = workbook;
            this.sheetIndex = true;
            this.locked = true;
            this.horizontalAlignment = rv.LineStyle.General;
            this.verticalAlignment = rv.LineStyle.Bottom;
            this.readingOrder = jf.AlignmentKind.Context;
            this.fillPattern = bty.BorderStyle2.None;
            this.BackgroundValue = new ColorChoice(false);
            this.BackgroundValue.SetOpaque(true);
            this.ForegroundValue = new ColorChoice(false);
            this.ForegroundValue.SetOpaque(true);
        }

        internal Runtime2.Workbook2 OwnerSheet()
        {
            return this.workbook;
        }

        internal void SetOwnerSheet(Runtime2.Workbook2 value)
        {
            this.workbook = value;
            if (this.properties != null)
            {
                this.properties.Sheet = value;
            }
        }

        /// <summary>
        /// The font of the format, created on first use as a copy of the workbook's default font
        /// (font 0).
        /// </summary>
        public CellFormat Properties()
        {
            if (this.properties == null)
            {
                this.properties = new CellFormat(this.workbook, this);
                if (this.workbook != null && this.workbook.Fonts().Count > 0)
                {
                    this.properties.CopyFrom((CellFormat)this.workbook.Fonts()[0]);
                }
            }
            return this.properties;
        }

        /// <summary>
        /// The font when one was created or set, otherwise null.
        /// </summary>
        public CellFormat GetPropertiesRaw()
        {
            return this.properties;
        }

        /// <summary>
        /// The font the format shows: its own, or the workbook's default font when it has none.
        /// </summary>
        internal CellFormat GetEffectiveFont()
        {
            if (this.properties != null)
            {
                return this.properties;
            }
            if (this.workbook != null && this.workbook.Styles().Count > 15 && (object)this.workbook.GetDefaultStyle() != (object)this)
            {
                return this.workbook.GetDefaultStyle().Properties();
            }
            return this.Properties();
        }

        internal App.Borders.BorderSet Borders()
        {
            if (this.borders == null)
            {
                this.borders = new App.Borders.BorderSet(this);
            }
            return this.borders;
        }

        internal App.Borders.BorderSet GetBordersIfPresent()
        {
            return this.borders;
        }

        internal bool HasBorders()
        {
            return this.borders != null;
        }

        // ---- number format ----

        public int NumberFormatIndex()
        {
            return this.numberFormatIndex;
        }

        public void SetNumberFormatIndex(int value)
        {
            this.numberFormatIndex = value;
            this.SetAttribute(aui.FormatFlag.NumberFormat);
            this.SetStateFlag(NumberFormatUsed, true);
        }

        /// <summary>
        /// The id written to files; the same number as NumberFormatIndex.
        /// </summary>
        internal int NumberFormatId()
        {
            return this.numberFormatIndex;
        }

        internal void SetNumberFormatId(int value)
        {
            this.SetNumberFormatIndex(value);
        }

        /// <summary>
        /// The custom format text, or null for a built-in format.
        /// </summary>
        public string NumberFormat()
        {
            return this.numberFormat;
        }

        internal string GetNumberFormatRaw()
        {
            return this.numberFormat;
        }

        internal void GetNumberFormat(out int formatId, out string formatCode)
        {
            formatId = this.numberFormatIndex;
            formatCode = this.numberFormat;
        }

        /// <summary>
        /// Sets a number format read from a file: its id, its text and whether the text is a date
        /// or time format.
        /// </summary>
        internal void SetCustomNumberFormat(int id, string text, bool isDate)
        {
            this.numberFormatIndex = id;
            this.numberFormat = (text == null || text.Length == 0) ? null : text;
            this.dateFormat = isDate;
        }

        /// <summary>
        /// Sets the custom format text; the index is left as it is. Null clears the text.
        /// </summary>
        public void SetNumberFormat(string value)
        {
            this.numberFormat = value;
            this.dateFormat = false;
            this.SetAttribute(aui.FormatFlag.NumberFormat);
            this.SetStateFlag(NumberFormatUsed, true);
        }

        /// <summary>
        /// True for the built-in date and time formats (14 to 22, 27 to 36, 45 to 47, 50 to 58)
        /// and for a custom format with a day, month, year, hour or second code outside quoted
        /// text and outside brackets (elapsed-time codes such as [h] count).
        /// </summary>
        public bool IsDateFormat()
        {
            if (this.dateFormat)
            {
                return true;
            }
            if (this.numberFormat != null && this.numberFormat.Length > 0)
            {
                return IsDateFormatText(this.numberFormat);
            }
            int index = this.numberFormatIndex;
            return (index >= 14 && index <= 22) || (index >= 27 && index <= 36) || (index >= 45 && index <= 47) || (index >= 50 && index <= 58);
        }

        private static bool IsDateFormatText(string format)
        {
            string text = App.Formatting4.NumberFormatter.StripQuotedText(format);
            // Only the first section decides, as for a positive number.
            int section = text.IndexOf(';');
            if (section >= 0)
            {
                text = text.Substring(0, section);
            }
            StringBuilder plain = new StringBuilder(text.Length);
            int position = 0;
            while (position < text.Length)
            {
                char ch = text[position];
                if (ch == '[')
                {
                    int end = text.IndexOf(']', position);
                    if (end < 0)
                    {
                        break;
                    }
                    string inner = text.Substring(position + 1, end - position - 1).ToLowerInvariant();
                    if (inner.Length > 0 && (inner.Trim('h').Length == 0 || inner.Trim('m').Length == 0 || inner.Trim('s').Length == 0))
                    {
                        return true;
                    }
                    position = end + 1;
                    continue;
                }
                plain.Append(ch);
                position++;
            }
            string rest = plain.ToString().ToLowerInvariant();
            if (rest.IndexOf("general", StringComparison.Ordinal) >= 0)
            {
                return false;
            }
            for (int i = 0; i < rest.Length; i++)
            {
                char ch = rest[i];
                if (ch == '\\')
                {
                    i++;
                    continue;
                }
                if (ch == 'd' || ch == 'm' || ch == 'y' || ch == 'h' || ch == 's')
                {
                    return true;
                }
            }
            return false;
        }

        // ---- names and parent ----

        public string StyleName()
        {
            return this.styleName;
        }

        internal string StyleNameValue()
        {
            return this.styleName;
        }

        /// <summary>
        /// Stores the name as it is, without touching the format's other settings.
        /// </summary>
        internal void SetStyleNameValue(string value)
        {
            this.styleName = value;
        }

        /// <summary>
        /// Names the format, which makes it a named style: it no longer points at a parent.
        /// </summary>
        internal void SetStyleName(string value)
        {
            this.styleName = value;
            this.sheetIndex = false;
            this.parentIndex = 0;
        }

        internal int ParentIndex()
        {
            return this.parentIndex;
        }

        internal void SetParentIndex(int value)
        {
            this.parentIndex = value;
        }

        /// <summary>
        /// The named style of a cell format, from the workbook's list; null for a named style,
        /// without a workbook or when the index is out of the list.
        /// </summary>
        internal CellStyle ParentStyle()
        {
            if (!this.sheetIndex || this.workbook == null)
            {
                return null;
            }
            Workbook.CellList styles = this.workbook.Styles();
            if (this.parentIndex < 0 || this.parentIndex >= styles.Count)
            {
                return null;
            }
            CellStyle parent = styles[this.parentIndex];
            if ((object)parent == (object)this)
            {
                return null;
            }
            return parent;
        }

        /// <summary>
        /// The named style a cell format refers to; null for a named style.
        /// </summary>
        internal CellStyle GetTarget()
        {
            return this.ParentStyle();
        }

        internal bool HasSheetIndex()
        {
            return this.sheetIndex;
        }

        internal void SetSheetIndexFlag(bool value)
        {
            this.sheetIndex = value;
        }

        internal byte ReadStateFlags()
        {
            return this.stateFlags;
        }

        internal void WriteStateFlags(int value)
        {
            this.stateFlags = (byte)value;
        }

        private void SetStateFlag(byte mask, bool value)
        {
            if (value)
            {
                this.stateFlags |= mask;
            }
            else
            {
                this.stateFlags &= (byte)~mask;
            }
        }

        internal bool IsNumberFormatSet()
        {
            return (this.stateFlags & NumberFormatUsed) != 0;
        }

        internal void SetNumberFormatSet(bool value)
        {
            this.SetStateFlag(NumberFormatUsed, value);
        }

        internal bool IsPropertiesSet()
        {
            return (this.stateFlags & FontUsed) != 0;
        }

        internal void SetPropertiesSet(bool value)
        {
            this.SetStateFlag(FontUsed, value);
        }

        internal bool IsAlignmentSet()
        {
            return (this.stateFlags & AlignmentUsed) != 0;
        }

        internal void SetAlignmentSet(bool value)
        {
            this.SetStateFlag(AlignmentUsed, value);
        }

        internal bool IsBordersSet()
        {
            return (this.stateFlags & BordersUsed) != 0;
        }

        internal void SetBordersSet(bool value)
        {
            this.SetStateFlag(BordersUsed, value);
        }

        internal bool IsFillSet()
        {
            return (this.stateFlags & FillUsed) != 0;
        }

        internal void SetFillSet(bool value)
        {
            this.SetStateFlag(FillUsed, value);
        }

        internal bool IsProtectionSet()
        {
            return (this.stateFlags & ProtectionUsed) != 0;
        }

        internal void SetProtectionSet(bool value)
        {
            this.SetStateFlag(ProtectionUsed, value);
        }

        // ---- attribute flags ----

        private static ulong Bit(aui.FormatFlag flag)
        {
            return 1UL << ((int)flag & 63);
        }

        private static readonly ulong FontMask = Bit(aui.FormatFlag.FontName) | Bit(aui.FormatFlag.FontSize) | Bit(aui.FormatFlag.FontColor) | Bit(aui.FormatFlag.FontBold) | Bit(aui.FormatFlag.FontItalic) | Bit(aui.FormatFlag.FontUnderline) | Bit(aui.FormatFlag.FontStrikeout) | Bit(aui.FormatFlag.FontScript) | Bit(aui.FormatFlag.FontFamily);

        private static readonly ulong AlignmentMask = Bit(aui.FormatFlag.HorizontalAlignment) | Bit(aui.FormatFlag.VerticalAlignment) | Bit(aui.FormatFlag.Rotation) | Bit(aui.FormatFlag.WrapText) | Bit(aui.FormatFlag.Indent) | Bit(aui.FormatFlag.ShrinkToFit) | Bit(aui.FormatFlag.ReadingOrder);

        private static readonly ulong BordersMask = Bit(aui.FormatFlag.LeftBorder) | Bit(aui.FormatFlag.RightBorder) | Bit(aui.FormatFlag.TopBorder) | Bit(aui.FormatFlag.BottomBorder) | Bit(aui.FormatFlag.Diagonal) | Bit(aui.FormatFlag.DiagonalUp) | Bit(aui.FormatFlag.DiagonalDown);

        private static readonly ulong FillMask = Bit(aui.FormatFlag.FillPattern) | Bit(aui.FormatFlag.FillForeground) | Bit(aui.FormatFlag.FillBackground);

        private static readonly ulong ProtectionMask = Bit(aui.FormatFlag.Locked) | Bit(aui.FormatFlag.Hidden);

        /// <summary>
        /// A group flag (Font, Alignment, Borders, Fill, Protection) is set when the group's own
        /// bit or any of its members is set; Diagonal covers both diagonals.
        /// </summary>
        internal bool IsAttributeSet(aui.FormatFlag flag)
        {
            ulong mask = Bit(flag);
            switch (flag)
            {
                case aui.FormatFlag.Font:
                    mask |= FontMask;
                    break;
                case aui.FormatFlag.Alignment:
                    mask |= AlignmentMask;
                    break;
                case aui.FormatFlag.Borders:
                    mask |= BordersMask;
                    break;
                case aui.FormatFlag.Fill:
                    mask |= FillMask;
                    break;
                case aui.FormatFlag.Protection:
                    mask |= ProtectionMask;
                    break;
                case aui.FormatFlag.Diagonal:
                    mask |= Bit(aui.FormatFlag.DiagonalUp) | Bit(aui.FormatFlag.DiagonalDown);
                    break;
            }
            return (this.attributeFlags & mask) != 0;
        }

        internal void SetAttribute(aui.FormatFlag flag)
        {
            this.attributeFlags |= Bit(flag);
        }

        /// <summary>
        /// The low 32 attribute bits; the border edges sit in the high byte.
        /// </summary>
        internal uint GetAttributeFlags()
        {
            return (uint)(this.attributeFlags & 0xFFFFFFFFUL);
        }

        internal void SetAttributeFlags(uint value)
        {
            this.attributeFlags = (this.attributeFlags & 0xFFFFFFFF00000000UL) | value;
        }

        // ---- alignment ----

        internal rv.LineStyle HorizontalAlignment()
        {
            return this.horizontalAlignment;
        }

        internal void SetHorizontalAlignment(rv.LineStyle value)
        {
            this.horizontalAlignment = value;
            this.SetAttribute(aui.FormatFlag.HorizontalAlignment);
            this.SetStateFlag(AlignmentUsed, true);
        }

        /// <summary>
        /// The horizontal alignment a renderer uses: Left for General, because the value kind is
        /// not known here.
        /// </summary>
        internal rv.LineStyle GetEffectiveHorizontalAlignment()
        {
            if (this.horizontalAlignment == rv.LineStyle.General)
            {
                return rv.LineStyle.Left;
            }
            return this.horizontalAlignment;
        }

        /// <summary>
        /// The indent a renderer uses; only left, right and distributed alignment indent.
        /// </summary>
        internal int GetEffectiveIndent()
        {
            switch (this.horizontalAlignment)
            {
                case rv.LineStyle.Left:
                case rv.LineStyle.Right:
                case rv.LineStyle.Distributed:
                    return this.indentLevel;
            }
            return 0;
        }

        internal rv.LineStyle TextAlignment()
        {
            return this.verticalAlignment;
        }

        internal void SetTextAlignment(rv.LineStyle value)
        {
            this.verticalAlignment = value;
            this.SetAttribute(aui.FormatFlag.VerticalAlignment);
            this.SetStateFlag(AlignmentUsed, true);
        }

        public int IndentLevel()
        {
            return this.indentLevel;
        }

        public void SetIndentLevel(int value)
        {
            this.indentLevel = value;
            this.SetAttribute(aui.FormatFlag.Indent);
            this.SetStateFlag(AlignmentUsed, true);
        }

        /// <summary>
        /// Stores the indent as read, without marking it as set.
        /// </summary>
        internal void SetIndentLevelRaw(int value)
        {
            this.indentLevel = value;
        }

        /// <summary>
        /// Degrees from -90 to 90, or 255 for vertical text.
        /// </summary>
        public int RotationAngle()
        {
            return this.rotationAngle;
        }

        public void SetRotationAngle(int value)
        {
            this.rotationAngle = value;
            this.SetAttribute(aui.FormatFlag.Rotation);
            this.SetStateFlag(AlignmentUsed, true);
        }

        public bool WrapText()
        {
            return this.wrapText;
        }

        public void SetWrapText(bool value)
        {
            this.wrapText = value;
            this.SetAttribute(aui.FormatFlag.WrapText);
            this.SetStateFlag(AlignmentUsed, true);
        }

        public bool ShrinkToFit()
        {
            return this.shrinkToFit;
        }

        public void SetShrinkToFit(bool value)
        {
            this.shrinkToFit = value;
            this.SetAttribute(aui.FormatFlag.ShrinkToFit);
            this.SetStateFlag(AlignmentUsed, true);
        }

        internal jf.AlignmentKind ReadingOrder()
        {
            return this.readingOrder;
        }

        internal void SetReadingOrder(jf.AlignmentKind value)
        {
            this.readingOrder = value;
            this.SetAttribute(aui.FormatFlag.ReadingOrder);
            this.SetStateFlag(AlignmentUsed, true);
        }

        /// <summary>
        /// Text may run into the next cells (the 0x08 bit of the binary record).
        /// </summary>
        internal bool IsOverflowAllowed()
        {
            return this.overflowAllowed;
        }

        internal void SetOverflowAllowed(bool value)
        {
            this.overflowAllowed = value;
        }

        // ---- protection ----

        public bool IsLocked()
        {
            return this.locked;
        }

        public void SetLocked(bool value)
        {
            this.locked = value;
            this.SetAttribute(aui.FormatFlag.Locked);
            this.SetStateFlag(ProtectionUsed, true);
        }

        public bool IsHidden()
        {
            return this.hidden;
        }

        public void SetHidden(bool value)
        {
            this.hidden = value;
            this.SetAttribute(aui.FormatFlag.Hidden);
            this.SetStateFlag(ProtectionUsed, true);
        }

        internal bool IsMarked()
        {
            return this.marked;
        }

        internal void SetMarked(bool value)
        {
            this.marked = value;
        }

        // ---- fill ----

        internal bty.BorderStyle2 FillPattern()
        {
            return this.fillPattern;
        }

        internal void SetFillPattern(bty.BorderStyle2 value)
        {
            this.fillPattern = value;
            this.SetAttribute(aui.FormatFlag.FillPattern);
            this.SetStateFlag(FillUsed, true);
        }

        private Metadata7.Workbook2 Document()
        {
            if (this.workbook == null)
            {
                return null;
            }
            return this.workbook.GetWorkbook();
        }

        /// <summary>
        /// The fill colour (the pattern colour of a solid fill). An automatic colour reads back
        /// empty.
        /// </summary>
        public Color BackgroundColor()
        {
            return this.BackgroundValue.ToColor(this.Document());
        }

        public void SetBackgroundColor(Color value)
        {
            this.BackgroundValue.SetColor(ahc.ValueKind.Rgb, value.ToArgb());
            this.SetAttribute(aui.FormatFlag.FillBackground);
            this.SetStateFlag(FillUsed, true);
        }

        /// <summary>
        /// The second colour of a patterned fill. An automatic colour reads back empty.
        /// </summary>
        public Color ForegroundColor()
        {
            return this.ForegroundValue.ToColor(this.Document());
        }

        public void SetForegroundColor(Color value)
        {
            this.ForegroundValue.SetColor(ahc.ValueKind.Rgb, value.ToArgb());
            this.SetAttribute(aui.FormatFlag.FillForeground);
            this.SetStateFlag(FillUsed, true);
        }

        /// <summary>
        /// The palette slot of the fill colour; 64 (the system foreground) when it has none.
        /// </summary>
        internal int ResolveBackgroundIndex()
        {
            bool found;
            return this.BackgroundValue.FindPaletteIndexOrAdd(this.workbook, 64, out found);
        }

        /// <summary>
        /// The palette slot of the pattern's second colour; 65 (the system background) when it has
        /// none.
        /// </summary>
        internal int ResolveForegroundIndex()
        {
            bool found;
            return this.ForegroundValue.FindPaletteIndexOrAdd(this.workbook, 65, out found);
        }

        /// <summary>
        /// The palette slot of color, added to the palette when missing; defaultIndex for an
        /// automatic colour.
        /// </summary>
        internal int ResolveColorIndex(ColorChoice color, int defaultIndex)
        {
            bool found;
            return color.FindPaletteIndexOrAdd(this.workbook, defaultIndex, out found);
        }

        /// <summary>
        /// True when the fill is a gradient between BackgroundValue and ForegroundValue.
        /// </summary>
        internal bool UsesThemeColors()
        {
            return this.usesThemeColors;
        }

        internal void SetUsesThemeColors(bool value)
        {
            this.usesThemeColors = value;
            this.SetStateFlag(FillUsed, true);
        }

        internal kp.GradientKind GetThemeColorKind()
        {
            return this.themeColorKind;
        }

        internal void SetThemeColorKind(kp.GradientKind value)
        {
            this.themeColorKind = value;
        }

        internal int GetThemeTint()
        {
            return this.themeTint;
        }

        internal void SetThemeTint(int value)
        {
            this.themeTint = value;
        }

        /// <summary>
        /// Sets a gradient fill: its two colours, its direction and its variant.
        /// </summary>
        internal void ApplyThemeValues(ColorChoice first, ColorChoice second, kp.GradientKind kind, int variant)
        {
            this.BackgroundValue.CopyFrom(first);
            this.ForegroundValue.CopyFrom(second);
            this.themeColorKind = kind;
            this.themeTint = variant;
        }

        // ---- preset helpers ----

        /// <summary>
        /// Sets a colour of a preset: 0 the font colour, 1 the fill colour, 2 the pattern colour.
        /// kind says how value is to be read (RGB, palette index or theme index); tint lightens or
        /// darkens a theme colour.
        /// </summary>
        internal void SetEdgeValue(int key, ahc.ValueKind kind, int value, double tint)
        {
            ColorChoice color;
            switch (key)
            {
                case 0:
                    color = this.Properties().Appearance;
                    this.SetAttribute(aui.FormatFlag.FontColor);
                    this.SetStateFlag(FontUsed, true);
                    break;
                case 1:
                    color = this.BackgroundValue;
                    this.SetAttribute(aui.FormatFlag.FillBackground);
                    this.SetStateFlag(FillUsed, true);
                    break;
                case 2:
                    color = this.ForegroundValue;
                    this.SetAttribute(aui.FormatFlag.FillForeground);
                    this.SetStateFlag(FillUsed, true);
                    break;
                default:
                    throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, "unknown colour key: " + key);
            }
            color.SetColor(kind, value);
            color.ApplyTransparency(tint);
        }

        /// <summary>
        /// The edge a preset means by its side number: 0 bottom, 1 diagonal down, 2 diagonal up,
        /// 3 left, 4 right, 5 top, 7 inner horizontal, 8 inner vertical.
        /// </summary>
        private static atl.BorderEdge PresetSide(int key)
        {
            switch (key)
            {
                case 0:
                    return atl.BorderEdge.Bottom;
                case 1:
                    return atl.BorderEdge.DiagonalDown;
                case 2:
                    return atl.BorderEdge.DiagonalUp;
                case 3:
                    return atl.BorderEdge.Left;
                case 4:
                    return atl.BorderEdge.Right;
                case 5:
                    return atl.BorderEdge.Top;
                case 7:
                    return atl.BorderEdge.Horizontal;
                case 8:
                    return atl.BorderEdge.Vertical;
                default:
                    throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, "unknown border side: " + key);
            }
        }

        /// <summary>
        /// Sets the line of one border side of a preset from its style name.
        /// </summary>
        internal void SetFontProperty(int key, string lineStyle)
        {
            this.Borders().GetSlot(PresetSide(key)).LineStyle = App.StyleConversion.Converters4.ParseLineStyle(lineStyle);
        }

        /// <summary>
        /// Sets the line of one border side of a preset from its style name, and its colour as in
        /// SetEdgeValue.
        /// </summary>
        internal void ApplyBorderEdgeValue(int key, string lineStyle, ahc.ValueKind kind, int value, double tint)
        {
            global::Borders.BorderEdge edge = this.Borders().GetSlot(PresetSide(key));
            edge.LineStyle = App.StyleConversion.Converters4.ParseLineStyle(lineStyle);
            edge.borderModel.SetColor(kind, value);
            edge.borderModel.ApplyTransparency(tint);
        }

        internal void SetBorderEdge(atl.BorderEdge side, ajs.BorderLineStyle lineStyle, Color color)
        {
            global::Borders.BorderEdge edge = this.Borders().GetSlot(side);
            edge.LineStyle = lineStyle;
            edge.Color = color;
        }

        // ---- copy and compare ----

        /// <summary>
        /// Copies every setting but the name and the workbook.
        /// </summary>
        public void CopyFrom(CellStyle source)
        {
            if (source == null || (object)source == (object)this)
            {
                return;
            }
            if (source.properties != null)
            {
                this.Properties().CopyFrom(source.properties);
            }
            else
            {
                this.properties = null;
            }
            if (source.borders != null)
            {
                this.Borders().CopyFrom(source.borders);
            }
            else
            {
                this.borders = null;
            }
            this.numberFormatIndex = source.numberFormatIndex;
            this.numberFormat = source.numberFormat;
            this.dateFormat = source.dateFormat;
            this.parentIndex = source.parentIndex;
            this.sheetIndex = source.sheetIndex;
            this.stateFlags = source.stateFlags;
            this.attributeFlags = source.attributeFlags;
            this.fillPattern = source.fillPattern;
            this.BackgroundValue.CopyFrom(source.BackgroundValue);
            this.ForegroundValue.CopyFrom(source.ForegroundValue);
            this.horizontalAlignment = source.horizontalAlignment;
            this.verticalAlignment = source.verticalAlignment;
            this.indentLevel = source.indentLevel;
            this.rotationAngle = source.rotationAngle;
            this.wrapText = source.wrapText;
            this.shrinkToFit = source.shrinkToFit;
            this.locked = source.locked;
            this.hidden = source.hidden;
            this.overflowAllowed = source.overflowAllowed;
            this.marked = source.marked;
            this.readingOrder = source.readingOrder;
            this.usesThemeColors = source.usesThemeColors;
            this.themeColorKind = source.themeColorKind;
            this.themeTint = source.themeTint;
        }

        /// <summary>
        /// Copies the workbook's format at index; an index outside the list leaves this format as
        /// it is.
        /// </summary>
        internal void AssignFromSheet(Runtime2.Workbook2 book, int index)
        {
            Workbook.CellList styles = book.Styles();
            if (index < 0 || index >= styles.Count)
            {
                return;
            }
            this.CopyFrom(styles[index]);
            this.styleName = styles[index].StyleName();
        }

        /// <summary>
        /// Takes over the font of other into this format.
        /// </summary>
        internal void CopyFontFrom(CellStyle other)
        {
            if (other == null)
            {
                return;
            }
            this.Properties().CopyFrom(other.GetEffectiveFont());
            this.SetStateFlag(FontUsed, true);
        }

        /// <summary>
        /// True when both formats look the same and carry the same flags: number format, font,
        /// alignment, borders, fill and protection. Names and parents are not compared.
        /// </summary>
        internal bool IsEquivalentTo(CellStyle other)
        {
            if (other == null)
            {
                return false;
            }
            if ((object)other == (object)this)
            {
                return true;
            }
            return this.sheetIndex == other.sheetIndex && this.stateFlags == other.stateFlags && this.IsSameVisualStyle(other);
        }

        /// <summary>
        /// Like IsEquivalentTo, but only the setting groups whose bits are in mask (the
        /// used-attribute bits of the state flags) are compared.
        /// </summary>
        internal bool IsEquivalentWithMask(CellStyle other, byte mask)
        {
            if (other == null)
            {
                return false;
            }
            if ((mask & NumberFormatUsed) != 0 && !this.SameNumberFormat(other))
            {
                return false;
            }
            if ((mask & FontUsed) != 0 && !this.GetEffectiveFont().EqualsBasic(other.GetEffectiveFont()))
            {
                return false;
            }
            if ((mask & AlignmentUsed) != 0 && !this.SameAlignment(other))
            {
                return false;
            }
            if ((mask & BordersUsed) != 0 && !this.SameBorders(other))
            {
                return false;
            }
            if ((mask & FillUsed) != 0 && !this.SameFill(other))
            {
                return false;
            }
            if ((mask & ProtectionUsed) != 0 && (this.locked != other.locked || this.hidden != other.hidden))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares what a cell shows: number format, font, alignment, borders, fill and
        /// protection, ignoring names, parents and flags.
        /// </summary>
        internal bool IsSameVisualStyle(CellStyle other)
        {
            if (other == null)
            {
                return false;
            }
            return this.SameNumberFormat(other) && this.GetEffectiveFont().EqualsBasic(other.GetEffectiveFont()) && this.SameAlignment(other) && this.SameBorders(other) && this.SameFill(other) && this.locked == other.locked && this.hidden == other.hidden && this.marked == other.marked;
        }

        private bool SameNumberFormat(CellStyle other)
        {
            return this.numberFormatIndex == other.numberFormatIndex && this.numberFormat == other.numberFormat;
        }

        private bool SameAlignment(CellStyle other)
        {
            return this.horizontalAlignment == other.horizontalAlignment && this.verticalAlignment == other.verticalAlignment && this.indentLevel == other.indentLevel && this.rotationAngle == other.rotationAngle && this.wrapText == other.wrapText && this.shrinkToFit == other.shrinkToFit && this.readingOrder == other.readingOrder && this.overflowAllowed == other.overflowAllowed;
        }

        private bool SameFill(CellStyle other)
        {
            if (this.fillPattern != other.fillPattern || this.usesThemeColors != other.usesThemeColors)
            {
                return false;
            }
            if (this.fillPattern == bty.BorderStyle2.None && !this.usesThemeColors)
            {
                return true;
            }
            if (this.usesThemeColors && (this.themeColorKind != other.themeColorKind || this.themeTint != other.themeTint))
            {
                return false;
            }
            return this.BackgroundValue.IsEquivalentTo(other.BackgroundValue) && this.ForegroundValue.IsEquivalentTo(other.ForegroundValue);
        }

        private static readonly atl.BorderEdge[] CompareEdges = new atl.BorderEdge[]
        {
            atl.BorderEdge.Left, atl.BorderEdge.Right, atl.BorderEdge.Top, atl.BorderEdge.Bottom, atl.BorderEdge.DiagonalUp, atl.BorderEdge.DiagonalDown
        };

        private bool SameBorders(CellStyle other)
        {
            if (this.borders == null && other.borders == null)
            {
                return true;
            }
            for (int i = 0; i < CompareEdges.Length; i++)
            {
                ajs.BorderLineStyle mine = this.borders == null ? ajs.BorderLineStyle.None : this.borders.GetSlot(CompareEdges[i]).LineStyle;
                ajs.BorderLineStyle theirs = other.borders == null ? ajs.BorderLineStyle.None : other.borders.GetSlot(CompareEdges[i]).LineStyle;
                if (mine != theirs)
                {
                    return false;
                }
                if (mine != ajs.BorderLineStyle.None && !this.borders.GetSlot(CompareEdges[i]).MatchesLine(other.borders.GetSlot(CompareEdges[i])))
                {
                    return false;
                }
            }
            return true;
        }

        // ---- binary record ----

        /// <summary>
        /// Reads a BIFF8 XF record body (20 bytes). The font index is kept as the font's source
        /// index, for the workbook to resolve once all fonts are read.
        /// </summary>
        internal void LoadFromBytes(byte[] data)
        {
            this.Properties().SetSourceIndex(BitConverter.ToUInt16(data, 0));
            this.numberFormatIndex = BitConverter.ToUInt16(data, 2);
            ushort type = BitConverter.ToUInt16(data, 4);
            this.locked = (type & 0x0001) != 0;
            this.hidden = (type & 0x0002) != 0;
            this.sheetIndex = (type & 0x0004) == 0;
            this.overflowAllowed = (type & 0x0008) != 0;
            int parent = type >> 4;
            this.parentIndex = (this.sheetIndex && parent != 0xFFF) ? parent : 0;

            byte align = data[6];
            this.horizontalAlignment = Conversion.EnumConverter.ToAlignment(align & 0x07, false);
            this.wrapText = (align & 0x08) != 0;
            this.verticalAlignment = Conversion.EnumConverter.ToAlignment((align >> 4) & 0x07, true);
            int rotation = data[7];
            this.rotationAngle = (rotation > 90 && rotation <= 180) ? 90 - rotation : rotation;
            byte indent = data[8];
            this.indentLevel = indent & 0x0F;
            this.shrinkToFit = (indent & 0x10) != 0;
            switch ((indent >> 6) & 0x03)
            {
                case 1:
                    this.readingOrder = jf.AlignmentKind.LeftToRight;
                    break;
                case 2:
                    this.readingOrder = jf.AlignmentKind.RightToLeft;
                    break;
                default:
                    this.readingOrder = jf.AlignmentKind.Context;
                    break;
            }
            // A named style stores the complement of its used-attribute bits.
            byte used = (byte)(data[9] & 0xFC);
            this.stateFlags = this.sheetIndex ? used : (byte)(~used & 0xFC);

            uint borderLines = BitConverter.ToUInt32(data, 10);
            uint borderColors = BitConverter.ToUInt32(data, 14);
            this.LoadEdge(atl.BorderEdge.Left, (int)(borderLines & 0x0F), (int)((borderLines >> 16) & 0x7F));
            this.LoadEdge(atl.BorderEdge.Right, (int)((borderLines >> 4) & 0x0F), (int)((borderLines >> 23) & 0x7F));
            this.LoadEdge(atl.BorderEdge.Top, (int)((borderLines >> 8) & 0x0F), (int)(borderColors & 0x7F));
            this.LoadEdge(atl.BorderEdge.Bottom, (int)((borderLines >> 12) & 0x0F), (int)((borderColors >> 7) & 0x7F));
            int diagonalLine = (int)((borderColors >> 21) & 0x0F);
            int diagonalColor = (int)((borderColors >> 14) & 0x7F);
            if ((borderLines & 0x40000000) != 0)
            {
                this.LoadEdge(atl.BorderEdge.DiagonalDown, diagonalLine, diagonalColor);
            }
            if ((borderLines & 0x80000000) != 0)
            {
                this.LoadEdge(atl.BorderEdge.DiagonalUp, diagonalLine, diagonalColor);
            }

            int pattern = (int)(borderColors >> 26);
            this.fillPattern = (bty.BorderStyle2)pattern;
            ushort fill = BitConverter.ToUInt16(data, 18);
            int patternColor = fill & 0x7F;
            int patternBackColor = (fill >> 7) & 0x7F;
            if (pattern != 0)
            {
                this.BackgroundValue.SetColor(ahc.ValueKind.Indexed, patternColor);
                this.ForegroundValue.SetColor(ahc.ValueKind.Indexed, patternBackColor);
            }
        }

        private void LoadEdge(atl.BorderEdge side, int line, int color)
        {
            if (line == 0)
            {
                return;
            }
            global::Borders.BorderEdge edge = this.Borders().GetSlot(side);
            edge.AssignLineStyle((ajs.BorderLineStyle)line);
            edge.borderModel.SetColor(ahc.ValueKind.Indexed, color);
        }
    }
}
