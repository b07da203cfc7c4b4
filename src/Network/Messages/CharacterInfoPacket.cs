/*
 * Builds the payload for packet 49 from a CellFormat: font size, style flags, color index, weight,
 * tint direction, underline code, pattern kind, charset, and the UTF-16 font name after 16 fixed
 * bytes. When the font color is not found in the palette, it returns an ActionList with a
 * FontColor entry so the color can be applied later through ApplyEntries; otherwise it returns
 * null.
 */
using App.Formatting2;
using Network.Packets;
using System;

namespace Network.Messages
{
	internal class CharacterInfoPacket : PacketBase
	{
		internal CharacterInfoPacket()
		{
			this.SetPacketId(49);
		}

		/// <summary>
		/// Automatic colors return 32767 with found left true; other colors are looked up in the
		/// palette, which may add them and report whether they were found.
		/// </summary>
		private int ResolveColorIndex(CellFormat format, out bool found)
		{
			found = true;
			if (format.Appearance.IsAutomatic())
			{
				return 32767;
			}
			int num = format.Appearance.FindPaletteIndexOrAdd(format.Sheet, 32767, out found);
			return num;
		}

		[Markup2.FlagAttribute(true)]
		internal Network.Collections.ActionList WriteCharacterInfo(CellFormat format, cnu.AlgorithmKind kind)
		{
            Network.Collections.ActionList actionList = null;
			byte[] bytes = System.Text.Encoding.Unicode.GetBytes(format.GetFontName());
			int length = format.GetFontName().Length;
			this.SetPayloadLength((short)(16 + 2 * length));
			this.Payload = new byte[(int)this.GetPayloadLength()];
			this.Payload[14] = (byte)length;
			this.Payload[15] = 1;
			System.Array.Copy(bytes, 0, this.Payload, 16, 2 * length);
			System.Array.Copy(BitConverter.GetBytes((short)format.GetFontSizeTwips()), 0, this.Payload, 0, 2);
			// Bold sets bit 1, italic bit 2 and default wrap bit 8; for example bold italic writes
			// 3.
			ushort flags = 0;
			if (format.IsBold())
			{
				flags |= 1;
			}
			if (format.IsItalic())
			{
				flags |= 2;
			}
			if (format.IsDefaultWrap())
			{
				flags |= 8;
			}
			System.Array.Copy(BitConverter.GetBytes(flags), 0, this.Payload, 2, 2);
			bool found = true;
			int num2 = this.ResolveColorIndex(format, out found);
			if (num2 != -1)
			{
				System.Array.Copy(BitConverter.GetBytes((ushort)num2), 0, this.Payload, 4, 2);
			}
			else
			{
				// Bytes 255 and 127 read little-endian as 32767, the same value used for automatic
				// colors.
				this.Payload[4] = 255;
				this.Payload[5] = 127;
			}
			if (!found)
			{
				if (actionList == null)
				{
					actionList = new Network.Collections.ActionList();
				}
				actionList.AddAction(uh.ActionKind.FontColor, format.Appearance);
			}
			System.Array.Copy(BitConverter.GetBytes((short)format.GetFontWeight()), 0, this.Payload, 6, 2);
			System.Array.Copy(BitConverter.GetBytes((short)format.GetTintDirection()), 0, this.Payload, 8, 2);
			// Maps underline styles to codes 1, 2, 33 and 34; any other style leaves byte 10 at
			// zero.
			switch (format.GetNumberFormat())
			{
			case k.UnderlineStyle.Single:
				this.Payload[10] = 1;
				break;
			case k.UnderlineStyle.Double:
				this.Payload[10] = 2;
				break;
			case k.UnderlineStyle.SingleAccounting:
				this.Payload[10] = 33;
				break;
			case k.UnderlineStyle.DoubleAccounting:
				this.Payload[10] = 34;
				break;
			}
			this.Payload[11] = format.GetPatternKind();
			this.Payload[12] = format.GetCharset();
			this.Payload[13] = 0;
			return actionList;
		}
	}
}
