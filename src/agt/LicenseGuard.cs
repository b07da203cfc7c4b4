namespace agt
{
	/// <summary>
	/// The state word the licence loader resets before it reads a licence and checks afterwards:
	/// while it is positive the loader stops before accepting a licence, and the value 4096 makes
	/// the licence status Fail. Nothing but smethod_2 changes it.
	/// </summary>
	internal static class LicenseGuard
	{
		private static int state;

		/// <summary>
		/// Sets the state word.
		/// </summary>
		internal static void smethod_2(int value)
		{
			state = value;
		}

		/// <summary>
		/// The state word as the loader tests it before the feature and date checks.
		/// </summary>
		internal static int smethod_1()
		{
			return state;
		}

		/// <summary>
		/// The state word as the status query tests it.
		/// </summary>
		internal static int aeru()
		{
			return state;
		}
	}
}
