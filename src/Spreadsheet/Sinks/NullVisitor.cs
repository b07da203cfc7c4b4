/*
 * Cell visitor whose style-added callback does nothing, so styles reported to it are dropped.
 */
namespace Spreadsheet.Sinks {
    internal class NullVisitor : uj.CellVisitor {
        private Tables5.PackageOptions packageOptions;
        internal override void OnStyleAdded(Formatting3.CellStyle style, int index) {
        }
    }
}
