namespace AdjustmentItems
{
    /// <summary>
    /// One adjustment step; ApplyAdjustments divides Amount by a per-kind scale.
    /// </summary>
    internal class AdjustmentItem
    {
        internal bar.AdjustmentKind Kind;
        internal int Amount;

        internal AdjustmentItem(bar.AdjustmentKind kind, int amount)
        {
            this.Kind = kind;
            this.Amount = amount;
        }

        internal AdjustmentItem()
        {
        }
    }
}
