/*
 * Holds the options shared by document save paths. Most are plain getter/setter pairs over private
 * or internal fields, and a few obsolete public properties expose internal fields directly. A new
 * instance has exportCellNameEnabled set to true, and every other field takes its type's default.
 * CopySettingsFrom transfers every field except exportSettings, which is reached through the
 * protected field or SetExportSettings.
 */
using System;
using bp;
using Client.Settings2;
using Spreadsheet.Annotations;

namespace SaveOptions
{
	/// <summary> Common options used when saving a document.</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
	public class SaveSettings
	{
		/// <summary>
		/// Protected, so subclasses can assign it directly. Outside callers can only read it,
		/// because SetExportSettings is internal.
		/// </summary>
		protected OutputKind exportSettings;
		internal bool exportCellNameEnabled;
		private bool compressed;
		private string outputPassword;
		private bool signed;
		private bool locked;
		private bool readOnly;
		private bool encrypted;
		internal string defaultFontName;
		internal ComplianceLevel complianceLevel;
		internal TextAnnotation bookmarkOptions;
		internal string subject;
		internal bool includeMetadata;
		private bool clearCacheAfterSave;

		/// <summary>
		/// The constructor is internal, so instances can only be created from within this assembly.
		/// Cell-name export starts enabled, and the password and other string fields start null.
		/// </summary>
		internal SaveSettings()
		{
			exportCellNameEnabled = true;
		}

		public OutputKind GetExportSettings()
		{
			return exportSettings;
		}

		internal void SetExportSettings(OutputKind value)
		{
			exportSettings = value;
		}

		/// <summary>
		/// Hidden from editors and property grids. It reads and writes the same internal field that
		/// CopySettingsFrom copies.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		[System.Obsolete("Use OoxmlSaveOptions.ExportCellName property instead.")]
		public bool ExportCellName
		{
			get
			{
				return exportCellNameEnabled;
			}
			
			set
			{
				exportCellNameEnabled = value;
			}
		}

		public bool GetCompressed()
		{
			return compressed;
		}

		public void SetCompressed(bool value)
		{
			compressed = value;
		}

		public string GetOutputPassword()
		{
			return outputPassword;
		}

		/// <summary> Sets the password; an empty string clears it.</summary>
		public void SetOutputPassword(string value)
		{
			// Null and "" are both stored as null, so GetOutputPassword never returns an empty
			// string, only null or a non-empty value.
			if (value != null && value != "")
			{
				outputPassword = value;
				return;
			}
			outputPassword = null;
		}

		public bool GetSigned()
		{
			return signed;
		}

		public void SetSigned(bool value)
		{
			signed = value;
		}

		public bool GetLocked()
		{
			return locked;
		}

		public void SetLocked(bool value)
		{
			locked = value;
		}

		public bool GetReadOnly()
		{
			return readOnly;
		}

		public void SetReadOnly(bool value)
		{
			readOnly = value;
		}

		public bool GetEncrypted()
		{
			return encrypted;
		}

		public void SetEncrypted(bool value)
		{
			encrypted = value;
		}

		/// <summary>
		/// Like the other obsolete properties, this stores the value without any check, so null is
		/// accepted.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Obsolete("Use PdfSaveOptions.DefaultFont property instead.")]
		[System.ComponentModel.Browsable(false)]
		public System.String DefaultFont
		{
			get
			{
				return defaultFontName;
			}
			
			set
			{
				defaultFontName = value;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		[System.Obsolete("Use PdfSaveOptions.Compliance property instead.")]
		public ComplianceLevel Compliance
		{
			get
			{
				return complianceLevel;
			}
			
			set
			{
				complianceLevel = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Obsolete("Use PdfSaveOptions.Bookmark property instead.")]
		public TextAnnotation Bookmark
		{
			get
			{
				return bookmarkOptions;
			}
			
			set
			{
				bookmarkOptions = value;
			}
		}

		public string GetSubject()
		{
			return subject;
		}

		public void SetSubject(string value)
		{
			subject = value;
		}

		public bool GetIncludeMetadata()
		{
			return includeMetadata;
		}

		public void SetIncludeMetadata(bool value)
		{
			includeMetadata = value;
		}

		/// <summary>
		/// Whether the worksheet's cached data is dropped once the workbook is written; off by
		/// default.
		/// </summary>
		public bool ClearCacheAfterSave()
		{
			return clearCacheAfterSave;
		}

		/// <summary>
		/// This is the setter overload of the same flag the parameterless ClearCacheAfterSave
		/// reads.
		/// </summary>
		public void ClearCacheAfterSave(bool value)
		{
			clearCacheAfterSave = value;
		}

		/// <summary> Copies the settings of another instance into this one.</summary>
		internal void CopySettingsFrom(SaveSettings other)
		{
			// A null source leaves every field of this instance unchanged.
			if (other == null)
			{
				return;
			}
			// This list copies 13 fields and leaves exportSettings as it was on this instance.
			includeMetadata = other.includeMetadata;
			outputPassword = other.outputPassword;
			compressed = other.compressed;
			exportCellNameEnabled = other.exportCellNameEnabled;
			bookmarkOptions = other.bookmarkOptions;
			subject = other.subject;
			defaultFontName = other.defaultFontName;
			complianceLevel = other.complianceLevel;
			signed = other.signed;
			locked = other.locked;
			readOnly = other.readOnly;
			encrypted = other.encrypted;
			clearCacheAfterSave = other.clearCacheAfterSave;
		}
	}
}
