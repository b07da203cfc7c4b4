/*
 * Holds a cell format together with a reference name string.
 */
using App.Formatting2;

namespace App.Data2
{
    class ReferenceEntry
    {
        internal CellFormat Target;
        internal string ReferenceName;
    }
}
