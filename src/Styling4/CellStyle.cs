/*
 * Stores per-item style data for one TreeItem: a packed flag word handled bit by bit, alignment,
 * font size, a short number, a name, a formula and row and column positions. The indent field is
 * exposed as NameIndex, Code and Depth, and text as both Name and Text. Each of those names views
 * the same storage, so a write through one is seen through the others.
 */
#pragma warning disable
namespace Styling4
{
    using System.Runtime.CompilerServices;

    internal class CellStyle
    {
        #region Fields
        internal ushort flags;
        internal byte alignment;
        internal byte fontSize;
        internal short indent;
        internal string text;
        internal Sessions.TreeItem item;
        internal string formula;
        internal short rowIndex;
        internal short columnIndex;
        #endregion
        #region Constructors
        internal CellStyle(Sessions.TreeItem owner)
        {
            this.item = owner;
            // New styles start with flag word 5150 and font size 10. Row and column start at -1
            // until CopyFrom or other code sets them.
            this.flags = 5150;
            this.fontSize = 0xa;
            this.rowIndex = -1;
            this.columnIndex = -1;
        }
        #endregion

        /// <summary>
        /// The index of the item's name in the workbook's string list (indent) and the name
        /// (text), under the names the binary reader uses.
        /// </summary>
        internal short NameIndex { get { return this.indent; } set { this.indent = value; } }

        internal string Name { get { return this.text; } set { this.text = value; } }

        internal short Code { get { return this.indent; } set { this.indent = value; } }

        internal short Depth { get { return this.indent; } }

        [SpecialName]
        internal string Text() { return this.text; }

        [SpecialName]
        internal void Text(string value) { this.text = value; }

        /// <summary>
        /// Copies every stored field except item, so this style stays attached to its own TreeItem.
        /// </summary>
        internal void CopyFrom(CellStyle source)
        {
            this.flags = source.flags;
            this.alignment = source.alignment;
            this.formula = source.formula;
            this.indent = source.indent;
            this.text = source.text;
            this.fontSize = source.fontSize;
            this.item.Host.owner.Headers();
            this.rowIndex = source.rowIndex;
            this.columnIndex = source.columnIndex;
        }

        internal bool HasFlag(int mask) { return ((int)this.flags & mask) != 0; }

        /// <summary>
        /// Clears the mask bits, then sets them again only when value is true. Example: flags 5150
        /// with mask 2 and value false gives 5148.
        /// </summary>
        internal void SetFlag(bool value, int mask)
        {
            this.flags = (ushort)(0xffff & ~mask & this.flags);
            this.flags = (ushort)(mask * (int)(value ? (ushort)1 : (ushort)0) | this.flags);
        }

        [SpecialName]
        internal short ColumnIndex() { return this.columnIndex; }

        [SpecialName]
        internal short RowIndex() { return this.rowIndex; }
    }
}
