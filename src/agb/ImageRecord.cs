namespace agb
{
	/// <summary>
	/// An embedded object (OLE or image) as a reader finds it before it is attached to a shape:
	/// its shape id (alcs), its id and progid (alcn, alcm), its linked target and relationship
	/// type (alco, alcp), the entry reference and lock text (alcq, alcr), whether it is linked
	/// (alct) and locked (alcu), and its raw header (alcv).
	/// </summary>
	internal class ImageRecord
	{
		internal string alcm;
		internal string alcn;
		internal string alco;
		internal string alcp;
		internal string alcq;
		internal string alcr;
		internal string alcs;
		internal bool alct;
		internal bool alcu;
		internal byte[] alcv;
	}
}
