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
    }
}
