namespace bvf {
    /// <summary>
    /// Kind of a stored chart axis (Charting.Axes.Axis), as the axis record's type field holds it:
    /// 0 category (x), 1 value (y), 2 series (z, 3-D charts only). Date marks a category axis
    /// plotted as dates (the chart image exporter places such legacy axes between categories).
    /// </summary>
    internal enum AxisType {
        Category = 0,
        Value = 1,
        Series = 2,
        Date = 3
    }
}
