using System.IO;

namespace arv {
	/// <summary>
	/// The in-memory buffer a document is written into page by page. WriteTo copies what is
	/// buffered to the real output and Clear empties the buffer; Position keeps counting from the
	/// start of the document, so object offsets stay right across clears.
	/// </summary>
	internal class OutputWriter : MemoryStream {
		private long flushed;

		public override long Position {
			get { return flushed + base.Position; }
			set { base.Position = value - flushed; }
		}

		/// <summary>
		/// Drops the buffered bytes (after WriteTo has copied them out).
		/// </summary>
		internal void Clear() {
			flushed += Length;
			SetLength(0);
		}
	}
}
