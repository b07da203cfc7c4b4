/*
 * Reads values out of an XML spreadsheet document into model objects: document properties, image
 * part definitions with their style geometry and source streams, workbook and sheet view settings,
 * a selection range and typed custom values. Element names are compared with strings from
 * FeatureFlags.atbh. In three methods this goes through a string-to-index dictionary, which is
 * built on first use and kept in a static field of LookupCache2.LookupCache2, and then a switch on
 * the index. Image reading nests: ReadPartDefinitions calls ApplyImageStyle and ReadImageSource,
 * and ReadImageSource calls IsWithinBaseFolder and ReadImageOptions. Measurement strings go
 * through ToPixels and its sibling parsers, and custom value names go through DecodeXmlName.
 */
namespace Spreadsheet.Xml
{
	using Config2;
	using Imaging4;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Xml;
	using yg;
	
	class XmlImporter
	{
        /// <summary>
        /// Walks the element children of every group node and dispatches on each child's local
        /// name. Names not in the table are skipped, and non-element children such as text or
        /// comments are ignored. Every recognized name except the last passes the element's inner
        /// text unchanged to a setter on properties.
        /// </summary>
        public static void ApplyCellValues(XmlNodeList groups, Metadata3.PropertyBag properties)
        {
            for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
            {
                XmlElement group = (XmlElement)groups[groupIndex];
                XmlNodeList children = group.ChildNodes;
                for (int childIndex = 0; childIndex < children.Count; childIndex++)
                {
                    object child = children[childIndex];
                    if (child is XmlElement)
                    {
                        XmlElement element = (XmlElement)child;
                        string text = element.InnerText;
                        string name = element.LocalName;
                        if (name != null)
                        {
                            // The name table is built once and cached in a static field, so later
                            // calls reuse it. A continue inside the switch resumes the child loop,
                            // so only index 7 falls through to the SetSlot line after the switch.
                            if (LookupCache2.LookupCache2.ilg == null)
                            {
                                var indexes = new Dictionary<string, int>(8);
                                indexes.Add(FeatureFlags.atbh(191836), 0);
                                indexes.Add(FeatureFlags.atbh(191854), 1);
                                indexes.Add(FeatureFlags.atbh(191878), 2);
                                indexes.Add(FeatureFlags.atbh(191898), 3);
                                indexes.Add(FeatureFlags.atbh(191924), 4);
                                indexes.Add(FeatureFlags.atbh(191944), 5);
                                indexes.Add(FeatureFlags.atbh(191962), 6);
                                indexes.Add(FeatureFlags.atbh(191980), 7);
                                LookupCache2.LookupCache2.ilg = indexes;
                            }
                            int index;
                            if (LookupCache2.LookupCache2.ilg.TryGetValue(name, out index))
                            {
                                switch (index)
                                {
                                    case 0:
                                        properties.SetTag(text);
                                        continue;
                                    case 1:
                                        properties.SetTitle(text);
                                        continue;
                                    case 2:
                                        properties.SetVersion(text);
                                        continue;
                                    case 3:
                                        properties.SetOwner(text);
                                        continue;
                                    case 4:
                                        properties.SetCategory(text);
                                        continue;
                                    case 5:
                                        properties.SetStatus(text);
                                        continue;
                                    case 6:
                                        properties.SetComment(text);
                                        continue;
                                    case 7:
                                        break;
                                    default:
                                        continue;
                                }
                                properties.SetSlot((int)(System.Convert.ToDouble(text) + 0.01));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one ImageDescriptor per matching child element of each group and stores it in
        /// images under its label. The label comes from one attribute, the geometry from a style
        /// attribute and the data from the element's children. Hashtable.Add throws on a duplicate
        /// key, so two images with the same label stop the import with an ArgumentException.
        /// </summary>
        public static void ReadPartDefinitions(XmlNodeList groups, Hashtable images, string basePath, aty.DocumentModel model)
        {
            for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
            {
                XmlElement group = (XmlElement)groups[groupIndex];
                XmlNodeList children = group.ChildNodes;
                for (int childIndex = 0; childIndex < children.Count; childIndex++)
                {
                    object child = children[childIndex];
                    if (child is XmlElement)
                    {
                        XmlElement element = (XmlElement)child;
                        string name = element.LocalName;
                        // Only elements whose local name passes both string checks become images;
                        // other siblings are ignored.
                        if (name != null && !(name == FeatureFlags.atbh(191998)) && name == FeatureFlags.atbh(192020))
                        {
                            ImageDescriptor image = new ImageDescriptor();
                            image.SetLabel(element.GetAttribute(FeatureFlags.atbh(192034)));
                            // basePath is handed to SetExtension before ReadImageSource runs, and
                            // ReadImageSource prepends the same basePath to each source attribute.
                            image.SetExtension(basePath);
                            ApplyImageStyle(element.GetAttribute(FeatureFlags.atbh(192042)), image);
                            ReadImageSource(element.ChildNodes, image, basePath, model);
                            images.Add(image.GetLabel(), image);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses a style string of semicolon-separated name:value declarations. Each name goes
        /// through StripUnits before the lookup. Values for indexes 1 to 4 are converted with
        /// ToPixels into left, top, width and height, while indexes 0, 5 and 6 and unknown names
        /// are accepted but ignored. A later declaration with the same name overwrites an earlier
        /// one.
        /// </summary>
        private static void ApplyImageStyle(string style, ImageDescriptor image)
        {
            char[] separators = new char[1];
            separators[0] = ';';
            string[] declarations = style.Split(separators);
            foreach (string declaration in declarations)
            {
                char[] pairSeparators = new char[1];
                pairSeparators[0] = ':';
                string[] parts = declaration.Split(pairSeparators);
                string key = StripUnits(parts[0]);
                if (key != null)
                {
                    if (LookupCache2.LookupCache2.ilh == null)
                    {
                        var indexes = new Dictionary<string, int>(7);
                        indexes.Add(FeatureFlags.atbh(192056), 0);
                        indexes.Add(FeatureFlags.atbh(192076), 1);
                        indexes.Add(FeatureFlags.atbh(192102), 2);
                        indexes.Add(FeatureFlags.atbh(192126), 3);
                        indexes.Add(FeatureFlags.atbh(192140), 4);
                        indexes.Add(FeatureFlags.atbh(192156), 5);
                        indexes.Add(FeatureFlags.atbh(192174), 6);
                        LookupCache2.LookupCache2.ilh = indexes;
                    }
                    int index;
                    if (LookupCache2.LookupCache2.ilh.TryGetValue(key, out index))
                    {
                        switch (index)
                        {
                            case 0:
                                continue;
                            case 5:
                                continue;
                            case 6:
                                continue;
                            case 1:
                                image.SetLeft(ToPixels(parts[1]));
                                continue;
                            case 2:
                                image.SetTop(ToPixels(parts[1]));
                                continue;
                            case 3:
                                image.SetWidth(ToPixels(parts[1]));
                                continue;
                            case 4:
                                break;
                            default:
                                continue;
                        }
                        // Reached only from index 4, the one case that leaves the switch with
                        // break instead of continue.
                        image.SetHeight(ToPixels(parts[1]));
                    }
                }
            }
        }
        /// <summary>
        /// Scans child elements for two names. One carries the source attribute and loads the image
        /// data; the other holds option elements, which are handed to ReadImageOptions. The source
        /// path is basePath joined directly to the attribute text with no separator added, so a
        /// folder basePath needs its own trailing separator for the result to point inside that
        /// folder.
        /// </summary>
        private static void ReadImageSource(XmlNodeList nodes, ImageDescriptor image, string basePath, aty.DocumentModel model)
        {
            for (int nodeIndex = 0; nodeIndex < nodes.Count; nodeIndex++)
            {
                object node = nodes[nodeIndex];
                if (node is XmlElement)
                {
                    XmlElement element = (XmlElement)node;
                    string name = element.LocalName;
                    if (name != null)
                        if (!(name == FeatureFlags.atbh(192198)))
                        {
                            if (name == FeatureFlags.atbh(192220))
                                ReadImageOptions(element.ChildNodes, image);
                        }
                        else
                        {
                            string source = element.GetAttribute(FeatureFlags.atbh(192244));
                            image.SetPath(basePath + source);
                            // Data is loaded only when the combined path resolves inside the base
                            // folder. A path that escapes it, such as basePath C:\docs\ with
                            // source ..\x.png resolving to C:\x.png, leaves the image without data
                            // and raises no error.
                            if (IsWithinBaseFolder(basePath, image.GetPath()))
                            {
                                // A file that exists on disk is opened directly. Otherwise the
                                // document model is asked for a stream by source name and path,
                                // and a null result leaves the image without data. The opened
                                // stream is handed to the image and is not closed here.
                                if (!File.Exists(image.GetPath()))
                                {
                                    Stream stream = model.OpenStream(ref source, image.GetPath());
                                    if (stream != null)
                                        image.SetData(stream);
                                }
                                else
                                {
                                    FileStream file = File.OpenRead(image.GetPath());
                                    image.SetData(file);
                                }
                            }
                        }
                }
            }
        }
        /// <summary>
        /// Resolves both paths to full form and reports whether path begins with the base folder,
        /// compared case-insensitively. A null or empty basePath means the current directory. A
        /// basePath not ending in a separator is replaced by its directory, so C:\docs\book.xml
        /// gives C:\docs\. The trailing separator added afterwards stops C:\docs2\a.png from
        /// matching C:\docs. Any exception from path resolution, such as invalid characters, yields
        /// false.
        /// </summary>
        private static bool IsWithinBaseFolder(string basePath, string path)
        {
            try
            {
                string separator = Path.DirectorySeparatorChar.ToString();
                string baseFolder;
                if (string.IsNullOrEmpty(basePath))
                    baseFolder = Directory.GetCurrentDirectory();
                else
                {
                    baseFolder = Path.GetFullPath(basePath);
                    if (!baseFolder.EndsWith(separator))
                        baseFolder = Path.GetDirectoryName(baseFolder) ?? baseFolder;
                }
                if (!baseFolder.EndsWith(separator))
                    baseFolder += separator;
                string fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Reads the option elements of an image. The first name sets Horizontal mode, and the
        /// second sets Vertical only when the mode is not already Horizontal, so once Horizontal is
        /// set it is never changed back. Two names carry Boolean text for visibility and the
        /// enabled state. Boolean.Parse accepts only true or false, in any letter case, and throws
        /// otherwise. Two more names, and any unknown names, are ignored.
        /// </summary>
        private static void ReadImageOptions(XmlNodeList nodes, ImageDescriptor image)
        {
            for (int nodeIndex = 0; nodeIndex < nodes.Count; nodeIndex++)
            {
                object node = nodes[nodeIndex];
                if (node is XmlElement)
                {
                    XmlElement element = (XmlElement)node;
                    string name = element.LocalName;
                    if (name != null)
                    {
                        if (LookupCache2.LookupCache2.ili == null)
                        {
                            var indexes = new Dictionary<string, int>(6);
                            indexes.Add(FeatureFlags.atbh(192254), 0);
                            indexes.Add(FeatureFlags.atbh(192284), 1);
                            indexes.Add(FeatureFlags.atbh(192314), 2);
                            indexes.Add(FeatureFlags.atbh(192330), 3);
                            indexes.Add(FeatureFlags.atbh(192356), 4);
                            indexes.Add(FeatureFlags.atbh(192364), 5);
                            LookupCache2.LookupCache2.ili = indexes;
                        }
                        int index;
                        if (LookupCache2.LookupCache2.ili.TryGetValue(name, out index))
                        {
                            switch (index)
                            {
                                case 4:
                                    continue;
                                case 5:
                                    continue;
                                case 0:
                                    image.SetMode(Direction.Horizontal);
                                    continue;
                                case 1:
                                    if (image.GetMode() == Direction.Horizontal)
                                    {
                                        continue;
                                    }
                                    image.SetMode(Direction.Vertical);
                                    continue;
                                case 2:
                                    image.SetIsVisible(Boolean.Parse(element.InnerText));
                                    continue;
                                case 3:
                                    break;
                                default:
                                    continue;
                            }
                            // Reached only from index 3, whose case breaks out of the switch.
                            image.SetIsEnabled(Boolean.Parse(element.InnerText));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Converts a measurement string to an integer using the first of three markers found in
        /// its lowercased text. The last two characters are then cut from the original text before
        /// parsing, which removes the marker only when it is a two-character suffix. The first
        /// marker scales by 96/72 and adds 0.005 before truncating, so 12 gives 16. The second
        /// scales by 96, so 1.5 gives 144. The third only truncates, and text with no marker is
        /// parsed whole and truncated, so "7.9" gives 7.
        /// </summary>
        public static int ToPixels(string value)
        {
            if (value.ToLower().IndexOf(FeatureFlags.atbh(192384)) > -1)
                return (int)(Double.Parse(value.Substring(0, value.Length - 2)) * 96.0 / 72.0 + 0.005);
            if (value.ToLower().IndexOf(FeatureFlags.atbh(192392)) > -1)
                return (int)(Double.Parse(value.Substring(0, value.Length - 2)) * 96.0);
            if (value.ToLower().IndexOf(FeatureFlags.atbh(192400)) > -1)
                return (int)Double.Parse(value.Substring(0, value.Length - 2));
            return (int)Double.Parse(value);
        }
        /// <summary>
        /// Same suffix rule as ToPixels but with one marker and no scaling; the double is returned
        /// without truncation.
        /// </summary>
        public static double ParseDoubleWithUnit(string value)
        {
            if (value.ToLower().IndexOf(FeatureFlags.atbh(192408)) > -1)
                return Double.Parse(value.Substring(0, value.Length - 2));
            return Double.Parse(value);
        }
        /// <summary>
        /// Like ParseDoubleWithUnit but truncates toward zero, so -2.7 becomes -2.
        /// </summary>
        public static int ParseIntWithUnit(string value)
        {
            if (value.ToLower().IndexOf(FeatureFlags.atbh(192416)) > -1)
                return (int)Double.Parse(value.Substring(0, value.Length - 2));
            return (int)Double.Parse(value);
        }
        /// <summary>
        /// Replaces two strings in the font value with the same replacement string that StripUnits
        /// uses. If the result then contains more than one comma-separated name, only the text
        /// before the first comma is kept, so "A, B" becomes "A". The chosen name is not trimmed.
        /// </summary>
        public static void ReadFontFamily(string value, App.Formatting2.CellFormat format)
        {
            value = value.Replace(FeatureFlags.atbh(192424), FeatureFlags.atbh(92534)).Replace(FeatureFlags.atbh(192430), FeatureFlags.atbh(92534));
            char[] separators = new char[1];
            separators[0] = ',';
            string[] names = value.Split(separators);
            if (names.Length > 1)
            {
                format.SetFontName(names[0]);
                return;
            }
            format.SetFontName(value);
        }
        /// <summary>
        /// Replaces four strings with one common replacement, one after another, so text produced
        /// by an earlier replacement can be matched by a later one.
        /// </summary>
        public static string StripUnits(string value) => value.Replace(FeatureFlags.atbh(192436), FeatureFlags.atbh(92534)).Replace(FeatureFlags.atbh(192442), FeatureFlags.atbh(92534)).Replace(FeatureFlags.atbh(192448), FeatureFlags.atbh(92534)).Replace(FeatureFlags.atbh(192454), FeatureFlags.atbh(92534));
        /// <summary>
        /// Each of three workbook settings is set to true only when its tag occurs nowhere in the
        /// document, and to false when the tag occurs at least once; GetElementsByTagName searches
        /// the whole tree.
        /// </summary>
        public static void ApplyDocumentFlags(XmlDocument document, Metadata7.Workbook2 workbook)
        {
            XmlNodeList firstNodes = document.GetElementsByTagName(FeatureFlags.atbh(192460));
            workbook.GetSettings().qre(firstNodes.Count <= 0);
            XmlNodeList secondNodes = document.GetElementsByTagName(FeatureFlags.atbh(192500));
            workbook.GetSettings().SetShowHorizontalScrollBar(secondNodes.Count <= 0);
            XmlNodeList thirdNodes = document.GetElementsByTagName(FeatureFlags.atbh(192554));
            workbook.GetSettings().qrk(thirdNodes.Count <= 0);
        }
        /// <summary>
        /// For every options element found anywhere in the document, applies the settings it
        /// contains to the handler's sheet. Each lookup searches all descendants of the element,
        /// and only the first match is read. A setting whose tag is missing keeps its previous
        /// value, except the first flag, which is set to true when its tag is absent. Later options
        /// elements overwrite values from earlier ones on the same sheet.
        /// </summary>
        public static void ReadSheetSettings(XmlDocument document, Spreadsheet6.SheetCommandHandler handler)
        {
            XmlNodeList options = document.GetElementsByTagName(FeatureFlags.atbh(192604));
            if (options.Count > 0)
            {
                for (int optionIndex = 0; optionIndex < options.Count; optionIndex++)
                {
                    XmlElement option = (XmlElement)options[optionIndex];
                    XmlNodeList bit1Nodes = option.GetElementsByTagName(FeatureFlags.atbh(192644));
                    if (bit1Nodes.Count > 0)
                        handler.GetSheet().SetBit1(false);
                    else
                        handler.GetSheet().SetBit1(true);
                    XmlNodeList offsetXNodes = option.GetElementsByTagName(FeatureFlags.atbh(192694));
                    if (offsetXNodes.Count > 0)
                        handler.GetSheet().SetOffsetX(Convert.ToInt32(App.Xml.XmlHelper.GetInnerText(offsetXNodes[0])));
                    XmlNodeList offsetYNodes = option.GetElementsByTagName(FeatureFlags.atbh(192728));
                    if (offsetYNodes.Count > 0)
                        handler.GetSheet().SetOffsetY(Convert.ToInt32(App.Xml.XmlHelper.GetInnerText(offsetYNodes[0])));
                    XmlNodeList selectionNodes = option.GetElementsByTagName(FeatureFlags.atbh(192770));
                    // ReadSelection receives the whole options element rather than the matched
                    // node, and searches it again for its own four tags.
                    if (selectionNodes.Count > 0)
                        ReadSelection(option, handler.GetSheet());
                    XmlNodeList heightNodes = option.GetElementsByTagName(FeatureFlags.atbh(192800));
                    double height;
                    if (heightNodes.Count > 0)
                    {
                        // The stored number is divided by 15 and then scaled by PointsPerInch /
                        // PixelsPerInch to give the row height, so 300 becomes 20 before that
                        // scaling.
                        height = (System.Convert.ToDouble(App.Xml.XmlHelper.GetInnerText(heightNodes[0])) / 15.0);
                        handler.GetSheet().SheetData().RowHeight(height * Styling2.CssValues.PointsPerInch / Styling2.CssValues.PixelsPerInch);
                    }
                    XmlNodeList sizeNodes = option.GetElementsByTagName(FeatureFlags.atbh(192874));
                    // The reference size may be set twice: once here as an Int16, and again below
                    // from a scale element when the landscape tag is present. In that case the
                    // later value replaces this one.
                    if (sizeNodes.Count > 0)
                        handler.GetSheet().SetReferenceSize(System.Convert.ToInt16(sizeNodes[0].InnerText));
                    XmlNodeList tabColorNodes = option.GetElementsByTagName(FeatureFlags.atbh(192890));
                    int tabColorIndex;
                    if (tabColorNodes.Count > 0)
                    {
                        tabColorIndex = Convert.ToInt32(App.Xml.XmlHelper.GetInnerText(tabColorNodes[0]));
                        handler.GetSheet().SetTabColorIndex(tabColorIndex);
                    }
                    XmlNodeList bit2Nodes = option.GetElementsByTagName(FeatureFlags.atbh(192924));
                    // Bit2 is only ever cleared here; when the tag is absent, it keeps the value
                    // the sheet already had.
                    if (bit2Nodes.Count > 0)
                        handler.GetSheet().SetBit2(false);
                    XmlNodeList visibilityNodes = option.GetElementsByTagName(FeatureFlags.atbh(192972));
                    string key;
                    if (visibilityNodes.Count > 0)
                    {
                        key = App.Xml.XmlHelper.GetInnerText(visibilityNodes[0]);
                        // The sheet becomes hidden when the text equals either of two exact
                        // strings, compared case-sensitively, and visible for any other text,
                        // including empty text.
                        if (!key.Equals(FeatureFlags.atbh(192994)) && !key.Equals(FeatureFlags.atbh(193020)))
                            handler.GetSheet().SetVisible(true);
                        else
                            handler.GetSheet().SetVisible(false);
                    }
                    XmlNodeList landscapeNodes = option.GetElementsByTagName(FeatureFlags.atbh(193054));
                    // Portrait is never set here; without the tag, the landscape setting is left
                    // unchanged.
                    if (landscapeNodes.Count > 0)
                    {
                        handler.GetSheet().SetLandscape(true);
                        XmlNodeList scaleNodes = option.GetElementsByTagName(FeatureFlags.atbh(193096));
                        if (scaleNodes.Count > 0)
                            handler.GetSheet().SetReferenceSize(System.Convert.ToInt32(App.Xml.XmlHelper.GetInnerText(scaleNodes[0])));
                    }
                }
            }
        }
		/// <summary>
		/// Reads four integers for the sheet's selection, each defaulting to 0 when its tag is
		/// absent. They are passed to SetSelectionRange in the order first, second, third, fourth,
		/// whatever order they were looked up in.
		/// </summary>
		private static void ReadSelection(XmlElement option, Spreadsheet3.Sheet sheet)
		{
			int first = 0;
			int second = 0;
			int third = 0;
			int fourth = 0;
			XmlNodeList thirdNodes = option.GetElementsByTagName(FeatureFlags.atbh(193130));
			if (thirdNodes.Count > 0)
				third = System.Convert.ToInt32(App.Xml.XmlHelper.GetInnerText(thirdNodes[0]));
			XmlNodeList firstNodes = option.GetElementsByTagName(FeatureFlags.atbh(193168));
			if (firstNodes.Count > 0)
				first = System.Convert.ToInt32(App.Xml.XmlHelper.GetInnerText(firstNodes[0]));
			XmlNodeList fourthNodes = option.GetElementsByTagName(FeatureFlags.atbh(193208));
			if (fourthNodes.Count > 0)
				fourth = System.Convert.ToInt32(App.Xml.XmlHelper.GetInnerText(fourthNodes[0]));
			XmlNodeList secondNodes = option.GetElementsByTagName(FeatureFlags.atbh(193242));
			if (secondNodes.Count > 0)
				second = System.Convert.ToInt32(App.Xml.XmlHelper.GetInnerText(secondNodes[0]));
			sheet.SetSelectionRange(first, second, third, fourth);
		}
        /// <summary>
        /// Sends every element child of every group to SetCustomValue with its local name, inner
        /// text and type attribute. GetAttribute returns an empty string rather than null for a
        /// missing attribute, so such an element reaches SetCustomValue with an empty type.
        /// </summary>
        [Markup2.Flag(true)]
		public static void ReadCustomValues(XmlNodeList groups, Binding.ParameterSet parameters)
        {
            for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
            {
                XmlElement group = (XmlElement)groups[groupIndex];
                XmlNodeList children = group.ChildNodes;
                for (int childIndex = 0; childIndex < children.Count; childIndex++)
                {
                    object child = children[childIndex];
                    if (child is XmlElement)
                    {
                        XmlElement element = (XmlElement)child;
                        string type = element.GetAttribute(FeatureFlags.atbh(193288));
                        SetCustomValue(element.LocalName, element.InnerText, type, parameters);
                    }
                }
            }
        }
        [Markup2.Flag(true)]
        private static void SetCustomValue(string name, string value, string type, Binding.ParameterSet parameters)
        {
            name = DecodeXmlName(name);
            if (type != null)
            {
                double number;
                if (!(type == FeatureFlags.atbh(193302)))
                {
                    if (!(type == FeatureFlags.atbh(193328)))
                    {
                        if (!(type == FeatureFlags.atbh(193346)))
                        {
                            if (!(type == FeatureFlags.atbh(193360))) return;
                            parameters.SetText(name, value);
                            return;
                        }
                        number = System.Convert.ToDouble(value);
                        parameters.SetDecimal(name, number);
                        return;
                    }
                    parameters.SetFlag(name, value.Equals(FeatureFlags.atbh(193376)));
                    return;
                }
                string normalized = Styling2.CssValues.NormalizeSeparators(value);
                DateTime date = DateTime.Parse(normalized);
                parameters.SetDate(name, date);
                return;
            }
        }
        /// <summary>
        /// Drops the first two characters when the name starts with a particular string. It then
        /// turns each _xHHHH_ sequence, where HHHH is four hex digits, into the character with that
        /// code, so "Net_x0020_Total" becomes "Net Total". An underscore not followed by x, four
        /// hex digits and a closing underscore is copied as is, and scanning resumes at the next
        /// character.
        /// </summary>
        private static string DecodeXmlName(string name)
		{
			StringBuilder result = new StringBuilder();
			if (name.StartsWith(FeatureFlags.atbh(193382)))
				name = name.Substring(2);
			int length = name.Length;
			for (int position = 0; position < length; position++)
			{
				char current = name[position];
				// Checking position + 6 < length first keeps the closing underscore's index inside
				// the string before any of the seven characters is read.
				if (current == '_' && position + 6 < length && name[position + 1] == 'x' && name[position + 6] == '_')
				{
					bool isEscape = true;
					StringBuilder hex = new StringBuilder();
					for (int hexPosition = position + 2; hexPosition < position + 6; hexPosition++)
					{
						if (!IsHexDigit(name[hexPosition]))
						{
							isEscape = false;
							break;
						}
						hex.Append(name[hexPosition]);
					}
					if (isEscape)
					{
						result.Append((char)Convert.ToInt32(hex.ToString(), 16));
						// Together with the loop's own increment, this skips all seven characters
						// of the escape.
						position += 6;
						continue;
					}
				}
				result.Append(current);
			}
			return result.ToString();
		}
        /// <summary>
        /// Accepts only ASCII hex digits in either case; any other character, including other
        /// Unicode digits, is rejected.
        /// </summary>
        private static bool IsHexDigit(char value)
        {
            if (value >= '0' && value <= '9' || value >= 'a' && value <= 'f' || value >= 'A' && value <= 'F')
                return true;
            return false;
        }
    }
}
