namespace blu
{
	/// <summary>
	/// A page setup read from the content, registered under its entry name (aqwp): its caption
	/// (method_0/method_1), whether it is active (method_2/method_3) and its lookup kind
	/// (method_4).
	/// </summary>
	internal class PageSetupInfo
	{
		private string name;
		private string caption;
		private bool active;
		private bfo.LookupKind lookup;

		internal void aqwp(string value)
		{
			this.name = value;
		}

		internal string method_0()
		{
			return this.caption;
		}

		internal void method_1(string value)
		{
			this.caption = value;
		}

		internal bool method_2()
		{
			return this.active;
		}

		internal void method_3(bool value)
		{
			this.active = value;
		}

		internal void method_4(bfo.LookupKind value)
		{
			this.lookup = value;
		}
	}
}
