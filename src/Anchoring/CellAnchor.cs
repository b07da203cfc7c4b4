#pragma warning disable
namespace Anchoring
{
    /// <summary>
    /// Position and label data tied to a page field.
    /// </summary>
    internal class CellAnchor
    {
        #region Fields
        internal Sessions.TreeItem cell;
        internal short priority;
        internal int startRow;
        internal int endRow;
        internal string label;
        internal string note;
        #endregion
        #region Constructors
        internal CellAnchor(Sessions.TreeItem item)
        {
            this.cell = item;
            this.priority = 0x7ffd;
        }
        #endregion

        /// <summary>
        /// Copies only the priority.
        /// </summary>
        internal void CopyPriority(CellAnchor source) { this.priority = source.priority; }
    }
}
