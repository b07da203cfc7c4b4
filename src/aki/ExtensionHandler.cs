namespace aki
{
	/// <summary>
	/// A master page read from a document's style part: its name (aons), the page layout it uses
	/// (aont), and the left, centre and right texts of its header (aonw), footer (aonx) and of the
	/// header and footer of even pages (aony, aonz). aonu and aonv tell whether the even page
	/// header and footer are shown.
	/// </summary>
	internal class ExtensionHandler
	{
		internal string aons;
		internal string aont;
		internal string[] aonw;
		internal string[] aonx;
		internal string[] aony;
		internal string[] aonz;
		internal bool aonu;
		internal bool aonv;

		/// <summary>
		/// Applies the page to a sheet that uses it: its page layout, then the header and footer
		/// texts. Shown even page texts make odd and even pages differ.
		/// </summary>
		internal void aooa(App.Printing.PageSetup setup, Spreadsheet.Model.WorkbookData data)
		{
			if (aont != null && data.Drawings != null)
			{
				eq.PageLayout layout = (eq.PageLayout)data.Drawings.PageLayouts[aont];
				if (layout != null)
				{
					layout.Apply(setup);
				}
			}
			for (int section = 0; section < 3; section++)
			{
				if (aonw != null)
				{
					setup.SetHeaderSection(section, aonw[section]);
				}
				if (aonx != null)
				{
					setup.SetFooterSection(section, aonx[section]);
				}
				if (aonu && aony != null)
				{
					setup.SetEvenPageHeaderSection(section, aony[section]);
				}
				if (aonv && aonz != null)
				{
					setup.SetEvenPageFooterSection(section, aonz[section]);
				}
			}
			if (aonu || aonv)
			{
				setup.SetFlagBit1(true);
			}
		}
	}
}
