namespace Charting6
{
    /// <summary>
    /// Only static fields, so all charts share these values, starting at zero.
    /// </summary>
    internal struct AxisHelper
    {
        public static int FirstValue;
        public static int DataTableGap;
        public static int TertiarySpacing;
    }
}
