/*
 * Holds a format-string packet 1054. Its payload has a 2-byte id, a 2-byte length, a flag byte and
 * then the text. Write escapes the text and builds the payload. Text and Id return cached values
 * when set and otherwise decode the payload. CopyFrom carries the cached values along.
 */
using Network.Packets;
using System;
using System.Text;

namespace Network.Text
{
	internal class TextPacket : PacketBase
	{
		private string text;

		private int id;

		internal bool IsFlagged;

		internal TextPacket()
		{
			// -1 marks the id as unknown, so Id() reads it from the payload.
			this.id = -1;
			this.SetPacketId(1054);
		}

		internal void Write(string value, ushort formatId)
		{
            this.text = this.Escape(value);
			this.id = formatId;
			this.SetPayloadLength((short)(this.text.Length * 2 + 5));
			this.Payload = new byte[(int)this.GetPayloadLength()];
			System.Array.Copy(BitConverter.GetBytes(formatId), this.Payload, 2);
			System.Array.Copy(BitConverter.GetBytes((ushort)this.text.Length), 0, this.Payload, 2, 2);
			this.Payload[4] = 1;
			System.Array.Copy(Encoding.Unicode.GetBytes(this.text), 0, this.Payload, 5, (int)(this.GetPayloadLength() - 5));
		}

		/// <summary>
		/// Backslash pairs and double-quoted runs are copied unchanged. A '/' gets a backslash when
		/// it is first or last, or when it is followed by neither 'P' nor 'p' and preceded by a
		/// character outside the list. For example, "a/b" becomes "a\/b", while "d/m" and "a/p"
		/// stay as they are.
		/// </summary>
		private string Escape(string value)
		{
            StringBuilder stringBuilder = new StringBuilder();
			for (int num = 0; num < value.Length; num++)
			{
				switch (value[num])
				{
				case '\\':
					stringBuilder.Append(value[num]);
					num++;
					if (num < value.Length)
					{
						stringBuilder.Append(value[num]);
					}
					break;
				case '/':
				{
					bool escape = num == 0 || num == value.Length - 1;
					if (!escape && value[num + 1] != 'P' && value[num + 1] != 'p')
					{
						switch (value[num - 1])
						{
						case '?':
						case 'D':
						case 'M':
						case 'Y':
						case '\\':
						case 'd':
						case 'm':
						case 'y':
							break;
						default:
							escape = true;
							break;
						}
					}
					if (escape)
					{
						stringBuilder.Append('\\');
					}
					stringBuilder.Append(value[num]);
					break;
				}
				case '"':
					stringBuilder.Append(value[num]);
					num++;
					while (num < value.Length)
					{
						stringBuilder.Append(value[num]);
						if (value[num] == '"')
						{
							break;
						}
						num++;
					}
					break;
				default:
					stringBuilder.Append(value[num]);
					break;
				}
			}
			return stringBuilder.ToString();
		}

		internal string Text()
		{
            if (this.text != null && this.text != "")
			{
				// Returns the cached text with each /" pair turned into \".
				return this.text.Replace("/\"", "\\\"");
			}
			if (this.Payload != null && this.Payload.Length > 0)
			{
				// Flag 0 means one byte per character; each byte goes into the low byte of a
				// UTF-16 unit. For example, an 8-byte payload yields 3 characters in a 6-byte
				// buffer.
				if (this.Payload[4] == 0)
				{
					byte[] array = new byte[2 * this.Payload.Length - 10];
					for (int i = 0; i < this.Payload.Length - 5; i++)
					{
						array[2 * i] = this.Payload[i + 5];
					}
					this.text = Encoding.Unicode.GetString(array);
				}
				else
				{
					this.text = Encoding.Unicode.GetString(this.Payload, 5, this.Payload.Length - 5);
				}
				return this.text;
			}
			return "";
		}

		internal int Id()
		{
			// Reads and caches the first two payload bytes; without a payload it returns 0 and
			// leaves the id unknown.
			if (this.id < 0)
			{
				if (this.Payload != null && this.Payload.Length > 0)
				{
					this.id = (int)BitConverter.ToUInt16(this.Payload, 0);
					return this.id;
				}
				return 0;
			}
			return this.id;
		}

		internal void CopyFrom(TextPacket other)
		{
			// Copies the cached text and id as well, so Text() and Id() keep the other packet's
			// values.
			base.CopyFrom(other);
			this.text = other.text;
			this.id = other.id;
		}
	}
}
