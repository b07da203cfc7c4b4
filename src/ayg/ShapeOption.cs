namespace ayg
{
    /// <summary>
    /// One drawing property of a shape as read from its property table: the property id (327 to
    /// 336 are the adjust values of a preset shape) and its integer value.
    /// </summary>
    internal class ShapeOption
    {
        private int key;

        private int value;

        internal ShapeOption()
        {
        }

        internal void SetKey(int key)
        {
            this.key = key;
        }

        internal void SetValue(int value)
        {
            this.value = value;
        }

        internal int GetId()
        {
            return this.key;
        }

        internal int GetPropertyId()
        {
            return this.key;
        }

        internal int GetPosition()
        {
            return this.key;
        }

        internal int GetValue()
        {
            return this.value;
        }
    }
}
