using System.Drawing.Imaging;

namespace boh {
	/// <summary>
	/// Options for writing sheets, charts and shapes as images or pages: image format,
	/// resolution, quality, compression and what part of the sheet goes on a page.
	/// </summary>
	public class ExportOptions {
		private ImageFormat imageFormat = ImageFormat.Bmp;
		private ImageFormat fallbackFormat;
		private bp.OutputKind outputKind;
		private float horizontalDpi = 96f;
		private float verticalDpi = 96f;
		private int quality = 100;
		private cko.CompressionMode compression = cko.CompressionMode.Lzw;
		private apz.ImageSource imageSource;
		private bool singlePage;
		private bool embedFonts;
		private bool sizedToContent;
		private bool paginated = true;
		private bool keepsScale;
		private string documentName = "";

		/// <summary>
		/// Whether the image is first recorded as a metafile and then drawn at the requested
		/// resolution.
		/// </summary>
		internal bool ywn;

		/// <summary>
		/// Whether the gridlines are drawn.
		/// </summary>
		internal bool ywr;

		/// <summary>
		/// Whether a page shows its print area only.
		/// </summary>
		private bool printAreaOnly;

		/// <summary>
		/// Whether a page adds the row and column headings around its area.
		/// </summary>
		private bool withHeadings;

		/// <summary>
		/// The hooks told of each page drawn, or null.
		/// </summary>
		private ReportLayout.IPageDrawCallback pageDrawCallback;

		public ExportOptions() {
		}

		internal ReportLayout.IPageDrawCallback GetPageDrawCallback() => pageDrawCallback;

		/// <summary>
		/// Whether the output is drawn in black and white.
		/// </summary>
		internal bool IsMonochrome { get; set; }

		internal ImageFormat GetImageFormat() => imageFormat;

		internal ImageFormat GetRenderFormat() => imageFormat;

		internal void SetImageFormat(ImageFormat format) {
			imageFormat = format;
		}

		/// <summary>
		/// The format used when a file name's extension names none.
		/// </summary>
		internal void SetFallbackFormat(ImageFormat format) {
			fallbackFormat = format;
		}

		internal ImageFormat GetDefaultImageFormat() => fallbackFormat ?? imageFormat;

		internal bp.OutputKind GetOutputKind() => outputKind;

		internal void SetOutputKind(bp.OutputKind kind) {
			outputKind = kind;
		}

		internal float GetHorizontalDpi() => horizontalDpi;

		internal float GetVerticalDpi() => verticalDpi;

		internal void SetResolution(float horizontal, float vertical) {
			horizontalDpi = horizontal;
			verticalDpi = vertical;
		}

		/// <summary>
		/// JPEG quality, 0 to 100.
		/// </summary>
		internal int GetQuality() => quality;

		internal long GetJpegQuality() => quality;

		internal void SetQuality(int value) {
			quality = value;
		}

		internal cko.CompressionMode GetCompression() => compression;

		/// <summary>
		/// Which pages count as empty and are left out.
		/// </summary>
		internal apz.ImageSource GetEmptyPageFilter() => imageSource;

		internal void SetImageSource(apz.ImageSource value) {
			imageSource = value;
		}

		internal void SetSinglePage(bool value) {
			singlePage = value;
		}

		internal void SetEmbedFonts(bool value) {
			embedFonts = value;
		}

		internal bool IsSizedToContent() => sizedToContent || singlePage;

		internal bool IsPaginated() => paginated && !singlePage;

		internal bool KeepsScale() => keepsScale;

		internal bool IsPrintAreaOnly() => printAreaOnly;

		internal bool HasHeadings() => withHeadings;

		internal string GetDocumentName() => documentName;

		internal ExportOptions Clone() => (ExportOptions)MemberwiseClone();
	}
}
