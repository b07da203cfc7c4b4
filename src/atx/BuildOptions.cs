namespace atx
{
	/// <summary>
	/// The options of one page part read from a package: its path (Path; FileName) and whether
	/// the page advances on a click (AdvanceOnClick, read by AdvancesOnClick) and after its time (AdvanceAfterTime, read by AdvancesAfterTime).
	/// Both switches are on until a part turns them off.
	/// </summary>
	internal class BuildOptions
	{
		internal string Path;
		internal bool AdvanceAfterTime = true;
		internal bool AdvanceOnClick = true;

		internal string FileName
		{
			get { return this.Path; }
		}

		internal bool AdvancesAfterTime()
		{
			return this.AdvanceAfterTime;
		}

		internal bool AdvancesOnClick()
		{
			return this.AdvanceOnClick;
		}
	}
}
