namespace bql
{
	/// <summary>
	/// File format of an embedded document, as the workbook utilities detect it.
	/// </summary>
	public enum FormatKind
	{
		Unknown,
		Document,
		MS_Excel,
		MS_Excel_97_2003,
		MS_Excel_Template,
		Openoffice_OASIS_Calc_V1_0,
		DPS_FileFormat,
		W3C_MHTML,
		W3C_XML,
	}
}
