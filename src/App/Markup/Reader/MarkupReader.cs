/*
 * Reads a slide markup stream into a list of ConfigEntry objects, one for each non-empty cSld
 * element in the slide namespace directly under the root. ReadDoc runs first: it registers the
 * namespace strings in the reader's name table and checks the root element. Each matching element
 * then goes to ReadShape, which reads its attributes and hands spPr children to
 * ReadShapeAttributes. ParseBoolean and ParseScaledDouble turn attribute text into flags and
 * numbers, and rejected shape names or boolean text throw FormulaException.
 */
using System;
using System.Xml;
using System.Collections;
using App.Markup.Model;
using Codes3;
using Converters2;
using Errors2;
using Markup2;

namespace App.Markup.Reader
{
    internal partial class MarkupReader
    {
        /// <summary>
        /// ReadDoc atomizes this string through the reader's name table, so it can be compared to
        /// NamespaceURI by reference.
        /// </summary>
        private string _sldNamespace;

        private string _mainNamespace;

        private string _rNamespace;

        public MarkupReader()
        { }

        [Flag(true)]
        internal ArrayList ReadEntries(XmlTextReader tr)
        {
            // Must run before the loop, because it sets the namespace field compared below and
            // throws if the root is not the expected slide element.
            ReadDoc(tr);

            // An empty root yields null rather than a list. A root with no matching children
            // yields an empty list.
            if (tr.IsEmptyElement)
                return null;

            ArrayList entries = new ArrayList();
            tr.Read();
            while (tr.NodeType != XmlNodeType.EndElement)
            {
                tr.MoveToContent();
                // The reference comparison works because the reader returns namespace URIs from
                // the same name table that ReadDoc added to.
                if ((tr.NodeType == XmlNodeType.Element) && object.ReferenceEquals(tr.NamespaceURI, _sldNamespace)
                    && (tr.LocalName == "cSld") && !tr.IsEmptyElement)
                {
                    ConfigEntry entry = ReadShape(tr);
                    entries.Add(entry);
                }
                else
                    tr.Skip();
            }

            return entries;
        }

        [Flag(true)]
        private ConfigEntry ReadShape(XmlTextReader tr)
        {
            ConfigEntry thisShape = new ConfigEntry();

            if (tr.HasAttributes)
            {
                while(tr.MoveToNextAttribute())
                {
                    // Attributes are read in document order, so SetName can throw before later
                    // attributes are seen. The hidden attribute sets enabled to false only when
                    // its value equals _SLIDEFLAGSDELIMITOR, and to true for any other value.
                    if(tr.LocalName == "id")
                        thisShape.SetName(tr.Value);
                    else
                        if(tr.LocalName == "shapeName")
                        thisShape.parameters = tr.Value;
                    else
                        if(tr.LocalName == "hidden")
                    {
                        bool status = (tr.Value == _SLIDEFLAGSDELIMITOR)? false: true;
                        thisShape.enabled = status;
                    }
                }
                // Returns from the last attribute to the element, so that Read moves into its
                // children.
                tr.MoveToElement();
            }
            tr.Read();

            while(tr.NodeType != XmlNodeType.EndElement)
            {
                tr.MoveToContent();
                // spPr is read after the element's attributes, so a flipX value there overwrites
                // the enabled flag set from hidden.
                if(tr.LocalName == "spPr")
                    ReadShapeAttributes(tr, thisShape);
                else
                    if(tr.LocalName == "pic")
                {
                    // The attribute is fetched before Skip moves the reader past the element. Its
                    // value must be one that ParseBoolean accepts, or the read throws.
                    string pict = tr.GetAttribute("r:embed");
                    tr.Skip();
                    if(pict != null)
                        thisShape.hasSchedule = ParseBoolean(pict);
                }
                else
                    tr.Skip();
            }
            // Consumes the closing tag, so the caller's loop resumes at the next sibling.
            tr.ReadEndElement();

            return thisShape;
        }

        [Flag(true)]
        private void ReadShapeAttributes(XmlTextReader tr, ConfigEntry shape)
        {
            if(tr.HasAttributes)
            {
                while(tr.MoveToNextAttribute())
                {
                    // Each recognized attribute overwrites one field. Numeric ones go through
                    // ParseScaledDouble, so an unparsable value becomes 0, which ApplyTo then
                    // ignores.
                    if(tr.LocalName == "x")
                        shape.source = tr.Value;
                    else
                        if(tr.LocalName == "y")
                        shape.target = tr.Value;
                    else
                        if(tr.LocalName == "cx")
                        shape.gain = ParseScaledDouble(tr.Value);
                    else
                        if(tr.LocalName == "cy")
                        shape.pitch = ParseScaledDouble(tr.Value);
                    else
                        if(tr.LocalName == "shadow")
                        shape.pan = ParseScaledDouble(tr.Value);
                    else
                        if(tr.LocalName == "animated")
                        shape.speed = ParseScaledDouble(tr.Value);
                    else
                        if(tr.LocalName == "animMX")
                        shape.delay = ParseScaledDouble(tr.Value);
                    else
                        if(tr.LocalName == "animMY")
                        shape.offset = ParseScaledDouble(tr.Value);
                    else
                        if(tr.LocalName == "flipX")
                        shape.enabled = ParseBoolean(tr.Value);
                    else
                        if(tr.LocalName == "flipY")
                        shape.muted = ParseBoolean(tr.Value);
                    else
                        if(tr.LocalName == "animated1")
                        shape.loop = ParseBoolean(tr.Value);
                }
                tr.MoveToElement();
            }

            // Moves past the whole spPr element and any children, leaving the reader at the next
            // sibling for ReadShape's loop.
            tr.Skip();
        }

        /// <summary>
        /// Converts the string as read from the attributes into its bool
        /// equivalent
        /// </summary>
        /// <param name="data">String as read from the document</param>
        /// <returns>Bool value of input</returns>
        internal static bool ParseBoolean(string data)
        {
            // Only the on/off forms are compared case-insensitively. "true" and "false" must be
            // lowercase, so "True" reaches the throw.
            if ((data == "0") || (data.ToLower() == "off"))
                return false;
            else
                if ((data == "1") || (data.ToLower() == "on"))
                return true;
            else
                if (data == "true")
                return true;
            else
                if (data == "false")
                return false;
            else
                throw new FormulaException(ErrorCode.ConvLib, "Unexpected boolean " + data);
        }

        /// <summary>
        /// Converts the string read from the attributes to a double, scaling it
        /// according to its suffix
        /// </summary>
        internal static double ParseScaledDouble(string data)
        {
            // Stays 0.0 when parsing fails, because the catch below discards the exception.
            double returnValue = 0.0;
            
            try
            {
                if (data.EndsWith(_PERCENT))
                {
                    data = data.Substring(0,data.Length-1);
                    double value1 = EnumTextMapper.ParseDouble(data);
                    // With the _PERCENT suffix removed, the number is divided by 65536, so 131072
                    // gives 2.0.
                    returnValue =  value1/65536;
                }
                else
                    if(data.EndsWith(_POINT))
                {
                    data = data.Substring(0,data.Length-1);
                    double value2 = EnumTextMapper.ParseDouble(data);
                    // With the _POINT suffix removed, the number is scaled by 0.01, so 250 gives
                    // 2.5.
                    returnValue = value2 * .01;
                }
                else
                    returnValue = EnumTextMapper.ParseDouble(data);
            }
            catch
            {}

            return returnValue;
        }

        /// <summary>
        /// Sets up the namespaces and checks the root element of the document
        /// </summary>
        /// <param name="tr">XML document reader</param>
        private void ReadDoc(XmlTextReader tr)
        {
            // A null resolver keeps the reader from fetching external entities or DTDs.
            tr.XmlResolver = null;
            tr.WhitespaceHandling = WhitespaceHandling.Significant;
            XmlNameTable tableOfNames = tr.NameTable;

            // Add returns the atomized instance, which ReadEntries later compares by reference.
            _sldNamespace = tableOfNames.Add(_SLIDENAMESPACE);
            _mainNamespace = tableOfNames.Add(_DRAWINGNAMESPACE);
            _rNamespace = tableOfNames.Add(_RELATIONSHIPNAMESPACE);

            tr.MoveToContent();
            // Only the first content node is checked. A document whose root has a different local
            // name is rejected before any entries are read.
            if ((tr.NodeType != XmlNodeType.Element) || (tr.LocalName != _SLIDEROOTELEMENT))
                 throw new FormulaException(ErrorCode.ConvLib, "Invalid slide.xml file");
        }
    }
}
