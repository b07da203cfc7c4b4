namespace Margins
{
    /// <summary>
    /// Four int margins. CopyFrom overwrites all four and needs a non-null other.
    /// </summary>
    internal class Margins2
    {
        internal int Left;

        internal int Top;

        internal int Right;

        internal int Bottom;

        // A group keeps its child extents here (ShapeGroup.GetAttributes): the drawing record
        // reader stores the x offset in Left, the width in Top, the y offset in Right and the
        // height in Bottom. The XML importer sets them by these names.
        internal int OffsetX
        {
            get { return this.Left; }
            set { this.Left = value; }
        }

        internal int Width
        {
            get { return this.Top; }
            set { this.Top = value; }
        }

        internal int OffsetY
        {
            get { return this.Right; }
            set { this.Right = value; }
        }

        internal int Height
        {
            get { return this.Bottom; }
            set { this.Bottom = value; }
        }

        internal void CopyFrom(Margins.Margins2 other)
        {
            this.Left = other.Left;
            this.Top = other.Top;
            this.Right = other.Right;
            this.Bottom = other.Bottom;
        }
    }
}
