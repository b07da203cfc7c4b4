/*
 * Carries the HTML export settings on top of SaveSettings: folders, stylesheet, CSS, script, font
 * and image choices, encoding, encryption, and the output kind kept in the inherited
 * exportSettings field. All four constructors set the same defaults: cross strings, CSS, fonts and
 * embedded images on, resources marked resolved, and PNG images. They differ only in how the
 * output kind is chosen and in whether base settings are copied first. Most accessors just store
 * their value. SetUseExternalImages and the obsolete CrossStringType setter also change related
 * state.
 */
namespace Options3
{
    using aty;
    using bdh;
    using blc;
    using bp;
    using brw;
    using SaveOptions;
    using System;
    using System.ComponentModel;
    using System.Drawing.Imaging;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;

    [ComVisible(true)]
    public class HtmlSaveOptions : SaveSettings
    {
        private string outputDirectory;
        private string imageDirectory;
        private string stylesheetPath;
        /// <summary>
        /// Read and written only through CrossStringType. Calling SetExportMode directly does not
        /// update it.
        /// </summary>
        private bool crossStringEnabled;
        private bool exportCss;
        private bool exportScripts;
        /// <summary>
        /// Starts true in every constructor and is cleared by SetUseExternalImages. Nothing in this
        /// class sets it back to true.
        /// </summary>
        internal bool resourcesResolved;
        /// <summary>
        /// Stored inverted relative to the public accessors, which speak of external images. true
        /// here means GetUseExternalImages returns false.
        /// </summary>
        private bool embedImages;
        private bool exportFonts;
        private ExportMode exportMode;
        private AlignMode pageLayout;
        private LinkOptions linkOptions;
        /// <summary>
        /// Has no default and stays null until SetEncoding is called.
        /// </summary>
        private Encoding encoding;
        private Encryption2 encryption;
        private DocumentModel documentModel;
        private ImageFormat imageFormat;

        public HtmlSaveOptions()
        {
            this.crossStringEnabled = true;
            this.exportCss = true;
            this.resourcesResolved = true;
            this.embedImages = true;
            this.exportFonts = true;
            this.imageFormat = ImageFormat.Png;
            // The parameterless constructor always produces Html output.
            this.exportSettings = OutputKind.Html;
        }

        public HtmlSaveOptions(OutputKind kind)
        {
            this.crossStringEnabled = true;
            this.exportCss = true;
            this.resourcesResolved = true;
            this.embedImages = true;
            this.exportFonts = true;
            this.imageFormat = ImageFormat.Png;
            this.exportSettings = kind;
        }

        /// <summary>
        /// exportSettings is assigned after CopySettingsFrom, so Html replaces whatever the copy
        /// left in that field.
        /// </summary>
        internal HtmlSaveOptions(SaveSettings settings)
        {
            this.crossStringEnabled = true;
            this.exportCss = true;
            this.resourcesResolved = true;
            this.embedImages = true;
            this.exportFonts = true;
            this.imageFormat = ImageFormat.Png;
            base.CopySettingsFrom(settings);
            this.exportSettings = OutputKind.Html;
        }

        /// <summary>
        /// singleFile set to true selects Mhtml and false selects Html. The choice is applied after
        /// the copy, so it always decides the kind.
        /// </summary>
        internal HtmlSaveOptions(SaveSettings settings, bool singleFile)
        {
            this.crossStringEnabled = true;
            this.exportCss = true;
            this.resourcesResolved = true;
            this.embedImages = true;
            this.exportFonts = true;
            this.imageFormat = ImageFormat.Png;
            base.CopySettingsFrom(settings);
            if (singleFile)
            {
                this.exportSettings = OutputKind.Mhtml;
            }
            else
            {
                this.exportSettings = OutputKind.Html;
            }
        }

        [SpecialName]
        public string GetOutputDirectory() => 
            this.outputDirectory;

        [SpecialName]
        public void SetOutputDirectory(string value)
        {
            this.outputDirectory = value;
        }

        [SpecialName]
        public string GetImageDirectory() => 
            this.imageDirectory;

        [SpecialName]
        public void SetImageDirectory(string value)
        {
            this.imageDirectory = value;
        }

        [SpecialName]
        public string GetStylesheetPath() => 
            this.stylesheetPath;

        [SpecialName]
        public void SetStylesheetPath(string value)
        {
            this.stylesheetPath = value;
        }

        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), Obsolete("Use HtmlSaveOptions.HtmlCrossStringType property instead.")]
        public bool CrossStringType
        {
            get => 
                this.crossStringEnabled;
            // The flag maps inversely onto ExportMode: true sets Default and false sets Cross.
            // After CrossStringType = false, GetExportMode() returns ExportMode.Cross.
            set
            {
                this.crossStringEnabled = value;
                if (this.crossStringEnabled)
                {
                    this.SetExportMode(ExportMode.Default);
                }
                else
                {
                    this.SetExportMode(ExportMode.Cross);
                }
            }
        }

        [SpecialName]
        public bool GetExportCss() => 
            this.exportCss;

        [SpecialName]
        public void SetExportCss(bool value)
        {
            this.exportCss = value;
        }

        [SpecialName]
        public bool GetExportScripts() => 
            this.exportScripts;

        [SpecialName]
        public void SetExportScripts(bool value)
        {
            this.exportScripts = value;
        }

        [SpecialName]
        public bool GetUseExternalImages() => 
            !this.embedImages;

        /// <summary>
        /// Every call clears resourcesResolved, even one that sets the value the option already
        /// had.
        /// </summary>
        [SpecialName]
        public void SetUseExternalImages(bool value)
        {
            this.embedImages = !value;
            this.resourcesResolved = false;
        }

        [SpecialName]
        public bool GetExportFonts() => 
            this.exportFonts;

        [SpecialName]
        public void SetExportFonts(bool value)
        {
            this.exportFonts = value;
        }

        [SpecialName]
        public ExportMode GetExportMode() => 
            this.exportMode;

        [SpecialName]
        public void SetExportMode(ExportMode value)
        {
            this.exportMode = value;
        }

        [SpecialName]
        public AlignMode GetPageLayout() => 
            this.pageLayout;

        [SpecialName]
        public void SetPageLayout(AlignMode value)
        {
            this.pageLayout = value;
        }

        [SpecialName]
        public LinkOptions GetLinkOptions() => 
            this.linkOptions;

        [SpecialName]
        public void SetLinkOptions(LinkOptions value)
        {
            this.linkOptions = value;
        }

        [SpecialName]
        public Encoding GetEncoding() => 
            this.encoding;

        [SpecialName]
        public void SetEncoding(Encoding value)
        {
            this.encoding = value;
        }

        [SpecialName]
        public Encryption2 GetEncryption() => 
            this.encryption;

        [SpecialName]
        public void SetEncryption(Encryption2 value)
        {
            this.encryption = value;
        }

        [SpecialName]
        public DocumentModel GetDocumentModel() => 
            this.documentModel;

        [SpecialName]
        public void SetDocumentModel(DocumentModel value)
        {
            this.documentModel = value;
        }

        [SpecialName]
        public ImageFormat GetImageFormat() => 
            this.imageFormat;

        /// <summary>
        /// Replaces the Png default set by the constructors.
        /// </summary>
        [SpecialName]
        public void SetImageFormat(ImageFormat value)
        {
            this.imageFormat = value;
        }
    }
}
