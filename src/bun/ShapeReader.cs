using System.Xml;

namespace bun
{
	/// <summary>
	/// Reads a drawing shape that a table cell of an office document holds and places it on the
	/// sheet at that cell: its position inside the cell and its size (lengths with their unit,
	/// turned into pixels at the screen resolution), its name, and its text. The caller gives the
	/// shape's element name, which picks the kind of object made; a shape of no known kind becomes
	/// a rectangle.
	/// </summary>
	internal class ShapeReader
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, so every shape is made as a rectangle and no attribute is recognised
		private static readonly string _LINEKIND = string.Empty;
		private static readonly string _ELLIPSEKIND = string.Empty;
		private static readonly string _FRAMEKIND = string.Empty;
		private static readonly string _XATTRIBUTE = string.Empty;
		private static readonly string _YATTRIBUTE = string.Empty;
		private static readonly string _WIDTHATTRIBUTE = string.Empty;
		private static readonly string _HEIGHTATTRIBUTE = string.Empty;
		private static readonly string _X2ATTRIBUTE = string.Empty;
		private static readonly string _Y2ATTRIBUTE = string.Empty;
		private static readonly string _NAMEATTRIBUTE = string.Empty;
		private static readonly string _PARAGRAPHELEMENT = string.Empty;

		private Spreadsheet.Model.WorkbookData workbook;

		internal ShapeReader(Spreadsheet.Model.WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		internal void ReadShape(Spreadsheet3.Sheet sheet, string kind, int row, int column, XmlTextReader reader)
		{
			bwq.ItemKind itemKind = bwq.ItemKind.Rectangle;
			if (kind != null && kind == _LINEKIND)
			{
				itemKind = bwq.ItemKind.Line;
			}
			else if (kind != null && kind == _ELLIPSEKIND)
			{
				itemKind = bwq.ItemKind.Oval;
			}
			else if (kind != null && kind == _FRAMEKIND)
			{
				itemKind = bwq.ItemKind.TextBox;
			}
			double dpi = this.workbook.Context.GetSettings().GetDpi();
			string name = reader.GetAttribute(_NAMEATTRIBUTE);
			int left = Length(dpi, reader.GetAttribute(_XATTRIBUTE));
			int top = Length(dpi, reader.GetAttribute(_YATTRIBUTE));
			int width = Length(dpi, reader.GetAttribute(_WIDTHATTRIBUTE));
			int height = Length(dpi, reader.GetAttribute(_HEIGHTATTRIBUTE));
			if (itemKind == bwq.ItemKind.Line)
			{
				// A line is given by its two ends.
				width = Length(dpi, reader.GetAttribute(_X2ATTRIBUTE)) - left;
				height = Length(dpi, reader.GetAttribute(_Y2ATTRIBUTE)) - top;
				if (width < 0)
				{
					left += width;
					width = -width;
				}
				if (height < 0)
				{
					top += height;
					height = -height;
				}
			}
			bwf.DrawingObject shape = sheet.EnsureLinks().CreateOffset(itemKind, row, top, column, left, height, width);
			if (name != null && name.Length > 0)
			{
				shape.SetName(name);
			}
			string text = this.ReadText(reader);
			if (text.Length > 0 && shape.GetTextContent() != null)
			{
				shape.GetTextContent().SetText(text);
			}
		}

		/// <summary>
		/// Appends the text inside the element (spans included) and moves past it.
		/// </summary>
		private static void AppendText(XmlTextReader reader, System.Text.StringBuilder text)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			XmlReader inner = reader.ReadSubtree();
			while (inner.Read())
			{
				if (inner.NodeType == XmlNodeType.Text || inner.NodeType == XmlNodeType.SignificantWhitespace)
				{
					text.Append(inner.Value);
				}
			}
			inner.Close();
			reader.Read();
		}

		private static int Length(double dpi, string value)
		{
			if (value == null || value.Length == 0)
			{
				return 0;
			}
			return App.Conversion.ValueConverter.ToPixels(dpi, value);
		}

		/// <summary>
		/// The text of the shape's paragraphs, one line each; the reader ends past the shape.
		/// </summary>
		private string ReadText(XmlTextReader reader)
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return "";
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName.ToLower() == _PARAGRAPHELEMENT)
				{
					if (text.Length != 0)
					{
						text.Append('\n');
					}
					AppendText(reader, text);
					continue;
				}
				reader.Skip();
			}
			reader.ReadEndElement();
			return text.ToString();
		}
	}
}
