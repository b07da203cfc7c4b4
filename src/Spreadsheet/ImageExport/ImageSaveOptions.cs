/*
 * Save settings for image output that hold a boh.ExportOptions whose image format starts as Tiff;
 * the default kind is 21. Wrap reuses image options as they are and builds new ones from any other
 * settings, carrying over only the export kind.
 */
namespace Spreadsheet.ImageExport {
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ImageSaveOptions : SaveOptions.SaveSettings {
        private boh.ExportOptions imageSettings;
        
        public ImageSaveOptions() {
            this.exportSettings = (bp.OutputKind)21;
            imageSettings = new boh.ExportOptions();
            imageSettings.SetImageFormat(System.Drawing.Imaging.ImageFormat.Tiff);
        }
        
        public ImageSaveOptions(bp.OutputKind kind) {
            this.exportSettings = kind;
            imageSettings = new boh.ExportOptions();
            imageSettings.SetImageFormat(System.Drawing.Imaging.ImageFormat.Tiff);
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public boh.ExportOptions GetImageSaveSettings() {
            return imageSettings;
        }
        
        internal void CopyFrom(ImageSaveOptions source) {
            // Base settings are taken first through CopySettingsFrom, then the image settings are
            // replaced.
            CopySettingsFrom(source);
            // The source's settings are copied, not shared, so a later change made through either
            // options object leaves the other as it is.
            this.imageSettings = source.imageSettings.Clone();
        }
        
        internal static ImageSaveOptions Wrap(SaveOptions.SaveSettings settings) {
            if (settings is ImageSaveOptions) {
                ImageSaveOptions options = (ImageSaveOptions)settings;
                return options;
            } else {
                // Only GetExportSettings is carried over; the image settings start fresh with
                // Tiff.
                return new ImageSaveOptions(settings.GetExportSettings());
            }
        }
    }
}
