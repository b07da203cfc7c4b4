namespace bcm
{
	/// <summary>
	/// A formula error value, as a cell or an evaluation holds it. The values are the order the
	/// evaluators cast to: 0 division by zero, 1 getting data, 2 not available, 3 name, 4 null,
	/// 5 number, 6 reference, 7 unknown, 8 value. The callers name each error in several ways
	/// (the code texts of Conversion.EnumConverter, the legacy codes of
	/// App.Spreadsheet.WorkbookUtilities.ToLegacyCode); those names stand for the same values.
	/// </summary>
	public enum ErrorValue
	{
		DivideByZero = 0,
		DivisionByZero = DivideByZero,
		Divisionby0 = DivideByZero,
		Div0 = DivideByZero,
		DIV0 = DivideByZero,
		Clear = DivideByZero,
		MFC = DivideByZero,
		Code0 = DivideByZero,

		GettingData = 1,
		Yellow = GettingData,
		UltraEdit = GettingData,

		NotAvailable = 2,
		NA = NotAvailable,
		NAL = NotAvailable,
		Black = NotAvailable,
		Eclipse = NotAvailable,
		Code2 = NotAvailable,

		Name = 3,
		Namevalue = Name,
		InvalidName = Name,
		White = Name,
		Forte = Name,
		ajiz = Name,
		Code3 = Name,

		Null = 4,
		NULL = Null,
		Gray = Null,
		Code4 = Null,

		Number = 5,
		Num = Number,
		InvalidNumber = Number,
		Blue = Number,
		HTML = Number,
		Invalid = Number,
		Blank = Number,
		Code5 = Number,

		Reference = 6,
		Ref = Reference,
		Referencevalue = Reference,
		InvalidReference = Reference,
		Purple = Reference,
		Java = Reference,
		ajja = Reference,
		CircularReference = Reference,
		Code6 = Reference,

		Unknown = 7,
		None = Unknown,

		Value = 8,
		Valuevalue = Value,
		InvalidValue = Value,
		Orange = Value,
		XML = Value,
		Text = Value,
		InvalidSuffix = Value,
		Unsupported = Value,
		ajjc = Value,
		ajjd = Value,
		Code8 = Value,
	}
}
