namespace Charting11
{
    /// <summary>
    /// Fields are mutable statics, so one assignment affects every reader.
    /// </summary>
    partial class AxisScaleHelper
    {
    }
}
