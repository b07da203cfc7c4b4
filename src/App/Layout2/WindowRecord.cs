/*
 * Builds a 4-byte packet 251 with the selection mode in byte 0 and, after SetWidth, the width in
 * bytes 2 and 3; byte 1 stays zero.
 */
using System;
using System.Data;

namespace App.Layout2
{
	internal class WindowRecord : Network.Packets.PacketBase
	{
		private App.Selection.SelectionItem selection;

		internal WindowRecord(App.Selection.SelectionItem item)
		{
			selection = item;
			SetPacketId(251);
			Initialize();
		}

		internal void Initialize()
		{
			SetPayloadLength(4);
			Payload = new byte[(int)GetPayloadLength()];
			Payload[0] = selection.mode;
		}

		internal void SetWidth(short width)
		{
			Array.Copy(BitConverter.GetBytes(width), 0, Payload, 2, 2);
		}
	}
}
