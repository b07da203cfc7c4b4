/*
 * Holds the settings for one export as private fields behind Get/Set method pairs, with defaults
 * set by the two constructors. Most setters only store their value. SetTitle and SetZoom also
 * raise the internal flags hasCustomTitle and scaleChanged, which code in the assembly can read to
 * tell a caller-chosen value from a constructor default. The zoom is kept as a ushort in
 * twentieths, and GetZoom and SetZoom convert between that form and a double.
 */
namespace Common
{
    using anj;
    using Config2;
    using qk;
    using Spreadsheet.Loading;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Tracking;

    [ComVisible(true)]
    public class ExportOptions
    {
        /// <summary>
        /// Readable by anyone through GetFormat, but it can only be replaced at construction, by
        /// SetFormat from inside the assembly, or by a subclass.
        /// </summary>
        protected CsvFormat format;
        private string outputName;
        private bool includeMetadata;
        private bool compressOutput;
        private LoadOptions textOptions;
        private bool optimizeImages;
        private LanguageId pageWidth;
        private LanguageId pageHeight;
        private bool useDefaultFonts;
        /// <summary>
        /// Set to true by SetTitle and never cleared in this class. The constructors assign a
        /// default title but leave this flag false.
        /// </summary>
        internal bool hasCustomTitle;
        /// <summary>
        /// Set to true only by SetZoom. The constructors' default zoom of 200 leaves it false.
        /// </summary>
        internal bool scaleChanged;
        private string title;
        /// <summary>
        /// Stored in twentieths, so the default of 200 reads back from GetZoom as 10.
        /// </summary>
        private ushort zoom;
        private Latch borderStyle;
        private bool fitToPage;
        private bool hidden;

        /// <summary>
        /// Turns metadata and default fonts on, sets the stored zoom to 200 and the format to
        /// CsvFormat.Default. Every other field keeps its zero or null value.
        /// </summary>
        public ExportOptions()
        {
            this.includeMetadata = true;
            this.useDefaultFonts = true;
            this.title = FeatureFlags.atbh(113700);
            this.zoom = 200;
            this.format = CsvFormat.Default;
        }

        /// <summary>
        /// Applies the same defaults as the parameterless constructor, except that the format comes
        /// from value and the default title is read from a different FeatureFlags.atbh entry.
        /// </summary>
        public ExportOptions(CsvFormat value)
        {
            this.includeMetadata = true;
            this.useDefaultFonts = true;
            this.title = FeatureFlags.atbh(113714);
            this.zoom = 200;
            this.format = value;
        }

        [SpecialName]
        public CsvFormat GetFormat() => 
            this.format;

        internal void SetFormat(CsvFormat value)
        {
            this.format = value;
        }

        [SpecialName]
        public string GetOutputName() => 
            this.outputName;

        [SpecialName]
        public void SetOutputName(string value)
        {
            this.outputName = value;
        }

        [SpecialName]
        public bool GetIncludeMetadata() => 
            this.includeMetadata;

        [SpecialName]
        public void SetIncludeMetadata(bool value)
        {
            this.includeMetadata = value;
        }

        [SpecialName]
        public bool GetCompressOutput() => 
            this.compressOutput;

        [SpecialName]
        public void SetCompressOutput(bool value)
        {
            this.compressOutput = value;
        }

        [SpecialName]
        public bool GetOptimizeImages() => 
            this.optimizeImages;

        [SpecialName]
        public void SetOptimizeImages(bool value)
        {
            this.optimizeImages = value;
        }

        [SpecialName]
        public LoadOptions GetTextOptions()
        {
            if (this.textOptions == null)
            {
                this.textOptions = new LoadOptions();
            }
            return this.textOptions;
        }

        [SpecialName]
        public void SetTextOptions(LoadOptions value)
        {
            this.textOptions = value;
        }

        [SpecialName]
        public LanguageId GetPageWidth() => 
            this.pageWidth;

        [SpecialName]
        public void SetPageWidth(LanguageId value)
        {
            this.pageWidth = value;
        }

        [SpecialName]
        public LanguageId GetPageHeight() => 
            this.pageHeight;

        [SpecialName]
        public void SetPageHeight(LanguageId value)
        {
            this.pageHeight = value;
        }

        [SpecialName]
        public bool GetUseDefaultFonts() => 
            this.useDefaultFonts;

        [SpecialName]
        public void SetUseDefaultFonts(bool value)
        {
            this.useDefaultFonts = value;
        }

        [SpecialName]
        public string GetTitle() => 
            this.title;

        [SpecialName]
        public void SetTitle(string value)
        {
            this.title = value;
            this.hasCustomTitle = true;
        }

        [SpecialName]
        public double GetZoom() => 
            (this.zoom / 20f);

        [SpecialName]
        public void SetZoom(double value)
        {
            // Adds 0.5 before the cast truncates, which rounds to the nearest twentieth. 7.52
            // gives 150.4 + 0.5 = 150.9, stored as 150, and 7.53 gives 151.1, stored as 151. Only
            // results up to 65535, a zoom of 3276.75, fit the ushort.
            this.zoom = (ushort) ((value * 20.0) + 0.5);
            this.scaleChanged = true;
        }

        [SpecialName]
        public Latch GetBorderStyle() => 
            this.borderStyle;

        [SpecialName]
        public void SetBorderStyle(Latch value)
        {
            this.borderStyle = value;
        }

        [SpecialName]
        public bool GetFitToPage() => 
            this.fitToPage;

        [SpecialName]
        public void SetFitToPage(bool value)
        {
            this.fitToPage = value;
        }

        [SpecialName]
        internal bool IsHidden() => 
            this.hidden;
    }
}
