/*
 * Builds a zipped package: the constructor opens index.xml with a MapList root and adds a
 * content-types part. Each page adds a Map element to the index and a page entry created by
 * fontWriter, which ContentWriter fills. Page-size parts are shared between pages of equal size.
 * Save closes the index, adds the map data, properties, font files and relationships, and then
 * writes the package.
 */
using System.Collections;
using System.Drawing;
using Config2;
using Documents4;
using Export16;
using Exporting;
using FontMetrics;
using Packaging3;
using Packaging4;
using XmlOutput;

// ReSharper disable AccessToStaticMemberViaDerivedType

namespace Reporting4;

/// <summary>
/// Writes one zipped report package. Call BeginPage, then AddPage, then EndPage for each page, and
/// call Save last. The index root opened with StartDocument in Initialize is closed with EndDocument in Save.
/// </summary>
internal class ReportBuilder
{
	/// <summary>
	/// Starts at 1 and grows only in EndPage, so it numbers the page that is currently open.
	/// </summary>
	private int pageNumber;
	private readonly ZipDocument document;
	private ContentStreamWriter indexWriter;
	private ContentWriter pageWriter;
	private EmbeddedFontWriter fontWriter;
	private readonly ArrayList deletedNodes;
	private readonly ArrayList reservedNodes;
	/// <summary>
	/// Maps a "width|height" key to the part name already written for that size.
	/// </summary>
	private readonly Hashtable pageSizeParts;
	/// <summary>
	/// Set only while page 1 is open. If no page was added it stays at its default of 0 by 0, and
	/// the document part is written with that size.
	/// </summary>
	private SizeF firstPageSize;

	public ReportBuilder(ZipDocument inputValues)
	{
		pageNumber = 1;
		deletedNodes = new ArrayList();
		reservedNodes = new ArrayList();
		pageSizeParts = new Hashtable();
		document = inputValues;
		Initialize();
	}

	public void Save()
	{
		if (FeatureFlags.atbg(13904))
		{
			return;
		}
		PackageEntry postData = document.Entries().GetEntry("./maplist.xml");
		// Each cached font whose metrics report IsLocked gets a relation from the maplist.xml
		// entry under its cache key.
		foreach (object key in fontWriter.GetFontCache().Keys)
		{
			TextMetrics2 oldValue = ((GlyphMap)fontWriter.GetFontCache()[key]).Font();
			if (oldValue.IsLocked())
			{
				postData.Relations().GetOrAddId("./images/$ParentMapNode$", (string)key, false);
			}
		}
		// Closes MapList before the remaining parts are created.
		indexWriter.EndDocument();
		WriteMapData();
		WriteProperties();
		fontWriter.WriteFontFiles();
		// Relationships are written after every entry has been added, and the package is written
		// last.
		RelationshipWriter.WriteRelationships(document, false);
		PackageWriter.WritePackage(document, false);
	}

	public void BeginPage(float dpiX, float dpiY)
	{
		indexWriter.StartElement("Map");
		// Page 12, for example, gets the Id "m0012".
		indexWriter.WriteAttribute("Id", $"m{pageNumber:0000}");
		fontWriter.BeginEntry(pageNumber);
		// fontWriter serves as the page's ReportSource. Extended mode makes the page header use
		// StartDocument and the footer use EndDocument.
		pageWriter = new ContentWriter(fontWriter, new ContentStreamWriter(fontWriter.CurrentEntry().Buffer(), true), writeExtendedData: true);
		pageWriter.WritePageHeader(pageNumber, dpiX, dpiY);
	}

	public void EndPage()
	{
		if (FeatureFlags.atbg(13908))
		{
			return;
		}
		if (deletedNodes != null && deletedNodes.Count > 0)
		{
			indexWriter.StartElement("DeletedChildNodes");
			foreach (string deletedChild in deletedNodes)
			{
				indexWriter.StartElement("DeletedChildNode");
				indexWriter.WriteAttribute("NodeId", deletedChild);
				indexWriter.EndElement();
			}
			deletedNodes.Clear();
			indexWriter.EndElement();
		}
		// This balances the StartElement("Map") from BeginPage.
		indexWriter.EndElement();
		pageWriter.WritePageFooter();
		// Commits only after the footer so the entry holds the finished page. The increment that
		// follows prepares the number for the next BeginPage.
		fontWriter.CommitEntry();
		pageNumber++;
	}

	public void AddPage(SizeF pageSize)
	{
		if (FeatureFlags.atbg(13912))
		{
			return;
		}
		if (pageNumber == 1)
		{
			firstPageSize = pageSize;
		}
		// If pages 1 and 3 are 612 by 792 and page 2 is 595 by 842, page 3 reuses pagesize0001.xml
		// and page 2 gets pagesize0002.xml.
		string text = $"{pageSize.Width}|{pageSize.Height}";
		string text2 = (string)pageSizeParts[text];
		if (text2 == null)
		{
			text2 = $"./images/pagesize{pageNumber:0000}.xml";
			pageSizeParts[text] = text2;
			PackageEntry entry = new PackageEntry(text2, "application/xml");
			PackageHelper.WriteSizedPage(new ContentStreamWriter(entry.Buffer(), true), pageSize, true);
			document.Entries().AddEntry(entry);
		}
		// The current page entry is linked to the size part whether that part is new or reused.
		fontWriter.CurrentEntry().Relations().GetOrAddId("m:pagesetup", text2, false);
	}

	private void WriteContentTypes(PackageEntry iteratorIndex)
	{
		PackageEntry entry = new PackageEntry("./images/Content_Types.xml", "");
		PackageHelper.WriteEmptyPackage(new ContentStreamWriter(entry.Buffer(), true));
		iteratorIndex.Relations().GetOrAddId("/_rels/.rels", entry.EntryName(), false);
		document.Entries().AddEntry(entry);
	}

	private void WriteDocumentPart(PackageEntry iteratorIndex)
	{
		PackageEntry entry = new PackageEntry("./images/document.xml", "");
		PackageHelper.WriteSizedPage(new ContentStreamWriter(entry.Buffer(), true), firstPageSize, false);
		iteratorIndex.Relations().GetOrAddId("/_rels/.rels", entry.EntryName(), false);
		document.Entries().AddEntry(entry);
	}

	private void Initialize()
	{
		fontWriter = new EmbeddedFontWriter(document);
		PackageEntry entry = new PackageEntry("./index.xml", "application/xml");
		indexWriter = new ContentStreamWriter(entry.Buffer(), false);
		indexWriter.StartDocument("MapList");
		indexWriter.WriteAttribute("Version", "3.0");
		// The content-types relation hangs on the index entry.
		WriteContentTypes(entry);
		document.Entries().QueueEntry(entry);
	}

	private void WriteMapData()
	{
		if (FeatureFlags.atbg(13916))
		{
			return;
		}
		PackageEntry entry = new PackageEntry("maps/0000.xml", "");
		ContentStreamWriter writer = new ContentStreamWriter(entry.Buffer(), false);
		writer.StartDocument("Map");
		writer.WriteAttribute("Version", "3.0");
		writer.StartElement("Nodes");
		// The map data is fixed: one Nodes element with a Count of "1" and no children.
		writer.WriteAttribute("Count", "1");
		writer.EndElement();
		writer.EndDocument();
		document.RelationIds().GetOrAddId("/map_data.xml", "maps/0000.xml", false);
		// The document part's relation is added to this map entry, and it uses firstPageSize.
		WriteDocumentPart(entry);
		document.Entries().AddEntry(entry);
	}

	private void WriteProperties()
	{
		if (FeatureFlags.atbg(13920))
		{
			return;
		}
		PackageEntry entry = new PackageEntry("maps/map_700.xml", "");
		ContentStreamWriter writer = new ContentStreamWriter(entry.Buffer(), false);
		// The arguments are positional. Keep their order in step with WriteCoreProperties.
		// FileMetadata names its fields after assembly metadata; they fill title, subject,
		// creator, keywords, description, last author, revision, the three dates and category.
		Metadata.FileMetadata metadata = fontWriter.ResourceTable();
		// The metadata all comes from fontWriter's ResourceTable.
		CoreProperties.WriteCoreProperties(writer, metadata.Title(), metadata.Product(), metadata.Vendor(), metadata.Trademark(), metadata.Comments(), metadata.Company(), metadata.Version(), metadata.CreatedAt(), metadata.ModifiedAt(), metadata.AccessedAt(), metadata.Language());
		document.RelationIds().GetOrAddId("/legend.xml", "maps/map_700.xml", false);
		document.Entries().AddEntry(entry);
	}

	public ContentWriter PageExporter()
	{
		return pageWriter;
	}
}

// ReSharper restore AccessToStaticMemberViaDerivedType
