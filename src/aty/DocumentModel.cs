using System.IO;

namespace aty
{
	/// <summary>
	/// Opens the files a page export writes besides its main document (fonts, images, style
	/// sheets) and the files a page import reads, and closes them again. path tells where the
	/// file was asked for and is set to where it really is; the default keeps files where the
	/// caller says.
	/// </summary>
	public class DocumentModel
	{
		/// <summary>
		/// Creates the file at target for writing, with any missing folder; path becomes target.
		/// </summary>
		internal virtual Stream CreateStream(ref string path, string target)
		{
			string folder = Path.GetDirectoryName(target);
			if (folder != null && folder.Length != 0 && !Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}
			path = target;
			return new FileStream(target, FileMode.Create, FileAccess.Write);
		}

		/// <summary>
		/// Opens the file at source for reading; path becomes source.
		/// </summary>
		internal virtual Stream OpenStream(ref string path, string source)
		{
			path = source;
			return new FileStream(source, FileMode.Open, FileAccess.Read);
		}

		/// <summary>
		/// Closes a stream opened here; path is the file it belongs to, null when unknown.
		/// </summary>
		internal virtual void Close(string path, Stream stream)
		{
			if (stream != null)
			{
				stream.Close();
			}
		}
	}
}
