/*
 * A growable int array used as a stack or list: Push appends, Pop removes from the end, and ItemAt
 * reads by index. SheetWriter uses it for style runs and block positions.
 */
using System;

namespace Spreadsheet.Collections
{
    /// <summary>
    /// Dynamic integer vector
    /// </summary>
    internal class IntStack
    {
        private int[] _content;
        private int _count;

        public IntStack(int size)
        {
            this._content = new int[size];
            this._count = 0;
        }

        public IntStack() : this(8)
        {
        }

        public void Push(int value)
        {
            // Resize(1) grows a full array to twice the needed count, so the ninth push into
            // capacity 8 gives capacity 18.
            this.Resize(1);
            int[] content = this._content;
            int index = this._count;
            this._count = index + 1;
            content[index] = value;
        }

        public int Size()
        {
            return this._count;
        }

        public int ItemAt(int index)
        {
            return _content[index];
        }

        public int GetCount()
        {
            return this.Size();
        }

        public int GetAt(int index)
        {
            return this.ItemAt(index);
        }

        internal int Pop()
        {
            if (this._count == 0)
            {
                throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidOperation, "Tried to pop from an empty Vector");
            }

            // The top value is read before Resize, because a shrink copies only the remaining
            // items.
            int result = this._content[this._count - 1];
            this.Resize(-1);
            this._count--;
            return result;
        }

        /// <summary>
        /// This also drops the array back to capacity 8, whatever size the constructor was given.
        /// </summary>
        internal void Clear()
        {
            this._count = 0;
            this._content = new int[8];
        }

        internal void Resize(int delta)
        {
            int newCount = this._count + delta;
            if (newCount > this._content.Length)
            {
                int[] grown = new int[newCount * 2];
                Array.Copy(this._content, 0, grown, 0, this._count);
                this._content = grown;
                return;
            }
            // The array shrinks to half once fewer than a third of its slots are used and more
            // than 8 items remain: a count of 11 in capacity 36 gives 18.
            if (newCount > 8 && newCount < this._content.Length / 3)
            {
                int[] shrunk = new int[this._content.Length / 2];
                Array.Copy(this._content, 0, shrunk, 0, newCount);
                this._content = shrunk;
            }
        }
    }
}
