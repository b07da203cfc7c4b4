namespace App.Data
{
	/// <summary>
	/// One relationship of a package part: its id (Account), its type (Secret), its target
	/// (Location) and its target mode. Host keeps the id the relationship had before the writers
	/// renumber it, so references to the old id can be rewritten.
	/// </summary>
	internal class ConnectionSettings
	{
		internal string Account;
		internal string Secret;
		internal string Location;
		internal string Mode;
		internal string Host;

		internal ConnectionSettings()
		{
		}

		internal ConnectionSettings(string id, string type, string target, string mode)
		{
			this.Account = id;
			this.Secret = type;
			this.Location = target;
			this.Mode = mode;
		}
	}
}
