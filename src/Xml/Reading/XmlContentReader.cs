/*
 * Turns a workbook description read from an XmlTextReader into named entries in a WorkbookData and
 * cell styles in its workbook's style collection. The three internal entry methods, when they run,
 * store the reader in a field, step into a container element and dispatch its children by
 * lower-cased local name. Number-format elements go to ReadNumberFormat, which builds a format
 * code through AppendNumberPattern, AppendDatePart and AppendBracketedKeyword, and style
 * declarations go to ReadStyle. ReadStyle copies the declaration's shared attributes into fields
 * and then calls one type-specific reader, such as ReadCellStyle, which consumes them, so those
 * fields are valid only for that call. Most readers run or return early depending on
 * FeatureFlags.atbg checks; on their normal path they finish with Skip or ReadElementString, so
 * the caller's loop resumes at the next sibling.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using App.Conversion;
using App.Formatting2;
using AxisModels;
using Colors3;
using Formatting3;
using Parsing;
using Profile;
using Spreadsheet.Model;
using XmlTools;
using Runtime2;
using ahf;
using ajs;
using Config2;
using bco;
using bga;
using bhk;
using blu;
using bty;
using bxk;
using cmi;
using k;
using ku;
using rv;
using Markup2;

namespace Xml.Reading
{
    /// <summary>
    /// Parses one workbook description from an XmlTextReader into _doc and the workbook returned by
    /// _doc.Context.Worksheets(). The reader is kept in a field, so the private helpers always work on
    /// whatever node the current entry method left it on.
    /// </summary>
    internal class XmlContentReader
    {
        /// <summary>
        /// The XmlTextReader that all private helpers read from. The entry methods store their
        /// argument here before dispatching, and the helpers move it forward, so after a helper
        /// call the reader sits wherever that helper stopped.
        /// </summary>
        private XmlTextReader reader;
        /// <summary>
        /// Destination for everything parsed. Its Styles, Comments, Shapes, Formats, Borders,
        /// Colors, Fonts and Hyperlinks tables receive entries keyed by name, and its Ratio and
        /// Links are read while converting lengths and font names.
        /// </summary>
        private WorkbookData _doc;
        /// <summary>
        /// Cached from _doc.Context.Worksheets() in the constructor. ReadCellStyle reads and
        /// extends its Styles() collection, and the positions in that collection are the indexes
        /// stored in _doc.Styles.
        /// </summary>
        private Workbook2 _workbook;
        private ColorPalette _palette;
        /// <summary>
        /// These five fields hold the attributes of the style declaration currently being read.
        /// ReadStyle clears and fills them, and the type-specific reader it calls then reads them,
        /// so they are only meaningful between those two steps.
        /// </summary>
        private string _entryType;
        private string _entryName;
        private string _entryCaption;
        private string _parentName;
        private string _formatName;
        /// <summary>
        /// Set by the creator. In ReadCellStyle it decides whether a style keeps its own name and
        /// is registered through InsertOrReplace or AppendStyle, or is linked to its parent index
        /// and registered through FindOrAddAfter.
        /// </summary>
        private bool _namedStyles;
        /// <summary>
        /// Built once in the constructor from the pattern string FeatureFlags.atbh(624018).
        /// ReadNumberFormat wraps literal text that matches it in double quotes before adding it to
        /// the format code.
        /// </summary>
        private Regex quoted;
        /// <summary>
        /// Set by AppendNumberPattern when a number element carries the decimal-places attribute,
        /// even with the value 0. It is reset at the start of each ReadNumberFormat, and it lets a
        /// bare "0" format be kept when decimals were stated explicitly.
        /// </summary>
        private bool _hasDecimals;
        /// <summary>
        /// Set by ReadStyleAttributes from one attribute and read by ReadAlignment to choose
        /// LineStyle.Fill instead of LineStyle.Left. ReadCellStyle clears it before and after a
        /// cell style so that it does not carry over to another entry.
        /// </summary>
        private bool _indentFlag;

        /// <summary>
        /// Both _palette and _workbook come from doc.Context.Worksheets(), so this reader is bound
        /// to the workbook that doc holds at construction time.
        /// </summary>
        internal XmlContentReader(WorkbookData doc, bool namedStyles)
        {
            quoted = new Regex(FeatureFlags.atbh(624018));
            _doc = doc;
            _palette = doc.Context.Worksheets().GetPalette();
            _namedStyles = namedStyles;
            _workbook = doc.Context.Worksheets();
        }

        /// <summary>
        /// Reads a container whose recognised children are number-format elements: six element
        /// names lead to ReadNumberFormat, and anything else is skipped. When
        /// FeatureFlags.atbg(23544) is false, the method does nothing and leaves the reader where
        /// it was.
        /// </summary>
        internal void ReadRunContainer(XmlTextReader reader)
        {
            if (FeatureFlags.atbg(23544))
            {
                this.reader = reader;
                // An empty element has no children and no end tag, so Skip alone moves past it.
                // Calling Read here instead would step onto the next sibling, and the loop below
                // would consume nodes outside this container.
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }
                // Moves from the start tag onto the first child, so the loop sees the children.
                reader.Read();
                // Repeats while XmlHelper.WrapReader returns true. The branches move past the
                // current child through Skip or a helper ending in Skip, so the next pass starts
                // on the following node.
                while (XmlHelper.WrapReader(reader))
                {
                    // The local name is lower-cased before it is compared with the
                    // FeatureFlags.atbh constants.
                    string name = reader.LocalName.ToLower();
                    if (name == FeatureFlags.atbh(624052) || name == FeatureFlags.atbh(624076) || name == FeatureFlags.atbh(624104)
                        || name == FeatureFlags.atbh(624136) || name == FeatureFlags.atbh(624160) || name == FeatureFlags.atbh(624184))
                    {
                        ReadNumberFormat();
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the body container. One element name is passed over by SkipElement, one is a style
        /// declaration handled by ReadStyle, one is a style-info entry handled by ReadStyleInfo,
        /// and unknown children are skipped. Unlike the other two entry methods, it has no
        /// FeatureFlags.atbg gate.
        /// </summary>
        internal void ReadBody(XmlTextReader reader)
        {
            this.reader = reader;
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (XmlHelper.WrapReader(reader))
            {
                string name = reader.LocalName.ToLower();
                if (name == FeatureFlags.atbh(624220))
                {
                    SkipElement();
                }
                else if (name == FeatureFlags.atbh(624250))
                {
                    ReadStyle();
                }
                else if (name == FeatureFlags.atbh(624264))
                {
                    ReadStyleInfo();
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        /// <summary>
        /// Handles the children of both other entry methods in one container: the six number-format
        /// names, a skipped element, style declarations and style-info entries. It runs only when
        /// FeatureFlags.atbg(23548) is true.
        /// </summary>
        internal void ReadBlockContent(XmlTextReader reader)
        {
            if (FeatureFlags.atbg(23548))
            {
                this.reader = reader;
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }
                reader.Read();
                while (XmlHelper.WrapReader(reader))
                {
                    string name = reader.LocalName.ToLower();
                    if (name == FeatureFlags.atbh(624288))
                    {
                        SkipElement();
                    }
                    else if (name == FeatureFlags.atbh(624318) || name == FeatureFlags.atbh(624342) || name == FeatureFlags.atbh(624370)
                        || name == FeatureFlags.atbh(624402) || name == FeatureFlags.atbh(624426) || name == FeatureFlags.atbh(624450))
                    {
                        ReadNumberFormat();
                    }
                    else if (name == FeatureFlags.atbh(624486))
                    {
                        ReadStyle();
                    }
                    else if (name == FeatureFlags.atbh(624500))
                    {
                        ReadStyleInfo();
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }
        }

        /// <summary>
        /// Builds one number-format code from the element's children and records it with
        /// _doc.AddEntry under the element's id attribute, together with the embedded-object list.
        /// Text children are appended as literals, and other children append fixed tokens or tokens
        /// built by AppendNumberPattern, AppendDatePart and AppendBracketedKeyword. The method
        /// returns without reading when FeatureFlags.atbg(23552) is true.
        /// </summary>
        [Flag(true)]
        private void ReadNumberFormat()
        {
            if (FeatureFlags.atbg(23552))
            {
                return;
            }
            string id = null;
            // Defaults to true when the attribute is absent. When the attribute is present, the
            // value is true only if its lower-cased text equals FeatureFlags.atbh(624580). It only
            // affects the branch that chooses between the short token and AppendDatePart.
            bool useLongForm = true;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    string name = reader.LocalName.ToLower();
                    if (name == FeatureFlags.atbh(624524))
                    {
                        id = reader.Value;
                    }
                    else if (name == FeatureFlags.atbh(624536))
                    {
                        useLongForm = reader.Value.ToLower() == FeatureFlags.atbh(624580);
                    }
                }
                // MoveToElement returns from the last attribute to the element, so IsEmptyElement
                // and Read below refer to the element itself.
                reader.MoveToElement();
            }
            // An empty format element still registers its id, with an empty code and no object
            // list.
            if (reader.IsEmptyElement)
            {
                _doc.AddEntry(id, "", null);
                reader.Skip();
                return;
            }
            StringBuilder format = new StringBuilder();
            _hasDecimals = false;
            // Embedded-object records collected by ReadEmbeddedObject. The list is passed to
            // AddEntry even when it is empty.
            ArrayList objects = new ArrayList();
            reader.Read();
            while (XmlHelper.WrapReader(reader))
            {
                string name = reader.LocalName.ToLower();
                if (name == FeatureFlags.atbh(624592))
                {
                    // ReadElementString consumes the whole text element, end tag included, so this
                    // branch needs no Skip.
                    string text = reader.ReadElementString();
                    if (text != null)
                    {
                        if (quoted.IsMatch(text))
                        {
                            format.Append('"');
                            format.Append(text);
                            format.Append('"');
                        }
                        else
                        {
                            format.Append(text);
                        }
                    }
                }
                else if (name == FeatureFlags.atbh(624604))
                {
                    // A keyword element adds "[keyword]" only when
                    // ValueConverter.MapKeywordToValue maps its attribute.
                    AppendBracketedKeyword(format);
                }
                else if (name == FeatureFlags.atbh(624638) || name == FeatureFlags.atbh(624654) || name == FeatureFlags.atbh(624674))
                {
                    // Three element names share AppendNumberPattern, which turns digit-count
                    // attributes into '0', '#', '?' and exponent characters.
                    AppendNumberPattern(format);
                }
                else if (name == FeatureFlags.atbh(624712))
                {
                    // Appends the '@' placeholder; the element's content is discarded.
                    format.Append('@');
                    reader.Skip();
                }
                else if (name == FeatureFlags.atbh(624740))
                {
                    // The short form appends the fixed token FeatureFlags.atbh(624910) and ignores
                    // the element's attributes. The long form goes through AppendDatePart, whose
                    // attributes can repeat the token.
                    if (!useLongForm)
                    {
                        format.Append(FeatureFlags.atbh(624910));
                        reader.Skip();
                    }
                    else
                    {
                        AppendDatePart(FeatureFlags.atbh(624920), format);
                    }
                }
                else if (name == FeatureFlags.atbh(624754))
                {
                    AppendDatePart(FeatureFlags.atbh(624926), format);
                }
                else if (name == FeatureFlags.atbh(624772))
                {
                    AppendDatePart(FeatureFlags.atbh(624932), format);
                }
                else if (name == FeatureFlags.atbh(624790))
                {
                    AppendDatePart(FeatureFlags.atbh(624938), format);
                }
                else if (name == FeatureFlags.atbh(624804))
                {
                    AppendDatePart(FeatureFlags.atbh(624944), format);
                }
                else if (name == FeatureFlags.atbh(624816))
                {
                    AppendDatePart(FeatureFlags.atbh(624952), format);
                }
                else if (name == FeatureFlags.atbh(624826))
                {
                    // These are fixed tokens with no attributes to interpret, so the element is
                    // skipped after the token is appended.
                    format.Append(FeatureFlags.atbh(624958));
                    reader.Skip();
                }
                else if (name == FeatureFlags.atbh(624852))
                {
                    format.Append(FeatureFlags.atbh(624970));
                    reader.Skip();
                }
                else if (name == FeatureFlags.atbh(624866))
                {
                    // An empty element adds the '$' sign. Otherwise the element's text is wrapped
                    // in double quotes, and ReadElementString moves the reader past the element.
                    if (reader.IsEmptyElement)
                    {
                        format.Append('$');
                        reader.Skip();
                    }
                    else
                    {
                        format.Append('"');
                        format.Append(reader.ReadElementString());
                        format.Append('"');
                    }
                }
                else if (name == FeatureFlags.atbh(624900))
                {
                    // ReadEmbeddedObject adds to objects only when the element carries the
                    // attribute that sets qxq.
                    ReadEmbeddedObject(objects);
                }
                else
                {
                    reader.Skip();
                }
            }
            // A code that is exactly "0" is dropped, with no AddEntry call, unless a number
            // element set _hasDecimals. Example: a format whose only child is a number element
            // with integer digits 1 and no decimal attribute yields "0", and nothing is
            // registered. The same element with the decimal attribute set to 0 also yields "0",
            // but it is registered.
            if (format.Length == 1 && format[0] == '0' && !_hasDecimals)
            {
                return;
            }
            _doc.AddEntry(id, format.ToString(), objects);
        }

        /// <summary>
        /// Reads two attributes into an EmbeddedObjectInfo: qxq from FeatureFlags.atbh(624984) and
        /// qxr from FeatureFlags.atbh(625006). The record is added only when qxq was found, and the
        /// element is skipped either way. When FeatureFlags.atbg(23556) is true, the method returns
        /// at once.
        /// </summary>
        [Flag(true)]
        private void ReadEmbeddedObject(ArrayList objects)
        {
            if (FeatureFlags.atbg(23556))
            {
                return;
            }
            EmbeddedObjectInfo info = new EmbeddedObjectInfo();
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    string name = reader.LocalName.ToLower();
                    if (name == FeatureFlags.atbh(624984))
                    {
                        info.qxq = reader.Value;
                    }
                    else if (name == FeatureFlags.atbh(625006))
                    {
                        info.qxr = reader.Value;
                    }
                }
                reader.MoveToElement();
            }
            if (info.qxq != null)
            {
                objects.Add(info);
            }
            reader.Skip();
        }

        /// <summary>
        /// Appends token once, then adds more copies depending on attributes. The
        /// FeatureFlags.atbh(625042) attribute adds one copy when its lower-cased value equals
        /// FeatureFlags.atbh(625074). The FeatureFlags.atbh(625056) attribute adds two copies
        /// whatever its value. Example with token t and both attributes: t, then t, then tt, giving
        /// four copies in all. With only the second attribute, the result is ttt.
        /// </summary>
        [Flag(true)]
        private void AppendDatePart(string token, StringBuilder format)
        {
            if (FeatureFlags.atbg(23560))
            {
                return;
            }
            // The first copy is written before the attributes are read, so the repeats extend it
            // in place.
            format.Append(token);
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    string name = reader.LocalName.ToLower();
                    if (name == FeatureFlags.atbh(625042))
                    {
                        if (reader.Value.ToLower() == FeatureFlags.atbh(625074))
                        {
                            format.Append(token);
                        }
                    }
                    else if (name == FeatureFlags.atbh(625056))
                    {
                        format.Append(token);
                        format.Append(token);
                    }
                }
                reader.MoveToElement();
            }
            // Skip runs after MoveToElement, so the whole element is passed over rather than just
            // one attribute.
            reader.Skip();
        }

        /// <summary>
        /// Not behind a FeatureFlags.atbg gate. A matching attribute adds its mapped keyword in
        /// square brackets. A null mapping adds nothing, and the element is skipped either way.
        /// </summary>
        [Flag(true)]
        private void AppendBracketedKeyword(StringBuilder format)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName.ToLower() == FeatureFlags.atbh(625086))
                    {
                        string keyword = ValueConverter.MapKeywordToValue(reader.Value);
                        if (keyword != null)
                        {
                            format.Append('[');
                            format.Append(keyword);
                            format.Append(']');
                        }
                    }
                }
                reader.MoveToElement();
            }
            reader.Skip();
        }

        /// <summary>
        /// Converts digit-count attributes into a numeric pattern. The integer, exponent, numerator
        /// and denominator counts use -1 for absent, and decimal places default to 0. Values go
        /// through ValueConverter.ParseInvariantDouble and are truncated to int, so "2.9" gives 2.
        /// </summary>
        [Flag(true)]
        private void AppendNumberPattern(StringBuilder format)
        {
            if (FeatureFlags.atbg(23564))
            {
                return;
            }
            bool grouping = false;
            int integerDigits = -1;
            int decimalPlaces = 0;
            int exponentDigits = -1;
            int numeratorDigits = -1;
            int denominatorDigits = -1;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    string name = reader.LocalName.ToLower();
                    if (name == FeatureFlags.atbh(625100))
                    {
                        integerDigits = (int)ValueConverter.ParseInvariantDouble(reader.Value);
                    }
                    else if (name == FeatureFlags.atbh(625140))
                    {
                        _hasDecimals = true;
                        decimalPlaces = (int)ValueConverter.ParseInvariantDouble(reader.Value);
                    }
                    else if (name == FeatureFlags.atbh(625172))
                    {
                        exponentDigits = (int)ValueConverter.ParseInvariantDouble(reader.Value);
                    }
                    else if (name == FeatureFlags.atbh(625214))
                    {
                        numeratorDigits = (int)ValueConverter.ParseInvariantDouble(reader.Value);
                    }
                    else if (name == FeatureFlags.atbh(625258))
                    {
                        denominatorDigits = (int)ValueConverter.ParseInvariantDouble(reader.Value);
                    }
                    else if (name == FeatureFlags.atbh(625306))
                    {
                        grouping = reader.Value.ToLower() == FeatureFlags.atbh(625326);
                    }
                }
                reader.MoveToElement();
            }
            // All inputs are attributes, so the element is skipped before the pattern is built
            // from the locals.
            reader.Skip();
            // With grouping, the FeatureFlags.atbh(625338) string is followed by 3 - integerDigits
            // '#' characters when that difference is positive. Example: integerDigits 1 pads "##"
            // before the "0" added below, integerDigits 0 pads "###", and an absent count of -1
            // pads four '#'.
            if (grouping)
            {
                format.Append(FeatureFlags.atbh(625338));
                if (integerDigits < 3)
                {
                    for (int i = 0; i < 3 - integerDigits; i++)
                    {
                        format.Append('#');
                    }
                }
            }
            // Zero integer digits add a single '#', unless grouping already supplied the '#'
            // padding. A positive count adds that many '0's, and -1 adds nothing because the loop
            // does not run.
            if (integerDigits == 0)
            {
                if (!grouping)
                {
                    format.Append('#');
                }
            }
            else
            {
                for (int i = 0; i < integerDigits; i++)
                {
                    format.Append('0');
                }
            }
            // When decimals are present and neither grouping nor an integer count produced a
            // leading position, one '0' is added first. Example: decimal places 2 alone gives
            // "0.00", and integer digits 3 with decimal places 2 gives "000.00".
            if (decimalPlaces != 0)
            {
                if (!grouping && integerDigits == -1)
                {
                    format.Append('0');
                }
                format.Append('.');
                for (int i = 0; i < decimalPlaces; i++)
                {
                    format.Append('0');
                }
            }
            // A fraction part is written only when both the numerator and denominator counts were
            // given. For example, 1 and 2 give "?/??" after any integer part.
            if (numeratorDigits != -1 && denominatorDigits != -1)
            {
                for (int i = 0; i < numeratorDigits; i++)
                {
                    format.Append('?');
                }
                format.Append('/');
                for (int i = 0; i < denominatorDigits; i++)
                {
                    format.Append('?');
                }
            }
            // Exponent digits follow the FeatureFlags.atbh(625346) string, with one '0' per digit.
            if (exponentDigits != -1)
            {
                format.Append(FeatureFlags.atbh(625346));
                for (int i = 0; i < exponentDigits; i++)
                {
                    format.Append('0');
                }
            }
        }

        /// <summary>
        /// Passes over an element and its children without reading them.
        /// </summary>
        private void SkipElement()
        {
            reader.Skip();
        }

        /// <summary>
        /// Reads the shared attributes of a style declaration and hands off by type. The five
        /// shared fields are cleared first, so attributes missing here do not inherit values from
        /// the previous declaration. The type comparison is case-sensitive, unlike the element and
        /// attribute names. An absent or unknown type skips the element, and the method does
        /// nothing when FeatureFlags.atbg(23568) is false.
        /// </summary>
        private void ReadStyle()
        {
            if (FeatureFlags.atbg(23568))
            {
                _formatName = null;
                _entryType = _entryName = _entryCaption = _parentName = null;
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        string name = reader.LocalName.ToLower();
                        if (name == FeatureFlags.atbh(625354))
                        {
                            _entryName = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(625366))
                        {
                            _entryType = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(625382))
                        {
                            _parentName = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(625420))
                        {
                            _entryCaption = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(625456))
                        {
                            _formatName = reader.Value;
                        }
                    }
                    // Leaves the reader on the style element, which the type-specific reader then
                    // checks for emptiness and children.
                    reader.MoveToElement();
                }
                string entryType = _entryType;
                if (entryType != null)
                {
                    if (entryType == FeatureFlags.atbh(625490))
                    {
                        ReadProfilePoint();
                        return;
                    }
                    if (entryType == FeatureFlags.atbh(625518))
                    {
                        ReadAxisGroup();
                        return;
                    }
                    if (entryType == FeatureFlags.atbh(625540))
                    {
                        ReadPageSetup();
                        return;
                    }
                    if (entryType == FeatureFlags.atbh(625554))
                    {
                        ReadCellStyle();
                        return;
                    }
                    if (entryType == FeatureFlags.atbh(625578))
                    {
                        ReadCellFormat();
                        return;
                    }
                    if (entryType == FeatureFlags.atbh(625590))
                    {
                        ReadRangeInfo();
                        return;
                    }
                    if (entryType == FeatureFlags.atbh(625612))
                    {
                        ReadSectionInfo();
                        return;
                    }
                }
                reader.Skip();
            }
        }

        /// <summary>
        /// Reads a style-info entry from four attributes into a StyleInfo and adds it to
        /// _doc.Comments under its name. An entry without a name is discarded, and for a duplicate
        /// name the first one read stays. The method returns without reading when
        /// FeatureFlags.atbg(23572) is true.
        /// </summary>
        [Flag(true)]
        private void ReadStyleInfo()
        {
            if (FeatureFlags.atbg(23572))
            {
                return;
            }
            StyleInfo info = new StyleInfo();
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    string name = reader.LocalName.ToLower();
                    if (name == FeatureFlags.atbh(625630))
                    {
                        info.SetName(reader.Value);
                    }
                    else if (name == FeatureFlags.atbh(625642))
                    {
                        info.SetText(reader.Value);
                    }
                    else if (name == FeatureFlags.atbh(625654))
                    {
                        info.SetAlignment(EnumParsers.ParseAlignMode(reader.Value));
                    }
                    else if (name == FeatureFlags.atbh(625666))
                    {
                        info.SetDirection(EnumParsers.ParseDirection(reader.Value));
                    }
                }
                reader.MoveToElement();
            }
            if (info.GetName() != null && _doc.Comments[info.GetName()] == null)
            {
                _doc.Comments.Add(info.GetName(), info);
            }
            reader.Skip();
        }

        /// <summary>
        /// Registers a PageSetupInfo under _entryName in _doc.Shapes before looking at children, so
        /// an empty declaration is still recorded. Children named FeatureFlags.atbh(625684) set the
        /// active flag, which is true only for the exact value FeatureFlags.atbh(625766). They also
        /// set the lookup kind through EnumParsers.ParseLookupKind.
        /// </summary>
        [Flag(true)]
        private void ReadPageSetup()
        {
            if (FeatureFlags.atbg(23576))
            {
                return;
            }
            PageSetupInfo setup = new PageSetupInfo();
            setup.SetName(_entryName);
            setup.SetCaption(_entryCaption);
            _doc.Shapes.Add(_entryName, setup);
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (XmlHelper.WrapReader(reader))
            {
                if (reader.LocalName.ToLower() == FeatureFlags.atbh(625684))
                {
                    if (reader.HasAttributes)
                    {
                        while (reader.MoveToNextAttribute())
                        {
                            string name = reader.LocalName.ToLower();
                            if (name == FeatureFlags.atbh(625720))
                            {
                                setup.SetActive(reader.Value == FeatureFlags.atbh(625766));
                            }
                            else if (name == FeatureFlags.atbh(625738))
                            {
                                setup.SetLookupKind(EnumParsers.ParseLookupKind(reader.Value));
                            }
                        }
                    }
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        /// <summary>
        /// Builds a CellStyle from a style declaration and stores its position in the workbook's
        /// style collection under _entryName in _doc.Styles. The sources are layered in order: the
        /// default style, then the parent, then the named number format, then the child elements,
        /// so a later layer overrides an earlier one.
        /// </summary>
        private void ReadCellStyle()
        {
            if (FeatureFlags.atbg(23580))
            {
                return;
            }
            CellStyle style = null;
            int parentIndex = 0;
            // Reset so that an indent flag read for an earlier style cannot change how
            // ReadAlignment reads this one.
            _indentFlag = false;
            // This particular name edits the workbook's own GetDefaultStyle() style object in place and
            // records the name as _doc.Title. Every other name starts from a copy of that style,
            // so defaults flow from it.
            if (_entryName.ToLower() == FeatureFlags.atbh(625778))
            {
                style = _doc.Context.Worksheets().GetDefaultStyle();
                _doc.Title = _entryName;
            }
            else
            {
                style = new CellStyle(_doc.Context.Worksheets());
                style.CopyFrom(_doc.Context.Worksheets().GetDefaultStyle());
                if (_namedStyles)
                {
                    style.SetStyleName(_entryName);
                    // A named style starts with its state flags cleared and its sheet-index flag
                    // off, rather than keeping these from the copied default.
                    style.WriteStateFlags(0);
                    style.SetSheetIndexFlag(false);
                }
            }
            // A parent is applied only if it was registered earlier in this read and its index is
            // within method_58(). Parents must therefore appear before their children in the
            // document. The copy replaces what was copied from GetDefaultStyle() above.
            if (_parentName != null && _doc.Styles[_parentName] != null)
            {
                parentIndex = (int)_doc.Styles[_parentName];
                if (parentIndex < _workbook.Styles().Count)
                {
                    CellStyle parent = _workbook.Styles().GetStyle(parentIndex);
                    style.CopyFrom(parent);
                    style.WriteStateFlags(0);
                    if (!_namedStyles)
                    {
                        style.SetSheetIndexFlag(true);
                        style.SetParentIndex(parentIndex);
                    }
                }
            }
            // An empty or absent format name leaves the number format copied from the default or
            // the parent.
            if (_formatName != null && _formatName != "")
            {
                string format = _doc.LookupText(_formatName);
                style.SetNumberFormat(format);
            }
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                while (XmlHelper.WrapReader(reader))
                {
                    string name = reader.LocalName.ToLower();
                    // Child order matters here. ReadStyleAttributes sets _indentFlag, which
                    // ReadAlignment reads, so a child handled by ReadAlignment that comes before
                    // the one handled by ReadStyleAttributes is read with the flag still false.
                    if (name == FeatureFlags.atbh(625796))
                    {
                        ReadStyleAttributes(style);
                    }
                    else if (name == FeatureFlags.atbh(625842))
                    {
                        ReadFont(style.Properties());
                    }
                    else if (name == FeatureFlags.atbh(625876))
                    {
                        // SizeInfo.agmg starts as LineStyle.General, so an alignment child without
                        // a matching alignment value sets General.
                        SizeInfo size = new SizeInfo();
                        size.agmg = LineStyle.General;
                        ReadAlignment(size);
                        style.SetHorizontalAlignment(size.agmg);
                        // The indent is copied only for Left or Right. When _indentFlag made
                        // ReadAlignment pick Fill, the indent read into agmh is not used.
                        if (style.HorizontalAlignment() == LineStyle.Left || style.HorizontalAlignment() == LineStyle.Right)
                        {
                            style.SetIndentLevel(size.agmh);
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }
            else
            {
                reader.Skip();
            }
            // The index stays 0 for the special name handled by AddOrReplaceNamedStyle, and that 0 is what gets
            // recorded in _doc.Styles.
            int index = 0;
            if (_entryName.ToLower() == FeatureFlags.atbh(625920))
            {
                _workbook.AddOrReplaceNamedStyle(style);
            }
            else if (_namedStyles)
            {
                // In named-style mode, a style with a name goes through InsertOrReplace and its returned index
                // is used. An unnamed style is appended with AppendStyle, and its index is taken as the
                // last position.
                if (style.StyleName() != null)
                {
                    index = _workbook.Styles().InsertOrReplace(style);
                }
                else
                {
                    _workbook.Styles().AppendStyle(style);
                    index = _workbook.Styles().Count - 1;
                }
            }
            else
            {
                // Without named styles, the style is placed by FindOrAddAfter relative to
                // parentIndex, which stays 0 when no parent was applied.
                index = _workbook.Styles().FindOrAddAfter(style, parentIndex);
            }
            // A repeated entry name overwrites its index, so styles read afterwards that name it
            // as their parent use the newest index.
            if (_doc.Styles[_entryName] != null)
            {
                _doc.Styles[_entryName] = index;
            }
            else
            {
                _doc.Styles.Add(_entryName, index);
            }
            // Cleared again so the flag is not left set for whatever is read next.
            _indentFlag = false;
        }

        /// <summary>
        /// Registers a ProfilePoint under _entryName in _doc.Formats. It sets the point's position
        /// from a child element's attribute, converted by ValueConverter.ParseLengthToPoints using
        /// _doc.Ratio. Nothing is registered or read when FeatureFlags.atbg(23584) is false.
        /// </summary>
        [Flag(true)]
        private void ReadProfilePoint()
        {
            if (FeatureFlags.atbg(23584))
            {
                ProfilePoint point = new ProfilePoint();
                _doc.Formats.Add(_entryName, point);
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }
                reader.Read();
                while (XmlHelper.WrapReader(reader))
                {
                    if (reader.LocalName.ToLower() == FeatureFlags.atbh(625938))
                    {
                        if (reader.HasAttributes)
                        {
                            while (reader.MoveToNextAttribute())
                            {
                                if (reader.LocalName.ToLower() == FeatureFlags.atbh(625988))
                                {
                                    point.SetPosition(ValueConverter.ParseLengthToPoints(_doc.Ratio, reader.Value));
                                }
                            }
                        }
                        reader.Skip();
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }
        }

        /// <summary>
        /// Registers an AxisGroup under _entryName in _doc.Borders before reading children, then
        /// sets its size, locked flag and placement from one child element's attributes. The locked
        /// flag needs the exact value FeatureFlags.atbh(626200). A placement value matching none of
        /// the three constants leaves the placement unchanged.
        /// </summary>
        [Flag(true)]
        private void ReadAxisGroup()
        {
            if (FeatureFlags.atbg(23588))
            {
                return;
            }
            AxisGroup group = new AxisGroup();
            _doc.Borders.Add(_entryName, group);
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (XmlHelper.WrapReader(reader))
            {
                if (reader.LocalName.ToLower() == FeatureFlags.atbh(626016))
                {
                    if (reader.HasAttributes)
                    {
                        while (reader.MoveToNextAttribute())
                        {
                            string name = reader.LocalName.ToLower();
                            if (name == FeatureFlags.atbh(626060))
                            {
                                group.Size(ValueConverter.ParseLengthToPoints(_doc.Ratio, reader.Value));
                            }
                            else if (name == FeatureFlags.atbh(626084))
                            {
                                group.IsLocked(reader.Value == FeatureFlags.atbh(626200));
                            }
                            else if (name == FeatureFlags.atbh(626132))
                            {
                                string value = reader.Value;
                                if (value == FeatureFlags.atbh(626160))
                                {
                                    group.Placement(Alignment.Left);
                                }
                                else if (value == FeatureFlags.atbh(626172))
                                {
                                    group.Placement(Alignment.Center);
                                }
                                else if (value == FeatureFlags.atbh(626188))
                                {
                                    group.Placement(Alignment.Right);
                                }
                            }
                        }
                    }
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        /// <summary>
        /// Registers a CellFormat, created for the workbook with null and false arguments, under
        /// _entryName in _doc.Colors. ReadFont then fills it from a font child. The method runs
        /// only when FeatureFlags.atbg(23592) is true.
        /// </summary>
        [Flag(true)]
        private void ReadCellFormat()
        {
            if (FeatureFlags.atbg(23592))
            {
                CellFormat format = new CellFormat(_doc.Context.Worksheets(), null, false);
                _doc.Colors.Add(_entryName, format);
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }
                reader.Read();
                while (XmlHelper.WrapReader(reader))
                {
                    if (reader.LocalName.ToLower() == FeatureFlags.atbh(626212))
                    {
                        ReadFont(format);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }
        }

        /// <summary>
        /// Registers a PrivateRangeInfo in _doc.Fonts with agoh already pointing at a SizeInfo, so
        /// alignment children fill that object through the registered entry. A font child creates a
        /// fresh CellFormat in agoi, so a second font child replaces the first rather than adding
        /// to it.
        /// </summary>
        [Flag(true)]
        private void ReadRangeInfo()
        {
            if (FeatureFlags.atbg(23596))
            {
                SizeInfo size = new SizeInfo();
                PrivateRangeInfo info = new PrivateRangeInfo();
                info.agoh = size;
                _doc.Fonts.Add(_entryName, info);
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }
                reader.Read();
                while (XmlHelper.WrapReader(reader))
                {
                    string name = reader.LocalName.ToLower();
                    if (name == FeatureFlags.atbh(626246))
                    {
                        info.agoi = new CellFormat(_doc.Context.Worksheets(), null, false);
                        ReadFont(info.agoi);
                    }
                    else if (name == FeatureFlags.atbh(626280))
                    {
                        ReadAlignment(size);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a SectionInfo whose aooe and aoof are attached before reading, so ReadProperties
        /// and ReadAlignment fill the objects it holds. If _doc.Hyperlinks already holds the name,
        /// the earlier section stays; this one is still parsed but not stored.
        /// </summary>
        [Flag(true)]
        private void ReadSectionInfo()
        {
            if (FeatureFlags.atbg(23600))
            {
                PropertyInfo2 properties = new PropertyInfo2();
                SizeInfo size = new SizeInfo();
                SectionInfo section = new SectionInfo();
                section.aooe = properties;
                section.aoof = size;
                if (_doc.Hyperlinks[_entryName] == null)
                {
                    _doc.Hyperlinks.Add(_entryName, section);
                }
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }
                reader.Read();
                while (XmlHelper.WrapReader(reader))
                {
                    string name = reader.LocalName.ToLower();
                    if (name == FeatureFlags.atbh(626324))
                    {
                        ReadProperties(properties);
                    }
                    else if (name == FeatureFlags.atbh(626364))
                    {
                        ReadAlignment(size);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }
        }

        /// <summary>
        /// Copies sixteen recognised attributes into the fields agmi to agmx. Fifteen are kept as
        /// strings, and agmu is parsed with ValueConverter.ParseHexColor. Unknown attributes are
        /// ignored, and the element is skipped after MoveToElement. The method runs only when
        /// FeatureFlags.atbg(23604) is true.
        /// </summary>
        [Flag(true)]
        private void ReadProperties(PropertyInfo2 properties)
        {
            if (FeatureFlags.atbg(23604))
            {
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        string name = reader.LocalName.ToLower();
                        if (name == FeatureFlags.atbh(626408))
                        {
                            properties.agmi = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(626434))
                        {
                            properties.agmj = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(626460))
                        {
                            properties.agmk = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(626492))
                        {
                            properties.agml = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(626520))
                        {
                            properties.agmm = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(626550))
                        {
                            properties.agmn = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(626600))
                        {
                            properties.agmo = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(626654))
                        {
                            properties.agmp = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(626666))
                        {
                            properties.agmq = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(626700))
                        {
                            properties.agmr = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(626716))
                        {
                            properties.agms = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(626732))
                        {
                            properties.agmt = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(626760))
                        {
                            properties.agmu = ValueConverter.ParseHexColor(reader.Value);
                        }
                        else if (name == FeatureFlags.atbh(626788))
                        {
                            properties.agmv = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(626820))
                        {
                            properties.agmw = reader.Value;
                        }
                        else if (name == FeatureFlags.atbh(626854))
                        {
                            properties.agmx = reader.Value;
                        }
                    }
                    reader.MoveToElement();
                }
                reader.Skip();
            }
        }

        /// <summary>
        /// Reads alignment and indent attributes into a SizeInfo: agmg gets a LineStyle and agmh
        /// gets the indent. A value matching none of the four alignment constants leaves agmg as it
        /// was, which is LineStyle.General for the SizeInfo created in ReadCellStyle.
        /// </summary>
        [Flag(true)]
        private void ReadAlignment(SizeInfo size)
        {
            if (FeatureFlags.atbg(23608))
            {
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        string name = reader.LocalName.ToLower();
                        if (name == FeatureFlags.atbh(626890))
                        {
                            string value = reader.Value;
                            if (value == FeatureFlags.atbh(626940))
                            {
                                // The same value means Fill when _indentFlag is set and Left
                                // otherwise. ReadRangeInfo and ReadSectionInfo do not set the
                                // flag, so for them it holds whatever value it has when they run.
                                if (_indentFlag)
                                {
                                    size.agmg = LineStyle.Fill;
                                }
                                else
                                {
                                    size.agmg = LineStyle.Left;
                                }
                            }
                            else if (value == FeatureFlags.atbh(626954))
                            {
                                size.agmg = LineStyle.Right;
                            }
                            else if (value == FeatureFlags.atbh(626964))
                            {
                                size.agmg = LineStyle.Center;
                            }
                            else if (value == FeatureFlags.atbh(626980))
                            {
                                size.agmg = LineStyle.Justify;
                            }
                        }
                        else if (name == FeatureFlags.atbh(626914))
                        {
                            // The length is converted to points, multiplied by 2.54, divided by
                            // 25.416 (about points divided by 10.006) and truncated. Example: 20
                            // points gives 50.8 / 25.416 = 1.998, so 1; 30 points gives 2.998, so
                            // 2; 31 points gives 3.098, so 3.
                            size.agmh = (int)(ValueConverter.ParseLengthToPoints(_doc.Ratio, reader.Value) * 2.54 / 25.415999999999997);
                        }
                    }
                    reader.MoveToElement();
                }
                reader.Skip();
            }
        }

        /// <summary>
        /// Applies font attributes to a CellFormat. A font name is first looked up in _doc.Links
        /// and replaced by the stored string when found. Bold, italic and wrap compare the
        /// lower-cased value with a constant, the size is converted with ParseLengthToPoints, and
        /// colors go through ParseHexColor. The method returns without reading when
        /// FeatureFlags.atbg(23612) is true.
        /// </summary>
        private void ReadFont(CellFormat format)
        {
            if (FeatureFlags.atbg(23612))
            {
                return;
            }
            if (reader.HasAttributes)
            {
                string underline = null;
                string underlineStyle = null;
                while (reader.MoveToNextAttribute())
                {
                    string name = reader.LocalName.ToLower();
                    if (name == FeatureFlags.atbh(626998))
                    {
                        // This attribute clears the color to Color.Empty whatever its value. A
                        // later color attribute in the same element sets the color again, so
                        // attribute order decides the result.
                        format.SetColor(Color.Empty);
                    }
                    else if (name == FeatureFlags.atbh(627044))
                    {
                        if (_doc.Links[reader.Value] != null)
                        {
                            format.ApplyFontName((string)_doc.Links[reader.Value]);
                        }
                        else
                        {
                            format.ApplyFontName(reader.Value);
                        }
                    }
                    else if (name == FeatureFlags.atbh(627066))
                    {
                        format.SetBold(reader.Value.ToLower() == FeatureFlags.atbh(627318));
                    }
                    else if (name == FeatureFlags.atbh(627092))
                    {
                        format.SetItalic(reader.Value.ToLower() == FeatureFlags.atbh(627330));
                    }
                    else if (name == FeatureFlags.atbh(627116))
                    {
                        format.SetDefaultWrap(reader.Value.ToLower() == FeatureFlags.atbh(627346));
                    }
                    else if (name == FeatureFlags.atbh(627166))
                    {
                        format.SetFontSize(ValueConverter.ParseLengthToPoints(_doc.Ratio, reader.Value));
                    }
                    else if (name == FeatureFlags.atbh(627188))
                    {
                        format.SetColor(ValueConverter.ParseHexColor(reader.Value));
                    }
                    else if (name == FeatureFlags.atbh(627202))
                    {
                        underline = reader.Value;
                    }
                    else if (name == FeatureFlags.atbh(627246))
                    {
                        underlineStyle = reader.Value;
                    }
                    else if (name == FeatureFlags.atbh(627288))
                    {
                        // A two-part value chooses the tint by the sign of its first part: "-3 2"
                        // splits into "-3" and "2" and sets a negative tint, while "3 2" sets a
                        // positive tint. A value without a space, or one equal to
                        // FeatureFlags.atbh(627360), changes nothing.
                        int space = reader.Value.IndexOf(' ');
                        if (space != -1 && !reader.Value.Equals(FeatureFlags.atbh(627360)))
                        {
                            string value = reader.Value;
                            string[] parts = value.Split(new char[] { ' ' });
                            if (parts.Length >= 2)
                            {
                                if (parts[0][0] == '-')
                                {
                                    format.SetNegativeTint(true);
                                }
                                else
                                {
                                    format.SetPositiveTint(true);
                                }
                            }
                        }
                    }
                    // This check runs inside the attribute loop, after every attribute, so the
                    // underline and its style may appear in either order. Once both have been
                    // read, the pass applies Single and then replaces it with Double when the
                    // style matches FeatureFlags.atbh(627392).
                    if (underline != null && underline == FeatureFlags.atbh(627378))
                    {
                        format.SetNumberFormat(UnderlineStyle.Single);
                        if (underlineStyle == FeatureFlags.atbh(627392))
                        {
                            format.SetNumberFormat(UnderlineStyle.Double);
                        }
                    }
                }
                reader.MoveToElement();
            }
            reader.Skip();
        }

        /// <summary>
        /// Applies an attribute element to a CellStyle: borders, rotation, shrink, wrap, vertical
        /// alignment, _indentFlag, fill and protection. Rotation and the vertical flag are gathered
        /// in locals and applied after the loop, so the vertical flag takes precedence whatever the
        /// attribute order. The method runs only when FeatureFlags.atbg(23616) is true.
        /// </summary>
        private void ReadStyleAttributes(CellStyle style)
        {
            if (FeatureFlags.atbg(23616))
            {
                if (reader.HasAttributes)
                {
                    double rotation = 0d;
                    bool hasRotation = false;
                    bool vertical = false;
                    while (reader.MoveToNextAttribute())
                    {
                        string name = reader.LocalName.ToLower();
                        if (name == FeatureFlags.atbh(627408))
                        {
                            // The all-sides none value clears the four outer edges only if the
                            // style already has borders; otherwise nothing changes.
                            if (reader.Value == FeatureFlags.atbh(627834))
                            {
                                if (!style.HasBorders())
                                {
                                    continue;
                                }
                                style.Borders().GetSlot(atl.BorderEdge.Top).LineStyle = BorderLineStyle.None;
                                style.Borders().GetSlot(atl.BorderEdge.Left).LineStyle = BorderLineStyle.None;
                                style.Borders().GetSlot(atl.BorderEdge.Bottom).LineStyle = BorderLineStyle.None;
                                style.Borders().GetSlot(atl.BorderEdge.Right).LineStyle = BorderLineStyle.None;
                                continue;
                            }
                            // Any other value is parsed once into the top edge and copied to the
                            // left, bottom and right edges, so the four sides match. The diagonals
                            // are not touched.
                            ParseBorder(style.Borders().GetSlot(atl.BorderEdge.Top), reader.Value);
                            style.Borders().GetSlot(atl.BorderEdge.Left).CopyFrom(style.Borders().GetSlot(atl.BorderEdge.Top));
                            style.Borders().GetSlot(atl.BorderEdge.Bottom).CopyFrom(style.Borders().GetSlot(atl.BorderEdge.Top));
                            style.Borders().GetSlot(atl.BorderEdge.Right).CopyFrom(style.Borders().GetSlot(atl.BorderEdge.Top));
                        }
                        else if (name == FeatureFlags.atbh(627424))
                        {
                            // Each side is compared with its own none value before parsing.
                            ReadBorderEdge(style, atl.BorderEdge.Top, FeatureFlags.atbh(627846));
                        }
                        else if (name == FeatureFlags.atbh(627450))
                        {
                            ReadBorderEdge(style, atl.BorderEdge.Bottom, FeatureFlags.atbh(627858));
                        }
                        else if (name == FeatureFlags.atbh(627478))
                        {
                            ReadBorderEdge(style, atl.BorderEdge.Left, FeatureFlags.atbh(627870));
                        }
                        else if (name == FeatureFlags.atbh(627502))
                        {
                            ReadBorderEdge(style, atl.BorderEdge.Right, FeatureFlags.atbh(627882));
                        }
                        else if (name == FeatureFlags.atbh(627532))
                        {
                            ReadBorderEdge(style, atl.BorderEdge.DiagonalUp, FeatureFlags.atbh(627894));
                        }
                        else if (name == FeatureFlags.atbh(627564))
                        {
                            ReadBorderEdge(style, atl.BorderEdge.DiagonalDown, FeatureFlags.atbh(627906));
                        }
                        else if (name == FeatureFlags.atbh(627596))
                        {
                            hasRotation = true;
                            rotation = ValueConverter.ParseInvariantDouble(reader.Value);
                            // Angles above 90 are shifted down by 360, so 270 becomes -90 and 135
                            // becomes -225. Angles of 90 and below are kept. The value is
                            // truncated to int when applied, so 45.7 gives 45.
                            if (rotation > 90d)
                            {
                                rotation -= 360d;
                            }
                        }
                        else if (name == FeatureFlags.atbh(627628))
                        {
                            if (reader.Value == FeatureFlags.atbh(627918))
                            {
                                vertical = true;
                            }
                        }
                        else if (name == FeatureFlags.atbh(627650))
                        {
                            style.SetShrinkToFit(reader.Value == FeatureFlags.atbh(627928));
                        }
                        else if (name == FeatureFlags.atbh(627680))
                        {
                            style.SetWrapText(reader.Value == FeatureFlags.atbh(627940));
                        }
                        else if (name == FeatureFlags.atbh(627706))
                        {
                            string value = reader.Value;
                            // Two values map to Bottom and three to Center. An unmatched value
                            // leaves the text alignment unchanged.
                            if (value == FeatureFlags.atbh(627952))
                            {
                                style.SetTextAlignment(LineStyle.Top);
                            }
                            else if (value == FeatureFlags.atbh(627962) || value == FeatureFlags.atbh(627984))
                            {
                                style.SetTextAlignment(LineStyle.Bottom);
                            }
                            else if (value == FeatureFlags.atbh(628000) || value == FeatureFlags.atbh(628020) || value == FeatureFlags.atbh(628036))
                            {
                                style.SetTextAlignment(LineStyle.Center);
                            }
                        }
                        else if (name == FeatureFlags.atbh(627738))
                        {
                            // Stored for ReadAlignment, which reads it when a later alignment
                            // child of the same style is handled.
                            _indentFlag = reader.Value == FeatureFlags.atbh(628052);
                        }
                        else if (name == FeatureFlags.atbh(627770))
                        {
                            // A leading '#' marks a hex color, which also switches the fill
                            // pattern to Solid. The FeatureFlags.atbh(628064) value turns the fill
                            // off, and any other value is ignored.
                            if (reader.Value[0] == '#')
                            {
                                style.SetBackgroundColor(ValueConverter.ParseHexColor(reader.Value));
                                style.SetFillPattern(BorderStyle2.Solid);
                            }
                            else if (reader.Value == FeatureFlags.atbh(628064))
                            {
                                style.SetFillPattern(BorderStyle2.None);
                            }
                        }
                        else if (name == FeatureFlags.atbh(627806))
                        {
                            string value = reader.Value;
                            // Five values map onto the four combinations of locked and hidden,
                            // with two of them setting both flags. An unmatched value leaves both
                            // flags unchanged.
                            if (value == FeatureFlags.atbh(628090) || value == FeatureFlags.atbh(628142))
                            {
                                style.SetHidden(true);
                                style.SetLocked(true);
                            }
                            else if (value == FeatureFlags.atbh(628194))
                            {
                                style.SetLocked(false);
                                style.SetHidden(false);
                            }
                            else if (value == FeatureFlags.atbh(628206))
                            {
                                style.SetLocked(false);
                                style.SetHidden(true);
                            }
                            else if (value == FeatureFlags.atbh(628238))
                            {
                                style.SetLocked(true);
                                style.SetHidden(false);
                            }
                        }
                    }
                    if (vertical)
                    {
                        // When the vertical flag is set, 255 is passed in place of any parsed
                        // angle.
                        style.SetRotationAngle(255);
                    }
                    else if (hasRotation)
                    {
                        style.SetRotationAngle((int)rotation);
                    }
                }
                reader.Skip();
            }
        }

        /// <summary>
        /// Parses a single edge unless the value equals that side's none value. For the none value,
        /// the edge is set to None only if the style already has borders, matching the all-sides
        /// branch in ReadStyleAttributes.
        /// </summary>
        private void ReadBorderEdge(CellStyle style, atl.BorderEdge side, string noneValue)
        {
            if (reader.Value != noneValue)
            {
                ParseBorder(style.Borders().GetSlot(side), reader.Value);
                return;
            }
            if (!style.HasBorders())
            {
                return;
            }
            style.Borders().GetSlot(side).LineStyle = BorderLineStyle.None;
        }

        /// <summary>
        /// Splits a border value in two steps. The text after '#' becomes the color, and the rest
        /// is trimmed and split at its first space into a width token and a style token; without a
        /// space, the whole text is used as both. Example: "a b#c" sets the color from "c", with
        /// width token "a" and style token "b". The method runs only when FeatureFlags.atbg(23620)
        /// is true.
        /// </summary>
        private void ParseBorder(Borders.BorderEdge edge, string value)
        {
            if (FeatureFlags.atbg(23620))
            {
                int index = value.IndexOf('#');
                if (index != -1)
                {
                    string color = value.Substring(index + 1);
                    edge.Color = ValueConverter.ParseHexColor(color);
                    value = value.Substring(0, index).Trim();
                }
                index = value.IndexOf(' ');
                string lineStyle = value;
                if (index != -1)
                {
                    lineStyle = value.Substring(index + 1).Trim();
                    value = value.Substring(0, index);
                }
                // The style token picks None or Double outright, and the width is then ignored.
                if (lineStyle == FeatureFlags.atbh(628260))
                {
                    edge.LineStyle = BorderLineStyle.None;
                    return;
                }
                if (lineStyle == FeatureFlags.atbh(628272))
                {
                    edge.LineStyle = BorderLineStyle.Double;
                    return;
                }
                // Any other style starts as Thin, which is also the result when the width token is
                // empty or gives more than 4 points.
                edge.LineStyle = BorderLineStyle.Thin;
                if (value != null && value != "")
                {
                    // Four width keywords map directly to a line style; any other text is read as
                    // a length.
                    if (value == FeatureFlags.atbh(628288))
                    {
                        edge.LineStyle = BorderLineStyle.Thin;
                        return;
                    }
                    if (value == FeatureFlags.atbh(628300))
                    {
                        edge.LineStyle = BorderLineStyle.Thick;
                        return;
                    }
                    if (value == FeatureFlags.atbh(628314))
                    {
                        edge.LineStyle = BorderLineStyle.Medium;
                        return;
                    }
                    if (value == FeatureFlags.atbh(628330))
                    {
                        edge.LineStyle = BorderLineStyle.Hair;
                        return;
                    }
                    // Numeric widths in points map by threshold: 0.05 or less gives Hair, up to 1
                    // gives Thin, up to 2.5 gives Medium and up to 4 gives Thick. Example: 0.5
                    // gives Thin, 2 gives Medium, 3 gives Thick, and 6 keeps the Thin set above.
                    double width = ValueConverter.ParseLengthToPoints(_doc.Ratio, value);
                    if (width <= 0.05)
                    {
                        edge.LineStyle = BorderLineStyle.Hair;
                        return;
                    }
                    if (width <= 1d)
                    {
                        edge.LineStyle = BorderLineStyle.Thin;
                        return;
                    }
                    if (width <= 2.5)
                    {
                        edge.LineStyle = BorderLineStyle.Medium;
                        return;
                    }
                    if (width <= 4d)
                    {
                        edge.LineStyle = BorderLineStyle.Thick;
                    }
                }
            }
        }
    }
}
