/*
 * Builds a payload holding the entry's name written by WritePrefixedString, sized 4 bytes plus two
 * per character, so a 5-character name gives 14 bytes.
 */
namespace StringPayloads
{
    internal class StringPayloadWriter : bpa.PacketBase
    {
      internal StringPayloadWriter(id.NameEntry entry)
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0x241;
        int index = 0;
        string str = entry.GetName();
        this.lhs = new byte[(str.Length * 2) + 4];
        Records9.RecordSerializer.WritePrefixedString(this.lhs, ref index, str);
      }
    }
}
