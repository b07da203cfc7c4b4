namespace Metadata2
{
	/// <summary>
	/// Plain string holder with no checks. Unset fields stay null.
	/// </summary>
	internal class DocumentMetadata
	{
		internal string id;

		internal string minorVersion;

		internal string majorVersion;

		internal string keywords;

		internal string creator;

		internal string trademark;
	}
}
