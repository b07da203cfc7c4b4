namespace cph
{
	/// <summary>
	/// Key of a value kept in an attribute bag while a document is read, so that its writer can put it
	/// back: root attributes, an extension list, raw XML, a caption, a refresh error, workbook options, a
	/// style sheet, custom XML, extensions, the field codes and the attributes of a colour extension.
	/// </summary>
	public enum AttributeKind
	{
		RootAttributes = 0,
		ExtensionList = 1,
		RawXml = 2,
		Caption = 3,
		RefreshError = 4,
		WorkbookOptions = 5,
		Stylesheet = 6,
		CustomXml = 7,
		Extensions = 8,
		FLDDSPCODE = 9,
		FORMULA = 10,
		SEQCODE = 11,
		Extension = 12,
	}
}
