/*
 * Save options for image export. Its own fields hold the image source, image format, palette, font
 * embedding, auto-fit and include-all flags, and some accessors expose inherited base fields under
 * different names. Every constructor defaults to EMF with includeAll true, and the overload taking
 * base settings then copies them over with CopySettingsFrom.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace bwh
{	
	/// <summary>
	/// Specifies options that will be used to save a document.
	/// </summary>
	[ComVisibleAttribute(true)]
	public class ImageOptions : SaveOptions.SaveSettings
	{
		apz.ImageSource imageSource;
		bool embedFonts;
		System.Drawing.Imaging.ImageFormat imageFormat;
		Preferences.ClientOptions palette;
		bool autoFit;
		bool includeAll;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ImageOptions()
		{
			// Other flags start false and the references start null.
			imageFormat = System.Drawing.Imaging.ImageFormat.Emf;
			includeAll = true;
			exportSettings = bp.OutputKind.Image;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="loadFormat">Format of the file.</param>
		public ImageOptions(bp.OutputKind loadFormat) : base()
		{
			imageFormat = System.Drawing.Imaging.ImageFormat.Emf;
			includeAll = true;
			// loadFormat is stored as given, with no check that it is an image kind.
			exportSettings = loadFormat;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="so">Base options</param>
		internal ImageOptions(SaveOptions.SaveSettings so) : base()
		{
			imageFormat = System.Drawing.Imaging.ImageFormat.Emf;
			includeAll = true;
			exportSettings = bp.OutputKind.Image;
			CopySettingsFrom(so);
		}

		#region ImageOptions Members
		public apz.ImageSource GetImageSource()
		{
			return imageSource;
		}

		public void SetImageSource(apz.ImageSource value)
		{
			imageSource = value;
		}

		public Spreadsheet.Annotations.TextAnnotation GetFontSettings()
		{
			// Reads and writes the inherited bookmarkOptions field, so any code using that field
			// shares this value.
			return bookmarkOptions;
		}

		public void SetFontSettings(Spreadsheet.Annotations.TextAnnotation value)
		{
			bookmarkOptions = value;
		}

		public Client.Settings2.ComplianceLevel GetPageSettings()
		{
			// These page-settings accessors read and write the inherited complianceLevel field.
			return complianceLevel;
		}

		public void SetPageSettings(Client.Settings2.ComplianceLevel value)
		{
			complianceLevel = value;
		}

		public string GetTitle()
		{
			// The title accessors read and write the inherited defaultFontName field.
			return defaultFontName;
		}

		public void SetTitle(string value)
		{
			defaultFontName = value;
		}

		public Preferences.ClientOptions GetPalette()
		{
			return palette;
		}

		public void SetPalette(Preferences.ClientOptions value)
		{
			palette = value;
		}

		public bool GetEmbedFonts()
		{
			return embedFonts;
		}

		public void SetEmbedFonts(bool value)
		{
			embedFonts = value;
		}

		public System.Drawing.Imaging.ImageFormat GetImageFormat()
		{
			return imageFormat;
		}

		public void SetImageFormat(System.Drawing.Imaging.ImageFormat value)
		{
			imageFormat = value;
		}

		/// <summary>
		/// Deprecated. Use GetImageFormat instead. 
		/// </summary>       
		[Obsolete("Use PdfSaveOptions.ImageType instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public System.Drawing.Imaging.ImageFormat ImageType
		{
			// Shares the same imageFormat field as GetImageFormat and SetImageFormat.
			get { return imageFormat; }
			set { imageFormat = value; }
		}

		public bool GetAutoFit()
		{
			return autoFit;
		}

		public void SetAutoFit(bool value)
		{
			autoFit = value;
		}

		public void SetIncludeAll(bool value)
		{
			includeAll = value;
		}

		public bool GetIncludeAll()
		{
			return includeAll;
		}
		#endregion ImageOptions Members
	}
}
