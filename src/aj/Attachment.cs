namespace aj
{
	/// <summary>
	/// A text attachment of a sheet written as a part of its own: its source name (aopo), the
	/// relationship id made for it (aopp), its part name (aopq; Name) and its content as UTF-16
	/// bytes (aopr; Data).
	/// </summary>
	internal class Attachment
	{
		internal string aopo;
		internal string aopp;
		internal string aopq;
		internal byte[] aopr;

		internal string Name
		{
			get { return this.aopq; }
		}

		internal byte[] Data
		{
			get { return this.aopr; }
		}
	}
}
