namespace wx
{
	/// <summary>
	/// A marker of an encoded link path. Each value is the control character that stands in the
	/// path: 1 a volume (a drive letter, or '@' for a UNC path), 2 the root of the current volume,
	/// 3 a directory step down, 4 a step up, 6 the startup directory, 7 the alternate startup
	/// directory, 8 the library directory. None keeps a path without separators unencoded.
	/// </summary>
	public enum Alignment
	{
		None = 0,
		Volume = 1,
		Left = Volume,
		SameVolume = 2,
		DownDir = 3,
		UpDir = 4,
		StartupDir = 6,
		AltStartupDir = 7,
		LibraryDir = 8,
	}
}
