namespace ky {
    /// <summary>
    /// How a stored category axis (Charting.Axes.Axis.DisplayUnit) treats its categories, as the
    /// date-axis record sets it (SheetProtocol/RecordDecoder.ReadDateAxis): 0 chosen automatically,
    /// 1 text categories, 2 a date axis (written with base/major/minor time units).
    /// </summary>
    public enum AxisDisplayUnit {
        Automatic = 0,
        Text = 1,
        Category = Text,
        Date = 2
    }
}
