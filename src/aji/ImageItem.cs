using System.Drawing.Imaging;

namespace aji {
	/// <summary>
	/// One picture of a workbook's picture store, as the exporters read it: its bytes and their
	/// image format.
	/// </summary>
	internal class ImageItem {
		private readonly Imaging5.ImageFile file;

		internal ImageItem(Imaging5.ImageFile file) {
			this.file = file;
		}

		/// <summary>
		/// The picture data, or null when the store entry holds none.
		/// </summary>
		internal byte[] agjr() {
			return file.Header != null ? file.Header.Payload : null;
		}

		internal ImageFormat agjt() {
			return file.FileFormat;
		}
	}
}
