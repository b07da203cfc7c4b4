/*
 * Save settings that fix the output kind to 30; the internal constructor sets that kind and then
 * calls CopySettingsFrom with the given settings.
 */
namespace Spreadsheet.Layout {
    [System.Runtime.InteropServices.ComVisible(true)]
    public class LayoutOptions : SaveOptions.SaveSettings {
        public LayoutOptions() {
            this.exportSettings = (bp.OutputKind)30;
        }
        
        internal LayoutOptions(SaveOptions.SaveSettings settings) {
            this.exportSettings = (bp.OutputKind)30;
            this.CopySettingsFrom(settings);
        }
    }
}
