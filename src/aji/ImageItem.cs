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
		internal byte[] GetData() {
			return file.Header != null ? file.Header.Payload : null;
		}

		internal ImageFormat GetFormat() {
			return file.FileFormat;
		}

		/// <summary>
		/// True for an EMF or WMF picture, which the web export writes out as it is stored.
		/// </summary>
		internal bool IsMetafile {
			get { return ImageFormat.Emf.Equals(GetFormat()) || ImageFormat.Wmf.Equals(GetFormat()); }
		}
	}
}
