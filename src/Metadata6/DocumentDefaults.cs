/*
 * Holds shared static defaults: two labels looked up by number from FeatureFlags.atbh and a count
 * of 10, all set once in the static constructor.
 */
namespace Metadata6
{
	internal struct DocumentDefaults
	{
		public static string DefaultLabel;

		public static string FallbackLabel;

		public static long DefaultCount;

		static DocumentDefaults()
		{
			DocumentDefaults.DefaultLabel = Config2.FeatureFlags.atbh(297116);
			DocumentDefaults.FallbackLabel = Config2.FeatureFlags.atbh(297130);
			DocumentDefaults.DefaultCount = 10L;
		}
	}
}
