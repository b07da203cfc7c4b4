/*
 * Captures one border edge of a cell style as a value that can be compared: its color choice, its
 * line style as text, and the raw line-style code. FromRecord reads the edge from one of a style's
 * border slots, and FromSource reads a standalone edge. Both replace an automatic color with a
 * fixed color setting before storing. AreSame compares two captures by color and line-style text
 * only, so the raw code takes no part in equality.
 */
using System;

namespace AttributeValues
{
    internal class AttributeValue
    {
        /// <summary>
        /// Filled from EnumTextMapper.FormatChartType. AreSame calls Equals on it for the first
        /// argument, so it must not be null when both values exist.
        /// </summary>
        internal string lineStyleText;
        internal Fills.ColorChoice bitSet;
        /// <summary>
        /// The raw line style is kept next to its text so that TransferPacket can encode it
        /// directly, without parsing the text back.
        /// </summary>
        internal ajs.BorderLineStyle code;

        /// <summary>
        /// The line style text under the name the style writers use.
        /// </summary>
        internal string akds
        {
            get { return lineStyleText; }
            set { lineStyleText = value; }
        }

        /// <summary>
        /// Calls style.Borders().GetSlot(side) once per field. If the copied color reports
        /// IsAutomatic, SetColor replaces it before the line style is read.
        /// </summary>
        internal static AttributeValue FromRecord(Formatting3.CellStyle style, atl.BorderEdge side)
        {
            AttributeValue value = new AttributeValue();
            value.bitSet.CopyFrom(style.Borders().GetSlot(side).borderModel);
            bool flag = value.bitSet.IsAutomatic();
            if (flag)
            {
                value.bitSet.SetColor((ahc.ValueKind)1, 64);
            }

            value.lineStyleText = Converters2.EnumTextMapper.FormatChartType(style.Borders().GetSlot(side).LineStyle);
            value.code = style.Borders().GetSlot(side).LineStyle;
            return value;
        }

        /// <summary>
        /// Same steps as FromRecord, but for an edge already in hand, such as the outer or inner
        /// edge that Snapshot.Capture reads.
        /// </summary>
        internal static AttributeValue FromSource(Borders.BorderEdge edge)
        {
            AttributeValue value = new AttributeValue();
            value.bitSet.CopyFrom(edge.borderModel);
            bool flag = value.bitSet.IsAutomatic();
            if (flag)
            {
                value.bitSet.SetColor((ahc.ValueKind)1, 64);
            }

            value.lineStyleText = Converters2.EnumTextMapper.FormatChartType(edge.LineStyle);
            value.code = edge.LineStyle;
            return value;
        }

        internal static bool AreSame(AttributeValue a, AttributeValue b)
        {
            // Two nulls count as equal and a single null as different. After that, color and
            // line-style text are checked in that order, and the code field is never compared.
            bool flag = a == null && b == null;
            bool result;
            if (flag)
            {
                result = true;
            }
            else
            {
                bool flag2 = a != null && b != null;
                if (flag2)
                {
                    bool flag3 = a.bitSet.IsNotEquivalentTo(b.bitSet);
                    if (flag3)
                    {
                        result = false;
                        return result;
                    }

                    bool flag4 = !a.lineStyleText.Equals(b.lineStyleText);
                    if (flag4)
                    {
                        result = false;
                        return result;
                    }

                    result = true;
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        public AttributeValue()
        {
            this.bitSet = new Fills.ColorChoice(false);
        }
    }
}
