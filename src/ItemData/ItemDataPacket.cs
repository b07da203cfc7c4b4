/*
 * Serializes a record as type 39 in two passes that must stay in step. WriteItemData first adds up
 * the size of every field, then allocates Data and writes the same fields in the same order.
 * Strings are length-prefixed, and a missing string becomes four bytes of 255. The raw data block
 * is copied as is, or left as eight zero bytes when absent. Four more strings follow only when
 * IsFlagBit8Set is true and IsFlagBit4Set is false.
 */
namespace ItemData
{
	internal class ItemDataPacket : bpa.PacketBase
	{
		internal ItemDataPacket()
		{
			this.RecordType = 39;
		}
		internal void WriteItemData(App.Records2.PokemonRecord record)
		{
			// Nothing is built unless feature 17944 is enabled, in which case Data is left as it
			// was.
			if (Config2.FeatureFlags.IsEnabled(17944))
			{
				// The 9 header bytes are the 4-byte flags, the 1-byte version and the 4-byte
				// position.
				int size = 9;
				string speciesName = record.GetSpeciesName();
				if (speciesName != null)
				{
					// A 3-character name costs 4 + 6 = 10 bytes, while a null name costs only the
					// 4-byte marker.
					size += speciesName.Length * 2 + 4;
				}
				else
				{
					size += 4;
				}
				// The raw bytes are copied into a local array, and that copy is what gets written.
				// A null array reserves 8 bytes instead.
				byte[] rawData = record.GetRawData();
				byte[] rawCopy = null;
				if (rawData != null)
				{
					rawCopy = new byte[rawData.Length];
					if (rawCopy != null)
					{
						System.Array.Copy(rawData, 0, rawCopy, 0, rawData.Length);
						size += rawCopy.Length;
					}
				}
				else
				{
					size += 8;
				}
				if (record.GetOwnerName() != null)
				{
					size += record.GetOwnerName().Length * 2 + 4;
				}
				else
				{
					size += 4;
				}
				// The same test guards the writing pass below. Both must agree, or the writes will
				// not fit the allocated size.
				if (record.IsFlagBit8Set() && !record.IsFlagBit4Set())
				{
					if (record.GetFirstText() != null)
					{
						size += record.GetFirstText().Length * 2 + 4;
					}
					else
					{
						size += 4;
					}
					if (record.GetSecondText() != null)
					{
						size += record.GetSecondText().Length * 2 + 4;
					}
					else
					{
						size += 4;
					}
					if (record.GetThirdText() != null)
					{
						size += record.GetThirdText().Length * 2 + 4;
					}
					else
					{
						size += 4;
					}
					if (record.GetFourthText() != null)
					{
						size += record.GetFourthText().Length * 2 + 4;
					}
					else
					{
						size += 4;
					}
				}
				this.Data = new byte[size];
				System.Array.Copy(System.BitConverter.GetBytes((int)record.GetFlags()), 0, this.Data, 0, 4);
				this.Data[4] = record.GetVersion();
				// The stored position is one less than GetPosition returns, so a position of 1 is
				// written as 0.
				System.Array.Copy(System.BitConverter.GetBytes(record.GetPosition() - 1), 0, this.Data, 5, 4);
				int offset = 9;
				byte[] missing = new byte[]
				{
					255,
					255,
					255,
					255
				};
				if (speciesName != null)
				{
					Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, speciesName);
				}
				else
				{
					System.Array.Copy(missing, 0, this.Data, offset, 4);
					offset += 4;
				}
				if (rawCopy != null)
				{
					System.Array.Copy(rawCopy, 0, this.Data, offset, rawCopy.Length);
					offset += rawCopy.Length;
				}
				else
				{
					// Skipping 8 bytes leaves them zero, matching the 8 bytes reserved in the size
					// pass.
					offset += 8;
				}
				if (record.GetOwnerName() != null)
				{
					Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, record.GetOwnerName());
				}
				else
				{
					System.Array.Copy(missing, 0, this.Data, offset, 4);
					offset += 4;
				}
				if (record.IsFlagBit8Set() && !record.IsFlagBit4Set())
				{
					if (record.GetFirstText() != null)
					{
						Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, record.GetFirstText());
					}
					else
					{
						System.Array.Copy(missing, 0, this.Data, offset, 4);
						offset += 4;
					}
					if (record.GetSecondText() != null)
					{
						Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, record.GetSecondText());
					}
					else
					{
						System.Array.Copy(missing, 0, this.Data, offset, 4);
						offset += 4;
					}
					if (record.GetThirdText() != null)
					{
						Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, record.GetThirdText());
					}
					else
					{
						System.Array.Copy(missing, 0, this.Data, offset, 4);
						offset += 4;
					}
					if (record.GetFourthText() != null)
					{
						Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, record.GetFourthText());
					}
					else
					{
						System.Array.Copy(missing, 0, this.Data, offset, 4);
						offset += 4;
					}
				}
			}
		}
	}
}
