/*
 * Scans marked-up text one character at a time from a StreamReader and hands each piece to a
 * DocumentLoader: comments go to DispatchLine, text runs to ProcessText, and tags to
 * ExecuteCommand or ExecuteBlockCommand. Comment and CDATA text share commentBuffer, text runs use
 * textBuffer, and tag names use the inherited buffer. Parse decides what to read next from the
 * inherited current character. LoadEntries walks the loader's resource streams and runs a nested
 * parser on each, with the same loader, after pointing the engine at that entry's sheet.
 */
using Markup;

using Config2;

using App.Documents;

using Metadata7;

using aty;

using System;
using System.Text;
using System.IO;
using System.Collections;

namespace App.Markup
{
	/// <summary>
	/// 标记文本解析器。
	/// </summary>
	internal class MarkupParser : MarkupReader
	{
		private StringBuilder commentBuffer;
		private StringBuilder textBuffer;

		private DocumentLoader loader;
		private  aty.DocumentModel document;
		/// <summary>
		/// Stores the model and passes it to the loader as its source, so later commands act on it.
		/// </summary>
		public void SetCurrentElement(aty.DocumentModel model)
		{
			document = model;
			loader.SetSource(document);
		}

		public MarkupParser(string path, Workbook2 workbook, Encoding encoding)
		{
			commentBuffer = new StringBuilder();
			textBuffer = new StringBuilder();

			loader = new DocumentLoader(path, workbook);

			// Every item in the workbook gets SetBits9And10(false) before any reading starts. The file
			// stream is then owned by the StreamReader.
			ResetItems(workbook);
			FileStream stream = File.OpenRead(path);
			SetReader(new StreamReader(stream, encoding));
		}

		public MarkupParser(string path, Workbook2 workbook, App.Options.ParserOptions options, Encoding encoding)
		{
			commentBuffer = new StringBuilder();
			textBuffer = new StringBuilder();

			loader = new DocumentLoader(path, workbook, options);

			ResetItems(workbook);
			FileStream stream = File.OpenRead(path);
			SetReader(new StreamReader(stream, encoding));
		}

		/// <summary>
		/// Used by LoadEntries for nested parsing: the shared loader keeps its state, its symbols
		/// are cleared, and its root name is set to the full resource key.
		/// </summary>
		public MarkupParser(Stream stream, Workbook2 workbook, DocumentLoader documentLoader, string rootName, Encoding encoding)
		{
			commentBuffer = new StringBuilder();
			textBuffer = new StringBuilder();

			loader = documentLoader;
			loader.ClearSymbols();

			ResetItems(workbook);
			SetReader(new StreamReader(stream, encoding));
			loader.SetRootName(rootName);
		}
		public MarkupParser(Stream stream, Workbook2 workbook, App.Options.ParserOptions options, Encoding encoding)
		{
			commentBuffer = new StringBuilder();
			textBuffer = new StringBuilder();
			ResetItems(workbook);
			// The same stream object goes to both the loader and the StreamReader.
			loader = new DocumentLoader(stream, workbook, options);
			SetReader(new StreamReader(stream, encoding));
		}

		#region LoadEntries

		public  void LoadEntries(DocumentLoader documentLoader, Workbook2 workbook, Encoding encoding)
		{
			// This check is the reverse of the ones in Parse and the readers: a true flag skips
			// all loading.
			if (FeatureFlags.atbg(3220)) return;
			// GetResults is called before the resource streams are fetched.
			documentLoader.GetResults();
			Hashtable streams = documentLoader.GetResourceStreams();
			IDictionaryEnumerator entry = streams.GetEnumerator();
			while (entry.MoveNext())
			{
				string name = null;
				string extra = null;
				// The key must contain the '\x0008' separator, because SplitKey indexes parts[1]
				// without a check.
				SplitKey((string)entry.Key, out name, out extra);

				// Sets the sheet and then its active grid before the nested parser runs, so that
				// entry's commands act on the sheet named by the key's first part.
				documentLoader.GetEngine().SetSheet(documentLoader.GetEngine().GetWorkbook().FindSheet(name));
				documentLoader.GetEngine().SetGrid(documentLoader.GetEngine().GetSheet().GetActiveSheet());
				Stream stream = (Stream)entry.Value;
				MarkupParser parser = new MarkupParser(stream, workbook, documentLoader, (string)entry.Key, encoding);
				parser.Parse();
				// Pending values are flushed after each entry, before its stream is closed.
				parser.GetBuilder().GetEngine().FlushPendingValues();
				stream.Close();
			}
		}

		private void SplitKey(string key, out string first, out string second)
		{
			first = second = null;
			string[] parts = key.Split('\x0008');
			first = parts[0];
			second = parts[1];
		}

		#endregion

		public void Parse()
		{
			if (FeatureFlags.atbg(3224))
			{
				ResetLoader();
				char next = ' ';

				// Primes current with '>' as if a tag had just closed. A current other than '<' means
				// the next character read starts text: ReadTag, ReadComment and ReadCData leave '>'
				// in current, and ReadText leaves the '<' or line break that ended it.
				SetCurrent('>');
				while (!IsAtEnd())
				{
					if (GetCurrent() == 0x003c)
					{
						// Reading past '<' means current is no longer '<'. This holds whenever the
						// next character could start text.
						char first = ReadChar();
						if (first == 0x0021)
						{
							// Because of short-circuiting, a third character is read only when the
							// one after "<!" is '-'.
							if ((next = ReadChar()) == 0x002d && ReadChar() == 0x002d)
							{
								ReadComment();
								EmitComment();
								continue;
							}
							if ((first == 0x0021) && (next == 0x005b))
								ReadCData();
							else
							{
								ReadTag(first);
								EmitElement();
							}
						}
						else
						{
							ReadTag(first);
							EmitElement();
						}
					}
					else
					{
						ReadText();
						EmitText();
					}
					
				}
			}

		}

		public void EmitComment()
		{
			loader.DispatchLine(commentBuffer.ToString());
		}

		public void EmitText()
		{
			if (textBuffer.Length > 0)
				loader.ProcessText(textBuffer.ToString());
		}

		public void EmitElement()
		{
			// The tag name is lowercased before dispatch. Names that begin with the flag string
			// take the block-command path.
			if (GetBuffer().ToString().StartsWith(FeatureFlags.atbh(113728)))
			{
				loader.ExecuteBlockCommand(GetBuffer().ToString().ToLower(), GetItems());
				return;
			}
			loader.ExecuteCommand(GetBuffer().ToString().ToLower(), GetItems());
		}

		#region GetBuilder  返回文档加载器
		public DocumentLoader GetBuilder()
		{
			return loader;
		}
		#endregion 

		private void ResetLoader()
		{
			loader.Refresh();
		}

		/// <summary>
		/// A line break or '&lt;' as the first character leaves the buffer empty, so EmitText sends
		/// nothing. Parse then calls again, which skips one break per pass. Otherwise characters,
		/// line breaks included, are collected up to '&lt;'. For example, "ab&lt;" gives "ab" with
		/// '&lt;' current.
		/// </summary>
		private void ReadText()
		{
			if (FeatureFlags.atbg(3228))
			{
				char current = ReadChar();

				switch (current)
				{
					case '\r':
					case '\n':
						SetCurrent(current);
						textBuffer.Remove(0, textBuffer.Length);
						return;
				}
				if (current == 0x003c)
				{
					SetCurrent(current);
					textBuffer.Remove(0, textBuffer.Length);
					return;
				}
				textBuffer.Remove(0, textBuffer.Length);
				textBuffer.Append(current);
				while (!IsAtEnd())
				{
					current = ReadChar();
					if (current == 0x003c)
					{
						SetCurrent(current);
						return;
					}
					textBuffer.Append(current);
				}
			}
		}

		private void ReadTag(char first)
		{
			if (FeatureFlags.atbg(3232))
			{
				// The name starts with the character Parse already consumed after '<'. It ends at
				// '>' (no attributes, for example "<b>") or at whitespace, after which attributes
				// are read.
				GetBuffer().Remove(0, GetBuffer().Length);
				Clear();
				GetBuffer().Append(first);
				char current;
				while (!IsAtEnd())
				{
					current = ReadChar();
					if (current == 0x003e)
					{
						SetCurrent(current);
						return;
					}
					if (IsWhitespace(current))
					{
						break;
					}
					GetBuffer().Append(current);
				}
				SetCurrent(SkipWhitespace());
				while (GetCurrent() != 0x003e)
				{
					string name = ReadTagName();
					if (GetCurrent() == 0x003e)
					{
						// A name followed directly by '>' is stored with an empty value.
						AddAttribute(name, "");
						return;
					}
					string value = ReadAttributeValue();
					AddAttribute(name, value);
				}
			}
		}

		/// <summary>
		/// Collects text up to "--&gt;" without the terminator. For " a --&gt;" the '-' is
		/// appended, giving " a -", and is then removed when "-&gt;" follows, leaving " a ".
		/// </summary>
		private void ReadComment()
		{
			if (FeatureFlags.atbg(3236))
			{
				commentBuffer.Remove(0, commentBuffer.Length);
				while (!IsAtEnd())
				{
					char current = ReadChar();
					if (current == 0x002d)
					{
						commentBuffer.Append(current);
						current = ReadChar();
						if (current == 0x002d)
						{
							current = ReadChar();
							if (current == 0x003e)
							{
								commentBuffer.Remove(commentBuffer.Length - 1, 1);
								break;
							}
						}
					}
					commentBuffer.Append(current);
				}
				// Ends with '>' as current, so Parse treats what follows as text.
				SetCurrent('>');
			}
		}

		private void ReadCData()
		{
			commentBuffer.Remove(0, commentBuffer.Length);
			while (!IsAtEnd())
			{
				char current = ReadChar();
				if (current == 0x005d && ReadChar() == 0x003e)
				{
					break;
				}
				commentBuffer.Append(current);
			}
			SetCurrent('>');
		}

		private void ResetItems(Workbook2 workbook)
		{
			int i = 0;
			while ( i < workbook.Worksheets().Count )
			{
				workbook.Worksheets().GetSheet(i).SetBits9And10( false );
				i++;
			}
		}


	}
}
