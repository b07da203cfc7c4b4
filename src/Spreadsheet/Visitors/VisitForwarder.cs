/*
 * Cell visitor that passes each added style and its index straight to AddCell on the site
 * builder's host, built on the given config section.
 */
namespace Spreadsheet.Visitors {
    internal class VisitForwarder : uj.CellVisitor {
        private Web.Build.SiteBuilder siteBuilder;

        internal VisitForwarder(Web.Build.SiteBuilder siteBuilder, mn.ConfigSection section) : base(section) {
            this.siteBuilder = siteBuilder;
        }
        internal override void OnStyleAdded(Formatting3.CellStyle style, int index) {
            siteBuilder.host.AddCell(style, index);
        }
    }
}
