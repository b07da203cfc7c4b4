using System.Collections;

namespace qr
{
	/// <summary>
	/// A package part the loader found and a save copies back as it was: its name in the source
	/// package (akrw), the folder it was found in (akrv), its name in the saved package (akrx)
	/// and its relationship entries (akry).
	/// </summary>
	internal class FileRecord
	{
		internal string akrw;
		internal string akrv;
		internal string akrx;
		internal ArrayList akry;
	}
}
