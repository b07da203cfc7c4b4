/*
 * Holds the line style and colour of one border side of a cell style, reached through the owning
 * BorderSet whose GetOwner() returns the CellStyle. The public Color and LineStyle setters store
 * the value, mark the style as having borders, and OR in one attribute bit picked by the side; the
 * Default side gets no bit. The internal Get/Set pairs go through those properties, while
 * AssignLineStyle and CopyFrom write the fields directly and leave the style's flags alone.
 * MatchesStyle and MatchesLine compare two edges, with and without workbooks for resolving
 * colours.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using App.Borders;
using Fills;
using ajs;
using Formatting3;
using ahc;
using Metadata7;
using Drawing;

namespace Borders
{
    /// <summary>
    /// Both setters share the same side-to-bit table, with each side owning one bit of the top
    /// byte: Left 2^24, Right 2^25, Top 2^26, Bottom 2^27, Vertical 2^28, DiagonalUp 2^29,
    /// DiagonalDown 2^30, Horizontal 2^31. Bits are only ever ORed in here, so setting the same
    /// edge again changes nothing, and no setter clears a bit.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class BorderEdge
    {
        /// <summary>
        /// Every colour lookup and flag update goes through owner.GetOwner(), the CellStyle this
        /// edge belongs to.
        /// </summary>
        private BorderSet owner;

        /// <summary>
        /// Both constructors start it in the SetOpaque(true) state, which is also what the Color
        /// setter stores for an empty or black value.
        /// </summary>
        internal ColorChoice borderModel;

        /// <summary>
        /// Chooses which attribute bit the setters add; Default adds none.
        /// </summary>
        private atl.BorderEdge side;

        /// <summary>
        /// Raw field behind LineStyle; writing it directly, as AssignLineStyle and CopyFrom do,
        /// skips the owner flag updates.
        /// </summary>
        private BorderLineStyle lineStyle;

        /// <summary>
        /// Leaves side at its type's default value until Side is assigned, so the bit the setters
        /// add depends on that later assignment.
        /// </summary>
        internal BorderEdge(BorderSet owner)
        {
            this.owner = owner;
            this.borderModel = new ColorChoice(false);
            this.borderModel.SetOpaque(true);
        }

        internal BorderEdge(BorderSet owner, atl.BorderEdge side)
        {
            this.owner = owner;
            this.borderModel = new ColorChoice(false);
            this.borderModel.SetOpaque(true);
            this.side = side;
        }

        public Color Color
        {
            get
            {
                // An automatic colour reads as black without consulting any workbook; other
                // colours are resolved through the owning sheet's workbook, so the chain from
                // owner to style to sheet to workbook must be in place.
                if (this.borderModel.IsAutomatic()) return Color.Black;
                return this.borderModel.ToColor(this.owner.GetOwner().OwnerSheet().GetWorkbook());
            }
            set
            {
                // An empty colour or Color.Black is stored as SetOpaque(true) rather than as an
                // RGB value; any other colour is stored as RGB from ToArgb. Existing effects are
                // cleared either way.
                if (!ColorHelper.IsEmpty(value) && !(value == Color.Black)) this.borderModel.SetColor(ValueKind.Rgb, value.ToArgb()); else this.borderModel.SetOpaque(true);
                this.borderModel.ClearEffects();
                // The borders-set mark is only written when it is not already set.
                if (!this.owner.GetOwner().IsBordersSet()) this.owner.GetOwner().SetBordersSet(true);
                switch (this.side)
                {
                    // A Default edge stops here, after the colour and the borders mark are stored.
                    case atl.BorderEdge.Default:
                        return;
                    case atl.BorderEdge.Bottom:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 134217728u);
                        return;
                    }

                    case atl.BorderEdge.Left:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 16777216u);
                        return;
                    }

                    case atl.BorderEdge.Right:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 33554432u);
                        return;
                    }

                    case atl.BorderEdge.Top:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 67108864u);
                        return;
                    }

                    case atl.BorderEdge.Vertical:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 268435456u);
                        return;
                    }

                    case atl.BorderEdge.Horizontal:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 2147483648u);
                        return;
                    }

                    case atl.BorderEdge.DiagonalUp:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 536870912u);
                        return;
                    }

                    case atl.BorderEdge.DiagonalDown:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 1073741824u);
                        return;
                    }
                }
            }
        }

        internal atl.BorderEdge Side
        {
            get
            {
                return this.side;
            }
            set
            {
                this.side = value;
            }
        }

        public BorderLineStyle LineStyle
        {
            get
            {
                return this.lineStyle;
            }
            set
            {
                this.lineStyle = value;
                // Unlike in the Color setter, the borders mark here is guarded by a null check on
                // the owner's style.
                if (this.owner.GetOwner() != null) this.owner.GetOwner().SetBordersSet(true);
                switch (this.side)
                {
                    case atl.BorderEdge.Default:
                        return;
                    case atl.BorderEdge.Bottom:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 134217728u);
                        return;
                    }

                    case atl.BorderEdge.Left:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 16777216u);
                        return;
                    }

                    case atl.BorderEdge.Right:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 33554432u);
                        return;
                    }

                    case atl.BorderEdge.Top:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 67108864u);
                        return;
                    }

                    case atl.BorderEdge.Vertical:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 268435456u);
                        return;
                    }

                    case atl.BorderEdge.Horizontal:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 2147483648u);
                        return;
                    }

                    case atl.BorderEdge.DiagonalUp:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 536870912u);
                        return;
                    }

                    case atl.BorderEdge.DiagonalDown:
                    {
                        CellStyle style = this.owner.GetOwner();
                        style.SetAttributeFlags(style.GetAttributeFlags() | 1073741824u);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the style without marking the owner's borders or attribute flags, unlike the
        /// LineStyle setter.
        /// </summary>
        // The style code reaches the edge by these names as well; each one only forwards.

        internal BorderLineStyle GetLineStyle()
        {
            return this.LineStyle;
        }

        internal void SetLineStyle(BorderLineStyle value)
        {
            // SetLineStyle and SetColor go through the public setters, so they do mark the owner,
            // in contrast to AssignLineStyle.
            this.LineStyle = value;
        }

        internal Color GetColor()
        {
            return this.Color;
        }

        internal void SetColor(Color value)
        {
            this.Color = value;
        }

        /// <summary>
        /// The color model of the edge (borderModel).
        /// </summary>
        internal ColorChoice uko
        {
            get { return this.borderModel; }
        }

        internal void AssignLineStyle(BorderLineStyle style)
        {
            // Nothing on the owner is read or written.
            this.lineStyle = style;
        }

        internal void CopyFrom(BorderEdge source)
        {
            // An indexed colour resolves through its own sheet's GetWorkbook(). When copying between
            // different sheets it is turned into RGB using the source sheet, so the edge keeps the
            // same visible colour. The side is not copied and no flags are set.
            if (source.borderModel.ColorKind() == ValueKind.Indexed && (object)source.owner.GetOwner().OwnerSheet() != (object)this.owner.GetOwner().OwnerSheet()) this.borderModel.SetColor(ValueKind.Rgb, source.borderModel.ToRgb(source.owner.GetOwner().OwnerSheet().GetWorkbook())); else this.borderModel.CopyFrom(source.borderModel);
            this.lineStyle = source.lineStyle;
        }

        /// <summary>
        /// Same rule as MatchesLine, but colours are compared through IsNotEquivalentWithin, which
        /// is passed both workbooks.
        /// </summary>
        internal bool MatchesStyle(BorderEdge other, Workbook2 first, Workbook2 second)
        {
            // A differing line style is a mismatch before colours are looked at.
            if (this.lineStyle != other.lineStyle) return false;
            // Two None edges match whatever their colours are, because colour is only compared
            // when a line is drawn.
            if (this.lineStyle != BorderLineStyle.None && this.borderModel.IsNotEquivalentWithin(other.borderModel, first, second)) return false;
            return true;
        }

        internal bool MatchesLine(BorderEdge other)
        {
            if (this.lineStyle != other.lineStyle) return false;
            // Colours are compared without any workbook here.
            if (this.lineStyle != BorderLineStyle.None && this.borderModel.IsNotEquivalentTo(other.borderModel)) return false;
            return true;
        }
    }
}
