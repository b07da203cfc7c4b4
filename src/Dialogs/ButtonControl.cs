/*
 * Button-kind drawing object that adds nothing to its base.
 */
#pragma warning disable 1591

namespace Dialogs
{
    internal class ButtonControl : bwf.DrawingObject
    {
        internal ButtonControl(gl.ItemList items) : base(items, bwq.ItemKind.Button, items)
        {
        }
    }
}
