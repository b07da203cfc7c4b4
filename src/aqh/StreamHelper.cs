using System.IO;

namespace aqh {
	/// <summary>
	/// Stream helpers.
	/// </summary>
	internal static class StreamHelper {
		/// <summary>
		/// Reads the stream from its current position to the end; closes it afterwards when
		/// close is set. A null stream gives null.
		/// </summary>
		internal static byte[] ReadAllBytes(Stream stream, bool close) {
			if (stream == null)
				return null;
			try {
				MemoryStream memory = stream as MemoryStream;
				// A memory stream gives its whole content wherever its position is (a writer may hand
				// it over still at its end).
				if (memory != null)
					return memory.ToArray();
				using (MemoryStream buffer = new MemoryStream()) {
					byte[] chunk = new byte[81920];
					int read;
					while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
						buffer.Write(chunk, 0, read);
					return buffer.ToArray();
				}
			} finally {
				if (close)
					stream.Close();
			}
		}
	}
}
