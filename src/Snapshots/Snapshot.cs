/*
 * Holds a captured set of cell-style borders: four side edges, optional outer and inner edges, and
 * one extra edge that is used for whichever of two directions the flags select. Capture reads a
 * snapshot from a style, ApplyTo writes one back, AreEqual compares two, and TransferPacket
 * serializes one. The sides use slots 4 (top), 8 (left), 1 (right) and 2 (bottom), and the extra
 * edge uses slot 16 or 32.
 */
namespace Snapshots
{
    internal class Snapshot
    {
        internal int kind;
        internal AttributeValues.AttributeValue topValue;
        internal AttributeValues.AttributeValue rightValue;
        internal AttributeValues.AttributeValue leftValue;
        internal AttributeValues.AttributeValue bottomValue;
        internal AttributeValues.AttributeValue extraValue;
        internal AttributeValues.AttributeValue outerValue;
        internal AttributeValues.AttributeValue innerValue;
        /// <summary>
        /// Capture sets both flags from the style's border kind: 0 gives neither, 1 primary only, 2
        /// secondary only, and 3 both. Any other kind leaves both false.
        /// </summary>
        internal bool hasPrimaryFlag;
        internal bool hasSecondaryFlag;

        // The export builder keeps the border's list position in kind (akde) and applies a read
        // border with ApplyTo.
        internal int akde { get { return this.kind; } set { this.kind = value; } }

        /// <summary>
        /// Null or empty line-style text leaves the edge's line style unchanged, but the color is
        /// copied in every case.
        /// </summary>
        private void ApplyEdge(AttributeValues.AttributeValue value, Borders.BorderEdge edge)
        {
            bool flag = value.lineStyleText != null && value.lineStyleText.Length > 0;
            if (flag)
            {
                edge.SetLineStyle(Converters2.EnumTextMapper.ParseChartType(value.lineStyleText));
            }

            edge.borderModel.CopyFrom(value.bitSet);
        }

        /// <summary>
        /// Null values are skipped, so a partial snapshot changes only the edges it holds.
        /// </summary>
        internal void ApplyTo(Formatting3.CellStyle style)
        {
            bool flag2 = this.topValue != null;
            if (flag2)
            {
                this.ApplyEdge(this.topValue, style.Borders().GetSlot((atl.BorderEdge)4));
            }

            bool flag3 = this.leftValue != null;
            if (flag3)
            {
                this.ApplyEdge(this.leftValue, style.Borders().GetSlot((atl.BorderEdge)8));
            }

            bool flag4 = this.rightValue != null;
            if (flag4)
            {
                this.ApplyEdge(this.rightValue, style.Borders().GetSlot((atl.BorderEdge)1));
            }

            bool flag5 = this.bottomValue != null;
            if (flag5)
            {
                this.ApplyEdge(this.bottomValue, style.Borders().GetSlot((atl.BorderEdge)2));
            }

            // New BorderEdge objects for slots 63 and 64 replace the style's outer and inner edges
            // before the values are applied onto them.
            bool flag6 = this.outerValue != null || this.innerValue != null;
            if (flag6)
            {
                bool flag7 = this.outerValue != null;
                if (flag7)
                {
                    style.Borders().SetOuterEdge(new Borders.BorderEdge(style.Borders(), (atl.BorderEdge)63));
                    this.ApplyEdge(this.outerValue, style.Borders().GetOuterEdge());
                }

                bool flag8 = this.innerValue != null;
                if (flag8)
                {
                    style.Borders().SetInnerEdge(new Borders.BorderEdge(style.Borders(), (atl.BorderEdge)64));
                    this.ApplyEdge(this.innerValue, style.Borders().GetInnerEdge());
                }
            }

            // The single extraValue feeds slot 16 when the primary flag is set and slot 32 when
            // the secondary flag is set, so with both flags the two slots get the same edge.
            bool flag9 = this.extraValue != null;
            if (flag9)
            {
                bool primary = this.hasPrimaryFlag;
                if (primary)
                {
                    this.ApplyEdge(this.extraValue, style.Borders().GetSlot((atl.BorderEdge)16));
                }

                bool secondary = this.hasSecondaryFlag;
                if (secondary)
                {
                    this.ApplyEdge(this.extraValue, style.Borders().GetSlot((atl.BorderEdge)32));
                }
            }
        }

        /// <summary>
        /// The four sides are always captured, and outer and inner edges only when the style has
        /// them.
        /// </summary>
        internal static Snapshot Capture(Formatting3.CellStyle style)
        {
            Snapshot snapshot = new Snapshot();
            snapshot.topValue = AttributeValues.AttributeValue.FromRecord(style, (atl.BorderEdge)4);
            snapshot.rightValue = AttributeValues.AttributeValue.FromRecord(style, (atl.BorderEdge)1);
            snapshot.leftValue = AttributeValues.AttributeValue.FromRecord(style, (atl.BorderEdge)8);
            snapshot.bottomValue = AttributeValues.AttributeValue.FromRecord(style, (atl.BorderEdge)2);
            bool flag2 = style.Borders().GetOuterEdge() != null;
            if (flag2)
            {
                snapshot.outerValue = AttributeValues.AttributeValue.FromSource(style.Borders().GetOuterEdge());
            }

            bool flag3 = style.Borders().GetInnerEdge() != null;
            if (flag3)
            {
                snapshot.innerValue = AttributeValues.AttributeValue.FromSource(style.Borders().GetInnerEdge());
            }

            int mode = style.Borders().GetBorderKind();
            if (mode != 0)
            {
                if (mode != 1)
                {
                    if (mode != 2)
                    {
                        if (mode == 3)
                        {
                            snapshot.hasPrimaryFlag = true;
                            snapshot.hasSecondaryFlag = true;
                        }
                    }
                    else
                    {
                        snapshot.hasPrimaryFlag = false;
                        snapshot.hasSecondaryFlag = true;
                    }
                }
                else
                {
                    snapshot.hasPrimaryFlag = true;
                    snapshot.hasSecondaryFlag = false;
                }
            }
            else
            {
                snapshot.hasPrimaryFlag = false;
                snapshot.hasSecondaryFlag = false;
            }

            // With both flags set, the extra edge is read from slot 16 only, and ApplyTo later
            // writes it to slot 32 as well.
            bool primary = snapshot.hasPrimaryFlag;
            if (primary)
            {
                snapshot.extraValue = AttributeValues.AttributeValue.FromRecord(style, (atl.BorderEdge)16);
            }
            else
            {
                bool secondary = snapshot.hasSecondaryFlag;
                if (secondary)
                {
                    snapshot.extraValue = AttributeValues.AttributeValue.FromRecord(style, (atl.BorderEdge)32);
                }
            }

            return snapshot;
        }

        /// <summary>
        /// Two null snapshots are equal and one null is not. Otherwise every edge is compared
        /// through AttributeValue.AreSame, which ignores the raw code, followed by both flags. kind
        /// is not compared.
        /// </summary>
        internal static bool AreEqual(Snapshot a, Snapshot b)
        {
            bool flag2 = a == null && b == null;
            if (flag2)
            {
                return true;
            }

            bool flag3 = a != null && b != null;
            if (flag3)
            {
                bool flag4 = !AttributeValues.AttributeValue.AreSame(a.leftValue, b.leftValue);
                if (flag4)
                {
                    return false;
                }

                bool flag5 = !AttributeValues.AttributeValue.AreSame(a.topValue, b.topValue);
                if (flag5)
                {
                    return false;
                }

                bool flag6 = !AttributeValues.AttributeValue.AreSame(a.rightValue, b.rightValue);
                if (flag6)
                {
                    return false;
                }

                bool flag7 = !AttributeValues.AttributeValue.AreSame(a.bottomValue, b.bottomValue);
                if (flag7)
                {
                    return false;
                }

                bool flag8 = !AttributeValues.AttributeValue.AreSame(a.extraValue, b.extraValue);
                if (flag8)
                {
                    return false;
                }

                bool flag9 = !AttributeValues.AttributeValue.AreSame(a.outerValue, b.outerValue);
                if (flag9)
                {
                    return false;
                }

                bool flag10 = !AttributeValues.AttributeValue.AreSame(a.innerValue, b.innerValue);
                if (flag10)
                {
                    return false;
                }

                bool flag11 = a.hasPrimaryFlag != b.hasPrimaryFlag;
                if (flag11)
                {
                    return false;
                }

                bool flag12 = a.hasSecondaryFlag != b.hasSecondaryFlag;
                if (flag12)
                {
                    return false;
                }

                return true;
            }

            return false;
        }
    }
}
