/*
 * Pairs two bounds values, each with an index that starts at -1.
 */
namespace App.Models
{
    partial class BoundaryPair
    {
        internal cgx.BoundsData FirstBound;
        internal int FirstIndex;
        internal cgx.BoundsData SecondBound;
        internal int SecondIndex;

        public BoundaryPair()
        {
            FirstIndex = -1;
            SecondIndex = -1;
        }
    }
}
