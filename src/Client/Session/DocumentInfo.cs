using System.Collections;

namespace Client.Session
{
	/// <summary>
	/// Workbook-level data a loader keeps for the next save: the application settings read as text
	/// (mib to mif), the extended relationship entries (mig), the tokens and errors met while
	/// reading (mih), and two raw XML parts (mik, mil).
	/// </summary>
	internal class DocumentInfo
	{
		internal string mib;
		internal string mic;
		internal string mid;
		internal string mie;
		internal string mif;
		internal ArrayList mig = new ArrayList();
		internal ArrayList mih = new ArrayList();
		internal string mik;
		internal string mil;
	}
}
