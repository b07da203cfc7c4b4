using System.Collections;

namespace so
{
	/// <summary>
	/// One element of a link node or layout: its kind (syr), its text (syt, null for none) and
	/// its attributes (sys), each a string[2] of qualified name and value.
	/// </summary>
	internal class ElementRecord
	{
		internal aqd.ElementKind syr;
		internal string syt;
		internal ArrayList sys = new ArrayList();

		internal ElementRecord(aqd.ElementKind kind, string text)
		{
			this.syr = kind;
			this.syt = text;
		}
	}
}
