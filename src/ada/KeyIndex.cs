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

		internal Imaging5.ImageFile uap(int index)
		{
			return this.GetAt(index);
		}

		/// <summary>
		/// Bytes the store's entries take: each entry's record with its 8-byte header, and its
		/// picture data.
		/// </summary>
		internal int uao()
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
