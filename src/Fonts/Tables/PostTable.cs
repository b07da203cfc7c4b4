/*
 * Reads, rewrites and writes a table whose format-131072 form gives each glyph an index into a
 * list of length-prefixed ASCII strings held in PR. The constructor fills the fields from a
 * ByteReader. Prepare then zeroes four header ints and, for format 131072, rebuilds symlinks and
 * PR from a map of old glyph positions to new ones. Write emits the header and, for that format,
 * id, symlinks and PR in that order. Formats 65536 and 196608 carry only the header, and any other
 * format makes Prepare and Write throw.
 */
namespace Fonts.Tables
{
	using Config2;
	using Binary;
	using cmd;
	using Collections5;
	using Serialization3;
	using System;
	using System.Collections;

	internal class PostTable : BinaryRecord
	{
		internal int format;

		internal int unknown1;

		internal short unknown2;

		internal short unknown3;

		internal int permission;

		internal int gidOwner;

		internal int uidOwner;

		internal int deviceNum;

		internal int inodeNumber;

		internal int id;

		internal int[] symlinks;

		internal ArrayList PR;

		/// <summary>
		/// Reads the table at the reader's position: the 32-byte header, and for format 131072 the
		/// glyph count, one name index per glyph and, for every index from 258 up to the largest
		/// used, its name as a length-prefixed ASCII string.
		/// </summary>
		internal PostTable(ByteReader stream)
		{
			format = stream.ReadInt32();
			unknown1 = stream.ReadInt32();
			unknown2 = stream.ReadInt16();
			unknown3 = stream.ReadInt16();
			permission = stream.ReadInt32();
			gidOwner = stream.ReadInt32();
			uidOwner = stream.ReadInt32();
			deviceNum = stream.ReadInt32();
			inodeNumber = stream.ReadInt32();
			symlinks = new int[0];
			PR = new ArrayList();
			if (format != 131072)
			{
				return;
			}
			id = stream.ReadUInt16();
			symlinks = new int[id];
			int last = 0;
			for (int i = 0; i < id; i++)
			{
				symlinks[i] = stream.ReadUInt16();
				// Indices above 32767 are left out of the maximum, so they never cause strings to
				// be read; e.g. indices {0, 259, 40000} give last 259 and two strings, for 258 and
				// 259.
				if (symlinks[i] <= 32767 && symlinks[i] > last)
				{
					last = symlinks[i];
				}
			}
			for (int i = 258; i <= last; i++)
			{
				PR.Add(getPascalString(stream));
			}
		}

		internal override void Write(BinaryDataWriter stream)
		{
			if (!FeatureFlags.atbg(13972))
			{
				return;
			}
			stream.WriteInt32(format);
			stream.WriteInt32(unknown1);
			stream.WriteInt16(unknown2);
			stream.WriteInt16(unknown3);
			stream.WriteInt32(permission);
			stream.WriteInt32(gidOwner);
			stream.WriteInt32(uidOwner);
			stream.WriteInt32(deviceNum);
			stream.WriteInt32(inodeNumber);
			switch (format)
			{
			default:
				// The header has already been written when an unknown format throws.
				throw new InvalidOperationException(FeatureFlags.atbh(297224));
			case 131072:
				stream.WriteInt16(id);
				foreach (int i in symlinks)
				{
					stream.WriteInt16(i);
				}
				foreach (string s in PR)
				{
					writePascalString(s, stream);
				}
				break;
			case 65536:
			case 196608:
				break;
			}
		}

		internal void Prepare(SortedIntMap symbolicLinkWriter)
		{
			gidOwner = 0;
			uidOwner = 0;
			deviceNum = 0;
			inodeNumber = 0;
			switch (format)
			{
			default:
				throw new InvalidOperationException(FeatureFlags.atbh(297300));
			case 131072:
				prepareAliaSymbolicLinkData(symbolicLinkWriter);
				return;
			case 65536:
			case 196608:
				return;
			}
		}

		private void prepareAliaSymbolicLinkData(SortedIntMap symbolicLinkWriter)
		{
			if (FeatureFlags.atbg(13976))
			{
				int[] array = new int[symbolicLinkWriter.Count()];
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < symbolicLinkWriter.Count(); i++)
				{
					int num = symbolicLinkWriter.GetKeyAt(i);
					int num2 = (int)symbolicLinkWriter.GetValueAt(i);
					// Each key is an old glyph position and each value its new one; array has
					// Count slots, so values must lie below Count. Example: key 5 with value 1 and
					// symlinks[5] = 300 appends PR[42] as the first new string and sets array[1]
					// to 258.
					int num3 = symlinks[num];
					if (num3 >= 258 && num3 <= 32767)
					{
						string value = (string)PR[num3 - 258];
						int num4 = arrayList.Add(value);
						array[num2] = (ushort)(num4 + 258);
					}
					else
					{
						array[num2] = (ushort)num3;
					}
				}
				id = (ushort)symbolicLinkWriter.Count();
				symlinks = array;
				PR = arrayList;
			}
		}

		private static string getPascalString(ByteReader stream)
		{
			int num = stream.ReadByteValue();
			byte[] buf = stream.ReadByteArray(num);
			return System.Text.Encoding.ASCII.GetString(buf);
		}

		private static void writePascalString(string @string, BinaryDataWriter stream)
		{
			// ASCII gives one byte per character, so the 255-character check also keeps the length
			// within its single prefix byte.
			if (@string.Length > 255)
			{
				throw new InvalidOperationException(FeatureFlags.atbh(297376));
			}
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(@string);
			stream.WriteByte((byte)bytes.Length);
			stream.WriteBytes(bytes, 0, bytes.Length);
		}
	}
}
