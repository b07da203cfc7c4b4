/*
 * Holds one colour adjustment, a kind plus an integer amount, which AdjustmentList scales and
 * applies in ApplyAdjustments; the parameterless constructor leaves Kind at its default and Amount
 * at zero.
 */
namespace AdjustmentItems
{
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

        // The kind and the amount under the names the colour writer uses.
        internal bar.AdjustmentKind agum
        {
            get { return this.Kind; }
            set { this.Kind = value; }
        }

        internal int agun
        {
            get { return this.Amount; }
            set { this.Amount = value; }
        }
    }
}
