using System;
using bfu;
using fa;
using Pdf.Security;
using Preferences;
using Spreadsheet.Annotations;

namespace Client.Settings2
{
	/// <summary>
	/// The settings one PDF document is written with: its standard, bookmarks, passwords and
	/// encryption, the information dictionary texts, and how streams and images are compressed.
	/// </summary>
	internal class ConnectionSettings
	{
		private ConnectionLevel connectionLevel = ConnectionLevel.Flate;

		private cbx.CompressionLevel compressionLevel = cbx.CompressionLevel.Default;

		private ColorMode streamFilter = ColorMode.Deflate;

		private ColorMode imageFilter = ColorMode.Deflate;

		private ColorMode colorMode = ColorMode.None;

		private bool compressImages = true;

		/// <summary>
		/// The standard the file must conform to (0 for none).
		/// </summary>
		public ComplianceLevel Policy { get; set; }

		/// <summary>
		/// The bookmarks to write, if any.
		/// </summary>
		public TextAnnotation Transport { get; set; }

		/// <summary>
		/// The passwords and permissions; null writes an unencrypted file.
		/// </summary>
		public ClientOptions Options { get; set; }

		/// <summary>
		/// Substitute fonts that cannot show a text.
		/// </summary>
		public bool AutoSave { get; set; }

		/// <summary>
		/// The encryption dictionary made from Options.
		/// </summary>
		public EncryptionDictionary Storage { get; set; }

		/// <summary>
		/// Subject of the document information.
		/// </summary>
		public string AuthToken { get; set; }

		/// <summary>
		/// Title of the document information.
		/// </summary>
		public string AlternateHost { get; set; }

		/// <summary>
		/// Keywords of the document information.
		/// </summary>
		public string PrimaryHost { get; set; }

		/// <summary>
		/// Creator of the document information.
		/// </summary>
		public string DisplayName { get; set; }

		/// <summary>
		/// True on Windows, where the Windows fonts can be asked for by name.
		/// </summary>
		internal static bool IsEnabled()
		{
			return Environment.OSVersion.Platform == PlatformID.Win32NT;
		}

		internal ComplianceLevel GetPolicy()
		{
			return Policy;
		}

		internal EncryptionDictionary GetStorage()
		{
			return Storage;
		}

		internal ConnectionLevel GetConnectionLevel()
		{
			return connectionLevel;
		}

		internal void SetConnectionLevel(ConnectionLevel value)
		{
			connectionLevel = value;
		}

		internal cbx.CompressionLevel GetCompressionLevel()
		{
			return compressionLevel;
		}

		/// <summary>
		/// The filter of content streams.
		/// </summary>
		internal ColorMode GetStreamFilter()
		{
			return streamFilter;
		}

		/// <summary>
		/// The filter of the streams that hold image data.
		/// </summary>
		internal ColorMode GetImageFilter()
		{
			return imageFilter;
		}

		internal ColorMode GetColorMode()
		{
			return colorMode;
		}

		internal bool CompressImages()
		{
			return compressImages;
		}
	}
}
