/*
 * Converts between HTML-like markup and formatted text. ParseMarkup scans markup one character at
 * a time, building plain text and a list of runs, each holding a start, a length and a copy of the
 * format in force. ApplyStyleAttributes fills a format from a tag's attribute table, which the tag
 * scanner and ParseAttribute build. ApplyMarkupToElement and ApplyMarkupToBlock call ParseMarkup
 * and store its result in a cell or a text content. In the other direction, SerializeElementToXml
 * and SerializeBlockToXml write one XML element per run, with BuildStyleString giving each
 * element's style text; four static lookup tables are built on first use and shared by later
 * calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Globalization;
using System.Xml;
using System.IO;
using System.Collections.Generic;

namespace RichText.Html
{
	/// <summary>
	/// Holds only static members and keeps no per-instance state.
	/// </summary>
	internal class HtmlImporter
	{
		/// <summary>
		/// Maps each of seven upper-cased font size keywords to an index 0 to 6 that
		/// ApplyStyleAttributes turns into a whole size; null until first needed.
		/// </summary>
		private static Dictionary<string, int> fontSizeKeywords;
		/// <summary>
		/// Maps an upper-cased closing tag name to one of fifteen kinds that ParseMarkup uses to
		/// undo formatting, end a list level or add a newline; built lazily.
		/// </summary>
		private static Dictionary<string, int> closingTags;
		/// <summary>
		/// Maps upper-cased opening tag names to fifteen block kinds: 0 to 10 only mark a block, 11
		/// adds a newline, 12 and 13 open a list level, and 14 starts a list item.
		/// </summary>
		private static Dictionary<string, int> blockTags;
		/// <summary>
		/// Maps upper-cased opening tag names to eleven inline kinds that set flags on, or replace,
		/// the current format in ParseMarkup.
		/// </summary>
		private static Dictionary<string, int> inlineTags;

		/// <summary>
		/// Builds a run's style text from fixed fragments: one each for bold and italic when set,
		/// and a group when GetNumberFormat is not None or IsDefaultWrap holds, with a different
		/// tail for each combination. Font name, rounded font size, colour and, where it applies,
		/// alignment follow.
		/// </summary>
		static string BuildStyleString(rv.LineStyle alignment, App.Formatting2.CellFormat format)
		{
			StringBuilder sb = new StringBuilder();
			if(format.IsBold()) sb.Append(Config2.FeatureFlags.atbh(267108));
			if(format.IsItalic()) sb.Append(Config2.FeatureFlags.atbh(267148));
			if(format.GetNumberFormat() != k.UnderlineStyle.None || format.IsDefaultWrap())
			{
				sb.Append(Config2.FeatureFlags.atbh(267190));
				if(format.GetNumberFormat() != k.UnderlineStyle.None)
				{
					sb.Append(Config2.FeatureFlags.atbh(267226));
					if(format.IsDefaultWrap())
					{
						sb.Append(Config2.FeatureFlags.atbh(267250));
					}
					else
					{
						sb.Append(Config2.FeatureFlags.atbh(267282));
					}
				}
				else
				if(format.IsDefaultWrap()) sb.Append(Config2.FeatureFlags.atbh(267288));
			}
			sb.Append(Config2.FeatureFlags.atbh(267320) + format.GetFontName() + Config2.FeatureFlags.atbh(267350));
			sb.Append(Config2.FeatureFlags.atbh(267356) + format.GetFontSizeRounded().ToString() + Config2.FeatureFlags.atbh(267382));
			// Red, green and blue are each formatted with a fixed format string and joined in that
			// order between fixed fragments; alpha is not written.
			sb.Append(Config2.FeatureFlags.atbh(267392) + format.GetColor().R.ToString(Config2.FeatureFlags.atbh(267412)) + format.GetColor().G.ToString(Config2.FeatureFlags.atbh(267422)) + format.GetColor().B.ToString(Config2.FeatureFlags.atbh(267432)) + Config2.FeatureFlags.atbh(267442));
			// Stays null for any alignment other than Left, Right or Center, so no alignment
			// fragment is added.
			string text = null;
			switch(alignment)
			{
				case rv.LineStyle.Left:
					text = Config2.FeatureFlags.atbh(267448);
					break;
				case rv.LineStyle.Right:
					text = Config2.FeatureFlags.atbh(267462);
					break;
				case rv.LineStyle.Center:
					text = Config2.FeatureFlags.atbh(267478);
					break;
			}
			if(text != null)
			{
				sb.Append(Config2.FeatureFlags.atbh(267496) + text);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Writes a cell as root-less XML fragments. It writes one element per rich-text run, or
		/// one element for the whole text, each with a style attribute built from the run or cell
		/// format and the cell's horizontal alignment.
		/// </summary>
		internal static string SerializeElementToXml(Evaluation2.Cell cell)
		{
			Formatting3.CellStyle style = cell.GetStyle();
			MemoryStream memoryStream = new MemoryStream();
			XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
			if(cell.IsRichText())
			{
				// Runs index into the formatted text; each run's second value is passed to
				// Substring as a length, matching how ParseMarkup builds runs from a start and a
				// length.
				Spreadsheet.Columns.ColumnInfo[] array = cell.GetRichTextRuns();
				string text = cell.GetFormattedText();
				for(int i = 0; i < array.Length; i = i + 1)
				{
					Spreadsheet.Columns.ColumnInfo run = array[i];
					xmlTextWriter.WriteStartElement(Config2.FeatureFlags.atbh(267524));
					string value = null;
					value = BuildStyleString(style.HorizontalAlignment(), run.GetStyle());
					xmlTextWriter.WriteAttributeString(Config2.FeatureFlags.atbh(267536), value);
					// Tint flags wrap the text in up to two nested child elements; both are closed
					// after the text, so nesting stays balanced whichever flags are set.
					if(run.GetStyle().HasPositiveTint()) xmlTextWriter.WriteStartElement(Config2.FeatureFlags.atbh(267550));
					if(run.GetStyle().HasNegativeTint()) xmlTextWriter.WriteStartElement(Config2.FeatureFlags.atbh(267560));
					xmlTextWriter.WriteString(text.Substring(run.GetStartIndex(), run.GetEndIndex()));
					if(run.GetStyle().HasPositiveTint()) xmlTextWriter.WriteEndElement();
					if(run.GetStyle().HasNegativeTint()) xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
				}
			}
			else
			{
				xmlTextWriter.WriteStartElement(Config2.FeatureFlags.atbh(267580));
				string value = null;
				value = BuildStyleString(style.HorizontalAlignment(), style.Properties());
				xmlTextWriter.WriteAttributeString(Config2.FeatureFlags.atbh(267592), value);
				if(style.Properties().HasPositiveTint()) xmlTextWriter.WriteStartElement(Config2.FeatureFlags.atbh(267606));
				if(style.Properties().HasNegativeTint()) xmlTextWriter.WriteStartElement(Config2.FeatureFlags.atbh(267616));
				xmlTextWriter.WriteString(cell.GetFormattedText());
				if(style.Properties().HasPositiveTint()) xmlTextWriter.WriteEndElement();
				if(style.Properties().HasNegativeTint()) xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteEndElement();
			}
			// Flushing and closing before ToArray lets all buffered output reach the stream;
			// MemoryStream.ToArray still works after Close.
			xmlTextWriter.Flush();
			xmlTextWriter.Close();
			memoryStream.Close();
			byte[] bytes = memoryStream.ToArray();
			// XmlTextWriter with Encoding.UTF8 writes the three-byte UTF-8 byte order mark first;
			// skipping three bytes makes the string start at the first element.
			return Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3);
		}

		/// <summary>
		/// Works like SerializeElementToXml but for a text content: every run uses the content's
		/// alignment, and no tint elements are written. BuildRunList is called once for the null
		/// test and again for use.
		/// </summary>
		internal static string SerializeBlockToXml(Shapes2.TextContent content)
		{
			rv.LineStyle alignment = content.GetHorizontalAlign();
			MemoryStream memoryStream = new MemoryStream();
			XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
			if(content.BuildRunList() != null)
			{
				ArrayList arrayList = content.BuildRunList();
				string text = content.GetText();
				for(int i = 0; i < arrayList.Count; i = i + 1)
				{
					Spreadsheet.Columns.ColumnInfo run = (Spreadsheet.Columns.ColumnInfo)arrayList[i];
					xmlTextWriter.WriteStartElement(Config2.FeatureFlags.atbh(267636));
					string value = null;
					value = BuildStyleString(alignment, run.GetStyle());
					xmlTextWriter.WriteAttributeString(Config2.FeatureFlags.atbh(267648), value);
					xmlTextWriter.WriteString(text.Substring(run.GetStartIndex(), run.GetEndIndex()));
					xmlTextWriter.WriteEndElement();
				}
			}
			else
			{
				xmlTextWriter.WriteStartElement(Config2.FeatureFlags.atbh(267662));
				string value = null;
				value = BuildStyleString(alignment, content.GetFontStyle());
				xmlTextWriter.WriteAttributeString(Config2.FeatureFlags.atbh(267674), value);
				xmlTextWriter.WriteString(content.GetText());
				xmlTextWriter.WriteEndElement();
			}
			xmlTextWriter.Flush();
			xmlTextWriter.Close();
			memoryStream.Close();
			byte[] bytes = memoryStream.ToArray();
			return Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3);
		}

		/// <summary>
		/// Applies a tag's attribute table to format. If the entry read first is present, its text
		/// is handled as ';'-separated 'name:value' declarations, and the method returns without
		/// checking other attributes. Otherwise each key is compared with three names that set font
		/// size, colour and font name.
		/// </summary>
		internal static void ApplyStyleAttributes(afe.Workbook2 workbook, App.Formatting2.CellFormat format, Hashtable data)
		{
			string text = (string)data[Config2.FeatureFlags.atbh(267688)];
			if(text != null)
			{
				string[] declarations = text.Split(new char[] { ';' });
				for(int i = 0; i < declarations.Length; i = i + 1)
				{
					// Each declaration is split at ':' and every part is trimmed; only the first
					// two parts are used, and the property name is compared upper-cased.
					string[] pair = declarations[i].Split(new char[] { ':' });
					for(int j = 0; j < pair.Length; j = j + 1) pair[j] = pair[j].Trim();
					string property = pair[0].ToUpper();
					if(property == Config2.FeatureFlags.atbh(267702))
					{
						// Bold is set only when the value equals one fixed keyword; any other
						// value clears it rather than leaving it as it was.
						format.SetBold(pair[1].ToUpper() == Config2.FeatureFlags.atbh(268086));
					}
					else
					if(property == Config2.FeatureFlags.atbh(267728))
					{
						format.SetItalic(pair[1].ToUpper() == Config2.FeatureFlags.atbh(268070));
					}
					else
					if(property == Config2.FeatureFlags.atbh(267752))
					{
						// The value may hold several space-separated words: one turns on single
						// underline through SetNumberFormat, another sets DefaultWrap, and unknown
						// words are ignored. Neither setting is cleared here.
						string[] decorations = pair[1].ToUpper().Split(new char[] { ' ' });
						for(int j = 0; j < decorations.Length; j = j + 1)
						{
							string decoration = decorations[j].Trim();
							if(decoration == Config2.FeatureFlags.atbh(268020))
							{
								format.SetNumberFormat(k.UnderlineStyle.Single);
							}
							else
							if(decoration == Config2.FeatureFlags.atbh(268042))
							{
								format.SetDefaultWrap(true);
							}
						}
					}
					else
					if(property == Config2.FeatureFlags.atbh(267786))
					{
						format.ApplyFontName(pair[1]);
					}
					else
					if(property == Config2.FeatureFlags.atbh(267812))
					{
						// A value with the fixed prefix loses its first four characters and its
						// last one, and the rest is read as three comma-separated decimal
						// integers. Any other value goes to ColorTranslator.FromHtml, and a
						// malformed value makes int.Parse or FromHtml throw.
						if(pair[1].ToUpper().StartsWith(Config2.FeatureFlags.atbh(268008)))
						{
							string rgb = pair[1].Substring(4, pair[1].Length - 5);
							string[] components = rgb.Split(new char[] { ',' });
							format.SetColor(Color.FromArgb(int.Parse(components[0]), int.Parse(components[1]), int.Parse(components[2])));
						}
						else
						{
							format.SetColor(ColorTranslator.FromHtml(pair[1]));
						}
					}
					else
					if(property == Config2.FeatureFlags.atbh(267826))
					{
						string size = pair[1].ToUpper();
						// The keyword table is created once and reused by every later call.
						if(fontSizeKeywords == null)
						{
							fontSizeKeywords = new Dictionary<string, int>(7)
							{
								{ Config2.FeatureFlags.atbh(267848), 0 },
								{ Config2.FeatureFlags.atbh(267866), 1 },
								{ Config2.FeatureFlags.atbh(267886), 2 },
								{ Config2.FeatureFlags.atbh(267900), 3 },
								{ Config2.FeatureFlags.atbh(267916), 4 },
								{ Config2.FeatureFlags.atbh(267930), 5 },
								{ Config2.FeatureFlags.atbh(267948), 6 }
							};
						}
						int keyword;
						// Keyword indexes 0 to 6 give whole sizes 8, 10, 12, 14, 18, 24 and 36;
						// continue moves on to the next declaration without the numeric parse.
						if(fontSizeKeywords.TryGetValue(size, out keyword))
						{
							switch(keyword)
							{
								case 0: format.SetWholeFontSize(8);
									break;
								case 1: format.SetWholeFontSize(10);
									break;
								case 2: format.SetWholeFontSize(12);
									break;
								case 3: format.SetWholeFontSize(14);
									break;
								case 4: format.SetWholeFontSize(18);
									break;
								case 5: format.SetWholeFontSize(24);
									break;
								case 6: format.SetWholeFontSize(36);
									break;
							}
							continue;
						}
						// Finds the first character that is not a digit, '.', '+' or '-'. What
						// comes before it is the number and the trimmed rest is the unit; if there
						// is no such character, the whole value is the number and a default unit
						// applies.
						char[] sizeChars = size.ToCharArray();
						int unitStart = -1;
						for(int j = 0; j < sizeChars.Length; j = j + 1)
						{
							if(!char.IsDigit(sizeChars[j]) && sizeChars[j] != '.' && sizeChars[j] != '+' && sizeChars[j] != '-')
							{
								unitStart = j;
								break;
							}
						}
						string unit = Config2.FeatureFlags.atbh(267968);
						double value = 0;
						if(unitStart == -1)
						{
							value = double.Parse(pair[1], CultureInfo.InvariantCulture);
						}
						else
						{
							value = double.Parse(pair[1].Substring(0, unitStart).Trim(), CultureInfo.InvariantCulture);
							unit = pair[1].Substring(unitStart).Trim();
						}
						// Converts to points by unit: one unit multiplies by 72 and divides by the
						// workbook DPI, one keeps the value, one multiplies by 72, one multiplies
						// by 72/2.54, and unknown units keep the value. For example, 16 at 96 DPI
						// gives 16 * 72 / 96 = 12, and 1 under the last rule gives about 28.35.
						double points = 0;
						string unitName = unit.ToUpper();
						if(unitName == Config2.FeatureFlags.atbh(267976))
						{
							points = value * 72 / workbook.GetDpi();
						}
						else
						if(unitName == Config2.FeatureFlags.atbh(267984))
						{
							points = value;
						}
						else
						if(unitName == Config2.FeatureFlags.atbh(267992))
						{
							points = value * 72;
						}
						else
						if(unitName == Config2.FeatureFlags.atbh(268000))
						{
							points = value * 72 / 2.54;
						}
						else
						{
							points = value;
						}
						format.SetFontSize(points);
					}
				}
				return;
			}
			// Keys are upper-cased before comparison, so they match whatever case they were stored
			// in.
			IEnumerator keys = data.Keys.GetEnumerator();
			while(keys.MoveNext())
			{
				string key = (string)keys.Current;
				object value = data[key];
				string attribute = key.ToUpper();
				if(attribute == Config2.FeatureFlags.atbh(268098))
				{
					// double.Parse here uses the current culture, unlike the invariant-culture
					// parse of declaration sizes above.
					format.SetFontSize(double.Parse((string)value));
				}
				else
				if(attribute == Config2.FeatureFlags.atbh(268110))
				{
					format.SetColor(ColorTranslator.FromHtml((string)value));
				}
				else
				if(attribute == Config2.FeatureFlags.atbh(268124))
				{
					string face = (string)value;
					// Only the first name of a comma-separated list is used, trimmed; for example
					// 'A, B' gives A.
					int comma = face.IndexOf(',');
					if(comma == -1)
					{
						format.ApplyFontName(face);
					}
					else
					{
						format.ApplyFontName(face.Substring(0, comma).Trim());
					}
				}
			}
		}

		/// <summary>
		/// Turns one buffered attribute token into a table entry and empties the buffer.
		/// 'name=value' stores the upper-cased name with the trimmed value; a token without '='
		/// stores its upper-cased text with true; an empty buffer adds nothing.
		/// </summary>
		internal static void ParseAttribute(StringBuilder sb, Hashtable data)
		{
			string value = sb.ToString();
			if(value == "") return;
			sb.Remove(0, sb.Length);
			if(value.IndexOf('=') != -1)
			{
				string[] array = value.Split(new char[] { '=' });
				for(int i = 0; i < array.Length; i = i + 1)
				{
					array[i] = array[i].Trim();
					// When a part starts with a quote, its first and last characters are removed,
					// so 'x' becomes x.
					if(array[i].Length > 1 && array[i][0] == '\'') array[i] = array[i].Substring(1, array[i].Length - 2);
					if(array[i].Length > 1 && array[i][0] == '"') array[i] = array[i].Substring(1, array[i].Length - 2);
				}
				// Only the first two '='-separated parts are used; Hashtable.Add throws if this
				// tag already has the same name.
				data.Add(array[0].ToUpper(), array[1]);
			}
			else
			{
				data.Add(value.ToUpper(), true);
			}
		}

		/// <summary>
		/// Returns the plain text of the markup and appends to runs one entry for each stretch of
		/// text with an unchanged format. Opening tags cut a run and then change format; closing
		/// tags cut a run and then undo changes.
		/// </summary>
		internal static string ParseMarkup(afe.Workbook2 workbook, App.Formatting2.CellFormat baseFormat, string html, ArrayList runs)
		{
			char[] chars = html.ToCharArray();
			StringBuilder stringBuilder = new StringBuilder();
			App.Formatting2.CellFormat format = new App.Formatting2.CellFormat(workbook, null, false);
			format.CopyFrom(baseFormat);
			// Marks where the still-open run begins in stringBuilder; a run is emitted whenever
			// the text has grown past it and the format is about to change.
			int runStart = 0;
			// blockOpened turns true at the first block tag of kinds 0 to 10 and is never reset.
			// From then on skip_adding_run is set after every opening tag and cleared by text, an
			// entity or a carriage return, so newlines added by tags between two opening tags join
			// the following run.
			bool blockOpened = false;
			bool skip_adding_run = false;
			// stringList is a stack of open list tag names; counterList holds an item number for
			// each list level that has had an item, and is trimmed to stringList's length.
			ArrayList stringList = new ArrayList();
			ArrayList counterList = new ArrayList();
			for(int i = 0; i < chars.Length; i = i + 1)
			{
				if(chars[i] == '<')
				{
					// '<' followed by a space is kept as plain text.
					if(chars[i + 1] == ' ')
					{
						stringBuilder.Append(chars[i]);
						continue;
					}
					// A comment opened by '<!--' is skipped up to and including the next '-->',
					// and none of its text reaches the output.
					if(chars[i + 1] == '!' && chars[i + 2] == '-' && chars[i + 3] == '-')
					{
						i = i + 4;
						for(; i < chars.Length; i = i + 1)
						{
							if(chars[i] == '-' && chars[i + 1] == '-' && chars[i + 2] == '>')
							{
								i = i + 2;
								break;
							}
						}
						continue;
					}
					// For a closing tag the '/' is consumed; the loop below reads the tag name up
					// to the first space, then attributes up to '>'.
					bool isClosing = chars[i + 1] == '/';
					if(isClosing) i = i + 1;
					StringBuilder temp = new StringBuilder();
					Hashtable has = new Hashtable();
					string tagName = null;
					i = i + 1;
					for(; i < chars.Length; i = i + 1)
					{
						if(chars[i] == '>')
						{
							break;
						}
						// At '=', the buffered text is the attribute name; its value is read
						// between matching single or double quotes, or up to the next space, and
						// stops at '>'. The trimmed value is stored under the upper-cased name, so
						// a repeated name makes Hashtable.Add throw.
						if(chars[i] == '=')
						{
							bool found = false;
							string name = temp.ToString().Trim().ToUpper();
							temp.Remove(0, temp.Length);
							i = i + 1;
							for(; i < chars.Length; i = i + 1)
							{
								if(chars[i] == '>') break;
								else
								if(chars[i] == ' ')
								{
									if(!found)
									break;
								}
								else
								if(chars[i] == '\'')
								{
									i = i + 1;
									for(; i < chars.Length; i = i + 1)
									{
										if(chars[i] == '\'')
										break;
										temp.Append(chars[i]);
									}
									found = false;
								}
								else
								if(chars[i] == '"')
								{
									i = i + 1;
									for(; i < chars.Length; i = i + 1)
									{
										if(chars[i] == '"')
										break;
										temp.Append(chars[i]);
									}
									found = false;
								}
								else
								{
									temp.Append(chars[i]);
									found = false;
								}
							}
							// Steps back from '>' so the enclosing loop sees it and ends the tag.
							if(i < chars.Length && chars[i] == '>')
							i = i - 1;
							has.Add(name, temp.ToString().Trim());
							temp.Remove(0, temp.Length);
						}
						else
						if(chars[i] == ' ')
						{
							// A space ends a token: the first token becomes the upper-cased tag
							// name, and later ones are attributes without '=' that ParseAttribute
							// handles.
							if(temp.Length > 0)
							{
								if(tagName == null)
								{
									tagName = temp.ToString().Trim().ToUpper();
									temp.Remove(0, temp.Length);
								}
								else
								ParseAttribute(temp, has);
							}
						}
						else
						temp.Append(chars[i]);
					}
					// A last token ending at '>' is handled the same way, so '<x>' yields name X
					// with no attributes.
					if(temp.Length > 0)
					{
						if(tagName == null)
						{
							tagName = temp.ToString().Trim().ToUpper();
							temp.Remove(0, temp.Length);
						}
						else
						ParseAttribute(temp, has);
					}
					if(isClosing)
					{
						// Closing tags that follow at once, as in '</x></y>', are read here too,
						// so one run is cut and all of them are undone together. Their names are
						// upper-cased but not trimmed, and their attributes are not parsed.
						ArrayList closedTags = new ArrayList();
						closedTags.Add(tagName);
						i = i + 1;
						for(; i < chars.Length; i = i + 1)
						{
							if(chars[i] != '<' || chars[i + 1] != '/')
							{
								i = i - 1;
								break;
							}
							i = i + 2;
							for(; i < chars.Length; i = i + 1)
							{
								if(chars[i] == '>')
								{
									break;
								}
								temp.Append(chars[i]);
							}
							closedTags.Add(temp.ToString().ToUpper());
							temp.Remove(0, temp.Length);
						}
						// Text before the closing tag keeps the format that was in force while it
						// was written, before the undo below.
						if(runStart != stringBuilder.Length)
						{
							Spreadsheet.Columns.ColumnInfo run = new Spreadsheet.Columns.ColumnInfo(runStart, stringBuilder.Length - runStart, workbook, false);
							run.GetStyle().CopyFrom(format);
							runs.Add(run);
							runStart = stringBuilder.Length;
						}
						for(int j = 0; j < closedTags.Count; j = j + 1)
						{
							string closedTag = (string)closedTags[j];
							// A closing tag with no name, such as '</>', is skipped.
							if(closedTag == null) continue;
							if(closingTags == null)
							{
								closingTags = new Dictionary<string, int>(15)
								{
									{ Config2.FeatureFlags.atbh(268136), 0 },
									{ Config2.FeatureFlags.atbh(268142), 1 },
									{ Config2.FeatureFlags.atbh(268150), 2 },
									{ Config2.FeatureFlags.atbh(268158), 3 },
									{ Config2.FeatureFlags.atbh(268166), 4 },
									{ Config2.FeatureFlags.atbh(268174), 5 },
									{ Config2.FeatureFlags.atbh(268186), 6 },
									{ Config2.FeatureFlags.atbh(268198), 7 },
									{ Config2.FeatureFlags.atbh(268204), 8 },
									{ Config2.FeatureFlags.atbh(268220), 9 },
									{ Config2.FeatureFlags.atbh(268226), 10 },
									{ Config2.FeatureFlags.atbh(268232), 11 },
									{ Config2.FeatureFlags.atbh(268238), 12 },
									{ Config2.FeatureFlags.atbh(268254), 13 },
									{ Config2.FeatureFlags.atbh(268264), 14 }
								};
							}
							int tagKind;
							if(!closingTags.TryGetValue(closedTag, out tagKind)) continue;
							switch(tagKind)
							{
								// Kinds 0 and 3 add a newline after the closed element.
								case 0: stringBuilder.Append('\n');
									break;
								case 1:
								case 2:
									// Kinds 1 and 2 pop the innermost list level and drop its
									// counter, so the outer list's numbering continues: after
									// outer items 1 and 2 and a closed inner list, the next outer
									// item is 3.
									stringList.RemoveAt(stringList.Count - 1);
									if(counterList.Count > stringList.Count)
									counterList.RemoveRange(stringList.Count, counterList.Count - stringList.Count);
									break;
								case 3: stringBuilder.Append('\n');
									break;
								case 4:
								case 5:
								case 6:
									// Kinds 4 to 6 return to a fresh copy of baseFormat, dropping
									// every change since, not only the one their opening tag made.
									format = new App.Formatting2.CellFormat(workbook, null, false);
									format.CopyFrom(baseFormat);
									break;
								case 7:
								case 8:
									// Each remaining kind clears one flag, whatever its state was
									// before the matching opening tag.
									format.SetBold(false);
									break;
								case 9: format.SetItalic(false);
									break;
								case 10: format.SetNumberFormat(k.UnderlineStyle.None);
									break;
								case 11:
								case 12: format.SetDefaultWrap(false);
									break;
								case 13: format.SetPositiveTint(false);
									break;
								case 14:
									format.SetNegativeTint(false);
									break;
							}
						}
						continue;
					}
					// An opening tag with no name, such as '<>', adds nothing.
					if(tagName == null || tagName == "")
					continue;
					// A name ending with a fixed suffix is never looked up in the tables; it adds
					// a newline only when it also starts with a fixed prefix.
					if(tagName.EndsWith(Config2.FeatureFlags.atbh(268274)))
					{
						if(tagName.StartsWith(Config2.FeatureFlags.atbh(268280)))
						{
							stringBuilder.Append('\n');
						}
						continue;
					}
					if(blockTags == null)
					{
						blockTags = new Dictionary<string, int>(15)
						{
							{ Config2.FeatureFlags.atbh(268288), 0 },
							{ Config2.FeatureFlags.atbh(268296), 1 },
							{ Config2.FeatureFlags.atbh(268308), 2 },
							{ Config2.FeatureFlags.atbh(268320), 3 },
							{ Config2.FeatureFlags.atbh(268326), 4 },
							{ Config2.FeatureFlags.atbh(268342), 5 },
							{ Config2.FeatureFlags.atbh(268348), 6 },
							{ Config2.FeatureFlags.atbh(268354), 7 },
							{ Config2.FeatureFlags.atbh(268360), 8 },
							{ Config2.FeatureFlags.atbh(268376), 9 },
							{ Config2.FeatureFlags.atbh(268386), 10 },
							{ Config2.FeatureFlags.atbh(268396), 11 },
							{ Config2.FeatureFlags.atbh(268404), 12 },
							{ Config2.FeatureFlags.atbh(268412), 13 },
							{ Config2.FeatureFlags.atbh(268420), 14 }
						};
					}
					int blockKind;
					if(blockTags.TryGetValue(tagName, out blockKind))
					{
						switch(blockKind)
						{
							case 0:
							case 1:
							case 2:
								blockOpened = true;
								break;
							case 3:
							case 4:
							case 5:
							case 6:
							case 7:
							case 8:
							case 9:
							case 10:
								blockOpened = true;
								break;
							case 11:
								// Kind 11 adds a newline and goes straight back to scanning,
								// without cutting a run or changing skip_adding_run.
								stringBuilder.Append('\n');
								continue;
							case 12:
							case 13:
								stringList.Add(tagName);
								break;
							case 14:
							{
								// A list item gets a new counter of 1 when its level has none yet,
								// and otherwise its level's counter plus one. It is then indented
								// with one fixed string per counted level; when the innermost list
								// tag has a fixed name, the number and two fixed strings come
								// before the item text. For example, the third item at depth two
								// writes the indent twice, then 3.
								int number = 1;
								if(stringList.Count > counterList.Count)
								{
									counterList.Add(number);
								}
								else
								{
									number = (int)counterList[counterList.Count - 1];
									number = number + 1;
									counterList[counterList.Count - 1] = number;
								}
								for(int j = 0; j < counterList.Count; j = j + 1) stringBuilder.Append(Config2.FeatureFlags.atbh(268428));
								if(stringList.Count > 0 && (string)stringList[stringList.Count - 1] == Config2.FeatureFlags.atbh(268440))
								{
									stringBuilder.Append(number + Config2.FeatureFlags.atbh(268448));
									stringBuilder.Append(Config2.FeatureFlags.atbh(268454));
								}
								break;
							}
						}
					}
					// Text written since the last cut keeps the format from before this tag;
					// cutting here lets the inline change below start a new run at the current
					// end.
					if(!skip_adding_run && runStart != stringBuilder.Length)
					{
						Spreadsheet.Columns.ColumnInfo run = new Spreadsheet.Columns.ColumnInfo(runStart, stringBuilder.Length - runStart, workbook, false);
						run.GetStyle().CopyFrom(format);
						runs.Add(run);
						runStart = stringBuilder.Length;
					}
					if(inlineTags == null)
					{
						inlineTags = new Dictionary<string, int>(11)
						{
							{ Config2.FeatureFlags.atbh(268460), 0 },
							{ Config2.FeatureFlags.atbh(268468), 1 },
							{ Config2.FeatureFlags.atbh(268480), 2 },
							{ Config2.FeatureFlags.atbh(268492), 3 },
							{ Config2.FeatureFlags.atbh(268508), 4 },
							{ Config2.FeatureFlags.atbh(268514), 5 },
							{ Config2.FeatureFlags.atbh(268520), 6 },
							{ Config2.FeatureFlags.atbh(268526), 7 },
							{ Config2.FeatureFlags.atbh(268532), 8 },
							{ Config2.FeatureFlags.atbh(268548), 9 },
							{ Config2.FeatureFlags.atbh(268558), 10 }
						};
					}
					int inlineKind;
					if(inlineTags.TryGetValue(tagName, out inlineKind))
					{
						switch(inlineKind)
						{
							case 0:
								// Kinds 0 to 2 replace format with a fresh copy of baseFormat plus
								// this tag's attributes, so flags set by enclosing tags are not
								// kept.
								format = new App.Formatting2.CellFormat(workbook, null, false);
								format.CopyFrom(baseFormat);
								ApplyStyleAttributes(workbook, format, has);
								break;
							case 1:
							case 2:
								format = new App.Formatting2.CellFormat(workbook, null, false);
								format.CopyFrom(baseFormat);
								ApplyStyleAttributes(workbook, format, has);
								break;
							case 3:
							case 4:
								// The other kinds each set one flag on the current format, so
								// their effects stack with those of enclosing tags.
								format.SetBold(true);
								break;
							case 5: format.SetItalic(true);
								break;
							case 6: format.SetNumberFormat(k.UnderlineStyle.Single);
								break;
							case 7:
							case 8: format.SetDefaultWrap(true);
								break;
							case 9: format.SetPositiveTint(true);
								break;
							case 10:
								format.SetNegativeTint(true);
								break;
						}
					}
					skip_adding_run = blockOpened;
					continue;
				}
				if(chars[i] == '&')
				{
					skip_adding_run = false;
					// An entity runs from '&' to the next ';', however far ahead, and the whole
					// text including both ends goes to AppendDecoded. With no later ';', i goes
					// back to the '&', which is written literally, and scanning resumes after it.
					int entityStart = i;
					StringBuilder entity = new StringBuilder();
					bool isSpecialChar = false;
					for(; i < chars.Length; i = i + 1)
					{
						entity.Append(chars[i]);
						if(chars[i] == ';')
						{
							isSpecialChar = true;
							break;
						}
					}
					if(isSpecialChar)
					aoh.EntityDecoder.AppendDecoded(stringBuilder, entity);
					else
					{
						i = entityStart;
						stringBuilder.Append(chars[i]);
					}
				}
				else
				if(chars[i] == '\r')
				{
					skip_adding_run = false;
					// Both '\r\n' and a lone '\r' become one '\n'; a '\n' on its own is kept by
					// the branch below.
					if(i + 1 < chars.Length && chars[i + 1] == '\n')
					{
						stringBuilder.Append('\n');
						i = i + 1;
					}
					else
					stringBuilder.Append('\n');
				}
				else
				{
					skip_adding_run = false;
					stringBuilder.Append(chars[i]);
				}
			}
			// Closes the last run with the format still in force at the end of the markup.
			if(runStart != stringBuilder.Length)
			{
				Spreadsheet.Columns.ColumnInfo run = new Spreadsheet.Columns.ColumnInfo(runStart, stringBuilder.Length - runStart, workbook, false);
				run.GetStyle().CopyFrom(format);
				runs.Add(run);
				runStart = stringBuilder.Length;
			}
			// One trailing newline, such as one added by a closing tag, is dropped, and the last
			// run is shortened if it reached past the new end. For example, 'ab\n' with a last run
			// at start 0 and length 3 becomes 'ab' with length 2; a run at start 2 and length 1
			// drops to length 0 and is kept.
			if(stringBuilder.Length > 0 && stringBuilder[stringBuilder.Length - 1] == '\n')
			{
				stringBuilder.Remove(stringBuilder.Length - 1, 1);
				if(runs.Count > 0)
				{
					Spreadsheet.Columns.ColumnInfo lastRun = (Spreadsheet.Columns.ColumnInfo)runs[runs.Count - 1];
					if(lastRun.GetStartIndex() + lastRun.GetEndIndex() > stringBuilder.Length)
					{
						lastRun.SetEndIndex(stringBuilder.Length - lastRun.GetStartIndex());
						if(lastRun.GetEndIndex() < 0) runs.RemoveAt(runs.Count - 1);
					}
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Parses markup with the properties of the cell's created style as the base format, then
		/// stores the text and runs in the cell.
		/// </summary>
		internal static void ApplyMarkupToElement(Evaluation2.Cell cell, string html)
		{
			App.Formatting2.CellFormat format = cell.CreateStyle().Properties();
			afe.Workbook2 workbook = cell.GetSheet().GetWorkbook();
			ArrayList runs = new ArrayList();
			string text = ParseMarkup(workbook, format, html, runs);
			// With exactly two runs, a second run that starts at the end of the text is empty
			// after trailing-newline trimming and is dropped, leaving one run for the whole text.
			if(runs.Count == 2)
			{
				Spreadsheet.Columns.ColumnInfo lastRun = (Spreadsheet.Columns.ColumnInfo)runs[1];
				if(lastRun.GetStartIndex() == text.Length) runs.RemoveAt(1);
			}
			cell.SetRichTextParts(text, runs);
		}

		/// <summary>
		/// Parses markup with the content's font style as base and sets the text. No runs leaves
		/// that style untouched; one run is copied into the font style instead of being stored as a
		/// run list; two or more become the content's text runs.
		/// </summary>
		internal static void ApplyMarkupToBlock(bwf.DrawingObject shape, Shapes2.TextContent content, string html)
		{
			App.Formatting2.CellFormat format = content.GetFontStyle();
			afe.Workbook2 workbook = shape.GetWorkbook();
			ArrayList runs = new ArrayList();
			content.SetText(ParseMarkup(workbook, format, html, runs));
			if(runs.Count == 0) return;
			if(runs.Count == 1)
			{
				content.GetFontStyle().CopyFrom(((Spreadsheet.Columns.ColumnInfo)runs[0]).GetStyle());
				return;
			}
			content.SetTextRuns(runs);
		}
	}
}
