namespace App.Models
{
    partial class BoundaryPair
    {
        // The shape's COM view reads and writes the pair under these names.

        internal int agua
        {
            get { return this.FirstIndex; }
            set { this.FirstIndex = value; }
        }

        internal cgx.BoundsData agub
        {
            get { return this.SecondBound; }
            set { this.SecondBound = value; }
        }

        internal int aguc
        {
            get { return this.SecondIndex; }
            set { this.SecondIndex = value; }
        }

        // A picture's duotone keeps its two colours in the pair: the importer reads each colour
        // with its alpha (-1 when the colour has none) and the writer writes them back.
        internal int FirstAlpha = -1;

        internal int SecondAlpha = -1;

        internal cgx.BoundsData FirstColor
        {
            get { return this.FirstBound; }
        }

        internal cgx.BoundsData SecondColor
        {
            get { return this.SecondBound; }
        }

        internal int FirstShade
        {
            get { return this.FirstAlpha; }
        }

        internal int SecondShade
        {
            get { return this.SecondAlpha; }
        }
    }
}
