/*
 * Save settings that carry a page layout section, with output kind 5 by default or the kind given.
 * The layout stays null until SetPageLayout is called, and the internal constructor sets kind 5
 * before calling CopySettingsFrom.
 */
namespace Spreadsheet.Setup {
    [System.Runtime.InteropServices.ComVisible(true)]
    public class PageSetupOptions : SaveOptions.SaveSettings {
        private mn.ConfigSection pageLayout;
        public PageSetupOptions() {
            this.exportSettings = (bp.OutputKind)5;
        }
        
        public PageSetupOptions(bp.OutputKind kind) {
            this.exportSettings = kind;
        }
        
        internal PageSetupOptions(SaveOptions.SaveSettings settings) {
            this.exportSettings = (bp.OutputKind)5;
            CopySettingsFrom(settings);
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public mn.ConfigSection GetPageLayout() {
            return this.pageLayout;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public void SetPageLayout(mn.ConfigSection value) {
            this.pageLayout = value;
        }
    }
}
