/*
 * Holds pivot-style source data in memory and turns it into binary records. Each source name goes
 * through ResolveReference and CreateInputCell to become a ColumnDescriptor with a resolved range.
 * Then, depending on Kind, BuildFromInputs turns consolidation ranges into grid rows, or the one-
 * and two-variable setups size the grid from a single range. Fields live in Headers as CellData
 * entries whose sharedItems lists hold each distinct value once, and most Results cells store
 * indexes into those lists. InputValues and InputIndexes, loaded by LoadInputTables, must be in
 * place before BuildFromInputs reads them, and ToBytes allocates exactly GetRecordSize bytes, so
 * the size methods and the Write methods must agree byte for byte.
 */
using hn = Codes3;
using bap = Errors2;
using bk = Cells4;
using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace Spreadsheet
{
	/// <summary>
	/// Represents a pivot cache in memory.
	/// </summary>
	internal class DataTable2
	{
		// object model fields
		internal App.Entries.EntryList2 Host;			// Workbook this PivotCache object belongs to.

		// file format fields
		internal che.BitDepth Kind;			// Type of cache data.  Can be Worksheet, Consolidation or External.
		/// <summary>
		/// The Worksheet setup writes slot 0 only, while the consolidation and name paths fill one
		/// slot per source name.
		/// </summary>
		internal tp.ColumnDescriptor[] InputCells;		// Worksheet information (if worksheet cache or local consolidate cache).
		/// <summary>
		/// A bit field read through HasFlag and changed through SetFlag; the value 4 is the
		/// row-input bit.
		/// </summary>
		internal ushort Flags;			// Misc flags.
		internal int Tag;			// The number of fields that are sources from a range reference (regardless of whether the field actually is used in a field item). 
		/// <summary>
		/// Grid whose rows are object arrays with one slot per column, filled by BuildFromInputs
		/// and SetTwoVariableInput.
		/// </summary>
		internal Data.Grid.RecordGrid	Results;			// Raw data block.
		internal int Index;			// Number of elements in the intersection of the local consolidation data sources.  Not supported (but used internally) for external consolidation data options.
		internal int Columns;			// Number of columns (fields).
		/// <summary>
		/// Set to Columns by BuildFromInputs, to the range height plus the carried-over calculated
		/// fields by the variable-input setups, and raised by one in AddHeader.
		/// </summary>
		internal int CellCount;			// Number of records (items).
		/// <summary>
		/// In BuildFromInputs this is the sum over sources of (width-1)*(height-1); in the
		/// variable-input setups it is the range width minus one.
		/// </summary>
		internal int RowCount;			// Number of record rows.
		/// <summary>
		/// Per label field, the label texts with nulls removed by LoadInputTables; with
		/// TwoDimensional, BuildFromInputs replaces this with one field of generated labels.
		/// </summary>
		internal string[][] InputValues;		// Unique text in each field (shared item table).
		/// <summary>
		/// Indexed first by source and then by label field. LoadInputTables turns out-of-range
		/// entries into -1, and BuildFromInputs maps -1 to the last shared item of that field.
		/// </summary>
		internal int[][] InputIndexes;		// Indices into InputValues - relates shared items back to refs in worksheet, may also contain boolean indices (-1).
		internal bool TwoDimensional;			// For worksheet caches and local consolidations, specifies whether the labels needed to be auto-generated for the fields.
		internal int Row;			// Index into the pivot cache records file.
		internal System.Collections.ArrayList Headers;	// The normal fields as an array.
		/// <summary>
		/// Headers as they were before a variable-input setup replaced them; SetTwoVariableInput
		/// takes custom items and grouping from the entry at the same position.
		/// </summary>
		internal System.Collections.ArrayList PreviousHeaders;
		internal System.DateTime Timestamp;		// If a query table, specifies the refreshed date.
		internal Spreadsheet3.Sheet Sheet;	// Sheet structure belongs to
		internal int Phase;		// Pivot table index
		internal App.Collections4.FormulaList Names;
		internal string RowName;
		internal string ColumnName;
		internal int Marker;
		/// <summary>
		/// When set, WriteRecord writes these buffers unchanged instead of building records, and
		/// CopyFrom checks this before anything else.
		/// </summary>
		internal System.Collections.ArrayList SavedRecords;
		/// <summary>
		/// Frames written after the main buffer by WriteRecord; while it is empty,
		/// WriteStateElements is called instead.
		/// </summary>
		internal Records5.RecordList Writer;
		internal int Cursor = -1;

		internal System.Collections.Hashtable Lookup;
		internal string Formula;
		/// <summary>
		/// Set by CopyFrom when the source was external; such a copy shares loader state with the
		/// source workbook and gets no fields or grid.
		/// </summary>
		internal bool IsExternal = false;
		internal string Caption;
		/// <summary>
		/// When set, WriteRecords writes these buffers in place of the generated field and data
		/// records.
		/// </summary>
		internal System.Collections.ArrayList RawRecords;

		internal string Prefix;
		/// <summary>
		/// The last entry of Headers as taken by the latest FindHeader; GetHeaderText reads its
		/// referredFields and returns empty text while this is null.
		/// </summary>
		internal zj.CellData CurrentHeader;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataTable2"/> class.
		/// </summary>
		internal DataTable2(App.Entries.EntryList2 @as, int bg, Spreadsheet3.Sheet by)
		{
			// The two labels and the marker are fixed at construction, and the row index and sheet
			// are stored before Writer receives this object.
			RowName = Config2.FeatureFlags.atbh(90974);
			ColumnName = Config2.FeatureFlags.atbh(90990);
			Marker = 2730;
			Host = @as;
			Row = bg;
			Sheet = by;
			Timestamp = new DateTime();
			Writer = new Records5.RecordList();
			// Registers a state record for this cache, so WriteRecord writes Writer's frames
			// rather than calling WriteStateElements.
			Writer.AddStateRecord(this);
		}

		/// <summary>
		/// A cache of the given kind over the named sources: the label tables come from the
		/// routes when there are any, and the fields are built as CopyFrom builds them per kind.
		/// </summary>
		internal DataTable2(App.Entries.EntryList2 @as, che.BitDepth bg, string[] by, Holders.RouteTable @do, bool ie, int @if, Spreadsheet3.Sheet @in)
			: this(@as, @if, @in)
		{
			// Kind must be set before the switch below, and InputCells sized to the name count,
			// because every builder indexes into it.
			Kind = bg;
			TwoDimensional = ie;
			InputCells = new tp.ColumnDescriptor[by.Length];
			// The label tables are loaded first because BuildFromInputs reads InputValues and
			// InputIndexes to create its label fields.
			if (@do != null)
				LoadInputTables(@do);

			switch (Kind)
			{
				case che.BitDepth.Consolidation:
					BuildFromInputs(by);
					break;

				case che.BitDepth.Worksheet:
					// Each call writes slot 0 and replaces Headers, so the descriptor left in slot
					// 0 comes from the last name.
					for (int @is = 0; @is < by.Length; @is++)
						SetOneVariableInput(by[@is]);
					break;

				default:
					// A cache over names keeps one input cell per name, which IndexOfEntry
					// compares with the names asked for.
					for (int @is = 0; @is < by.Length; @is++)
						InputCells[@is] = CreateInputCell(by[@is]);
					break;
			}
		}

		/// <summary>
		/// Bare cache with only the host, labels, marker, timestamp and a new Writer; unlike the
		/// first constructor it adds no state record, and Row and Sheet keep their defaults.
		/// </summary>
		internal DataTable2(App.Entries.EntryList2 @as)
		{
			RowName = Config2.FeatureFlags.atbh(90996);
			ColumnName = Config2.FeatureFlags.atbh(91012);
			Marker = 2730;
			Host = @as;
			Timestamp = new DateTime();
			Writer = new Records5.RecordList();
		}

		internal void CopyFrom(DataTable2 @as)
		{
			if (Config2.FeatureFlags.atbg(2400))
			{
				if (@as.SavedRecords != null)
				{
					// The list is new, but the byte arrays in it are the same objects the source
					// holds.
					SavedRecords = new ArrayList();
					for (int bg = 0; bg < @as.SavedRecords.Count; bg++)
						SavedRecords.Add(@as.SavedRecords[bg]);

					// A compound file is created on demand so that the folder lookup below has a
					// root to search.
					if (Host.Owner.GetCompoundFile() == null)
						Host.Owner.SetCompoundFile(new Archive2.CompoundFile2(afe.Workbook2.NewRootFolder));

					Folders.Folder by = Host.Owner.GetCompoundFile().Root.GetFolder(Config2.FeatureFlags.atbh(91018));
					if (by == null)
					{
						by = new Folders.Folder(new Guid(Config2.FeatureFlags.atbh(91042)));
						Host.Owner.GetCompoundFile().Root.AddFolder(Config2.FeatureFlags.atbh(91118), by);
					}

					// Streams are keyed by the row index formatted with FormatIntWide: the source
					// stream is read under @as.Row and stored under this cache's Row.
					string @do = Formatting2.InvariantFormat.FormatIntWide(Row);
					MemoryStream ie = @as.Host.Owner.GetCompoundFile().Root.GetFolder(Config2.FeatureFlags.atbh(91142)).GetStream(Formatting2.InvariantFormat.FormatIntWide(@as.Row));
					// When the source has no stream, the target folder gets none for this cache
					// either.
					if (ie != null)
						by.SetStream(@do, ie);
				}
				else
				{
					Kind = @as.Kind;
					if (@as.InputCells != null)
						InputCells = new tp.ColumnDescriptor[@as.InputCells.Length];
					Flags = @as.Flags;
					Index = 0;
					Timestamp = @as.Timestamp;
					TwoDimensional = @as.TwoDimensional;

					// External copies return here, before Headers and Results are touched, so
					// those keep whatever they held before.
					if (@as.IsExternal)
					{
						// The extra-data holder and its loader are created lazily so that the
						// assignments below have a target.
						if (Host.Owner.GetWorkbook().kdy == null)
						{
							Host.Owner.GetWorkbook().kdy = new cjq.ExtraData(Host.Owner.GetWorkbook());
							Host.Owner.GetWorkbook().kdy.mhc = new Streams.StreamLoader();
						}
						Host.Owner.GetWorkbook().kdy.mhc.Buffer = @as.Host.Owner.GetWorkbook().kdy.mhc.Buffer;
						Host.Owner.GetWorkbook().kdy.mhc.Document = @as.Host.Owner.GetWorkbook().kdy.mhc.Document;
						Host.Owner.GetWorkbook().kdy.mhl.mih = @as.Host.Owner.GetWorkbook().kdy.mhl.mih;
						Row = @as.Row;
						IsExternal = true;
						return;
					}
					else
					{
						switch (Kind)
						{
							case che.BitDepth.Consolidation:
								// The label tables are shared by reference, then BuildFromInputs
								// rebuilds fields and rows from the source's input names.
								InputValues = @as.InputValues;
								InputIndexes = @as.InputIndexes;
								TwoDimensional = @as.TwoDimensional;
								BuildFromInputs(@as.GetInputNames());
								break;

							case che.BitDepth.Worksheet:
								if (@as.InputCells != null)
								{
									for (int @in = 0; @in < @as.InputCells.Length; @in++)
										SetOneVariableInput(@as.InputCells[@in].GetDisplayName());
								}
								break;

							default:
								// An unsupported kind throws after Kind, Flags, Timestamp and
								// TwoDimensional have already been overwritten.
								throw new ArgumentException(Config2.FeatureFlags.atbh(91166));
						}
					}

					// The new list holds the same CellData objects as the source, and @as.Headers
					// must be non-null here.
					Headers = new ArrayList(@as.Headers.Count);
					for (int @is = 0; @is < @as.Headers.Count; @is++)
						Headers.Add(@as.Headers[@is]);
					Results = new Data.Grid.RecordGrid(this);
					// Results ends up as the source's own grid object, shared by both caches.
					Results = @as.Results;
				}
			}
		}

		/// <summary>
		/// Returns the position of a field within the last header's referredFields. A field that
		/// exists in Headers but is not yet referred to gets a new segment, and a name with no
		/// match gives -1. Names are compared in upper case. When atbg(2404) is true the method
		/// returns 0 without searching.
		/// </summary>
		internal int FindHeader(string @as)
		{
			if (!Config2.FeatureFlags.atbg(2404))
			{
				ArrayList bg = Headers;
				string by = @as.ToUpper();
				// Quotes added by GetHeaderText are stripped again, so 'Net Sales' is searched as
				// NET SALES.
				if (by != null && by[0] == '\'')
					by = by.Substring(1, by.Length - 2);

				// The last entry of Headers becomes the current header and is remembered for
				// GetHeaderText; Headers must not be empty.
				CurrentHeader = (zj.CellData)Headers[Headers.Count - 1];
				ArrayList @do = CurrentHeader.referredFields;
				int ie = -1;
				for (int @if = 0; @if < @do.Count; @if++)
				{
					Segments2.Segment2 @in = (Segments2.Segment2)@do[@if];
					// A segment's ailb is an index into Headers, so this compares the name of the
					// referred field.
					if (((zj.CellData)bg[(int)@in.ailb]).fieldName.ToUpper().Equals(by))
					{
						ie = @if;
						break;
					}
				}

				// Fallback over all headers: a match is appended as a new segment and its position
				// is returned, so with three segments already present the result is 3.
				if (ie == -1)
				{
					int @is = 0;
					for (; @is < bg.Count; @is++)
					{
						if (((zj.CellData)bg[@is]).fieldName.ToUpper().Equals(by))
							break;
					}
					if (@is < bg.Count)
					{
						ie = @do.Count;
						@do.Add(new Segments2.Segment2(@is));
					}
				}

				return ie;
			}
			return 0;
		}

		internal void AddHeader(string @as, string bg)
		{
			if (Config2.FeatureFlags.atbg(2408))
			{
				for (int by = 0; by < Headers.Count; by++)
				{
					zj.CellData @do = (zj.CellData)Headers[by];
					// Names are compared exactly here, unlike the upper-case comparison in
					// FindHeader.
					if (@do.fieldName != null && @do.fieldName == @as)
						throw new bap.FormulaException(hn.ErrorCode.DuplicateName, Config2.FeatureFlags.atbh(91240));
				}

				// The field is a new calculated field
				zj.CellData ie = new zj.CellData(this, @as, bg);
				Headers.Add(ie);
				CellCount++;

				// now parse the formula
				afe.Workbook2 @if = Host.Owner;
				// This cache is the calculation source only for the duration of the parse, and the
				// source is reset to null right after.
				@if.SetCalculationSource(this);
				ie.parsedFormula = @if.GetFormulaService().EvaluateToBytes(bg, 0, 0, ayp.ArgumentClass.Reference, cet.BorderStyle2.Thin, false, false);
				@if.SetCalculationSource(null);

				foreach (Spreadsheet3.Sheet doh in Host.Owner)
				{
					if (doh.validation != null && doh.validation.Count > 0)
					{
						for (int @is = 0; @is < doh.validation.Count; @is++)
						{
							if (doh.validation.GetItem(@is).ogh == this)
							{
								// The new field goes in first, then any other calculated field
								// whose name the item list does not yet hold.
								doh.validation.GetItem(@is).Items().AddSourceItem(ie);

								for (int on = 0; on < Headers.Count; on++)
								{
									zj.CellData @or = (zj.CellData) Headers[on];
									if (@or.IsCalculated() && @or != ie && doh.validation.GetItem(@is).Items().FindByName(@or.fieldName) == null)
										doh.validation.GetItem(@is).Items().AddSourceItem(@or);
								}
							}
						}
					}
				}
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetPhase() { return Phase; }

		// The fields under the names the report builders and readers use: the record data
		// (mcu, Data), the fields (mcw, Records), the calculated items (CalculatedItems), the format index map
		// (FormatIndexMap) and the cache index (GetCacheIndex).
		internal global::Data.Grid.RecordGrid mcu { get { return Results; } }
		internal global::Data.Grid.RecordGrid Data { get { return Results; } }
		internal System.Collections.ArrayList mcw { get { return Headers; } }
		internal System.Collections.ArrayList Records { get { return Headers; } }
		internal App.Collections4.FormulaList CalculatedItems { get { return Names; } }
		internal System.Collections.Hashtable FormatIndexMap { get { return Lookup; } set { Lookup = value; } }
		/// <summary>
		/// Returns the same value as GetPhase.
		/// </summary>
		internal int GetCacheIndex() { return Phase; }
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetPhase(int @as) { Phase = @as; }

		internal void RefreshHeaderTypes(int @as)
		{
			if (!Config2.FeatureFlags.atbg(2412))
			{
				zj.CellData bg = (zj.CellData)Headers[@as];

				for (int by = 0; by < bg.sharedItems.Count; by++)
				{
					App.Data3.NamedValue @do = (App.Data3.NamedValue)bg.sharedItems[by];
					if (@do.Value is double)
						bg.SetDecimal(true);
					else if (@do.Value is int || @do.Value is decimal)
						bg.SetIntegerOnly(true);
					else if (@do.Value is string)
						bg.SetContainsText(true);
					else if (@do.Value == null)
						bg.SetContainsBlank(true);
				}
			}
		}

		/// <summary>
		/// Turns a source name into a descriptor whose resolvedRange and sheet come from
		/// ResolveReference. A defined name gives its location record, a table key gives its rows
		/// with either its own columns or a found column pair, and a plain extent is built on the
		/// resolved sheet. Returns null when atbg(2416) is true.
		/// </summary>
		internal tp.ColumnDescriptor CreateInputCell(string @as)
		{
			if (!Config2.FeatureFlags.atbg(2416))
			{
				tp.ColumnDescriptor bg = new tp.ColumnDescriptor(this, Sheet, @as);
				object[] by = ResolveReference(Host.Owner, @as);

				object @do = by[0];
				Spreadsheet3.Sheet ie = (Spreadsheet3.Sheet) by[1];
				if (ie == null && Sheet != null)
					ie = Sheet;	// Overrule the external names.  Scope is ambiguous at best; take advantage of the data.

				if (@do is App.Records2.PokemonRecord)
				{
					// It is a name (defined or external reference)?

					// Get a local copy of the defined name, it will appear to have become defined within the worksheet that it refers to
					bg.resolvedRange = ((App.Records2.PokemonRecord)@do).GetLocationRecord();
					// A name with no location throws here instead of producing a descriptor
					// without a range.
					if (bg.resolvedRange == null)
						throw new ArgumentException(Config2.FeatureFlags.atbh(91400));
					ie = bg.resolvedRange.Worksheet;
					bg.resolvedRange.SetNameInternal(((App.Records2.PokemonRecord)@do).GetSpeciesNameRaw());
				}
				else if (@do is Owners.ActionKey)
				{
					// It is a range reference

					Owners.ActionKey @if = (Owners.ActionKey)@do;
					Geometry3.Extent @in = default(Geometry3.Extent);

					// A four-element result comes from the column-name match in ResolveReference,
					// where entries 2 and 3 are the positions of the two matched item names, used
					// as the first and last columns.
					if (by.Length > 2)
					{
						@in.RowStart = @if.FirstRow();
						@in.RowEnd = @if.LastRow();
						@in.ColumnStart = (int) by[2];
						@in.ColumnEnd = (int) by[3];
					}
					else
					{
						@in.RowStart = @if.FirstRow();
						@in.RowEnd = @if.LastRow();
						@in.ColumnStart = @if.FirstColumn();
						@in.ColumnEnd = @if.LastColumn();
					}

					// CreateRange takes a start and a size, so the inclusive bounds become counts:
					// rows 5 to 9 give a height of 5.
					bg.resolvedRange = ie.SheetData().CreateRange(@in.RowStart, @in.ColumnStart, @in.RowEnd - @in.RowStart + 1, @in.ColumnEnd - @in.ColumnStart + 1);
					if (bg.resolvedRange == null)
						throw new ArgumentException(Config2.FeatureFlags.atbh(91466));
					ie = bg.resolvedRange.Worksheet;
					// A column sub-range keeps the text the caller passed as its name, while a
					// whole table takes the table's display name.
					if (by.Length > 2)
						bg.resolvedRange.SetNameInternal(@as);
					else
						bg.resolvedRange.SetNameInternal(((Owners.ActionKey)@do).GetDisplayName());
				}
				else
				{
					// It is a range structure
					if (ie == null)
						throw new ArgumentException(Config2.FeatureFlags.atbh(91520));
					// Anything that is neither a name nor a table key must be an extent, or this
					// cast throws.
					Geometry3.Extent @is = (Geometry3.Extent)@do;
					bg.resolvedRange = ie.SheetData().CreateRange(@is.RowStart, @is.ColumnStart, @is.RowEnd - @is.RowStart + 1, @is.ColumnEnd - @is.ColumnStart + 1);
				}

				bg.sheet = ie;
				return bg;
			}
			return null;
		}

		internal void AdjustRangesForInsert(int @as, int bg, Spreadsheet3.Sheet by)
		{
			if (!Config2.FeatureFlags.atbg(2420))
			{
				if (InputCells != null)
				{
					// First, try to match by refersto

					for (int @do = 0; @do < InputCells.Length; @do++)
					{
						tp.ColumnDescriptor ie = InputCells[@do];
						Ranges2.Range2 @if = ie.resolvedRange;
						Geometry3.Extent @in = @if.Bounds;

						for (int @is = 0; @is < by.Book().GetNamedItems().Count; @is++)
						{
							App.Records2.PokemonRecord on = by.Book().GetNamedItems().GetAt(@is);
							if (@if.Name == on.GetSpeciesName())
							{
								ie.resolvedRange = on.GetLocationRecord();
								// This return ends the whole method, so descriptors after the
								// matched one are not examined.
								return;
							}
						}
						if (by == ie.sheet && @as == @in.RowEnd)
						{
							string @or = ie.resolvedRange.Name;

							// identified range was expanded - redefine pivot cache range
							ie.resolvedRange = new Ranges2.Range2(@in.RowStart, @in.ColumnStart, @in.RowEnd + bg - @in.RowStart + 1, @in.ColumnEnd - @in.ColumnStart + 1, by.SheetData());
							// The old name is carried over so that later name matching still finds
							// the new range.
							ie.resolvedRange.SetNameInternal(@or);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same matching as AdjustRangesForInsert, applied to a row move. A sheet with any entries
		/// in EnsureOutline is left alone, a named source is re-pointed to its defined name, and
		/// otherwise ShiftRows computes moved bounds for ranges on that sheet. Runs when atbg(2424)
		/// is false.
		/// </summary>
		internal void AdjustRangesForMove(int @as, int bg, Spreadsheet3.Sheet by)
		{
			if (!Config2.FeatureFlags.atbg(2424))
			{
				if (InputCells != null)
				{
					// First, try to match by refersto

					for (int @do = 0; @do < InputCells.Length; @do++)
					{
						tp.ColumnDescriptor ie = InputCells[@do];
						Ranges2.Range2 @if = ie.resolvedRange;
						Geometry3.Extent @in = @if.Bounds;

						if (by.EnsureOutline() != null && by.EnsureOutline().Count > 0)
						{
							// Returning here also skips every remaining descriptor, not just the
							// current one.
							return;
						}
						else
						{
							for (int @is = 0; @is < by.Book().GetNamedItems().Count; @is++)
							{
								App.Records2.PokemonRecord on = by.Book().GetNamedItems().GetAt(@is);
								if (@if.Name == on.GetSpeciesName())
								{
									ie.resolvedRange = on.GetLocationRecord();
									return;
								}
							}

							if (by == ie.sheet)
							{
								bool @or = false;
								Geometry3.Extent qq = SheetRanges.RangeOperations.ShiftRows(@in, @as, bg, ref @or);
								// ShiftRows gives inclusive bounds, which are turned into sizes
								// the same way as in CreateInputCell.
								ie.resolvedRange = new Ranges2.Range2(qq.RowStart, qq.ColumnStart, qq.RowEnd - qq.RowStart + 1, qq.ColumnEnd - qq.ColumnStart + 1, by.SheetData());
							}

						}
					}
				}
			}
		}

		internal string GetHeaderText(int @as)
		{
			if (CurrentHeader == null)
				return "";
			ArrayList bg = CurrentHeader.referredFields;
			Segments2.Segment2 by = (Segments2.Segment2)bg[@as];
			zj.CellData @do = (zj.CellData)Headers[(int)by.ailb];
			string ie = @do.fieldName;
			string @if = "";
			if (ie == null)
				@if = Config2.FeatureFlags.atbh(91586);
			else
				@if = ie;
			if (App.Formulas3.FormulaHelpers.ContainsFormulaOperator(@if))
				@if = '\'' + @if + '\'';
			return @if;
		}

		internal void CollectNonEmptyHeaders(ArrayList @as)
		{
			// Get the calculated fields
			for (int @is = 0; @is < Headers.Count; @is++)
			{
				zj.CellData bg = (zj.CellData) Headers[@is];
				// A field is collected when it has formulaText, satisfies method_18, or has an empty item
				// list with fieldGrouping set.
				if (bg.formulaText != null || bg.IsCalculated() || (bg.sharedItems != null && bg.sharedItems.Count==0 && bg.fieldGrouping != null))
					@as.Add(bg);
			}
		}

		/// <summary>
		/// Returns the text items of a field, skipping null entries; a field with no sharedItems
		/// list gives an empty list rather than null.
		/// </summary>
		internal ArrayList GetCustomItems(zj.CellData @as)
		{
			ArrayList bg = new ArrayList();

			if (@as.sharedItems != null)
			{
				for (int by = 0; by < @as.sharedItems.Count; by++)
				{
					App.Data3.NamedValue @do = (App.Data3.NamedValue)@as.sharedItems[by];
					if (@do != null && @do.IsText)
						bg.Add(@do);
				}
			}
			return bg;
		}

		/// <summary>
		/// Sets up a cache over one range without reading any cells. Slot 0 gets the descriptor,
		/// the sizes come from the range, and Headers is emptied with the old list kept in
		/// PreviousHeaders. A range 4 high and 6 wide with one calculated field gives Columns 4,
		/// CellCount 5 and RowCount 5. Runs when atbg(2428) is false.
		/// </summary>
		internal void SetOneVariableInput(string @as)
		{
			if (!Config2.FeatureFlags.atbg(2428))
			{
				tp.ColumnDescriptor bg = CreateInputCell(@as);
					
				InputCells[0] = bg;
				ArrayList by = new ArrayList();
				if (Headers != null)
					// Get calculated fields, if any
					CollectNonEmptyHeaders(by);
				Ranges2.Range2 @do = bg.resolvedRange;
				bg.sheet.SheetData();
				int @in = @do.Column;
				int @is = @do.Row;

				CellCount = @do.Height + by.Count;
				Columns = @do.Height;
				RowCount = @do.Width - 1;

				// Keep for later. Calculated fields
				PreviousHeaders = Headers;
				Headers = new ArrayList(Columns);
			}
		}

		/// <summary>
		/// Like SetOneVariableInput, but it also fills fields and grid. Each row of the range
		/// becomes a field named by the text of its first-column cell, and each later column
		/// becomes one grid row holding that field's shared-item indexes.
		/// </summary>
		internal void SetTwoVariableInput(string @as)
		{
			if (!Config2.FeatureFlags.atbg(2432))
			{
				tp.ColumnDescriptor bg = CreateInputCell(@as);

				InputCells[0] = bg;
				ArrayList by = new ArrayList();
				if (Headers != null)
					// Get calculated fields, if any
					CollectNonEmptyHeaders(by);
				Ranges2.Range2 @do = bg.resolvedRange;
				Spreadsheet5.Worksheet2 ie = bg.sheet.SheetData();
				int @if = @do.Column;
				int @in = @do.Row;

				// Setup initial pointers
				CellCount = @do.Height + by.Count;
				Columns = @do.Height;
				RowCount = @do.Width - 1;

				// Keep for later. Calculated fields.
				PreviousHeaders = Headers;
				Headers = new ArrayList(Columns);

				// The grid is capped by the sheet's last row index: with RowCount 10 and a last
				// row index of 6, seven grid rows are made and the extra seventh row is given a
				// blank index further down.
				int @is = ie.GetLastRowIndex();
				int on = Math.Min(@is, RowCount);

				if (RowCount > on)
					Results = new Data.Grid.RecordGrid(this, on + 1, Columns);
				else
					Results = new Data.Grid.RecordGrid(this, RowCount, Columns);

				Evaluation2.Cell @or = null;
				int qq = -1;
				bool @add = false;
				System.Collections.Hashtable @and = new System.Collections.Hashtable();
				int cut = 2;
				for (int @for = 0; @for < @do.Height; @for++)
				{
					string dup;
					@or = ie.ResolveCell(@if, @for + @in, false);
					// Duplicate header texts get a counter suffix that starts at 2 and is shared
					// across the range, so two fields labelled X become X and X2, and a later
					// duplicate Y becomes Y3.
					if(!@and.Contains(@or.GetFormattedText()))
					{
						@and.Add(@or.GetFormattedText(), @for);
						Headers.Add(new zj.CellData(this, @or.GetFormattedText(), true));
					}
					else
					{
						dup = @or.GetFormattedText() + cut++;
						@and.Add(dup, @for);
						Headers.Add(new zj.CellData(this, dup, true));
					}
					// The field just added sits at position @for, because Headers was emptied
					// above and fields are appended in order.
					zj.CellData @int = (zj.CellData)Headers[@for];
					// qq is this field's blank-item index, created at most once; key maps each
					// distinct value to its index, and let collects the items in index order.
					qq = -1;
					Hashtable key = new System.Collections.Hashtable();
					ArrayList let = new ArrayList();
					int @new = 0;
					Results.keyColumns[@for] = true;
					for (int @not = 1; @not <= on; @not++)
					{
						@or = ie.FindCell(@not + @if, @for + @in);
						// A missing cell, a blank cell and a value that ConvertValue turns into
						// null all share the one blank item.
						if (@or == null)
						{
							if (qq == -1)
							{
								qq = @new++;
								App.Data3.NamedValue @out = new App.Data3.NamedValue();
								@out.Value = null;
								let.Add(@out);
								@int.SetContainsBlank(true);
							}
							((object[])Results.rows[@not - 1])[@for] = qq;
						}
						else if (@or.GetValueKind() == bk.CellKind.Blank)
						{
							if (qq == -1)
							{
								qq = @new++;
								App.Data3.NamedValue @ref = new App.Data3.NamedValue();
								@ref.Value = null;
								let.Add(@ref);
								@int.SetContainsBlank(true);
							}
							((object[])Results.rows[@not - 1])[@for] = qq;
						}
						else
						{
							object @set = ConvertValue(@or.GetValueForFormat(), @int, out @add);
							if (@set == null)
							{
								if (qq == -1)
								{
									App.Data3.NamedValue args = new App.Data3.NamedValue();
									args.Value = null;
									let.Add(args);
									qq = @new++;
									@int.SetContainsBlank(true);
								}
								((object[])Results.rows[@not - 1])[@for] = qq;
							}
							else
							{
								// Text is keyed in upper case, so "abc" and "ABC" share one item
								// that keeps the first spelling seen. Other values are keyed as
								// converted, so 3.0 and 3 both meet as int 3.
								object @var = @add ? key[((string) @set).ToUpper()] : key[@set];
								if (@var == null)
								{
									((object[])Results.rows[@not - 1])[@for] = @new;
									if (@add)
										key.Add(((string) @set).ToUpper(), @new++);
									else
										key.Add(@set, @new++);
									App.Data3.NamedValue atie = new App.Data3.NamedValue();
									atie.Value = @set;
									let.Add(atie);
								}
								else
									((object[])Results.rows[@not - 1])[@for] = (int) @var;
							}
						}
					}
					// When the grid was capped and the field has no blank yet, a blank item is
					// appended and the extra row points at it.
					if (RowCount > on && !@int.ContainsBlank())
					{
						App.Data3.NamedValue atif = new App.Data3.NamedValue();
						atif.Value = null;
						let.Add(atif);
						@int.SetContainsBlank(true);
						((object[])Results.rows[on])[@for] = let.Count - 1;
					}

					// include shared items from calculated field and calculated item
					if (PreviousHeaders != null && @for < PreviousHeaders.Count)
						let.AddRange(GetCustomItems((zj.CellData)PreviousHeaders[@for]));

					@int.sharedItems = let;
					if (PreviousHeaders != null && @for < PreviousHeaders.Count)
						@int.fieldGrouping = ((zj.CellData)PreviousHeaders[@for]).fieldGrouping;
					// A grouping taken from the previous field at the same position marks the
					// rebuilt field as range-grouped.
					if (@int.fieldGrouping != null)
						@int.SetRangeGrouped(true);
				}

				// Add the calculated fields
				for (int atig = 0; atig < by.Count; atig++)
					Headers.Add(by[atig]);
			}
		}

		/// <summary>
		/// Copies label tables from the route table when atbg(2436) is true and both row lists
		/// exist. InputValues gets one array per string row with nulls removed, so ["a", null, "b"]
		/// becomes ["a", "b"]. InputIndexes gets one row per input cell, with one entry per string
		/// row.
		/// </summary>
		private void LoadInputTables(Holders.RouteTable @as)
		{
			if (Config2.FeatureFlags.atbg(2436))
			{
				if (@as != null && @as.GetStringRows() != null && @as.GetIntRows() != null)
				{
					int bg = InputCells.Length;

					// Unique strings for each field
					InputValues = new string[@as.GetStringRows().Count][];
					for (int by = 0; by < @as.GetStringRows().Count; by++)
					{
						string[] @do = (string[])@as.GetStringRows()[by];
						int ie = @do.Length;
						for (int @if = 0; @if < @do.Length; @if++)
							if (@do[@if] == null)
								ie--;
						InputValues[by] = new string[ie];

						int @in = 0;
						for (int @is = 0; @is < @do.Length; @is++)
							if (@do[@is] != null)
								InputValues[by][@in++] = @do[@is];
					}

					// Field to Unique string mappings
					if (@as.GetIntRows().Count != bg)
						throw new ArgumentException(Config2.FeatureFlags.atbh(91604));

					InputIndexes = new int[bg][];
					for (int on = 0; on < @as.GetIntRows().Count; on++)
					{
						int[] @or = (int[])@as.GetIntRows()[on];
						// Each int row needs one entry per label field.
						if (@or.Length != @as.GetStringRows().Count)
							throw new ArgumentException("");
						InputIndexes[on] = new int[@as.GetStringRows().Count];
						int qq = 0;
						for (int @add = 0; @add < @or.Length; @add++)
						{
							qq = @or[@add];
							// For a field with 2 labels, an index of 5 becomes -1, while -1 itself
							// is kept.
							if (qq != -1 && qq >= InputValues[@add].Length)
								qq = (int)-1;
							InputIndexes[on][@add] = qq;
						}
					}
				}
			}
		}

		private void BuildSharedItems(int @as, zj.CellData bg)
		{
			if (Config2.FeatureFlags.atbg(2440))
			{
				// Compute fields
				bool by = true;
				Hashtable @do = new Hashtable();
				ArrayList ie = new ArrayList();

				int @if = 0;
				int[] @in = new int[InputIndexes.Length];
				for (int @is = 0; @is < InputIndexes.Length; @is++)
					@in[@is] = InputIndexes[@is][@as];

				// Sorting puts equal indexes next to each other; the first-occurrence test below
				// still scans all earlier entries.
				Array.Sort(@in);

				for (int on = 0; on < @in.Length; on++)
				{
					int @or = @in[on];
					if (@or == -1)
					{
						// boolean
						if (by)	 // add empty
							by = false;
					}
					else
					{
						int qq = 0;
						for (; qq < on; qq++) if (@or == @in[qq]) break;

						// first occurrence
						if (qq == on)
						{
							@do.Add(InputValues[@as][@or], @if++);
							App.Data3.NamedValue @add = new App.Data3.NamedValue();
							@add.Value = InputValues[@as][@or];
							ie.Add(@add);
						}
					}
				}

				if (!by)
				{
					App.Data3.NamedValue @and = new App.Data3.NamedValue();
					@and.Value = null;
					ie.Add(@and);
				}
				
				bg.sharedItems = ie;
				// Every label field is marked as containing text.
				bg.SetContainsText(true);
			}
		}

		/// <summary>
		/// Normalises a cell value for the cache and updates the field's type flags. The out flag
		/// is true only for strings and tells callers to key the result case-insensitively. When
		/// atbg(2444) is true it returns null, which callers treat as blank.
		/// </summary>
		internal static object ConvertValue(object @as, zj.CellData bg, out bool by)
		{
			if (!Config2.FeatureFlags.atbg(2444))
			{
				by = false;
				if (@as == null)
					return null;

				switch (Type.GetTypeCode(@as.GetType()))
				{
					case TypeCode.Boolean:
						if (!bg.ContainsText()) bg.SetContainsText(true);
						break;
					case TypeCode.Int32:
						if (!bg.ContainsNumber()) bg.SetIntegerOnly(true);
						break;
					case TypeCode.Double:
						// A double is round-tripped through invariant text. 4.0 returns int 4, and
						// 2.5 stays a double and marks decimal. 3e10 is whole but above Int32
						// range, so it stays a double yet still marks integer-only.
						double dub = (double) @as;
						string s = dub.ToString((IFormatProvider) CultureInfo.InvariantCulture);
						double dub2 = double.Parse(s, (IFormatProvider) CultureInfo.InvariantCulture);
						if ((dub2 <= Int32.MaxValue && dub2 == (int) dub2)
						    || Math.Ceiling(dub2) == dub2)
						{
							if (!bg.ContainsNumber()) bg.SetIntegerOnly(true);
							if (dub2 <= Int32.MaxValue)
								return (int) dub2;
							else
								return dub2;
						}
						else
						{
							if (!bg.IsDecimal()) bg.SetDecimal(true);
							return dub2;
						}
					case TypeCode.DateTime:
						DateTime dsd = (DateTime) @as;
						// 501 ms rounds up to the next second, while 500 ms or less rounds down.
						if (dsd.Millisecond != 0)
						{
							// value rounded to nearest second!!
							if (dsd.Millisecond > 500)
								dsd = dsd.AddMilliseconds(1000 - dsd.Millisecond);
							else
								dsd = dsd.AddMilliseconds(-dsd.Millisecond);
						}
						if (!bg.ContainsDate()) bg.SetContainsDate(true);
						return dsd;
					case TypeCode.String:
						by = true;
						string str = (string) @as;

						// A bit of protection here, the limit for a string cache item is 255 chars.
						if (str.Length > 255)
							str = str.Substring(0, 255);
						if (!bg.ContainsText()) bg.SetContainsText(true);
						return str;

					default:
						break;
				}
				// Other types pass through unchanged and leave the field's flags alone.
				return @as;
			}
			by = false;
			return null;
		}

		/// <summary>
		/// Builds a consolidation cache when atbg(2448) is true, with three fixed fields followed
		/// by one label field per InputValues entry. Each source contributes one grid row per data
		/// cell. Slot 0 holds the item index of the top-row cell above the data cell (Headers[0])
		/// and slot 1 that of the left-column cell (Headers[1]). Slot 2 holds the raw cell value,
		/// and later slots hold label indexes.
		/// </summary>
		internal void BuildFromInputs(string[] @as)
		{
			if (Config2.FeatureFlags.atbg(2448))
			{
				// With TwoDimensional, generated labels replace any loaded tables: one label field
				// of a fixed prefix plus 1 to n, with source i mapped to label i, so three sources
				// give index rows {0}, {1}, {2}.
				if (TwoDimensional)
				{
					int bg = @as.Length;
					string[] by = new string[bg];
					InputIndexes = new int[bg][];
					for (int @do = 0; @do < bg; @do++)
					{
						by[@do] = Config2.FeatureFlags.atbh(91746) + (@do + 1);
						InputIndexes[@do] = new int[] {@do};
					}
					InputValues = new string[1][];
					InputValues[0] = by;
				}

				int @if = (InputValues == null ? 0 : InputValues.Length);
				// One label field gives 3 + 1 = 4 columns.
				CellCount = Columns = 3 + @if;
				Headers = new ArrayList(Columns);

				zj.CellData @is = new zj.CellData(this, Config2.FeatureFlags.atbh(91758), true);
				Headers.Add(@is);
				zj.CellData on = new zj.CellData(this, Config2.FeatureFlags.atbh(91768), true);
				Headers.Add(on);
				zj.CellData @or = new zj.CellData(this, Config2.FeatureFlags.atbh(91784), false);
				Headers.Add(@or);

				if (InputValues != null)
				{
					for (int qq = 0; qq < InputValues.Length; qq++)
					{
						Headers.Add(new zj.CellData(this, Config2.FeatureFlags.atbh(91798) + (qq + 1), true));
						// add the index mapping for shared items per field
						BuildSharedItems(qq, (zj.CellData)Headers[3 + qq]);
					}
				}

				for (int @add = 0; @add < @as.Length; @add++)
				{
					InputCells[@add] = CreateInputCell(@as[@add]);

					Ranges2.Range2 @and = InputCells[@add].resolvedRange;
					// A source 4 wide and 5 high, headers included, adds 3 * 4 = 12 rows.
					RowCount += ((@and.Width - 1) * (@and.Height - 1));
				}

				Results = new Data.Grid.RecordGrid(this, RowCount, Columns);

				// The lookups, item lists and blank indexes of the two header fields span all
				// sources, so equal headers in different ranges share one item; @new is the
				// running grid row.
				System.Collections.Hashtable cut = new System.Collections.Hashtable();	// Map object to Shared item index
				ArrayList @for = new ArrayList();
				@is.sharedItems = @for;
				int @get = 0;
				System.Collections.Hashtable @int = new System.Collections.Hashtable();	// Map object to Shared item index
				ArrayList key = new ArrayList();
				on.sharedItems = key;
				int let = 0;
				int @new = 0;
				Evaluation2.Cell @not = null;
				int @out = 0;
				int @ref = -1;
				int @set = -1;
				bool @try = false;

				for (int @var = 0; @var < InputCells.Length; @var++)
				{
					Spreadsheet5.Worksheet2 args = InputCells[@var].sheet.SheetData();
					Ranges2.Range2 atie = InputCells[@var].resolvedRange;
					int atif = atie.Column;
					int atig = atie.Width - 1;
					int atih = atie.Row;
					int atii = atie.Height - 1;

					// Per-source label indexes narrowed to ushort, where -1 becomes the last item
					// of that label field, which BuildSharedItems made the null item.
					ushort[] atij = null;
					if (InputIndexes != null)
					{
						atij = new ushort[InputIndexes[@var].Length];
						for (int atik = 0; atik < atij.Length; atik++)
							if (InputIndexes[@var][atik] == -1)	// Boolean
								atij[atik] = (ushort)(((zj.CellData) Headers[3 + atik]).sharedItems.Count - 1);
							else
								atij[atik] = (ushort)InputIndexes[@var][atik];
					}

					// First, get the column headers, then iterate through the row headers
					int[] atil = new int[atii];
					for (int atim = 1; atim <= atii; atim++)
					{
						@not = args.ResolveCell(atif, atih + atim, false);
						if (@not.GetValueKind() == bk.CellKind.Blank)
						{
							if (@ref == -1)
							{
								App.Data3.NamedValue atin = new App.Data3.NamedValue();
								atin.Value = null;
								key.Add(atin);
								@ref = let++;
							}
							atil[atim - 1] = @ref;
						}
						else
						{
							// The case flag from ConvertValue is not used here, so "a" and "A"
							// become separate items, unlike in SetTwoVariableInput.
							object atio = ConvertValue(@not.GetValueForFormat(), on, out @try);
							if (atio == null)
							{
								if (@ref == -1)
								{
									App.Data3.NamedValue atip = new App.Data3.NamedValue();
									atip.Value = null;
									key.Add(atip);
									@ref = let++;
								}
								atil[atim - 1] = @ref;
							}
							else
							{
								object atiq = @int[atio];
								if (atiq == null)
								{
									@out = let;
									@int.Add(atio, let++);
									App.Data3.NamedValue atir = new App.Data3.NamedValue();
									atir.Value = atio;
									key.Add(atir);
								}
								else
									@out = (int) atiq;
								atil[atim - 1] = @out;
							}
						}
					}

					// Next, get the row headers, then iterate through the values
					for (int atis = 1; atis <= atig; atis++)
					{
						@not = args.ResolveCell(atis + atif, atih, false);
						if (@not.GetValueKind() == bk.CellKind.Blank)
						{
							if (@set == -1)
							{
								App.Data3.NamedValue atit = new App.Data3.NamedValue();
								atit.Value = null;
								@for.Add(atit);
								@set = @get++;
							}
							@out = @set;
						}
						else
						{
							object atiu = ConvertValue(@not.GetValueForFormat(), @is, out @try);
							if (atiu == null)
							{
								if (@set == -1)
								{
									@set = @get++;
									App.Data3.NamedValue ativ = new App.Data3.NamedValue();
									ativ.Value = null;
									@for.Add(ativ);
								}
								@out = @set;
							}
							else
							{
								object atiw = cut[atiu];
								if (atiw == null)
								{
									@out = @get;
									cut.Add(atiu, @get++);
									App.Data3.NamedValue atix = new App.Data3.NamedValue();
									atix.Value = atiu;
									@for.Add(atix);
								}
								else
									@out = (int) atiw;
							}
						}

						// Iterate down each column next
						for (int atiy = 0; atiy < atii; atiy++)
						{
							// @new advances once per data cell across all sources, so rows fill
							// source by source, then column by column, then down each column.
							object[] atiz = (object[])Results.rows[@new];

							// This is the header from the column
							atiz[0] = @out;

							// This is the header from the row
							atiz[1] = atil[atiy];

							// This is the cell value at current coordinate
							@not = args.FindCell(atis + atif, atih + (atiy + 1));
							// The value slot keeps the raw value rather than an index, and is null
							// for a missing cell.
							if (@not == null)
								atiz[2] = null;
							else
								atiz[2] = @not.GetValueForFormat();

							// Mark the shared items of these file fields
							for (int atja = 0; atij != null && atja < atij.Length; atja++)
								atiz[3 + atja] = (int) atij[atja];

							@new++;
						}
					}
				}
			}
		}

		/// <summary>
		/// The row-input setting is the bit value 4 of Flags.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsRowInput() { return HasFlag(4);}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetRowInput(bool @as) { SetFlag(@as, 4); }
		internal void SetFlag(bool @as, int bg)
		{
			Flags &= (ushort) ~bg;
			Flags |= (ushort) (@as ? bg : 0);
		}
		internal bool HasFlag(int @as) { return (Flags & @as) != 0; }

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetRecordSize()
		{
			// 6 bytes from WriteRowHeader plus 6 from WriteKindRecord. ToBytes allocates exactly
			// this size, so it must match what WriteCells or WriteRecord writes.
			int @as = 12;	// Header and footer sizes.
			switch (Kind)
			{
				case che.BitDepth.Consolidation:
					@as += ComputeBodySize();
					break;

				case che.BitDepth.Worksheet:
					// A Worksheet cache with no sources reports -1, which makes ToBytes return
					// null.
					if (InputCells == null)
						return -1;
					// Only slot 0 is sized, matching the single source that ToBytes writes.
					@as += InputCells[0].GetRecordSize();
					break;

				default:
					throw new ArgumentException(Config2.FeatureFlags.atbh(91810));
			}

			return @as;
		}

		internal void WriteRecord(BinaryIo.ByteStreamWriter @as)
		{
			// This object has been read from a file - write it's records
			// accordingly
			if (!Config2.FeatureFlags.atbg(2452))
			{
				// Saved buffers are replayed as they are, so the current fields and sizes are not
				// consulted.
				if (SavedRecords != null)
				{
					for (int bg = 0; bg < SavedRecords.Count; bg++)
						@as.WriteBuffer((byte[]) SavedRecords[bg]);
				}
				else
				{
					// A null from ToBytes writes no main buffer, but the subrecords below are
					// still written.
					byte[] by = ToBytes();
					if (by != null)
						@as.WriteBuffer(by);

					// Write the subrecords to the file streams
					if (Writer.Count > 0)
					{
						for (int @do = 0; @do < Writer.Count; @do++)
							Frames3.FrameWriter.WriteFrame(@as, Writer.GetRecord(@do));
					}
					else
					{
						// Let the PIVOTCACHEDEFINITION write itself - all of the SUBRECORDS
						Frames3.FrameWriter.WriteStateElements(@as, this);
					}
				}
			}
		}

		/// <summary>
		/// Lays out the row header, the kind record and the body for the kind in a buffer of
		/// exactly GetRecordSize bytes. Returns null when the size is negative or atbg(2456) is
		/// true.
		/// </summary>
		internal byte[] ToBytes()
		{
			if (!Config2.FeatureFlags.atbg(2456))
			{
				if (GetRecordSize() < 0)
					// An error - file stream badly corrupted.
					return null;

				// Allocate buffer for all the file format structures
				byte[] @as = new byte[GetRecordSize()];
				int bg = 0;

				// Write the PIVOT_CACHE
				bg += WriteRowHeader(@as, 0, Row);

				// Write the PIVOT_VIEW (for the pivot cache)
				bg += WriteKindRecord(@as, bg, Kind);

				switch (Kind)
				{
					case che.BitDepth.Consolidation:
						bg += WriteCells(@as, bg);
						break;

					case che.BitDepth.Worksheet:
						// Write the PIVOT_SOURCE_REF
						bg += InputCells[0].WriteRecord(@as, bg);
						break;

					default:
						// Error (should never happen)
						throw new ArgumentException(Config2.FeatureFlags.atbh(91884));
				}
				return @as;
			}
			return null;
		}

		/// <summary>
		/// Writes the field and data records. Prebuilt RawRecords are used when present. Otherwise
		/// the order is the table and header blocks, then each calculated-item formula with its
		/// segments, positions, options, view items and counters, then each field's own records,
		/// then the grid.
		/// </summary>
		internal void WriteRecords(MemoryStream @as)
		{
			// Write the FI's and possibly data cache records to the stream
			if (!Config2.FeatureFlags.atbg(2460))
			{
				BinaryIo.ByteStreamWriter bg = new BinaryIo.ByteStreamWriter(@as);

				if (RawRecords != null)
				{
					foreach (byte[] @do in RawRecords)
						bg.WriteBuffer(@do);
				}
				else
				{
					bur.TableWriter @in = new bur.TableWriter(this);
					@in.WriteTo(bg);

					Headers3.HeaderBlock @is = new Headers3.HeaderBlock(this);
					@is.WriteTo(bg);

					if (Names != null)
					{
						foreach (App.Formulas.Formula on in Names)
						{
							aym.EntryWriter @or = new aym.EntryWriter(on);
							@or.WriteTo(bg);

							if (on.Functions != null)
							{
								for (int qq = 0; qq < on.Functions.Count; qq++)
								{
									Segments2.Segment2 @add = on.Functions.GetSegment(qq);
									adg.HeaderWriter @and = new adg.HeaderWriter(@add);
									@and.WriteTo(bg);

									for (int cut = 0; cut < @add.EnsurePositions().Count; cut++)
									{
										Coordinates.Position2 @for = @add.EnsurePositions().GetPosition(cut);
										Handles.PositionBlock @get = new Handles.PositionBlock(@for);
										@get.WriteTo(bg);
									}
								}
							}

							aba.DataWriter @int = new aba.DataWriter(on.Options);
							@int.WriteTo(bg);

							// Write VIEWFIELDS
							if (on.Options.Items != null)
							{
								for (int key = 0; key < on.Options.Items.Count; key++)
								{
									App.Control.ControlState let = (App.Control.ControlState) on.Options.Items[key];
									bsr.ItemRecordWriter @new = new bsr.ItemRecordWriter(let);
									@new.WriteTo(bg);

									// A six-byte buffer reused for each item: four fixed bytes,
									// then the item index as 16 bits at offset 4 in BitConverter's
									// byte order.
									byte[] @not = new byte[2 + 2 + 2];
									@not[0] = 0xF5;
									@not[1] = 0x00;
									@not[2] = 0x02;
									@not[3] = 0x00;
									for (int @out = 0; @out < let.Items.Count; @out++)
									{
										// Each entry must be a boxed int, which is cast down to 16
										// bits.
										Array.Copy(BitConverter.GetBytes((ushort)(int) let.Items[@out]), 0, @not, 4, 2);
										bg.WriteBuffer(@not);
									}
								}
							}
							Counters.CounterBlock @ref = new Counters.CounterBlock(on);
							@ref.WriteTo(bg);
						}
					}

					// Now, the fields
					if (Headers != null)
					{
						for (int @try = 0; @try < Headers.Count; @try++)
						{
							zj.CellData @var = (zj.CellData)Headers[@try];
							@var.WriteRecords(bg);
						}
					}

					// And the Source
					if (Results != null)
						Results.WriteRecords(bg);

					// Write the EOF field
					bg.WriteInt32(10);
				}

			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int ComputeBodySize()
		{
			if (!Config2.FeatureFlags.atbg(2464))
			{
				// Must stay in step with WriteCells: 10 for the header block, per source its WriteRecord
				// size, per index record 4 plus 2 per index (4 alone when there are no indexes),
				// and per label block 6 plus 6 plus the text size per string.
				int @as = 10; // PIVOT_CACHE_DEFINITION

				for (int bg = 0; bg < InputCells.Length; bg++)
					@as += InputCells[bg].GetRecordSize();

				// Two sources with no index table add 8, and two index rows of three entries each
				// add 2 * (4 + 6) = 20.
				if (InputIndexes == null)
					@as += 4 * InputCells.Length;
				else
				{
					for (int by = 0; by < InputIndexes.Length; by++)
						@as += 4 + 2 * InputIndexes[by].Length;
				}


				if (InputValues != null)
				{
					for (int @do = 0; @do < InputValues.Length; @do++)
					{
						int ie = InputValues[@do].Length;
						@as += 6;
						for (int @if = 0; @if < ie; @if++)
							@as += 6 + App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(InputValues[@do][@if]);
					}
				}
				return @as;
			}
			return 0;
		}

		/// <summary>
		/// Sums width minus one over sources that have a range, leaving out the header column, so
		/// ranges 4 and 6 wide give 3 + 5 = 8.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal int CountInputCells()
		{
			int @as = 0;
			if (InputCells == null)
				return 0;

			foreach (tp.ColumnDescriptor @do in InputCells)
				if (@do.resolvedRange != null)
					@as += @do.resolvedRange.Width - 1;

			return @as;
		}

		/// <summary>
		/// Display names in source order, which CopyFrom uses to rebuild a consolidation cache.
		/// </summary>
		internal string[] GetInputNames()
		{
			if (InputCells == null)
				return null;

			string[] @as = new string[InputCells.Length];
			for (int bg = 0; bg < InputCells.Length; bg++)
				@as[bg] = InputCells[bg].GetDisplayName();

			return @as;
		}

		/// <summary>
		/// Writes the consolidation body in the same order that ComputeBodySize counts it, and
		/// returns the number of bytes written.
		/// </summary>
		internal int WriteCells(byte[] @as, int bg)
		{
			if (!Config2.FeatureFlags.atbg(2468))
			{
				int by = bg;

				// Write metarecord
				bg += WriteHeaderBlock(@as, bg);

				for (int @do = 0; @do < InputCells.Length; @do++)
					bg += InputCells[@do].WriteRecord(@as, bg);

				bg += WriteIndexBlock(@as, bg);
				if (InputValues != null)
					bg += WriteLabelBlock(@as, bg);

				return bg - by;
			}
			return 0;
		}

		/// <summary>
		/// Writes four fixed bytes, then three 16-bit values: the source count, the index-row count
		/// (or the source count when there is no index table), and the label field count with the
		/// top bit set for TwoDimensional, so 2 fields give 0x8002. Always reports 10 bytes.
		/// </summary>
		internal int WriteHeaderBlock(byte[] @as, int bg)
		{
			short by = 0;
			if (!Config2.FeatureFlags.atbg(2472))
			{
				by = (short)((InputValues == null ? 0 : InputValues.Length) | (TwoDimensional ? 0x8000 : 0));
				@as[bg++] = 0xD0;
				@as[bg++] = 0x00;
				@as[bg++] = 0x06;
				@as[bg++] = 0x00;
			}

			Array.Copy(BitConverter.GetBytes((short) InputCells.Length), 0, @as, bg, 2);
			Array.Copy(BitConverter.GetBytes((short) (InputIndexes == null ? InputCells.Length : InputIndexes.Length)), 0, @as, bg + 2, 2);
			Array.Copy(BitConverter.GetBytes((short) by), 0, @as, bg + 4, 2);

			return 10;
		}

		/// <summary>
		/// Without an index table, each source gets four fixed bytes. Otherwise each row is two
		/// fixed bytes, its byte length at 2 per index, and then the indexes as 16 bits each, so
		/// three indexes take 4 + 6 = 10 bytes and -1 is written as 0xFFFF.
		/// </summary>
		internal int WriteIndexBlock(byte[] @as, int bg)
		{
			if (!Config2.FeatureFlags.atbg(2476))
			{
				int by = bg;

				if (InputIndexes == null)
				{
					for (int @do = 0; @do < InputCells.Length; @do++)
					{
						@as[bg++] = 0xD2;
						@as[bg++] = 0x00;
						@as[bg++] = 0x00;
						@as[bg++] = 0x00;
					}
					return bg - by;
				}

				for (int ie = 0; ie < InputIndexes.Length; ie++)
				{
					@as[bg++] = 0xD2;
					@as[bg++] = 0x00;

					int @if = InputIndexes[ie].Length;
					Array.Copy(BitConverter.GetBytes((short) (@if*2)), 0, @as, bg, 2);
					bg += 2;

					for (int @in = 0; @in < @if; @in++)
					{
						Array.Copy(BitConverter.GetBytes((short) InputIndexes[ie][@in]), 0, @as, bg, 2);
						bg += 2;
					}
				}
				return bg - by;
			}
			return 0;
		}

		/// <summary>
		/// Writes one label header per field, followed by its strings through CellData.WriteString.
		/// </summary>
		internal int WriteLabelBlock(byte[] @as, int bg)
		{
			if (!Config2.FeatureFlags.atbg(2480))
			{
				int by = bg;

				for (int @do = 0; @do < InputValues.Length; @do++)
				{
					int ie = InputValues[@do].Length;

					// Write a new SXSTRING
					bg += WriteLabelHeader(@as, bg, ie);

					for (int @if = 0; @if < ie; @if++)
						bg += zj.CellData.WriteString(@as, bg, InputValues[@do][@if]);
				}
				return bg - by;
			}
			return 0;
		}

		/// <summary>
		/// Four fixed bytes, then the string count as 16 bits; WriteRowHeader and WriteKindRecord
		/// share this six-byte shape.
		/// </summary>
		internal static int WriteLabelHeader(byte[] @as, int bg, int by)
		{
			@as[bg++] = 0xD1;
			@as[bg++] = 0x00;
			@as[bg++] = 0x02;
			@as[bg++] = 0x00;
			Array.Copy(BitConverter.GetBytes((short) by), 0, @as, bg, 2);
			return 6;
		}

		/// <summary>
		/// The value is cast to short, so only its low 16 bits are written.
		/// </summary>
		internal static int WriteRowHeader(byte[] @as, int bg, int by)
		{
			@as[bg++] = 0xD5;
			@as[bg++] = 0x00;
			@as[bg++] = 0x02;
			@as[bg++] = 0x00;
			Array.Copy(BitConverter.GetBytes((short) by), 0, @as, bg, 2);
			return 6;
		}

		/// <summary>
		/// Writes the numeric value of the kind as 16 bits.
		/// </summary>
		internal static int WriteKindRecord(byte[] @as, int bg, che.BitDepth by)
		{
			@as[bg++] = 0xE3;
			@as[bg++] = 0x00;
			@as[bg++] = 0x02;
			@as[bg++] = 0x00;
			Array.Copy(BitConverter.GetBytes((short) by), 0, @as, bg, 2);
			return 6;
		}

		/// <summary>
		/// Splits a reference into its sheet part and the rest, then tries a table by name, giving
		/// table and sheet. Next it tries a table column span named by two items, giving table, its
		/// sheet, and first and last positions. Last it tries a general lookup, giving object and
		/// sheet. Throws when nothing resolves, and returns null when atbg(2484) is true.
		/// </summary>
		internal static object[] ResolveReference(afe.Workbook2 @as, string bg)
		{
			if (!Config2.FeatureFlags.atbg(2484))
			{
				string[] by = App.Spreadsheet.WorkbookUtilities.SplitSheetReference(bg);
				string @do = by[0];
				string ie = by[1];

				Spreadsheet3.Sheet @if = null;
				if (@do != null)
					@if = @as.FindSheet(@do);

				object @in = null;
				object[] @is = new object[2];
				Owners.ActionKey on = @as.FindTable(ie);
				if (on != null)
				{
					@is[0] = on;
					@is[1] = @if;
					return @is;
				}
				
				object[] @or = new object[4];
				for (int qq = 0; qq < @as.Count; qq++)
				{
					Spreadsheet3.Sheet @add = @as.GetSheet(qq);
					if (@add.EnsureOutline().Count > 0)
					{
						for (int @and=0; @and < @add.EnsureOutline().Count; @and++)
						{
							Owners.ActionKey cut = @add.EnsureOutline().GetAt(@and);
							// Only references at least as long as the table name, containing ':'
							// and ending in a fixed suffix, are considered.
							if (ie.Length < cut.GetName().Length || ie.IndexOf(':') == -1 || !ie.EndsWith(Config2.FeatureFlags.atbh(91958)))
								continue;

							// The rewritten text replaces ie itself, so it carries over to later
							// tables and to the final lookup.
							ie = ie.Replace(Config2.FeatureFlags.atbh(91964), Config2.FeatureFlags.atbh(91972)).Replace(Config2.FeatureFlags.atbh(91978), Config2.FeatureFlags.atbh(91986));					
							string @for = ie.Substring(0, cut.GetName().Length);
							if (@for == cut.GetName())
							{
								int @get = ie.IndexOf(':');
								// The first name runs from two characters after the table name to
								// two characters before ':', and the second from two characters
								// after ':' up to, but not including, the last two characters.
								string @int = ie.Substring(@for.Length + 2, @get - @for.Length - 3);
								string key = ie.Substring(@get + 2, ie.Length - @get - 4);
								int let = cut.GetItems().IndexOfName(@int);
								int @new = cut.GetItems().IndexOfName(key);

								// Both names must exist among the table's items, or the next table
								// is tried.
								if (let != -1 && @new != -1)
								{
									@or[0] = cut;
									@or[1] = cut.GetRange().Worksheet;
									@or[2] = let;
									@or[3] = @new;
									return @or;
								}
							}
						}
					}
				}

				// A reference without a sheet part passes -1 as the sheet index.
				@in = App.Spreadsheet.WorkbookUtilities.ResolveReference(@as, @if == null ? -1 : @if.SheetIndex(), ie.ToCharArray());
				if (@in == null)
					throw new ArgumentException(Config2.FeatureFlags.atbh(91992));

				@is[0] = @in;
				@is[1] = @if;
				return @is;
			}
			return null;
		}
	}
}
