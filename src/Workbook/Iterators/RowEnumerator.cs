/*
 * Enumerates the runs of a RunCollection by index and yields each run itself, including runs with
 * no cells. Current returns null outside the valid range.
 */
namespace Workbook.Iterators
{
    using CellRuns;
    using System;
    using System.Collections;

    internal class RowEnumerator : IEnumerator
    {
        // Fields
        private RunCollection runs;
        private int index;

        // Methods
        internal RowEnumerator(RunCollection runs)
        {
            this.runs = runs;
            this.index = -1;
        }

        public bool MoveNext()
        {
            // Keeps incrementing past the end, so further calls keep returning false.
            this.index++;
            return (this.index < this.runs.Count);
        }

        public void Reset()
        {
            this.index = -1;
        }

        // Properties
        public object Current
        {
            get
            {
                if ((this.index >= 0) && (this.index < this.runs.Count))
                {
                    return this.runs.RunAt(this.index);
                }
                return null;
            }
        }
    }
}
