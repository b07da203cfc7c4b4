using System.Collections;
using System.Text;
using System.Xml;

namespace aic
{
	/// <summary>
	/// Reads the annotation of a table cell of an office document into the text of the cell's
	/// note: each paragraph becomes a line, and a span that names a text style gives its run that
	/// style's cell format (looked up in the document's styles, as the cell text runs are). The
	/// author and date elements of the annotation are passed over.
	/// </summary>
	internal class DrawingReader
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, so no paragraph is recognised and the note stays empty
		private static readonly string _PARAGRAPHELEMENT = string.Empty;
		private static readonly string _SPANELEMENT = string.Empty;
		private static readonly string _STYLENAMEATTRIBUTE = string.Empty;
		private static readonly string _LINEBREAKELEMENT = string.Empty;

		private Spreadsheet.Model.WorkbookData workbook;

		internal DrawingReader(Spreadsheet.Model.WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		internal void ReadAnnotation(Shapes2.TextContent content, XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			ArrayList runs = new ArrayList();
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName.ToLower() == _PARAGRAPHELEMENT)
				{
					// Paragraphs after the first start on a new line.
					if (runs.Count != 0)
					{
						this.AddRun(runs, "\n", null);
					}
					this.ReadRuns(reader, runs, null);
					continue;
				}
				reader.Skip();
			}
			reader.ReadEndElement();
			this.Apply(content, runs);
		}

		/// <summary>
		/// Reads the text of a paragraph or span; nested spans take their own style, or the
		/// enclosing one when they name none.
		/// </summary>
		private void ReadRuns(XmlTextReader reader, ArrayList runs, App.Formatting2.CellFormat format)
		{
			string styleName = reader.GetAttribute(_STYLENAMEATTRIBUTE);
			if (styleName != null && this.workbook.Drawings != null)
			{
				App.Formatting2.CellFormat named = (App.Formatting2.CellFormat)this.workbook.Drawings.aonr[styleName];
				if (named != null)
				{
					format = named;
				}
			}
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.SignificantWhitespace || reader.NodeType == XmlNodeType.Whitespace)
				{
					this.AddRun(runs, reader.Value, format);
					reader.Read();
					continue;
				}
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string name = reader.LocalName.ToLower();
				if (name == _SPANELEMENT)
				{
					this.ReadRuns(reader, runs, format);
				}
				else if (name == _LINEBREAKELEMENT)
				{
					this.AddRun(runs, "\n", format);
					reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();
		}

		private void AddRun(ArrayList runs, string text, App.Formatting2.CellFormat format)
		{
			uz.TextSegment segment = new uz.TextSegment();
			segment.agoj = text;
			segment.agok = format;
			runs.Add(segment);
		}

		/// <summary>
		/// Sets the note's text, then gives every run that has a style its own formatted run.
		/// </summary>
		private void Apply(Shapes2.TextContent content, ArrayList runs)
		{
			StringBuilder text = new StringBuilder();
			ArrayList starts = new ArrayList();
			foreach (uz.TextSegment segment in runs)
			{
				starts.Add(text.Length);
				text.Append(segment.agoj);
			}
			content.SetText(text.ToString());
			for (int i = 0; i < runs.Count; i++)
			{
				uz.TextSegment segment = (uz.TextSegment)runs[i];
				if (segment.agok != null && segment.agoj.Length > 0)
				{
					Spreadsheet.Columns.ColumnInfo run = content.GetOrAddTextRun((int)starts[i], segment.agoj.Length);
					run.GetStyle().CopyFrom(segment.agok);
				}
			}
		}
	}
}
