/*
 * Holds one track's events as Cell objects, kept in ascending column (tick) order, plus per-track
 * settings packed into a flags word and a duration. Lookups run a binary search over that order.
 * Insert paths put a new cell at the search's insertion point. Most insert and remove paths also
 * adjust the owning RunCollection's totalLength; FindOrInsertEventIn also shifts that collection's
 * cursor fields. The flags word holds a layer number in bits 0–3, bits 16, 32, 64 and 128 read by
 * the marked, disabled, enabled and has-channel accessors, and a channel in the upper sixteen
 * bits. The channel indexes the owning book's style collection and is re-registered through
 * AddStyle when copied across books.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using App.Spreadsheet;
using Spreadsheet3;
using Spreadsheet.Collections2;
using Display2;
using CellRuns;
using Features;
using pk;
using Formatting3;
using Spreadsheet5;
using buu;
using Evaluation2;

namespace App.Sequencing {
	[ComVisible(true)]
	[DefaultMember("Item")]
	public class EventList {
		/// <summary>
		/// Cells sorted by GetColumn ascending with one cell per tick; every binary search below
		/// depends on this order.
		/// </summary>
		private ArrayList events;
		internal int trackIndex;
		/// <summary>
		/// Bit-packed state; see the accessors below for which bits each one reads or writes.
		/// </summary>
		private int flags;
		/// <summary>
		/// Stored in twentieths: Length and GetDurationBeats divide it by 20.
		/// </summary>
		private short duration;
		private bool selected;
		/// <summary>
		/// Supplies the document, and the totalLength count that insert and remove paths adjust.
		/// </summary>
		internal RunCollection owner;

		[SpecialName]
		internal int EventCount() {
			return this.events.Count;
		}

		[SpecialName]
		internal ArrayList GetEvents() {
			return this.events;
		}

		[SpecialName]
		internal bool HasEvents() {
			return this.events.Count > 0;
		}

		/// <summary>
		/// Scans the whole list, recording the first and last index whose tick lies in [fromTick,
		/// toTick]. Because ticks are sorted, those indexes bound one contiguous block. Example:
		/// ticks 2,5,7,9 with range 4..8 give first 1 and last 2, so two cells are removed and
		/// totalLength drops by 2.
		/// </summary>
		internal void RemoveEventsByTick(int fromTick, int toTick) {
			int firstIndex = -1;
			int lastIndex = -1;
			for (int i = 0; i < EventCount(); i++) {
				Cell cell = GetEventAt(i);
				if (cell.GetColumn() >= fromTick && cell.GetColumn() <= toTick) {
					if (firstIndex == -1) { firstIndex = i; }
					lastIndex = i;
				}
			}
			if (firstIndex != -1) {
				// Runs only when something matched, so an empty range leaves the book unmodified.
				Container().BookName().MarkModified();
				this.events.RemoveRange(firstIndex, lastIndex - firstIndex + 1);
				this.owner.totalLength -= lastIndex - firstIndex + 1;
			}
		}

		internal void RemoveEventRange(int start, int count) {
			Container().BookName().MarkModified();
			this.events.RemoveRange(start, count);
			this.owner.totalLength -= count;
		}

		/// <summary>
		/// Unlike the other removals this does not call MarkModified; the cell's content is cleared
		/// first only when the book's kdt is set.
		/// </summary>
		internal void RemoveEventAt(int index) {
			if (Container().BookName().kdt) {
				((Cell)this.events[index]).ClearContent();
			}
			this.events.RemoveAt(index);
			this.owner.totalLength--;
		}

		internal void ClearEvents() {
			Container().BookName().MarkModified();
			this.owner.totalLength -= this.events.Count;
			this.events.Clear();
		}

		/// <summary>
		/// Plain binary search on tick; returns -1 both for an empty list and for a missing tick.
		/// </summary>
		internal int FindEventIndex(int tick) {
			if (this.events.Count == 0) {
				return -1;
			}
			int high = this.events.Count - 1;
			int low = 0;
			while (low <= high) {
				int mid = (low + high) / 2;
				int num = tick - ((Cell)this.events[mid]).GetColumn();
				if (num == 0) {
					return mid;
				}
				if (num < 0) {
					high = mid - 1;
				} else {
					low = mid + 1;
				}
			}
			return -1;
		}

		public Cell GetEventAt(int index) {
			return (Cell)this.events[index];
		}

		/// <summary>
		/// Appends without checking order or adjusting owner.totalLength, so callers must pass a
		/// tick above the current last and do their own counting.
		/// </summary>
		internal Cell AddNewEvent(int tick) {
			Cell cell = new Cell(this.trackIndex, (short)tick, this.owner.document);
			this.events.Add(cell);
			return cell;
		}

		/// <summary>
		/// Same precondition as AddNewEvent: the cell must sort after every existing one.
		/// </summary>
		internal void AppendEvent(Cell cell) => this.events.Add(cell);

		[SpecialName]
		public bool AllPlayable() {
			if (this.events.Count == 0) {
				return true;
			}
			for (int i = 0; i < this.events.Count; i++) {
				Cell cell = (Cell)this.events[i];
				if (!cell.IsBlank()) {
					return false;
				}
			}
			return true;
		}

		[SpecialName]
		public Cell LookupEvent(int tick) {
			// The owner's cursor is reset first, then the tick is found or inserted and counted.
			this.owner.ResetCursor();
			return this.FindOrInsertEvent(tick, false, true);
		}

		public IEnumerator GetEnumerator() {
			return new IndexedEnumerator(this);
		}

		/// <summary>
		/// Returns the cell at tick, or creates it in sorted position unless lookupOnly is set, in
		/// which case a miss returns null. countInsert controls whether owner.totalLength grows.
		/// </summary>
		internal Cell FindOrInsertEvent(int tick, bool lookupOnly, bool countInsert) {
			int mid = -1;
			int low = 0;
			int high = this.events.Count - 1;
			// Fast path: an empty list or a tick past the last one is a plain append with no
			// search.
			if (this.events.Count == 0 || tick > ((Cell)this.events[high]).GetColumn()) {
				if (lookupOnly) {
					return null;
				}
				Cell appended = new Cell(this.trackIndex, (short)tick, this.owner.document);
				this.events.Add(appended);
				if (countInsert) {
					this.owner.totalLength++;
				}
				return appended;
			}
			while (low <= high) {
				mid = (low + high) / 2;
				Cell cell = (Cell)this.events[mid];
				if (cell.GetColumn() == tick) {
					return cell;
				}
				if (cell.GetColumn() <= tick) {
					low = mid + 1;
				} else {
					high = mid - 1;
				}
			}
			if (lookupOnly) {
				return null;
			}
			// After the loop mid is the last probed index; the new cell goes after it when its
			// tick is smaller. Example: ticks 2,5,9 and tick 6 end with mid 2 (tick 9), so 6 is
			// inserted at 2, giving 2,5,6,9.
			if (tick > ((Cell)this.events[mid]).GetColumn()) {
				mid++;
			}
			Cell inserted = new Cell(this.trackIndex, (short)tick, this.owner.document);
			this.events.Insert(mid, inserted);
			if (countInsert) {
				this.owner.totalLength++;
			}
			return inserted;
		}

		/// <summary>
		/// Returns the index of tick within [start, end], or -(insertion point)-1 when absent.
		/// Example: ticks 3,6,8 with start 0, end 2 and tick 7: both ends miss, the inner search
		/// probes index 1 (tick 6), num becomes 2, and -3 is returned.
		/// </summary>
		internal int BinarySearchTick(int tick, int start, int end) {
			// These early tests compare the index bounds start and end directly against the tick
			// value.
			if (start > tick || this.events.Count == 0) {
				return -start - 1;
			}
			int value = ((Cell)this.events[start]).GetColumn();
			if (value == tick) {
				return start;
			}
			if (value > tick) {
				return -start - 1;
			}
			if (end > tick) {
				end = tick;
			}
			if (start == end) {
				// -end-2 equals -(end+1)-1, meaning the insertion point is just past end.
				return -end - 2;
			}
			value = ((Cell)this.events[end]).GetColumn();
			if (value == tick) {
				return end;
			}
			if (value < tick) {
				return -end - 2;
			}
			start++;
			end--;
			if (end < start) {
				return -start - 1;
			}
			int num = -1;
			while (start <= end) {
				num = (start + end) / 2;
				value = ((Cell)this.events[num]).GetColumn();
				if (value == tick) {
					return num;
				}
				if (value <= tick) {
					start = num + 1;
				} else {
					end = num - 1;
				}
			}
			// Moves num to the first index whose tick is above the searched one before encoding
			// it.
			if (num < start) {
				num++;
			}
			return -num - 1;
		}

		internal Cell FindEvent(int tick) {
			return this.FindOrInsertEvent(tick, false, true);
		}

		/// <summary>
		/// Variant of FindOrInsertEvent that counts inserts into runs, can apply the default style,
		/// and keeps runs' cursor on the same element. position is this list's place among the runs
		/// and is compared with runs.currentRun.
		/// </summary>
		internal Cell FindOrInsertEventIn(RunCollection runs, int tick, bool lookupOnly, bool applyStyle, bool adjustCursor, int position) {
			if (this.events.Count == 0) {
				if (lookupOnly) {
					return null;
				}
				Cell cell = new Cell(this.trackIndex, (short)tick, runs.document);
				this.events.Add(cell);
				runs.totalLength++;
				if (applyStyle) {
					runs.ApplyDefaultStyle(cell, this);
				}
				// A new cell in a run before the current one shifts the cursor's flat index by
				// one.
				if (adjustCursor && position < runs.currentRun) {
					runs.currentIndex++;
				}
				return cell;
			}
			int high = this.events.Count - 1;
			Cell last = (Cell)this.events[high];
			// The last cell is checked directly so that a hit or an append skips the search.
			if (tick == last.GetColumn()) {
				return last;
			}
			if (tick > last.GetColumn()) {
				if (lookupOnly) {
					return null;
				}
				Cell appended = new Cell(this.trackIndex, (short)tick, this.owner.document);
				this.events.Add(appended);
				runs.totalLength++;
				if (applyStyle) {
					runs.ApplyDefaultStyle(appended, this);
				}
				// An append in the current run lands after any offset inside it, so only earlier
				// runs move the cursor.
				if (adjustCursor && position < runs.currentRun) {
					runs.currentIndex++;
				}
				return appended;
			}
			int low = 0;
			int mid = -1;
			while (low <= high) {
				mid = (low + high) / 2;
				Cell cell = (Cell)this.events[mid];
				if (cell.GetColumn() == tick) {
					return cell;
				}
				if (cell.GetColumn() <= tick) {
					low = mid + 1;
				} else {
					high = mid - 1;
				}
			}
			if (lookupOnly) {
				return null;
			}
			if (tick > ((Cell)this.events[mid]).GetColumn()) {
				mid++;
			}
			Cell inserted = new Cell(this.trackIndex, (short)tick, this.owner.document);
			this.events.Insert(mid, inserted);
			runs.totalLength++;
			if (applyStyle) {
				runs.ApplyDefaultStyle(inserted, this);
			}
			if (adjustCursor) {
				if (position < runs.currentRun) {
					runs.currentIndex++;
				} else if (position == runs.currentRun && mid <= runs.currentOffset) {
					runs.currentIndex++;
					runs.currentOffset++;
				}
			}
			return inserted;
		}

		/// <summary>
		/// Lookup only: never inserts and never changes totalLength.
		/// </summary>
		public Cell TryFindEvent(int tick) {
			return this.FindOrInsertEvent(tick, true, false);
		}

		internal Cell RangeFromRowCol(int column) {
			return this.TryFindEvent(column);
		}

		[SpecialName]
		internal int Flags() {
			return this.flags;
		}

		[SpecialName]
		internal void Flags(int value) {
			this.flags = value;
		}

		/// <summary>
		/// Reads 15 when the has-channel bit is clear, whatever the upper bits hold.
		/// </summary>
		[SpecialName]
		internal int Channel() {
			if (!this.HasChannel()) {
				return 15;
			}
			return (int)((this.flags & 4294901760L) >> 16);
		}

		/// <summary>
		/// Keeps the low 16 bits and writes the channel into the upper 16; -1 is stored as 15. The
		/// has-channel bit is only ever switched on here, never off. Example: on flags 983296,
		/// Channel(3) gives 256 | 3&lt;&lt;16 = 196864 and sets bit 128.
		/// </summary>
		[SpecialName]
		internal void Channel(int value) {
			this.flags &= 65535;
			int num = value;
			if (num == -1) {
				num = 15;
			}
			this.flags |= num << 16;
			if (!this.HasChannel()) {
				this.SetHasChannel(num != 15);
			}
		}

		/// <summary>
		/// Caps the stored duration at 8190 and does not touch the disabled bit.
		/// </summary>
		internal void SetDuration(ushort value) {
			this.duration = (short)value;
			if (this.duration > 8190) {
				this.duration = 8190;
			}
		}

		[SpecialName]
		internal ushort Duration() {
			return (ushort)this.duration;
		}

		/// <summary>
		/// A zero value only sets the disabled bit and keeps the old duration; a positive value
		/// clears the bit and stores it.
		/// </summary>
		[SpecialName]
		internal void Duration(ushort value) {
			if (value > 0) {
				this.SetDisabled(false);
				this.duration = (short)value;
				return;
			}
			this.SetDisabled(true);
		}

		[SpecialName]
		internal bool IsSelected() {
			return this.selected;
		}

		[SpecialName]
		internal void IsSelected(bool value) {
			this.selected = value;
		}

		[SpecialName]
		public double Length() {
			if (this.IsDisabled()) {
				return 0.0;
			}
			// Example: duration 240 gives 12.0; a disabled list reads 0 whatever it stores.
			return (double)((float)this.duration / 20f);
		}

		[SpecialName]
		public void Length(double value) {
			if (value <= 0.0) {
				this.SetDisabled(true);
			}
			// Rounds to the nearest twentieth: 12.3 gives 246.5 and is stored as 246. The rounded
			// value is stored even when value <= 0 has just set the disabled bit, and
			// SetEnabled(false) then sets bit 64 so IsEnabled reads false.
			this.duration = (short)(value * 20.0 + 0.5);
			this.SetEnabled(false);
		}

		[SpecialName]
		public bool IsDisabled() {
			return (this.flags & 32) != 0;
		}

		[SpecialName]
		public void SetDisabled(bool value) {
			if (value) {
				this.flags |= 32;
				return;
			}
			// Re-enabling with a zero duration takes DefaultRowHeightTwips from the document, so
			// an enabled list has a non-zero duration.
			this.flags &= -33;
			if (this.duration == 0) {
				this.duration = (short)this.owner.document.DefaultRowHeightTwips();
			}
		}

		/// <summary>
		/// Same bit handling as SetDisabled but never fills in a duration.
		/// </summary>
		internal void SetDisabledRaw(bool value) {
			if (value) {
				this.flags |= 32;
				return;
			}
			this.flags &= -33;
		}

		[SpecialName]
		internal bool IsMarked() {
			return (this.flags & 16) != 0;
		}

		[SpecialName]
		internal void SetMarked(bool value) {
			if (value) {
				this.flags |= 16;
				return;
			}
			this.flags &= -17;
		}

		[SpecialName]
		internal double GetDurationBeats() {
			// Same scale as Length but ignores the disabled bit.
			return (double)this.Duration() / 20.0;
		}

		[SpecialName]
		internal bool HasChannel() {
			return (this.flags & 128) != 0;
		}

		[SpecialName]
		internal void SetHasChannel(bool value) {
			if (value) {
				this.flags |= 128;
				return;
			}
			this.flags &= -129;
		}

		internal EventList(int trackIndex, RunCollection owner, double duration, int capacity) {
			// 983296 puts 15 in the channel bits and leaves the layer, 16, 32, 64 and 128 bits
			// clear.
			this.flags = 983296;
			this.trackIndex = trackIndex;
			this.duration = (short)duration;
			this.owner = owner;
			// Capacity has a floor of 16.
			capacity = ((capacity < 16) ? 16 : capacity);
			this.events = new ArrayList(capacity);
		}

		internal EventList(int trackIndex, RunCollection owner, double duration, bool enabled) {
			this.flags = 983296;
			this.trackIndex = trackIndex;
			this.duration = (short)duration;
			this.owner = owner;
			this.events = new ArrayList(16);
			this.SetEnabled(enabled);
		}

		/// <summary>
		/// trackIndex and duration stay 0 here.
		/// </summary>
		internal EventList(RunCollection owner) {
			this.flags = 983296;
			this.owner = owner;
			this.events = new ArrayList(1);
		}

		internal void ResetDefaults() {
			this.duration = (short)this.owner.document.DefaultRowHeightTwipsRounded();
			this.flags = 983296;
		}

		[SpecialName]
		public int TrackIndex() {
			return this.trackIndex;
		}

		internal void SetTrackIndex(int value) {
			this.trackIndex = value;
		}

		[SpecialName]
		internal byte LayerIndex() {
			return (byte)(this.flags & 15);
		}

		[SpecialName]
		internal void SetLayerIndex(byte value) {
			// value must be 0–15; higher bits would be ORed into the marked, disabled, enabled and
			// has-channel bits.
			this.flags &= -16;
			this.flags |= (int)value;
		}

		[SpecialName]
		public byte Layer() {
			return this.LayerIndex();
		}

		[SpecialName]
		public bool IsEnabled() {
			return (this.flags & 64) == 0;
		}

		[SpecialName]
		public void SetEnabled(bool value) {
			if (value) {
				this.flags &= -65;
				return;
			}
			this.flags |= 64;
		}

		[SpecialName]
		public CellStyle CreateReference() {
			// Always a new CellStyle, so callers can modify it without touching the book's stored
			// styles.
			CellStyle style = new CellStyle(Container().Book());
			// A missing channel, or one beyond the book's style collection, falls back to a copy
			// of GetDefaultStyle().
			if (!this.HasChannel()) {
				style.CopyFrom(Container().Book().GetDefaultStyle());
			} else {
				int num = this.Channel();
				if (num < Container().Book().Styles().Count) {
					style.AssignFromSheet(Container().Book(), num);
				} else {
					style.CopyFrom(Container().Book().GetDefaultStyle());
				}
			}
			return style;
		}

		internal void AssignReference(CellStyle style) {
			this.SetHasChannel(true);
			// AddStyle's return value becomes the channel, linking this list to that entry in the
			// book's styles.
			this.Channel(Container().Book().AddStyle(style));
		}

		/// <summary>
		/// Same fallback rules as CreateReference, but returns the book's objects and builds no new
		/// CellStyle.
		/// </summary>
		internal CellStyle GetReference() {
			if (!this.HasChannel()) {
				return this.Container().Book().GetDefaultStyle();
			}
			int num = this.Channel();
			if (num < this.Container().Book().Styles().Count) {
				return this.Container().Book().Styles().GetStyle(num);
			}
			return this.Container().Book().GetDefaultStyle();
		}

		[SpecialName]
		internal bool HasReference() {
			return this.HasChannel() && this.Channel() != 15;
		}

		/// <summary>
		/// Channel indexes belong to a book. Copying across books re-registers the source style
		/// through AddStyle in this book, while a same-book copy keeps the index.
		/// </summary>
		internal void CopyFrom(EventList source) {
			// Flags, including the channel, are copied first; only a cross-book copy with a
			// reference replaces the channel.
			this.flags = source.flags;
			if (source.HasReference() && (object)this.Container().Book() != (object)source.Container().Book()) {
				this.Channel(this.Container().Book().AddStyle(source.GetReference()));
			}
			this.duration = source.duration;
		}

		[SpecialName]
		internal Sheet Container() {
			return this.owner.document.Sheet();
		}

		/// <summary>
		/// map.table caches source channel to local channel, so each source style is added to this
		/// book once per map. A shared map or the same book keeps the index. A null source style
		/// stores 15.
		/// </summary>
		internal void CopyWithRemap(EventList source, DisplayState map) {
			this.flags = source.flags;
			if (source.HasReference()) {
				if (!map.shared && (object)this.Container().Book() != (object)source.Container().Book()) {
					if (map.table[source.Channel()] != null) {
						this.Channel((int)map.table[source.Channel()]);
					} else {
						int num = source.Channel();
						CellStyle style = source.GetReference();
						if (style == null) {
							this.Channel(15);
						} else {
							this.Channel(this.Container().Book().AddStyle(style));
						}
						map.table.Add(num, this.Channel());
					}
				} else {
					this.Channel(source.Channel());
				}
			}
			this.duration = source.duration;
		}

		[SpecialName]
		internal int FirstTick() {
			// An empty list also reads 0, the same as a first event at tick 0.
			if (EventCount() == 0) {
				return 0;
			}
			return ((Cell)this.events[0]).GetColumn();
		}

		[SpecialName]
		internal int LastTick() {
			if (EventCount() == 0) {
				return 0;
			}
			return ((Cell)this.events[EventCount() - 1]).GetColumn();
		}

		[SpecialName]
		public Cell First() {
			if (EventCount() == 0) {
				return null;
			}
			return (Cell)this.events[0];
		}

		[SpecialName]
		public Cell Last() {
			if (EventCount() == 0) {
				return null;
			}
			return (Cell)this.events[EventCount() - 1];
		}

		[SpecialName]
		public Cell LastEnabled() {
			if (EventCount() == 0) {
				return null;
			}
			for (int i = EventCount() - 1; i >= 0; i--) {
				Cell cell = (Cell)this.events[i];
				if (!cell.IsBlank()) {
					return cell;
				}
			}
			return null;
		}

		public virtual void RemapReferences(CellStyle source, FeatureFlags options) {
			Worksheet2 worksheet = this.owner.document;
			ColumnCollection columns = worksheet.GetCellStore();
			// With GetOption01 the source style becomes this list's reference and every event gets
			// that channel as its stored style index.
			if (options.GetOption01()) {
				AssignReference(source);
				int num = this.Channel();
				for (int i = 0; i < this.events.Count; i++) {
					Cell cell2 = (Cell)this.events[i];
					cell2.SetStoredStyleIndex(num);
				}
			} else {
				// Keyed by each cell's original style index; the value is the merged style's
				// index, so cells sharing a style are cloned and merged once.
				Hashtable hashtable = new Hashtable();
				int key = 0;
				CellStyle style = null;
				for (int j = 0; j < this.events.Count; j++) {
					Cell cell = (Cell)this.events[j];
					key = cell.ComputeStyleIndex();
					if (hashtable[key] != null) {
						cell.SetStoredStyleIndex((int)hashtable[key]);
					} else {
						style = cell.CloneStyle();
						WorkbookUtilities.CopyCellFormatting(source, style, options);
						cell.SetStyleIndex(style);
						hashtable.Add(key, cell.ComputeStyleIndex());
					}
				}
				// Styled columns with no cell on this track get one from ResolveCell, which goes
				// through the same cache.
				for (int k = 0; k < columns.Count; k++) {
					CellFormatBuilder column = columns.GetAt(k);
					if (column.HasStyle()) {
						Cell cell = worksheet.FindCell(this.trackIndex, column.Index());
						if (cell == null) {
							cell = worksheet.ResolveCell(this.trackIndex, column.Index(), false);
							key = cell.ComputeStyleIndex();
							if (hashtable[key] != null) {
								cell.SetStoredStyleIndex((int)hashtable[key]);
							} else {
								style = cell.CloneStyle();
								WorkbookUtilities.CopyCellFormatting(source, style, options);
								cell.SetStyleIndex(style);
								hashtable[key] = cell.ComputeStyleIndex();
							}
						}
					}
				}
				// Finally the list's own reference style receives the same formatting merge.
				style = this.CreateReference();
				WorkbookUtilities.CopyCellFormatting(source, style, options);
				this.AssignReference(style);
			}
		}

		internal bool SameReference(EventList other) {
			// A null other counts as the same only when this list has no reference.
			if (other == null) {
				return !this.HasReference();
			}
			return this.GetReference().Equals(other.GetReference());
		}
	}
}
