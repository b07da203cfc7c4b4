using System.Collections;
using System.IO;

namespace cjq
{
	/// <summary>
	/// What the package loader keeps about a workbook while it loads it, and what a later save
	/// of the same book reads back: the loaded package (mhc), workbook information (mhl),
	/// attributes to put back (mho), the project and main part names, the content-type entries
	/// (mhd), the root relationships of one type (mhm), the parts to copy back as they were (mhn),
	/// the file names the importers took over (mhj, mhk) and the relationship lists registered
	/// for the save.
	/// </summary>
	internal class ExtraData
	{
		private Metadata7.Workbook2 owner;
		private ArrayList loadedParts = new ArrayList();
		private ArrayList links = new ArrayList();

		internal Streams.StreamLoader mhc;
		internal ArrayList mhd = new ArrayList();
		internal string mhf;
		internal bool mhg;
		internal string MainFileName;
		internal ArrayList mhj = new ArrayList();
		internal ArrayList mhk = new ArrayList();
		internal Client.Session.DocumentInfo mhl = new Client.Session.DocumentInfo();
		internal ArrayList mhm = new ArrayList();
		internal ArrayList mhn = new ArrayList();
		internal aos.AttributeBag mho = new aos.AttributeBag();

		internal ExtraData(Metadata7.Workbook2 owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Called when loading has finished: the parts recorded by MarkProcessed were read into the model
		/// and are written from it, so their file records are dropped and only parts the loader
		/// did not read are copied back.
		/// </summary>
		internal void DropLoadedParts()
		{
			for (int i = this.mhn.Count - 1; i >= 0; i--)
			{
				qr.FileRecord record = (qr.FileRecord)this.mhn[i];
				if (this.loadedParts.Contains(record.akrw))
				{
					this.mhn.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Records a part the loader has read into the model.
		/// </summary>
		internal void MarkProcessed(string part)
		{
			if (!this.loadedParts.Contains(part))
			{
				this.loadedParts.Add(part);
			}
		}

		/// <summary>
		/// The file names of the embedded objects the importers took over (mhj).
		/// </summary>
		internal ArrayList ImageNames
		{
			get { return this.mhj; }
		}

		/// <summary>
		/// Registers relationship entries written by the save; they add up over one export.
		/// </summary>
		internal void AddLinks(ArrayList entries)
		{
			this.links.AddRange(entries);
		}

		/// <summary>
		/// True when a file of this name is the target of a registered relationship or was taken
		/// over by an importer; such a file is not copied again.
		/// </summary>
		internal bool ContainsFile(string fileName)
		{
			if (this.mhj.Contains(fileName) || this.mhk.Contains(fileName))
			{
				return true;
			}
			foreach (object entry in this.links)
			{
				App.Data.ConnectionSettings link = entry as App.Data.ConnectionSettings;
				if (link != null && link.Location != null && Path.GetFileName(link.Location) == fileName)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The override content-type entry with this content type, or null.
		/// </summary>
		internal lk.BuildFile FindFile(string contentType)
		{
			foreach (lk.BuildFile file in this.mhd)
			{
				if (!file.alcw && file.alcz == contentType)
				{
					return file;
				}
			}
			return null;
		}
	}
}
