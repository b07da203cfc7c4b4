using System;
using System.Xml;

using App.Conversion;
using Config2;
using Markup2;
using Shapes2;
using Spreadsheet.Columns;

namespace App.Export.Markup
{
	/// <summary>
	/// Writes a TextContent as one XML element, splitting its text into styled spans by its runs
	/// and its line feeds.
	/// </summary>
	internal class ContentXmlWriter
	{
		[Flag(true)]
		internal static void WriteBlock(XmlWriter writer, TextContent content, string id)
		{
			// Null or empty text writes nothing, not even the outer element.
			if (FeatureFlags.atbg(23492) && content != null && content.GetText() != null && content.GetText() != "")
			{
				string text = content.GetText();

				writer.WriteStartElement(FeatureFlags.atbh(621204));

				if (id != null && id != "")
					writer.WriteAttributeString(FeatureFlags.atbh(621220),
									FeatureFlags.atbh(621232),
									null,
									id);

				if (content.GetTextRuns() != null && content.GetTextRuns().Count != 0)
				{
					content.MergeOverlappingRuns();
					// Holds the index of the last character already written, with -1 meaning none.
					// When it is 4 and the next run starts at 8, characters 5 to 7 are written
					// first using the content's font size.
					int pnFormatPosition = -1;
					string txt = null;

					// Assumed that the list is sorted by the start index.
					for (int i = 0; i < content.GetTextRuns().Count; ++i)
					{
						ColumnInfo run = (ColumnInfo)content.GetTextRuns()[i];

						// A run starting beyond the text ends the list.
						if (run.GetStartIndex() >= text.Length)
							break;

						if (run.GetStartIndex() - pnFormatPosition != 1)
						{
							txt = text.Substring(pnFormatPosition + 1,
									run.GetStartIndex() - pnFormatPosition - 1);

							WriteLines(writer, txt, content.GetFontSize(), id);
						}

						// GetEndIndex() is used as a character count here: a start of 3 with a
						// count of 4 covers characters 3 to 6 and leaves the position at 6. A run
						// that reaches the end takes the rest of the text.
						if (run.GetStartIndex() + run.GetEndIndex() >= text.Length)
							txt = text.Substring(run.GetStartIndex());
						else
							txt = text.Substring(run.GetStartIndex(), run.GetEndIndex());

						// A run without a style is written with style index 0.
						WriteLines(writer, txt, run.PeekStyle() == null ? 0 : run.GetStyle().GetSourceIndex(), id);

						pnFormatPosition = run.GetStartIndex() + run.GetEndIndex() - 1;

						if (pnFormatPosition >= text.Length)
							break;
					}

					if (pnFormatPosition < text.Length - 1)
						WriteLines(writer, text.Substring(pnFormatPosition + 1), content.GetFontSize(), id);
				}
				else
					WriteLines(writer, text, content.GetFontSize(), id);

				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Writes out the text, replaces all the line feed with
		/// XML end start tags.
		/// </summary>
		/// <param name="writer">xml output stream.</param>
		/// <param name="text">Text to write.</param>
		/// <param name="styleIndex">Index of the formatting 
		/// style for the text</param>
		/// <param name="idValue">Id written on each new element</param>
		[Flag(true)]
		private static void WriteLines(XmlWriter writer, string text, int styleIndex,
			string idValue)
		{
			if (!FeatureFlags.atbg(23496))
			{
				string txt = text;
				string[] lines = txt.Split('\n');
				if (lines != null)
					for (int i = 0; i < lines.Length; ++i)
					{
						// An empty line writes no span but still closes and reopens the block, so
						// "a\n\nb" gives three blocks with the middle one empty.
						if ((lines[i] != null) && (lines[i] != ""))
						{
							writer.WriteStartElement(FeatureFlags.atbh(621256));
							writer.WriteAttributeString(FeatureFlags.atbh(621278),
											FeatureFlags.atbh(621290),
											null,
											FeatureFlags.atbh(621314) + ValueConverter.FormatInt(styleIndex));
							writer.WriteString(lines[i]);
							writer.WriteEndElement();
						}

						// Skip end/start tag on the last line.
						if (i != lines.Length - 1)
						{
							// This closes the caller's open element, so WriteLines must be called
							// while the block element is the innermost one open.
							writer.WriteEndElement();
							writer.WriteStartElement(FeatureFlags.atbh(621320));
							writer.WriteAttributeString(FeatureFlags.atbh(621336),
										  FeatureFlags.atbh(621348),
										  null,
										  idValue);
						}
					}
			}
		}
	}
}
