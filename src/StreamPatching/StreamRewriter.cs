/*
 * Walks a seekable, writable stream of records from the start. Each record begins with a 2-byte
 * type, and most then carry a 2-byte length. A cipher is run over each body, and the result is
 * written back over the same bytes, so the stream length never changes. The four entry points
 * differ in the cipher they use: the Encryption2 field, a PacketCipher, or a RotatingCipher in
 * decode or encode mode. Each is gated by a FeatureFlags.atbg check. The position given to a
 * cipher is the stream offset of the first byte passed to it.
 */
using System;
using System.IO;
using App.Spreadsheet;
using Config2;
using Checksums2;
using ln;
using Network.Encryption;

namespace StreamPatching
{
	/// <summary> Rewrites the segments of a record stream in place.</summary>
	internal class StreamRewriter
	{
		/// <summary>
		/// Set by SetCipher at the start of ApplyCipher and read by TransformSegment, so
		/// TransformSegment needs ApplyCipher to run first.
		/// </summary>
		private Encryption2 cipher;

		private void SetCipher(Encryption2 value)
		{
			// A null argument is replaced by a key object from WorkbookUtilities.CreateKeyInfo.
			if (value == null)
			{
				cipher = WorkbookUtilities.CreateKeyInfo();
				return;
			}
			cipher = value;
		}

		internal void ApplyCipher(Stream stream, Encryption2 encryption)
		{
			// The sense is inverted compared with the other entry points: this one runs only when
			// the flag check returns true, while the others return early on true.
			if (FeatureFlags.atbg(6748))
			{
				SetCipher(encryption);
				stream.Seek(0L, SeekOrigin.Begin);
				while (stream.Position < stream.Length)
				{
					byte[] buffer = new byte[2];
					stream.Read(buffer, 0, 2);
					ushort recordType = BitConverter.ToUInt16(buffer, 0);
					short length;
					switch (recordType)
					{
						case 133:
							// A minimum of 4 is required because the first 4 body bytes are
							// skipped and left untouched. With length 10, 4 bytes are skipped, 6
							// are read, and the stream seeks back 6 before writing them.
							length = ReadLength(stream, buffer, 4);
							stream.Seek(4L, SeekOrigin.Current);
							buffer = new byte[length - 4];
							stream.Read(buffer, 0, length - 4);
							buffer = TransformSegment(stream, buffer);
							// 4 - length equals -(length - 4), which moves back to the start of
							// the bytes just read, so the write overlays them.
							stream.Seek(4 - length, SeekOrigin.Current);
							stream.Write(buffer, 0, length - 4);
							continue;

						case 47:
							// Record type 47 is skipped entirely: its length is read and its body
							// is passed over unchanged.
							length = ReadLength(stream, buffer, 0);
							stream.Seek(length, SeekOrigin.Current);
							continue;

						case 225:
							// These 4 bytes are skipped without reading a length.
							stream.Seek(4L, SeekOrigin.Current);
							continue;

						case 2057:
							// A fixed 18 bytes are skipped without reading a length.
							stream.Seek(18L, SeekOrigin.Current);
							continue;

						default:
							length = ReadLength(stream, buffer, 0);
							// A zero-length record has no body, so the loop goes on to the next
							// type.
							if (length == 0)
							{
								continue;
							}
							buffer = new byte[length];
							stream.Read(buffer, 0, length);
							buffer = TransformSegment(stream, buffer);
							stream.Seek(-length, SeekOrigin.Current);
							stream.Write(buffer, 0, length);
							continue;
					}
				}
			}
		}

		internal void ApplyRecordFilter(Stream stream, PacketCipher packetCipher)
		{
			if (FeatureFlags.atbg(6752))
			{
				return;
			}
			// The walk starts at position 0 regardless of where the caller left the stream.
			stream.Seek(0L, SeekOrigin.Begin);
			while (stream.Position < stream.Length)
			{
				byte[] buffer = new byte[2];
				byte[] data = null;
				stream.Read(buffer, 0, 2);
				ushort recordType = BitConverter.ToUInt16(buffer, 0);
				short length;
				switch (recordType)
				{
					case 92:
						length = ReadLength(stream, buffer, 0);
						data = new byte[length];
						stream.Read(data, 0, length);
						data = DecryptSegment(stream, data, packetCipher);
						stream.Seek(-length, SeekOrigin.Current);
						stream.Write(data, 0, length);
						// After the write the stream sits at the segment's end, so Position -
						// length is the segment's start. The cipher is rekeyed with 0, and Encrypt
						// is given that start position.
						packetCipher.Rekey(0u);
						uint position = (uint)(stream.Position - length);
						packetCipher.Encrypt(data, position);
						continue;

					case 47:
						length = ReadLength(stream, buffer, 0);
						stream.Seek(length, SeekOrigin.Current);
						continue;

					case 225:
						stream.Seek(4L, SeekOrigin.Current);
						continue;

					case 133:
						length = ReadLength(stream, buffer, 4);
						stream.Seek(4L, SeekOrigin.Current);
						buffer = new byte[length - 4];
						stream.Read(buffer, 0, length - 4);
						buffer = DecryptSegment(stream, buffer, packetCipher);
						stream.Seek(4 - length, SeekOrigin.Current);
						stream.Write(buffer, 0, length - 4);
						continue;

					case 2057:
						stream.Seek(18L, SeekOrigin.Current);
						continue;

					default:
						length = ReadLength(stream, buffer, 0);
						if (length == 0)
						{
							continue;
						}
						data = new byte[length];
						stream.Read(data, 0, length);
						data = DecryptSegment(stream, data, packetCipher);
						stream.Seek(-length, SeekOrigin.Current);
						stream.Write(data, 0, length);
						continue;
				}
			}
		}

		private static short ReadLength(Stream stream, byte[] buffer, int minimum)
		{
			stream.Read(buffer, 0, 2);
			short length = BitConverter.ToInt16(buffer, 0);
			// Rejects lengths below the minimum and lengths past the end of the stream, whether
			// negative or too large, before any buffer is allocated. The 2 bytes are read into the
			// caller's buffer, so the record type read earlier is overwritten.
			if (length < minimum || length > stream.Length - stream.Position)
			{
				throw new InvalidDataException("Invalid record length.");
			}
			return length;
		}

		private byte[] DecryptSegment(Stream stream, byte[] data, PacketCipher packetCipher)
		{
			// Called after the read, so subtracting data.Length gives the offset where the segment
			// began.
			uint position = (uint)(stream.Position - data.Length);
			return packetCipher.Decrypt(data, position);
		}

		private byte[] TransformSegment(Stream stream, byte[] data)
		{
			uint position = (uint)(stream.Position - data.Length);
			// The length is passed as a ushort, which holds any length ReadLength accepts.
			return cipher.Decrypt(data, 0, (ushort)data.Length, position);
		}

		private byte[] EncodeSegment(Stream stream, byte[] data, RotatingCipher rotatingCipher)
		{
			int position = (int)(stream.Position - data.Length);
			return rotatingCipher.Encode(data, position, (short)data.Length);
		}

		private byte[] DecodeSegment(Stream stream, byte[] data, RotatingCipher rotatingCipher)
		{
			int position = (int)(stream.Position - data.Length);
			return rotatingCipher.Decode(data, position, (short)data.Length);
		}

		internal void RewriteStreamFirst(Stream stream, RotatingCipher rotatingCipher)
		{
			if (FeatureFlags.atbg(6756))
			{
				return;
			}
			stream.Seek(0L, SeekOrigin.Begin);
			while (stream.Position < stream.Length)
			{
				byte[] buffer = new byte[2];
				stream.Read(buffer, 0, 2);
				ushort recordType = BitConverter.ToUInt16(buffer, 0);
				short length;
				switch (recordType)
				{
					case 133:
						length = ReadLength(stream, buffer, 4);
						// Unlike ApplyCipher, the whole body including its first 4 bytes goes to
						// the cipher, at the body's start position. Only bytes 4 onward are
						// written back.
						buffer = new byte[length];
						stream.Read(buffer, 0, length);
						buffer = DecodeSegment(stream, buffer, rotatingCipher);
						// Seeking 4 - length lands 4 bytes into the body, which aligns with
						// writing from buffer index 4 for length - 4 bytes.
						stream.Seek(4 - length, SeekOrigin.Current);
						stream.Write(buffer, 4, length - 4);
						continue;

					case 47:
						// Type 47 is skipped as a fixed 8 bytes, length field included, rather
						// than by its length as ApplyCipher and ApplyRecordFilter do.
						stream.Seek(8L, SeekOrigin.Current);
						continue;

					case 225:
						stream.Seek(4L, SeekOrigin.Current);
						continue;

					case 2057:
						stream.Seek(18L, SeekOrigin.Current);
						continue;

					default:
						length = ReadLength(stream, buffer, 0);
						if (length == 0)
						{
							continue;
						}
						buffer = new byte[length];
						stream.Read(buffer, 0, length);
						buffer = DecodeSegment(stream, buffer, rotatingCipher);
						stream.Seek(-length, SeekOrigin.Current);
						stream.Write(buffer, 0, length);
						continue;
				}
			}
		}

		internal void RewriteStreamSecond(Stream stream, RotatingCipher rotatingCipher)
		{
			// Mirrors RewriteStreamFirst step by step but calls Encode instead of Decode. The same
			// record types are skipped or partly rewritten.
			if (FeatureFlags.atbg(6760))
			{
				return;
			}
			stream.Seek(0L, SeekOrigin.Begin);
			while (stream.Position < stream.Length)
			{
				byte[] buffer = new byte[2];
				stream.Read(buffer, 0, 2);
				ushort recordType = BitConverter.ToUInt16(buffer, 0);
				short length;
				switch (recordType)
				{
					case 133:
						length = ReadLength(stream, buffer, 4);
						buffer = new byte[length];
						stream.Read(buffer, 0, length);
						buffer = EncodeSegment(stream, buffer, rotatingCipher);
						stream.Seek(4 - length, SeekOrigin.Current);
						// As in RewriteStreamFirst, the first 4 body bytes keep their original
						// values even though Encode received them.
						stream.Write(buffer, 4, length - 4);
						continue;

					case 47:
						stream.Seek(8L, SeekOrigin.Current);
						continue;

					case 225:
						stream.Seek(4L, SeekOrigin.Current);
						continue;

					case 2057:
						stream.Seek(18L, SeekOrigin.Current);
						continue;

					default:
						length = ReadLength(stream, buffer, 0);
						if (length == 0)
						{
							continue;
						}
						buffer = new byte[length];
						stream.Read(buffer, 0, length);
						// The position passed to Encode is the body's start offset, the same one
						// RewriteStreamFirst gives Decode for this record.
						buffer = EncodeSegment(stream, buffer, rotatingCipher);
						stream.Seek(-length, SeekOrigin.Current);
						stream.Write(buffer, 0, length);
						continue;
				}
			}
		}
	}
}
