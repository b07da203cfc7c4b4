/*
 * Keeps one ArrayList reference that callers read and replace; the getter returns that same list,
 * not a copy.
 */
using System.Collections;

namespace App.Collections2
{
    class ItemHolder
    {
        private ArrayList items;

        internal ArrayList GetItems()
        {
            return items;
        }

        internal void SetItems(ArrayList value)
        {
            items = value;
        }
    }
}
