namespace ip
{
    /// <summary>
    /// The text insets of a shape: how far its label box is moved in from the left and top
    /// edges, and how much narrower and lower it is made, in pixels.
    /// </summary>
    internal class Tooltip
    {
        private float left;

        private float top;

        private float width;

        private float height;

        internal Tooltip()
        {
        }

        internal void SetLeft(double value)
        {
            this.left = (float)value;
        }

        internal void SetTop(double value)
        {
            this.top = (float)value;
        }

        internal void SetWidth(double value)
        {
            this.width = (float)value;
        }

        internal void SetHeight(double value)
        {
            this.height = (float)value;
        }

        internal float GetX()
        {
            return this.left;
        }

        internal float GetY()
        {
            return this.top;
        }

        internal float GetLeftInset()
        {
            return this.left;
        }

        internal float GetTopInset()
        {
            return this.top;
        }

        internal float GetWidth()
        {
            return this.width;
        }

        internal float GetHeight()
        {
            return this.height;
        }
    }
}
