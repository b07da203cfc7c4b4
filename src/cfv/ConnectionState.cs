namespace cfv
{
	/// <summary>
	/// Connection kind named by the converter; bank is the default.
	/// </summary>
	public enum ConnectionState
	{
		normal,
		bank,
		shanxi,
		sichuan,
		sichuan_taiKang,
	}
}
