/*
 * Writes XML through an XmlTextWriter and strips characters XML cannot hold from every text and
 * attribute value. Elements must be started and ended in matching pairs. StartDocument opens the
 * root element, and EndDocument closes it, ends the document and flushes.
 */
using System;
using System.Text;
using System.Xml;

namespace XmlOutput
{
	internal class ContentStreamWriter
	{
		private readonly XmlTextWriter writer;

		private readonly StringBuilder buffer;

		/// <summary>
		/// Writes UTF-8 (without a byte order mark) into stream; indent lays the elements out on
		/// indented lines.
		/// </summary>
		internal ContentStreamWriter(System.IO.Stream stream, bool indent)
		{
			writer = new XmlTextWriter(stream, new UTF8Encoding(false));
			writer.Formatting = indent ? System.Xml.Formatting.Indented : System.Xml.Formatting.None;
			buffer = new StringBuilder();
		}

		public XmlTextWriter Writer()
		{
			return writer;
		}

		[Markup2.Flag(true)]
		public void StartDocument(string rootName)
		{
			// Passing true writes standalone="yes" in the XML declaration.
			writer.WriteStartDocument(true);
			StartElement(rootName);
		}

		[Markup2.Flag(true)]
		public void EndDocument()
		{
			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Flush();
		}

		[Markup2.Flag(true)]
		public void StartElement(string name)
		{
			writer.WriteStartElement(name);
		}

		[Markup2.Flag(true)]
		public void EndElement()
		{
			writer.WriteEndElement();
		}

		public void WriteElement(string name, string value)
		{
			StartElement(name);
			WriteText(value);
			EndElement();
		}

		public void WriteElementIfPresent(string name, string value)
		{
			if (ByteUtils.ConversionHelper.IsNonEmpty(value))
			{
				WriteElement(name, value);
			}
		}

		public void WriteDateElement(string name, DateTime value)
		{
			// Year 1 covers default(DateTime), which is skipped rather than written.
			if (value.Year > 1)
			{
				WriteElement(name, Formatting2.InvariantFormat.FormatDate(value));
			}
		}

		[Markup2.Flag(true)]
		public void WriteText(string text)
		{
			writer.WriteString(SanitizeText(text));
		}

		[Markup2.Flag(true)]
		public void WriteAttribute(string name, string value)
		{
			writer.WriteAttributeString(name, SanitizeText(value));
		}

		public string SanitizeText(string text)
		{
			// Null text, empty text and text with no invalid characters are returned as they are;
			// any other text is rebuilt in the shared buffer without the invalid characters.
			if (!HasInvalidCharacters(text))
			{
				return text;
			}
			buffer.Length = 0;
			for (int index = 0; index < text.Length; index++)
			{
				char character = text[index];
				if (IsValidXmlChar(character))
				{
					buffer.Append(character);
				}
			}
			return buffer.ToString();
		}

		private static bool HasInvalidCharacters(string text)
		{
			if (!ByteUtils.ConversionHelper.IsNonEmpty(text))
			{
				return false;
			}
			for (int i = 0; i < text.Length; i++)
			{
				if (!IsValidXmlChar(text[i]))
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsValidXmlChar(char character)
		{
			switch (character)
			{
				default:
					// Keeps tab, line feed, carriage return and the ranges from space to U+D7FF
					// and from U+E000 to U+FFFD; surrogate halves fall outside both ranges and are
					// removed.
					if (character >= ' ' && (character <= '\ud7ff' || (character >= '\ue000' && character <= '\ufffd')))
					{
						break;
					}
					return false;
				case '\t':
				case '\n':
				case '\r':
					break;
			}
			return true;
		}

		// The package writers call the methods above by other names as well; each one below only
		// forwards.
	}
}
