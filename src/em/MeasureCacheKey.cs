namespace em
{
    /// <summary>
    /// Key of the text measurement caches: the cell format (null for the default font), the text
    /// and, for fit queries, the width. Two keys are equal when all three are.
    /// </summary>
    internal sealed class MeasureCacheKey
    {
        private readonly object format;

        private readonly string text;

        private readonly int width;

        internal MeasureCacheKey(object format, string text)
            : this(format, text, -1)
        {
        }

        internal MeasureCacheKey(object format, string text, int width)
        {
            this.format = format;
            this.text = text;
            this.width = width;
        }

        public override bool Equals(object obj)
        {
            MeasureCacheKey other = obj as MeasureCacheKey;
            if (other == null)
            {
                return false;
            }
            return width == other.width && string.Equals(text, other.text) && object.Equals(format, other.format);
        }

        public override int GetHashCode()
        {
            int hash = width;
            if (text != null)
            {
                hash = hash * 31 + text.GetHashCode();
            }
            if (format != null)
            {
                hash = hash * 31 + format.GetHashCode();
            }
            return hash;
        }
    }
}
