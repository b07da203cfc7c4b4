using System.Collections;
using System.IO;

namespace bgk
{
	/// <summary>
	/// The drawing group of a workbook: the shape id clusters of its drawings, the pictures the
	/// shapes share and the other drawing group records kept from a loaded file.
	/// </summary>
	internal class BlockOwner
	{
		private Runtime2.Workbook2 book;

		private ann.ContextKind kind;

		private Indexing2.ChunkIndex clusters;

		private ada.KeyIndex pictures;

		private ArrayList records;

		internal BlockOwner(Runtime2.Workbook2 book, ann.ContextKind kind)
		{
			this.book = book;
			this.kind = kind;
			this.clusters = new Indexing2.ChunkIndex(this);
			this.pictures = new ada.KeyIndex();
			this.records = new ArrayList();
		}

		internal ada.KeyIndex GetList()
		{
			return this.pictures;
		}

		/// <summary>
		/// The shape id clusters and counters.
		/// </summary>
		internal Indexing2.ChunkIndex GetClusters()
		{
			return this.clusters;
		}

		/// <summary>
		/// The drawing group records after the picture store, as read; empty for a new workbook.
		/// </summary>
		internal ArrayList GetRecords()
		{
			return this.records;
		}

		/// <summary>
		/// Size of the drawing group's content: the cluster table with its header, the picture
		/// store with its header when there are pictures, and the other records (50 bytes of
		/// default options when there are none).
		/// </summary>
		internal int GetContentSize()
		{
			int size = 8 + this.clusters.GetTableSize();
			if (this.pictures.Count != 0)
			{
				size += 8 + this.pictures.GetContentSize();
			}
			if (this.records.Count != 0)
			{
				foreach (byte[] record in this.records)
				{
					size += record.Length;
				}
			}
			else
			{
				size += 50;
			}
			return size;
		}

		/// <summary>
		/// Adds the picture read from the stream to the store; returns its 1-based number, the
		/// form shapes refer to pictures by.
		/// </summary>
		internal int Add(Stream stream)
		{
			byte[] data = new byte[stream.Length - stream.Position];
			int done = 0;
			while (done < data.Length)
			{
				int read = stream.Read(data, done, data.Length - done);
				if (read <= 0)
				{
					break;
				}
				done += read;
			}
			this.pictures.Add(new Imaging5.ImageFile(data, 96));
			return this.pictures.Count;
		}
	}
}
