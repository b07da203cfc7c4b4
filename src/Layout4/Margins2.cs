/*
 * Holds four independent double values, left, top, right and bottom, each with a plain getter and
 * setter. Setters store the value unchanged with no range check, and all four start at 0.
 */
namespace Layout4
{
    partial class Margins2
    {
        internal double GetLeft() => this.left;
        internal void SetLeft(double value)
        {
            this.left = value;
        }

        internal double GetTop() => this.top;
        internal void SetTop(double value)
        {
            this.top = value;
        }

        internal double GetRight() => this.right;
        internal void SetRight(double value)
        {
            this.right = value;
        }

        internal double GetBottom() => this.bottom;
        internal void SetBottom(double value)
        {
            this.bottom = value;
        }
        public Margins2() { }
        private double left;
        private double top;
        private double right;
        private double bottom;
    }
}
