/*
 * Keeps an ordered list of colour adjustments and runs them over a System.Drawing.Color one after
 * another, each step taking the previous step's result. Items come in through AddItem,
 * AddOperation and AppendAll, which always append, or through SetOperation, which overwrites the
 * first item of a kind. Lookups by kind (GetAmount, FindItem, MatchesList) all stop at the first
 * match, so ApplyAdjustments still applies a later duplicate of a kind that these lookups never
 * see. The same file also defines Offset, a three-integer record with a copy method.
 */
using Adjustments;
using System;

namespace Adjustments
{
    [System.Reflection.DefaultMember("Item")]
    internal class AdjustmentList : System.Collections.CollectionBase
    {
        /// <summary>
        /// Returns the new item's index: after the add, Count has grown by one, so Count - 1 is the
        /// last slot, e.g. 2 for a third item.
        /// </summary>
        public int AddItem(AdjustmentItems.AdjustmentItem item)
        {
            this.InnerList.Add(item);
            return base.Count - 1;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public AdjustmentItems.AdjustmentItem GetItem(int index)
        {
            // Casts the stored object back; an index outside 0..Count-1 makes the underlying
            // ArrayList throw ArgumentOutOfRangeException.
            return (AdjustmentItems.AdjustmentItem)this.InnerList[index];
        }

        /// <summary>
        /// Appends even when the kind already exists, so two Tint items can sit side by side and
        /// ApplyAdjustments applies both.
        /// </summary>
        internal int AddOperation(bar.AdjustmentKind kind, int amount)
        {
            AdjustmentItems.AdjustmentItem item = new AdjustmentItems.AdjustmentItem(kind, amount);
            this.InnerList.Add(item);
            return base.Count - 1;
        }

        /// <summary>
        /// Works as an upsert by kind: changes the amount of the first item with this kind in place
        /// and stops, or appends a new item when none matches; later items of the same kind keep
        /// their amounts.
        /// </summary>
        internal void SetOperation(bar.AdjustmentKind kind, int amount)
        {
            int index = 0;
            while (index < base.Count)
            {
                if (this.GetItem(index).Kind == kind)
                {
                    this.GetItem(index).Amount = amount;
                    return;
                }
                index++;
            }
            AdjustmentItems.AdjustmentItem item = new AdjustmentItems.AdjustmentItem(kind, amount);
            this.InnerList.Add(item);
        }

        /// <summary>
        /// Returns the first matching amount, or 0 when the kind is absent, so a missing kind and
        /// an explicit zero look the same to callers.
        /// </summary>
        internal int GetAmount(bar.AdjustmentKind kind)
        {
            int index = 0;
            while (index < base.Count)
            {
                if (this.GetItem(index).Kind == kind)
                {
                    return this.GetItem(index).Amount;
                }
                index++;
            }
            return 0;
        }

        /// <summary>
        /// Either runs the whole list in order or, when applyAll is false, applies only the Shade
        /// amount through AdjustLightness. Most amounts are divided by 100000, so 50000 becomes 0.5
        /// and 100000 becomes 1.0; Hue and HueOffset are divided by 60000, so 5400000 becomes 90.0.
        /// Gamma, InverseGamma, Complement, Gray and Inverse ignore the amount, and kinds not named
        /// in the switch leave the colour as it is.
        /// </summary>
        internal System.Drawing.Color ApplyAdjustments(System.Drawing.Color color, bool applyAll)
        {
            int index = 0;
            // When atbg(14428) returns true, applyAll is never consulted: the loop runs every item
            // except the one at index 0.
            if (Config2.FeatureFlags.atbg(14428))
            {
                index = 1;
            }
            else if (!applyAll)
            {
                // Uses the first Shade amount, or 0 when there is none, and skips every other item
                // in the list.
                int amount = this.GetAmount(bar.AdjustmentKind.Shade);
                return Colors.ColorAdjust.AdjustLightness(color, (double)amount / 100000.0);
            }
            // Each case replaces color with the helper's result, so the next item works on the
            // already adjusted colour and list order is the order of application.
            for (; index < base.Count; index++)
            {
                AdjustmentItems.AdjustmentItem item = this.GetItem(index);
                switch (item.Kind)
                {
                case bar.AdjustmentKind.Shade:
                    color = Colors.ColorAdjust.ShadeLinearRgb(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.Tint:
                    color = Colors.ColorAdjust.ScaleLinearRgb(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.Alpha:
                    color = Colors.ColorAdjust.FadeAlpha(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.AlphaModulate:
                    color = Colors.ColorAdjust.AdjustAlphaMultiplied(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.AlphaOffset:
                    color = Colors.ColorAdjust.AdjustAlphaSubtracted(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.Red:
                    color = Colors.ColorAdjust.SetRedFromScale(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.RedModulate:
                    color = Colors.ColorAdjust.ScaleRed(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.RedOffset:
                    color = Colors.ColorAdjust.OffsetRed(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.Green:
                    color = Colors.ColorAdjust.SetGreenFromScale(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.GreenModulate:
                    color = Colors.ColorAdjust.ScaleGreen(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.GreenOffset:
                    color = Colors.ColorAdjust.OffsetGreen(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.Blue:
                    color = Colors.ColorAdjust.SetBlueFromScale(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.BlueModulate:
                    color = Colors.ColorAdjust.ScaleBlue(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.BlueOffset:
                    color = Colors.ColorAdjust.OffsetBlue(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.Hue:
                    color = Colors.ColorAdjust.SetHue(color, (double)item.Amount / 60000.0);
                    break;
                case bar.AdjustmentKind.HueModulate:
                    color = Colors.ColorAdjust.ScaleHue(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.HueOffset:
                    color = Colors.ColorAdjust.OffsetHue(color, (double)item.Amount / 60000.0);
                    break;
                case bar.AdjustmentKind.Saturation:
                    color = Colors.ColorAdjust.SetSaturation(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.SaturationModulate:
                    color = Colors.ColorAdjust.ScaleSaturation(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.SaturationOffset:
                    color = Colors.ColorAdjust.OffsetSaturation(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.Luminance:
                    color = Colors.ColorAdjust.SetLightness(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.LuminanceModulate:
                    color = Colors.ColorAdjust.ScaleLightness(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.LuminanceOffset:
                    color = Colors.ColorAdjust.OffsetLightness(color, (double)item.Amount / 100000.0);
                    break;
                case bar.AdjustmentKind.Gamma:
                    color = Colors.ColorAdjust.ApplyGammaEncode(color);
                    break;
                case bar.AdjustmentKind.InverseGamma:
                    color = Colors.ColorAdjust.ApplyGammaDecode(color);
                    break;
                case bar.AdjustmentKind.Complement:
                    color = Colors.ColorAdjust.InvertHue(color);
                    break;
                case bar.AdjustmentKind.Gray:
                    color = Colors.ColorAdjust.ToGrayscale(color);
                    break;
                case bar.AdjustmentKind.Inverse:
                    color = Colors.ColorAdjust.InvertColor(color);
                    break;
                }
            }
            return color;
        }

        /// <summary>
        /// Adds a fresh item with each kind and amount of other, in other's order, so later edits
        /// to other's items do not reach this list; duplicates are kept.
        /// </summary>
        internal void AppendAll(Adjustments.AdjustmentList other)
        {
            for (int index = 0; index < other.Count; index++)
            {
                AdjustmentItems.AdjustmentItem item = other.GetItem(index);
                this.AddOperation(item.Kind, item.Amount);
            }
        }

        /// <summary>
        /// Requires equal counts and, for each item here, an equal amount for its kind in other;
        /// order is not compared, so [Tint 20000, Shade 50000] matches [Shade 50000, Tint 20000].
        /// Because GetAmount returns the first amount of a kind, a kind repeated here is checked
        /// against that first amount each time, and a kind missing from other counts as amount 0.
        /// </summary>
        internal bool MatchesList(Adjustments.AdjustmentList other)
        {
            if (base.Count != other.Count)
            {
                return false;
            }
            for (int index = 0; index < base.Count; index++)
            {
                AdjustmentItems.AdjustmentItem item = this.GetItem(index);
                if (item.Amount != other.GetAmount(item.Kind))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first item of the kind itself, not a copy, so changing its Amount changes
        /// the list; returns null when the kind is absent.
        /// </summary>
        internal AdjustmentItems.AdjustmentItem FindItem(bar.AdjustmentKind kind)
        {
            int index = 0;
            while (index < base.Count)
            {
                if (this.GetItem(index).Kind == kind)
                {
                    return this.GetItem(index);
                }
                index++;
            }
            return null;
        }

        // The colour writer's names: AddOperation adds an adjustment (AddOperation), FindItem finds the
        // first of a kind (FindItem).
    }
}

namespace Offsets2
{
    /// <summary>
    /// A plain record of three integers; agup reads and writes Minutes, and CopyFrom copies all
    /// three fields from another Offset, which must not be null.
    /// </summary>
    internal class Offset
    {
        internal int Hours;

        internal int Minutes;

        internal int Seconds;

        /// <summary>
        /// The middle field (Minutes), as the 3-D rotation writer reads it.
        /// </summary>
        internal int agup
        {
            get { return this.Minutes; }
            set { this.Minutes = value; }
        }

        internal void CopyFrom(Offsets2.Offset other)
        {
            this.Hours = other.Hours;
            this.Minutes = other.Minutes;
            this.Seconds = other.Seconds;
        }
    }
}
