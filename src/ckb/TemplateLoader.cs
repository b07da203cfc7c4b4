using System;
using System.Xml;

namespace ckb
{
	/// <summary>
	/// Reads one table part of a sheet into a new Owners.ActionKey on the sheet's table list: the
	/// table's id, names, area, header and totals rows, style and columns, the inverse of
	/// il.ActionWriter. method_0 returns the table read, which the caller gives the part's
	/// relationships.
	/// </summary>
	internal class TemplateLoader
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, so the root element is not recognised and no table is added
		private static readonly string _TABLEELEMENT = string.Empty;
		private static readonly string _IDATTRIBUTE = string.Empty;
		private static readonly string _NAMEATTRIBUTE = string.Empty;
		private static readonly string _DISPLAYNAMEATTRIBUTE = string.Empty;
		private static readonly string _REFATTRIBUTE = string.Empty;
		private static readonly string _HEADERROWCOUNTATTRIBUTE = string.Empty;
		private static readonly string _TOTALSROWSHOWNATTRIBUTE = string.Empty;
		private static readonly string _COLUMNSELEMENT = string.Empty;
		private static readonly string _COLUMNELEMENT = string.Empty;
		private static readonly string _STYLEELEMENT = string.Empty;
		private static readonly string _TRUEVALUE = string.Empty;

		private apc.Book book;

		private Owners.ActionKey table;

		internal TemplateLoader(apc.Book book)
		{
			this.book = book;
		}

		/// <summary>
		/// The table the last Read call read, or null when the part held none.
		/// </summary>
		internal Owners.ActionKey GetTable()
		{
			return this.table;
		}

		internal void Read(XmlTextReader reader)
		{
			reader.WhitespaceHandling = WhitespaceHandling.None;
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != _TABLEELEMENT)
			{
				return;
			}
			Spreadsheet3.Sheet sheet = this.book.mxd;
			this.table = new Owners.ActionKey(sheet.EnsureOutline());
			string id = reader.GetAttribute(_IDATTRIBUTE);
			if (id != null)
			{
				this.table.SetId(Converters2.EnumTextMapper.ParseInt(id));
			}
			// The display name is given first, so that a table whose two names differ keeps both.
			string displayName = reader.GetAttribute(_DISPLAYNAMEATTRIBUTE);
			if (displayName != null && displayName.Length > 0)
			{
				this.table.SetName(displayName);
			}
			string name = reader.GetAttribute(_NAMEATTRIBUTE);
			if (name != null && name.Length > 0)
			{
				this.table.SetName(name);
			}
			string area = reader.GetAttribute(_REFATTRIBUTE);
			if (area != null)
			{
				Geometry3.Extent extent = Converters2.EnumTextMapper.ParseRange(area);
				this.table.SetFirstRow(extent.RowStart);
				this.table.SetFirstColumn(extent.ColumnStart);
				this.table.SetLastRow(extent.RowEnd);
				this.table.SetLastColumn(extent.ColumnEnd);
			}
			string headerRows = reader.GetAttribute(_HEADERROWCOUNTATTRIBUTE);
			if (headerRows != null)
			{
				this.table.SetHeaderRowCount(Converters2.EnumTextMapper.ParseInt(headerRows));
			}
			string totalsShown = reader.GetAttribute(_TOTALSROWSHOWNATTRIBUTE);
			if (totalsShown != null)
			{
				this.table.SetTotalsRowShown(totalsShown == _TRUEVALUE);
			}
			sheet.EnsureOutline().Add(this.table);
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
				}
				else if (reader.LocalName == _COLUMNSELEMENT)
				{
					this.ReadColumns(reader);
				}
				else if (reader.LocalName == _STYLEELEMENT)
				{
					string style = reader.GetAttribute(_NAMEATTRIBUTE);
					if (style != null && style.Length > 0)
					{
						this.table.SetStyleName(style);
					}
					reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
		}

		/// <summary>
		/// The columns replace the table's column list; each keeps its position in the part.
		/// </summary>
		private void ReadColumns(XmlTextReader reader)
		{
			Collections9.NamedItemCollection columns = new Collections9.NamedItemCollection(this.table);
			this.table.SetItems(columns);
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			int index = 0;
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _COLUMNELEMENT)
				{
					Documents.SheetItem item = new Documents.SheetItem(columns, reader.GetAttribute(_NAMEATTRIBUTE), index);
					columns.AddEntry(item);
					index++;
				}
				reader.Skip();
			}
			reader.Read();
		}
	}
}
