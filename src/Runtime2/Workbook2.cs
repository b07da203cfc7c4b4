// afe.Workbook2 is this class under another namespace name: the alias points those callers here.
global using afe = Runtime2;

using System;
using System.Collections;

namespace Runtime2
{
	/// <summary>
	/// The workbook model behind Metadata7.Workbook2, and its sheet collection: the sheets in
	/// order, the defined names, the extern-sheet and link tables, the style, font, format and
	/// palette tables, the window settings, and the compound file kept between a load and a save.
	/// </summary>
	public class Workbook2 : IEnumerable
	{
		/// <summary>
		/// The class id an .xls root storage carries.
		/// </summary>
		private static readonly Guid WorkbookClassId = new Guid(0x00020820, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46);

		/// <summary>
		/// An empty format id: stands for "no format" in the format tables.
		/// </summary>
		internal static readonly Guid EmptyFormatId = Guid.Empty;

		private Metadata7.Workbook2 owner;
		private ArrayList sheets;
		private Sheets.Names.NamedItemCollection names;
		private Ranges.RangeCollection externSheets;
		private bme.EntryList2 externalLinks;
		private int selfLinkIndex;
		private Workbook.CellList styles;
		private ArrayList fonts;
		private ArrayList numberFormats;
		private ushort maxFormatId;
		private ata.CellFormatList differentialFormats;
		private zp.AttributeList tableStyles;
		private Colors3.ColorPalette palette;
		private Streams3.CellSink sharedStrings;
		private PairLists2.NamePairCollection namePairs;
		private App.Entries.EntryList2 pivotCaches;
		private App.Pages.Model.PageCollection pages;
		private Metadata3.PropertyBag summaryProperties;
		private Binding.ParameterSet customProperties;
		private FormulaEvaluation.CellFormulaService formulaService;
		private App.Caching.Formats.PageWriterRouter formulaWriter;
		private Rendering11.TextRenderer textRenderer;
		private EngineRouter.EngineWrapper engine;
		private Hashtable formulaCache;
		private int version;
		private ArrayList volatileCells;
		private Hashtable rangeDependencies;
		private object calculationSource;
		private bgk.BlockOwner drawingGroup;
		private Archive2.CompoundFile2 compoundFile;
		private KeptRecords keptRecords;
		private System.IO.Stream sourceStream;
		private bool sourceAttached;
		private ln.Encryption2 encryption;
		private Network.Encryption.PacketCipher recordCipher;
		private cnu.AlgorithmKind algorithm;
		private int activeSheet;
		private int firstVisibleSheet;
		private bool protectWindows;
		private bool protectStructure;
		private ushort passwordHash;
		private object windowBounds;
		private string codeName;
		private ArrayList customViews;
		private bool naturalLanguageFormulas;
		private bool backupOnSave;
		private bool hidePivotFieldList;
		private ushort bookOptions;
		private string lastAuthor;
		private int updateDepth;
		private bool loading;
		private int digitWidth;
		private int cellPadding;
		private int paddingFactor;
		private int dpi;

		/// <summary>
		/// Counts the tables the XML table importer adds, to name the next one.
		/// </summary>
		internal int importedTableCount;

		internal Workbook2(Metadata7.Workbook2 owner)
		{
			this.owner = owner;
			this.sheets = new ArrayList();
			this.algorithm = cnu.AlgorithmKind.Xls;
			// Metrics of the default font (11 pt at 96 dpi): a digit is 7 pixels wide, a cell
			// adds 5 pixels of padding, and the padding factor is 128/256 of a digit.
			this.digitWidth = 7;
			this.cellPadding = 5;
			this.paddingFactor = 128;
			this.dpi = 96;
			this.ResetContent();
		}

		#region sheets

		/// <summary>
		/// The number of sheets.
		/// </summary>
		internal int Count
		{
			get { return this.sheets.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return this.sheets.GetEnumerator();
		}

		internal Spreadsheet3.Sheet GetSheet(int index)
		{
			return (Spreadsheet3.Sheet)this.sheets[index];
		}

		internal Spreadsheet3.Sheet GetSheetAt(int index)
		{
			return this.GetSheet(index);
		}

		internal Spreadsheet3.Sheet SheetAt(int index)
		{
			return this.GetSheet(index);
		}

		internal Spreadsheet3.Sheet GetAt(int index)
		{
			return this.GetSheet(index);
		}

		internal int GetSheetCount()
		{
			return this.sheets.Count;
		}

		internal Spreadsheet3.Sheet GetByIndex(int index)
		{
			return this.GetSheet(index);
		}

		/// <summary>
		/// The sheet whose code name, or else whose name, is this id; null when none.
		/// </summary>
		internal Spreadsheet3.Sheet FindById(string id)
		{
			for (int i = 0; i < this.sheets.Count; i++)
			{
				if (this.GetSheet(i).CodeName() == id)
				{
					return this.GetSheet(i);
				}
			}
			return this.FindSheet(id);
		}

		/// <summary>
		/// The index of the sheet with this name, compared without case, or -1.
		/// </summary>
		internal int IndexOfSheet(string name)
		{
			if (name == null)
			{
				return -1;
			}
			for (int i = 0; i < this.sheets.Count; i++)
			{
				if (string.Compare(this.GetSheet(i).Name(), name, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return i;
				}
			}
			return -1;
		}

		internal int GetSheetIndex(string name)
		{
			return this.IndexOfSheet(name);
		}

		/// <summary>
		/// The sheet with this name, or null.
		/// </summary>
		internal Spreadsheet3.Sheet FindSheet(string name)
		{
			int index = this.IndexOfSheet(name);
			return index == -1 ? null : this.GetSheet(index);
		}

		internal Spreadsheet3.Sheet GetByName(string name)
		{
			return this.FindSheet(name);
		}

		/// <summary>
		/// The sheet with this name; a new one is added at the end when none has it.
		/// </summary>
		internal Spreadsheet3.Sheet GetOrAddSheet(string name)
		{
			Spreadsheet3.Sheet sheet = this.FindSheet(name);
			if (sheet == null)
			{
				sheet = this.GetSheet(this.AddSheet(name));
			}
			return sheet;
		}

		/// <summary>
		/// Adds a worksheet at the end with the next free default name and returns its index.
		/// </summary>
		internal int AddSheet()
		{
			return this.InsertSheetAt(this.sheets.Count, null);
		}

		/// <summary>
		/// Adds a worksheet at the end under this name and returns its index.
		/// </summary>
		internal int AddSheet(string name)
		{
			return this.InsertSheetAt(this.sheets.Count, name);
		}

		/// <summary>
		/// Inserts a worksheet with a default name at index and returns it.
		/// </summary>
		internal Spreadsheet3.Sheet InsertSheet(int index)
		{
			return this.GetSheet(this.InsertSheetAt(index, null));
		}

		private int InsertSheetAt(int index, string name)
		{
			Spreadsheet3.Sheet sheet = new Spreadsheet3.Sheet(this, name == null ? string.Empty : name, agc.ChunkKind.Worksheet);
			this.sheets.Insert(index, sheet);
			this.Renumber();
			if (name == null)
			{
				int number = this.sheets.Count;
				sheet.MakeUniqueName(ref number);
			}
			// Sheets at or after the insertion point move one place right, and so does the
			// active sheet when it is one of them.
			if (this.sheets.Count > 1 && index <= this.activeSheet)
			{
				this.activeSheet++;
			}
			if (this.sheets.Count == 1)
			{
				sheet.SetBits9And10(true);
			}
			return index;
		}

		/// <summary>
		/// Removes every sheet; the tables stay.
		/// </summary>
		internal void ResetSheets()
		{
			this.sheets.Clear();
			this.activeSheet = 0;
			this.firstVisibleSheet = 0;
		}

		internal void Clear()
		{
			this.ResetSheets();
		}

		internal void MoveSheet(int from, int to)
		{
			if (from == to)
			{
				return;
			}
			object sheet = this.sheets[from];
			this.sheets.RemoveAt(from);
			this.sheets.Insert(to, sheet);
			this.names.MoveLevel(from, to);
			if (this.activeSheet == from)
			{
				this.activeSheet = to;
			}
			else if (from < this.activeSheet && to >= this.activeSheet)
			{
				this.activeSheet--;
			}
			else if (from > this.activeSheet && to <= this.activeSheet)
			{
				this.activeSheet++;
			}
			this.Renumber();
		}

		private void Renumber()
		{
			for (int i = 0; i < this.sheets.Count; i++)
			{
				this.GetSheet(i).SetPosition(i);
			}
		}

		/// <summary>
		/// Adds the summary sheet that an unlicensed save carries, at the end.
		/// </summary>
		internal void AddLicenseSheet()
		{
			Spreadsheet3.Sheet sheet = this.GetSheet(this.AddSheet());
			App.Spreadsheet.WorkbookUtilities.BuildSummarySheet(sheet);
		}

		#endregion

		#region active and first visible sheet

		internal int GetActiveSheetIndex()
		{
			return this.activeSheet;
		}

		internal int ActiveIndex()
		{
			return this.activeSheet;
		}

		internal int GetActiveSheet()
		{
			return this.activeSheet;
		}

		internal int GetActivePosition()
		{
			return this.activeSheet;
		}

		/// <summary>
		/// The active sheet counted from 1.
		/// </summary>
		internal int GetActiveSheetNumber()
		{
			return this.activeSheet + 1;
		}

		internal void SetActiveIndex(int index)
		{
			this.activeSheet = index;
		}

		internal void SetActiveSheet(int index)
		{
			this.SelectSheet(index);
		}

		internal void SetActiveSheetIndex(ushort index)
		{
			this.activeSheet = index;
		}

		/// <summary>
		/// Makes the sheet at index the active and only selected one.
		/// </summary>
		internal void SelectSheet(int index)
		{
			this.activeSheet = index;
			for (int i = 0; i < this.sheets.Count; i++)
			{
				this.GetSheet(i).SetBits9And10(i == index);
			}
		}

		internal int FirstVisibleIndex()
		{
			return this.firstVisibleSheet;
		}

		internal void SetFirstVisibleIndex(int index)
		{
			this.firstVisibleSheet = index;
		}

		internal void SetFirstVisibleSheet(ushort index)
		{
			this.firstVisibleSheet = index;
		}

		#endregion

		#region owner

		internal Metadata7.Workbook2 GetWorkbook()
		{
			return this.owner;
		}

		internal Metadata7.Workbook2 Owner()
		{
			return this.owner;
		}

		internal Metadata7.Workbook2 GetDocument()
		{
			return this.owner;
		}

		internal void MarkModified()
		{
			this.owner.MarkModified();
		}

		#endregion

		#region names and references

		internal Sheets.Names.NamedItemCollection GetNamedItems()
		{
			return this.names;
		}

		internal Sheets.Names.NamedItemCollection Names()
		{
			return this.names;
		}

		internal Sheets.Names.NamedItemCollection DefinedNames()
		{
			return this.names;
		}

		internal Sheets.Names.NamedItemCollection GetNames()
		{
			return this.names;
		}

		internal Sheets.Names.NamedItemCollection GetDefinedNames()
		{
			return this.names;
		}

		internal Sheets.Names.NamedItemCollection Records()
		{
			return this.names;
		}

		internal Sheets.Names.NamedItemCollection GetRecords()
		{
			return this.names;
		}

		internal Sheets.Names.NamedItemCollection GetNameTable()
		{
			return this.names;
		}

		internal Sheets.Names.NamedItemCollection GetNamedRecords()
		{
			return this.names;
		}

		/// <summary>
		/// Renames every defined name after a sheet was renamed.
		/// </summary>
		internal void RefreshNames()
		{
			this.names.RefreshItemNames(true);
		}

		/// <summary>
		/// The text of the defined name at this index.
		/// </summary>
		internal string GetName(short index)
		{
			return this.names.GetItemAt(index).GetSpeciesName();
		}

		internal string Get(int index)
		{
			return this.GetName((short)index);
		}

		/// <summary>
		/// The range a workbook-level defined name refers to, or null.
		/// </summary>
		internal Ranges2.Range2 GetRange(string name)
		{
			App.Records2.PokemonRecord record = this.names.GetItemByName(name);
			return record == null ? null : record.GetLocationRecord();
		}

		internal Ranges.RangeCollection ExternalSheets()
		{
			return this.externSheets;
		}

		internal Ranges.RangeCollection SheetReferences()
		{
			return this.externSheets;
		}

		internal Ranges.RangeCollection ExternSheets()
		{
			return this.externSheets;
		}

		internal Ranges.RangeCollection GetExternalReferences()
		{
			return this.externSheets;
		}

		internal Ranges.RangeCollection getNames()
		{
			return this.externSheets;
		}

		internal Ranges.RangeCollection GetExternSheets()
		{
			return this.externSheets;
		}

		internal Ranges.RangeCollection GetSheetReferences()
		{
			return this.externSheets;
		}

		internal bme.EntryList2 ExternalLinks()
		{
			return this.externalLinks;
		}

		internal bme.EntryList2 GetExternalLinks()
		{
			return this.externalLinks;
		}

		internal bme.EntryList2 GetLinks()
		{
			return this.externalLinks;
		}

		internal bme.EntryList2 getScripts()
		{
			return this.externalLinks;
		}

		internal void SetExternalLinks(bme.EntryList2 links)
		{
			this.externalLinks = links;
		}

		internal ushort InternalBookIndex()
		{
			return (ushort)this.selfLinkIndex;
		}

		internal int GetBookIndex()
		{
			return this.selfLinkIndex;
		}

		internal int GetOwnBookIndex()
		{
			return this.selfLinkIndex;
		}

		internal int GetWorkbookIndex()
		{
			return this.selfLinkIndex;
		}

		internal void SetSelfLinkIndex(int index)
		{
			this.selfLinkIndex = index;
		}

		/// <summary>
		/// Adds the link entry for this book itself and makes it the self link.
		/// </summary>
		internal void AddInternalReference()
		{
			if (this.externalLinks == null)
			{
				this.externalLinks = new bme.EntryList2();
			}
			Links2.LinkTarget link = new Links2.LinkTarget(bvo.NameScope.Internal);
			this.selfLinkIndex = this.externalLinks.Count;
			this.externalLinks.AddLink(link);
		}

		#endregion

		#region styles, fonts, formats, palette

		internal Workbook.CellList Styles()
		{
			return this.styles;
		}

		internal Workbook.CellList GetStyles()
		{
			return this.styles;
		}

		internal Formatting3.CellStyle GetStyle(int index)
		{
			return this.styles[index];
		}

		/// <summary>
		/// The default cell style (index 15).
		/// </summary>
		internal Formatting3.CellStyle GetDefaultStyle()
		{
			return this.styles[15];
		}

		internal int GetDefaultStyleIndex()
		{
			return 15;
		}

		/// <summary>
		/// The index of a cell style equal to this one; a copy is added when there is none.
		/// </summary>
		internal int AddStyle(Formatting3.CellStyle style)
		{
			int index = this.styles.LastIndexOfMatch(style);
			if (index != -1)
			{
				return index;
			}
			Formatting3.CellStyle copy = new Formatting3.CellStyle(this);
			copy.CopyFrom(style);
			return this.styles.Append(copy);
		}

		/// <summary>
		/// Adds or replaces a named style.
		/// </summary>
		internal int AddNamedStyle(Formatting3.CellStyle style)
		{
			int index = this.styles.InsertOrReplace(style);
			this.Register(style);
			return index;
		}

		internal void AddOrReplaceNamedStyle(Formatting3.CellStyle style)
		{
			this.AddNamedStyle(style);
		}

		/// <summary>
		/// Registers the font of a rich-text run with the book's fonts: the font takes the record
		/// index of the equal font (added when there is none).
		/// </summary>
		internal void RegisterFont(App.Formatting2.CellFormat font)
		{
			font.SetSourceIndex(this.AddFont(font));
		}

		internal Workbook2 StyleNames()
		{
			return this;
		}

		/// <summary>
		/// Keeps a named style's name in the style table's parent entries: a named style whose
		/// name is already there replaces nothing, so the first one read wins.
		/// </summary>
		internal void Register(Formatting3.CellStyle style)
		{
			if (style.StyleName() == null || style.StyleName() == "")
			{
				return;
			}
			if (this.styles.FindByKey(style.StyleName()) == null)
			{
				this.styles.AddIfAbsent(style);
			}
		}

		/// <summary>
		/// Completes the styles once the fonts, formats and styles of a file are read: each
		/// style takes the font its font index names and the text of its custom number format,
		/// and a parent index past the end of the table falls back to the Normal style (0).
		/// </summary>
		internal void ResolveStyles()
		{
			for (int i = 0; i < this.styles.Count; i++)
			{
				Formatting3.CellStyle style = this.styles[i];
				style.Properties().CopyFrom(this.GetFormat(style.Properties().GetSourceIndex()));
				Network.Text.TextPacket format = this.FindNumberFormat(style.NumberFormatIndex());
				if (format != null)
				{
					string text = format.Text();
					style.SetCustomNumberFormat(style.NumberFormatIndex(), text, App.Formatting4.NumberFormatter.IsDateFormat(text));
				}
				if (style.ParentIndex() != 0xfff && style.ParentIndex() >= this.styles.Count)
				{
					style.SetParentIndex(0);
				}
			}
		}

		/// <summary>
		/// Two books share style indices when they are the same book or their style tables hold
		/// the same number of equal styles.
		/// </summary>
		internal bool IsCompatibleWith(Workbook2 other)
		{
			if (other == this)
			{
				return true;
			}
			if (other.styles.Count != this.styles.Count)
			{
				return false;
			}
			for (int i = 0; i < this.styles.Count; i++)
			{
				if (!this.styles[i].IsEquivalentTo(other.styles[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The globals records kept from the file this book was read from, written back as they
		/// are when it is saved as BIFF; null when none are kept.
		/// </summary>
		internal KeptRecords GetKeptRecords()
		{
			return this.keptRecords;
		}

		internal ArrayList Fonts()
		{
			return this.fonts;
		}

		internal ArrayList GetFormats()
		{
			return this.fonts;
		}

		internal ArrayList GetCellFormats()
		{
			return this.fonts;
		}

		/// <summary>
		/// The default font (the first one).
		/// </summary>
		internal App.Formatting2.CellFormat GetDefaultFont()
		{
			return (App.Formatting2.CellFormat)this.fonts[0];
		}

		/// <summary>
		/// The font with this record index. Record index 4 is never used, so the fonts after
		/// the fourth carry their list position plus one.
		/// </summary>
		internal App.Formatting2.CellFormat GetFormat(int index)
		{
			for (int i = 0; i < this.fonts.Count; i++)
			{
				App.Formatting2.CellFormat font = (App.Formatting2.CellFormat)this.fonts[i];
				if (font.GetSourceIndex() == index)
				{
					return font;
				}
			}
			return index < this.fonts.Count ? (App.Formatting2.CellFormat)this.fonts[index] : this.GetDefaultFont();
		}

		internal App.Formatting2.CellFormat GetFont(int index)
		{
			return this.GetFormat(index);
		}

		/// <summary>
		/// The record index of a font equal to this one; a copy is added when there is none.
		/// </summary>
		internal int AddFont(App.Formatting2.CellFormat font)
		{
			for (int i = 0; i < this.fonts.Count; i++)
			{
				App.Formatting2.CellFormat existing = (App.Formatting2.CellFormat)this.fonts[i];
				if (existing.EqualsBasic(font))
				{
					return existing.GetSourceIndex();
				}
			}
			App.Formatting2.CellFormat copy = new App.Formatting2.CellFormat(this, null);
			copy.CopyFrom(font);
			copy.SetSourceIndex(this.fonts.Count > 3 ? this.fonts.Count + 1 : this.fonts.Count);
			this.fonts.Add(copy);
			return copy.GetSourceIndex();
		}

		internal int AddFormat(App.Formatting2.CellFormat font)
		{
			return this.AddFont(font);
		}

		internal ArrayList NumberFormats()
		{
			return this.numberFormats;
		}

		internal ArrayList GetTextEntries()
		{
			return this.numberFormats;
		}

		/// <summary>
		/// The number format record with this format id, or null.
		/// </summary>
		internal Network.Text.TextPacket FindNumberFormat(int formatId)
		{
			for (int i = 0; i < this.numberFormats.Count; i++)
			{
				Network.Text.TextPacket packet = (Network.Text.TextPacket)this.numberFormats[i];
				if (packet.Id() == formatId)
				{
					return packet;
				}
			}
			return null;
		}

		internal ushort MaxFormatId()
		{
			return this.maxFormatId;
		}

		internal void SetMaxFormatId(ushort id)
		{
			this.maxFormatId = id;
		}

		/// <summary>
		/// The index of the number format with this format string, added under the next free
		/// id when no record has it.
		/// </summary>
		internal int AddNumberFormat(string format)
		{
			// The built-in formats come first: ids below 164 whose text the locale gives.
			Formatting4.LocaleFormatter locale = this.owner.GetSettings().GetNumberFormats();
			for (int id = 0; id < 164; id++)
			{
				if (this.FindNumberFormat(id) == null && locale.GetFormatString(id) == format)
				{
					return id;
				}
			}
			for (int i = 0; i < this.numberFormats.Count; i++)
			{
				Network.Text.TextPacket packet = (Network.Text.TextPacket)this.numberFormats[i];
				if (packet.Text() == format)
				{
					return packet.Id();
				}
			}
			// Custom formats start at 164.
			if (this.maxFormatId < 164)
			{
				this.maxFormatId = 163;
			}
			this.maxFormatId++;
			Network.Text.TextPacket added = new Network.Text.TextPacket();
			added.Write(format, this.maxFormatId);
			this.numberFormats.Add(added);
			return this.maxFormatId;
		}

		/// <summary>
		/// The differential formats (conditional formats and table styles refer to them).
		/// </summary>
		internal ata.CellFormatList GetDifferentialFormats()
		{
			if (this.differentialFormats == null)
			{
				this.differentialFormats = new ata.CellFormatList();
			}
			return this.differentialFormats;
		}

		/// <summary>
		/// The table styles, created on first use.
		/// </summary>
		internal zp.AttributeList GetOwner()
		{
			if (this.tableStyles == null)
			{
				this.tableStyles = new zp.AttributeList(this);
			}
			return this.tableStyles;
		}

		internal zp.AttributeList GetAttributes()
		{
			return this.tableStyles;
		}

		internal zp.AttributeList GetContext()
		{
			return this.GetOwner();
		}

		internal zp.AttributeList GetStyleTable()
		{
			return this.GetOwner();
		}

		internal zp.AttributeList GetCommon()
		{
			return this.GetOwner();
		}

		internal Colors3.ColorPalette GetPalette()
		{
			return this.palette;
		}

		internal Colors3.ColorPalette Palette()
		{
			return this.palette;
		}

		#endregion

		#region strings, pairs, tables, properties

		internal Streams3.CellSink SharedStringTable
		{
			get { return this.sharedStrings; }
		}

		internal Streams3.CellSink SharedStrings
		{
			get { return this.sharedStrings; }
		}

		internal Streams3.CellSink Defaults
		{
			get { return this.sharedStrings; }
		}

		internal Streams3.CellSink Sink
		{
			get { return this.sharedStrings; }
		}

		internal PairLists2.NamePairCollection GetNamePairs()
		{
			if (this.namePairs == null)
			{
				this.namePairs = new PairLists2.NamePairCollection();
			}
			return this.namePairs;
		}

		/// <summary>
		/// The pivot caches of the book; null until the first one is made through GetPivotCaches.
		/// </summary>
		internal App.Entries.EntryList2 PivotCachesOrNull()
		{
			return this.pivotCaches;
		}

		/// <summary>
		/// The pivot caches, created on first use.
		/// </summary>
		internal App.Entries.EntryList2 GetPivotCaches()
		{
			if (this.pivotCaches == null)
			{
				this.pivotCaches = new App.Entries.EntryList2(this);
			}
			return this.pivotCaches;
		}

		/// <summary>
		/// The object the formulas being built or evaluated belong to (a pivot cache, an array
		/// formula or a measure), or null for plain cell formulas.
		/// </summary>
		internal object GetCalculationSource()
		{
			return this.calculationSource;
		}

		internal void SetCalculationSource(object source)
		{
			this.calculationSource = source;
		}

		internal App.Pages.Model.PageCollection GetPages()
		{
			if (this.pages == null)
			{
				this.pages = new App.Pages.Model.PageCollection();
			}
			return this.pages;
		}

		/// <summary>
		/// The summary property set; null until read or created through GetSummary.
		/// </summary>
		internal Metadata3.PropertyBag SummaryPropertiesOrNull()
		{
			return this.summaryProperties;
		}

		/// <summary>
		/// The custom property set; null until read or created through GetCustomProperties.
		/// </summary>
		internal Binding.ParameterSet CustomPropertiesOrNull()
		{
			return this.customProperties;
		}

		internal Metadata3.PropertyBag GetSummary()
		{
			if (this.summaryProperties == null)
			{
				this.summaryProperties = new Metadata3.PropertyBag();
			}
			return this.summaryProperties;
		}

		internal Metadata3.PropertyBag GetProperties()
		{
			return this.GetSummary();
		}

		internal Metadata3.PropertyBag BuiltInProperties()
		{
			return this.GetSummary();
		}

		internal Binding.ParameterSet GetCustomProperties()
		{
			if (this.customProperties == null)
			{
				this.customProperties = new Binding.ParameterSet(this);
			}
			return this.customProperties;
		}

		internal Binding.ParameterSet GetDocumentProperties()
		{
			return this.GetCustomProperties();
		}

		internal Binding.ParameterSet CustomProperties()
		{
			return this.GetCustomProperties();
		}

		/// <summary>
		/// The last author, written into new comments.
		/// </summary>
		internal string GetLastAuthor()
		{
			return this.lastAuthor;
		}

		internal void SetLastAuthor(string author)
		{
			this.lastAuthor = author;
		}

		/// <summary>
		/// The code name of the book, or null.
		/// </summary>
		internal string GetCodeName()
		{
			return this.codeName;
		}

		/// <summary>
		/// The custom views kept as their raw records, or null.
		/// </summary>
		internal ArrayList GetCustomViews()
		{
			return this.customViews;
		}

		/// <summary>
		/// Formulas may use natural language labels.
		/// </summary>
		internal bool UsesNaturalLanguageFormulas()
		{
			return this.naturalLanguageFormulas;
		}

		/// <summary>
		/// Two flags of the workbook properties: a backup is made on save, and the pivot field
		/// list is hidden.
		/// </summary>
		internal void SetBackupOnSave(bool b)
		{
			this.backupOnSave = b;
		}

		internal bool IsBackupOnSave()
		{
			return this.backupOnSave;
		}

		internal void SetPivotFieldListHidden(bool b)
		{
			this.hidePivotFieldList = b;
		}

		internal bool IsPivotFieldListHidden()
		{
			return this.hidePivotFieldList;
		}

		/// <summary>
		/// The book options word (whether values of external links are saved).
		/// </summary>
		internal ushort GetBookOptions()
		{
			return this.bookOptions;
		}

		/// <summary>
		/// The protection state as flags: 1 windows, 2 structure, 4 a password.
		/// </summary>
		internal int GetStateFlags()
		{
			return (this.protectWindows ? 1 : 0) | (this.protectStructure ? 2 : 0) | (this.passwordHash != 0 ? 4 : 0);
		}

		/// <summary>
		/// The table (list object) with this name on any sheet, compared without case, or null.
		/// </summary>
		internal Owners.ActionKey FindTable(string name)
		{
			for (int i = 0; i < this.sheets.Count; i++)
			{
				cdj.ConditionList tables = this.GetSheet(i).EnsureOutline();
				for (int j = 0; j < tables.Count; j++)
				{
					Owners.ActionKey table = tables.GetAt(j);
					if (string.Compare(table.GetName(), name, StringComparison.OrdinalIgnoreCase) == 0)
					{
						return table;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The defined names serve as the map from an id to the cell it names.
		/// </summary>
		internal Workbook2 GetDefinitionMap()
		{
			return this;
		}

		/// <summary>
		/// A name with this text exists in the given scope (0 for the book, n for sheet n - 1).
		/// </summary>
		internal bool Contains(int scope, string name)
		{
			return this.names.FindIndex(name, scope - 1, true) != -1;
		}

		/// <summary>
		/// The first cell of the range a book-level name refers to, or -1 and -1.
		/// </summary>
		internal void GetIndices(string name, out int row, out int column)
		{
			Ranges2.Range2 range = this.GetRange(name);
			if (range == null)
			{
				row = -1;
				column = -1;
				return;
			}
			row = range.Row;
			column = range.Column;
		}

		/// <summary>
		/// True when the formula bytes (a two-byte length, then the tokens) start with a token of
		/// this type; type 1 is the exp token of a cell in a shared or array formula.
		/// </summary>
		internal bool Contains(int tokenType, byte[] tokens)
		{
			return tokens != null && tokens.Length > 2 && tokens[2] == tokenType;
		}

		/// <summary>
		/// The row and column an exp token points at: the cell holding the shared or array formula.
		/// </summary>
		internal void GetIndices(byte[] tokens, out int row, out int column)
		{
			row = BitConverter.ToUInt16(tokens, 3);
			column = tokens.Length >= 7 ? BitConverter.ToUInt16(tokens, 5) : tokens[5];
		}

		/// <summary>
		/// The facade answers for the file the book came from.
		/// </summary>
		internal Metadata7.Workbook2 getConnectionManager()
		{
			return this.owner;
		}

		#endregion

		#region formulas and calculation

		internal FormulaEvaluation.CellFormulaService GetFormulaService()
		{
			if (this.formulaService == null)
			{
				this.formulaService = new FormulaEvaluation.CellFormulaService(this);
			}
			return this.formulaService;
		}

		internal FormulaEvaluation.CellFormulaService FormulaService()
		{
			return this.GetFormulaService();
		}

		internal App.Caching.Formats.PageWriterRouter GetFormulaParser()
		{
			return this.GetFormulaWriter();
		}

		internal App.Caching.Formats.PageWriterRouter GetFormulaReader()
		{
			return this.GetFormulaWriter();
		}

		internal App.Caching.Formats.PageWriterRouter GetFormulaDecoder()
		{
			return this.GetFormulaWriter();
		}

		/// <summary>
		/// The text renderer of the book's formulas, created on first use.
		/// </summary>
		internal Rendering11.TextRenderer GetTextRenderer()
		{
			if (this.textRenderer == null)
			{
				this.textRenderer = new Rendering11.TextRenderer(this);
			}
			return this.textRenderer;
		}

		/// <summary>
		/// The writer that turns formula bytes into text for the book, created on first use.
		/// </summary>
		private App.Caching.Formats.PageWriterRouter GetFormulaWriter()
		{
			if (this.formulaWriter == null)
			{
				this.formulaWriter = new App.Caching.Formats.PageWriterRouter(this);
			}
			return this.formulaWriter;
		}

		internal FormulaEvaluation.CellFormulaService GetParser()
		{
			return this.GetFormulaService();
		}

		/// <summary>
		/// Counts the changes that invalidate cached results; a cached range compares its own
		/// version with this.
		/// </summary>
		internal int GetVersion()
		{
			return this.version;
		}

		/// <summary>
		/// Cells whose formulas must be evaluated on every calculation.
		/// </summary>
		internal void RegisterVolatile(Evaluation2.Cell cell)
		{
			if (!this.volatileCells.Contains(cell))
			{
				this.volatileCells.Add(cell);
			}
		}

		internal void Register(Evaluation2.Cell cell)
		{
			this.RegisterVolatile(cell);
		}

		/// <summary>
		/// Records that the formula in cell depends on an area of sheet.
		/// </summary>
		internal void AddRangeDependency(Evaluation2.Cell cell, Spreadsheet3.Sheet sheet, int firstColumn, int firstRow, int lastColumn, int lastRow)
		{
			Geometry3.Extent area = default(Geometry3.Extent);
			area.RowStart = firstRow;
			area.RowEnd = lastRow;
			area.ColumnStart = firstColumn;
			area.ColumnEnd = lastColumn;
			ArrayList dependents = (ArrayList)this.rangeDependencies[area];
			if (dependents == null)
			{
				dependents = new ArrayList();
				this.rangeDependencies[area] = dependents;
			}
			if (!dependents.Contains(cell))
			{
				dependents.Add(cell);
			}
		}

		internal void RegisterRange(Evaluation2.Cell cell, Spreadsheet3.Sheet sheet, int firstColumn, int firstRow, int lastColumn, int lastRow)
		{
			this.AddRangeDependency(cell, sheet, firstColumn, firstRow, lastColumn, lastRow);
		}


		internal EngineRouter.EngineWrapper GetCalculationEngine()
		{
			if (this.engine == null)
			{
				this.engine = new EngineRouter.EngineWrapper(this.owner);
			}
			return this.engine;
		}

		internal Hashtable GetCache()
		{
			return this.formulaCache;
		}

		/// <summary>
		/// Text in a formula counts as zero when the settings say so.
		/// </summary>
		internal bool IsTextTreatedAsZero()
		{
			return this.owner.GetSettings().IsTextTreatedAsZero();
		}

		#endregion

		#region workbook as its own trackers

		// The readable parts of the sheet code ask the book for a guard, a change tracker, a
		// calculation chain, a formula tracker, range listeners and an update tracker; the book
		// plays each of these roles itself.

		internal Workbook2 GetChangeTracker()
		{
			return this;
		}

		internal Workbook2 GetCalculationChain()
		{
			return this;
		}

		internal Workbook2 GetFormulaTracker()
		{
			return this;
		}

		internal Workbook2 GetRangeListeners()
		{
			return this;
		}

		internal Workbook2 GetUpdateTracker()
		{
			return this;
		}

		internal Workbook2 Calculation
		{
			get { return this; }
		}

		internal Workbook2 GetFormulaContext()
		{
			return this;
		}

		internal Workbook2 Formulas()
		{
			return this;
		}

		internal Workbook2 GetGuard()
		{
			return this;
		}

		/// <summary>
		/// The calculation and window settings of the book.
		/// </summary>
		internal apt.CalcContext GetSettings()
		{
			return this.owner.GetSettings();
		}

		/// <summary>
		/// A protected structure allows no change to the sheets.
		/// </summary>
		internal void EnsureEditable()
		{
			if (this.protectStructure && !this.loading)
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidOperation, string.Empty);
			}
		}

		internal void MarkChanged()
		{
			this.version++;
			this.formulaCache.Clear();
			this.owner.MarkModified();
		}

		/// <summary>
		/// Cached values go once a sheet changed shape.
		/// </summary>
		internal void Invalidate(int activeSheet, int sheetIndex)
		{
			this.version++;
			this.formulaCache.Clear();
		}

		internal void Invalidate(Workbook2 context, int sheetIndex)
		{
			this.version++;
			this.formulaCache.Clear();
		}

		internal void Reset(apt.CalcContext settings, int sheetIndex)
		{
			settings.Reset();
			this.formulaCache.Clear();
		}

		/// <summary>
		/// Passes a shift of cells on one sheet to the defined names of every sheet.
		/// </summary>
		internal void OnRangeShifted(Spreadsheet3.Sheet sheet, Geometry3.Extent range, int count, acx.BoundsSource shiftType)
		{
			this.names.RenderItems(sheet, range, count, shiftType);
			this.formulaCache.Clear();
		}

		/// <summary>
		/// While an update runs (the depth is above 0) changes are not reported to the owner.
		/// </summary>
		internal void BeginUpdate()
		{
			this.updateDepth++;
		}

		internal void EndUpdate()
		{
			if (this.updateDepth > 0)
			{
				this.updateDepth--;
			}
		}

		internal bool IsUpdating()
		{
			return this.updateDepth > 0;
		}

		/// <summary>
		/// Loading starts: checks that need a finished book are held back until Complete.
		/// </summary>
		internal void BeginLoad()
		{
			this.loading = true;
		}

		internal void Complete()
		{
			this.loading = false;
			this.formulaCache.Clear();
		}

		/// <summary>
		/// Points the extern-sheet entries' link indices at the links just read.
		/// </summary>
		internal void BindExternalLinks(bme.EntryList2 links)
		{
			this.externalLinks = links;
		}

		/// <summary>
		/// Refreshes the book before it is written: cached values go and the sheet positions are
		/// renumbered.
		/// </summary>
		internal void Refresh()
		{
			this.Renumber();
			this.formulaCache.Clear();
		}

		internal void PrepareForSave()
		{
			this.Refresh();
		}

		internal void PrepareForWrite()
		{
			this.Refresh();
		}

		internal void Reset()
		{
			this.ResetContent();
		}

		/// <summary>
		/// Gets the book ready for an export: the positions are renumbered, the active and first
		/// visible sheet are brought inside the sheet list, and cached values go.
		/// </summary>
		internal void PrepareForExport()
		{
			this.Refresh();
			if (this.activeSheet >= this.sheets.Count)
			{
				this.activeSheet = 0;
			}
			if (this.firstVisibleSheet >= this.sheets.Count)
			{
				this.firstVisibleSheet = 0;
			}
		}

		#endregion

		#region metrics

		internal int GetCharWidth()
		{
			return this.digitWidth;
		}

		internal int GetDigitWidth()
		{
			return this.digitWidth;
		}

		internal int GetDefaultCharWidth()
		{
			return this.digitWidth;
		}

		internal int MaxDigitWidth()
		{
			return this.digitWidth;
		}

		internal int DefaultCharWidth()
		{
			return this.digitWidth;
		}

		internal int CellPadding()
		{
			return this.cellPadding;
		}

		internal int GetCellPadding()
		{
			return this.cellPadding;
		}

		internal int GetDigitPadding()
		{
			return this.cellPadding;
		}

		internal int GetExtraSpacing()
		{
			return this.cellPadding;
		}

		internal int GetPaddingRatio()
		{
			return this.paddingFactor;
		}

		internal int GetPaddingFactor()
		{
			return this.paddingFactor;
		}

		internal int GetDpi()
		{
			return this.dpi;
		}

		internal int GetDpiX()
		{
			return this.dpi;
		}

		internal int GetDpiY()
		{
			return this.dpi;
		}

		internal float GetDpiAsFloat()
		{
			return this.dpi;
		}

		/// <summary>
		/// Takes the digit width from the default font: 7 pixels at 11 points, in proportion for
		/// other sizes, and never below 1.
		/// </summary>
		internal void UpdateDigitWidth()
		{
			double size = this.GetDefaultFont().GetFontSize();
			if (size > 0)
			{
				this.digitWidth = Math.Max(1, (int)(size * 7.0 / 11.0 + 0.5));
			}
		}

		internal double GetScreenDpi()
		{
			return this.dpi;
		}

		#endregion

		#region protection and window

		/// <summary>
		/// The book has protection records to write.
		/// </summary>
		internal bool HasProtection()
		{
			return this.protectWindows || this.protectStructure || this.passwordHash != 0;
		}

		internal bool IsWindowsProtected()
		{
			return this.protectWindows;
		}

		internal void SetWindowsProtected(bool b)
		{
			this.protectWindows = b;
		}

		internal bool IsStructureProtected()
		{
			return this.protectStructure;
		}

		internal void SetStructureProtected(bool b)
		{
			this.protectStructure = b;
		}

		internal ushort GetPasswordHash()
		{
			return this.passwordHash;
		}

		internal void SetPasswordHash(ushort value)
		{
			this.passwordHash = value;
		}

		/// <summary>
		/// The OLE size range (the cells shown when the book is embedded, an Extent), or null when none was read.
		/// </summary>
		internal object GetOleSize()
		{
			return this.windowBounds;
		}

		internal void SetOleSize(Geometry3.Extent bounds)
		{
			this.windowBounds = bounds;
		}

		internal ln.Encryption2 GetEncryption()
		{
			return this.encryption;
		}

		internal void SetEncryption(ln.Encryption2 value)
		{
			this.encryption = value;
		}

		internal Network.Encryption.PacketCipher GetRecordCipher()
		{
			return this.recordCipher;
		}

		internal void SetRecordCipher(Network.Encryption.PacketCipher value)
		{
			this.recordCipher = value;
		}

		#endregion

		#region format

		internal cnu.AlgorithmKind GetAlgorithmKind()
		{
			return this.algorithm;
		}

		internal cnu.AlgorithmKind EncryptionInfo()
		{
			return this.algorithm;
		}

		internal void SetAlgorithmKind(cnu.AlgorithmKind value)
		{
			this.algorithm = value;
		}

		#endregion

		#region compound file

		/// <summary>
		/// The root of a new .xls file: an empty storage with the workbook class id. Each call
		/// gives a new folder, so saves never share one.
		/// </summary>
		internal static Folders.Folder NewRootFolder
		{
			get
			{
				Folders.Folder root = new Folders.Folder();
				root.Id = WorkbookClassId;
				return root;
			}
		}

		internal static Folders.Folder Template
		{
			get { return NewRootFolder; }
		}

		/// <summary>
		/// The compound file kept for saving, or null before the first save of a new book.
		/// </summary>
		internal Archive2.CompoundFile2 GetCompoundFile()
		{
			return this.compoundFile;
		}

		internal void SetCompoundFile(Archive2.CompoundFile2 file)
		{
			this.compoundFile = file;
		}

		internal System.IO.Stream GetStream()
		{
			return this.sourceStream;
		}

		internal void SetSourceStream(System.IO.Stream stream)
		{
			this.sourceStream = stream;
		}

		/// <summary>
		/// Set once the source stream's storage has been attached to the compound file.
		/// </summary>
		internal void SetSourceAttached(bool value)
		{
			this.sourceAttached = value;
		}

		internal bool IsSourceAttached()
		{
			return this.sourceAttached;
		}

		/// <summary>
		/// The book keeps its source storage (macros and other parts) to write back.
		/// </summary>
		internal bool HasSourceStorage()
		{
			return this.sourceAttached;
		}

		#endregion

		#region drawings

		internal bgk.BlockOwner DrawingGroup()
		{
			return this.drawingGroup;
		}

		internal void SetDrawingGroup(bgk.BlockOwner value)
		{
			this.drawingGroup = value;
		}

		#endregion

		/// <summary>
		/// Empties the book: no sheets, no names or links, and the default fonts and styles.
		/// </summary>
		internal void ResetContent()
		{
			this.sheets.Clear();
			this.names = new Sheets.Names.NamedItemCollection(this);
			this.externSheets = new Ranges.RangeCollection();
			this.externalLinks = null;
			this.selfLinkIndex = 0;
			this.fonts = new ArrayList();
			this.numberFormats = new ArrayList();
			this.maxFormatId = 0;
			this.differentialFormats = null;
			this.tableStyles = null;
			this.palette = new Colors3.ColorPalette();
			this.sharedStrings = new Streams3.CellSink();
			this.formulaCache = new Hashtable();
			this.volatileCells = new ArrayList();
			this.rangeDependencies = new Hashtable();
			this.calculationSource = null;
			this.pivotCaches = null;
			this.drawingGroup = null;
			this.encryption = null;
			this.recordCipher = null;
			this.activeSheet = 0;
			this.firstVisibleSheet = 0;
			this.protectWindows = false;
			this.protectStructure = false;
			this.passwordHash = 0;
			this.windowBounds = null;
			this.styles = new Workbook.CellList(this);
			this.styles.InitializeDefaults();
		}
	}
}
