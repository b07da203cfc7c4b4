namespace blu
{
	/// <summary>
	/// A page setup read from the content, registered under its entry name (SetName): its caption
	/// (method_0/method_1), whether it is active (method_2/method_3) and its lookup kind
	/// (method_4).
	/// </summary>
	internal class PageSetupInfo
	{
		private string name;
		private string caption;
		private bool active;
		private bfo.LookupKind lookup;

		internal void SetName(string value)
		{
			this.name = value;
		}

		internal string GetCaption()
		{
			return this.caption;
		}

		internal void SetCaption(string value)
		{
			this.caption = value;
		}

		internal bool IsActive()
		{
			return this.active;
		}

		internal void SetActive(bool value)
		{
			this.active = value;
		}

		internal void SetLookupKind(bfo.LookupKind value)
		{
			this.lookup = value;
		}
	}
}
