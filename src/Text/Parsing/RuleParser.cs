/*
 * Holds small text parsers that turn style-sheet rules, declaration strings and markup attributes
 * into name/value pairs, plus plain holder types for images, custom document properties, cursors,
 * columns, pictures and flags. StyleSheetParser reads its stream one character at a time through
 * RuleParser's cursor. SetSource must be called before ReadRules, each selector block becomes a
 * RuleParser named by its selector, and ResolveInherits then splices the entries of imported rules
 * into the rules that import them. DeclarationParser walks an in-memory string with an index
 * instead, and MarkupReader keeps in current the character that ended the last token, for the next
 * read method to check. CustomProperty reports the kind of a boxed value and finds a linked
 * partner in its owning collection by flag bits. PictureCollection forwards additions and removals
 * to its owner, and ReferenceHelper turns cell references such as "B12" into zero-based row and
 * column numbers.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Text.Parsing
{
    using NamedValues2;
    using PairLists;

    /// <summary>
    /// Used in two ways: as the base of StyleSheetParser it owns the reader and the one-character
    /// cursor, and as an instance built with a selector name it only collects the name/value
    /// entries of one rule.
    /// </summary>
    internal class RuleParser : NamedValueList
    {
        private Stream source;
        private StreamReader reader;
        /// <summary>
        /// Holds the last character read; it is '\0' until the first Advance, and the only
        /// look-ahead is reader.Peek inside IsAtEnd.
        /// </summary>
        private char current;
        /// <summary>
        /// The selector text for a rule instance; on the parser itself it stays null, since the
        /// parameterless constructor does not set it.
        /// </summary>
        private string name;

        public RuleParser() : base()
        {
        }

        public RuleParser(string name) : this()
        {
            this.name = name;
        }

        /// <summary>
        /// Brackets, braces, commas, semicolons, tabs and line breaks count as skippable
        /// separators, but the space character does not, so spaces stay in names and values until
        /// Trim removes them at the ends.
        /// </summary>
        public static bool IsWhitespace(char value)
        {
            return "(){},;\t\r\n".IndexOf(value) != -1;
        }

        /// <summary>
        /// Stops at the first character outside that set, and also at '}' even though '}' is in it,
        /// so callers can see where a rule block closes. It looks only at current, so it does
        /// nothing when current is already a non-separator.
        /// </summary>
        public void SkipWhitespace()
        {
            while (!this.IsAtEnd())
            {
                if (!RuleParser.IsWhitespace(this.GetCurrent()) || this.GetCurrent() == '}')
                {
                    return;
                }

                this.Advance();
            }
        }

        /// <summary>
        /// Reports the end as soon as the reader has nothing left, while current still holds the
        /// last character read; loops that test this before handling current stop without
        /// processing that final character.
        /// </summary>
        public bool IsAtEnd()
        {
            return this.reader.Peek() == -1;
        }

        /// <summary>
        /// Collects characters up to the first ':' and consumes the colon, dropping line breaks,
        /// tabs and '\0' and keeping spaces, so "font size:" gives "font size". Returns null when
        /// nothing was collected, which ReadRules takes as the end of a rule's entries.
        /// </summary>
        public string ReadPropertyName()
        {
            StringBuilder builder = new StringBuilder();
            // The loop below does not treat '}' specially, so a caller must check for '}' before
            // calling.
            this.SkipWhitespace();

            while (!this.IsAtEnd())
            {
                if (this.GetCurrent() == ':')
                {
                    this.Advance();
                    break;
                }

                if (this.GetCurrent() == '\0' || this.GetCurrent() == '\r' || this.GetCurrent() == '\n' || this.GetCurrent() == '\t')
                {
                    this.Advance();
                }
                else
                {
                    builder.Append(this.GetCurrent());
                    this.Advance();
                }
            }

            // Leaves current on the first character of the value, past any separators after the
            // colon.
            this.SkipWhitespace();

            if (builder.Length == 0)
            {
                return null;
            }

            return builder.ToString().Trim();
        }

        /// <summary>
        /// Collects a value up to a line break, tab, '}' or ';'. When the character right after a
        /// ';' is not one of those or a space, the ';' is kept and the value is returned at once:
        /// "a:1;b:2" gives "1;" with current left on 'b'. Otherwise trailing separators are
        /// skipped, and an empty value gives null.
        /// </summary>
        public string ReadPropertyValue()
        {
            StringBuilder builder = new StringBuilder();
            bool terminated = false;
            this.SkipWhitespace();

            while (!this.IsAtEnd())
            {
                // These stop characters stay in current, so ReadRules can still see a '}' that
                // closes the block.
                if (this.GetCurrent() == '\n' || this.GetCurrent() == '\r' || this.GetCurrent() == '\t' || this.GetCurrent() == '}')
                {
                    break;
                }

                if (this.GetCurrent() == ';')
                {
                    terminated = true;
                    break;
                }

                builder.Append(this.GetCurrent());
                this.Advance();
            }

            // Only a ';' is consumed here; on the other stop characters current stays put.
            if (terminated)
            {
                this.Advance();

                if (this.GetCurrent() != '\n' && this.GetCurrent() != '\r' && this.GetCurrent() != '\t' && this.GetCurrent() != '}' && this.GetCurrent() != ' ')
                {
                    builder.Append(';');
                    return builder.ToString().Trim();
                }
            }

            // Passes trailing separators but halts at '}', so ReadRules can close the rule.
            this.SkipWhitespace();

            if (builder.Length == 0)
            {
                return null;
            }

            return builder.ToString().Trim();
        }

        /// <summary>
        /// Each call appends a new pair, so a name read twice in one rule gives two entries rather
        /// than replacing the first.
        /// </summary>
        public void AddEntry(string name, string value)
        {
            NameValuePair pair = new NameValuePair(name, value);
            this.Add(pair);
        }

        public void ReadCurrent()
        {
            this.current = (char)this.reader.Read();
        }

        public void Advance()
        {
            this.ReadCurrent();
        }

        public Stream GetSource()
        {
            return this.source;
        }

        /// <summary>
        /// Must be called before any read, because IsAtEnd and ReadCurrent use the reader made
        /// here; each call makes a new reader and leaves current as it was.
        /// </summary>
        public void SetSource(Stream value)
        {
            this.source = value;
            this.reader = new StreamReader(this.source);
        }

        // The document loader reaches the source and the read properties under these names as
        // well.

        public string GetName2()
        {
            return this.name;
        }

        public char GetCurrent()
        {
            return this.current;
        }
    }
}

namespace Text.StyleSheets
{
    using NamedValues2;
    using Text.Parsing;

    /// <summary>
    /// Parses a series of "selector { name: value; ... }" blocks from the stream given to SetSource
    /// into RuleParser instances kept in rules in source order; a block whose body starts with '}'
    /// adds no rule.
    /// </summary>
    internal class StyleSheetParser : RuleParser
    {
        /// <summary>
        /// Filled by ReadRules and searched by FindRuleItems; it is never cleared, so a second
        /// ReadRules call appends to the rules of the first.
        /// </summary>
        private ArrayList rules;

        public StyleSheetParser() : base()
        {
            this.rules = new ArrayList();
        }

        private string ReadSelector()
        {
            StringBuilder builder = new StringBuilder();
            this.SkipWhitespace();

            while (!this.IsAtEnd())
            {
                // A '/' not followed by '*' is dropped and the loop goes on with the character
                // after it, so "a/b" reads as "ab".
                if (this.GetCurrent() == '/')
                {
                    this.Advance();

                    if (this.GetCurrent() == '*')
                    {
                        this.Advance();

                        while (!this.IsAtEnd())
                        {
                            if (this.GetCurrent() == '*')
                            {
                                this.Advance();

                                if (this.GetCurrent() == '/')
                                {
                                    this.Advance();
                                    break;
                                }

                                continue;
                            }
                            else
                            {
                                this.Advance();
                            }
                        }
                    }

                    continue;
                }

                // '.' is dropped wherever it appears, so ".title" and "title" give the same
                // selector, and "a.b" gives "ab". '\0' is skipped as well, which covers current
                // before the first read, and so is a '}' left by a rule that ended early.
                if (this.GetCurrent() == '.' || this.GetCurrent() == '\0' || this.GetCurrent() == '}' || this.GetCurrent() == '\r' || this.GetCurrent() == '\n' || this.GetCurrent() == '\t')
                {
                    this.Advance();
                    continue;
                }

                // The '{' is consumed, so the SkipWhitespace below starts inside the body.
                if (this.GetCurrent() == '{')
                {
                    this.Advance();
                    break;
                }

                builder.Append(this.GetCurrent());
                this.Advance();
            }

            this.SkipWhitespace();

            return builder.ToString().Trim();
        }

        /// <summary>
        /// Repeats selector then entries until the input ends or a selector comes back empty, then
        /// resolves imports and returns the same rules list the parser keeps.
        /// </summary>
        public ArrayList ReadRules()
        {
            while (!this.IsAtEnd())
            {
                string selector = this.ReadSelector();

                if (selector.Equals(""))
                {
                    break;
                }

                // An empty body such as "a{}" leaves current on '}' after ReadSelector; the brace
                // is consumed and no rule is added.
                if (this.GetCurrent() == '}')
                {
                    this.Advance();
                    continue;
                }

                RuleParser rule = new RuleParser(selector);
                string name = this.ReadPropertyName();
                string value = this.ReadPropertyValue();

                // Entries are added while both name and value are non-null; a null in either ends
                // the rule without consuming its '}', which ReadSelector then skips on the next
                // pass.
                while (name != null)
                {
                    if (value == null)
                    {
                        break;
                    }

                    rule.AddEntry(name, value);
                    this.SkipWhitespace();

                    // After each entry the separators are passed, and a '}' reached here is
                    // consumed and ends the rule.
                    if (this.GetCurrent() == '}')
                    {
                        this.Advance();
                        break;
                    }

                    name = this.ReadPropertyName();
                    value = this.ReadPropertyValue();
                }

                // Added even when no entry was read, so a selector whose body yields no pair still
                // gives an empty rule.
                this.rules.Add(rule);
            }

            this.ResolveInherits();

            return this.rules;
        }

        /// <summary>
        /// Returns the item list of the first rule whose name matches exactly, using an ordinal,
        /// case-sensitive comparison, or null when no rule matches.
        /// </summary>
        private ArrayList FindRuleItems(string name)
        {
            foreach (RuleParser rule in this.rules)
            {
                if (rule.GetName2().Equals(name))
                {
                    return rule.GetItems();
                }
            }

            return null;
        }

        /// <summary>
        /// For each "import" entry in each rule, removes the entry and inserts the entries of the
        /// rule named by its value at the front, before the rule's own entries. Example: with "*"
        /// holding color:red and "p" holding import:* and size:2, "p" ends with color:red then
        /// size:2.
        /// </summary>
        public void ResolveInherits()
        {
            foreach (RuleParser rule in this.rules)
            {
                // Enumeration runs over a copy taken before any change, so removing and inserting
                // on the rule's list does not disturb it. Pairs inserted here are not examined in
                // this pass: imports of earlier rules arrive already resolved, while an "import"
                // brought in from a later rule stays as an ordinary entry.
                ArrayList items = (ArrayList)rule.GetItems().Clone();

                foreach (NameValuePair pair in items)
                {
                    if (pair.GetName().Equals("import"))
                    {
                        rule.GetItems().Remove(pair);
                        ArrayList imported;

                        if (!rule.GetName2().Equals("default") && pair.GetValue().Equals("*"))
                        {
                            imported = this.FindRuleItems("*");
                        }
                        else
                        {
                            imported = this.FindRuleItems(pair.GetValue());
                        }

                        // An import that names no rule is removed without adding anything.
                        if (imported != null)
                        {
                            rule.GetItems().InsertRange(0, imported);
                        }
                    }
                }
            }
        }
    }
}

namespace Imaging4
{
    using yg;

    /// <summary>
    /// Holds an image's data stream or path, extension, label, position, size and direction mode; a
    /// new descriptor starts vertical, visible and enabled, with its numbers at 0 and its
    /// references null.
    /// </summary>
    internal class ImageDescriptor
    {
        private Stream data;
        private string path;
        private string extension;
        private string label;
        private int left;
        private int top;
        private int width;
        private int height;
        private Direction mode;
        private bool isVisible;
        private bool isEnabled;

        public string GetLabel()
        {
            return this.label;
        }

        public void SetLabel(string value)
        {
            this.label = value;
        }

        public Stream GetData()
        {
            return this.data;
        }

        public void SetData(Stream value)
        {
            this.data = value;
        }

        public string GetPath()
        {
            return this.path;
        }

        public void SetPath(string value)
        {
            this.path = value;
        }

        public string GetExtension()
        {
            return this.extension;
        }

        public void SetExtension(string value)
        {
            this.extension = value;
        }

        public int GetLeft()
        {
            return this.left;
        }

        public void SetLeft(int value)
        {
            this.left = value;
        }

        public int GetTop()
        {
            return this.top;
        }

        public void SetTop(int value)
        {
            this.top = value;
        }

        public int GetWidth()
        {
            return this.width;
        }

        public void SetWidth(int value)
        {
            this.width = value;
        }

        public int GetHeight()
        {
            return this.height;
        }

        public void SetHeight(int value)
        {
            this.height = value;
        }

        public Direction GetMode()
        {
            return this.mode;
        }

        public void SetMode(Direction value)
        {
            this.mode = value;
        }

        public bool GetIsVisible()
        {
            return this.isVisible;
        }

        public void SetIsVisible(bool value)
        {
            this.isVisible = value;
        }

        public bool GetIsEnabled()
        {
            return this.isEnabled;
        }

        public void SetIsEnabled(bool value)
        {
            this.isEnabled = value;
        }

        public ImageDescriptor() : base()
        {
            this.mode = Direction.Vertical;
            this.isVisible = true;
            this.isEnabled = true;
        }
    }
}

namespace Documents.Properties
{
    using App.Collections.Named;

    /// <summary>
    /// Holds one named, typed property value together with the collection it belongs to, so it can
    /// find a partner entry that carries the link bit for the same flags value.
    /// </summary>
    [ComVisible(true)]
    public class CustomProperty
    {
        /// <summary>
        /// The owning collection, searched by FindLinkedText.
        /// </summary>
        private NamedItemCollection items;
        private ceo.FieldKind definition;
        /// <summary>
        /// Bit 0x01000000 marks a link entry; the other bits are what FindLinkedText compares.
        /// </summary>
        private int flags;
        private string name;
        private object propertyValue;
        private bool isReadOnly;

        internal CustomProperty(NamedItemCollection items, ceo.FieldKind definition, int flags, string name, object value, bool isReadOnly)
        {
            this.items = items;
            this.definition = definition;
            this.flags = flags;
            this.name = name;
            this.propertyValue = value;
            this.isReadOnly = isReadOnly;
        }

        public string GetName()
        {
            return this.name;
        }

        public object GetValue()
        {
            return this.propertyValue;
        }

        /// <summary>
        /// Null is rejected here so that GetValueKind and ToString, which need a value of a known
        /// type, keep working; the constructor does not apply this check.
        /// </summary>
        public void SetValue(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            this.propertyValue = value;
        }

        public bool HasLinkedText()
        {
            return this.FindLinkedText() != null;
        }

        /// <summary>
        /// Looks in items for an entry that has the link bit and whose other bits equal this
        /// property's flags, and returns that entry's value cast to string. Example: flags 5 here
        /// matches an entry with flags 0x01000005. A property that itself has the link bit never
        /// matches, since masked flags always lack that bit; null is returned when nothing matches,
        /// and a non-string value there makes the cast throw.
        /// </summary>
        public string FindLinkedText()
        {
            for (int index = 0; index < this.items.Count(); index++)
            {
                CustomProperty property = this.items.ItemAt(index);

                if (property.HasLinkBit() && property.GetFlagsWithoutLinkBit() == this.GetFlags())
                {
                    return (string)property.GetValue();
                }
            }

            return null;
        }

        /// <summary>
        /// Maps the boxed runtime type to a kind. int and uint both map to Integer; other numeric
        /// types such as long, float or short fall through to the exception, as does a null value.
        /// </summary>
        public ah.DataType GetValueKind()
        {
            if (this.propertyValue is string)
            {
                return ah.DataType.String;
            }

            if (this.propertyValue is bool)
            {
                return ah.DataType.Boolean;
            }

            if (this.propertyValue is DateTime)
            {
                return ah.DataType.DateTime;
            }

            if (this.propertyValue is int || this.propertyValue is uint)
            {
                return ah.DataType.Integer;
            }

            if (this.propertyValue is double)
            {
                return ah.DataType.Double;
            }

            if (this.propertyValue is byte[])
            {
                return ah.DataType.Binary;
            }

            throw new Exception("Unexpected element value type.");
        }

        public bool IsReadOnly()
        {
            return this.isReadOnly;
        }

        internal int GetFlags()
        {
            return this.flags;
        }

        internal int GetFlagsWithoutLinkBit()
        {
            // -16777217 is the complement of 16777216 (0x01000000), so this clears only that bit
            // and keeps the rest; 0x01000005 gives 5.
            return this.flags & -16777217;
        }

        internal bool HasLinkBit()
        {
            return (this.flags & 16777216) != 0;
        }

        internal ceo.FieldKind GetDefinition()
        {
            return this.definition;
        }

        /// <summary>
        /// Booleans come out as lowercase "true" or "false", dates as a short date in the current
        /// culture, and doubles in invariant culture, so 1.5 is "1.5" under any culture. Integers
        /// use their default ToString, and byte arrays give the array's type name rather than their
        /// contents.
        /// </summary>
        public override string ToString()
        {
            switch (this.GetValueKind())
            {
                case ah.DataType.Boolean:
                    if (!(bool)this.propertyValue)
                    {
                        return "false";
                    }

                    return "true";

                case ah.DataType.DateTime:
                    return ((DateTime)this.propertyValue).ToShortDateString();

                case ah.DataType.Double:
                    return ((double)this.propertyValue).ToString(CultureInfo.InvariantCulture);

                case ah.DataType.Integer:
                    return this.propertyValue.ToString();

                case ah.DataType.String:
                    return (string)this.propertyValue;

                case ah.DataType.Binary:
                    return this.propertyValue.ToString();

                default:
                    throw new Exception("Unexpected element value type.");
            }
        }

        /// <summary>
        /// Unboxing needs the exact type: a uint is reinterpreted as int, so 4294967295 gives -1 in
        /// an unchecked context, and any value other than int or uint throws InvalidCastException.
        /// </summary>
        public int ToInt32()
        {
            if (this.GetValue() is uint)
            {
                return (int)(uint)this.GetValue();
            }

            return (int)this.GetValue();
        }

        /// <summary>
        /// Widens instead, so a uint of 4294967295 stays 4294967295; values other than int or uint
        /// throw.
        /// </summary>
        internal long ToInt64()
        {
            if (this.GetValue() is uint)
            {
                return (uint)this.GetValue();
            }

            return (int)this.GetValue();
        }

        /// <summary>
        /// Unboxes directly, so an int stored here throws instead of converting; ToDateTime and
        /// ToBoolean behave the same way for their types.
        /// </summary>
        public double ToDouble()
        {
            return (double)this.GetValue();
        }

        public DateTime ToDateTime()
        {
            return (DateTime)this.GetValue();
        }

        public bool ToBoolean()
        {
            return (bool)this.GetValue();
        }
    }
}

namespace Spreadsheet.Cursors
{
    using App.Formatting2;
    using Formatting3;

    /// <summary>
    /// A row and column position, both starting at 0, with a cell format taken from a fresh
    /// CellStyle's Properties at construction.
    /// </summary>
    internal class SheetCursor
    {
        private int row;
        private int column;
        private CellFormat style;

        public SheetCursor() : base()
        {
            this.row = 0;
            this.column = 0;
            CellStyle cellStyle = new CellStyle();
            this.style = cellStyle.Properties();
        }

        public CellFormat GetStyle()
        {
            return this.style;
        }

        public void SetStyle(CellFormat value)
        {
            this.style = value;
        }

        public int GetRow()
        {
            return this.row;
        }

        public void SetRow(int value)
        {
            this.row = value;
        }

        public int GetColumn()
        {
            return this.column;
        }

        public void SetColumn(int value)
        {
            this.column = value;
        }
    }
}

namespace Styling.Declarations
{
    using NamedValues2;
    using PairLists;

    /// <summary>
    /// Splits a "name: value; name: value" string given to SetText into name/value pairs on this
    /// list, with position as the index into text.
    /// </summary>
    internal class DeclarationParser : NamedValueList
    {
        private string text;
        private int position;

        /// <summary>
        /// Same separator set as RuleParser: brackets, braces, commas, semicolons, tabs and line
        /// breaks, but not spaces.
        /// </summary>
        public static bool IsWhitespace(char value)
        {
            return "(){},;\t\r\n".IndexOf(value) != -1;
        }

        /// <summary>
        /// Unlike RuleParser's version this does not stop at '}'; since ';' is in the set, runs of
        /// separators between entries are passed over too.
        /// </summary>
        private void SkipWhitespace()
        {
            while (!this.IsAtEnd())
            {
                if (!DeclarationParser.IsWhitespace(this.Peek()))
                {
                    return;
                }

                this.position = this.position + 1;
            }
        }

        private bool IsAtEnd()
        {
            return this.position >= this.text.Length;
        }

        /// <summary>
        /// "\r\n" pairs are removed first, and a lone '\r' or '\n' is later skipped as a separator.
        /// The inner loop reads pairs until a name or value comes back empty, and the outer loop
        /// starts again from wherever that left position, until the text runs out.
        /// </summary>
        public ArrayList ParseDeclarations()
        {
            this.text = this.text.Replace("\r\n", "");

            while (!this.IsAtEnd())
            {
                string name = this.ReadName();
                string value = this.ReadValue();

                while (!name.Equals(""))
                {
                    if (value.Equals(""))
                    {
                        break;
                    }

                    this.AddEntry(name, value);
                    name = this.ReadName();
                    value = this.ReadValue();
                }
            }

            return this.GetItems();
        }

        /// <summary>
        /// Reads up to ':' and consumes it, then skips separators so position sits on the value.
        /// When ';' comes before any ':', position moves back by the trimmed length read and "" is
        /// returned: for "abc;" position goes from 3 back to 0, ReadValue then reads "abc", and the
        /// segment is dropped.
        /// </summary>
        public string ReadName()
        {
            StringBuilder builder = new StringBuilder();
            this.SkipWhitespace();

            while (!this.IsAtEnd())
            {
                if (this.Peek() == ':')
                {
                    this.position = this.position + 1;
                    break;
                }

                if (this.Peek() == ';')
                {
                    this.position = this.position - builder.ToString().Trim().Length;
                    return "";
                }

                builder.Append(this.Peek());
                this.position = this.position + 1;
            }

            this.SkipWhitespace();

            return builder.ToString().Trim();
        }

        /// <summary>
        /// Reads up to and consuming ';', or to the end; brackets inside are kept but leading ones
        /// are skipped, so "x:(a)" gives the value "a)".
        /// </summary>
        public string ReadValue()
        {
            StringBuilder builder = new StringBuilder();
            this.SkipWhitespace();

            while (!this.IsAtEnd())
            {
                if (this.Peek() == ';')
                {
                    this.position = this.position + 1;
                    break;
                }

                builder.Append(this.Peek());
                this.position = this.position + 1;
            }

            return builder.ToString().Trim();
        }

        public void AddEntry(string name, string value)
        {
            NameValuePair pair = new NameValuePair(name, value);
            this.Add(pair);
        }

        private char Peek()
        {
            return this.PeekAt(0);
        }

        /// <summary>
        /// Returns '\0' for any index past the end, so callers can peek without a bounds check.
        /// </summary>
        private char PeekAt(int offset)
        {
            if ((this.position + offset) < this.text.Length)
            {
                return this.text[this.position + offset];
            }

            return '\0';
        }

        /// <summary>
        /// Strips one outer pair of parentheses, so "(a:1)" becomes "a:1", "((a:1))" becomes
        /// "(a:1)" and "()" becomes ""; value must not be null.
        /// </summary>
        public void SetText(string value)
        {
            if (value.StartsWith("(") && value.EndsWith(")"))
            {
                this.text = value.Substring(1, value.Length - 2);
                return;
            }

            this.text = value;
        }
    }
}

namespace Features
{
    /// <summary>
    /// Twenty-eight separate boolean options, each with a get/set pair; all start false and none is
    /// tied to another.
    /// </summary>
    [ComVisible(true)]
    public class FeatureFlags
    {
        private bool option01;
        private bool option02;
        private bool option03;
        private bool option04;
        private bool option05;
        private bool option06;
        private bool option07;
        private bool option08;
        private bool option09;
        private bool option10;
        private bool option11;
        private bool option12;
        private bool option13;
        private bool option14;
        private bool option15;
        private bool option16;
        private bool option17;
        private bool option18;
        private bool option19;
        private bool option20;
        private bool option21;
        private bool option22;
        private bool option23;
        private bool option24;
        private bool option25;
        private bool option26;
        private bool option27;
        private bool option28;

        public bool GetOption01()
        {
            return this.option01;
        }

        public void SetOption01(bool value)
        {
            this.option01 = value;
        }

        public bool GetOption02()
        {
            return this.option02;
        }

        public void SetOption02(bool value)
        {
            this.option02 = value;
        }

        public bool GetOption03()
        {
            return this.option03;
        }

        public void SetOption03(bool value)
        {
            this.option03 = value;
        }

        public bool GetOption04()
        {
            return this.option04;
        }

        public void SetOption04(bool value)
        {
            this.option04 = value;
        }

        public bool GetOption05()
        {
            return this.option05;
        }

        public void SetOption05(bool value)
        {
            this.option05 = value;
        }

        public bool GetOption06()
        {
            return this.option06;
        }

        public void SetOption06(bool value)
        {
            this.option06 = value;
        }

        public bool GetOption07()
        {
            return this.option07;
        }

        public void SetOption07(bool value)
        {
            this.option07 = value;
        }

        public bool GetOption08()
        {
            return this.option08;
        }

        public void SetOption08(bool value)
        {
            this.option08 = value;
        }

        public bool GetOption09()
        {
            return this.option09;
        }

        public void SetOption09(bool value)
        {
            this.option09 = value;
        }

        public bool GetOption10()
        {
            return this.option10;
        }

        public void SetOption10(bool value)
        {
            this.option10 = value;
        }

        public bool GetOption11()
        {
            return this.option11;
        }

        public void SetOption11(bool value)
        {
            this.option11 = value;
        }

        public bool GetOption12()
        {
            return this.option12;
        }

        public void SetOption12(bool value)
        {
            this.option12 = value;
        }

        public bool GetOption13()
        {
            return this.option13;
        }

        public void SetOption13(bool value)
        {
            this.option13 = value;
        }

        public bool GetOption14()
        {
            return this.option14;
        }

        public void SetOption14(bool value)
        {
            this.option14 = value;
        }

        public bool GetOption15()
        {
            return this.option15;
        }

        public void SetOption15(bool value)
        {
            this.option15 = value;
        }

        public bool GetOption16()
        {
            return this.option16;
        }

        public void SetOption16(bool value)
        {
            this.option16 = value;
        }

        public bool GetOption17()
        {
            return this.option17;
        }

        public void SetOption17(bool value)
        {
            this.option17 = value;
        }

        public bool GetOption18()
        {
            return this.option18;
        }

        public void SetOption18(bool value)
        {
            this.option18 = value;
        }

        public bool GetOption19()
        {
            return this.option19;
        }

        public void SetOption19(bool value)
        {
            this.option19 = value;
        }

        public bool GetOption20()
        {
            return this.option20;
        }

        public void SetOption20(bool value)
        {
            this.option20 = value;
        }

        public bool GetOption21()
        {
            return this.option21;
        }

        public void SetOption21(bool value)
        {
            this.option21 = value;
        }

        public bool GetOption22()
        {
            return this.option22;
        }

        public void SetOption22(bool value)
        {
            this.option22 = value;
        }

        public bool GetOption23()
        {
            return this.option23;
        }

        public void SetOption23(bool value)
        {
            this.option23 = value;
        }

        public bool GetOption24()
        {
            return this.option24;
        }

        public void SetOption24(bool value)
        {
            this.option24 = value;
        }

        public bool GetOption25()
        {
            return this.option25;
        }

        public void SetOption25(bool value)
        {
            this.option25 = value;
        }

        public bool GetOption26()
        {
            return this.option26;
        }

        public void SetOption26(bool value)
        {
            this.option26 = value;
        }

        public bool GetOption27()
        {
            return this.option27;
        }

        public void SetOption27(bool value)
        {
            this.option27 = value;
        }

        public bool GetOption28()
        {
            return this.option28;
        }

        public void SetOption28(bool value)
        {
            this.option28 = value;
        }
    }
}

namespace Drawing.Pictures
{
    using Codes3;
    using Errors2;
    using Imaging;

    /// <summary>
    /// Keeps the owner's pictures in InnerList; the Add and Remove methods go through the owner,
    /// while AppendPicture and RemovePicture change only this list.
    /// </summary>
    [ComVisible(true)]
    public class PictureCollection : CollectionBase
    {
        private gl.ItemList owner;

        internal PictureCollection(gl.ItemList owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Returns Count - 1, the index of the last picture in the list; this is the new picture's
        /// index only if the owner's AddPicture placed it in this collection, and it is -1 while
        /// the list is empty.
        /// </summary>
        public int AddFromStream(int firstRow, int firstColumn, int lastRow, int lastColumn, Stream stream)
        {
            this.owner.AddPicture(firstRow, firstColumn, lastRow, lastColumn, stream);

            return this.Count - 1;
        }

        public int AddFromFile(int firstRow, int firstColumn, int lastRow, int lastColumn, string fileName)
        {
            // The existence check runs before the file is opened; the stream is closed once the
            // add returns, so the owner must have read what it needs by then.
            if (!File.Exists(fileName))
            {
                throw new FormulaException(ErrorCode.InvalidParameter, "Invalid Parameter, InsertFromFile: File does not exist.");
            }

            FileStream stream = File.OpenRead(fileName);
            this.AddFromStream(firstRow, firstColumn, lastRow, lastColumn, stream);
            stream.Close();

            return this.Count - 1;
        }

        /// <summary>
        /// Uses 100 for both the width and the height scale.
        /// </summary>
        public int AddStream(int row, int column, Stream stream)
        {
            return this.AddStreamSized(row, column, stream, 100, 100);
        }

        public int AddFile(int row, int column, string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new FormulaException(ErrorCode.InvalidParameter, "Invalid Parameter, Insert: File does not exist.");
            }

            FileStream stream = File.OpenRead(fileName);
            this.AddStream(row, column, stream);
            stream.Close();

            return this.Count - 1;
        }

        public int AddStreamSized(int row, int column, Stream stream, int widthScale, int heightScale)
        {
            this.owner.AddPicture(row, column, stream, widthScale, heightScale);

            return this.Count - 1;
        }

        public int AddFileSized(int row, int column, string fileName, int widthScale, int heightScale)
        {
            if (!File.Exists(fileName))
            {
                throw new FormulaException(ErrorCode.InvalidParameter, "Invalid Parameter, InsertFromFile: File does not exist.");
            }

            FileStream stream = File.OpenRead(fileName);
            this.AddStreamSized(row, column, stream, widthScale, heightScale);
            stream.Close();

            return this.Count - 1;
        }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the ArrayList.
        /// </summary>
        public PictureElement GetPicture(int index)
        {
            return (PictureElement)this.InnerList[index];
        }

        public void RemoveAll()
        {
            for (int index = 0; index < this.InnerList.Count; index++)
            {
                // The post-decrement pairs with the loop's increment, so index stays at 0 and
                // every pass takes the first picture. The loop ends only once the owner's RemoveShape call
                // has taken that picture out of InnerList. If a picture stayed in the list, the
                // same one would be handed over again.
                PictureElement picture = (PictureElement)this.InnerList[index--];

                this.owner.RemoveShape(picture);
            }
        }

        /// <summary>
        /// Goes through the owner rather than InnerList, so this list changes only if the owner's
        /// removal changes it.
        /// </summary>
        public void RemovePictureAt(int index)
        {
            PictureElement picture = (PictureElement)this.InnerList[index];

            this.owner.RemoveShape(picture);
        }

        /// <summary>
        /// Adds without telling the owner; the returned index is the position just filled.
        /// </summary>
        internal int AppendPicture(PictureElement picture)
        {
            this.InnerList.Add(picture);
            return this.Count - 1;
        }

        /// <summary>
        /// ArrayList.Remove takes out only the first occurrence and does nothing when the picture
        /// is absent.
        /// </summary>
        internal void RemovePicture(PictureElement picture)
        {
            this.InnerList.Remove(picture);
        }

        // The binders, readers and exporters reach the methods above under these names as well.
        internal void AddPictureFromFile(int row, int column, string fileName) { this.AddFile(row, column, fileName); }
        internal void AddPictureFromStream(int row, int column, Stream stream, int widthScale, int heightScale) { this.AddStreamSized(row, column, stream, widthScale, heightScale); }
        internal void AddPicture(PictureElement picture) { this.AppendPicture(picture); }
    }
}

namespace Spreadsheet.References
{
    /// <summary>
    /// Turns an A1-style cell reference into zero-based numbers: leading letters give the column,
    /// digits give the row.
    /// </summary>
    internal class ReferenceHelper
    {
        /// <summary>
        /// Parses everything from the first digit on, so "B12" and "$B$12" both give 11. Without a
        /// digit the result is -1, and characters after the digits, as in "A1B", make
        /// Convert.ToInt32 throw FormatException.
        /// </summary>
        public static int GetRowIndex(string reference)
        {
            for (int index = 0; index < reference.Length; index++)
            {
                char character = reference[index];

                if (character >= '0' && character <= '9')
                {
                    return Convert.ToInt32(reference.Substring(index)) - 1;
                }
            }

            return -1;
        }

        /// <summary>
        /// Reads the leading run of uppercase A–Z as a base-26 number with A as 1: "Z" gives 26-1 =
        /// 25, "AA" gives 1*26+1-1 = 26, and "AB" gives 27. A lowercase letter or leading '$' stops
        /// the loop at once and gives -1.
        /// </summary>
        public static int GetColumnIndex(string reference)
        {
            int column = 0;

            for (int index = 0; index < reference.Length; index++)
            {
                char character = reference[index];

                if (character < 'A' || character > 'Z')
                {
                    break;
                }

                column = column * 26 + character - 'A' + 1;
            }

            return column - 1;
        }
    }
}

namespace Spreadsheet.Columns
{
    using App.Formatting2;
    using Runtime2;

    /// <summary>
    /// Describes a run of columns from startIndex to endIndex, with a format made on first use.
    /// </summary>
    [ComVisible(true)]
    public class ColumnInfo
    {
        private int startIndex;
        private int endIndex;
        private CellFormat style;
        internal Workbook2 group;
        private bool isHidden;

        internal ColumnInfo(int startIndex, int endIndex, Workbook2 group, bool isHidden)
        {
            this.startIndex = startIndex;
            this.endIndex = endIndex;
            this.group = group;
            this.isHidden = isHidden;
        }

        internal bool IsHidden()
        {
            return this.isHidden;
        }

        public int GetStartIndex()
        {
            return this.startIndex;
        }

        public int GetEndIndex()
        {
            return this.endIndex;
        }

        internal void SetEndIndex(int value)
        {
            this.endIndex = value;
        }

        /// <summary>
        /// Makes the format on the first call from group and isHidden; PeekStyle returns the field
        /// without making one, so it can return null.
        /// </summary>
        public CellFormat GetStyle()
        {
            if (this.style == null)
            {
                this.style = new CellFormat(this.group, null, this.isHidden);
            }

            return this.style;
        }

        internal CellFormat PeekStyle()
        {
            return this.style;
        }

        internal void SetStyle(CellFormat value)
        {
            this.style = value;
        }

        /// <summary>
        /// When the other column has a format, it goes to CopyFrom on this column's own format
        /// object, made here if needed, so this column keeps its own object; otherwise this one's
        /// format is dropped. group and isHidden are not copied.
        /// </summary>
        internal void CopyFrom(ColumnInfo other)
        {
            if (other.style != null)
            {
                this.GetStyle().CopyFrom(other.GetStyle());
            }
            else
            {
                this.style = null;
            }

            this.endIndex = other.GetEndIndex();
            this.startIndex = other.startIndex;
        }
    }
}

namespace Sorting2
{
    using Geometry3;

    /// <summary>
    /// Orders Extent objects by ColumnStart alone; equal starts compare as 0, so an unstable sort
    /// such as ArrayList.Sort may reorder them, and objects that are not Extent make the cast
    /// throw.
    /// </summary>
    internal class KeyComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            Extent first = (Extent)x;

            Extent second = (Extent)y;

            if (first.ColumnStart > second.ColumnStart)
            {
                return 1;
            }

            if (first.ColumnStart < second.ColumnStart)
            {
                return -1;
            }

            return 0;
        }
    }
}

namespace Markup
{
    using NamedValues2;
    using PairLists;

    /// <summary>
    /// Reads tag names and attribute values from the StreamReader given to SetReader, with current
    /// carrying the character that ended the last token for the next read method to check.
    /// </summary>
    internal class MarkupReader : NamedValueList
    {
        private StreamReader reader;
        private char current;
        private StringBuilder buffer;

        /// <summary>
        /// Unlike the style parsers, this set holds only true whitespace: tab, the line breaks and
        /// space.
        /// </summary>
        public static bool IsWhitespace(char value)
        {
            return "\t\r\n ".IndexOf(value) != -1;
        }

        /// <summary>
        /// Consumes characters up to the first non-whitespace one and returns it, so that character
        /// has already left the stream. Returns ' ' when the stream is already at its end, and the
        /// last whitespace read when only whitespace remains.
        /// </summary>
        public char SkipWhitespace()
        {
            char character = ' ';

            while (!this.IsAtEnd())
            {
                character = this.ReadChar();

                if (!MarkupReader.IsWhitespace(character))
                {
                    break;
                }
            }

            return character;
        }

        public bool IsAtEnd()
        {
            return this.reader.Peek() == -1;
        }

        public char ReadChar()
        {
            return (char)this.reader.Read();
        }

        /// <summary>
        /// Starts from current, which the caller must set to the tag's first character, and reads
        /// until whitespace, '=' or '&gt;', leaving that character in current; for current 'd' and
        /// "iv class" it returns "div" with current ' '.
        /// </summary>
        public string ReadTagName()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(this.current);

            while (!this.IsAtEnd())
            {
                char character = this.ReadChar();

                if (MarkupReader.IsWhitespace(character) || character == '=' || character == '>')
                {
                    this.current = character;
                    break;
                }

                builder.Append(character);
            }

            return builder.ToString().Trim();
        }

        /// <summary>
        /// Returns "" unless current is '='. A quoted value runs to the matching quote and keeps
        /// the other kind of quote inside; an unquoted value runs to whitespace or '&gt;', with '"'
        /// turned into '\''.
        /// </summary>
        public string ReadAttributeValue()
        {
            StringBuilder builder = new StringBuilder();

            if (this.current != '=')
            {
                return builder.ToString().Trim();
            }

            char character = this.ReadChar();

            if (character == '\'' || character == '"')
            {
                char quote = character;

                while (!this.IsAtEnd())
                {
                    character = this.ReadChar();

                    if (character == quote)
                    {
                        break;
                    }

                    builder.Append(character);
                }
            }
            else
            {
                builder.Append(character);

                while (!this.IsAtEnd())
                {
                    character = this.ReadChar();

                    if (MarkupReader.IsWhitespace(character))
                    {
                        break;
                    }

                    // A '>' ends the value and stays in current, returning before the whitespace
                    // skip so the end of the tag is not consumed.
                    if (character == '>')
                    {
                        this.current = character;
                        return builder.ToString().Trim();
                    }

                    if (character == '"')
                    {
                        builder.Append('\'');
                    }
                    else
                    {
                        builder.Append(character);
                    }
                }
            }

            // Moves current to the next non-whitespace character; for "='a b' >" the value is "a
            // b" and current becomes '>'.
            this.current = this.SkipWhitespace();

            return builder.ToString().Trim();
        }

        public void AddAttribute(string name, string value)
        {
            NameValuePair pair = new NameValuePair(name, value);
            this.Add(pair);
        }

        public StringBuilder GetBuffer()
        {
            return this.buffer;
        }

        public StreamReader GetReader()
        {
            return this.reader;
        }

        public void SetReader(StreamReader value)
        {
            this.reader = value;
        }

        public char GetCurrent()
        {
            return this.current;
        }

        public void SetCurrent(char value)
        {
            this.current = value;
        }

        public MarkupReader() : base()
        {
            this.buffer = new StringBuilder();
        }
    }
}

namespace Layout2
{
    /// <summary>
    /// Two flags, exposed as internal fields with no accessors, that start true.
    /// </summary>
    internal class LayoutFlags
    {
        internal bool isVisible;
        internal bool isEnabled;

        internal LayoutFlags() : base()
        {
            this.isVisible = true;
            this.isEnabled = true;
        }
    }
}
