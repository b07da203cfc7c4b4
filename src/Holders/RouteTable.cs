/*
 * Keeps string rows and int rows in two separate ArrayLists with no link between them. RowCount
 * counts only string rows, and the internal getters return the live lists themselves.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Holders
{
    [ComVisible(true)]
    public class RouteTable
    {
        private ArrayList stringRows;

        private ArrayList intRows;

        public RouteTable()
        {
            stringRows = new ArrayList();
            intRows = new ArrayList();
        }

        public void AddStringRow(string[] row)
        {
            // Once four string rows are held, further rows are dropped without error.
            if (stringRows.Count == 4)
            {
                return;
            }
            stringRows.Add(row);
        }

        public int RowCount()
        {
            return stringRows.Count;
        }

        /// <summary>
        /// ArrayList.Insert throws ArgumentOutOfRangeException for an index below zero or above the
        /// current count.
        /// </summary>
        public void InsertIntRow(int index, int[] array)
        {
            intRows.Insert(index, array);
        }

        internal ArrayList GetStringRows()
        {
            return stringRows;
        }

        internal ArrayList GetIntRows()
        {
            return intRows;
        }
    }
}
