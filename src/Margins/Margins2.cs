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

        internal void CopyFrom(Margins.Margins2 other)
        {
            this.Left = other.Left;
            this.Top = other.Top;
            this.Right = other.Right;
            this.Bottom = other.Bottom;
        }
    }
}
