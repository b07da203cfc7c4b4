using System.Globalization;
using System.Xml;

namespace Export13
{
	/// <summary>
	/// Writes the legacy drawing part that goes with a sheet's comments: the shape layout, one
	/// shape template for a comment box, then one shape for each note of the sheet, placed at the
	/// note's position and carrying the cell it belongs to and whether it is shown. The part is
	/// named by the sheet export's chart store; its relationships are written by the caller.
	/// </summary>
	internal class XmlExporter
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, and XmlWriter refuses an element with a blank name, so writing stops there
		private static readonly string _ROOTELEMENT = string.Empty;
		private static readonly string _LAYOUTELEMENT = string.Empty;
		private static readonly string _IDMAPELEMENT = string.Empty;
		private static readonly string _DATAATTRIBUTE = string.Empty;
		private static readonly string _SHAPETYPEELEMENT = string.Empty;
		private static readonly string _SHAPEELEMENT = string.Empty;
		private static readonly string _IDATTRIBUTE = string.Empty;
		private static readonly string _TYPEATTRIBUTE = string.Empty;
		private static readonly string _SHAPETYPEREFERENCE = string.Empty;
		private static readonly string _LEFTATTRIBUTE = string.Empty;
		private static readonly string _TOPATTRIBUTE = string.Empty;
		private static readonly string _WIDTHATTRIBUTE = string.Empty;
		private static readonly string _HEIGHTATTRIBUTE = string.Empty;
		private static readonly string _CLIENTDATAELEMENT = string.Empty;
		private static readonly string _OBJECTTYPEATTRIBUTE = string.Empty;
		private static readonly string _NOTEOBJECTTYPE = string.Empty;
		private static readonly string _ROWELEMENT = string.Empty;
		private static readonly string _COLUMNELEMENT = string.Empty;
		private static readonly string _VISIBLEELEMENT = string.Empty;
		private static readonly string _SHAPETYPEID = string.Empty;
		private static readonly string _SHAPEIDPREFIX = string.Empty;
		private static readonly string _NAMESPACE = string.Empty;

		private Reporting.Export.ReportExporter exporter;

		internal XmlExporter(Reporting.Export.ReportExporter exporter)
		{
			this.exporter = exporter;
		}

		/// <summary>
		/// Opens the entry name on output and writes the part into it.
		/// </summary>
		internal void Export(kq.WriteOptions output, string name)
		{
			XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(name, output);
			this.WriteDocument(writer);
			writer.Flush();
		}

		internal void WriteDocument(XmlTextWriter writer)
		{
			Spreadsheet3.Sheet sheet = this.exporter.akes;
			Excel.Comments.Collections.NoteCollection notes = sheet.Drawings();
			// Shape ids of one sheet are numbered in a block of 1024 per sheet, as the drawing ids
			// of the sheet's other shapes are.
			int block = sheet.GetIndex() + 1;
			writer.WriteStartElement(_ROOTELEMENT, _NAMESPACE);
			writer.WriteStartElement(_LAYOUTELEMENT, _NAMESPACE);
			writer.WriteStartElement(_IDMAPELEMENT, _NAMESPACE);
			writer.WriteAttributeString(_DATAATTRIBUTE, Converters2.EnumTextMapper.FormatInt(block));
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteStartElement(_SHAPETYPEELEMENT, _NAMESPACE);
			writer.WriteAttributeString(_IDATTRIBUTE, _SHAPETYPEID);
			writer.WriteEndElement();
			int count = notes == null ? 0 : notes.Count;
			for (int i = 0; i < count; i++)
			{
				this.WriteNote(writer, notes.Item(i), block * 1024 + i + 1);
			}
			writer.WriteEndElement();
		}

		private void WriteNote(XmlTextWriter writer, Excel.Comments.Model.Note note, int shapeId)
		{
			writer.WriteStartElement(_SHAPEELEMENT, _NAMESPACE);
			writer.WriteAttributeString(_IDATTRIBUTE, _SHAPEIDPREFIX + Converters2.EnumTextMapper.FormatInt(shapeId));
			writer.WriteAttributeString(_TYPEATTRIBUTE, _SHAPETYPEREFERENCE);
			// The box's place and size in points.
			writer.WriteAttributeString(_LEFTATTRIBUTE, FormatPoints(note.Left()));
			writer.WriteAttributeString(_TOPATTRIBUTE, FormatPoints(note.Top()));
			writer.WriteAttributeString(_WIDTHATTRIBUTE, FormatPoints(note.Width()));
			writer.WriteAttributeString(_HEIGHTATTRIBUTE, FormatPoints(note.Height()));
			writer.WriteStartElement(_CLIENTDATAELEMENT, _NAMESPACE);
			writer.WriteAttributeString(_OBJECTTYPEATTRIBUTE, _NOTEOBJECTTYPE);
			writer.WriteElementString(_ROWELEMENT, _NAMESPACE, Converters2.EnumTextMapper.FormatInt(note.Row()));
			writer.WriteElementString(_COLUMNELEMENT, _NAMESPACE, Converters2.EnumTextMapper.FormatInt(note.Column()));
			if (note.IsVisible())
			{
				writer.WriteElementString(_VISIBLEELEMENT, _NAMESPACE, "");
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		private static string FormatPoints(double value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
