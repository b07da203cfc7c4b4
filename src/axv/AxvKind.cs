namespace axv
{
	/// <summary>
	/// Kind 0 to 2 of a differential format, as the converter reads and writes it; 0 is the default and is
	/// not written.
	/// </summary>
	public enum AxvKind
	{
	}
}
