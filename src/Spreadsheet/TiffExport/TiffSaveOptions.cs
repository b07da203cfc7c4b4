/*
 * TIFF save options built on the image options, with a page index that starts at -1. FromOptions
 * reuses TIFF options as they are, copies image options into new ones, and gives any other
 * settings fresh defaults.
 */
namespace Spreadsheet.TiffExport {
    [System.Runtime.InteropServices.ComVisible(true)]
    public class TiffSaveOptions : Spreadsheet.ImageExport.ImageSaveOptions {
        private int pageIndex;
        public TiffSaveOptions() : base((bp.OutputKind)22) {
            pageIndex = -1;
        }
        
        public TiffSaveOptions(bp.OutputKind kind) : base((bp.OutputKind)22) {
            pageIndex = -1;
            // The base constructor ran with kind 22, so this line replaces only exportSettings
            // with the given kind; the image settings created there stay as they were.
            this.exportSettings = kind;
        }
        
        internal static TiffSaveOptions FromOptions(SaveOptions.SaveSettings settings) {
            if (settings is TiffSaveOptions) {
                TiffSaveOptions existing = (TiffSaveOptions)settings;
                return existing;
            } else {
                TiffSaveOptions options = new TiffSaveOptions();
                // Settings that are not image options carry nothing over, not even the export
                // kind.
                if (settings is Spreadsheet.ImageExport.ImageSaveOptions) {
                    Spreadsheet.ImageExport.ImageSaveOptions imageOptions = (Spreadsheet.ImageExport.ImageSaveOptions)settings;
                    options.CopyFrom(imageOptions);
                    // CopyFrom copies the image settings, so setting kind 22 here leaves the
                    // source options as they are.
                    options.GetImageSaveSettings().SetOutputKind((bp.OutputKind)22);
                }
                
                return options;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetPageIndex() {
            return pageIndex;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetPageIndex(int value) {
            pageIndex = value;
        }
    }
}
