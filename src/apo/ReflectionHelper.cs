namespace apo
{
	/// <summary>
	/// Type handles for the metadata tokens the code names types by: the column types that
	/// Spreadsheet5.Worksheet2.ExportDataTable gives and compares (text, boolean, integer,
	/// double and date columns).
	/// </summary>
	internal static class ReflectionHelper
	{
		internal static System.RuntimeTypeHandle GetTypeHandle(int token)
		{
			switch (token)
			{
				case 16777219:
					return typeof(string).TypeHandle;
				case 16777221:
					return typeof(bool).TypeHandle;
				case 16777230:
					return typeof(int).TypeHandle;
				case 16777367:
					return typeof(double).TypeHandle;
				case 16777369:
					return typeof(System.DateTime).TypeHandle;
				default:
					throw new System.ArgumentOutOfRangeException("token");
			}
		}
	}
}
