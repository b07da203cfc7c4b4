namespace App.Sorting
{
    using System;
    using System.Collections;
    using bwf;

    /// <summary>
    /// Orders drawing objects by GetZIndex(). Null sorts before any object, and two nulls are equal.
    /// </summary>
    internal class ItemOrderComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            if ((x == null) && (y == null))
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            // Any argument that is not null must be a DrawingObject, otherwise the cast throws
            // InvalidCastException.
            DrawingObject first = (DrawingObject) x;
            DrawingObject second = (DrawingObject) y;
            return first.GetZIndex().CompareTo(second.GetZIndex());
        }
    }
}
