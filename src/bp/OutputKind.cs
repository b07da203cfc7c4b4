namespace bp
{
    /// <summary>
    /// Save format. Xls is 5, Sxc 21, Json 22 and Markdown 30, as the save option classes set
    /// them; the file formats share their numbers with AlgorithmKind and CsvFormat. Aliases name
    /// the kind an option class stands for (PlainTextOptions saves SpreadsheetML, FormatOptions
    /// Xlsb, ImageOptions Ods, WorkbookOptions Fods).
    /// </summary>
    public enum OutputKind
    {
        Auto = 0,
        Csv = 1,
        Xls = 5,
        Xlsx = 6,
        Xlsb = 7,
        Xlsm = 8,
        Xltx = 9,
        Xltm = 10,
        TabDelimited = 11,
        Xlam = 12,
        Html = 13,
        MHtml = 14,
        Ods = 15,
        SpreadsheetML = 16,
        Fods = 19,
        Sxc = 21,
        Json = 22,
        Xps = 23,
        Svg = 24,
        Markdown = 30,
        Unknown = 255,

        Excel97To2003 = Xls,
        Mhtml = MHtml,
        PlainText = SpreadsheetML,
        Formatted = Xlsb,
        Image = Ods,
        Workbook = Fods
    }
}
