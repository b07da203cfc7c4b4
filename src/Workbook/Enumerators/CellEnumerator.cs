/*
 * Enumerates every cell across a RunCollection, run by run, through the non-generic IEnumerator
 * interface. A runIndex of -1 means enumeration has not started, and MoveNext then looks for the
 * first run that has cells. After that, MoveNext steps through the current run's cell list before
 * moving on to later runs, skipping any run whose list is null or empty.
 */
namespace Workbook.Enumerators
{
    using App.Sequencing;
    using CellRuns;
    using Evaluation2;
    using System;
    using System.Collections;

    internal class CellEnumerator : IEnumerator
    {
        // Fields
        private ArrayList cells;
        private RunCollection runs;
        private int cellIndex;
        private int runIndex;

        // Methods
        internal CellEnumerator(RunCollection runs)
        {
            this.cellIndex = -1;
            this.runIndex = -1;
            this.runs = runs;
        }

        public bool MoveNext()
        {
            // A collection whose totalLength is zero ends enumeration at once, before any run is
            // examined.
            if (this.runs.totalLength == 0)
            {
                return false;
            }
            if (this.runIndex == -1)
            {
                this.runIndex++;
                while (this.runIndex < this.runs.Count)
                {
                    EventList firstRun = this.runs.RunAt(this.runIndex);
                    this.cells = firstRun.GetEvents();
                    if ((this.cells != null) && (this.cells.Count > 0))
                    {
                        this.cellIndex = 0;
                        return true;
                    }
                    this.runIndex++;
                }
                return false;
            }
            this.cellIndex++;
            if (this.cellIndex < this.cells.Count)
            {
                return true;
            }
            this.runIndex++;
            while (this.runIndex < this.runs.Count)
            {
                EventList nextRun = this.runs.RunAt(this.runIndex);
                this.cells = nextRun.GetEvents();
                if ((this.cells != null) && (this.cells.Count > 0))
                {
                    this.cellIndex = 0;
                    return true;
                }
                this.runIndex++;
            }
            return false;
        }

        public void Reset()
        {
            // Returning to -1 makes the next MoveNext search again from the first run.
            this.runIndex = -1;
            this.cellIndex = -1;
            this.cells = null;
        }

        // Properties
        public object Current
        {
            get
            {
                // Returns null before the first MoveNext, after Reset, and once MoveNext has
                // returned false. Elements are cast to Cell, so every list must hold Cells.
                if (((this.runIndex >= 0) && (this.runIndex < this.runs.Count)) && ((this.cellIndex >= 0) && (this.cellIndex < this.cells.Count)))
                {
                    return (Cell) this.cells[this.cellIndex];
                }
                return null;
            }
        }
    }
}
