/*
 * Two static defaults, a size of 28 and a ratio of 0.5, which the static constructor sets before
 * first use.
 */
namespace Charting.Defaults
{
	internal class ChartDefaults
	{
		public ChartDefaults() { }

		static ChartDefaults()
		{
			DefaultSize = 28;
			DefaultRatio = 0.5F;
		}
		internal static int DefaultSize;
		internal static float DefaultRatio;
	}
}
