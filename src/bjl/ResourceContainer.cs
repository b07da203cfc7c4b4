using System.Collections;
using System.IO;

namespace bjl
{
	/// <summary>
	/// Loading options for a web archive: holds the archive's parts (name to stream or
	/// bbw.ResourceEntry, as MhtmlReader returns them) and opens a part by name from them instead
	/// of from the disk.
	/// </summary>
	public class ResourceContainer : aty.DocumentModel
	{
		private Hashtable parts = new Hashtable();

		/// <summary>
		/// Keeps the parts read from the archive; null keeps none.
		/// </summary>
		internal void SetParts(Hashtable value)
		{
			parts = value ?? new Hashtable();
		}

		internal Hashtable GetParts()
		{
			return parts;
		}

		/// <summary>
		/// A source whose last path segment names a part opens that part, rewound; any other
		/// source is opened as a file.
		/// </summary>
		internal override Stream OpenStream(ref string path, string source)
		{
			Stream part = FindPart(source);
			if (part == null)
			{
				return base.OpenStream(ref path, source);
			}
			path = source;
			if (part.CanSeek)
			{
				part.Position = 0L;
			}
			return part;
		}

		/// <summary>
		/// Parts stay open for later reads; only streams opened from files are closed.
		/// </summary>
		internal override void Close(string path, Stream stream)
		{
			foreach (DictionaryEntry entry in parts)
			{
				if (PartStream(entry.Value) == stream)
				{
					return;
				}
			}
			base.Close(path, stream);
		}

		private Stream FindPart(string source)
		{
			if (source == null)
			{
				return null;
			}
			string name = LastSegment(source);
			foreach (DictionaryEntry entry in parts)
			{
				if (LastSegment((string)entry.Key) == name)
				{
					return PartStream(entry.Value);
				}
			}
			return null;
		}

		private static Stream PartStream(object value)
		{
			bbw.ResourceEntry entry = value as bbw.ResourceEntry;
			return entry != null ? entry.nkr : value as Stream;
		}

		private static string LastSegment(string path)
		{
			int index = path.LastIndexOfAny(new char[] { '/', '\\' });
			return index < 0 ? path : path.Substring(index + 1);
		}
	}
}
