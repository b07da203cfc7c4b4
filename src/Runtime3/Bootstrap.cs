// fs.Bootstrap is this class under another namespace name: the alias points those callers here.
global using fs = Runtime3;

namespace Runtime3
{
	/// <summary>
	/// The library's one-time start-up, run from the constructors of its main classes: the first
	/// call loads the table of strings and switches (Config2.FeatureFlags); later calls return at
	/// once.
	/// </summary>
	internal static class Bootstrap
	{
		private static int started;

		internal static void EnsureInitialized()
		{
			if (System.Threading.Interlocked.Exchange(ref started, 1) == 0)
			{
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Config2.FeatureFlags).TypeHandle);
			}
		}

		internal static void Initialize()
		{
			EnsureInitialized();
		}

		internal static void SLV0fFIsptsZtjvFft17()
		{
			EnsureInitialized();
		}
	}
}
