/*
 * Builds packet 443, whose 2-byte payload is the port as BitConverter lays it out in machine byte
 * order.
 */
using System;

namespace PortProtocol
{
	internal class PortRequest:Network.Packets.PacketBase
	{
		internal PortRequest(ushort port)
		{
			base.SetPacketId((short)443);
			base.SetPayloadLength((short)2);
			this.Payload=new byte[base.GetPayloadLength()];
			Array.Copy(BitConverter.GetBytes(port),0,this.Payload,0,2);
			return;
		}
	}
}
