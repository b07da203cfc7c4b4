using Config2;
using ByteUtils;

/// <summary>
/// Immutable relationship record of id, target, source and an external flag. RelationshipWriter
/// reads it back and writes the external flag as an extra attribute only when it is true.
/// </summary>
internal class MappingEntry
{
	private readonly string id;

	private readonly string target;

	private readonly string source;

	private readonly bool isExternal;

	public MappingEntry(string id, string target, string source, bool isExternal)
	{
		// Each of id, target and source goes through ConversionHelper.RequireNonEmpty before being stored.
		ConversionHelper.RequireNonEmpty(id, FeatureFlags.atbh(285312));
		ConversionHelper.RequireNonEmpty(target, FeatureFlags.atbh(285320));
		ConversionHelper.RequireNonEmpty(source, FeatureFlags.atbh(285332));
		this.id = id;
		this.source = source;
		this.target = target;
		this.isExternal = isExternal;
	}

	public string Id() =>
		this.id;

	public string Target() =>
		this.target;

	public string Source() =>
		this.source;

	public bool IsExternal() =>
		this.isExternal;
}
