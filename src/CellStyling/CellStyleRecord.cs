/*
 * Keeps the 16-byte area format record in step with a chosen cell format. It turns the fill mode,
 * the colors, the pattern and the invert-if-negative setting into payload bytes. The constructor
 * writes the automatic defaults, and SetCellFormat stores a format and at once rewrites the
 * payload through UpdatePayload, which may hand pattern fills on to ApplyCategoryStyle. Colors are
 * matched against the palette given at construction, and fallbackUsed records whether a color had
 * to be replaced or approximated. Each writer depends on a feature flag, so with the flag in the
 * other state the payload keeps its earlier bytes.
 */
using System.Drawing;
namespace CellStyling
{
    using bzr;
    using chw;
    using cjf;
    using Colors3;
    using Drawing;
    using Network.Packets;
    using tc;

    /// <summary>
    /// Payload layout as this class writes it: bytes 0-2 hold the foreground RGB and bytes 4-6 the
    /// background RGB. Byte 8 is the pattern code. Byte 10 holds flag bits, with bit 0 for
    /// automatic and bit 1 for invert if negative. Bytes 12 and 14 are the foreground and
    /// background palette indexes.
    /// </summary>
    internal class CellStyleRecord : PacketBase
    {
        /// <summary>
        /// Palette searched for exact and nearest color matches; it is supplied at construction and
        /// never replaced.
        /// </summary>
        private ColorPalette palette;
        /// <summary>
        /// Becomes true when a color is missing from the palette or matches an index below 9;
        /// nothing in the class sets it back to false.
        /// </summary>
        private bool fallbackUsed;
        /// <summary>
        /// Last format passed to SetCellFormat; UpdatePayload reads it, so it must be set before
        /// any payload rewrite.
        /// </summary>
        private AxisLabelStyle cellFormat;

        /// <summary>
        /// The area format record (0x100A), 16 bytes: until a format is set it is automatic, a
        /// solid white fill over black in the default palette entries 0x4E and 0x4D.
        /// </summary>
        internal CellStyleRecord(cnu.AlgorithmKind kind, ColorPalette palette)
        {
            SetPacketId(0x100A);
            Opcode = kind;
            this.palette = palette;
            SetPayloadLength(16);
            Payload = new byte[16];
            Payload[0] = 0xff;
            Payload[1] = 0xff;
            Payload[2] = 0xff;
            Payload[8] = 1;
            Payload[10] = 1;
            Payload[12] = 0x4e;
            Payload[14] = 0x4d;
        }

        internal AxisLabelStyle GetCellFormat()
        {
            return this.cellFormat;
        }

        /// <summary>
        /// The payload is changed in place rather than rebuilt, so any byte that the new format
        /// does not touch keeps its earlier value.
        /// </summary>
        internal void SetCellFormat(AxisLabelStyle value)
        {
            this.cellFormat = value;
            this.UpdatePayload();
        }

        internal bool IsFallbackUsed()
        {
            return this.fallbackUsed;
        }

        private void UpdatePayload()
        {
            // With feature flag 0x5394 set, the method returns without touching the payload.
            if (!Config2.FeatureFlags.IsSet(0x5394))
            {
                bool noFill = this.cellFormat.GetFillMode() == FillMode2.None;
                Color foreColor = this.cellFormat.GetForeColor();
                Color backColor = this.cellFormat.GetBackColor();
                // When only the background is set, the foreground becomes white and then goes
                // through the palette lookup below like any other color.
                if (ColorHelper.IsEmpty(foreColor) && !ColorHelper.IsEmpty(backColor))
                {
                    foreColor = Color.White;
                }
                int index;
                if (!noFill && !ColorHelper.IsEmpty(foreColor))
                {
                    // An exact palette match writes the color and its index and clears flag bit 0,
                    // which takes the record off automatic.
                    index = this.palette.IndexOf(foreColor);
                    if (index != -1)
                    {
                        Payload[0] = foreColor.R;
                        Payload[1] = foreColor.G;
                        Payload[2] = foreColor.B;
                        Payload[12] = (byte) index;
                        Payload[10] = (byte) (Payload[10] & 254);
                        // Matches among the first nine palette entries also mark the fallback.
                        if (index < 9)
                        {
                            this.fallbackUsed = true;
                        }
                    }
                    else
                    {
                        // With no exact match, FindNearestIndex picks a substitute index, but
                        // bytes 0-2 still get the requested RGB, so the stored color and the
                        // stored index can differ.
                        this.fallbackUsed = true;
                        index = this.palette.FindNearestIndex(foreColor.R, foreColor.G, foreColor.B);
                        if (index != -1)
                        {
                            Payload[0] = foreColor.R;
                            Payload[1] = foreColor.G;
                            Payload[2] = foreColor.B;
                            Payload[12] = (byte) index;
                            Payload[10] = (byte) (Payload[10] & 254);
                        }
                        else
                        {
                            // When no near match exists either, the white default and index 0x4E
                            // are written back.
                            Payload[0] = 0xff;
                            Payload[1] = 0xff;
                            Payload[2] = 0xff;
                            Payload[12] = 0x4e;
                        }
                    }
                }
                else
                {
                    // With no fill or no foreground, the white default and index 0x4E are kept as
                    // the foreground.
                    Payload[0] = 0xff;
                    Payload[1] = 0xff;
                    Payload[2] = 0xff;
                    Payload[12] = 0x4e;
                }
                // The background takes only exact matches; any miss falls back to black and index
                // 0x4D, with no nearest-color search.
                if (!noFill && !ColorHelper.IsEmpty(backColor))
                {
                    index = this.palette.IndexOf(backColor);
                    if (index != -1)
                    {
                        Payload[4] = backColor.R;
                        Payload[5] = backColor.G;
                        Payload[6] = backColor.B;
                        Payload[14] = (byte) index;
                        Payload[10] = (byte) (Payload[10] & 254);
                    }
                    else
                    {
                        this.fallbackUsed = true;
                        Payload[4] = 0;
                        Payload[5] = 0;
                        Payload[6] = 0;
                        Payload[14] = 0x4d;
                    }
                }
                else
                {
                    Payload[4] = 0;
                    Payload[5] = 0;
                    Payload[6] = 0;
                    Payload[14] = 0x4d;
                }
                // The fill mode overrides the flags byte set by the color lookups. Automatic sets
                // it to 1, None clears both the pattern and flags bytes, and Solid sets pattern
                // bit 0 and clears the flags. Other modes leave both bytes as the steps above left
                // them.
                switch (this.cellFormat.GetFillMode())
                {
                    case FillMode2.Automatic:
                        Payload[10] = 1;
                        break;

                    case FillMode2.None:
                        Payload[8] = 0;
                        Payload[10] = 0;
                        break;

                    case FillMode2.Solid:
                        Payload[8] = (byte) (Payload[8] | 1);
                        Payload[10] = 0;
                        break;
                }
                // For pattern fills, byte 8 may then be replaced by a pattern code, which
                // ApplyCategoryStyle does only when its own flag allows.
                if ((this.cellFormat.GetFillSource() != null) && (this.cellFormat.GetFill().Kind == ChartObjectKind.Pattern))
                {
                    this.ApplyCategoryStyle();
                }
                // This is applied last, so the flag assignments in the switch cannot clear bit 1.
                if (this.cellFormat.IsInvertIfNegative())
                {
                    Payload[10] = (byte) (Payload[10] | 2);
                }
            }
        }

        /// <summary>
        /// Maps the fill's pattern code onto byte 8, with several patterns sharing one code:
        /// Percent25 gives 4, while Cross, DiagonalCross and LargeConfetti all give 0x10. It runs
        /// only while feature flag 0x5398 is set and rechecks that the fill is a pattern, so a
        /// direct call with another fill kind changes nothing. Patterns not listed leave byte 8 as
        /// it was.
        /// </summary>
        internal void ApplyCategoryStyle()
        {
            if (Config2.FeatureFlags.IsSet(0x5398))
            {
                if ((this.cellFormat.GetFillSource() != null) && (this.cellFormat.GetFill().Kind == ChartObjectKind.Pattern))
                {
                    switch (this.cellFormat.GetFill().GetPatternCode())
                    {
                        case ChartTypeCode.Percent5:
                        case ChartTypeCode.Percent10:
                            Payload[8] = 0x12;
                            break;

                        case ChartTypeCode.Percent50:
                            Payload[8] = 2;
                            break;

                        case ChartTypeCode.Percent60:
                        case ChartTypeCode.Percent70:
                        case ChartTypeCode.Percent75:
                        case ChartTypeCode.Percent80:
                        case ChartTypeCode.Percent90:
                            Payload[8] = 3;
                            break;

                        case ChartTypeCode.Percent25:
                            Payload[8] = 4;
                            break;

                        case ChartTypeCode.DarkDownwardDiagonal:
                        case ChartTypeCode.WideDownwardDiagonal:
                            Payload[8] = 7;
                            break;

                        case ChartTypeCode.DarkUpwardDiagonal:
                        case ChartTypeCode.WideUpwardDiagonal:
                            Payload[8] = 8;
                            break;

                        case ChartTypeCode.DarkVertical:
                            Payload[8] = 6;
                            break;

                        case ChartTypeCode.DarkHorizontal:
                            Payload[8] = 5;
                            break;

                        case ChartTypeCode.LightVertical:
                        case ChartTypeCode.NarrowVertical:
                        case ChartTypeCode.DashedVertical:
                            Payload[8] = 12;
                            break;

                        case ChartTypeCode.LightHorizontal:
                        case ChartTypeCode.NarrowHorizontal:
                        case ChartTypeCode.DashedHorizontal:
                            Payload[8] = 11;
                            break;

                        case ChartTypeCode.Cross:
                        case ChartTypeCode.DiagonalCross:
                        case ChartTypeCode.LargeConfetti:
                            Payload[8] = 0x10;
                            break;

                        case ChartTypeCode.LightUpwardDiagonal:
                        case ChartTypeCode.DashedUpwardDiagonal:
                        case ChartTypeCode.Weave:
                        case ChartTypeCode.Divot:
                            Payload[8] = 14;
                            break;

                        case ChartTypeCode.Percent20:
                        case ChartTypeCode.SmallConfetti:
                        case ChartTypeCode.DottedDiamond:
                            Payload[8] = 0x11;
                            break;

                        case ChartTypeCode.Trellis:
                            Payload[8] = 10;
                            break;

                        case ChartTypeCode.HorizontalBrick:
                        case ChartTypeCode.SmallGrid:
                        case ChartTypeCode.LargeGrid:
                            Payload[8] = 15;
                            break;

                        case ChartTypeCode.LightDownwardDiagonal:
                        case ChartTypeCode.DashedDownwardDiagonal:
                        case ChartTypeCode.ZigZag:
                        case ChartTypeCode.Wave:
                        case ChartTypeCode.DiagonalBrick:
                        case ChartTypeCode.DottedGrid:
                        case ChartTypeCode.Shingle:
                        case ChartTypeCode.OutlinedDiamond:
                            Payload[8] = 13;
                            break;

                        case ChartTypeCode.Plaid:
                        case ChartTypeCode.Sphere:
                        case ChartTypeCode.SmallCheckerBoard:
                        case ChartTypeCode.LargeCheckerBoard:
                        case ChartTypeCode.SolidDiamond:
                            Payload[8] = 9;
                            break;
                    }
                }
            }
        }
    }
}
