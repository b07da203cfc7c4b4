/*
 * Holds the settings for reading CSV text: a separator string, an encoding with a flag telling
 * whether one was chosen, per-column parsers, and switches for trimming values and ignoring blank
 * rows. Both constructors start with Encoding.Default, trimming on and blank rows ignored, and the
 * separator depends on the chosen format. Callers read the separator either whole or as its first
 * character, with ',' as the fallback.
 */
namespace Spreadsheet.Csv {
    [System.Runtime.InteropServices.ComVisible(true)]
    public class CsvLoadOptions : global::Common.ExportOptions {
        private string separator;
        private System.Text.Encoding encoding;
        internal bool encodingIsDefault;

        /// <summary>
        /// True while no encoding was chosen, so files are read with the reader's own default.
        /// </summary>
        internal bool UseDefaultEncoding { get { return encodingIsDefault; } }

        /// <summary>
        /// Second name for the same flag that UseDefaultEncoding reads.
        /// </summary>
        internal bool afby { get { return encodingIsDefault; } }
        private cbb.ParserBase[] columnTypes;
        private bool trimValues;
        private bool ignoreBlankRows;
        public CsvLoadOptions() {
            encoding = System.Text.Encoding.Default;
            encodingIsDefault = true;
            trimValues = true;
            ignoreBlankRows = true;
            this.format = (qk.CsvFormat)1;
            separator = Config2.FeatureFlags.atbh(272030);
        }
        
        public CsvLoadOptions(qk.CsvFormat csvFormat) {
            encoding = System.Text.Encoding.Default;
            encodingIsDefault = true;
            trimValues = true;
            ignoreBlankRows = true;
            this.format = csvFormat;
            // Formats other than 0, 1 and 11 leave separator null, so GetSeparatorChar returns ','
            // and HasSingleCharSeparator returns false.
            switch (csvFormat) {
                case (qk.CsvFormat)11:
                    separator = Config2.FeatureFlags.atbh(272036);
                    break;
                case (qk.CsvFormat)0:
                case (qk.CsvFormat)1:
                    separator = Config2.FeatureFlags.atbh(272042);
                    break;
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public char GetSeparatorChar() {
            // Only the first character is used: a separator of "|;" gives '|', and null or an
            // empty string gives ','.
            if (separator != null && separator.Length >= 1) return separator[0];
            return ',';
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public void SetSeparatorChar(char value) {
            // The stored separator is the atbh(272046) text with value appended, and
            // GetSeparatorChar then returns the first character of that whole string.
            separator = string.Concat(Config2.FeatureFlags.atbh(272046), value);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string GetSeparator() {
            return separator;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetSeparator(string value) {
            separator = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasSingleCharSeparator() {
            // True only for a length of exactly 1; null or a longer separator returns false.
            return separator != null && separator.Length == 1;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Text.Encoding GetEncoding() {
            return encoding;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetEncoding(System.Text.Encoding value) {
            encoding = value;
            // Any call, even one passing Encoding.Default, marks the encoding as chosen.
            encodingIsDefault = false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public cbb.ParserBase[] GetColumnTypes() {
            return columnTypes;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public void SetColumnTypes(cbb.ParserBase[] value) {
            columnTypes = value;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetTrimValues() {
            return trimValues;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public void SetTrimValues(bool value) {
            trimValues = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool GetIgnoreBlankRows() {
            return ignoreBlankRows;
        }
    }
}
