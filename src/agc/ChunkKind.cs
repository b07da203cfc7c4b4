namespace agc
{
    /// <summary>
    /// Kind of a sheet. The BIFF writer turns Module (0) into sheet type 6, biff4 (Chart) into 2
    /// and biff2 (MacroSheet) into 1; Chart is 2 where the code casts it. Grid and Program name the
    /// worksheet, Subprogram and ChartSheet the chart sheet. The other names were merged in by the renaming.
    /// </summary>
    public enum ChunkKind
    {
        Module = 0,
        MacroSheet = 1,
        Chart = 2,
        Worksheet = 3,
        Dialog = 4,
        Fixed = 5,
        Shared = 6,
        Template = 7,
        Document = 8,
        Windows = 9,
        Linux = 10,
        const_1 = 11,
        const_2 = 12,
        xls97 = 13,

        biff2 = MacroSheet,
        biff4 = Chart,
        Grid = Worksheet,
        Program = Worksheet,
        Subprogram = Chart,
        ChartSheet = Chart
    }
}
