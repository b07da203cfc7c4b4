using System;

namespace avm
{
	/// <summary>
	/// The defined name record (24), the form App.Records2.PokemonRecord.ParseBytes reads: flags,
	/// keyboard shortcut, name length, formula length, sheet position, the lengths of the four
	/// texts, the name (a built-in name as its one-byte index), the formula tokens, then the
	/// texts, each string after a flag byte that is 1 for UTF-16.
	/// </summary>
	internal class DebugHeaderRecord : Network.Packets.PacketBase
	{
		internal DebugHeaderRecord(App.Records2.PokemonRecord name)
		{
			SetPacketId(24);
			bool builtIn = name.GetKind() == ev.FieldKind.BuiltIn;
			string text = name.GetSpeciesNameRaw() == null ? "" : name.GetSpeciesNameRaw();
			byte[] nameBytes = builtIn ? new byte[] { name.GetSpeciesIndex() } : aon.StringEncoder.EncodeCharacters(text);
			byte[] formula = name.ExtractRawBytes();
			if (formula == null)
			{
				formula = new byte[0];
			}
			string[] texts = new string[] { name.GetFirstText(), name.GetSecondText(), name.GetThirdText(), name.GetFourthText() };
			int size = 15 + nameBytes.Length + formula.Length;
			foreach (string item in texts)
			{
				if (item != null && item.Length != 0)
				{
					size += 1 + 2 * Math.Min(item.Length, 255);
				}
			}
			SetPayloadLength((short)size);
			Payload = new byte[size];
			Array.Copy(BitConverter.GetBytes(name.GetFlags()), 0, Payload, 0, 2);
			Payload[2] = name.GetVersion();
			Payload[3] = (byte)(builtIn ? 1 : text.Length);
			Array.Copy(BitConverter.GetBytes((ushort)formula.Length), 0, Payload, 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)name.GetPosition()), 0, Payload, 8, 2);
			Payload[14] = (byte)(!builtIn && nameBytes.Length != text.Length ? 1 : 0);
			int offset = 15;
			Array.Copy(nameBytes, 0, Payload, offset, nameBytes.Length);
			offset += nameBytes.Length;
			Array.Copy(formula, 0, Payload, offset, formula.Length);
			offset += formula.Length;
			for (int i = 0; i < texts.Length; i++)
			{
				if (texts[i] != null && texts[i].Length != 0)
				{
					int length = Math.Min(texts[i].Length, 255);
					Payload[10 + i] = (byte)length;
					Payload[offset] = 1;
					System.Text.Encoding.Unicode.GetBytes(texts[i], 0, length, Payload, offset + 1);
					offset += 1 + 2 * length;
				}
			}
		}
	}
}
