// agw.Workbook2 is this class under another namespace name: the alias points those callers here.
global using agw = Metadata7;

using System;
using System.Collections;
using System.IO;

namespace Metadata7
{
	/// <summary>
	/// The workbook a caller creates: it loads a file or stream into its model
	/// (Runtime2.Workbook2), holds the settings and the loader's scratch data, and saves the
	/// model in the format asked for.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Workbook2
	{
		private Runtime2.Workbook2 book;
		private apt.CalcContext settings;
		private string fileName;
		private cnu.AlgorithmKind fileFormat;
		private SaveOptions.SaveSettings saveSettings;
		private bool modified;
		private string customXml;
		private bsf.ValueKind referenceMode;
		private Hashtable parts;
		private OptionCollections.OptionCollection options;
		private Pages2.PageCollection stylePages;
		private Web.Build.SiteBuilder siteBuilder;
		private WorkbookTheme theme;

		/// <summary>
		/// What the package loader keeps while it reads (and the package writer uses after).
		/// </summary>
		internal cjq.ExtraData kdy;

		/// <summary>
		/// The page fragment attached by the page loader.
		/// </summary>
		internal App.Fragments.Fragment kek;

		/// <summary>
		/// The reader of the source archive, kept for the parts written back on save.
		/// </summary>
		internal bcd.ArchiveReader kem;

		/// <summary>
		/// A new workbook with one empty worksheet.
		/// </summary>
		public Workbook2()
		{
			this.Initialize();
			this.book.AddSheet();
		}

		/// <summary>
		/// Loads the file; its content decides the format.
		/// </summary>
		public Workbook2(string path) : this(path, null)
		{
		}

		/// <summary>
		/// Loads the file with these load options (the sheets to read, whether to stop after the
		/// globals).
		/// </summary>
		public Workbook2(string path, Common.ExportOptions options)
		{
			this.Initialize();
			this.fileName = path;
			// The whole file is read into memory: the readers seek, and the compound file keeps
			// the stream for the next save.
			MemoryStream stream = new MemoryStream(File.ReadAllBytes(path));
			this.Load(path, stream, options);
		}

		/// <summary>
		/// Loads the stream; its content decides the format.
		/// </summary>
		public Workbook2(Stream stream)
		{
			this.Initialize();
			Stream source = stream;
			if (!stream.CanSeek)
			{
				MemoryStream copy = new MemoryStream();
				stream.CopyTo(copy);
				copy.Position = 0L;
				source = copy;
			}
			this.Load(null, source, null);
		}

		private void Initialize()
		{
			this.settings = new apt.CalcContext(this);
			this.fileFormat = cnu.AlgorithmKind.Xls;
			this.book = new Runtime2.Workbook2(this);
			this.parts = new Hashtable();
			this.theme = new WorkbookTheme();
		}

		#region loading

		private void Load(string path, Stream stream, Common.ExportOptions options)
		{
			Spreadsheet.Loading.LoadOptions loadOptions = options == null ? null : options.GetTextOptions();
			bool recognised;
			int firstBlock;
			cnu.AlgorithmKind kind = App.Spreadsheet.WorkbookUtilities.DetectStreamFormat(path, stream, out recognised, out firstBlock);
			// Content that matches no signature and no known extension comes back as Xlsx with
			// the flag off: it is not a workbook this can read.
			if (!recognised)
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidFileFormat, string.Empty);
			}
			this.fileFormat = kind;
			this.book.SetAlgorithmKind(kind);
			switch (kind)
			{
				case cnu.AlgorithmKind.CompoundDocument:
				{
					// BIFF8 in an OLE2 compound file. The source stream stays with the model: the
					// first save builds a new compound file and keeps the source's storages in it.
					Archive2.CompoundFile2 compoundFile = new Archive2.CompoundFile2(stream);
					this.fileFormat = cnu.AlgorithmKind.Xls;
					this.book.SetAlgorithmKind(cnu.AlgorithmKind.Xls);
					new Biff.Workbook.WorkbookReader(this, loadOptions).ReadWorkbookStream(compoundFile);
					this.book.SetSourceStream(stream);
					break;
				}
				case cnu.AlgorithmKind.Xlsx:
				case cnu.AlgorithmKind.Xlsm:
				case cnu.AlgorithmKind.Xltx:
				case cnu.AlgorithmKind.Xltm:
					PackageLoading.PackageLoader.Load(this, stream, loadOptions == null ? new Spreadsheet.Loading.LoadOptions() : loadOptions);
					break;
				case cnu.AlgorithmKind.XmlDocument:
					new cap.WorkbookReader().ReadWorkbook(stream, this);
					break;
				case cnu.AlgorithmKind.Html:
					new App.Content.Import.ContentImporter(null).ImportStream(stream, this, options);
					break;
				default:
					throw new Errors2.FormulaException(Codes3.ErrorCode.UnsupportedFormat, kind.ToString());
			}
			// A book read without sheets still gets one, as a new book does.
			if (this.book.Count == 0)
			{
				this.book.AddSheet();
			}
			this.modified = false;
		}

		#endregion

		#region saving

		/// <summary>
		/// Saves to the file in the given format; Auto takes the format from the extension.
		/// </summary>
		internal void Save(string path, bp.OutputKind kind)
		{
			SaveOptions.SaveSettings target = Codecs.FormatFactory.CreateConverter(path, kind, this.GetSaveSettings());
			using (FileStream stream = File.Create(path))
			{
				this.Save(stream, target);
			}
			this.fileName = path;
		}

		/// <summary>
		/// Saves to the file in the format its extension names.
		/// </summary>
		internal void Save(string path)
		{
			this.Save(path, bp.OutputKind.Auto);
		}

		/// <summary>
		/// Saves to a stream in the format the settings stand for, and remembers the settings.
		/// </summary>
		internal void Save(Stream stream, SaveOptions.SaveSettings target)
		{
			this.saveSettings = target;
			if (target is Spreadsheet.Setup.PageSetupOptions)
			{
				// As in ArchiveBuilder.WriteData, an unlicensed copy writes the evaluation sheet
				// with the book; the other writers add it themselves.
				if (Licensing.LicenseLoader.GetStatus() == Platform.LicenseStatus.Unlicensed)
				{
					this.book.AddLicenseSheet();
				}
				new Packaging2.DocumentSaver(this).Save(stream);
			}
			else if (target is Converters.ExportConverter)
			{
				Serialization.StreamExporter.Serialize(this, stream, Codecs.FormatFactory.MapKind(target.GetExportSettings(), cnu.AlgorithmKind.Xlsx), target);
			}
			else if (target is bsb.CsvOptions)
			{
				CsvExport.CsvWriter.WriteCsv(stream, this, (bsb.CsvOptions)target);
			}
			else if (target is Options3.HtmlSaveOptions)
			{
				new Export2.DocumentExporter(this, stream, null, (Options3.HtmlSaveOptions)target).ExportToStream(stream);
			}
			else if (target is bhp.PlainTextOptions)
			{
				SpreadsheetXmlExport.XmlSheetWriter.SaveWorkbook(this, stream, target);
			}
			else if (target is bwh.ImageOptions)
			{
				new Spreadsheet.Packaging.WorkbookPackageWriter(this).WritePackage(stream);
			}
			else
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.UnsupportedFormat, target.GetExportSettings().ToString());
			}
			this.modified = false;
		}

		/// <summary>
		/// Ends a package save: the archive is already complete in the stream, so only the
		/// stream is flushed.
		/// </summary>
		internal void SaveTo(Stream output)
		{
			output.Flush();
		}

		/// <summary>
		/// Saves for a web response: the file goes into a buffer in the format the name and kind
		/// ask for, then into the response.
		/// </summary>
		internal void Save(string name, bp.OutputKind kind, cnu.AlgorithmKind format, System.Web.HttpResponse response)
		{
			SaveOptions.SaveSettings target = Codecs.FormatFactory.CreateConverter(name, kind, this.GetSaveSettings());
			MemoryStream buffer = new MemoryStream();
			this.Save(buffer, target);
			response.Clear();
			response.BinaryWrite(buffer.ToArray());
			response.End();
		}

		internal SaveOptions.SaveSettings GetSaveSettings()
		{
			if (this.saveSettings == null)
			{
				this.saveSettings = new Converters.ExportConverter();
			}
			return this.saveSettings;
		}

		internal SaveOptions.SaveSettings GetSaveOptions()
		{
			return this.GetSaveSettings();
		}

		internal SaveOptions.SaveSettings SaveOptions()
		{
			return this.GetSaveSettings();
		}

		/// <summary>
		/// The format the book was read in or is being written as.
		/// </summary>
		internal void SetAlgorithm(cnu.AlgorithmKind kind)
		{
			this.fileFormat = kind;
		}

		internal cnu.AlgorithmKind GetAlgorithm()
		{
			return this.fileFormat;
		}

		#endregion

		#region the model

		internal Runtime2.Workbook2 Worksheets()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 GetWorkbook()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 InnerBook()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 GetWorksheets()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 GetCore()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 Sheets()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 GetBook()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 Workbook()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 GetRuntimeBook()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 GetSheets()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 GetOwner()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 GetStore()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 GetView()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 GetStyleSheet()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 GetDocumentProperties()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 GetDefaultFont()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 GetEngine()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 GetContext()
		{
			return this.book;
		}

		/// <summary>
		/// The book's defined names as texts by index (Get(int)).
		/// </summary>
		internal Runtime2.Workbook2 Names()
		{
			return this.book;
		}

		internal Runtime2.Workbook2 Dependencies
		{
			get { return this.book; }
		}

		internal Runtime2.Workbook2 VolatileTracker
		{
			get { return this.book; }
		}

		/// <summary>
		/// The styles beyond the style table, which the SpreadsheetML writer numbers after it.
		/// </summary>
		internal Pages2.PageCollection GetStylePages()
		{
			if (this.stylePages == null)
			{
				this.stylePages = new Pages2.PageCollection(this.book);
			}
			return this.stylePages;
		}

		/// <summary>
		/// Empties the book.
		/// </summary>
		internal void Reset()
		{
			this.book.ResetContent();
			this.kdy = null;
			this.kek = null;
			this.kem = null;
			this.stylePages = null;
			this.parts.Clear();
			this.modified = false;
		}

		#endregion

		#region settings

		internal apt.CalcContext GetSettings()
		{
			return this.settings;
		}

		internal apt.CalcContext Settings()
		{
			return this.settings;
		}

		internal apt.CalcContext CalcSettings()
		{
			return this.settings;
		}

		internal apt.CalcContext GetOptions()
		{
			return this.settings;
		}

		/// <summary>
		/// The settings that give the resolution the workbook measures in.
		/// </summary>
		internal apt.CalcContext GetScreen()
		{
			return this.settings;
		}

		/// <summary>
		/// The loader's scratch data (kdy under another name).
		/// </summary>
		internal cjq.ExtraData Extra
		{
			get { return this.kdy; }
			set { this.kdy = value; }
		}

		internal cjq.ExtraData Registry
		{
			get { return this.kdy; }
		}

		/// <summary>
		/// How formulas refer to the cells of another book.
		/// </summary>
		internal bsf.ValueKind GetReferenceMode()
		{
			return this.referenceMode;
		}

		/// <summary>
		/// The book uses the large grid and the newer formula encoding (the package formats).
		/// </summary>
		internal bool IsModernLayout()
		{
			switch (this.fileFormat)
			{
				case cnu.AlgorithmKind.Xlsx:
				case cnu.AlgorithmKind.Xlsm:
				case cnu.AlgorithmKind.Xltx:
				case cnu.AlgorithmKind.Xltm:
				case cnu.AlgorithmKind.Xlsb:
				case cnu.AlgorithmKind.Xlam:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Formulas may refer to other sheets and books (the book has sheets to refer to).
		/// </summary>
		internal bool CanResolveReferences()
		{
			return this.book.Count > 0;
		}

		/// <summary>
		/// The book has outline groups to show (a sheet has grouped rows or columns).
		/// </summary>
		internal bool GroupingCount()
		{
			for (int i = 0; i < this.book.Count; i++)
			{
				if (this.book.GetSheet(i).GroupingCount() != 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The kind of record protection a password gives: 0 the short hash, else the cipher.
		/// </summary>
		internal crh.ServerType GetEncryptionType()
		{
			return this.book.GetEncryption() != null ? (crh.ServerType)1 : (crh.ServerType)0;
		}

		/// <summary>
		/// The cipher's key length in bits.
		/// </summary>
		internal int GetKeyBits()
		{
			return 128;
		}

		#endregion

		#region file

		internal string GetFilePath()
		{
			return this.fileName;
		}

		internal string GetFileName()
		{
			return this.fileName == null ? null : Path.GetFileName(this.fileName);
		}

		internal string getReferencedFilePath()
		{
			return this.fileName;
		}

		/// <summary>
		/// The book is in one of the spreadsheet file formats (not HTML or text).
		/// </summary>
		internal bool isExcelFunc()
		{
			return this.fileFormat != cnu.AlgorithmKind.Html && this.fileFormat != cnu.AlgorithmKind.TextDocument;
		}

		/// <summary>
		/// The package the book came from had a main part to copy back.
		/// </summary>
		internal bool HasMainStream()
		{
			return this.kdy != null && this.kdy.MainFileName != null;
		}

		/// <summary>
		/// The book keeps a compound file (read from an .xls or made by a save).
		/// </summary>
		internal bool HasStorage()
		{
			return this.book.GetCompoundFile() != null;
		}

		/// <summary>
		/// The book came from a package whose parts are kept for the next save.
		/// </summary>
		internal bool HasPackageParts()
		{
			return this.kdy != null;
		}

		/// <summary>
		/// The custom XML of the workbook part, or null.
		/// </summary>
		internal string GetCustomXml()
		{
			return this.customXml;
		}

		internal void SetCustomXml(string xml)
		{
			this.customXml = xml;
		}

		internal Hashtable GetEntries()
		{
			return this.parts;
		}

		/// <summary>
		/// The workbook's custom options (name and value pairs), created on first use.
		/// </summary>
		internal OptionCollections.OptionCollection GetCustomOptions()
		{
			if (this.options == null)
			{
				this.options = new OptionCollections.OptionCollection();
			}
			return this.options;
		}

		#endregion

		#region changes

		internal void MarkModified()
		{
			if (!this.book.IsUpdating())
			{
				this.modified = true;
			}
		}

		/// <summary>
		/// The book changed since it was read or last saved.
		/// </summary>
		internal bool kdt
		{
			get { return this.modified; }
		}

		internal void OnPageAdded()
		{
			this.MarkModified();
		}

		/// <summary>
		/// Recalculation is due: cached formula values go.
		/// </summary>
		internal void ClearFormulaCache()
		{
			this.book.GetCache().Clear();
		}

		internal void kjb()
		{
			this.book.GetCache().Clear();
		}

		/// <summary>
		/// Before and after a CSV write: the cache of formula values is dropped, so values are
		/// computed for the write and not kept after it.
		/// </summary>
		internal void ker()
		{
			this.book.GetCache().Clear();
		}

		internal void kes()
		{
			this.book.GetCache().Clear();
		}

		/// <summary>
		/// Drops what can be rebuilt: cached formula values and the compound file of the last
		/// load or save.
		/// </summary>
		internal void ReleaseMemory()
		{
			this.book.GetCache().Clear();
			this.book.SetCompoundFile(null);
		}

		#endregion

		#region styles and palette

		internal WorkbookTheme Theme
		{
			get { return this.theme; }
		}

		/// <summary>
		/// The theme's colour scheme.
		/// </summary>
		internal WorkbookTheme Palette
		{
			get { return this.theme; }
		}

		internal WorkbookTheme kec
		{
			get { return this.theme; }
		}

		internal WorkbookTheme GetTheme()
		{
			return this.theme;
		}

		internal Formatting3.CellStyle GetDefaultStyle()
		{
			return this.book.GetDefaultStyle();
		}

		/// <summary>
		/// A new style with the default style's settings, owned by this book.
		/// </summary>
		internal Formatting3.CellStyle CreateStyle()
		{
			Formatting3.CellStyle style = new Formatting3.CellStyle(this.book);
			style.CopyFrom(this.book.GetDefaultStyle());
			return style;
		}

		/// <summary>
		/// Makes this style the default cell style.
		/// </summary>
		internal void SetDefaultStyle(Formatting3.CellStyle style)
		{
			this.book.GetDefaultStyle().CopyFrom(style);
		}

		internal cgx.BoundsData CreateColor()
		{
			return new cgx.BoundsData(this);
		}

		internal void SetPaletteColor(System.Drawing.Color color, int index)
		{
			this.book.GetPalette().SetColor(color, index);
		}

		internal bool IsColorInPalette(System.Drawing.Color color)
		{
			return this.book.GetPalette().Contains(color);
		}

		/// <summary>
		/// The font name to use for this one: a name the system has is kept; otherwise the
		/// default font's name.
		/// </summary>
		internal string GetFontNameOrDefault(string fontName)
		{
			if (fontName != null && fontName != "")
			{
				return fontName;
			}
			return this.book.GetDefaultFont().GetFontName();
		}

		#endregion

		/// <summary>
		/// The site build that works on this book; its steps find one another through it.
		/// </summary>
		internal void SetSiteBuilder(Web.Build.SiteBuilder builder)
		{
			this.siteBuilder = builder;
		}

		/// <summary>
		/// The page configuration (the fragment the page loader attached), or null.
		/// </summary>
		internal App.Fragments.Fragment Configuration
		{
			get { return this.kek; }
		}

		/// <summary>
		/// The book's optional features (macros).
		/// </summary>
		internal Workbook2 GetFeatures()
		{
			return this;
		}

		/// <summary>
		/// The book carries macros (it was read from a macro-enabled format).
		/// </summary>
		internal bool IsActive()
		{
			return this.fileFormat == cnu.AlgorithmKind.Xlsm || this.fileFormat == cnu.AlgorithmKind.Xltm;
		}

		/// <summary>
		/// The active cell of the active sheet, or null when it holds nothing.
		/// </summary>
		internal Evaluation2.Cell GetCurrentCell()
		{
			Spreadsheet3.Sheet sheet = this.book.GetSheet(this.book.ActiveIndex());
			App.Grid.RangeSelection selection = sheet.Selection();
			if (selection == null)
			{
				return sheet.SheetData().ResolveCell(0, 0, true);
			}
			return sheet.SheetData().ResolveCell(selection.FirstRow, selection.FirstColumn, true);
		}
	}
}
