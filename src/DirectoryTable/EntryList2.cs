/*
 * Keeps a growable list of 32-bit sector numbers and converts it to and from a stream of
 * little-endian four-byte values.
 */
namespace DirectoryTable
{
	internal class EntryList2
	{
		private readonly System.Collections.ArrayList entries;

		internal EntryList2()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			entries = new System.Collections.ArrayList();
		}

		internal EntryList2(System.IO.Stream stream)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			entries = new System.Collections.ArrayList();
			stream.Position = 0L;
			// Bytes short of a whole entry are ignored: a 10-byte stream gives 2 entries.
			ReadEntries(stream, (int)stream.Length / 4);
		}

		internal void ReadEntries(System.IO.Stream stream, int count)
		{
			System.IO.BinaryReader reader = new System.IO.BinaryReader(stream, System.Text.Encoding.Unicode);
			for (int index = 0; index < count; index++)
			{
				entries.Add(reader.ReadUInt32());
			}
		}

		internal System.IO.MemoryStream ToStream()
		{
			System.IO.MemoryStream stream = new System.IO.MemoryStream();
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream, System.Text.Encoding.Unicode);
			for (uint index = 0u; index < entries.Count; index++)
			{
				writer.Write(GetEntry(index));
			}

			// The stream is left positioned at its end, so a reader must reset Position first.
			return stream;
		}

		internal void AddEntry(uint value)
		{
			entries.Add(value);
		}

		internal uint GetEntry(uint index)
		{
			// Entries are stored boxed and unboxed here; an index outside the list throws.
			return (uint)entries[(int)index];
		}

		internal void SetEntry(uint index, uint value)
		{
			entries[(int)index] = value;
		}

		internal int GetEntryCount()
		{
			return entries.Count;
		}
	}
}
