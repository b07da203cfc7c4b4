namespace Client.Settings2
{
	/// <summary>
	/// The standard a written PDF file must conform to. 0, the default, asks for none; PdfA
	/// asks for the archive profile.
	/// </summary>
	public enum ComplianceLevel
	{
		PdfA = 1,
	}
}
