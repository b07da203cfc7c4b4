using Config2;
using Packaging3;
using XmlOutput;

/// <summary>
/// Writes relationship parts. The first is for the package itself, built from the document's
/// RelationIds under an empty part name. Then one is written for each entry whose IdMapper holds
/// any ids. Each part is a new entry with one element per MappingEntry, added through AddEntry.
/// </summary>
internal class RelationshipWriter
{
	private RelationshipWriter()
	{
	}

	public static void WriteRelationships(DocumentBase document, bool indent)
	{
		if (FeatureFlags.atbg(13876))
		{
			return;
		}
		RelationshipWriter.WritePart(document, document.RelationIds(), "", indent);
		// Entries with relations are collected first because WritePart adds entries to the same
		// Hashtable, and changing it mid-enumeration would make the loop throw.
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		foreach (object obj in document.Entries())
		{
			PackageEntry entry = (PackageEntry)obj;
			if (entry.Relations().Count() > 0)
			{
				arrayList.Add(entry);
			}
		}
		foreach (object obj2 in arrayList)
		{
			PackageEntry entry2 = (PackageEntry)obj2;
			RelationshipWriter.WritePart(document, entry2.Relations(), entry2.EntryName(), indent);
		}
	}

	private static void WritePart(DocumentBase document, IdMapper ids, string partName, bool indent)
	{
		if (FeatureFlags.atbg(13880))
		{
			return;
		}
		// Splits the name at the last slash, so "word/document.xml" gives "word/" and
		// "document.xml". The empty name gives two empty strings because LastIndexOf returns -1.
		int num = partName.LastIndexOf('/');
		string text = partName.Substring(0, num + 1);
		string text2 = partName.Substring(num + 1);
		// A fixed prefix goes in front unless the folder already starts with atbh(285392).
		string text3 = string.Format(FeatureFlags.atbh(285348), (text.StartsWith(FeatureFlags.atbh(285392)) ? "" : FeatureFlags.atbh(285398)), text, text2);
		PackageEntry entry = new PackageEntry(text3, FeatureFlags.atbh(285404));
		ContentStreamWriter writer = new ContentStreamWriter(entry.Buffer(), indent);
		writer.StartDocument(FeatureFlags.atbh(285520));
		writer.WriteAttribute(FeatureFlags.atbh(285550), FeatureFlags.atbh(285564));
		foreach (object obj in ids)
		{
			MappingEntry mapping = (MappingEntry)obj;
			writer.StartElement(FeatureFlags.atbh(285688));
			writer.WriteAttribute(FeatureFlags.atbh(285716), mapping.Id());
			writer.WriteAttribute(FeatureFlags.atbh(285724), mapping.Target());
			writer.WriteAttribute(FeatureFlags.atbh(285736), mapping.Source());
			if (mapping.IsExternal())
			{
				writer.WriteAttribute(FeatureFlags.atbh(285752), FeatureFlags.atbh(285776));
			}
			writer.EndElement();
		}
		writer.EndDocument();
		document.Entries().AddEntry(entry);
	}
}
