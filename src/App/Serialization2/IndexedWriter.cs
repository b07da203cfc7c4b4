/*
 * Serializes a list of strings into one record with packet id 0xFC, as many records with id 60 as
 * the bytes need, and then an index written by PointListRecord. A caller first runs
 * InitializeFromSource or InitializeFromSourceAndGroup to set the counts, names and bucketSize,
 * and then calls Flush, which drives WriteStrings. WriteString sends each string to one of four
 * encoders, chosen by unicodePattern and by whether run bytes exist. The encoders share buffer,
 * bufferPosition, recordOffset and streamPosition. They pack strings into buffer and call
 * WriteRecord whenever it fills. Before the string at each multiple of bucketSize, WriteStrings
 * records that string's position as an IndexEntry.
 */
namespace App.Serialization2
{
	using System;
	using System.Collections;
	using Config2;
	using Network.Packets;
	using BinaryIo;
	using Runtime2;
	using bjj;
	using uj;
	using Tokens2;
	using Streams3;
	using RecordFormats;
	using Segments;
	using System.Text;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Summary description for IndexedWriter.
	/// </summary>
	internal class IndexedWriter : PacketBase
	{
		/// <summary>
		/// Total reference count, written as the first four count bytes of the 0xFC record. It is
		/// taken from source.GetHeader() or from the visitor's stringReferenceCount.
		/// </summary>
		private uint totalCount;
		/// <summary>
		/// Number of strings written, stored after totalCount in the 0xFC record. It also sets
		/// bucketSize and, when there is no group, how many names WriteStrings reads.
		/// </summary>
		private int uniqueCount;
		/// <summary>
		/// Размер блока локальной группы
		/// </summary>
		private uint bucketSize;
		/// <summary>
		/// IndexEntry objects collected by WriteStrings, one per bucket, and handed to
		/// PointListRecord in Flush. Flush clears the list and sets the field to null, and only the
		/// constructor creates a list.
		/// </summary>
		private ArrayList indexEntries;
		/// <summary>
		/// Next free byte in buffer. For a partly filled buffer it is also the payload length
		/// passed to WriteRecord.
		/// </summary>
		private int bufferPosition;
		/// <summary>
		/// Stream position of the start of the current record, captured in Flush. After a record is
		/// written, most paths add its payload length plus 4 header bytes, and WriteRecord adds 8
		/// for the count fields of the first record.
		/// </summary>
		private long streamPosition;
		/// <summary>
		/// Strings to write, read by index from 0. Entries may be null, and composite entries carry
		/// run bytes.
		/// </summary>
		ScopedName[] names;
		/// <summary>
		/// A match anywhere in a string sends it to the two-byte encoders; otherwise the string is
		/// ASCII-encoded at one byte per character.
		/// </summary>
		private Regex unicodePattern;
		/// <summary>
		/// Set only by InitializeFromSourceAndGroup. When it is non-null, its addedStrings are
		/// written after the first baseStringCount names.
		/// </summary>
		private CellVisitor group;
		/// <summary>
		/// True until WriteRecord emits the 0xFC record with its counts; every later record is
		/// written with id 60 instead. Flush sets it back to true before writing.
		/// </summary>
		private bool isFirstRecord;
		/// <summary>
		/// Offset of the next string from the start of the current record, counting that record's
		/// 4-byte header. It starts at 12 in the first record (4 header bytes plus 8 count bytes).
		/// After a spill it is 4 plus the bytes already in the new buffer, e.g. 5 + n for an option
		/// byte and n characters.
		/// </summary>
		private int recordOffset;
		/// <summary>
		/// Payload of the record being built. The first buffer is 8216 bytes, so with the 8 count
		/// bytes the first payload is 8224. Later buffers are 8224 bytes, or 8223 when they hold
		/// two-byte characters.
		/// </summary>
		private byte[] buffer;

		/// <summary>
		/// Sets id 0xFC and payload length 8; the first WriteRecord call writes that id together
		/// with the two counts.
		/// </summary>
		internal IndexedWriter()
		{
			isFirstRecord = true;
			this.SetPacketId(0xFC);
            this.SetPayloadLength((short)(8));
			indexEntries = new ArrayList();
			// The pattern text comes from FeatureFlags.atbh and is compiled once for all strings
			// this writer handles.
			unicodePattern = new Regex(Config2.FeatureFlags.atbh(205722));
		}

		/// <summary>
		/// Takes the counts and names from the sink alone. This method or
		/// InitializeFromSourceAndGroup must run before Flush, which reads names and the counts.
		/// </summary>
		internal void InitializeFromSource(CellSink source)
		{
			uniqueCount = source.GetCount();

			totalCount = source.GetHeader();
			names = source.uau;
			// Gives one index entry per bucket. For example, uniqueCount 1000 gives 1000 / 128 + 1
			// = 8, and uniqueCount 5000 gives 40. Below 896 strings the floor of 8 applies, so the
			// index never exceeds 128 entries.
			bucketSize = (uint)Math.Max(uniqueCount / 128 + 1, 8);
		}

		/// <summary>
		/// In this variant the visitor supplies the counts. The first group.typ entries come from
		/// names, and the strings in group.addedStrings follow them.
		/// </summary>
		internal void InitializeFromSourceAndGroup(CellSink source, CellVisitor visitor)
		{
			// The unique count includes the added strings, so both the header count and bucketSize
			// cover the two loops in WriteStrings.
			uniqueCount = visitor.baseStringCount + visitor.addedStrings.Count;
			totalCount = visitor.stringReferenceCount;
			names = source.uau;
			bucketSize = (uint)Math.Max(uniqueCount / 128 + 1, 8);
			group = visitor;
		}

		/// <summary>
		/// Writes the whole string table and then its index. streamPosition is read from the writer
		/// before anything is written, so every IndexEntry position is measured in that same
		/// stream. On return the index list is null and the counters are zero.
		/// </summary>
		internal void Flush(ByteStreamWriter writer, Workbook2 workbook)
		{
			isFirstRecord = true;
			streamPosition = writer.GetPosition();
			// The first string starts 12 bytes into the first record: 4 bytes of record header
			// plus the 8 bytes of totalCount and uniqueCount that WriteRecord writes.
			recordOffset += 12;
			WriteStrings(writer);

			buffer = null;
			names = null;

			// The index can only be written after WriteStrings, because its entries are collected
			// while the strings are packed.
			PointListRecord indexRecord = new PointListRecord();
			indexRecord.WritePoints(writer, indexEntries);

			indexEntries.Clear();
			indexEntries = null;

			recordOffset = 0;
			uniqueCount = 0;
			bufferPosition = 0;
			totalCount = 0;
		}

		/// <summary>
		/// Emits buffer[0..length) as one record. The first call writes the id from GetPacketId,
		/// the length plus 8, and the two counts before the bytes; later calls write id 60 and the
		/// bare length.
		/// </summary>
		private void WriteRecord(ByteStreamWriter writer, int length)
		{
			if (isFirstRecord)
			{
				writer.WriteInt16(this.GetPacketId());
                // The 8 covers the two 4-byte counts written ahead of the buffer bytes.
                writer.WriteInt16((short)(length + 8));
				writer.WriteUInt32(totalCount);
				writer.WriteInt32(uniqueCount);
				writer.WriteBytes(buffer, length);
				// Moves streamPosition past the two count fields, so the callers' arithmetic,
				// which adds only payload length plus 4, stays aligned with the stream.
				streamPosition += 8;
				isFirstRecord = false;
			}
			else
			{
				writer.WriteInt16Cast(60);
                writer.WriteInt16((short)(length));
				writer.WriteBytes(buffer, length);
			}
		}

		/// <summary>
		/// Walks the names and then any added strings, adds an index entry at each bucket start,
		/// and writes each string through WriteString. It does nothing when atbg(5804) returns
		/// true.
		/// </summary>
		private void WriteStrings(ByteStreamWriter writer)
		{
			if (FeatureFlags.atbg(5804))
				return;

			// 8216 + 8 count bytes = 8224, the payload size used for every later full record.
			buffer = new byte[8216];
			// With a group, only the first baseStringCount strings come from names; the rest come
			// from group.addedStrings.
			int count = group == null ? uniqueCount : group.baseStringCount;
			for (int index = 0; index < count; index++)
			{
				ScopedName name = names[index];
				// The entry is added before the string is written, so it holds the string's start.
				// With bucketSize 8, strings 0, 8, 16 and so on each get one.
				if ((index % bucketSize) == 0)
				{
					IndexEntry entry;
					entry = new IndexEntry();
					// anos gets the absolute position (record start plus offset within the
					// record), and anot gets the offset within the current record, cut to 16 bits.
					entry.anos = (uint)(streamPosition + recordOffset);
					entry.anot = (ushort)recordOffset;
					indexEntries.Add(entry);
				}
				// A null name is written as the fixed text from FeatureFlags.atbh(205752). A
				// composite name passes the RunData of its SegmentMap as run bytes.
				if (name == null)
					WriteString(Config2.FeatureFlags.atbh(205752), null, writer);
				else
					if (name.IsComposite())
					WriteString(name.Name, ((SegmentMap)(object)name).RunData, writer);
				else
					WriteString(name.Name, null, writer);
			}
			if (group != null)
			{
				count = group.addedStrings.Count;
				for (int extra = 0; extra < count; extra++)
				{
					// The bucket test uses the global index, so entries line up across both loops.
					// With baseStringCount 10 and bucketSize 8, the added string at extra 6 is
					// string 16 and gets an entry.
					if (((extra + group.baseStringCount) % bucketSize) == 0)
					{
						IndexEntry extraEntry;
						extraEntry = new IndexEntry();
						extraEntry.anos = (uint)(streamPosition + recordOffset);
						extraEntry.anot = (ushort)recordOffset;
						indexEntries.Add(extraEntry);
					}
					WriteString((string)group.addedStrings[extra], null, writer);
				}
			}
			// Writes the last, partly filled buffer. With no strings at all, this still emits the
			// 0xFC record carrying both counts.
			WriteRecord(writer, bufferPosition);
		}

		/// <summary>
		/// Writes a string at one byte per character: 2 length bytes, option byte 0, then the
		/// characters, spilling into id-60 records when the buffer fills. It writes nothing unless
		/// atbg(5808) returns true.
		/// </summary>
		private void WriteCompressedString(string text, byte[] chars, ByteStreamWriter writer)
		{
			if (FeatureFlags.atbg(5808))
			{
				// The string fits when bufferPosition + 3 + chars.Length is at most buffer.Length;
				// that simple case is the else branch at the end.
				if ((bufferPosition + 3 + chars.Length) > (buffer.Length))
				{
					// At least one character byte fits after the 3-byte header, so the header
					// stays in this record and the characters are split across records.
					if ((bufferPosition + 3) < (buffer.Length))
					{
						System.Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, bufferPosition, 2);
						buffer[bufferPosition + 2] = 0;
						System.Array.Copy(chars, 0, buffer, bufferPosition + 3, buffer.Length - bufferPosition - 3);
						WriteRecord(writer, buffer.Length);
						// Advances past the full payload plus the 4 record-header bytes.
						streamPosition += (uint)(buffer.Length + 4);
						if (isFirstRecord) streamPosition += 8;
						int offset = buffer.Length - bufferPosition - 3;
						buffer = new byte[8224];
						// Each continuation record begins with option byte 0, left there by the
						// zeroed new array, followed by up to 8223 characters. For example, with
						// 12000 characters left, one full record takes 8223 and the last 3777 go
						// into a fresh buffer.
						while ((chars.Length - offset) > (buffer.Length - 1))
						{
							System.Array.Copy(chars, offset, buffer, 1, buffer.Length - 1);
							offset += buffer.Length - 1;
							WriteRecord(writer, buffer.Length);
							streamPosition += (uint)(buffer.Length + 4);
							if (isFirstRecord) streamPosition += 8;
							buffer = new byte[8224];
						}
						System.Array.Copy(chars, offset, buffer, 1, chars.Length - offset);
						// The buffer now holds the option byte plus the tail, and recordOffset
						// adds the 4 header bytes of this record.
						bufferPosition = chars.Length - offset + 1;
						recordOffset = chars.Length - offset + 5;
					}
					else
					{
						// The 3-byte header cannot fit with any character, so the current buffer
						// is written as is and the string starts a fresh 8224-byte buffer.
						WriteRecord(writer, bufferPosition);
						streamPosition += (uint)bufferPosition + 4;
						if (isFirstRecord) streamPosition += 8;
						bufferPosition = 0;
						buffer = new byte[8224];
						System.Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, 0, 2);
						buffer[2] = 0;
						// Even a fresh buffer cannot hold the whole string: 8221 characters go in
						// after the header, and the rest spill as in the loop above.
						if ((chars.Length + 3) > (buffer.Length))
						{
							System.Array.Copy(chars, 0, buffer, 3, buffer.Length - 3);
							int offset = buffer.Length - 3;
							WriteRecord(writer, buffer.Length);
							streamPosition += (uint)(buffer.Length + 4);
							if (isFirstRecord) streamPosition += 8;
							buffer = new byte[8224];
							while ((chars.Length - offset) > (buffer.Length - 1))
							{
								System.Array.Copy(chars, offset, buffer, 1, buffer.Length - 1);
								offset += buffer.Length - 1;
								WriteRecord(writer, buffer.Length);
								streamPosition += (uint)(buffer.Length + 4);
								if (isFirstRecord) streamPosition += 8;
								buffer = new byte[8224];
							}
							System.Array.Copy(chars, offset, buffer, 1, chars.Length - offset);
							bufferPosition = chars.Length - offset + 1;
							recordOffset = chars.Length - offset + 5;
						}
						else
						{
							System.Array.Copy(chars, 0, buffer, 3, chars.Length);
							bufferPosition += 3 + chars.Length;
							recordOffset += 3 + chars.Length;
						}
					}
				}
				else
				{
					System.Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, bufferPosition, 2);
					buffer[bufferPosition + 2] = 0;
					System.Array.Copy(chars, 0, buffer, bufferPosition + 3, chars.Length);
					bufferPosition += 3 + chars.Length;
					recordOffset += 3 + chars.Length;
				}
			}
		}

		/// <summary>
		/// Writes a one-byte-per-character string with runs: 2 length bytes, option byte 8, 2 bytes
		/// of run count (runs.Length / 4, so each run is 4 bytes), the characters, then the run
		/// bytes. It returns at once when atbg(5812) returns true. Characters spill as in
		/// WriteCompressedString; run bytes spill into new records at offset 0 with no option byte.
		/// </summary>
		private void WriteCompressedRichString(string text, byte[] chars, byte[] runs, ByteStreamWriter writer)
		{
			if (FeatureFlags.atbg(5812))
				return;

			if ((bufferPosition + 5 + chars.Length + runs.Length) > (buffer.Length))
			{
				if ((bufferPosition + 5) < (buffer.Length))
				{
					System.Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, bufferPosition, 2);
					buffer[bufferPosition + 2] = 8;
					System.Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, buffer, bufferPosition + 3, 2);
					// Folding the 2 run-count bytes into bufferPosition lets the code below use
					// the same +3 header arithmetic as the plain case.
					bufferPosition += 2;
					if ((bufferPosition + 3 + chars.Length) > (buffer.Length))
					{
						System.Array.Copy(chars, 0, buffer, bufferPosition + 3, buffer.Length - bufferPosition - 3);
						WriteRecord(writer, buffer.Length);
						streamPosition += (uint)(buffer.Length + 4);
						if (isFirstRecord) streamPosition += 8;
						int offset = buffer.Length - bufferPosition - 3;
						buffer = new byte[8224];
						while ((chars.Length - offset) > (buffer.Length - 1))
						{
							System.Array.Copy(chars, offset, buffer, 1, buffer.Length - 1);
							offset += buffer.Length - 1;
							WriteRecord(writer, buffer.Length);
							streamPosition += (uint)(buffer.Length + 4);
							if (isFirstRecord) streamPosition += 8;
							buffer = new byte[8224];
						}
						System.Array.Copy(chars, offset, buffer, 1, chars.Length - offset);
						bufferPosition = chars.Length - offset + 1;
						recordOffset = chars.Length - offset + 5;
						if ((bufferPosition + runs.Length) > (buffer.Length))
						{
							int fitting;
							// Only whole 4-byte runs stay in this record. With 10 bytes free, 8
							// bytes (two runs) are copied and the rest go to the next record.
							fitting = ((buffer.Length - bufferPosition) / 4) * 4;
							System.Array.Copy(runs, 0, buffer, bufferPosition, fitting);
							WriteRecord(writer, bufferPosition + fitting);
							buffer = new byte[8224];
							bufferPosition = runs.Length - fitting;
							recordOffset = runs.Length - fitting + 4;
							System.Array.Copy(runs, fitting, buffer, 0, bufferPosition);
						}
						else
						{
							System.Array.Copy(runs, 0, buffer, bufferPosition, runs.Length);
							bufferPosition += runs.Length;
							recordOffset += runs.Length;
						}
					}
					else
					{
						bufferPosition += 3;
						System.Array.Copy(chars, 0, buffer, bufferPosition, chars.Length);
						bufferPosition += chars.Length;
						if ((bufferPosition + runs.Length) > (buffer.Length))
						{
							int fitting = ((buffer.Length - bufferPosition) / 4) * 4;
							// When fewer than 4 bytes are free, the record is closed and all run
							// bytes start the next one.
							if (fitting != 0)
							{
								System.Array.Copy(runs, 0, buffer, bufferPosition, fitting);
								WriteRecord(writer, bufferPosition + fitting);
								buffer = new byte[8224];
								System.Array.Copy(runs, fitting, buffer, 0, runs.Length - fitting);
								bufferPosition = runs.Length - fitting;
								recordOffset = runs.Length - fitting + 4;
							}
							else
							{
								WriteRecord(writer, bufferPosition);
								buffer = new byte[8224];
								System.Array.Copy(runs, fitting, buffer, 0, runs.Length);
								bufferPosition = runs.Length;
								recordOffset = runs.Length + 4;
							}
						}
						else
						{
							System.Array.Copy(runs, 0, buffer, bufferPosition, runs.Length);
							bufferPosition += runs.Length;
							recordOffset += chars.Length + runs.Length;
						}
					}
				}
				else
				{
					// The 5-byte header does not fit, so the current buffer is written and the
					// string starts at offset 0 of a fresh buffer.
					WriteRecord(writer, bufferPosition);
					streamPosition += (uint)bufferPosition + 4;
					if (isFirstRecord) streamPosition += 8;
					bufferPosition = 0;
					buffer = new byte[8224];
					System.Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, 0, 2);
					buffer[2] = 8;
					System.Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, buffer, 3, 2);
					if ((chars.Length + 5) > (buffer.Length))
					{
						System.Array.Copy(chars, 0, buffer, 5, buffer.Length - 5);
						int offset = buffer.Length - 5;
						WriteRecord(writer, buffer.Length);
						streamPosition += (uint)(buffer.Length + 4);
						if (isFirstRecord) streamPosition += 8;
						buffer = new byte[8224];
						while ((chars.Length - offset) > (buffer.Length - 1))
						{
							System.Array.Copy(chars, offset, buffer, 1, buffer.Length - 1);
							offset += buffer.Length - 1;
							WriteRecord(writer, buffer.Length);
							streamPosition += (uint)(buffer.Length + 4);
							if (isFirstRecord) streamPosition += 8;
							buffer = new byte[8224];
						}
						System.Array.Copy(chars, offset, buffer, 1, chars.Length - offset);
						bufferPosition = chars.Length - offset + 1;
						recordOffset = chars.Length - offset + 5;
					}
					else
					{
						System.Array.Copy(chars, 0, buffer, 5, chars.Length);
						bufferPosition += 5 + chars.Length;
						recordOffset += 5 + chars.Length;
					}
					if ((bufferPosition + runs.Length) > (buffer.Length))
					{
						int fitting = ((buffer.Length - bufferPosition) / 4) * 4;
						if (fitting != 0)
						{
							System.Array.Copy(runs, 0, buffer, bufferPosition, fitting);
							WriteRecord(writer, bufferPosition + fitting);
							buffer = new byte[8224];
							System.Array.Copy(runs, fitting, buffer, 0, runs.Length - fitting);
							bufferPosition = runs.Length - fitting;
							recordOffset = runs.Length - fitting + 4;
						}
						else
						{
							WriteRecord(writer, bufferPosition);
							buffer = new byte[8224];
							System.Array.Copy(runs, fitting, buffer, 0, runs.Length);
							bufferPosition = runs.Length;
							recordOffset = runs.Length + 4;
						}
					}
					else
					{
						System.Array.Copy(runs, 0, buffer, bufferPosition, runs.Length);
						bufferPosition += runs.Length;
						recordOffset += runs.Length;
					}
				}
			}
			else
			{
				System.Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, bufferPosition, 2);
				buffer[bufferPosition + 2] = 8;
				System.Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, buffer, bufferPosition + 3, 2);
				System.Array.Copy(chars, 0, buffer, bufferPosition + 5, chars.Length);
				bufferPosition += 5 + chars.Length;
				System.Array.Copy(runs, 0, buffer, bufferPosition, runs.Length);
				bufferPosition += runs.Length;
				recordOffset += 5 + chars.Length + runs.Length;
			}
		}

		/// <summary>
		/// Uses the same layout as WriteCompressedRichString, but with option byte 9 and characters
		/// as little-endian UTF-16 from Encoding.Unicode. It returns at once when atbg(5816)
		/// returns true. When the characters spill, the remainder is re-encoded: at one byte per
		/// character if it survives an ASCII round trip, otherwise at two bytes per character under
		/// option byte 1.
		/// </summary>
		private void WriteUnicodeRichString(string text, byte[] runs, ByteStreamWriter writer)
		{
			if (FeatureFlags.atbg(5816))
				return;
			byte[] chars = System.Text.Encoding.Unicode.GetBytes(text);
			if ((bufferPosition + 5 + chars.Length + runs.Length) > (buffer.Length))
			{
				if ((bufferPosition + 5) < (buffer.Length))
				{
					System.Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, bufferPosition, 2);
					buffer[bufferPosition + 2] = 9;
					System.Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, buffer, bufferPosition + 3, 2);
					bufferPosition += 2;
					if ((bufferPosition + 3 + chars.Length) > (buffer.Length))
					{
						int fitting;
						// Rounded down to an even byte count so no UTF-16 unit is split. For
						// example, 21 free bytes give 20 bytes, i.e. 10 characters in this record.
						fitting = (buffer.Length - bufferPosition - 3);
						if ((fitting % 2) != 0)
							fitting--;
						System.Array.Copy(chars, 0, buffer, bufferPosition + 3, fitting);
						WriteRecord(writer, bufferPosition + fitting + 3);
						// bufferPosition already includes the 2 run-count bytes. The payload was
						// bufferPosition + fitting + 3 bytes, and adding 4 header bytes gives the
						// 7.
						streamPosition += (uint)bufferPosition + (uint)fitting + 7;
						if (isFirstRecord) streamPosition += 8;
						string rest = text.Substring((fitting / 2));
						// Encoding.ASCII turns any non-ASCII character into '?', so a round trip
						// that changes the text means the remainder needs two bytes per character.
						byte[] restBytes = System.Text.Encoding.ASCII.GetBytes(rest);
						string restText = System.Text.Encoding.ASCII.GetString(restBytes);
						bool compressed = true;
						if (restText != rest)
						{
							restBytes = System.Text.Encoding.Unicode.GetBytes(rest);
							compressed = false;
						}
						int offset = 0;
						if (compressed)
						{
							buffer = new byte[8224];
							while ((restBytes.Length - offset) > (buffer.Length - 1))
							{
								System.Array.Copy(restBytes, offset, buffer, 1, buffer.Length - 1);
								offset += buffer.Length - 1;
								WriteRecord(writer, buffer.Length);
								streamPosition += (uint)(buffer.Length + 4);
								if (isFirstRecord) streamPosition += 8;
								buffer = new byte[8224];
							}
							System.Array.Copy(restBytes, offset, buffer, 1, restBytes.Length - offset);
							bufferPosition = restBytes.Length - offset + 1;
							recordOffset = restBytes.Length - offset + 5;
						}
						else
						{
							// An 8223-byte buffer leaves 8222 bytes after option byte 1, an even
							// count, so each full continuation record holds 4111 whole characters.
							buffer = new byte[8223];
							buffer[0] = 1;
							while ((restBytes.Length - offset) > (buffer.Length - 1))
							{
								System.Array.Copy(restBytes, offset, buffer, 1, buffer.Length - 1);
								offset += buffer.Length - 1;
								WriteRecord(writer, buffer.Length);
								streamPosition += (uint)(buffer.Length + 4);
								if (isFirstRecord) streamPosition += 8;
								buffer = new byte[8223];
								buffer[0] = 1;
							}
							System.Array.Copy(restBytes, offset, buffer, 1, restBytes.Length - offset);
							bufferPosition = restBytes.Length - offset + 1;
							recordOffset = restBytes.Length - offset + 5;
						}
						// The runs follow the characters; only whole 4-byte runs are kept in the
						// current record, as in WriteCompressedRichString.
						if ((bufferPosition + runs.Length) > (buffer.Length))
						{
							fitting = ((buffer.Length - bufferPosition) / 4) * 4;
							if (fitting != 0)
							{
								System.Array.Copy(runs, 0, buffer, bufferPosition, fitting);
								WriteRecord(writer, bufferPosition + fitting);
								buffer = new byte[8224];
								System.Array.Copy(runs, fitting, buffer, 0, runs.Length - fitting);
								bufferPosition = runs.Length - fitting;
								recordOffset = runs.Length - fitting + 4;
							}
							else
							{
								WriteRecord(writer, bufferPosition);
								buffer = new byte[8224];
								System.Array.Copy(runs, fitting, buffer, 0, runs.Length);
								bufferPosition = runs.Length;
								recordOffset = runs.Length + 4;
							}
						}
						else
						{
							System.Array.Copy(runs, 0, buffer, bufferPosition, runs.Length);
							bufferPosition += runs.Length;
							recordOffset += runs.Length;
						}
					}
					else
					{
						bufferPosition += 3;
						System.Array.Copy(chars, 0, buffer, bufferPosition, chars.Length);
						bufferPosition += chars.Length;
						if ((bufferPosition + runs.Length) > (buffer.Length))
						{
							int fitting = ((buffer.Length - bufferPosition) / 4) * 4;
							if (fitting != 0)
							{
								System.Array.Copy(runs, 0, buffer, bufferPosition, fitting);
								WriteRecord(writer, bufferPosition + fitting);
								buffer = new byte[8224];
								System.Array.Copy(runs, fitting, buffer, 0, runs.Length - fitting);
								bufferPosition = runs.Length - fitting;
								recordOffset = runs.Length - fitting + 4;
							}
							else
							{
								WriteRecord(writer, bufferPosition);
								buffer = new byte[8224];
								System.Array.Copy(runs, fitting, buffer, 0, runs.Length);
								bufferPosition = runs.Length;
								recordOffset = runs.Length + 4;
							}
						}
						else
						{
							System.Array.Copy(runs, 0, buffer, bufferPosition, runs.Length);
							bufferPosition += runs.Length;
							recordOffset += chars.Length + runs.Length;
						}
					}
				}
				else
				{
					// The header does not fit, so the current record is written and the string
					// starts a fresh 8224-byte buffer.
					WriteRecord(writer, bufferPosition);
					streamPosition += (uint)bufferPosition + 4;
					if (isFirstRecord) streamPosition += 8;
					bufferPosition = 0;
					buffer = new byte[8224];
					System.Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, 0, 2);
					buffer[2] = 9;
					System.Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, buffer, bufferPosition + 3, 2);
					bufferPosition += 2;
					if ((chars.Length + 5) > (buffer.Length))
					{
						// 8224 - 6 = 8218 bytes of characters (4109 UTF-16 units) follow the
						// 5-byte header, filling 8223 bytes, which is the length written.
						System.Array.Copy(chars, 0, buffer, bufferPosition + 3, buffer.Length - 6);
						WriteRecord(writer, buffer.Length - 1);
						streamPosition += (uint)(buffer.Length + 3);
						if (isFirstRecord) streamPosition += 8;
						// Resumes after the 4109 characters already written.
						string rest = text.Substring((buffer.Length - 6) / 2);
						byte[] restBytes = System.Text.Encoding.ASCII.GetBytes(rest);
						string restText = System.Text.Encoding.ASCII.GetString(restBytes);
						bool compressed = true;
						if (restText != rest)
						{
							restBytes = System.Text.Encoding.Unicode.GetBytes(rest);
							compressed = false;
						}
						int offset = 0;
						if (compressed)
						{
							buffer = new byte[8224];
							while ((restBytes.Length - offset) > (buffer.Length - 1))
							{
								System.Array.Copy(restBytes, offset, buffer, 1, buffer.Length - 1);
								offset += buffer.Length - 1;
								WriteRecord(writer, buffer.Length);
								streamPosition += (uint)(buffer.Length + 4);
								if (isFirstRecord) streamPosition += 8;
								buffer = new byte[8224];
							}
							System.Array.Copy(restBytes, offset, buffer, 1, restBytes.Length - offset);
							bufferPosition = restBytes.Length - offset + 1;
							recordOffset = restBytes.Length - offset + 5;
						}
						else
						{
							buffer = new byte[8223];
							buffer[0] = 1;
							while ((restBytes.Length - offset) > (buffer.Length - 1))
							{
								System.Array.Copy(restBytes, offset, buffer, 1, buffer.Length - 1);
								offset += buffer.Length - 1;
								WriteRecord(writer, buffer.Length);
								streamPosition += (uint)(buffer.Length + 4);
								if (isFirstRecord) streamPosition += 8;
								buffer = new byte[8223];
								buffer[0] = 1;
							}
							System.Array.Copy(restBytes, offset, buffer, 1, restBytes.Length - offset);
							bufferPosition = restBytes.Length - offset + 1;
							recordOffset = restBytes.Length - offset + 5;
						}
					}
					else
					{
						System.Array.Copy(chars, 0, buffer, bufferPosition + 3, chars.Length);
						bufferPosition += 3 + chars.Length;
						recordOffset += 3 + chars.Length;
					}
					if ((bufferPosition + runs.Length) > (buffer.Length))
					{
						int fitting = ((buffer.Length - bufferPosition) / 4) * 4;
						if (fitting != 0)
						{
							System.Array.Copy(runs, 0, buffer, bufferPosition, fitting);
							WriteRecord(writer, bufferPosition + fitting);
							buffer = new byte[8224];
							System.Array.Copy(runs, fitting, buffer, 0, runs.Length - fitting);
							bufferPosition = runs.Length - fitting;
							recordOffset = runs.Length - fitting + 4;
						}
						else
						{
							WriteRecord(writer, bufferPosition);
							buffer = new byte[8224];
							System.Array.Copy(runs, fitting, buffer, 0, runs.Length);
							bufferPosition = runs.Length;
							recordOffset = runs.Length + 4;
						}
					}
					else
					{
						System.Array.Copy(runs, 0, buffer, bufferPosition, runs.Length);
						bufferPosition += runs.Length;
						recordOffset += runs.Length;
					}
				}
			}
			else
			{
				System.Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, bufferPosition, 2);
				buffer[bufferPosition + 2] = 9;
				System.Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, buffer, bufferPosition + 3, 2);
				System.Array.Copy(chars, 0, buffer, bufferPosition + 5, chars.Length);
				bufferPosition += 5 + chars.Length;
				System.Array.Copy(runs, 0, buffer, bufferPosition, runs.Length);
				bufferPosition += runs.Length;
				recordOffset += 5 + chars.Length + runs.Length;
			}
		}

		/// <summary>
		/// Writes a string as UTF-16 with a 2-byte length and option byte 1, splitting it across
		/// id-60 records the same way WriteUnicodeRichString does. It writes nothing unless
		/// atbg(5820) returns true.
		/// </summary>
		private void WriteUnicodeString(string text, ByteStreamWriter writer)
		{
			if (FeatureFlags.atbg(5820))
			{
				byte[] chars = Encoding.Unicode.GetBytes(text);
				if ((bufferPosition + 3 + chars.Length) > (buffer.Length))
				{
					// bufferPosition + 4 < buffer.Length leaves at least 2 bytes after the header,
					// so at least one whole character stays in this record.
					if ((bufferPosition + 4) < (buffer.Length))
					{
						System.Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, bufferPosition, 2);
						buffer[bufferPosition + 2] = 1;
						int fitting = buffer.Length - bufferPosition - 3;
						if ((fitting % 2) != 0)
							fitting--;
						System.Array.Copy(chars, 0, buffer, bufferPosition + 3, fitting);

						WriteRecord(writer, bufferPosition + fitting + 3);
						streamPosition += (uint)(bufferPosition + fitting + 7);
						if (isFirstRecord) streamPosition += 8;

						string rest = text.Substring((fitting / 2));
						byte[] restBytes = System.Text.Encoding.ASCII.GetBytes(rest);
						string restText = System.Text.Encoding.ASCII.GetString(restBytes);
						bool compressed = true;
						if (restText != rest)
						{
							restBytes = System.Text.Encoding.Unicode.GetBytes(rest);
							compressed = false;
						}
						int offset = 0;
						if (compressed)
						{
							buffer = new byte[8224];
							while ((restBytes.Length - offset) > (buffer.Length - 1))
							{
								System.Array.Copy(restBytes, offset, buffer, 1, buffer.Length - 1);
								offset += buffer.Length - 1;
								WriteRecord(writer, buffer.Length);
								streamPosition += (uint)(buffer.Length + 4);
								if (isFirstRecord) streamPosition += 8;
								buffer = new byte[8224];
							}
							System.Array.Copy(restBytes, offset, buffer, 1, restBytes.Length - offset);
							bufferPosition = restBytes.Length - offset + 1;
							recordOffset = restBytes.Length - offset + 5;
						}
						else
						{
							buffer = new byte[8223];
							buffer[0] = 1;
							while ((restBytes.Length - offset) > (buffer.Length - 1))
							{
								System.Array.Copy(restBytes, offset, buffer, 1, buffer.Length - 1);
								offset += buffer.Length - 1;
								WriteRecord(writer, buffer.Length);
								streamPosition += (uint)(buffer.Length + 4);
								if (isFirstRecord) streamPosition += 8;
								buffer = new byte[8223];
								buffer[0] = 1;
							}
							System.Array.Copy(restBytes, offset, buffer, 1, restBytes.Length - offset);
							bufferPosition = restBytes.Length - offset + 1;
							recordOffset = restBytes.Length - offset + 5;
						}
					}
					else
					{
						WriteRecord(writer, bufferPosition);
						streamPosition += (uint)bufferPosition + 4;
						if (isFirstRecord) streamPosition += 8;
						bufferPosition = 0;
						buffer = new byte[8224];
						System.Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, 0, 2);
						buffer[2] = 1;
						if ((chars.Length + 3) > (buffer.Length))
						{
							// From a fresh buffer, 8220 bytes (4110 characters) follow the header,
							// giving an 8223-byte record. The substring below resumes at (8224 -
							// 3) / 2 = 4110.
							System.Array.Copy(chars, 0, buffer, 3, buffer.Length - 4);
							WriteRecord(writer, buffer.Length - 1);
							streamPosition += (uint)(buffer.Length + 3);
							if (isFirstRecord) streamPosition += 8;
							string rest = text.Substring((int)((buffer.Length - 3) / 2));
							byte[] restBytes = System.Text.Encoding.ASCII.GetBytes(rest);
							string restText = System.Text.Encoding.ASCII.GetString(restBytes);
							bool compressed = true;
							if (restText != rest)
							{
								restBytes = System.Text.Encoding.Unicode.GetBytes(rest);
								compressed = false;
							}
							int offset = 0;
							if (compressed)
							{
								buffer = new byte[8224];
								while ((restBytes.Length - offset) > (buffer.Length - 1))
								{
									System.Array.Copy(restBytes, offset, buffer, 1, buffer.Length - 1);
									offset += buffer.Length - 1;
									WriteRecord(writer, buffer.Length);
									streamPosition += (uint)(buffer.Length + 4);
									if (isFirstRecord) streamPosition += 8;
									buffer = new byte[8224];
								}
								System.Array.Copy(restBytes, offset, buffer, 1, restBytes.Length - offset);
								bufferPosition = restBytes.Length - offset + 1;
								recordOffset = restBytes.Length - offset + 5;
							}
							else
							{
								buffer = new byte[8223];
								buffer[0] = 1;
								while ((restBytes.Length - offset) > (buffer.Length - 1))
								{
									System.Array.Copy(restBytes, offset, buffer, 1, buffer.Length - 1);
									offset += buffer.Length - 1;
									WriteRecord(writer, buffer.Length);
									streamPosition += (uint)(buffer.Length + 4);
									if (isFirstRecord) streamPosition += 8;
									buffer = new byte[8223];
									buffer[0] = 1;
								}
								System.Array.Copy(restBytes, offset, buffer, 1, restBytes.Length - offset);
								bufferPosition = restBytes.Length - offset + 1;
								recordOffset = restBytes.Length - offset + 5;
							}
						}
						else
						{
							System.Array.Copy(chars, 0, buffer, 3, chars.Length);
							bufferPosition += 3 + chars.Length;
							recordOffset += 3 + chars.Length;
						}
					}
				}
				else
				{
					System.Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, bufferPosition, 2);
					buffer[bufferPosition + 2] = 1;
					System.Array.Copy(chars, 0, buffer, bufferPosition + 3, chars.Length);
					bufferPosition += 3 + chars.Length;
					recordOffset += 3 + chars.Length;
				}
			}
		}

		/// <summary>
		/// Chooses the encoder: a unicodePattern match selects UTF-16, otherwise the text is
		/// ASCII-encoded, and non-empty run bytes select the rich variant.
		/// </summary>
		private void WriteString(string text, byte[] runs, ByteStreamWriter writer)
		{
			Match match = unicodePattern.Match(text);
			if (match.Success)
			{
				if (runs != null && runs.Length > 0)
				{
					WriteUnicodeRichString(text, runs, writer);
				}
				else
				{
					WriteUnicodeString(text, writer);
				}
			}
			else
			{
				if (runs != null && runs.Length > 0)
				{
					WriteCompressedRichString(text, System.Text.Encoding.ASCII.GetBytes(text), runs, writer);
				}
				else
				{
					WriteCompressedString(text, System.Text.Encoding.ASCII.GetBytes(text), writer);
				}
			}
		}
	}
}
