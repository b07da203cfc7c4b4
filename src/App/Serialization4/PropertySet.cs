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
		internal Guid method_1()
		{
			return this.formatId;
		}

		/// <summary>
		/// The section as written into the stream: its size, the property count, the id and offset
		/// of each property, then the values, each padded to four bytes.
		/// </summary>
		internal byte[] anrl()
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

		private static void Pad(BinaryWriter writer)
		{
			while (writer.BaseStream.Length % 4 != 0)
			{
				writer.Write((byte)0);
			}
		}
	}
}
