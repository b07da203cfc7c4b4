namespace Charting11
{
    /// <summary>
    /// Fields are mutable statics, so one assignment affects every reader.
    /// </summary>
    class AxisScaleHelper
    {
        public static int DefaultMajorDivisions = 0;
        public static int DefaultMinorDivisions = 0;
        public static int DefaultLabelPadding = 0;
        public static int DefaultHeaderHeight = 0;
    }
}
