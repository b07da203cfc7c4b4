using System.IO;

namespace bbw
{
	/// <summary>
	/// A binary part of a web archive: its decoded content (nkr) and the tag it came with (nks).
	/// </summary>
	internal class ResourceEntry
	{
		internal Stream nkr;
		internal string nks;
	}
}
