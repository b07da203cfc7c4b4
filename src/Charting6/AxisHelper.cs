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
    }
}
