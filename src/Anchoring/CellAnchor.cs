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

        // The XML writer reads the fields under these names: the selected item (priority), the
        // hierarchy (endRow), the name (label) and the caption (note).
        internal short Position { get { return this.priority; } }
        internal int Level { get { return this.endRow; } }
        internal string Name { get { return this.label; } }
        internal string Caption { get { return this.note; } }

        /// <summary>
        /// Copies only the priority.
        /// </summary>
        internal void CopyPriority(CellAnchor source) { this.priority = source.priority; }
    }
}
