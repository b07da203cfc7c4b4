/*
 * Builds packet 2048, which holds a tooltip for a cell extent: bytes 0 and 1 hold 0x00 and 0x08,
 * row bounds sit at 2 and 4, columns as single bytes at 6 and 8, and the UTF-16 text starts at 10.
 */
namespace Tooltips {
using System;
using Geometry3;
using Network.Packets;
using Markup2;

class TooltipWriter:PacketBase
    {
       internal TooltipWriter()
        {
            SetPacketId(2048);
        }

    [Flag(true) ]
   internal void WriteTooltip( Extent tPosition,string tValue) {
    byte[] bValue= System.Text.Encoding.Unicode.GetBytes(tValue);
    // Text "Hi" gives 4 bytes and a 16-byte payload, so the last two bytes stay zero.
    SetPayloadLength((short)(bValue.Length+4+4+4));
    Payload = new byte[GetPayloadLength()];
    Payload[1]=0x08;
    Array.Copy(BitConverter.GetBytes((ushort)tPosition.RowStart),0,Payload,0+2,2);
    Array.Copy(BitConverter.GetBytes((ushort)tPosition.RowEnd),0,Payload,0+4,2);
    Payload[0+6] = (byte)tPosition.ColumnStart;
    Payload[0+8] = (byte)tPosition.ColumnEnd;
    Array.Copy(bValue,0,Payload,0+10,bValue.Length);
}
}
}
