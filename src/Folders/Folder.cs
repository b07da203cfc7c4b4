/*
 * A SortedList kept in key order that maps names to MemoryStreams or nested Folders, with a Guid
 * identifier.
 */
using System;
using System.Collections;
using System.IO;

namespace Folders
{
	internal class Folder : SortedList
	{
		private Guid id;

		public Folder()
		{
		}

		public Folder(Guid id)
		{
			this.id = id;
		}

		public Guid Id
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		public void SetStream(string name, MemoryStream data)
		{
			// Replaces any value already under the name, whereas AddFolder uses Add, which throws
			// on a duplicate name.
			base[name] = data;
		}

		public void AddFolder(string name, Folder folder)
		{
			base.Add(name, folder);
		}

		public MemoryStream GetStream(string name)
		{
			// Returns null when the name is missing or holds no MemoryStream; otherwise rewinds
			// the stream for reading.
			MemoryStream memoryStream = this[name] as MemoryStream;
			if (memoryStream != null)
			{
				memoryStream.Position = 0L;
			}
			return memoryStream;
		}

		public Folder GetFolder(string name)
		{
			return (Folder)this[name];
		}
	}
}
