namespace cnu
{
    /// <summary>
    /// Internal file format of a workbook, as detected on load and chosen on save. The file
    /// formats share their numbers with OutputKind. Biff8 is the record version of Xls; Standard,
    /// Full and Extended are the package kinds of Xlsx, Xlsm and Xltm (only the macro-enabled ones
    /// export the main stream). The remaining names were merged in by the renaming.
    /// </summary>
    public enum AlgorithmKind
    {
        Csv = 1,
        Excel2 = 2,
        Excel3 = 3,
        Excel4 = 4,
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
        XlsbLegacy = 17,
        Fods = 19,
        Sxc = 21,
        Json = 22,
        Markdown = 30,
        CompoundDocument = 40,
        OpenDocument = 41,
        OtherPackage = 42,
        TextDocument = 43,
        XmlDocument = 44,
        xls2007 = 45,
        xzw = 46,
        Windows_95 = 47,
        Unix_UnixWare = 48,

        Biff8 = Xls,
        Standard = Xlsx,
        Full = Xlsm,
        Extended = Xltm
    }
}
