using System.Xml;

namespace il
{
	/// <summary>
	/// Writes one table of a sheet as its own part: the table element with the table's id, names,
	/// area and header and totals rows, its columns, and its style. ckb.TemplateLoader reads the
	/// part back.
	/// </summary>
	internal class ActionWriter
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, and XmlWriter refuses an element with a blank name, so writing stops there
		private static readonly string _TABLEELEMENT = string.Empty;
		private static readonly string _NAMESPACE = string.Empty;
		private static readonly string _IDATTRIBUTE = string.Empty;
		private static readonly string _NAMEATTRIBUTE = string.Empty;
		private static readonly string _DISPLAYNAMEATTRIBUTE = string.Empty;
		private static readonly string _REFATTRIBUTE = string.Empty;
		private static readonly string _HEADERROWCOUNTATTRIBUTE = string.Empty;
		private static readonly string _TOTALSROWSHOWNATTRIBUTE = string.Empty;
		private static readonly string _COLUMNSELEMENT = string.Empty;
		private static readonly string _COUNTATTRIBUTE = string.Empty;
		private static readonly string _COLUMNELEMENT = string.Empty;
		private static readonly string _STYLEELEMENT = string.Empty;
		private static readonly string _TRUEVALUE = string.Empty;

		private Reporting.Export.ReportExporter owner;

		private Owners.ActionKey table;

		internal ActionWriter(Reporting.Export.ReportExporter owner, Owners.ActionKey table)
		{
			this.owner = owner;
			this.table = table;
		}

		/// <summary>
		/// The sheet export the table belongs to.
		/// </summary>
		internal Reporting.Export.ReportExporter Owner
		{
			get { return this.owner; }
		}

		internal void Write(XmlTextWriter writer)
		{
			writer.WriteStartDocument(true);
			writer.WriteStartElement(_TABLEELEMENT, _NAMESPACE);
			writer.WriteAttributeString(_IDATTRIBUTE, Converters2.EnumTextMapper.FormatInt(this.table.GetId()));
			writer.WriteAttributeString(_NAMEATTRIBUTE, this.table.GetName());
			writer.WriteAttributeString(_DISPLAYNAMEATTRIBUTE, this.table.GetDisplayName());
			Geometry3.Extent extent = new Geometry3.Extent();
			extent.RowStart = this.table.FirstRow();
			extent.ColumnStart = this.table.FirstColumn();
			extent.RowEnd = this.table.LastRow();
			extent.ColumnEnd = this.table.LastColumn();
			writer.WriteAttributeString(_REFATTRIBUTE, Converters2.EnumTextMapper.FormatRangeA1(extent));
			// A table has one header row unless it is told otherwise, so only 0 is written.
			if (this.table.GetHeaderRowCount() != 1)
			{
				writer.WriteAttributeString(_HEADERROWCOUNTATTRIBUTE, Converters2.EnumTextMapper.FormatInt(this.table.GetHeaderRowCount()));
			}
			if (this.table.IsTotalsRowShown())
			{
				writer.WriteAttributeString(_TOTALSROWSHOWNATTRIBUTE, _TRUEVALUE);
			}
			Collections9.NamedItemCollection columns = this.table.GetItems();
			writer.WriteStartElement(_COLUMNSELEMENT, _NAMESPACE);
			writer.WriteAttributeString(_COUNTATTRIBUTE, Converters2.EnumTextMapper.FormatInt(columns.Count));
			for (int i = 0; i < columns.Count; i++)
			{
				Documents.SheetItem column = columns.GetItem(i);
				writer.WriteStartElement(_COLUMNELEMENT, _NAMESPACE);
				// Column ids count from 1 in the order of the columns.
				writer.WriteAttributeString(_IDATTRIBUTE, Converters2.EnumTextMapper.FormatInt(i + 1));
				writer.WriteAttributeString(_NAMEATTRIBUTE, column.Name());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			if (this.table.GetStyleName() != null)
			{
				writer.WriteStartElement(_STYLEELEMENT, _NAMESPACE);
				writer.WriteAttributeString(_NAMEATTRIBUTE, this.table.GetStyleName());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndDocument();
		}
	}
}
