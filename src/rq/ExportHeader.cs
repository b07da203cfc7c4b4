namespace rq
{
	/// <summary>
	/// One entry of a package's manifest as the writers collect it: the type of a part
	/// (method_0) and its path (method_1).
	/// </summary>
	internal class ExportHeader
	{
		private string type;
		private string path;

		internal ExportHeader(string type, string path)
		{
			this.type = type;
			this.path = path;
		}

		internal string GetContentType()
		{
			return this.type;
		}

		internal string GetPath()
		{
			return this.path;
		}
	}
}
