/*
 * Keeps the state of one grid report placed on a sheet. That state covers its extent (OriginX to
 * EndX by rows, OriginY to EndY by columns, with inner start points), the field lists held in
 * Tables, the backing Model with its header entries, and many display and permission settings.
 * Most settings are paired get/set methods that read or write plain fields or bits in Tables,
 * Attributes, Properties or stateBits. Painting is handed to a BorderPainter created afresh on
 * each call, and the range getters call EnsureLoaded whenever IsLoaded is false. SyncColumns and
 * RebuildConditions reconcile fields and their child cells with the Model's headers and shared
 * values, and Validate runs both. Save emits records in a fixed order, or only PreviewData when
 * that is set.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Globalization;
using Metadata9 = zj;
using aba;
using bsr;

namespace Designer{
	[ComVisible(true)]
		public partial class ProjectDocument{
		/// <summary>
		/// SetTracked enumerates Host as a set of ProjectDocument instances, and its opd member
		/// supplies the sheet used by FindCells, ValueItem, CopyValueFrom, ApplyNames and
		/// GetPrinter.
		/// </summary>
		internal agg.ChangeList Host ; 
		/// <summary>
		/// Holds the field lists: Fields (the full list returned by Items) plus RowFields,
		/// ColumnFields, PageFields and DataFields, which GetList selects by AxisKind.
		/// </summary>
		internal cav.SeriesDefinition Tables ; 
		/// <summary>
		/// Flag bits 1, 2, 4, 8, 16, 32, 64 and 128 back the AutoFormat, RowTotals, ColumnTotals,
		/// Outline, Compact, Subtitle, Title and Merged accessors. Options carries the alignment
		/// bit and the indent field.
		/// </summary>
		internal App.Data.Sheets.SheetState Attributes ; 
		/// <summary>
		/// Source of header entries, input cells and the size cursor. Several accessors check it
		/// for null and others dereference it directly.
		/// </summary>
		internal Spreadsheet.DataTable2 Model ; 
		internal Styles2.CellStyle Properties ; 
		internal Sessions.TreeItem CurrentItem ; 
		/// <summary>
		/// Each entry is an int[]. Entry i stands for sheet row BaseIndex + i in FindRowsWith and
		/// FindSegmentOwner, and FindSegmentOwner reads element column + 4. Null is allowed, and
		/// SegmentCount then reports zero.
		/// </summary>
		internal ArrayList Segments ; 
		/// <summary>
		/// Entries are int[]. CopyFrom deep-copies them together with Segments, and Save writes
		/// them as the second block record. Null counts as zero in LinkCount.
		/// </summary>
		internal ArrayList Links ; 
		/// <summary>
		/// OriginX..EndX is the row span and OriginY..EndY the column span used by the range
		/// getters. BaseIndex, DataStartX and DataStartY mark inner starts. Resize and the shift
		/// methods move them by the same offset so the sizes are kept.
		/// </summary>
		internal int OriginX ; 
		internal int EndX ; 
		internal int OriginY ; 
		internal int EndY ; 
		internal int DataStartX ; 
		internal int BaseIndex ; 
		internal int DataStartY ; 
		internal bool SharedFlag ; 
		/// <summary>
		/// False means the layout has not been painted for current ranges. PrimaryRange and
		/// SecondaryRange call EnsureLoaded to set it, and SetBorderStyle clears it. CopyFrom reads
		/// this document's own value before overwriting it at the end.
		/// </summary>
		internal bool IsLoaded ; 
		/// <summary>
		/// SetDirty(true) also raises LayoutPending and RenderPending, while SetDirty(false) leaves
		/// them as they are.
		/// </summary>
		internal bool Dirty ; 
		internal bool LayoutPending ; 
		internal bool RenderPending ; 
		internal bool OptionA ; 
		internal int ValueA ; 
		internal bool OptionB ; 
		internal int ValueB ; 
		/// <summary>
		/// Stored as decimals minus one, with 127 standing for zero decimals. GetDecimals and
		/// SetDecimals convert between the two forms.
		/// </summary>
		internal int Precision ; 
		internal bool EditMode ; 
		internal bool EditRangesAllowed ; 
		internal bool GridShown ; 
		internal bool HeaderShown ; 
		internal bool ZeroShown ; 
		internal bool IsLocked ; 
		internal bool Suppressed ; 
		internal bool SortAllowed ; 
		internal bool FilterAllowed ; 
		internal bool InsertAllowed ; 
		internal bool DeleteAllowed ; 
		internal bool OutlineShown ; 
		internal string Caption ; 
		internal string Comment ; 
		internal string AuxText ; 
		internal string AuxKey ; 
		internal int AuxCount ; 
		/// <summary>
		/// List of byte[] records. When non-null, CopyFrom and Save handle only these records, and
		/// Bounds reads the extent from the first one.
		/// </summary>
		internal ArrayList PreviewData ; 
		internal App.Images.IconImage Tracker ; 
		internal int AuxIndex ; 
		/// <summary>
		/// Stored records replayed by Save. When it is empty, Save writes common elements instead.
		/// </summary>
		internal Records5.RecordList Styles ; 
		internal Formatting3.CellStyle [ , ] BorderGrid ; 
		internal Formatting3.CellStyle [ , ] DiagonalGrid;
		internal bool HasValue;
		internal App.Collections5.ItemList Cells;
		internal bool IsCustom;
		internal Grid.Collections.EntryCollection Tag;
		internal abh.Binding3 Printing;
		internal Sessions.TreeItem LastItem;
		/// <summary>
		/// Holds null, a string, a PivotStyleKind or a Group, set by SetText, SetValueKind and
		/// CopyValueFrom. ValueItem, GetText and GetValueKind branch on which of these it holds.
		/// </summary>
		private object valueSource;
		private bool hidden;
		private bool highlighted;
		private string label;
		private string note;
		internal int Order;
		/// <summary>
		/// Bits 1, 2, 4, 8 and 16 back the Pinned, Frozen, Grouped, Filtered and Sorted accessors,
		/// in that order.
		/// </summary>
		private byte stateBits;

		internal void Refresh(){
			// A new painter bound to this document is built on every call, so nothing is carried
			// over from earlier painting.
			Spreadsheet.Borders.BorderPainter painter = new Spreadsheet.Borders.BorderPainter(this);
			painter.TryApplyBorders();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasPreview(){
			// The same null test on PreviewData selects the raw-record path in Bounds, CopyFrom
			// and Save.
			return !(this.PreviewData==null);
		}

		/// <summary>
		/// Derives a default extent from the origin: 14 rows and 7 columns. With OriginX 2 and
		/// OriginY 1 it gives EndX 15, EndY 7, DataStartX and BaseIndex 3, and DataStartY 2.
		/// </summary>
		private void InitializeBounds(){
			this.EndX=this.OriginX+13;
			this.EndY= (short) (this.OriginY + 6);
			this.DataStartX=this.BaseIndex=this.OriginX+1;
			this.DataStartY=this.OriginY+1;
		}

		/// <summary>
		/// Brings Tables.Fields in line with a RowCollection built fresh from the Model, matching
		/// entries by DefaultCaption. Unmatched old fields are dropped from Fields and from their
		/// axis list, new captions are inserted at their fresh Index, and every field is then
		/// renumbered.
		/// </summary>
		internal void SyncColumns(Geometry3.Extent range){
			// Iterates over a clone because entries are removed from Fields.items inside the loop.
			ArrayList existing=(ArrayList) this.Tables.Fields.items.Clone(); 
			int existingCount=existing.Count; 
			Rows.RowCollection fresh=new Rows.RowCollection(this, this.Model); 
			// Starts with every fresh caption. Each caption matched by an old field is taken out
			// below, so what remains afterwards are the new ones.
			ArrayList added=new ArrayList(); 
			for(int i=0; i<fresh.Count(); i++)
				added.Add(fresh.GetAt(i).DefaultCaption()); 
			for(int i=0; i<existingCount; i++){
				bool keep=false;
				for(int j=0; j<fresh.Count(); j++)
					if(fresh.GetAt(j).DefaultCaption().Equals(((Sessions.TreeItem)existing[i]).DefaultCaption())){
					keep=true;
					added.Remove(fresh.GetAt(j).DefaultCaption());
					break;
				}
				Sessions.TreeItem candidate=(Sessions.TreeItem) existing[i];
				// An unmatched field is still kept when it is source-enabled or owns a schema with
				// at least one child.
				if(candidate.IsSourceEnabled() || (candidate.Schema()!=null && candidate.Schema().Children.Count>0))
					keep=true;
				if(! keep){
					Sessions.TreeItem removed=(Sessions.TreeItem) existing[i];
					this.Tables.Fields.items.Remove(removed); 
					// The dropped field is also taken out of the axis list that matches its Kind.
					// For any other Kind, a locked field has the data-field entries whose org
					// equals it removed.
					switch (removed.Kind){
						case Axes2.AxisKind.all : this.Tables.DataFields.items.Remove(removed); break;
						case Axes2.AxisKind.xlNumFmt: this.Tables.ColumnFields.items.Remove(removed); break;
						case Axes2.AxisKind.any: this.Tables.RowFields.items.Remove(removed); break;
						default:
							if(removed.IsLocked()){
								for(int k=0; k<this.Tables.DataFields.items.Count; k++){ 
									if( ((Sessions.TreeItem) this.Tables.DataFields.items[k]).org.Equals(removed))
										this.Tables.DataFields.items.RemoveAt(k); 
								}
							} 
							break; 
						case Axes2.AxisKind.xlStyle:
							this.Tables.PageFields.items.Remove(removed); 
							break;
					}
				}
			}
			// Insertion follows the order of the fresh captions. Each item goes to the Index it
			// has in the fresh collection, so earlier inserts shift the positions seen by later
			// ones.
			if(added.Count>0){  //sublist expansion 
				foreach(string caption in added){ 
					Sessions.TreeItem item=fresh.FindByName(caption); 
					this.Tables.Fields.items.Insert(item.Index, item); 
				}
			}
			for(int i=0; i<this.Tables.Fields.items.Count; i++){ //reordering
				Sessions.TreeItem item=(Sessions.TreeItem) this.Tables.Fields.items[i]; 
				item.ItemId(i); 
			}
		}

		/// <summary>
		/// For every Model header, re-points the field at the same position to that header and
		/// rebuilds its child cells from the header's shared values. Source-enabled fields and
		/// fields with a schema are skipped. Hidden cells are rebuilt in shared-value order,
		/// existing flags are carried over by equal value, visible cells are moved to the end, and
		/// a page field's selected cell is restored by value. Items must hold at least as many
		/// fields as Model.Headers.
		/// </summary>
		internal void RebuildConditions(){
			if (this.Model !=null){
				for(int i=0; i < this.Model.Headers.Count; i++){
					object cursorValue = null; 
					bool hasCursor = false; 
					Sessions.TreeItem item=this.Items().GetAt(i); 
					if(!item.IsSourceEnabled() && item.Schema()==null){
						int cursor=0; 
						int nullIndex = -1; 
						bool nullAdded = false; 
						// For a page-kind field, the value at the Weight cursor is remembered. It
						// is matched again by value after the cells are rebuilt.
						if(item.Kind==Axes2.AxisKind.xlStyle){
							cursor=item.Weight(); 
							if(cursor >=0 && cursor < item.Children().CellCount()){
								cursorValue= item.Children().ItemAt(cursor).Value(); 
								hasCursor = true; 
							}
						}
						item.RefreshChildStates(); 
						// Snapshot of the old cells, used later to copy flags onto new cells that
						// hold the same value.
						ArrayList previous=(ArrayList) item.Children().cells.Clone(); 
						item.Source=(Metadata9.CellData) this.Model.Headers[i]; 
						if(item.ChildItems!=null && item.ChildItems.CellCount() > 0){ 
							// Maps each non-null shared value to its position. Hashtable.Add
							// throws if two shared items hold equal values. nullIndex ends at the
							// last position that holds null.
							Hashtable positions=new Hashtable(); 
							if(item.Source.sharedItems!=null){
								int valueCount=item.Source.sharedItems.Count;  
								for(int v=0; v < item.Source.sharedItems.Count; v++){ 
									object value=((App.Data3.NamedValue) item.Source.sharedItems[v]).Value; 
									if(value!=null) 
										positions.Add(value, v);
									else nullIndex=v; 
								} 
								ArrayList visibleCells = new ArrayList();
								// Visible cells are taken out and held aside, and their values
								// leave the map so they are not recreated. Hidden cells are
								// removed, except a null-payload cell whose Index is at or above
								// valueCount when the source contains a blank. The c-- keeps the
								// loop on the element that shifted into place.
								for(int c=0; c < item.ChildItems.CellCount(); c++){ 
									Cells.Cell cell=item.ChildItems.ItemAt(c); 
									if (cell.Visible()){ 
										item.ChildItems.RemoveCellAt(c--);
										positions.Remove(cell.payload);
										visibleCells.Add(cell);
									}else if ( cell.payload == null ) { 
										if(item.Source.ContainsBlank()){
											if(cell.Index() < valueCount) item.ChildItems.RemoveCellAt(c--); 
										}
										else item.ChildItems.RemoveCellAt(c--); 
									} 
									else if(positions.ContainsKey(cell.payload)) item.ChildItems.RemoveCellAt(c--); 
									else item.ChildItems.RemoveCellAt(c--); 
								}
								// Adds one cell per remaining shared position in ascending order
								// while fewer than valueCount cells exist. Example: values [A,
								// null, B] give positions {A:0, B:2} and nullIndex 1. Key 0 adds a
								// cell with Index 0. Key 2 brings the count to 2, which equals
								// nullIndex + 1, so that cell takes Index 1 and another cell with
								// Index 2 is added.
								if(positions.Count>0) { 
									ArrayList order=new ArrayList(positions.Values); 
									order.Sort();
									foreach(int key in order) { 
										bool present = false;
										// Confirms the key is still a mapped position before a
										// cell is added for it.
										IDictionaryEnumerator entries=positions.GetEnumerator();
										while(entries.MoveNext()) 
											if((int)entries.Value==key) {
												present = true;
												break;
											}
										if(!present)
											continue;
										if(item.ChildItems.CellCount() < valueCount){
											Cells.Cell newCell=new Cells.Cell(item.ChildItems);
											item.ChildItems.AddCell(newCell); 
											if (nullIndex == -1) 
												newCell.Index(item.ChildItems.CellCount() - 1); 
											else if (item.ChildItems.CellCount() == nullIndex + 1){ 
												newCell.Index(nullIndex);
												Cells.Cell nextCell=new Cells.Cell(item.ChildItems); 
												item.ChildItems.AddCell(nextCell);
												nextCell.Index(item.ChildItems.CellCount() - 1); 
												nullAdded = true;
											}
											else newCell.Index(item.ChildItems.CellCount() - 1);
											// A new cell inherits the flags of any old cell with
											// an equal Value, and the last such match wins.
											foreach(Cells.Cell old in previous) 
												if (object.Equals(old.Value(), newCell.Value())) newCell.flags=old.flags;
										}
									}
								}
								// Adds a blank cell when the source has blanks and none was placed
								// during the loop above. It copies the flags of an old cell whose
								// value is null.
								if(item.Source.ContainsBlank() && ! nullAdded &&  nullIndex< valueCount){ 
									Cells.Cell nullCell=new Cells.Cell(item.ChildItems); 
									item.ChildItems.AddCell(nullCell); 
									nullCell.Index(nullIndex); 
									foreach(Cells.Cell old in previous)
										if (old.Value()== null)
											nullCell.flags=old.flags; 
								}
								// Visible cells go back in after all rebuilt cells, so they always
								// end up last.
								if(visibleCells.Count>0) { 
									foreach(Cells.Cell cell in visibleCells)
										item.ChildItems.AddCell(cell); 
								}
								// Sets Weight to the first cell equal to the remembered value. If
								// no cell matches, Weight is left as RefreshChildStates set it.
								if(hasCursor){ 
									int position =0; 
									for (; position< item.ChildItems.CellCount(); position++){ 
										Cells.Cell cell = item.ChildItems.ItemAt(position); 
										if(object.Equals(cursorValue, cell.Value())) 
											break; 
									}
									if(position < item.ChildItems.CellCount())
										item.Weight((short) position);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns sheet rows, BaseIndex plus the segment position, for segments whose first
		/// element equals value. With BaseIndex 5 and matches at segments 0 and 2, the result is
		/// [5, 7]. An empty list means no match.
		/// </summary>
		internal ArrayList FindRowsWith(int value) {
			ArrayList rows=new ArrayList(); 
			for(int i=0; i < this.Segments.Count; i++){ 
				int[] segment = (int[]) this.Segments[i]; 
				if(segment[0] == value) 
					rows.Add(i + this.BaseIndex); 
			}
			return rows;
		}

		/// <summary>
		/// Returns a position that depends on the list. For row-kind items it is the position in
		/// Rows offset to a sheet row, for column-kind items the raw position in Columns, and for
		/// every other kind the position in Headers. With OriginX 3, the third row item gives 6. -1
		/// means not found.
		/// </summary>
		internal int IndexOfItem (Sessions.TreeItem item){
			if(item.Kind == Axes2.AxisKind.any){ 
				for(int i = 0; i < this.Rows().Count(); i++) 
				{
					Sessions.TreeItem row = this.Rows().GetAt(i); 
					if(row.Equals(item)) 
						return i + OriginX + 1;	
				} 
			}
			else if (item.Kind == Axes2.AxisKind.xlNumFmt) { 
				for(int i=0; i < this.Columns().Count(); i++)
				{
					Sessions.TreeItem column = this.Columns().GetAt(i); 
					if(column.Equals(item))  
						return i;  
				}
			}
			else
			{ 
				for(int i=0; i < this.Headers().Count(); i++)
				{
					Sessions.TreeItem header = this.Headers().GetAt(i); 
					if(header.Equals(item))  
						return i;  
				}
			} 
			return -1;
		}
		
		/// <summary>
		/// Tests every cell of the primary or secondary range in row-major order against criterion.
		/// It returns {row, column} pairs for cells where the evaluator returns a boxed true. Any
		/// non-bool result, such as an error value, counts as no match.
		/// </summary>
		internal ArrayList FindCells(object criterion, bool primary) {
			ArrayList matches=new ArrayList(); 
			Geometry3.Extent range; 

			// The range getters can trigger EnsureLoaded and thus a repaint before the scan
			// starts.
			if(primary)	range=this.PrimaryRange(); 
			else range=this.SecondaryRange(); 

			for(int row=range.RowStart; row<=range.RowEnd; row++)
				for(int column=range.ColumnStart;column <=range.ColumnEnd; column++){ 
					Evaluation2.Cell cell;
					cell=this.Host.opd.SheetData().GetItem(row , column);
					object result=Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(cell.GetTypedValue(), criterion, Config2.FeatureFlags.atbh(126114), false); 
					if(result is bool && (bool) result) { 
						matches.Add(new int[] { row, column }); 
					} 
				}
			return matches;
		}

		/// <summary>
		/// Returns the position of the first hidden segment with the given display index. Zero
		/// means both no match and a match at position 0.
		/// </summary>
		internal int FindSegment(int displayIndex) { 
			for(int i=0; i < this.Segments.Count; i++) {
				Fields2.FieldDescriptor field = new Fields2.FieldDescriptor((int[]) this.Segments[i]); 
				if(field.IsHidden() && field.GetDisplayIndex() == displayIndex)
					return i;
			}
			return 0;
		}

		/// <summary>
		/// row is a sheet row turned into a segment position through BaseIndex, so with BaseIndex
		/// 10, row 12 reads Segments[2]. A row outside the segment list throws from ArrayList.
		/// </summary>
		internal int FindSegmentOwner(int row, int column) { 
			int[] segment = (int[]) this.Segments[row - this.BaseIndex];
			// The key for a column sits four places after the column number in the segment array.
			int key = segment[column + 4]; 
			// Finds the first visible-measure segment whose ajax entry for the same column equals
			// the key. It returns that segment as a sheet row, or 0 when none matches.
			for(int i=0; i < this.Segments.Count; i++) {
				Fields2.FieldDescriptor field=new Fields2.FieldDescriptor((int[]) this.Segments[i]);
				if(! field.IsVisibleMeasure())
					continue; 
				if(field.ajax[column] == key)
					return i + BaseIndex;
			}
			return 0;
		}
	
		/// <summary>
		/// Resolves valueSource into a Group from the book's owner. Null gives the built-in DEFAULT
		/// group, a string is looked up by name, a PivotStyleKind gives that built-in group, and a
		/// Group is returned as is. Anything else gives the built-in xlSheetHidden group.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal Groups2.Group ValueItem() {
			if( this.valueSource == null)
				return this.Host.opd.Book().GetOwner().GetBuiltInGroup(ami.PivotStyleKind.DEFAULT); 
			if( this.valueSource is string)
				return this.Host.opd.Book().GetOwner().FindGroup((string) this.valueSource); 
			if(this.valueSource is ami.PivotStyleKind)
			{
				return this.Host.opd.Book().GetOwner().GetBuiltInGroup((ami.PivotStyleKind) this.valueSource); 
			}
			else if (this.valueSource is Groups2.Group)
				return (Groups2.Group) this.valueSource; 
			return this.Host.opd.Book().GetOwner().GetBuiltInGroup(ami.PivotStyleKind.xlSheetHidden); 
		}

		/// <summary>
		/// Text form of valueSource: null for null, the string itself, a Group's name, or otherwise
		/// the visibility name of the stored PivotStyleKind.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public string GetText() { 
			if( this.valueSource == null)
				return null; 
			if(this.valueSource is string)
				return (string) this.valueSource; 
			else if (this.valueSource is Groups2.Group)
				return ((Groups2.Group)this.valueSource).GetName(); 
			return Checks.AlignmentStyles.GetVisibilityName((ami.PivotStyleKind) this.valueSource); 
		}

		/// <summary>
		/// Always sets HasValue. A text that parses to xlSheetVeryHidden or DEFAULT is kept as
		/// text, so GetValueKind later reports it as xlSheetVeryHidden, even when it parsed to
		/// DEFAULT. Other parses store only the kind, and GetText then returns the kind's name
		/// rather than the original text.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public void SetText(string text){
			this.HasValue = true; 
			ami.PivotStyleKind kind = Checks.AlignmentStyles.ParseVisibility(text); 
			switch(kind) {
				case ami.PivotStyleKind.xlSheetVeryHidden:
				case ami.PivotStyleKind.DEFAULT:
					valueSource = text; break; 
				default :
					valueSource = kind; break;
			}
		}

		/// <summary>
		/// Reports DEFAULT when nothing is set and xlSheetVeryHidden for any text. Otherwise it
		/// casts valueSource to PivotStyleKind.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public ami.PivotStyleKind GetValueKind() { 
			if (this.valueSource == null) 
				return ami.PivotStyleKind.DEFAULT; 
			if(this.valueSource is string) 
				return ami.PivotStyleKind.xlSheetVeryHidden;  
			return (ami.PivotStyleKind) this.valueSource; 
		}

		/// <summary>
		/// Stores the kind directly and sets HasValue, with no parsing.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public void SetValueKind(ami.PivotStyleKind kind){
			this.HasValue = true; 
			this.valueSource = kind; 
		}

		/// <summary>
		/// Runs only when the source has no Cells or has a valueSource set. It finds or adds a
		/// group in this book named after the source's resolved group, copies the source group's
		/// content into it, then stores that Group as valueSource. SetText runs first only to raise
		/// HasValue and is then overwritten.
		/// </summary>
		public void CopyValueFrom(ProjectDocument source) { 
			Runtime2.Workbook2 book=this.Host.opd.BookName().Worksheets();
			if((source.Cells.Count ==0) || (source.valueSource != null))
			{
				int location = book.GetOwner().IndexOfOrAdd( source.ValueItem().GetName()); 
				Groups2.Group group = book.GetOwner().GetGroup(location);	
				group.CopyFrom(source.ValueItem()); 
				this.SetText( group.GetName()); 
				this.valueSource = group; 
			}
		}
		
		internal void CopyFrom(ProjectDocument source){
			// A document with PreviewData copies only deep copies of those records and returns.
			// None of the other fields are copied in that case.
			if(source.PreviewData != null){
				this.PreviewData = new ArrayList(); 
				foreach(byte[] record in source.PreviewData){
					byte[] copy = new byte[record.Length]; 
					Array.Copy(record, copy, copy.Length);
					this.PreviewData.Add(copy); 
				}
				return;
			}
			
			this.OriginX=source.OriginX;
			this.OriginY=source.OriginY;
			this.EndX=source.EndX;
			this.EndY=source.EndY;
			this.DataStartY=source.DataStartY;
			this.BaseIndex=source.BaseIndex;
			this.DataStartX=source.DataStartX; 

			this.Dirty = source.Dirty;  

			// Segments and Links are deep-copied only when this document is already loaded. The
			// test reads this object's IsLoaded, which is not overwritten until the last line.
			if(this.IsLoaded) { 
				if(source.Segments !=null) { 
					this.Segments = new ArrayList(source.Segments.Count); 
					foreach(int[] segment in source.Segments){ 
						int[] entry=new int[segment.Length]; 
						Array.Copy(segment, entry, entry.Length); 
						this.Segments.Add(entry); 
					}
				}
				if(source.Links != null){ 
					this.Links = new ArrayList(source.Links.Count);  
					foreach(int[] link in source.Links) { 
						int[] entry=new int[link.Length]; 
						Array.Copy(link, entry, entry.Length); 
						this.Links.Add(entry); 
					}
				}
			}

			this.Properties = new Styles2.CellStyle(this); 
			this.Properties.CopyFrom(source.Properties); 

			// Goes through text, so a Group held by the source arrives as its name, stored as text
			// or as a parsed kind, and not as the same Group object.
			this.SetText(source.GetText()); 

			this.Precision = source.Precision; 
			this.LayoutPending = source.LayoutPending;
			this.RenderPending = source.RenderPending;

			this.SortAllowed = source.SortAllowed;
			this.FilterAllowed = source.FilterAllowed;
			this.Suppressed = source.Suppressed;
			this.IsLocked = source.IsLocked;

			this.EditMode = source.EditMode;
			this.note = source.note;
			this.label = source.label;
			
			Spreadsheet3.Sheet sheet = this.Host.opd;
			// The Model is obtained from the book's pivot cache list through AcquireEntry for this
			// sheet, not assigned from the source.
			this.Model = sheet.Book().GetPivotCaches().AcquireEntry(source.Model, sheet);

			this.Tables = new cav.SeriesDefinition(this, source.Description());
			
			// Fields are reset to the source's count first. Layout is copied only when Items then
			// reports at least one field.
			this.Tables.ResetFields(source.Tables.Fields.Count());
			if(this.Items().Count() >0)
				this.Tables.CopyLayoutFrom(source.Tables);

			this.Attributes = new App.Data.Sheets.SheetState(this);
			this.Attributes.CopyFrom(source.Attributes);

			this.Tracker = new App.Images.IconImage(); 
			this.Tracker.CopyFrom(source.Tracker);
			// Unlike Properties, Attributes and Tracker, Styles is not recreated. The existing
			// object copies from the source.
			this.Styles.CopyFrom(source.Styles); 

			this.IsLoaded = source.IsLoaded;
		}

		internal void EnsureLoaded() {
			// IsLoaded is set before painting, so a PrimaryRange or SecondaryRange call made while
			// painting finds it true and does not re-enter here. The flag is set even when no
			// painting happens.
			this.IsLoaded = true;
			Spreadsheet.Borders.BorderPainter painter = new Spreadsheet.Borders.BorderPainter(this);
			if(this.Model != null && this.Model.Results != null) 
				painter.ApplyBorders(); 
		}

		public void SelectByName(Axes2.AxisKind kind, string name) { 
			// The current item is tried first. After that the first item whose caption is equal by
			// string equality wins, and no match does nothing.
			if(this.Item() != null && name == Item().DefaultCaption()) {
				this.SelectItem(kind, this.Item());
				return;
			}

			for(int i=0; i < this.Items().Count(); i++)
				if( this.Items().GetAt(i).DefaultCaption() == name) {
					this.SelectItem(kind, this.Items().GetAt(i)); 
					return;
				}
		}
		
		public void SelectAt(Axes2.AxisKind kind, int index) { 
			this.SelectItem(kind, this.Items().GetAt(index));
				
		}

		/// <summary>
		/// AxisKind.unused does nothing. A source-enabled item is accepted only for AxisKind.all
		/// and throws otherwise. The item is then detached from the list that GetList picks for the
		/// kind.
		/// </summary>
		public void SelectItem(Axes2.AxisKind kind, Sessions.TreeItem item) {
			if(kind != Axes2.AxisKind.unused) {
				if(item.IsSourceEnabled() && kind != Axes2.AxisKind.all) throw new ArgumentException(Config2.FeatureFlags.atbh(126200)); 
				GetList(kind).DetachItem(item); 
			}
		}

		/// <summary>
		/// Uses the first item with an equal caption, or returns -1 when none matches.
		/// </summary>
		public int IndexByName(Axes2.AxisKind kind, string name) { 
			for(int i=0; i < this.Items().Count(); i++)
				if( this.Items().GetAt(i).DefaultCaption() == name)
					return this.IndexOf(kind, this.Items().GetAt(i)); 
			return -1;
		}

		public int IndexAt(Axes2.AxisKind kind, int index) { 
			return this.IndexOf(kind, this.Items().GetAt(index)); 
		}

		/// <summary>
		/// Applies the same kind rules as SelectItem, then adds the item to the list for that kind
		/// and returns whatever AddItem on that list returns. AxisKind.unused returns -1 and adds
		/// nothing.
		/// </summary>
		public int IndexOf(Axes2.AxisKind kind, Sessions.TreeItem item){
			if(kind != Axes2.AxisKind.unused) {
				if(item.IsSourceEnabled() && kind != Axes2.AxisKind.all) throw new ArgumentException(Config2.FeatureFlags.atbh(126274)); 
				return GetList(kind).AddItem(item); 
			}
			return -1;
		}
		
		/// <summary>
		/// After the Model gains the header, the last entry of Tables.Fields is added to the
		/// data-field list when addToHeaders is true.
		/// </summary>
		public void AddItem(string name, string source, bool addToHeaders) { 
			this.Model.AddHeader (name, source); 
			if(addToHeaders) 
				this.IndexAt(Axes2.AxisKind.all, this.Tables.Fields.Count() - 1); 
		}
		
		public void AddItem (string name, string source) { 
			this.AddItem(name, source, true); 
		}

		/// <summary>
		/// Maps each AxisKind to one field list. Any kind not listed throws ArgumentException.
		/// </summary>
		public Rows.RowCollection GetList (Axes2.AxisKind kind){ 
			switch(kind){ 
				case Axes2.AxisKind.unused: return this.Items(); 
				case Axes2.AxisKind.xlNumFmt: return this.Columns(); 
				case Axes2.AxisKind.xlStyle: return this.Footers(); 
				case Axes2.AxisKind.all: return this.Headers();
				case Axes2.AxisKind.any: return this.Rows(); 
				default: throw new ArgumentException (Config2.FeatureFlags.atbh(126376)); 
			}
		}

		/// <summary>
		/// Rows, Columns, Footers and Headers return the row, column, page and data field lists of
		/// Tables. Items returns the full Fields list.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public Rows.RowCollection Rows() { 
			return this.Tables.RowFields;  
		}

		[System.Runtime.CompilerServices.SpecialName]
			public Rows.RowCollection Columns() { 
			return this.Tables.ColumnFields; 
		}
		
		[System.Runtime.CompilerServices.SpecialName]
			public Rows.RowCollection Footers(){ 
			return this.Tables.PageFields; 
		}

		[System.Runtime.CompilerServices.SpecialName]
			public Rows.RowCollection Headers() { 
			return this.Tables.DataFields;   
		}
		
		[System.Runtime.CompilerServices.SpecialName]
			public Sessions.TreeItem Item() { 
			return this.CurrentItem;
		}

		[System.Runtime.CompilerServices.SpecialName]
			public Rows.RowCollection Items() { 
			return this.Tables.Fields; 
		}

		[System.Runtime.CompilerServices.SpecialName]
			public Grid.Collections.EntryCollection GetTag() { 
			return this.Tag;  
		}
		
		[System.Runtime.CompilerServices.SpecialName]
			internal int SegmentCount() { 
			if(this.Segments != null) 
				return this.Segments.Count;  
			return 0;  
		}
		
		[System.Runtime.CompilerServices.SpecialName]
			internal int LinkCount() { 
			if(this.Links != null) 
				return this.Links.Count;  
			return 0;  
		} 

		/// <summary>
		/// Rows from OriginX to BaseIndex - 1 and columns from DataStartY to EndY. With OriginX 2,
		/// BaseIndex 3, DataStartY 2 and EndY 7 this is rows 2..2 and columns 2..7.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public Geometry3.Extent PrimaryRange() { 
			if(! this.IsLoaded) 
				this.EnsureLoaded(); 
			return new Geometry3.Extent { 
				RowStart=this.OriginX, 
				RowEnd=this.BaseIndex - 1, 
				ColumnStart=this.DataStartY, 
				ColumnEnd=this.EndY 
			}; 
		}
		
		/// <summary>
		/// Rows start at BaseIndex when there are no column fields, else at DataStartX, and end at
		/// EndX. Columns run from OriginY to one before DataStartY, or to DataStartY itself when it
		/// is not past OriginY. With OriginY 1 and DataStartY 2, columns are 1..1.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public Geometry3.Extent SecondaryRange() { 
			if(! this.IsLoaded) 
				this.EnsureLoaded(); 
			Geometry3.Extent range = new Geometry3.Extent(); 
			if(this.Columns().Count() == 0) 
				range.RowStart = this.BaseIndex; 
			else 
				range.RowStart = this.DataStartX; 
			range.ColumnStart = this.OriginY; 
			range.ColumnEnd =	(this.DataStartY > this.OriginY) ? this.DataStartY -1 : this.DataStartY; 
			range.RowEnd = this.EndX; 
			return range;
		}

		/// <summary>
		/// The rows after the primary range, down to the secondary range's end, across the primary
		/// columns. With the defaults above this is rows 3..15 and columns 2..7.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public Geometry3.Extent CombinedRange() { 
			Geometry3.Extent primary = this.PrimaryRange(); 
			Geometry3.Extent secondary = this.SecondaryRange(); 
			return new Geometry3.Extent { 
				RowStart = primary.RowEnd + 1, 
					ColumnStart = primary.ColumnStart, 
					RowEnd = secondary.RowEnd, 
					ColumnEnd = primary.ColumnEnd 
					}; 
		}

		/// <summary>
		/// With preview records, the extent is read from the first record through BitConverter at
		/// byte offsets 4, 6, 8 and 12 as unsigned 16-bit values. Otherwise the stored extent is
		/// returned, after a repaint for a shared document whose Model has Results.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public Geometry3.Extent Bounds() {
			Geometry3.Extent bounds = new Geometry3.Extent(); 
			if(this.HasPreview()) {
				byte []entry=(byte[]) this.PreviewData[0]; 
				bounds.RowStart = BitConverter.ToUInt16(entry, 4); 
				bounds.RowEnd = BitConverter.ToUInt16(entry, 6); 
				bounds.ColumnStart = BitConverter.ToUInt16(entry, 8); 
				bounds.ColumnEnd = BitConverter.ToUInt16(entry, 12); 
				return bounds; 
			}
			else if(this.IsShared()) {
				if (this.Model.Results != null) {
					Spreadsheet.Borders.BorderPainter painter = new Spreadsheet.Borders.BorderPainter(this);
					painter.ApplyBorders(); 
				} 
			}
			bounds.RowStart = this.OriginX; 
			bounds.ColumnStart = this.OriginY; 
			bounds.RowEnd = this.EndX; 
			bounds.ColumnEnd = this.EndY;  
 			return bounds; 
		}

		/// <summary>
		/// Extends the top of Bounds upward by one more than the page-field count, or by 2 when
		/// there are no page fields, and clamps it at 0. OriginX 5 with three page fields gives 1,
		/// and OriginX 1 with none gives 0.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public Geometry3.Extent OffsetBounds() {
			int footerRows = this.Tables.PageFields.Count() == 0 ? 2 : this.Tables.PageFields.Count() + 1; 
			int start = this.OriginX - footerRows; 
			start = start > 0 ? start : 0;
			Geometry3.Extent bounds = this.Bounds(); 
			bounds.RowStart = start; 
			return bounds;
		}

		/// <summary>
		/// Moves the origin to (row, column) after validating both indices, shifting every
		/// dependent coordinate by the same offsets. Moving OriginX from 2 to 10 adds 8 to
		/// BaseIndex, DataStartX and EndX. The column offset and OriginY pass through a short cast.
		/// </summary>
		public void Resize(int row, int column) { 
			App.Spreadsheet.WorkbookUtilities.ValidateRowIndex(row); 
			App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(column);
			int rowOffset = row - this.OriginX; 
			short columnOffset = (short) (column- this.OriginY); 

			this.OriginX= row;
			this.OriginY= (short) column; 
			this.BaseIndex += rowOffset;
			this.DataStartX += rowOffset; 
			this.DataStartY += columnOffset; 
			this.EndY += columnOffset; 
			this.EndX += rowOffset; 
		}

		public void ResizeFromText(string address) {
			int row = 0, column = 0; 
			// The address text is parsed into row and column numbers, which Resize then validates.
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(address, out row, out column); 
			this.Resize(row, column); 
		}

		/// <summary>
		/// Read-only, Expanded and Bordered are bits 1, 2 and 8 of Tables.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public bool IsReadOnly() { return this.Tables.HasFlag(1); }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetReadOnly(bool value) { this.Tables.SetFlag(value, 1); } 
		[System.Runtime.CompilerServices.SpecialName]
			public bool IsDirty() { return this.Dirty; } 
		/// <summary>
		/// Marking dirty also schedules layout and render. Clearing it leaves both pending flags
		/// unchanged.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public void SetDirty(bool value) { 
			this.Dirty=value; 
			if(value) { 
				this.LayoutPending = true; 
				this.RenderPending = true; 
			} 
		} 
		[System.Runtime.CompilerServices.SpecialName]
			public bool IsExpanded() { return this.Tables.HasFlag(2); }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetExpanded(bool value) { this.Tables.SetFlag(value, 2); } 
		[System.Runtime.CompilerServices.SpecialName]
			public bool IsTitleVisible() { return this.Attributes.HasFlag(64); } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetTitleVisible(bool value) { this.Attributes.SetFlag(value, 64); } 
		/// <summary>
		/// The title text is kept in Attributes.Author and the subtitle in Attributes.Title. Both
		/// getters turn null into an empty string.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public string Title() { 
			if( this.Attributes.Author == null) 
				return ""; 
			return this.Attributes.Author; 
		}
		[System.Runtime.CompilerServices.SpecialName]
			public void SetTitle(string value) { this.Attributes.Author = value; } 

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsSubtitleVisible() { return this.Attributes.HasFlag(32); } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetSubtitleVisible(bool value) { this.Attributes.SetFlag(value, 32); } 
		[System.Runtime.CompilerServices.SpecialName]
			public string Subtitle() { 
			if( this.Attributes.Title == null) 
				return ""; 
			return this.Attributes.Title; 
		}
		[System.Runtime.CompilerServices.SpecialName]
			public void SetSubtitle(string value) { this.Attributes.Title = value; } 

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsBordered() { return this.Tables.HasFlag(8); }
		/// <summary>
		/// Turning borders off also applies the style none through SetBorderStyle, which clears
		/// IsLoaded.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public void SetBordered(bool value) { 
			this.Tables.SetFlag(value, 8);
			if (!value) SetBorderStyle(States.AssemblyKind.none); 
		}

		[System.Runtime.CompilerServices.SpecialName]
			public States.AssemblyKind GetBorderStyle() { return this.Properties.GetState(); }
		/// <summary>
		/// Clears IsLoaded so the next range query repaints, stores the style, then sets each
		/// field's alignment by style group and underlines column fields when there is more than
		/// one. Underlining covers all but the last column or only the first, depending on the
		/// group. Styles not listed, such as none, change neither alignment nor underlines. With
		/// three column fields and fileMMyy, columns 0 and 1 are underlined.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public void SetBorderStyle (States.AssemblyKind style) { 
			this.IsLoaded = false; 
			this.Properties.SetState (style); 
			for(int i=0; i<this.Items().Count(); i++){ 
				Styling4.CellStyle cellStyle = this.Items().GetAt(i).ExtendedFlags; 
				switch (style) {
					case States.AssemblyKind.fileMMyy:
					case States.AssemblyKind.fileddMMM:
					case States.AssemblyKind.fileTimeMMss:
						cellStyle.alignment=32; 
						if(this.Columns().Count() >1) 
							for(int j=0; j< this.Columns().Count()-1; j++) 
								this.Columns().GetAt(j).Underlined(true); 
						break;
					case States.AssemblyKind.fileMMdd:
					case States.AssemblyKind.fileMMMYY:
						cellStyle.alignment=32;
						if(this.Columns().Count() >1) 
							this.Columns().GetAt(0).Underlined(true); 
						break; 
					case States.AssemblyKind.fileHHmmss:
					case States.AssemblyKind.filedMYYHmm:
					case States.AssemblyKind.filehhmm:
						cellStyle.alignment=160;
						if(this.Columns().Count() >1) 
							this.Columns().GetAt(0).Underlined(true); 
						break;
					case States.AssemblyKind.fileYYYYMd:
					case States.AssemblyKind.fileYYdd:
						cellStyle.alignment=160;
						if(this.Columns().Count() >1) 
							for(int j=0; j < this.Columns().Count()-1; j++) 
								this.Columns().GetAt(j).Underlined(true); 
						break;
					case States.AssemblyKind.fileNumber:
					case States.AssemblyKind.fileCurrency:
					case States.AssemblyKind.filePercent:
					case States.AssemblyKind.fileScientific:
					case States.AssemblyKind.fileText:
					case States.AssemblyKind.fileCustom:
						cellStyle.alignment = 0;
						if(this.Columns().Count() >1) 
							this.Columns().GetAt(0).Underlined(true); 
						break;
				} 
			} 
		}
		
		[System.Runtime.CompilerServices.SpecialName]
			public bool IsHidden() { return this.hidden; }
		/// <summary>
		/// The same value is applied as the underline of every column field.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public void SetHidden(bool value) { 
			this.hidden = value; 
			for(int i=0; i < this.Columns().Count(); i++) 
				this.Columns().GetAt(i).Underlined(value); 
		}
		
		[System.Runtime.CompilerServices.SpecialName]
			public bool IsCompact() { return this.Attributes.HasFlag(16); } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetCompact(bool value) { this.Attributes.SetFlag(value, 16); } 

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsOutline() { return this.Attributes.HasFlag(8); }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetOutline(bool value) { this.Attributes.SetFlag(value, 8); } 

		[System.Runtime.CompilerServices.SpecialName]
			public bool GetLocked() { return this.IsLocked; }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetLocked(bool value) { this.IsLocked = value; }

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsRowTotals() { return this.Attributes.HasFlag(2); }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetRowTotals(bool value) { this.Attributes.SetFlag(value, 2); } 

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsColumnTotals() { return this.Attributes.HasFlag(4); }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetColumnTotals(bool value) { this.Attributes.SetFlag(value, 4); } 

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsHighlighted() { return this.highlighted; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetHighlighted(bool value) { this.highlighted = value; }

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsAutoFormat() { return this.Attributes.HasFlag(1); }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetAutoFormat(bool value) { this.Attributes.SetFlag(value, 1); } 
		
		[System.Runtime.CompilerServices.SpecialName]
			public bool IsMerged() { return this.Attributes.HasFlag(128); }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetMerged(bool value) { this.Attributes.SetFlag(value, 128); } 

		[System.Runtime.CompilerServices.SpecialName]
			public string FormatName() { 
			if(this.Properties.label == null)
				return Config2.FeatureFlags.atbh(126428); 
			return this.Properties.label; 
		}
		[System.Runtime.CompilerServices.SpecialName]
			public void SetFormatName(string value){ this.Properties.label =value; }

		/// <summary>
		/// Unlike the other Attributes settings, this one uses the option set, through HasOption
		/// and SetOption, rather than the flag bits.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public bool IsPreserveFormatting() { return this.Attributes.HasOption(64); }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetPreserveFormatting(bool value) { this.Attributes.SetOption(value, 64); } 

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsGridShown() { return this.GridShown; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetGridShown(bool value) { this.GridShown =value; } 

		/// <summary>
		/// Reads Model.Cursor: above 32500 is IntegerType, exactly 0 is FixedType, and anything
		/// else is Default. No Model also gives Default.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public adj.PivotCacheSizeMode GetSizeMode() { 
			if(this.Model != null){ 
				if(this.Model.Cursor > 32500) 
					return adj.PivotCacheSizeMode.IntegerType; 
				else if(this.Model.Cursor == 0) 
					return adj.PivotCacheSizeMode.FixedType; 
				return adj.PivotCacheSizeMode.Default; 
			}
			return adj.PivotCacheSizeMode.Default; 
		}
		/// <summary>
		/// Each stored value reads back as the same mode: 0x100000 is above 32500, 0 maps to
		/// FixedType, and -1 falls to Default. Nothing is stored when Model is null.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public void SetSizeMode(adj.PivotCacheSizeMode mode) { 
			if(this.Model != null)
				switch(mode) { 
					default: this.Model.Cursor = (-1); break;
					case adj.PivotCacheSizeMode.IntegerType: this.Model.Cursor = 0x100000; break;
					case adj.PivotCacheSizeMode.FixedType: this.Model.Cursor = 0; break;
				}
		}

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsOutlineShown() { return this.OutlineShown; }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetOutlineShown(bool value) { this.OutlineShown = value; }

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsHeaderShown() { return this.HeaderShown; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetHeaderShown(bool value) { this.HeaderShown = value; }

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsZeroShown() { return this.ZeroShown; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetZeroShown(bool value) { this.ZeroShown = value; }

		/// <summary>
		/// Shown is the inverse of the Suppressed field.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public bool IsShown() { return !this.Suppressed; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetShown(bool value) { this.Suppressed = !value; }

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsSortAllowed() { return this.SortAllowed; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetSortAllowed(bool value) { this.SortAllowed = value; }

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsFilterAllowed() { return this.FilterAllowed; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetFilterAllowed(bool value) { this.FilterAllowed = value; }

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsInsertAllowed() { return this.InsertAllowed; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetInsertAllowed(bool value) { this.InsertAllowed = value; }

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsDeleteAllowed() { return this.DeleteAllowed; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetDeleteAllowed(bool value) { this.DeleteAllowed = value; }

		[System.Runtime.CompilerServices.SpecialName]
			public string GetCaption() { return this.Caption; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetCaption(string value) { this.Caption = value; }

		[System.Runtime.CompilerServices.SpecialName]
			public string GetComment() { return this.Comment; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetComment(string value) { this.Comment = value; }

		[System.Runtime.CompilerServices.SpecialName]
			public string Description() { return this.Tables.oqp; }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetDescription(string value) { this.Tables.oqp = value; }

		[System.Runtime.CompilerServices.SpecialName]
			public string Label() { return this.label; }
		
		[System.Runtime.CompilerServices.SpecialName]
			public void SetLabel(string value){ this.label =value; }

		/// <summary>
		/// Inverse of SetDecimals. 127 reads as 0, and any other stored value reads as one more, so
		/// Precision 2 gives 3 decimals.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public int GetDecimals() { 
			if(this.Precision == 127)
				return 0; 
			return this.Precision + 1; 
		}
		/// <summary>
		/// Zero stores the marker 127, and other values are stored minus one. SetDecimals(3) stores
		/// 2, and a negative input such as -1 stores -2.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public void SetDecimals(int value) { 
			if(value == 0) { 
				this.Precision=127; 
				return;
			}
			this.Precision = value -1; 
		}

		[System.Runtime.CompilerServices.SpecialName]
			public string GetNote() { return this.note; }
		
		[System.Runtime.CompilerServices.SpecialName]
			public void SetNote(string value){ this.note = value; } 

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsEditMode() { return this.EditMode; }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetEditMode(bool value) { this.EditMode = value; } 

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsEditRangeAllowed() { return this.EditRangesAllowed; }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetEditRangeAllowed(bool value) { this.EditRangesAllowed = value; } 

		/// <summary>
		/// Created on first use and reused on later calls.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public abh.Binding3 GetPrinter() { 
			if(this.Printing == null)
				this.Printing = new abh.Binding3(this, this.Host.opd); 
			return this.Printing; 
		}

		/// <summary>
		/// Only bit 0 of Options decides the result, and the mask leaves just 0 or 1: 1 is
		/// xlDirection, 0 is xlRowCol.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public cpu.AccessLevel GetAlignment() { 
			switch (this.Attributes.Options & 0x01) {
				default: return cpu.AccessLevel.xlRowCol; 
				case 0:	return cpu.AccessLevel.xlRowCol; 
				case 1:	return cpu.AccessLevel.xlDirection; 
			}
		}
		/// <summary>
		/// Clears or sets bit 0. Any other alignment value leaves Options unchanged.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public void SetAlignment(cpu.AccessLevel alignment) { 
			switch (alignment) { 
				case cpu.AccessLevel.xlRowCol:
					this.Attributes.Options &= 0xfffe; 
					break;
				case cpu.AccessLevel.xlDirection:
					this.Attributes.Options |= 0x01; 
					break; 
				default : return; 
			}
		}
		/// <summary>
		/// Indent lives in bits 1 to 4 of Options (mask 30), so it reads as 0 to 15. Setting 3 ORs
		/// in 6, and reading back gives (6 &amp; 30) &gt;&gt; 1 = 3. SetIndent does not mask its
		/// input, so values above 15 also set bits above that field.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public int GetIndent() { return (this.Attributes.Options & 30) >> 1; }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetIndent(int indent) { 
			this.Attributes.Options &= unchecked((ushort) ~30); 
			this.Attributes.Options |= (ushort) (indent << 1); 
		}

		[System.Runtime.CompilerServices.SpecialName]
			public string GetStyleName() { return this.Attributes.ajco; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetStyleName(string value) { this.Attributes.ajco = value; }

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsAutoRefresh() { return this.Model.HasFlag(1); } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetAutoRefresh(bool value) { this.Model.SetFlag(value , 1); }

		/// <summary>
		/// No Model reads as false, and setting is skipped when there is no Model.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public bool IsRowInput() { return this.Model != null ? this.Model.IsRowInput() : false; }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetRowInput(bool value) { if (this.Model != null) this.Model.SetRowInput(value); } 

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsShared() { return this.SharedFlag; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetShared(bool value) { this.SharedFlag = value; }

		[System.Runtime.CompilerServices.SpecialName]
			public string[] GetNames() { 
			return this.ReadNames();
		}

		[System.Runtime.CompilerServices.SpecialName]
			public void SetNames(string[] names) { this.ApplyNames(names); }

		/// <summary>
		/// Points a column descriptor at a range taken from text, doing nothing for a null
		/// descriptor. Text with the first marker but not the second is read as a defined name
		/// after its first character. Other text yields a sheet name before the sheet marker,
		/// skipping a leading character when the second sheet marker is also present, and the full
		/// text is then parsed as a range on that sheet.
		/// </summary>
		private void ApplyNameToColumn(tp.ColumnDescriptor descriptor, string text){
			if(descriptor != null) { 
				if(text.IndexOf(Config2.FeatureFlags.atbh(126454)) != -1 && text.IndexOf
					(Config2.FeatureFlags.atbh(126460)) == -1){
					// The named-item lookup runs only when a resolved range already exists. The
					// following lines read resolvedRange either way.
					if(descriptor.resolvedRange != null) 
						descriptor.resolvedRange = this.Host.opd.BookName().Worksheets().GetNamedItems().FindByName(text.Substring(1)).GetLocationRecord();
					descriptor.definedName = text.Substring(1); 
					descriptor.valueRange = descriptor.resolvedRange; 
					descriptor.sheet = descriptor.resolvedRange.Worksheet;
				} else { 
					String sheetName=""; 
					int firstMarker=text.IndexOf(Config2.FeatureFlags.atbh(126466));
					int secondMarker=text.IndexOf(Config2.FeatureFlags.atbh(126472)); 
					// With no sheet marker the sheet name stays empty. If the marker is at index 6
					// and the second marker is present, the name is characters 1 to 5.
					if(firstMarker != -1) {
						if(secondMarker != -1)
							sheetName=text.Substring(1, firstMarker -1); 
						else 
							sheetName=text.Substring(0, firstMarker); 
					}

					Spreadsheet3.Sheet sheet=this.Host.opd.BookName().Worksheets().FindSheet(sheetName); 
					// When no sheet has that name, the descriptor keeps its previous ranges.
					if(sheet != null) { 
						Ranges2.Range2 range=sheet.SheetData().ParseRange(text); 
						descriptor.resolvedRange = range; 
						descriptor.valueRange = range; 
						descriptor.sheet = range.Worksheet; 
					}
				}
			}
		}

		/// <summary>
		/// Applies names[i] to input cell i of the Model, or to its formula when the Model has no
		/// input cells. Null names are skipped, but indices stay aligned. When another document on
		/// any sheet uses the same Model object, a copy of the Model with the next id is made first
		/// so the other document is not changed.
		/// </summary>
		public void ApplyNames(string[] names) { 
			bool shared=false; 
			for(int i=0; i < names.Length; i++) { 
				string name=names[i]; 
				if(name != null){ 
					Runtime2.Workbook2 book=this.Host.opd.BookName().Worksheets(); 

					for(int s=0; s < book.Count; s++) { 
						Spreadsheet3.Sheet sheet=book.GetSheet(s); 
						for(int d=0; d < sheet.EnsureValidation().Count; d++) { 
							ProjectDocument other=sheet.EnsureValidation().GetItem(d); 
							// The break leaves only the inner loop, so the remaining sheets are
							// still scanned. shared is never reset, so once set, every later name
							// in the array also makes a fresh copy of the Model.
							if(!object.ReferenceEquals(other, this) && object.ReferenceEquals(other.Model, this.Model)) { 
								shared=true; 
								break; 
							}
						}
					}
					if(! shared) { 
						if(this.Model.InputCells != null){
							if(i < this.Model.InputCells.Length){ 
								this.ApplyNameToColumn(this.Model.InputCells[i], name); 
							}
						} 
						else {
							// Without input cells, a name passing the marker test replaces the
							// formula with the text after its first character.
							if(name.IndexOf(Config2.FeatureFlags.atbh(126478))!=-1 && name.IndexOf(Config2.FeatureFlags.atbh(126484))==-1){ 
								this.Model.Formula = name.Substring(1);
							}
						}
					}
					else{
						// NextId is bumped before the copy takes it. The copy becomes this
						// document's Model and is appended to the host list.
						this.Model.Host.NextId++; 
						Spreadsheet.DataTable2 copy=new Spreadsheet.DataTable2(this.Model.Host, this.Model.Host.NextId, this.Host.opd); 
						copy.CopyFrom(this.Model);
						this.Model = copy;
						this.Model.Host.AppendEntry(copy);
						
						if(this.Model.InputCells != null){ 
							if (i < this.Model.InputCells.Length) { 
								this.ApplyNameToColumn(this.Model.InputCells[i], name); 
							}
						}
						else {
							if(name.IndexOf(Config2.FeatureFlags.atbh(126490))!=-1 && name.IndexOf(Config2.FeatureFlags.atbh(126496))==-1){
								this.Model.Formula = name.Substring(1);
							}
						}
					} 
				}
			} 
		}

		/// <summary>
		/// Returns input names only when the Model exists, has kind unused or cpu, and has input
		/// cells. In every other case it returns null.
		/// </summary>
		public string[] ReadNames() { 
			if(this.Model == null) 
				return null; 
			if(this.Model.Kind != che.BitDepth.unused
				&& this.Model.Kind != che.BitDepth.cpu)
				return null; 
			if(this.Model.InputCells != null) 
				return this.Model.GetInputNames(); 
			return  null; 
		}
		
		/// <summary>
		/// Requires a Model of kind cpu with input cells, and throws otherwise. Each input cell is
		/// re-applied, and fields are resynced only when its range changed or the field count no
		/// longer equals Model.Columns plus the non-empty headers. Conditions are then rebuilt and
		/// selections are pruned.
		/// </summary>
		public void Validate() { 
			if(this.Model == null) 
				throw new Errors2.FormulaException( Codes3.ErrorCode.DOCUMENT_WORKBOOK_NOT_EXIST, Config2.FeatureFlags.atbh(126502));
			if(this.Model.Kind!=che.BitDepth.cpu) 
				throw new Errors2.FormulaException( Codes3.ErrorCode.DOCUMENT_WORKBOOK_NOT_EXIST, Config2.FeatureFlags.atbh(126574)); 
			if(this.Model.InputCells != null){ 
				for(int i=0; i < this.Model.InputCells.Length; i++) { 
					// The previous range is captured before SetTwoVariableInput so that a change
					// made by that call can be detected.
					Ranges2.Range2 previous = this.Model.InputCells[i].valueRange; 
					this.Model.SetTwoVariableInput(this.Model.InputCells[i].GetDisplayName()); 
					ArrayList headers = new ArrayList(); 
					if(this.Model.Headers != null) 
						this.Model.CollectNonEmptyHeaders(headers); 
					// A null previous range with a matching field count counts as unchanged.
					if((previous == null || this.Model.InputCells[i].resolvedRange.Bounds.Equals(previous.Bounds)) 
						&& this.Items().Count() == this.Model.Columns + headers.Count) 
						continue; 
					this.SyncColumns(this.Model.InputCells[i].resolvedRange.Bounds); 
				}
				this.RebuildConditions(); 
				int count=this.Cells.Count;
				ArrayList invalid=new ArrayList(); 
				// Collects each selection with a control state whose status code is not 65534 and
				// whose target field has more than one shared item. These are removed after the
				// scan so the indexed loop is not disturbed.
				for(int c=0; c < count; c++){ 
					App.Selection.SelectionItem selection = this.Cells.GetAt(c); 
					if(selection.items.Items.Count>0){ 
						bool found = false;
						for(int k=0; k < selection.items.Items.Count; k++) {
							App.Control.ControlState state = (App.Control.ControlState) selection.items.Items[k]; 
							if( state!= null){ 
								// The status code is used directly as an index into Items.
								ushort index=state.GetStatusCode(); 
								if(index != 65534 && 
									selection.items.Items.Count > 0 && state.Items.Count >0 &&
									this.Items().GetAt(index).Source != null && this.Items().GetAt(index).Source.sharedItems != null && this.Items().GetAt(index).Source.sharedItems.Count>1) {
									found = true;
									break;
								}
							} 
						}
						if(found)
							invalid.Add(this.Cells.GetAt(c)); 
					} 
				} 
				foreach(App.Selection.SelectionItem selection in invalid)
					this.Cells.Remove(selection);

			} else {
				throw new Errors2.FormulaException( Codes3.ErrorCode.DOCUMENT_WORKBOOK_NOT_EXIST, Config2.FeatureFlags.atbh(126646));
			}
		}

		/// <summary>
		/// Clear, ApplyStyle, Reset, ApplyFormat and ApplyFormatAt each build a new painter for
		/// this document and forward a single call to it.
		/// </summary>
		public void Clear() {
			Spreadsheet.Borders.BorderPainter painter = new Spreadsheet.Borders.BorderPainter(this);
			painter.Regenerate();
		}

		internal void ApplyStyle(bpr.ChartModel2 chart, string name) { 
			Spreadsheet.Borders.BorderPainter painter = new Spreadsheet.Borders.BorderPainter(this);
			painter.BuildReport(chart, name); 
		} 
            
		/// <summary>
		/// Paints without checking Model or Results, unlike EnsureLoaded.
		/// </summary>
		public void Reset() {
			Spreadsheet.Borders.BorderPainter painter = new Spreadsheet.Borders.BorderPainter(this);
			painter.ApplyBorders(); 
		}

		public void ApplyFormat(Formatting3.CellStyle style) {
			Spreadsheet.Borders.BorderPainter painter = new Spreadsheet.Borders.BorderPainter(this);
			painter.AddBlankSymbol(style); 
		}

		public void ApplyFormatAt(int row, int column, Formatting3.CellStyle style) {
			Spreadsheet.Borders.BorderPainter painter = new Spreadsheet.Borders.BorderPainter(this);
			painter.HandleWireDrop(row, column, style); 
		}

		/// <summary>
		/// Responds to count lines being inserted (positive) or deleted (negative) at position
		/// along the OriginX axis. It returns true when the deleted span from position to position
		/// - count - 1 covers OriginX through EndX. A change at or before OriginX shifts the block,
		/// a change inside it throws, and one after EndX does nothing.
		/// </summary>
		internal bool ShiftColumns(int position, int count) {
			// With OriginX 5 and EndX 9, deleting 7 from position 3 covers 3..9 and returns true
			// without changing anything.
			if(count < 0 && position <= this.OriginX && position - count - 1 >= this.EndX)
				return true; 
			// Inserting 2 at position 3 moves OriginX 5..9 to 7..11 along with BaseIndex and
			// DataStartX. A partial deletion starting at or before OriginX also just shifts by
			// count.
			if(position <= this.OriginX) { 
				this.OriginX += count;
				this.DataStartX += count;
				this.BaseIndex += count;
				this.EndX += count;
			}
			else if(position <= this.EndX) {
				throw new ArgumentException(Config2.FeatureFlags.atbh(126722));
			}
			return false;
		}

		/// <summary>
		/// Same rule along the OriginY axis, moving OriginY, DataStartY and EndY. BaseIndex is not
		/// touched here.
		/// </summary>
		internal bool ShiftRows(int position, int count) {
			if(count < 0 && position <= this.OriginY && position - count - 1 >= this.EndY)
				return true; 

			if(position <= this.OriginY) {
				this.OriginY += count;
				this.DataStartY += count;
				this.EndY += count;
			}
			else if(position <= this.EndY){
				throw new ArgumentException(Config2.FeatureFlags.atbh(126838));
			}
			return false;
		}

		/// <summary>
		/// xlToLeft and xlRight apply only when the range's columns span OriginY through EndY, and
		/// then shift via ShiftColumns at the range's RowStart. xlUp and xlDown apply only when its
		/// rows span OriginX through EndX, and then use ShiftRows at ColumnStart. Other directions
		/// and non-spanning ranges return false.
		/// </summary>
		internal bool MoveRange(Geometry3.Extent range, int count, acx.BoundsSource direction) {
			switch (direction) {
				case acx.BoundsSource.xlToLeft: 
					if(range.ColumnStart <= this.OriginY && range.ColumnEnd >= this.EndY) { 
						return this.ShiftColumns( range.RowStart, -count);
					}
					break; 

				case acx.BoundsSource.xlRight:
					if(range.ColumnStart > this.OriginY || range.ColumnEnd < this.EndY) { 
						break;
					}
					 return this.ShiftColumns( range.RowStart, count);  
				case acx.BoundsSource.xlUp: 
					if(range.RowStart > this.OriginX || range.RowEnd < this.EndX) {
						break;
					}
					return this.ShiftRows( range.ColumnStart, -count); 
					
				case acx.BoundsSource.xlDown: 
					if(range.RowStart > this.OriginX || range.RowEnd < this.EndX) { 
						break;
					}
					return this.ShiftRows(range.ColumnStart, count);
			} 
			return false; 
		}
		/// <summary>
		/// GetFlagA and IsSummaryShown read bits 32 and 2 of Properties.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public bool GetFlagA() { return this.Properties.HasFlag(32); } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetFlagA(bool value) { this.Properties.SetFlag (value, 32); } 

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsSummaryShown() { return this.Properties.HasFlag(2); } 
		/// <summary>
		/// Builds two title strings from lookup pieces: one with the 1-based numbers of the primary
		/// and secondary start rows, one with the letters of the secondary start column. Showing
		/// fills the page setup only when no print title columns are set yet. Hiding clears it only
		/// when the current value still equals the string built here. The flag is stored in every
		/// case.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public void ToggleSummary(bool show) {
			// These getters may call EnsureLoaded and repaint before the strings are built.
			Geometry3.Extent primary = this.PrimaryRange(); 
			Geometry3.Extent secondary = this.SecondaryRange(); 
			App.Printing.PageSetup setup = this.Host.opd.ActiveRows(); 
			string titleRows = Config2.FeatureFlags.atbh(126960)
				+(primary.RowStart+1)+Config2.FeatureFlags.atbh(126966)+(secondary.RowStart+1) ; 
			string titleColumns = Config2.FeatureFlags.atbh(126974) + App.Spreadsheet3.SpreadsheetUtils.ToColumnLetters(secondary.ColumnStart)
				+ Config2.FeatureFlags.atbh(126980) + App.Spreadsheet3.SpreadsheetUtils.ToColumnLetters(secondary.ColumnStart); 
			if(show){
				if( setup.GetPrintTitleColumns() == null || setup.GetPrintTitleColumns().Equals("")) { 
					setup.SetPrintTitleColumns(titleRows); 
					setup.SetPrintTitleRows(titleColumns); 
				}
			}
			else if (IsSummaryShown()){
				if(setup.GetPrintTitleColumns() != null && setup.GetPrintTitleColumns().Equals(titleRows)) { 
					setup.SetPrintTitleColumns(null); 
					setup.SetPrintTitleRows(null); 
				}
			}
			this.Properties.SetFlag(show, 2);
		}

		[System.Runtime.CompilerServices.SpecialName]
			public bool GetUseStyle() { return this.Styles.IsPending(); }
		[System.Runtime.CompilerServices.SpecialName]
			public void SetUseStyle(bool value) { this.Styles.SetPending(value); }

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsTracked() { return this.Tracker.IsActive(); }
		/// <summary>
		/// Turning tracking on makes this document the only active tracker among the documents in
		/// Host. Turning it off affects only this one.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public void SetTracked(bool value) { 
			if(value) { 
				foreach(ProjectDocument document in this.Host) 
					if(object.ReferenceEquals(document, this))
						document.Tracker.IsActive(true);
					else 
						document.Tracker.IsActive(false);
			} else 
				this.Tracker.IsActive(value); 
		}

		/// <summary>
		/// Each of these pairs sets or clears one stateBits bit and leaves the others unchanged.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
			public bool IsPinned() { return (this.stateBits & 1) != 0; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetPinned(bool value) { 
			if(value) 
				this.stateBits |= 1; 
			else 
				this.stateBits &= unchecked((byte) ~1);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
			public bool IsFrozen() { return (this.stateBits & 2) != 0; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetFrozen(bool value) { 
			if(value) 
				this.stateBits |= 2; 
			else 
				this.stateBits &= unchecked((byte) ~2);
		}

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsGrouped() { return (this.stateBits & 4) != 0; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetGrouped(bool value) { 
			if(value) 
				this.stateBits |= 4; 
			else 
				this.stateBits &= unchecked((byte) ~4);
		}

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsFiltered() { return (this.stateBits & 8) != 0; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetFiltered(bool value) { 
			if(value) 
				this.stateBits |= 8; 
			else 
				this.stateBits &= unchecked((byte) ~8);
		}

		[System.Runtime.CompilerServices.SpecialName]
			public bool IsSorted() { return (this.stateBits & 16) != 0; } 
		[System.Runtime.CompilerServices.SpecialName]
			public void SetSorted(bool value) { 
			if(value) 
				this.stateBits |= 16; 
			else 
				this.stateBits &= unchecked((byte) ~16);
		}

		/// <summary>
		/// Accepts only row-kind or column-kind items, and a null item also throws, before
		/// delegating.
		/// </summary>
		public void RemoveItemAt(int index) { 
			Sessions.TreeItem item = this.Items().GetAt(index); 
			if(item == null || (item.Kind != Axes2.AxisKind.any 
				&& item.Kind != Axes2.AxisKind.xlNumFmt) )
				throw new ArgumentException(Config2.FeatureFlags.atbh(126988)); 
			this.RemoveItem(item); 
		} 
		/// <summary>
		/// Only row or column items are accepted. The source gets a new visible, enabled format and
		/// bit 0x10. Numeric sources take their limits from the first two texts of GetMinMax and start
		/// with a null entry when method_29 is true. For date sources, a failed date parse is
		/// ignored.
		/// </summary>
		public void RemoveItem(Sessions.TreeItem item) { 
			if(item == null || (item.Kind != Axes2.AxisKind.any
				&& item.Kind != Axes2.AxisKind.xlNumFmt))
				throw new ArgumentException(Config2.FeatureFlags.atbh(127042));
			// The new grouping replaces any earlier one on the source, and msg records the item's
			// position.
			Metadata9.CellData data= item.Source; 
			data.fieldGrouping = new App.Cells.CellFormat(data); 
			data.fieldFlags |= (0x10); 

			App.Cells.CellFormat format = data.fieldGrouping; 
			format.Visible = true; 
			format.Enabled = true; 
			format.msg = item.Index; 
			// The range case builds children from the source's group items, with a leading blank
			// entry when the source contains blanks, then clears and refills the item's children
			// from rows.
			if(data.CanGroupByRange()) { 
				string [] limits=data.GetMinMax(); 
				format.Scale = 1; 
				format.NumberStart=Converters2.EnumTextMapper.ParseDouble(limits[0]); 
				format.NumberEnd=Converters2.EnumTextMapper.ParseDouble(limits[1]); 
				format.Children = new ArrayList(); 
				if(data.ContainsBlank()) { 
					App.Data3.NamedValue blank=new App.Data3.NamedValue();
					blank.Value=null; 
					format.Children.Add( blank); 
				}
				object[] values=data.GetGroupItems(format); 
				foreach(object value in values) { 
					App.Data3.NamedValue entry=new App.Data3.NamedValue(); 
					entry.Value=value; 
					format.Children.Add(entry); 
				}
				item.ResetChildren(); 
				item.PopulateFromRows(); 
				return;
			} 
			else if(data.CanGroupByDate()) {
				String [] limits=data.GetMinMax(); 
				format.Kind=bko.CellKind.xlDateTime; 
				try {
					format.DateStart=System.DateTime.Parse(limits[0]);
					format.DateEnd=System.DateTime.Parse(limits[1]); 
				}catch (Exception){ 
				}
				format.Scale = 1; 
				format.Children = new ArrayList(); 
				foreach(object value in data.GetGroupItems(format)) {
					App.Data3.NamedValue entry=new App.Data3.NamedValue(); 
					entry.Value=value; 
					format.Children.Add(entry); 
				}
				item.ResetChildren(); 
				item.PopulateFromRows(); 
			}
		}

		/// <summary>
		/// Applies the same item check as SetValue before delegating.
		/// </summary>
		public void SetValueAt(int index, double start, double end, ArrayList kinds, double step) { 
			Sessions.TreeItem item  = this.Items().GetAt(index);
			if(item == null || (item.Kind != Axes2.AxisKind.any && item.Kind != Axes2.AxisKind.xlNumFmt) ) 
				throw new ArgumentException(Config2.FeatureFlags.atbh(127086)); 
			this.SetValue(item, start, end, kinds, step); 
		}

		/// <summary>
		/// Null kinds returns with nothing changed. Otherwise the source is marked range-grouped
		/// and given a hidden, disabled grouping before the range checks run, so a call that then
		/// throws has already replaced fieldGrouping.
		/// </summary>
		public void SetValue(Sessions.TreeItem item, double start, double end, ArrayList kinds, double step) { 
			if(item == null || (item.Kind != Axes2.AxisKind.any && item.Kind != Axes2.AxisKind.xlNumFmt))
				throw new ArgumentException(Config2.FeatureFlags.atbh(127340)); 
			if(kinds == null) 
				return; 
			Metadata9.CellData data = item.Source; 
			data.SetRangeGrouped(true); 
			data.fieldGrouping = new App.Cells.CellFormat(data);
			App.Cells.CellFormat format = data.fieldGrouping; 
			format.Enabled=false; 
			format.Visible=false; 
			format.msg = item.Index; 
			// Only end >= start with a single kind of xlGeneral and a positive step is accepted.
			// start 0, end 100, step 10 gives NumberStart 0, NumberEnd 100, Scale 10, and children
			// from the group items built for "0" to "100". Bounds pass to BuildGroupItems through
			// ToString with the current culture.
			if(end >= start) { 
				if(kinds.Count == 1 && (bko.CellKind) kinds[0] == bko.CellKind.xlGeneral && step > 0) { 
					format.NumberStart=start; format.NumberEnd=end; format.Scale=step; 
					format.Kind=bko.CellKind.xlGeneral; 
					format.Children = new ArrayList(); 
					foreach(object value in data.BuildGroupItems(start.ToString(), end.ToString(), kinds, step, bko.CellKind.xlGeneral)) {
						App.Data3.NamedValue entry=new App.Data3.NamedValue(); 
						entry.Value=value;
						format.Children.Add(entry); 
					}
					item.ResetChildren();
					item.PopulateFromRows();
					return; 
				}
				throw new ArgumentException(Config2.FeatureFlags.atbh(127142)); 
			}
			throw new ArgumentException(Config2.FeatureFlags.atbh(127226));
		}

		/// <summary>
		/// Applies the same item check as SetDate before delegating.
		/// </summary>
		public void SetDateAt(int index, System.DateTime start, System.DateTime end, ArrayList kinds, int step) { 
			Sessions.TreeItem item  = this.Items().GetAt(index);
			if(item == null || (item.Kind != Axes2.AxisKind.any && item.Kind != Axes2.AxisKind.xlNumFmt)) 
				throw new ArgumentException(Config2.FeatureFlags.atbh(127384)); 
			this.SetDate(item, start, end, kinds, step); 
		}

		/// <summary>
		/// Groups a field by date parts. Null kinds returns early, and the source is regrouped
		/// before validation as in SetValue. A single xlDate kind needs a step from 1 to 32767.
		/// Several kinds group the item by the first remaining kind and create one extra field per
		/// further kind. Each extra field has its own header and is added to the Model.
		/// </summary>
		public void SetDate(Sessions.TreeItem item, System.DateTime start, System.DateTime end, ArrayList kinds, int step) { 
			if(item == null || (item.Kind != Axes2.AxisKind.any && item.Kind != Axes2.AxisKind.xlNumFmt))
				throw new ArgumentException(Config2.FeatureFlags.atbh(127814)); 
			if(kinds == null) 
				return; 
			Metadata9.CellData data = item.Source; 
			data.SetRangeGrouped(true); 
			data.fieldGrouping = new App.Cells.CellFormat(data);
			App.Cells.CellFormat format = data.fieldGrouping; 
			format.Enabled=false; 
			format.Visible=false; 
			format.msg = item.Index; 
			// Both dates are formatted with invariant culture. The order test that follows
			// compares these strings, not the DateTime values.
			string startText=start.ToString(Config2.FeatureFlags.atbh(127440), CultureInfo.InvariantCulture);
			string endText=end.ToString(Config2.FeatureFlags.atbh(127492), CultureInfo.InvariantCulture);
			if(endText.CompareTo(startText) >= 0) { 
				try {
					item.Source.fieldGrouping.DateStart=DateTime.Parse(startText);
					item.Source.fieldGrouping.DateEnd=DateTime.Parse(endText);
				}catch(Exception) {
				}
				// xlGeneral is removed and the list sorted in place, which changes the caller's
				// list. Sorting decides which kind the original item keeps.
				if(kinds.Contains(bko.CellKind.xlGeneral )) 
					kinds.Remove(bko.CellKind.xlGeneral); 
				kinds.Sort(); 
				if(kinds.Count == 1 && (bko.CellKind) kinds[0] == bko.CellKind.xlDate) {
					if(step > 0 && step < 32768) {
						item.Source.fieldGrouping.Scale=step; 
						format.Kind=bko.CellKind.xlDate ; 
						format.Children = new ArrayList(); 
						item.ChildItems=new Grouping2.CellGroup(item); 
						foreach(object value in data.BuildGroupItems(startText, endText, kinds, step, bko.CellKind.xlDate)) { 
							App.Data3.NamedValue entry = new App.Data3.NamedValue(); 
							entry.Value=value; 
							format.Children.Add(entry); 
						}
						item.ResetChildren();
						item.PopulateFromRows();
						return; 
					}
					throw new ArgumentException(Config2.FeatureFlags.atbh(127544)); 
				}
				// With several kinds, the original item takes the first one and builds its
				// children with step 0.
				bko.CellKind kind = (bko.CellKind)kinds[0];
				format.Kind=kind;
				format.Children = new ArrayList();
				item.ChildItems=new Grouping2.CellGroup(item); 
				foreach(object value in data.BuildGroupItems(startText, endText, kinds, 0.0, kind)) {
					App.Data3.NamedValue entry = new App.Data3.NamedValue(); 
					entry.Value=value; 
					format.Children.Add(entry); 
				}
				item.ResetChildren();
				item.PopulateFromRows();
				// Each extra field is appended to Items and inserted at position 0 of the column
				// or row list, matching the original's kind. The last kind therefore ends up
				// first.
				for(int k=1; k < kinds.Count; k++) { 
					Sessions.TreeItem extra= new Sessions.TreeItem(this.Items()); 
					this.Items().AddRaw(extra);
					extra.Index=this.Items().Count() - 1;
					extra.Bold(true);
					extra.Refreshing(true);
					extra.Strikethrough(true);
					if(item.Kind == Axes2.AxisKind.xlNumFmt)
						this.Columns().InsertItem(extra, 0); 
					else
						this.Rows().InsertItem(extra, 0);
					extra.SetChecked(false); 
					extra.Kind=item.Kind;
					Metadata9.CellData extraData=new Metadata9.CellData(this.Model);
					extraData.SetRangeGrouped(true);
					extra.Source=extraData;
					kind = (bko.CellKind)kinds[k]; 
					App.Cells.CellFormat extraFormat=new App.Cells.CellFormat(extraData);
					extraData.fieldGrouping=extraFormat;
					extraFormat.Kind=kind;
					extraFormat.msg=item.Index; 
					try {
						extraFormat.DateStart=DateTime.Parse(startText);
						extraFormat.DateEnd=DateTime.Parse(endText);
					}catch(Exception) {
					}
					extraFormat.Scale = 1; 
					string kindName=Checks.AlignmentStyles.GetKindName(kind);
					// Replace swaps every occurrence of the first character for the one 32 code
					// points below, not just the first, so "ada" becomes "AdA".
					extraData.fieldName=kindName.Replace(kindName[0], (char) (kindName[0] -32));
					extraData.mre=true;
					extraFormat.Children = new ArrayList();
					foreach(object value in extraData.BuildGroupItems(startText, endText, kinds, 0.0, kind)) {
						App.Data3.NamedValue entry = new App.Data3.NamedValue(); 
						entry.Value=value; 
						extraFormat.Children.Add(entry); 
					}
					// Shared items are cleared before the children are filled from rows.
					extraData.sharedItems = null;
					extra.PopulateFromRows();
					this.Model.Headers.Add(extraData);
				}
				return; 
			}
			throw new ArgumentException(Config2.FeatureFlags.atbh(127700));
		}

		/// <summary>
		/// Applies the same item check as ClearItem before delegating.
		/// </summary>
		public void ClearItemAt(int index) { 
			Sessions.TreeItem item  = this.Items().GetAt(index);
			if(item == null || (item.Kind != Axes2.AxisKind.any && item.Kind != Axes2.AxisKind.xlNumFmt) ) 
				throw new ArgumentException(Config2.FeatureFlags.atbh(127858)); 
			this.ClearItem(item); 
		}

		/// <summary>
		/// Removes any grouping, clears the range-grouped mark and rebuilds children from values.
		/// The grouping setters rebuild from rows instead.
		/// </summary>
		public void ClearItem(Sessions.TreeItem item) {
			if(item == null || (item.Kind != Axes2.AxisKind.any && item.Kind != Axes2.AxisKind.xlNumFmt))
				throw new ArgumentException(Config2.FeatureFlags.atbh(127914));
			item.Source.fieldGrouping=null ;
			item.Source.SetRangeGrouped(false);
			item.ResetChildren(); 
			item.PopulateFromValues(); 
		}

		private void WriteRecords(ArrayList records, BinaryIo.ByteStreamWriter writer) { 
			foreach(byte[] record in records)
				writer.WriteBuffer(record); 
		}

		/// <summary>
		/// Writes the document's records in a fixed order. With preview records only those are
		/// written. Otherwise the output is: layout, items, cells, segment and link blocks, the
		/// attribute name record and its blocks, selections, tracker, properties, then either the
		/// stored style records or common elements.
		/// </summary>
		internal void Save(BinaryIo.ByteStreamWriter writer) {
			if(this.PreviewData != null) {
				this.WriteRecords(PreviewData, writer); 
				return;
			}

			App.Charts2.ChartRecord chart = new App.Charts2.ChartRecord(this.Tables); 
			chart.WriteTo(writer); 
			this.SaveItems(writer);
			this.SaveCells(writer); 

			App.Blocks.IntBlockRecord blocks = new App.Blocks.IntBlockRecord(); 
			blocks.WriteBlocks(this.Segments); 
			blocks.WriteTo(writer); 
			blocks.WriteBlocks(this.Links); 
			blocks.WriteTo(writer); 

			// Attributes feeds the name record written next, so its Index has to hold the current
			// selection count first.
			this.Attributes.Index=(short) this.Cells.Count; 

			App.Names2.NameRecord nameRecord = new App.Names2.NameRecord(this.Attributes); 
			nameRecord.WriteTo(writer);

			if (this.Attributes.Blocks != null) 
				this.WriteRecords(this.Attributes.Blocks, writer); 
			for(int i=0; i< this.Cells.Count; i++) { 
				App.Selection.SelectionItem selection = this.Cells.GetAt(i); 

				// A selection is skipped only when its mode is 1 and nothing is selected.
				if(selection.mode != 1 || selection.selectedIndex != -1)  {
					App.Layout2.WindowRecord window=new App.Layout2.WindowRecord(selection);
					Formatting3.CellStyle style=selection.GetSelected();
					App.Formatting.FormatRecord formatRecord=new App.Formatting.FormatRecord(style); 
					// The window record carries the format payload length, so it must be sized
					// before it is written ahead of the format record.
					window.SetWidth(formatRecord.GetPayloadLength()); 
					window.WriteTo(writer); 
					App.Options3.CellOptions options=selection.items; 
					DataWriter data=new DataWriter(options); 
					data.WriteTo(writer);

					for(int k=0; k < options.Items.Count; k++) { 
						App.Control.ControlState state = (App.Control.ControlState) options.Items[k];
						ItemRecordWriter record= new ItemRecordWriter(state); 
						record.WriteTo(writer);

						// An id list follows a state record only when that state has items.
						if(state.Items.Count > 0) {
							Packets.Ids.IdListPacket ids=new Packets.Ids.IdListPacket(state.Items);
							ids.WriteTo(writer); 
						}
					}

					formatRecord.WriteTo(writer); 
				}
			}
			// An exception while writing the tracker is swallowed so the rest of the save still
			// runs. Whatever part of it was already written stays in the stream.
			try { 
					Packets.Handshake.HandshakePacket handshake = new Packets.Handshake.HandshakePacket();
					handshake.SetTag(this.Tracker);
					handshake.WriteTo(writer); 
				}
				catch (Exception) { 
				}

			Packets.Opcodes.OpcodeTable opcodes=new Packets.Opcodes.OpcodeTable(this.Properties);
			opcodes.WriteTo(writer); 

			// Stored records are replayed in order. Some kinds, chosen by their first two bytes,
			// are regenerated through WriteElementFor and the rest are copied verbatim. Common
			// elements are written only when no records are stored.
			if (this.Styles.Count > 0) {
				Sessions.TreeItem lastItem = null;
				for (int i = 0; i < this.Styles.Count; i++) {
					byte[] record = this.Styles.GetRecord(i);
					if(record[0] == 0x00) {
						if(record[1] == 0x1e)
							Frames3.FrameWriter.WriteElementFor(writer, 0x00, 0x1e, this, null, null);
						else if (record[1] == 0x02)
							Frames3.FrameWriter.WriteElementFor(writer, 0x00, 0x02, this, null, null);
						else
							Frames3.FrameWriter.WriteFrame(writer, this.Styles.GetRecord(i));
					}
					else if(record[0] == 0x17) {
						// For this record kind, a 16-bit length at offset 8 is followed by a name
						// at offset 10. The item with that name becomes the context for a later
						// 0x17 0x19 record. lastItem stays null until such a name is found.
						if(record[1] == 0x00 ) {
							int offset=8; 
							int length=BitConverter.ToInt16( record,8);
							if (length > 0) {
								offset+=2;
								string name=Checks.AlignmentStyles.ReadRecordString(ref offset, length, record);
								lastItem = this.Items().FindByName(name);
							}
							Frames3.FrameWriter.WriteFrame(writer, this.Styles.GetRecord(i));
						} else if(record[1] == 0x19 )
							Frames3.FrameWriter.WriteElementFor(writer, 0x17, 0x19, this, null, lastItem);
						else 
							Frames3.FrameWriter.WriteFrame(writer, this.Styles.GetRecord(i));
					}
					else
						Frames3.FrameWriter.WriteFrame(writer, this.Styles.GetRecord(i));
				} 
				return;
			} 
			Frames3.FrameWriter.WriteCommonElements(writer, this); 
		}

		/// <summary>
		/// For each field in order: its basic-flag update, its child styles when it has child
		/// cells, then its header packet from the extended flags.
		/// </summary>
		internal void SaveItems(BinaryIo.ByteStreamWriter writer) {
			foreach(Sessions.TreeItem item in this.Items().items) { 
				Packets.ItemUpdate.ItemUpdatePacket update=new Packets.ItemUpdate.ItemUpdatePacket();
				update.SerializeItemUpdate(item.BasicFlags);
				update.WriteTo(writer);
								
				if(item.ChildItems!=null && item.ChildItems.CellCount() !=0)
					item.ChildItems.EmitStyles(writer); 

				Packets.Header.HeaderPacket header = new Packets.Header.HeaderPacket(); 
				header.SerializeHeader(item.ExtendedFlags); 
				header.WriteTo(writer);
			} 
		}

		/// <summary>
		/// Writes point lists for column and row fields through one reused packet, re-serialized
		/// each time, then page entries, then one record per data field. Empty lists write nothing.
		/// </summary>
		internal void SaveCells(BinaryIo.ByteStreamWriter writer) {
			Rows.RowCollection columns = this.Tables.ColumnFields; 
			Rows.RowCollection rows = this.Tables.RowFields; 
			Rows.RowCollection footers = this.Tables.PageFields;
			Rows.RowCollection headers = this.Tables.DataFields;
			int columnCount = columns.Count(); 
			int rowCount = rows.Count(); 

			Packets.PointList.PointListPacket points = new Packets.PointList.PointListPacket();
			if(columnCount != 0) { 
				points.SerializePointList(columns);
				points.WriteTo(writer); 
			}

			if(rowCount != 0) { 
				points.SerializePointList(rows);
				points.WriteTo(writer); 
			}

			if(footers.Count() != 0) { 
				Packets.EntryList.EntryListPacket entries=new Packets.EntryList.EntryListPacket();
				entries.SerializeEntryList(footers);
				entries.WriteTo(writer); 
			}

			if(headers.Count() != 0) { 
				Packets.Record.RecordPacket record = new Packets.Record.RecordPacket();
				for(int i=0; i < headers.Count(); i++) { 
					record.SerializeRecord(headers.GetAt(i).Display);
					record.WriteTo(writer);
				}
			}
		} 

	}
}
