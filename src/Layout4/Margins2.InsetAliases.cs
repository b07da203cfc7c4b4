namespace Layout4
{
    partial class Margins2
    {
        // The shape renderers read the left and top insets under these names.

        internal double OffsetX() => this.GetLeft();

        internal double OffsetY() => this.GetTop();

        internal double GetX() => this.GetLeft();

        internal double GetY() => this.GetTop();
    }
}
