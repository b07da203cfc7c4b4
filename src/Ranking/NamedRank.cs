using System;
namespace Ranking
{
    /// <summary>
    /// Class to hold Annotation details with display order
    /// </summary>
    internal class NamedRank : IComparable
    {
        private string txt = "";//txt is the text that has to show in the annotation
        private int pxi = 0;//pxi is display order of the annotation
        private int axis = 0;

        /// <summary>
        /// Creates an entry with its annotation text and display order
        /// </summary>
        /// <param name="txt">to hold annotation text</param>
        /// <param name="pxi">display order of the annotation</param>
        internal NamedRank(string txt, int pxi)
        {
            this.txt = txt;
            this.pxi = pxi;
        }
        /// <summary>
        /// get the Annotation text that has to display
        /// </summary>
        internal string GetName()
        {
            return txt;
        }
        /// <summary>
        /// get the Annotation text display order
        /// </summary>
        internal int GetRank()
        {
            return pxi;
        }
        /// <summary>
        /// set the Annotation text display order	
        /// </summary>
        /// <param name="order">new display order</param>
        internal void SetRank(int order)
        {
            this.pxi = order;
        }
        /// <summary>
        /// To get the X axis value of the middle annode
        /// </summary>
        internal int GetScore()
        {
            return axis;
        }
        /// <summary>
        /// To set the X axis value of the middle annode
        /// </summary>
        /// <param name="axis">X axis value</param>
        internal void SetScore(int axis)
        {
            this.axis = axis;
        }
        /// <summary>
        /// Override CompareTo Method to compare and sort list value based on display order
        /// </summary>
        /// <param name="objClasDetail">list values to sort</param>
        public int CompareTo(object objClasDetail)
        {
            // Reverse sorting order
            NamedRank annote = (NamedRank)objClasDetail;
            // Descending order, so ranks 3, 1 and 5 sort as 5, 3, 1. Equal ranks return 0 even
            // when the texts differ, and ArrayList.Sort is not stable, so their relative order can
            // change.
            if (annote.GetRank() == this.GetRank())
                return 0;
            else if (annote.GetRank() > this.GetRank())
                return 1;
            else
                return -1;
        }
        /// <summary>
        /// Override Equals method to comapre equal between two objects on Annotation text
        /// </summary>
        /// <param name="objClasDetail">obj to compare</param>
        public override bool Equals(object objClasDetail)
        {
            // Equality uses only the text, so entries with the same text but different ranks count
            // as equal in hashed collections, while sorting looks only at the rank.
            NamedRank annote = (NamedRank)objClasDetail;
            return GetName().Equals(annote.GetName());
        }

        /// <summary>
        /// override GetHashCode to get the hash code of Annotation text.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the text alone so that it stays consistent with Equals.
            return txt.GetHashCode();
        }
    }
}
