/*
 * Builds a variable-length payload for a link target, chosen by its Kind: a 2-byte tag of 0, 1 or
 * 2 followed by prefixed strings. The payload is built only when atbg(0x4568) is true; otherwise
 * WriteRecord leaves lhs unchanged.
 */
namespace Payloads
{
    using System;

    internal class ValueRecordWriter : bpa.PacketBase
    {
      internal ValueRecordWriter()
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 360;
      }

      internal void WriteRecord(Links2.LinkTarget target)
      {
        if (Config2.FeatureFlags.atbg(0x4568))
        {
          int num = 2;
          // Undefined targets get 18 bytes: tag 0, one fixed prefixed string, then four 0xFF bytes
          // at the index that WritePrefixedString leaves.
          if (target.Kind == bvo.NameScope.undefined)
          {
            num += 12;
            num += 4;
            this.lhs = new byte[num];
            byte[] buffer = new byte[] { 255, 255, 255, 0xff };
            Array.Copy(BitConverter.GetBytes((short) 0), 0, this.lhs, 0, 2);
            int index = 2;
            Records9.RecordSerializer.WritePrefixedString(this.lhs, ref index, Config2.FeatureFlags.atbh(0x60A7E));
            Array.Copy(buffer, 0, this.lhs, index, 4);
          }
          else if (target.Kind == bvo.NameScope.const_3)
          {
            string str;
            string str2;
            target.SplitPathParts(out str, out str2);
            // Both path parts are sized at two bytes per character; parts of 3 and 5 characters
            // give 2 + 8 + 6 + 10 = 26 bytes.
            num = (num + 8) + (str2.Length * 2) + (str.Length * 2);
            this.lhs = new byte[num];
            Array.Copy(BitConverter.GetBytes((short) 1), 0, this.lhs, 0, 2);
            int num2 = 2;
            Records9.RecordSerializer.WritePrefixedString(this.lhs, ref num2, str2);
            Records9.RecordSerializer.WritePrefixedString(this.lhs, ref num2, str);
          }
          else
          {
            string head;
            string tail;
            target.SplitPathWithDrive(out head, out tail);
            // Other kinds get tag 2, a fixed string and then head; a 4-character head gives 2 + 16
            // + 8 = 26 bytes.
            num = (num + 0x10) + (head.Length * 2);
            this.lhs = new byte[num];
            Array.Copy(BitConverter.GetBytes((short) 2), 0, this.lhs, 0, 2);
            int num3 = 2;
            Records9.RecordSerializer.WritePrefixedString(this.lhs, ref num3, Config2.FeatureFlags.atbh(0x60A8A));
            Records9.RecordSerializer.WritePrefixedString(this.lhs, ref num3, head);
          }
        }
      }
    }
}
