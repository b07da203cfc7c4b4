using System;
using System.Collections;

namespace zd
{
	/// <summary>
	/// Stores the pictures of the workbook's picture store in the package, each under the file
	/// name the site builder gave it: the main pictures by their number in site.prefixes, the
	/// others by theirs in site.suffixes (the names whose types the build list registers). A
	/// picture without data has no name and is not stored.
	/// </summary>
	internal class StringTableWriter
	{
		// hidden string, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, so the pictures are stored under their bare file names
		private static readonly string _MEDIAFOLDER = string.Empty;

		private Web.Build.SiteBuilder site;

		internal StringTableWriter(Web.Build.SiteBuilder site)
		{
			this.site = site;
		}

		internal void WriteTo(kq.WriteOptions output)
		{
			Runtime2.Workbook2 book = this.site.project.Worksheets();
			bgx.ItemList images = new bgx.ItemList();
			images.Collect(book);
			this.WriteImages(images, this.site.prefixes, output);
			if (this.site.suffixes != null)
			{
				images = new bgx.ItemList();
				images.Collect(book);
				this.WriteImages(images, this.site.suffixes, output);
			}
		}

		/// <summary>
		/// Names are keyed by the picture's number counted from 1.
		/// </summary>
		private void WriteImages(bgx.ItemList images, Hashtable names, kq.WriteOptions output)
		{
			if (names == null)
			{
				return;
			}
			for (int i = 0; i < images.Count; i++)
			{
				string name = names[i + 1] as string;
				byte[] data = images.GetItem(i).GetData();
				if (name == null || data == null)
				{
					continue;
				}
				ld.ArchiveEntry entry = output.PutNextEntry(_MEDIAFOLDER + name);
				entry.SetModified(DateTime.Now);
				output.Write(data, 0, data.Length);
				output.Flush();
			}
		}
	}
}
