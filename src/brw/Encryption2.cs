namespace brw
{
	/// <summary>
	/// A hook the caller sets on the web save options. When it is set, the exporter writes no
	/// picture files of its own: for each drawing object it calls nkt, and a string result is the
	/// file name the page refers to.
	/// </summary>
	public interface Encryption2
	{
		/// <summary>
		/// Stores the wrapped drawing object's picture; returns its file name, or anything else
		/// for none.
		/// </summary>
		object nkt(Interop.ComWrapper item);
	}
}
