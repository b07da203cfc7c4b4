namespace atx
{
	/// <summary>
	/// The options of one page part read from a package: its path (mxt; FileName) and whether
	/// the page advances on a click (mxv, read by mxy) and after its time (mxu, read by mxw).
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
