/*
 * Bundles a region, cell, hyperlink model, merge flag and note as plain fields without behavior.
 */
namespace Workbook.Pending
{
    using Geometry4;

    internal class PendingImportState
    {
        internal Region2 fontInfo;
        internal Evaluation2.Cell cell;
        internal Links.HyperlinkModel format;
        internal bool isMerged;
        internal Excel.Comments.Model.Note border;
    }
}
