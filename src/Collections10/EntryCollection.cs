using System;

namespace Collections10
{
	/// <summary>
	/// Writes package entries into the zip archive writer, either at once through AddEntry or later
	/// through QueueEntry and then FlushQueued. Every entry stays reachable by name, whether it has
	/// been written or is still queued. Each write rewinds the entry's buffer and stores it under
	/// its name without leading slashes. It then closes the buffer and sets it to null, so the
	/// entry object outlives its bytes.
	/// </summary>
	internal class EntryCollection : System.Collections.IEnumerable
	{
		private bmo.ZipArchiveWriter archive;

		private System.Collections.ArrayList queued;

		/// <summary>
		/// The table ignores case, so adding "a.xml" after "A.xml" makes Add throw, and GetEntry
		/// returns null for a name that was never added.
		/// </summary>
		private readonly System.Collections.IDictionary entriesByName;

		public EntryCollection(bmo.ZipArchiveWriter archive)
		{
			this.queued = new System.Collections.ArrayList();
			this.archive = archive;
			this.entriesByName = HashtableFactory.CreateCaseInsensitiveTable();
		}

		public void AddEntry(Packaging3.PackageEntry entry)
		{
			entry.Buffer().Position = 0L;
			this.archive.AddEntry(EntryCollection.TrimLeadingSlash(entry.EntryName()), entry.Buffer());
			entry.Buffer().Close();
			entry.SetBuffer(null);
			this.entriesByName.Add(entry.EntryName(), entry);
		}

		public void QueueEntry(Packaging3.PackageEntry entry)
		{
			entry.Buffer().Position = 0L;
			this.queued.Add(entry);
			this.entriesByName.Add(entry.EntryName(), entry);
		}

		public void FlushQueued()
		{
			foreach (object obj in this.queued)
			{
				Packaging3.PackageEntry entry = (Packaging3.PackageEntry)obj;
				entry.Buffer().Position = 0L;
				this.archive.AddEntry(EntryCollection.TrimLeadingSlash(entry.EntryName()), entry.Buffer());
				entry.Buffer().Close();
				entry.SetBuffer(null);
			}
			this.queued.Clear();
		}

		public Packaging3.PackageEntry GetEntry(string name) =>
			(Packaging3.PackageEntry)this.entriesByName[name];

		// The same operations under the names the report builder uses.

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() =>
			this.entriesByName.Values.GetEnumerator();

		/// <summary>
		/// Removes every leading slash, so "//x/y.xml" becomes "x/y.xml".
		/// </summary>
		private static string TrimLeadingSlash(string name)
		{
			return name.TrimStart(new char[]
			{
				'/'
			});
		}
	}
}
