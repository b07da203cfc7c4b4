using System;
using System.IO;
using System.Text;
using EntryCollections;
using NamedEntries;

namespace App.Serialization4
{
	/// <summary>
	/// One section of an OLE property set stream: its format id and its properties. Entries with
	/// a name (the user-defined set) also go into the section's dictionary. Strings are written as
	/// UTF-16, which the section's code page property (1200) announces.
	/// </summary>
	internal class PropertySet
	{
		/// <summary>
		/// The format ids of the summary information, the document summary information and the
		/// user-defined properties sections.
		/// </summary>
		internal static readonly Guid SummaryId = new Guid("F29F85E0-4FF9-1068-AB91-08002B27B3D9");
		internal static readonly Guid DocumentSummaryId = new Guid("D5CDD502-2E9C-101B-9397-08002B2CF9AE");
		internal static readonly Guid UserDefinedId = new Guid("D5CDD505-2E9C-101B-9397-08002B2CF9AE");

		private const int CodePageId = 1;
		private const int DictionaryId = 0;
		private const short UnicodeCodePage = 1200;

		private Guid formatId;
		private NamedEntryList properties = new NamedEntryList();

		internal PropertySet(Guid formatId)
		{
			this.formatId = formatId;
		}

		internal NamedEntryList GetProperties()
		{
			return this.properties;
		}

		/// <summary>
		/// The format id of the section.
		/// </summary>
		internal Guid GetFormatId()
		{
			return this.formatId;
		}

		/// <summary>
		/// The section as written into the stream: its size, the property count, the id and offset
		/// of each property, then the values, each padded to four bytes.
		/// </summary>
		internal byte[] ToBytes()
		{
			MemoryStream values = new MemoryStream();
			BinaryWriter valueWriter = new BinaryWriter(values);
			System.Collections.ArrayList ids = new System.Collections.ArrayList();
			System.Collections.ArrayList offsets = new System.Collections.ArrayList();
			bool named = this.properties.AnyNamed();
			int count = this.properties.Count + 1 + (named ? 1 : 0);
			int headerSize = 8 + 8 * count;

			ids.Add(CodePageId);
			offsets.Add(headerSize + (int)values.Length);
			valueWriter.Write(2);
			valueWriter.Write(UnicodeCodePage);
			Pad(valueWriter);

			if (named)
			{
				ids.Add(DictionaryId);
				offsets.Add(headerSize + (int)values.Length);
				valueWriter.Write(this.properties.CountNamed());
				foreach (NamedEntry entry in this.properties)
				{
					if (entry.HasName())
					{
						valueWriter.Write(entry.Index);
						valueWriter.Write(entry.Name.Length + 1);
						valueWriter.Write(Encoding.Unicode.GetBytes(entry.Name + "\0"));
						Pad(valueWriter);
					}
				}
			}

			foreach (NamedEntry entry in this.properties)
			{
				ids.Add(entry.Index);
				offsets.Add(headerSize + (int)values.Length);
				WriteValue(valueWriter, entry.Value);
				Pad(valueWriter);
			}

			MemoryStream section = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(section);
			writer.Write(headerSize + (int)values.Length);
			writer.Write(ids.Count);
			for (int i = 0; i < ids.Count; i++)
			{
				writer.Write((int)ids[i]);
				writer.Write((int)offsets[i]);
			}
			writer.Write(values.ToArray());
			return section.ToArray();
		}

		/// <summary>
		/// A typed value: strings as VT_LPWSTR, integers as VT_I4, doubles as VT_R8, flags as
		/// VT_BOOL, dates as VT_FILETIME, bytes as VT_BLOB; anything else as its text.
		/// </summary>
		private static void WriteValue(BinaryWriter writer, object value)
		{
			if (value is int || value is short || value is byte)
			{
				writer.Write(3);
				writer.Write(Convert.ToInt32(value));
			}
			else if (value is double || value is float)
			{
				writer.Write(5);
				writer.Write(Convert.ToDouble(value));
			}
			else if (value is bool)
			{
				writer.Write(11);
				writer.Write((short)((bool)value ? -1 : 0));
			}
			else if (value is DateTime)
			{
				writer.Write(64);
				writer.Write(((DateTime)value).ToFileTimeUtc());
			}
			else if (value is byte[])
			{
				byte[] data = (byte[])value;
				writer.Write(65);
				writer.Write(data.Length);
				writer.Write(data);
			}
			else
			{
				string text = value == null ? string.Empty : value.ToString();
				writer.Write(31);
				writer.Write(text.Length + 1);
				writer.Write(Encoding.Unicode.GetBytes(text + "\0"));
			}
		}

		/// <summary>
		/// Reads the section that starts at offset in a property set stream: the dictionary (id 0)
		/// names the entries it lists, the code page (id 1) says how strings are encoded, and every
		/// other property becomes an entry with its typed value. Ids 0 and 1 are not kept as
		/// entries, since ToBytes writes them again.
		/// </summary>
		internal static PropertySet Read(Guid formatId, byte[] data, int offset)
		{
			PropertySet set = new PropertySet(formatId);
			int count = BitConverter.ToInt32(data, offset + 4);
			int[] ids = new int[count];
			int[] positions = new int[count];
			int codePage = UnicodeCodePage;
			int dictionary = -1;
			for (int i = 0; i < count; i++)
			{
				ids[i] = BitConverter.ToInt32(data, offset + 8 + 8 * i);
				positions[i] = offset + BitConverter.ToInt32(data, offset + 12 + 8 * i);
				if (ids[i] == CodePageId)
				{
					codePage = (ushort)BitConverter.ToInt16(data, positions[i] + 4);
				}
				else if (ids[i] == DictionaryId)
				{
					dictionary = positions[i];
				}
			}
			Encoding encoding = codePage == UnicodeCodePage ? Encoding.Unicode : GetEncoding(codePage);
			System.Collections.Hashtable names = dictionary < 0 ? new System.Collections.Hashtable() : ReadDictionary(data, dictionary, codePage == UnicodeCodePage, encoding);
			for (int i = 0; i < count; i++)
			{
				if (ids[i] == CodePageId || ids[i] == DictionaryId)
				{
					continue;
				}
				int position = positions[i];
				object value = ReadValue(data, ref position, encoding);
				set.properties.Add(new NamedEntry(ids[i], (string)names[ids[i]], value));
			}
			return set;
		}

		/// <summary>
		/// The names of the dictionary by property id. Unicode names are counted in characters and
		/// padded to four bytes; other names are counted in bytes and not padded.
		/// </summary>
		private static System.Collections.Hashtable ReadDictionary(byte[] data, int position, bool unicode, Encoding encoding)
		{
			System.Collections.Hashtable names = new System.Collections.Hashtable();
			int count = BitConverter.ToInt32(data, position);
			position += 4;
			for (int i = 0; i < count; i++)
			{
				int id = BitConverter.ToInt32(data, position);
				int length = BitConverter.ToInt32(data, position + 4);
				position += 8;
				int size = unicode ? length * 2 : length;
				names[id] = encoding.GetString(data, position, size).TrimEnd('\0');
				position += size;
				if (unicode)
				{
					position += (4 - size % 4) % 4;
				}
			}
			return names;
		}

		/// <summary>
		/// A typed value at position, moved past it: the integer, real, flag, string, date and
		/// blob types WriteValue writes, plus the others summary streams carry (2-byte integers,
		/// unsigned and 8-byte integers, clipboard data and vectors, read as object arrays).
		/// </summary>
		private static object ReadValue(byte[] data, ref int position, Encoding encoding)
		{
			int type = BitConverter.ToInt32(data, position);
			position += 4;
			if ((type & 0x1000) != 0)
			{
				int count = BitConverter.ToInt32(data, position);
				position += 4;
				object[] items = new object[count];
				for (int i = 0; i < count; i++)
				{
					items[i] = ReadScalar(data, ref position, type & 0xFFF, encoding);
				}
				return items;
			}
			return ReadScalar(data, ref position, type, encoding);
		}

		private static object ReadScalar(byte[] data, ref int position, int type, Encoding encoding)
		{
			object value;
			switch (type)
			{
				case 12:
					return ReadValue(data, ref position, encoding);
				case 2:
					value = (int)BitConverter.ToInt16(data, position);
					position += 4;
					return value;
				case 3:
				case 19:
					value = BitConverter.ToInt32(data, position);
					position += 4;
					return value;
				case 20:
				case 21:
					value = BitConverter.ToInt64(data, position);
					position += 8;
					return value;
				case 4:
					value = (double)BitConverter.ToSingle(data, position);
					position += 4;
					return value;
				case 5:
					value = BitConverter.ToDouble(data, position);
					position += 8;
					return value;
				case 11:
					value = BitConverter.ToInt16(data, position) != 0;
					position += 4;
					return value;
				case 64:
					value = DateTime.FromFileTimeUtc(BitConverter.ToInt64(data, position));
					position += 8;
					return value;
				case 30:
				case 31:
				{
					int length = BitConverter.ToInt32(data, position);
					int size = type == 31 ? length * 2 : length;
					Encoding text = type == 31 ? Encoding.Unicode : encoding;
					value = text.GetString(data, position + 4, size).TrimEnd('\0');
					position += 4 + size + (4 - size % 4) % 4;
					return value;
				}
				case 65:
				case 71:
				{
					int size = BitConverter.ToInt32(data, position);
					byte[] bytes = new byte[size];
					Array.Copy(data, position + 4, bytes, 0, size);
					position += 4 + size + (4 - size % 4) % 4;
					return bytes;
				}
				default:
					return null;
			}
		}

		private static Encoding GetEncoding(int codePage)
		{
			try
			{
				return Encoding.GetEncoding(codePage);
			}
			catch (Exception)
			{
				return Encoding.Default;
			}
		}

		private static void Pad(BinaryWriter writer)
		{
			while (writer.BaseStream.Length % 4 != 0)
			{
				writer.Write((byte)0);
			}
		}
	}
}
