/*
 * Reads a shared-string table spread over a list of byte-array records and adds each string, with
 * its index, to the workbook's SharedStringTable. The first record holds the string count at byte
 * 4 and the first string at byte 8. Reading then walks the records with one shared recordIndex and
 * offset, moving to the next record whenever a string's header, characters, rich-text runs or
 * extension block run past the end of the current one. Any exception during reading, including
 * running out of records, is rethrown as an InvalidFormat FormulaException.
 */
using System;
using Codes3;
using Config2;
using Errors2;
using Streams3;
using Tokens2;

namespace BiffSharedStrings
{
	internal class SharedStringReader
	{
		internal SharedStringReader()
		{
		}

		internal static void ReadSharedStrings(System.Collections.ArrayList records, Runtime2.Workbook2 workbook)
		{
			try
			{
				byte[] richData = null;
				byte[] record = (byte[])records[0];
				int stringCount = BitConverter.ToInt32(record, 4);
				int recordIndex = 0;
				int offset = 8;
				CellSink sink = workbook.SharedStringTable;
				for (int index = 0; index < stringCount; index++)
				{
					// A string header that would start at the record's end begins at offset 0 of
					// the next record.
					if (offset >= record.Length)
					{
						recordIndex++;
						offset = 0;
						record = (byte[])records[recordIndex];
					}
					int charCount = (int)BitConverter.ToUInt16(record, offset);
					// Only option bits 1, 4 and 8 are kept. Bit 1 clear means one byte per
					// character; bit 8 adds a 2-byte run count; bit 4 adds a 4-byte extension
					// size.
					int options = (int)(record[offset + 2] & 13);
					offset += 3;
					bool compressed = (options & 1) == 0;
					int extSize = 0;
					int richSize = 0;
					if ((options & 8) != 0)
					{
						// Each rich-text run takes 4 bytes, so 3 runs give a richSize of 12.
						richSize = (int)BitConverter.ToUInt16(record, offset) * 4;
						offset += 2;
					}
					if ((options & 4) != 0)
					{
						extSize = BitConverter.ToInt32(record, offset);
						offset += 4;
					}
					// An empty string still occupies its index, and its rich and extension bytes
					// are skipped by moving offset forward.
					if (charCount == 0)
					{
						ScopedName value = new ScopedName("", 0);
						sink.Add(value, index);
						offset += extSize + richSize;
					}
					else
					{
						// The buffer always holds two bytes per character; compressed bytes fill
						// the low byte of each pair and leave the high byte zero, so "AB" becomes
						// 65,0,66,0.
						byte[] chars = new byte[charCount * 2];
						int charOffset = 0;
						while (charCount > 0)
						{
							int available = record.Length - offset;
							if (compressed)
							{
								if (available >= charCount)
								{
									for (int i = 0; i < charCount; i++)
									{
										chars[charOffset + 2 * i] = record[i + offset];
									}
									offset += charCount;
									charCount = 0;
								}
								else
								{
									for (int j = 0; j < available; j++)
									{
										chars[charOffset + 2 * j] = record[j + offset];
									}
									charCount -= available;
									charOffset += available * 2;
									recordIndex++;
									record = (byte[])records[recordIndex];
									// A continued string starts its record with a flag byte whose
									// bit 1 gives the compression of the remaining characters, so
									// the characters resume at offset 1.
									compressed = (record[0] & 1) == 0;
									offset = 1;
								}
							}
							else
							{
								int byteCount = charCount + charCount;
								if (available >= byteCount)
								{
									Array.Copy(record, offset, chars, charOffset, byteCount);
									offset += byteCount;
									charCount = 0;
								}
								else
								{
									Array.Copy(record, offset, chars, charOffset, available);
									// Unicode characters are counted as half the bytes copied from
									// this record.
									charCount -= available / 2;
									charOffset += available;
									recordIndex++;
									record = (byte[])records[recordIndex];
									compressed = (record[0] & 1) == 0;
									offset = 1;
								}
							}
						}
						string text = System.Text.Encoding.Unicode.GetString(chars);
						if (richSize > 0)
						{
							richData = new byte[richSize];
							charOffset = 0;
							while (richSize > 0)
							{
								int richAvailable = record.Length - offset;
								if (richAvailable >= richSize)
								{
									Array.Copy(record, offset, richData, charOffset, richSize);
									offset += richSize;
									richSize = 0;
								}
								else
								{
									Array.Copy(record, offset, richData, charOffset, richAvailable);
									richSize -= richAvailable;
									charOffset += richAvailable;
									recordIndex++;
									record = (byte[])records[recordIndex];
									// Rich runs and extension bytes continue at offset 0 of the
									// next record, without a flag byte.
									offset = 0;
								}
							}
							sink.AddRich(text, index, richData);
						}
						else
						{
							ScopedName value2 = new ScopedName(text, 0);
							sink.Add(value2, index);
						}
						if (extSize > 0)
						{
							// Extension bytes are skipped rather than stored, though they can span
							// several records.
							while (extSize > 0)
							{
								int extAvailable = record.Length - offset;
								if (extAvailable >= extSize)
								{
									offset += extSize;
									extSize = 0;
									continue;
								}
								extSize -= extAvailable;
								recordIndex++;
								record = (byte[])records[recordIndex];
								offset = 0;
							}
						}
					}
				}
			}
			catch
			{
				throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(740438));
			}
		}
	}
}
