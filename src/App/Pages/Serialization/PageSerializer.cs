/*
 * Writes the workbook's page collection as a standalone presentation document: root attributes
 * from Name and Label, each stored raw fragment verbatim, then one slide element per PageItem with
 * an optional transition child. It is built either from a SiteBuilder, whose project supplies the
 * workbook, or directly from a workbook. WriteDocument flushes the writer at the end but does not
 * close it.
 */
using System.Xml;

namespace App.Pages.Serialization
{
	internal class PageSerializer
	{
		private Metadata7.Workbook2 workbook;

		private Web.Build.SiteBuilder builder;

		internal PageSerializer(Web.Build.SiteBuilder siteBuilder)
		{
			workbook = siteBuilder.project;
			builder = siteBuilder;
		}

		internal PageSerializer(Metadata7.Workbook2 source)
		{
			workbook = source;
		}

		internal void WriteDocument(XmlTextWriter writer)
		{
			writer.WriteStartDocument(standalone: true);
			writer.WriteStartElement("presentation");
			App.Pages.Model.PageCollection pages = workbook.Worksheets().GetPages();
			// An empty Name is omitted, but an empty, non-null Label is still written.
			if (pages.Name != null && pages.Name.Length > 0)
			{
				writer.WriteAttributeString("schemaLocation", null, pages.Name);
			}
			if (pages.Label != null)
			{
				writer.WriteAttributeString("xmlns", null, pages.Label);
			}
			for (int i = 0; i < pages.RawFragments.Count; i++)
			{
				string text = (string)pages.RawFragments[i];
				// Raw fragments are written unescaped and before all slides.
				writer.WriteRaw(text);
			}
			for (int k = 0; k < pages.Count; k++)
			{
				App.Pages.Items.PageItem item = pages.ItemAt(k);
				WriteItem(writer, item);
			}
			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Flush();
		}

		private void WriteItem(XmlTextWriter writer, App.Pages.Items.PageItem item)
		{
			App.Pages.Details.ItemDetail detail = item.Detail;
			writer.WriteStartElement("slide");
			// Each field goes to a fixed attribute: Index to number, Caption to layout, Color to
			// name and FontFamily to metatags; the flags become true or false, except IsEnabled,
			// which becomes rtl or ltr.
			writer.WriteAttributeString("number", Converters2.EnumTextMapper.FormatInt(item.Index));
			writer.WriteAttributeString("layout", item.Caption);
			writer.WriteAttributeString("name", item.Color);
			writer.WriteAttributeString("metatags", item.FontFamily);
			writer.WriteAttributeString("hidden", item.IsUnderlined ? "true" : "false");
			writer.WriteAttributeString("columns", item.IsLocked ? "true" : "false");
			writer.WriteAttributeString("readingorder", item.IsEnabled ? "rtl" : "ltr");
			writer.WriteAttributeString("showfilters", item.IsBold ? "true" : "false");
			writer.WriteAttributeString("preservebg", item.IsItalic ? "true" : "false");
			// No transition element is written without a Detail.
			if (detail != null)
			{
				writer.WriteStartElement("transition");
				writer.WriteAttributeString("manualtrigger", detail.IsFlagged ? "true" : "false");
				// Level is written as duration and Measure as type; subtype and add-in are written
				// only when non-empty.
				writer.WriteAttributeString("duration", Converters2.EnumTextMapper.FormatInt(detail.Level));
				writer.WriteAttributeString("type", Converters2.EnumTextMapper.GetStateLabel(detail.Measure));
				if (detail.Note != null && detail.Note.Length > 0)
				{
					writer.WriteAttributeString("subtype", detail.Note);
				}
				if (detail.Tag != null && detail.Tag.Length > 0)
				{
					writer.WriteAttributeString("add-in", detail.Tag);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
