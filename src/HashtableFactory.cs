using System.Collections;
using System.Collections.Specialized;

/// <summary>
/// Builds Hashtables whose string keys match regardless of letter case, so "A.xml" and "a.xml"
/// count as one key.
/// </summary>
internal class HashtableFactory
{
	internal static Hashtable CreateCaseInsensitiveTable() =>
		CollectionsUtil.CreateCaseInsensitiveHashtable();

	public HashtableFactory()
	{
	}
}
