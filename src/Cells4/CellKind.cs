namespace Cells4
{
    /// <summary>
    /// Kind of value a cell holds. The renaming gave several members two or three names
    /// (Number and Numeric, String and Text, Null, Blank, Empty and Nothing ...); each such name is an
    /// alias of one value. Values 0 to 5 are fixed by the casts in EnumDescriptions and
    /// ReportPageRenderer.
    /// </summary>
    public enum CellKind
    {
        Boolean = 0,
        DateTime = 1,
        Error = 2,
        Null = 3,
        Number = 4,
        String = 5,
        RichText = 6,
        Time = 7,
        Custom = 8,
        Default = 9,
        Currency = 10,
        None = 11,
        cAttrForEmpty = 12,
        cAttrNull = 13,
        cAttrSet = 14,
        DrawLeft = 20,
        CenterLeft = 21,
        CenterCenter = 22,
        CenterRight = 23,
        DrawRight = 24,
        LeftRight = 25,
        RightLeft = 26,

        IsDateTime = DateTime,
        Date = DateTime,
        datetime = DateTime,
        Blank = Null,
        Empty = Null,
        dlk = Null,
        Nothing = Null,
        Numeric = Number,
        num = Number,
        Text = String,
        Unknown = RichText
    }
}
