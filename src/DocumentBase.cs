using Collections10;
using Config2;

/// <summary>
/// Base for package documents: it holds the entry collection and archive writer that subclasses set
/// up, plus a package-level IdMapper.
/// </summary>
internal abstract class DocumentBase
{
	private readonly IdMapper relationIds;

	protected EntryCollection entries;

	protected bmo.ZipArchiveWriter archive;

	public EntryCollection Entries() =>
		this.entries;

	public void SetEntries(EntryCollection value)
	{
		this.entries = value;
	}

	public IdMapper RelationIds() =>
		this.relationIds;

	/// <summary>
	/// Paths not starting with atbh(284320) come back unchanged; other paths are made relative to
	/// basePath. For example, basePath "/a/b/c" and path "/a/d" share slashes at positions 0 and 2,
	/// so start is 3. The one slash in "b/c" adds one atbh(284326), and then "d" follows.
	/// </summary>
	public static string ResolveRelativePath(string basePath, string path)
	{
		int lastSlash = 0;
		if (!FeatureFlags.atbg(13864))
		{
			if (!path.StartsWith(FeatureFlags.atbh(284320)))
			{
				return path;
			}
			int length = System.Math.Min(basePath.Length, path.Length);
			for (int i = 0; i < length; i++)
			{
				if (basePath[i] == '/' && path[i] == '/')
				{
					lastSlash = i;
				}
				if (basePath[i] != path[i])
				{
					break;
				}
			}
		}
		int start = lastSlash + 1;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int j = start; j < basePath.Length; j++)
		{
			if (basePath[j] == '/')
			{
				stringBuilder.Append(FeatureFlags.atbh(284326));
			}
		}
		stringBuilder.Append(path, start, path.Length - start);
		return stringBuilder.ToString();
	}

	protected DocumentBase()
	{
		this.relationIds = new IdMapper(FeatureFlags.atbh(284336));
	}
}
