/// <summary>
/// Mutable struct holding a key string and a value string in public fields.
/// </summary>
internal struct NamePair
{
	internal string Key;

	internal string Value;

	internal NamePair(string key, string value)
	{
		this.Key = key;
		this.Value = value;
	}
}
