namespace dw
{
	/// <summary>
	/// The icon set of a conditional format: its kind (kkz/kla) and its icon index (klb/klc).
	/// </summary>
	internal class dbr
	{
		private bdj.BdjKind kind;
		private int index;

		internal bdj.BdjKind kkz()
		{
			return this.kind;
		}

		internal void kla(bdj.BdjKind value)
		{
			this.kind = value;
		}

		internal int klb()
		{
			return this.index;
		}

		internal void klc(int value)
		{
			this.index = value;
		}
	}
}
