namespace Progress
{
	/// <summary>
	/// Counts the load steps that have started (the readers call qub when one begins), so that a
	/// caller can tell how far a load got.
	/// </summary>
	internal static class ProgressTracker
	{
		internal static int StepsStarted;

		internal static void qub()
		{
			System.Threading.Interlocked.Increment(ref StepsStarted);
		}
	}
}
