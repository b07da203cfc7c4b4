using System.IO;

namespace bmo
{
	/// <summary>
	/// A zip archive written to a stream one whole entry at a time, over kq.WriteOptions: each
	/// entry is added with its complete content, and Finish finishes the archive.
	/// </summary>
	internal class ZipArchiveWriter
	{
		private kq.WriteOptions zip;

		internal ZipArchiveWriter(Stream output)
		{
			this.zip = new kq.WriteOptions(output);
		}

		/// <summary>
		/// Deflate effort of the entries added after this, 0 (store) to 9.
		/// </summary>
		internal void SetCompressionLevel(int level)
		{
			this.zip.SetLevel((cbx.CompressionLevel)level);
		}

		/// <summary>
		/// Adds an entry holding the whole content of data, from its start.
		/// </summary>
		internal void AddEntry(string name, Stream data)
		{
			this.zip.PutNextEntry(name);
			data.Position = 0L;
			byte[] buffer = new byte[8192];
			int read;
			while ((read = data.Read(buffer, 0, buffer.Length)) > 0)
			{
				this.zip.Write(buffer, 0, read);
			}
			this.zip.CloseEntry();
		}

		/// <summary>
		/// Writes the archive's directory; the output stream stays open.
		/// </summary>
		internal void Finish()
		{
			this.zip.Finish();
		}
	}
}
