namespace byq
{
	/// <summary>
	/// A custom property of a sheet: its name and its text value (a package keeps the value in a
	/// part of its own as UTF-16 text).
	/// </summary>
	internal class AttachmentData
	{
		private string name;
		private string value;

		internal AttachmentData(string name, string value)
		{
			this.name = name;
			this.value = value;
		}

		/// <summary>
		/// The property's name.
		/// </summary>
		internal string GetName()
		{
			return this.name;
		}

		/// <summary>
		/// The property's text value.
		/// </summary>
		internal string GetValue()
		{
			return this.value;
		}
	}
}
