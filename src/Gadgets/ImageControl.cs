/*
 * Picture-kind drawing object: one constructor uses control size All, the other takes the size,
 * and CopyFrom copies only what the base copy covers.
 */
#pragma warning disable 1591

namespace Gadgets
{
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public class ImageControl : bwf.DrawingObject
    {
        internal ImageControl(gl.ItemList items) : base(items, bwq.ItemKind.Picture, xm.ControlSize.All, items)
        {
        }

        internal ImageControl(gl.ItemList items, xm.ControlSize size) : base(items, bwq.ItemKind.Picture, size, items)
        {
        }

        internal void CopyFrom(ImageControl field, Display2.DisplayState flags)
        {
            this.CopyBaseFrom(field, flags);
        }
    }
}
