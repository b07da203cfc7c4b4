/*
 * Builds record 156 from a report exporter. Byte 0 records the visibility of akes: 0 when visible,
 * 1 when not, and 2 when IsHiddenState is also true. Bytes 4 to 7 hold the page number, followed
 * by two prefixed strings: a fixed piece with the page number appended, then the akes name.
 */
using System;

namespace TextMessages
{
    internal class MessagePacket : bpa.PacketBase
    {
        internal MessagePacket()
        {
            lht = 156;
        }

        internal void SerializeMessage(Reporting.Export.ReportExporter exporter)
        {
            int num = 8;
            string text = Config2.FeatureFlags.atbh(396260) + exporter.PageNumber;
            // Each string is sized as 4 bytes plus two per character, matching the two
            // WritePrefixedString calls below.
            num += 4 + text.Length * 2;
            num += 4 + exporter.akes.Name().Length * 2;
            lhs = new byte[num];
            bool flag2 = !exporter.akes.IsVisible();
            if (flag2)
            {
                lhs[0] = 1;
                bool flag3 = exporter.akes.IsHiddenState();
                if (flag3)
                {
                    lhs[0] = 2;
                }
            }

            Array.Copy(BitConverter.GetBytes(exporter.PageNumber), 0, lhs, 4, 4);
            int offset = 8;
            Records9.RecordSerializer.WritePrefixedString(lhs, ref offset, text);
            Records9.RecordSerializer.WritePrefixedString(lhs, ref offset, exporter.akes.Name());
        }
    }
}
