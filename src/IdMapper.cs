using Config2;
using System.Collections;

/// <summary>
/// Hands out relationship ids and reuses the existing id for a source already seen. Entries are
/// kept both by id and by source, and enumeration yields them from the by-id list.
/// </summary>
internal class IdMapper : IEnumerable
{
	private readonly string basePath;

	private readonly Collections3.OrderedSortedList byId;

	private readonly Collections3.OrderedSortedList bySource;

	private int nextId;

	public IdMapper(string basePath)
	{
		this.nextId = 1;
		this.basePath = basePath;
		this.byId = new Collections3.OrderedSortedList(true);
		this.bySource = new Collections3.OrderedSortedList(false);
	}

	public string GetOrAddId(string target, string source, bool isExternal)
	{
		MappingEntry entry = null;
		if (!FeatureFlags.atbg(13872))
		{
			// Rooted external sources get a fixed prefix and are escaped, while internal sources
			// are rewritten relative to basePath before lookup.
			if (isExternal)
			{
				if (UriPaths.UriEscaper.IsRooted(source))
				{
					source = FeatureFlags.atbh(285276) + source;
					source = UriPaths.UriEscaper.EscapeIfNeeded(source);
				}
			}
			else
			{
				source = DocumentBase.ResolveRelativePath(this.basePath, source);
			}
			entry = (MappingEntry)this.bySource[source];
		}
		if (entry != null)
		{
			return entry.Id();
		}
		// Ids count up from 1 per mapper through the atbh(285296) format, and a reused source does
		// not advance the counter.
		string text = string.Format(FeatureFlags.atbh(285296), this.nextId);
		this.nextId++;
		this.Register(text, target, source, isExternal);
		return text;
	}

	/// <summary>
	/// Indexer assignment replaces any earlier entry with the same id or source instead of
	/// throwing.
	/// </summary>
	public void Register(string id, string target, string source, bool isExternal)
	{
		MappingEntry entry = new MappingEntry(id, target, source, isExternal);
		this.byId[id] = entry;
		this.bySource[source] = entry;
	}

	IEnumerator IEnumerable.GetEnumerator() =>
		this.byId.GetValueList().GetEnumerator();

	public int Count() =>
		this.byId.Count;
}
