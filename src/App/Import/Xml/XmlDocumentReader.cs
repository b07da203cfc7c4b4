/*
 * Reads header and footer definitions from XML into a WorkbookData, building code strings from the
 * markup. ReadStyleList stores the reader in a field and walks the children of the current
 * element, passing each matching child to ReadHeaderFooter. That method builds an
 * ExtensionHandler, adds it to workbook.Ranges and fills its four three-slot text arrays through
 * ReadSections. ReadSections sends section children to ReadSection and inline content to
 * ReadContent, which recurses into nested elements. The currentFormat field carries the last
 * applied CellFormat across these calls so AppendFormatChanges can emit only differences; it is
 * reset for each block and section.
 */
using System;
using System.Xml;
using aki;
using App.Conversion;
using App.Formatting2;
using Config2;
using aui;
using k;
using Markup2;
using Spreadsheet.Model;
using XmlTools;

namespace App.Import.Xml
{
	internal class XmlDocumentReader
	{
		#region private variables
		private WorkbookData workbook;
		/// <summary>
		/// Set by ReadStyleList, so that method must be the entry point before any private reader
		/// runs.
		/// </summary>
		private XmlTextReader reader;
		/// <summary>
		/// Format in effect at the current point in the text, compared with the next format
		/// element; null means no format.
		/// </summary>
		private CellFormat currentFormat;
		#endregion
		#region Constructors
		internal XmlDocumentReader(WorkbookData workbookData)
		{
			workbook = workbookData;
		}
		#endregion
		#region Methods

		[Flag(true)]
		internal void ReadStyleList(XmlTextReader xmlReader)
		{
			reader = xmlReader;
			// An empty element has no children, and Skip moves past it so the caller's loop can go
			// on.
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Skip();
				return;
			}
			// The loop runs while XmlHelper.WrapReader returns true. Each branch must consume its
			// element, by a reader method or Skip, so the reader advances.
			xmlReader.Read();
			while (XmlHelper.WrapReader(xmlReader))
			{
				string localName = xmlReader.LocalName;
				if (localName == FeatureFlags.atbh(621372))
					ReadHeaderFooter();
				else
					xmlReader.Skip();
			}

		}

		[Flag(true)]
		private void ReadHeaderFooter()
		{
			if (FeatureFlags.atbg(23500))
			{
				return;
			}
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}

			ExtensionHandler handler = new ExtensionHandler();

			// Unknown attributes are ignored. MoveToElement returns the reader to the element so
			// the Read below steps into its children.
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					string attributeName = reader.LocalName;
					if (attributeName == FeatureFlags.atbh(621398))
						handler.Name = reader.Value;
					else if (attributeName == FeatureFlags.atbh(621410))
						handler.PageLayoutName = reader.Value;
				}
				reader.MoveToElement();
			}
			// The key is the name attribute's value, or null when the attribute was absent.
			workbook.Ranges.Add(handler.Name, handler);

			reader.Read();
			while (XmlHelper.WrapReader(reader))
			{
				// Reset for each child so a format from one block does not carry into the next.
				currentFormat = null;
				string localName = reader.LocalName;
				if (localName == FeatureFlags.atbh(621446))
				{
					// Arrays are created once and reused if the same element repeats, so a later
					// block replaces only the slots it fills.
					if (handler.HeaderTexts == null)
						handler.HeaderTexts = new string[3];
					ReadSections(handler.HeaderTexts);
				}
				else if (localName == FeatureFlags.atbh(621462))
				{
					if (handler.EvenHeaderTexts == null)
						handler.EvenHeaderTexts = new string[3];
					// EvenHeaderShown and EvenFooterShown are set only from the second and fourth elements, and only
					// when ReadSections returns true. A later false result leaves an earlier true
					// value in place.
					if (ReadSections(handler.EvenHeaderTexts))
						handler.EvenHeaderShown = true;
				}
				else if (localName == FeatureFlags.atbh(621488))
				{
					if (handler.FooterTexts == null)
						handler.FooterTexts = new string[3];
					ReadSections(handler.FooterTexts);
				}
				else if (localName == FeatureFlags.atbh(621504))
				{
					if (handler.EvenFooterTexts == null)
						handler.EvenFooterTexts = new string[3];
					if (ReadSections(handler.EvenFooterTexts))
						handler.EvenFooterShown = true;
				}
			}
		}

		/// <summary>
		/// Reads one block into sections and returns its visibility. Visibility defaults to true
		/// and may be set by an attribute through bool.Parse, which throws on anything but true or
		/// false (any case). An empty element returns false.
		/// </summary>
		private bool ReadSections(string[] sections)
		{
			bool isVisible = false;
			System.Text.StringBuilder text = null;

			if (!FeatureFlags.atbg(23504))
			{
				isVisible = true;
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return false;
				}

				if (reader.HasAttributes)
				{
					while (reader.MoveToNextAttribute())
					{
						if (reader.LocalName == FeatureFlags.atbh(621530))
							isVisible = bool.Parse(reader.Value);
					}
					reader.MoveToElement();
				}
				text = new System.Text.StringBuilder();
				currentFormat = null;
				reader.Read();
			}

			// Three child kinds fill slots 0, 2 and 1 through ReadSection, and two others add
			// inline content to text.
			while (XmlHelper.WrapReader(reader))
			{
				string localName = reader.LocalName;
				if (localName == FeatureFlags.atbh(621548))
				{
					string id = null;
					if (reader.HasAttributes)
					{
						while (reader.MoveToNextAttribute())
						{
							if (reader.LocalName == FeatureFlags.atbh(621650))
								id = reader.Value;
						}
						reader.MoveToElement();
					}
					ReadContent(text);
				}
				else if (localName == FeatureFlags.atbh(621560))
					ReadContent(text);
				else if (localName == FeatureFlags.atbh(621566))
					ReadSection(sections, 0);
				else if (localName == FeatureFlags.atbh(621592))
					ReadSection(sections, 2);
				else if (localName == FeatureFlags.atbh(621620))
					ReadSection(sections, 1);
			}
			// Inline text gathered outside the three section elements goes to the middle slot and
			// replaces whatever ReadSection put there.
			if (text.Length != 0)
				sections[1] = text.ToString();
			return isVisible;
		}

		[Flag(true)]
		private void ReadSection(string[] sections, int index)
		{
			// Unlike ReadContent, the body runs only when this flag check returns true.
			if (FeatureFlags.atbg(23508))
			{
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}

				// Each section builds its own string, and the reset makes the first format element
				// compare against no format.
				System.Text.StringBuilder t = new System.Text.StringBuilder();
				currentFormat = null;
				reader.Read();
				while (XmlHelper.WrapReader(reader))
				{
					string localName = reader.LocalName;
					if (localName == FeatureFlags.atbh(621674))
					{
						string formatKey = null;
						if (reader.HasAttributes)
						{
							while (reader.MoveToNextAttribute())
							{
								if (reader.LocalName == FeatureFlags.atbh(621692))
									formatKey = reader.Value;
							}
							reader.MoveToElement();
						}
						CellFormat format = null;
						if (formatKey != null)
							format = (CellFormat)workbook.Drawings.aonr[formatKey];
						// Format codes are appended before the element's text, so the text that
						// follows carries the new format.
						AppendFormatChanges(currentFormat, format, t);
						currentFormat = format;
						ReadContent(t);
					}
					else if (localName == FeatureFlags.atbh(621686))
					{
						// A line feed separates a new line from anything already in t, so an empty
						// builder gets none. For example, lines "a" and "b" give "a\nb".
						if (t.Length != 0) t.Append('\n');
						ReadContent(t);
					}
				}
				if (t != null && t.Length != 0)
					sections[index] = t.ToString();
			}
		}

		[Flag(true)]
		private void ReadContent(System.Text.StringBuilder t)
		{
			if (FeatureFlags.atbg(23512))
			{
				return;
			}
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}

			reader.Read();
			// Reads nodes until this element's end tag, then ReadEndElement steps past it. Nested
			// elements recurse into the same builder.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				// Each whitespace-only node becomes a single space.
				if (reader.NodeType == XmlNodeType.Whitespace)
				{
					t.Append(' ');
					reader.Skip();
					continue;
				}

				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					string value = reader.Value.Replace(FeatureFlags.atbh(621716), FeatureFlags.atbh(621722));
					// For a value of two or more characters that starts with a digit, t is scanned
					// backward over digits, and a space is added if '&' comes right before them.
					// For example, t ending "&12" with value "34x" gives "&12 34x", while t ending
					// "ab" adds nothing. A single-digit value skips the check.
					if (value.Length > 1 && value[0] >= '0' && value[0] <= '9')
					{
						// Keep a leading number apart from a preceding numeric code.
						bool needsSpace = false;
						for (int i = t.Length - 1; i >= 0; i--)
						{
							if (t[i] == '&')
							{
								needsSpace = true;
								break;
							}
							if (t[i] < '0' || t[i] > '9')
								break;
						}
						if (needsSpace)
							t.Append(' ');
					}
					t.Append(value);
					reader.Skip();
					continue;
				}

				string localName = reader.LocalName;
				if (localName == FeatureFlags.atbh(621730))
				{
					if (t.Length != 0) t.Append('\n');
					ReadContent(t);
				}
				else if (localName == FeatureFlags.atbh(621736))
				{
					// These elements each append a fixed code string and skip their content.
					t.Append(FeatureFlags.atbh(621868));
					reader.Skip();
				}
				else if (localName == FeatureFlags.atbh(621762))
				{
					t.Append(FeatureFlags.atbh(621876));
					reader.Skip();
				}
				else if (localName == FeatureFlags.atbh(621786))
				{
					t.Append(FeatureFlags.atbh(621884));
					reader.Skip();
				}
				else if (localName == FeatureFlags.atbh(621810))
				{
					t.Append(FeatureFlags.atbh(621892));
					reader.Skip();
				}
				else if (localName == FeatureFlags.atbh(621822))
				{
					t.Append(FeatureFlags.atbh(621900));
					reader.Skip();
				}
				else if (localName == FeatureFlags.atbh(621834))
				{
					// An absent attribute or any non-matching value selects the second code.
					bool isSet = false;
					if (reader.HasAttributes)
					{
						while (reader.MoveToNextAttribute())
						{
							if (reader.LocalName == FeatureFlags.atbh(621908))
								isSet = reader.Value == FeatureFlags.atbh(621926);
						}
						reader.MoveToElement();
					}
					if (isSet)
						t.Append(FeatureFlags.atbh(621938));
					else
						t.Append(FeatureFlags.atbh(621946));
					reader.Skip();
				}
				else if (localName == FeatureFlags.atbh(621856))
				{
					string formatKey = null;
					if (reader.HasAttributes)
					{
						while (reader.MoveToNextAttribute())
						{
							if (reader.LocalName == FeatureFlags.atbh(621954))
								formatKey = reader.Value;
						}
						reader.MoveToElement();
					}
					CellFormat format = null;
					if (formatKey != null)
						format = (CellFormat)workbook.Drawings.aonr[formatKey];
					AppendFormatChanges(currentFormat, format, t);
					currentFormat = format;
					ReadContent(t);
				}
				else
				{
					// Unknown elements are skipped whole, with their content.
					reader.Skip();
				}
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Appends header/footer codes for the switch from previous to format. Starting from no
		/// format, it writes the font name when it differs from workbook.Context.Worksheets().GetDefaultFont(), the
		/// size when flagged as changed, and each style that is set. Moving to no format, it
		/// switches off each style that previous had. Between two formats, removals come first in
		/// reverse order, then font and size, then additions in forward order, and colour last.
		/// </summary>
		private void AppendFormatChanges(CellFormat previous, CellFormat format, System.Text.StringBuilder t)
		{
			// The method works only when this flag check returns true.
			if (!FeatureFlags.atbg(23516))
			{
				return;
			}
			if (previous == null && format == null)
				return;

			if (previous == null && format != null)
			{
				if (format.GetFontName() != workbook.Context.Worksheets().GetDefaultFont().GetFontName())
				{
					t.Append(FeatureFlags.atbh(621978));
					t.Append(format.GetFontName());
					t.Append(FeatureFlags.atbh(621986));
				}
				// Size is written only when the format flags it as changed.
				if (format.HasChanged(FormatFlag.FontSize))
				{
					t.Append(FeatureFlags.atbh(621992));
					t.Append(format.GetFontSizeRounded());
				}
				if (format.IsBold()) t.Append(FeatureFlags.atbh(621998));
				if (format.IsItalic()) t.Append(FeatureFlags.atbh(622006));
				// Single and single-accounting underlines share one code, and the double variants
				// share another; any other value writes nothing.
				switch (format.GetNumberFormat())
				{
					case UnderlineStyle.Single:
					case UnderlineStyle.SingleAccounting:
						t.Append(FeatureFlags.atbh(622014));
						break;
					case UnderlineStyle.Double:
					case UnderlineStyle.DoubleAccounting:
						t.Append(FeatureFlags.atbh(622022));
						break;
				}
				if (format.IsDefaultWrap()) t.Append(FeatureFlags.atbh(622030));
				if (format.HasNegativeTint()) t.Append(FeatureFlags.atbh(622038));
				if (format.HasPositiveTint()) t.Append(FeatureFlags.atbh(622046));
				return;
			}

			if (previous != null && format == null)
			{
				if (previous.IsBold()) t.Append(FeatureFlags.atbh(622054));
				if (previous.IsItalic()) t.Append(FeatureFlags.atbh(622062));
				switch (previous.GetNumberFormat())
				{
					case UnderlineStyle.Single:
					case UnderlineStyle.SingleAccounting:
						t.Append(FeatureFlags.atbh(622070));
						break;
					case UnderlineStyle.Double:
					case UnderlineStyle.DoubleAccounting:
						t.Append(FeatureFlags.atbh(622078));
						break;
				}
				if (previous.IsDefaultWrap()) t.Append(FeatureFlags.atbh(622086));
				if (previous.HasNegativeTint()) t.Append(FeatureFlags.atbh(622094));
				if (previous.HasPositiveTint()) t.Append(FeatureFlags.atbh(622102));
				return;
			}

			// Formats equal by EqualsWithTint append nothing.
			if (previous.EqualsWithTint(format))
				return;

			if (previous.HasNegativeTint() && !format.HasNegativeTint()) t.Append(FeatureFlags.atbh(622110));
			if (previous.HasPositiveTint() && !format.HasPositiveTint()) t.Append(FeatureFlags.atbh(622118));
			if (previous.IsDefaultWrap() && !format.IsDefaultWrap()) t.Append(FeatureFlags.atbh(622126));
			// The old underline is switched off only when the style differs, and the new one is
			// written after font and size. For example, going from Single to Double writes the
			// single-off code first and the double-on code later.
			if (previous.GetNumberFormat() != format.GetNumberFormat())
			{
				switch (previous.GetNumberFormat())
				{
					case UnderlineStyle.Single:
					case UnderlineStyle.SingleAccounting:
						t.Append(FeatureFlags.atbh(622134));
						break;
					case UnderlineStyle.Double:
					case UnderlineStyle.DoubleAccounting:
						t.Append(FeatureFlags.atbh(622142));
						break;
				}
			}
			if (previous.IsItalic() && !format.IsItalic()) t.Append(FeatureFlags.atbh(622150));
			if (previous.IsBold() && !format.IsBold()) t.Append(FeatureFlags.atbh(622158));
			if (previous.GetFontName() != format.GetFontName())
			{
				t.Append(FeatureFlags.atbh(622166));
				t.Append(format.GetFontName());
				t.Append(FeatureFlags.atbh(622174));
			}
			// This branch compares rounded sizes, unlike the branch with no previous format, which
			// uses the changed flag.
			if (previous.GetFontSizeRounded() != format.GetFontSizeRounded())
			{
				t.Append(FeatureFlags.atbh(622180));
				t.Append(format.GetFontSizeRounded());
			}
			if (format.IsItalic() && !previous.IsItalic()) t.Append(FeatureFlags.atbh(622186));
			if (format.IsBold() && !previous.IsBold()) t.Append(FeatureFlags.atbh(622194));
			if (format.GetNumberFormat() != previous.GetNumberFormat())
			{
				switch (format.GetNumberFormat())
				{
					case UnderlineStyle.Single:
					case UnderlineStyle.SingleAccounting:
						t.Append(FeatureFlags.atbh(622202));
						break;
					case UnderlineStyle.Double:
					case UnderlineStyle.DoubleAccounting:
						t.Append(FeatureFlags.atbh(622210));
						break;
				}
			}
			if (format.IsDefaultWrap() && !previous.IsDefaultWrap()) t.Append(FeatureFlags.atbh(622218));
			if (format.HasNegativeTint() && !previous.HasNegativeTint()) t.Append(FeatureFlags.atbh(622226));
			if (format.HasPositiveTint() && !previous.HasPositiveTint()) t.Append(FeatureFlags.atbh(622234));
			// Colour depends only on the new format's changed flag and is written as a hex string.
			if (format.HasChanged(FormatFlag.Color))
			{
				t.Append(FeatureFlags.atbh(622242));
				t.Append(ValueConverter.ColorToHexString(format.GetColor()));
			}
		}
		#endregion
	}
}
