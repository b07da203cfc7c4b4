/*
 * Keeps the ordered Cell entries of one TreeItem in an ArrayList. It offers lookup by position or
 * by value text, a count of checked cells, and three ways to reorder. SwapCells exchanges two
 * slots. ShiftCell and ReorderCell insert the entry at its new slot and then remove the old one,
 * matching the targets Cell.MoveSelection computes. EmitStyles writes a record per cell, then
 * records derived from the owner's flag bits, to a byte stream.
 */
#pragma warning disable
namespace Grouping2
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using bru = Flags3;

    [DefaultMember("Item"), ComVisible(true)]
    public class CellGroup
    {
        #region Fields
        internal Sessions.TreeItem owner;
        internal ArrayList cells;
        #endregion
        #region Constructors
        internal CellGroup(Sessions.TreeItem item)
        {
            this.owner = item;
            this.cells = new ArrayList();
        }
        #endregion

        /// <summary>
        /// Returns the new entry's position, which is the count minus one after the append.
        /// Example: with three cells the new one gets 2.
        /// </summary>
        internal int AddCell(Cells.Cell cell)
        {
            this.cells.Add((object)cell);
            return this.CellCount() - 1;
        }

        [SpecialName]
        public Cells.Cell Item(int index) { return (Cells.Cell)this.cells[index]; }

        /// <summary>
        /// Compares the string form of each cell's Value to text with ordinal, case-sensitive
        /// Equals. A null value matches only a null text. The first match wins, and null is
        /// returned when nothing matches.
        /// </summary>
        [SpecialName]
        public Cells.Cell FindCell(string text)
        {
            int position = 0;
            for (; position < this.CellCount(); position++)
            {
                object value = this.Item(position).Value();
                if (value == null)
                {
                    if ((object)text != null)
                        continue;
                    return this.Item(position);
                }
                if (value.ToString().Equals(text))
                    return this.Item(position);
            }

            return null;
        }

        [SpecialName]
        public int CellCount() { return this.cells.Count; }

        // The painter, the item code and the readers use these names for the members above.
        internal int Add(Cells.Cell cell) { return this.AddCell(cell); }
        internal Cells.Cell ItemAt(int index) { return this.Item(index); }
        internal Cells.Cell GetAt(int index) { return this.Item(index); }
        internal Cells.Cell CellAt(int index) { return this.Item(index); }
        internal Cells.Cell GetCell(int index) { return this.Item(index); }
        internal int Count() { return this.CellCount(); }

        internal void RemoveCellAt(int index) { this.cells.RemoveAt(index); }

        internal int CountSelected()
        {
            int count = 0;
            foreach (Cells.Cell cell in this.cells)
            {
                if (cell.Checked())
                    count++;
            }

            return count;
        }

        public void SwapCells(int first, int second)
        {
            object saved = this.cells[second];

            object moved = this.cells[first];
            this.cells[second] = moved;
            this.cells[first] = saved;
        }

        /// <summary>
        /// Expects to to be no greater than from: after the insert, the original has moved to from
        /// + 1, which is the slot removed.
        /// </summary>
        internal void ShiftCell(int from, int to)
        {
            object moved = this.cells[from];
            this.cells.Insert(to, moved);
            this.cells.RemoveAt(from + 1);
        }

        /// <summary>
        /// Expects to to be greater than from: the insert leaves the original at from, which is
        /// then removed.
        /// </summary>
        internal void ReorderCell(int from, int to)
        {
            object moved = this.cells[from];
            this.cells.Insert(to, moved);
            this.cells.RemoveAt(from);
        }

        /// <summary>
        /// Runs only when atbg(3780) is true, and refills one packet for every record. If the owner
        /// is checked and bit 0 of ajce is set, a single record with code 1 ends the output.
        /// Otherwise, unless AccessFlag.Default is set, bits 1 to 13 each add a record with code
        /// bit + 1. Example: ajce 0x0006 gives codes 2 and 3.
        /// </summary>
        internal void EmitStyles(BinaryIo.ByteStreamWriter writer)
        {
            if (Config2.FeatureFlags.atbg(3780))
            {
                App.Sending.DataPacket packet = new App.Sending.DataPacket();
                foreach (Cells.Cell cell in this.cells)
                {
                    packet.WriteFrom(cell);
                    packet.WriteTo(writer);
                }

                Sessions.TreeItem item = this.owner;
                if (item.IsChecked() && ((int)item.BasicFlags.ajce & 1) != 0)
                {
                    packet.Write((short)1, 0, (ushort)0xffff, null);
                    packet.WriteTo(writer);
                    return;
                }
                if (item.HasFlag(bru.AccessFlag.Default))
                    return;

                ushort flags = item.BasicFlags.ajce;
                for (int bit = 1; bit < 14; bit++)
                {
                    if (((int)flags >> bit & 1) != 0)
                    {
                        packet.Write((short)(1 + bit), 0, (ushort)0xffff, null);
                        packet.WriteTo(writer);
                    }
                }
            }
        }
    }
}
