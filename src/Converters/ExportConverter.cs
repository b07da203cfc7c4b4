/*
 * A SaveSettings subclass that records an output kind in the inherited exportSettings field, with
 * Xlsx as the default, and exposes the exportCellNameEnabled flag and its own mn.ConfigSection
 * through get and set methods. The constructors that take settings set the kind first and then
 * call CopySettingsFrom(settings).
 */
using Converters;

namespace Converters
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ExportConverter : SaveOptions.SaveSettings
    {
        /// <summary>
        /// Null until SetOptions is called; no constructor here sets it.
        /// </summary>
        private mn.ConfigSection options;

        public ExportConverter()
        {
            this.exportSettings = bp.OutputKind.Xlsx;
        }

        public ExportConverter(bp.OutputKind kind)
        {
            this.exportSettings = kind;
        }

        internal ExportConverter(bp.OutputKind kind, SaveOptions.SaveSettings settings)
        {
            this.exportSettings = kind;
            this.CopySettingsFrom(settings);
        }

        /// <summary>
        /// Takes the kind from settings.GetExportSettings(), so the result keeps the source's
        /// format; FormatFactory uses this constructor for Auto and Unknown kinds.
        /// </summary>
        internal ExportConverter(SaveOptions.SaveSettings settings)
        {
            this.exportSettings = settings.GetExportSettings();
            this.CopySettingsFrom(settings);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetIsEnabled()
        {
            return this.exportCellNameEnabled;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetIsEnabled(bool value)
        {
            this.exportCellNameEnabled = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public mn.ConfigSection GetOptions()
        {
            return this.options;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetOptions(mn.ConfigSection value)
        {
            this.options = value;
        }
    }
}
