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

		// The readers and writers reach the fields under these names as well: the table id (id),
		// its name (minorVersion), the path of its part (majorVersion) and its raw markup (trademark).
		internal string aggg { get { return this.id; } set { this.id = value; } }

		internal string aggh { get { return this.minorVersion; } set { this.minorVersion = value; } }

		internal string aggi { get { return this.majorVersion; } set { this.majorVersion = value; } }

		internal string aggl { get { return this.trademark; } set { this.trademark = value; } }
	}
}
