/*
 * Builds a 20-byte record with id 0x104F whose bytes 4 to 19 hold four 32-bit values, a position
 * followed by a size. These values come from whichever chart or report object is passed to one of
 * the writer methods. The constructor sets byte 0 to 5 or 2 depending on extended, and sets byte 2
 * to 2. Two writers refresh the owning chart before reading positions, and two run only under
 * feature flags, leaving the payload unchanged otherwise.
 */
namespace ShapeRecords
{
    using aq;
    using bgt;
    using bmj;
    using brt;
    using bua;
    using Charting.Axes;
    using Network.Packets;
    using Reporting;
    using System;
    using Ui.ScalableViews;

    internal class ShapeRecord : PacketBase
    {
        internal ShapeRecord(bool extended)
        {
            base.SetPacketId(0x104f);
            base.SetPayloadLength(20);
            Payload = new byte[20];
            if (extended)
            {
                Payload[0] = 5;
            }
            else
            {
                Payload[0] = 2;
            }
            Payload[2] = 2;
        }

        /// <summary>
        /// When width and height add up to zero, the chart is refreshed before the four values are
        /// read and copied in the order X, Y, Width, Height.
        /// </summary>
        internal void WriteBounds(FontInfo2 bounds)
        {
            if ((bounds.Width + bounds.Height) == 0)
            {
                bounds.GetChart().Refresh(false, false);
            }
            Array.Copy(BitConverter.GetBytes(bounds.X), 0, Payload, 4, 4);
            Array.Copy(BitConverter.GetBytes(bounds.Y), 0, Payload, 8, 4);
            Array.Copy(BitConverter.GetBytes(bounds.Width), 0, Payload, 12, 4);
            Array.Copy(BitConverter.GetBytes(bounds.Height), 0, Payload, 0x10, 4);
        }

        /// <summary>
        /// Returns null with feature flag 0x53b0 set; otherwise it writes the position. Unless the
        /// form sizes itself, its size is scaled by the chart's inner dimension over 4000 and the
        /// form's offset is subtracted. For Width 2000, inner width 600 and OffsetX 50, the first
        /// offset is 2000 / 4000 * 600 - 50 = 250. Auto-size forms get two zeros, and bytes 12-19
        /// and byte 2 are left alone.
        /// </summary>
        internal int[] WriteAnchorOffset(ScalableForm form)
        {
            int[] offsets = null;
            if (!Config2.FeatureFlags.IsSet(0x53b0))
            {
                offsets = new int[2];
                Array.Copy(BitConverter.GetBytes(form.X), 0, Payload, 4, 4);
                Array.Copy(BitConverter.GetBytes(form.Y), 0, Payload, 8, 4);
                if (!form.IsAutoSize())
                {
                    offsets[0] = (int) (((((float) form.Width) / 4000f) * form.GetChart().GetMetrics().GetInnerWidth()) - form.GetOffsetX());
                    offsets[1] = (int) (((((float) form.Height) / 4000f) * form.GetChart().GetMetrics().GetInnerHeight()) - form.GetOffsetY());
                    Array.Copy(BitConverter.GetBytes(offsets[0]), 0, Payload, 12, 4);
                    Array.Copy(BitConverter.GetBytes(offsets[1]), 0, Payload, 0x10, 4);
                    // Byte 2 changes from its constructor value 2 to 1 only when explicit offsets
                    // were written.
                    Payload[2] = 1;
                }
            }
            return offsets;
        }

        internal void WriteObjectAnchor(AxisTitle title)
        {
            // Unlike WriteAnchorOffset, this writes only while its feature flag is set.
            if (Config2.FeatureFlags.IsSet(0x53b4))
            {
                if ((title.GetAnchorMode() == AnchorMode.Chart) && (title.HasManualX() || title.HasManualY()))
                {
                    title.GetChart().Refresh(false, false);
                    int left = title.X - title.GetOriginX();
                    int top = title.Y - title.GetOriginY();
                    Array.Copy(BitConverter.GetBytes(left), 0, Payload, 4, 4);
                    Array.Copy(BitConverter.GetBytes(top), 0, Payload, 8, 4);
                }
                else if ((title.GetAnchorMode() == AnchorMode.Axis) && (title.HasManualX() || title.HasManualY()) && (title.axis != null))
                {
                    // For an axis-anchored title, the offset from its origin becomes thousandths
                    // of the plot area, rounded by adding 0.5 before truncating. The outer size
                    // cancels out: with left 400 and a plot width of 2000, along is 400 * 1000 /
                    // 2000 = 200.
                    title.GetChart().Refresh(false, false);
                    int left = title.X - title.GetOriginX();
                    int top = title.Y - title.GetOriginY();
                    Axis axis = title.axis;
                    float offsetX = (left * axis.ChartModel.GetMetrics().GetOuterWidth()) / 4000f;
                    float offsetY = (top * axis.ChartModel.GetMetrics().GetOuterHeight()) / 4000f;
                    float plotWidth = (axis.ChartModel.GetPlotArea().Width * axis.ChartModel.GetMetrics().GetOuterWidth()) / 4000f;
                    float plotHeight = (axis.ChartModel.GetPlotArea().Height * axis.ChartModel.GetMetrics().GetOuterHeight()) / 4000f;
                    int along = (int) (((offsetX * 1000f) / plotWidth) + 0.5);
                    int across = (int) (((offsetY * 1000f) / plotHeight) + 0.5);
                    int first = 0;
                    int second = 0;
                    // The axis side fixes the signs and the order of the two values. Bottom
                    // negates across, top negates both, right negates across and puts it first,
                    // and left puts across first unchanged. Any other format writes two zeros.
                    if (axis.Format == AxisFormat.Bottom)
                    {
                        across = -across;
                        first = along;
                        second = across;
                    }
                    else if (axis.Format == AxisFormat.Top)
                    {
                        along = -along;
                        across = -across;
                        first = along;
                        second = across;
                    }
                    else if (axis.Format == AxisFormat.Right)
                    {
                        across = -across;
                        first = across;
                        second = along;
                    }
                    else if (axis.Format == AxisFormat.Left)
                    {
                        first = across;
                        second = along;
                    }
                    Array.Copy(BitConverter.GetBytes(first), 0, Payload, 4, 4);
                    Array.Copy(BitConverter.GetBytes(second), 0, Payload, 8, 4);
                }
                else
                {
                    // Without a manual position under either anchor mode, the title's left and top
                    // are copied as they are.
                    Array.Copy(BitConverter.GetBytes(title.GetLeft()), 0, Payload, 4, 4);
                    Array.Copy(BitConverter.GetBytes(title.GetTop()), 0, Payload, 8, 4);
                }
                // A zero width writes the fixed low bytes 0x19 and 0x17 into the size fields
                // instead of scaling. Otherwise both sizes are scaled by the chart's inner
                // dimensions over 4000 and truncated.
                if (title.Width == 0)
                {
                    Payload[12] = 0x19;
                    Payload[0x10] = 0x17;
                }
                else
                {
                    double width = (title.Width * title.GetChart().GetMetrics().GetInnerWidth()) / 4000.0;
                    double height = (title.Height * title.GetChart().GetMetrics().GetInnerHeight()) / 4000.0;
                    Array.Copy(BitConverter.GetBytes((int) width), 0, Payload, 12, 4);
                    Array.Copy(BitConverter.GetBytes((int) height), 0, Payload, 0x10, 4);
                }
            }
        }

        /// <summary>
        /// Copies the rule's left, top, width and height straight into the four fields, with no
        /// scaling or refresh.
        /// </summary>
        internal void WriteLocation(ConditionalRule rule)
        {
            Array.Copy(BitConverter.GetBytes(rule.GetLeft()), 0, Payload, 4, 4);
            Array.Copy(BitConverter.GetBytes(rule.GetTop()), 0, Payload, 8, 4);
            Array.Copy(BitConverter.GetBytes(rule.Width), 0, Payload, 12, 4);
            Array.Copy(BitConverter.GetBytes(rule.Height), 0, Payload, 0x10, 4);
        }

        /// <summary>
        /// Same layout as WriteLocation, with the values taken from the label.
        /// </summary>
        internal void WriteExtents(ReportLabel label)
        {
            Array.Copy(BitConverter.GetBytes(label.GetLeft()), 0, Payload, 4, 4);
            Array.Copy(BitConverter.GetBytes(label.GetTop()), 0, Payload, 8, 4);
            Array.Copy(BitConverter.GetBytes(label.Width), 0, Payload, 12, 4);
            Array.Copy(BitConverter.GetBytes(label.Height), 0, Payload, 0x10, 4);
        }
    }
}
