namespace Charting6
{
    /// <summary>
    /// Only static fields, so all charts share these values; the static constructor sets them.
    /// </summary>
    internal partial struct AxisHelper
    {
        public static int FirstValue;
        public static int DataTableGap;
        public static int TertiarySpacing;

        /// <summary>
        /// Lays out a chart that was not laid out yet, so painting finds every position set.
        /// </summary>
        internal static void InitializeArea(ChartModel2.ChartArea area)
        {
            LayoutChart(area);
            area.isInitialized = true;
        }
    }
}
