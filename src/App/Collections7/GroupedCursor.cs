/*
 * Walks a sheet's cell store as a two-level cursor: NextGroup advances to the next group and
 * restarts item reading at that group, and NextItem then returns the group's cells one at a time.
 * Both return null once exhausted, and NextItem returns null until NextGroup has found a group.
 */
using System.Collections;
using System.Collections.Generic;

namespace App.Collections7
{
    internal class GroupedCursor : bgj.CellSourceBase
    {
        private IEnumerator groupEnumerator;

        private IEnumerator itemEnumerator;

        internal GroupedCursor(global::Spreadsheet3.Sheet sheet)
        {
            this.groupEnumerator = sheet.SheetData().CellStore().GetEnumerator();
        }

        public App.Sequencing.EventList NextGroup()
        {
            if (this.groupEnumerator != null && this.groupEnumerator.MoveNext())
            {
                App.Sequencing.EventList retVal = (App.Sequencing.EventList)this.groupEnumerator.Current;
                // Replacing the item enumerator drops any unread cells of the previous group.
                this.itemEnumerator = retVal.GetEnumerator();
                return retVal;
            }
            return null;
        }

        public Evaluation2.Cell NextItem()
        {
            if (this.itemEnumerator != null && this.itemEnumerator.MoveNext())
            {
                return (Evaluation2.Cell)this.itemEnumerator.Current;
            }
            return null;
        }
    }
}
