namespace lk
{
	/// <summary>
	/// One entry of a package's content-type list: a default entry (alcw true) gives the content
	/// type (alcz) of every part with an extension (alcx); an override entry gives the content
	/// type of one part (alcy).
	/// </summary>
	internal class BuildFile
	{
		internal bool alcw;
		internal string alcx;
		internal string alcy;
		internal string alcz;
	}
}
