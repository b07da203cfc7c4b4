namespace App.Data3
{
	/// <summary>
	/// One shared item of a pivot cache field: its value (text, number, date, flag or null for
	/// the empty item) and whether the cache stores it as text.
	/// </summary>
	public class NamedValue
	{
		public object Value;

		public bool IsText;
	}
}
