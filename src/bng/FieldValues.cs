namespace bng
{
	/// <summary>
	/// The stored values behind a field selection. A shape's selection keeps the line and fill
	/// properties and the raw attributes and XML its importer read; a contact's keeps the name
	/// fields, the company with its address, and the details with the home entries. Every field
	/// starts null.
	/// </summary>
	internal class FieldValues
	{
		internal agd.LineProperties Line;
		internal chp.FillProperties Fill;
		internal string FirstAttribute;
		internal string LastAttribute;
		internal string NameAttribute;
		internal string LinkedCellAttribute;
		internal string GroupFillXml;
		internal string PatternXml;

		/// <summary>
		/// Set when the values were read for a group (IsGroup) or for a line (IsLine).
		/// </summary>
		internal bool IsGroup;
		internal bool IsLine;

		/// <summary>
		/// Asks the XML export to write lines and connector presets as connector elements
		/// (CellXmlExporter.IsConnectorShape); false unless set.
		/// </summary>
		internal bool UseConnectorElements;

		internal string FirstName;
		internal string LastName;
		internal string MiddleName;
		internal string Nickname;
		internal string Suffix;
		internal string Title;
		internal CompanyValues Company;
		internal DetailValues Details;

		/// <summary>
		/// A company: its name and its address.
		/// </summary>
		internal class CompanyValues
		{
			internal string Name;
			internal AddressValues Address;
		}

		/// <summary>
		/// A postal address.
		/// </summary>
		internal class AddressValues
		{
			internal string City;
			internal string Country;
			internal string Region;
			internal string Street;
		}

		/// <summary>
		/// The details of a contact, with the entries of the home address.
		/// </summary>
		internal class DetailValues
		{
			internal string Anniversary;
			internal string Assistant;
			internal string Birthday;
			internal string Department;
			internal string Email;
			internal string Fax;
			internal string JobTitle;
			internal string Manager;
			internal string Mobile;
			internal string Notes;
			internal string Office;
			internal string Pager;
			internal string Phone;
			internal string Spouse;
			internal string WebPage;
			internal HomeValues Home;
		}

		/// <summary>
		/// The home entries of a contact.
		/// </summary>
		internal class HomeValues
		{
			internal string Categories;
			internal string City;
			internal string Country;
			internal string Email;
			internal string Fax;
			internal string Label;
			internal string Latitude;
			internal string Longitude;
			internal string Mobile;
			internal string Note;
			internal string Phone;
			internal string PostalCode;
			internal string Region;
			internal string Street;
			internal string TimeZone;
			internal string WebPage;
		}
	}
}
