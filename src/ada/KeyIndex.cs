using System.Collections;

namespace ada
{
	/// <summary>
	/// The picture store of a drawing group: the pictures its shapes refer to, each written as one
	/// store entry followed by the picture data.
	/// </summary>
	internal class KeyIndex : CollectionBase
	{
		internal int Add(Imaging5.ImageFile picture)
		{
			return this.InnerList.Add(picture);
		}

		internal Imaging5.ImageFile GetAt(int index)
		{
			return (Imaging5.ImageFile)this.InnerList[index];
		}

		/// <summary>
		/// Adds the picture read from the stream (from its current position to the end); returns
		/// its 0-based position.
		/// </summary>
		internal int AddFromStream(System.IO.Stream stream)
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
			return this.Add(new Imaging5.ImageFile(data, 96));
		}

		/// <summary>
		/// The picture of a copied shape: in the same store (shared) the shape refers to the
		/// picture it had, at its 1-based number index, which gains a reference; from another
		/// store a copy of the picture is added. Returns the 1-based number the copy refers to.
		/// </summary>
		internal int CopyPicture(Imaging5.ImageFile image, int index, bool shared)
		{
			if (shared && index >= 1 && index <= this.Count)
			{
				this.GetAt(index - 1).AddReference();
				return index;
			}
			return this.Add(new Imaging5.ImageFile(image.ExportBytes, 96)) + 1;
		}

		/// <summary>
		/// Bytes the store's entries take: each entry's record with its 8-byte header, and its
		/// picture data.
		/// </summary>
		internal int GetContentSize()
		{
			int size = 0;
			foreach (Imaging5.ImageFile picture in this.InnerList)
			{
				size += picture.RecordSize + 8;
				if (picture.Header.Payload != null)
				{
					size += picture.Header.Payload.Length;
				}
			}
			return size;
		}
	}
}
