/*
 * Builds record 392 with an 8-byte payload whose two 4-byte integers are both taken from the
 * sheet's horizontal page break count.
 */
using System;

namespace Handshake2
{
    internal class HandshakeMessage : bpa.PacketBase
    {
        internal HandshakeMessage(Spreadsheet3.Sheet sheet)
        {
            lht = 392;
            lhs = new byte[8];
            Array.Copy(BitConverter.GetBytes(sheet.HorizontalPageBreaks().Count), 0, lhs, 0, 4);
            Array.Copy(BitConverter.GetBytes(sheet.HorizontalPageBreaks().Count), 0, lhs, 4, 4);
        }
    }
}
