using System;

namespace aym
{
	/// <summary>
	/// The record (249) that opens a calculated item of a pivot cache: the length of its compiled
	/// formula, the number of names the formula uses, then the formula.
	/// </summary>
	internal class EntryWriter : Network.Packets.PacketBase
	{
		internal EntryWriter(App.Formulas.Formula formula)
		{
			byte[] tokens = formula.compiledBytes != null ? formula.compiledBytes : new byte[0];
			SetPacketId(249);
			Payload = new byte[4 + tokens.Length];
			SetPayloadLength((short)Payload.Length);
			Array.Copy(BitConverter.GetBytes((ushort)tokens.Length), 0, Payload, 0, 2);
			int names = formula.Functions != null ? formula.Functions.Count : 0;
			Array.Copy(BitConverter.GetBytes((ushort)names), 0, Payload, 2, 2);
			Array.Copy(tokens, 0, Payload, 4, tokens.Length);
		}
	}
}
