namespace qk
{
    /// <summary>
    /// Load format held by the load options. Csv is 1 and TabDelimited 11 (CsvLoadOptions);
    /// the file formats share their numbers with OutputKind. Default is Auto (detect).
    /// </summary>
    public enum CsvFormat
    {
        Auto = 0,
        Csv = 1,
        Xls = 5,
        Xlsx = 6,
        Xlsb = 7,
        TabDelimited = 11,
        Xlam = 12,
        Html = 13,
        Mhtml = 14,
        SpreadsheetML = 16,
        CompoundDocument = 40,
        OpenDocument = 41,
        OtherPackage = 42,
        TextDocument = 43,
        XmlDocument = 44,
        nft = 50,
        Unknown = 255,

        Default = Auto,
        SpreadsheetXml = SpreadsheetML
    }
}
