/*
 * Models one field item on a table axis: it owns or borrows the records that hold its flags and
 * formatting, a group of child cells, and a link to a root item, and exposes them through getter
 * and setter overloads that share a name. Many accessors read and write through Root, so an item
 * built with the host-and-root constructor shares the root's records, lock and index. An Index of
 * -2 or 65534 marks a placeholder; its getters return fixed defaults, and its setters either skip
 * it or throw through EnsureNotPlaceholder. Many setters clear the ogu flag on Host.owner after a
 * change. Child cells are filled lazily from the source's shared items or grouping, or appended by
 * AddValue together with a new named formula.
 */
namespace Sessions
{
	using System.Collections;
	using Metadata9 = zj;

	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;

	[ComVisible(true)]
	public class TreeItem
	{
		/// <summary>
		/// Owning collection; its owner supplies the per-axis lists, Items(), Model and the ogu
		/// flag that setters clear.
		/// </summary>
		internal Rows.RowCollection Host;

		/// <summary>
		/// Holds the ajce word read by HasFlag, SetFlag and IsChecked, plus Label; left null by the
		/// host-and-root and parameterless constructors.
		/// </summary>
		internal App.Records.Mask BasicFlags;

		/// <summary>
		/// Holds bit flags tested with HasFlag(bit), plus rowIndex, columnIndex, fontSize, indent
		/// and an alignment byte.
		/// </summary>
		internal Styling4.CellStyle ExtendedFlags;

		/// <summary>
		/// One cell per child value; left null by the host-and-root constructor.
		/// </summary>
		internal Grouping2.CellGroup ChildItems;

		internal App.Options3.CellOptions Appearance;

		/// <summary>
		/// When positive, Spacing returns this instead of the extended fontSize.
		/// </summary>
		internal int CustomSpacing;

		/// <summary>
		/// Supplies sharedItems, fieldGrouping, fieldName and formulaText; most readers go through
		/// Root.Source.
		/// </summary>
		internal Metadata9.CellData Source;

		internal Definitions.FieldDefinition Display;

		internal Anchoring.CellAnchor Extra;

		/// <summary>
		/// Points at this item for the host-only and container constructors, at the given item for
		/// the host-and-root constructor, and stays null for the parameterless one.
		/// </summary>
		internal TreeItem Root;

		internal Designer.ProjectDocument Container;

		internal Axes2.AxisKind Kind;

		internal bool SelectedState;

		internal bool Loaded;

		internal bool Temporary;

		internal bool ExpandedState;

		internal bool HoveredState;

		internal string DefaultText;

		/// <summary>
		/// IsPlaceholder treats -2 and 65534 as placeholders; FindItem and FindAllItems match it
		/// against each model's ordinal.
		/// </summary>
		internal int Index;

		internal bool Locked;

		/// <summary>
		/// Copied across by CopyFrom through the Refreshing accessors.
		/// </summary>
		private bool refreshing;

		[SpecialName]
		public Grouping2.CellGroup Children()
		{
			return ChildItems;
		}

		[SpecialName]
		public App.Cells.CellFormat Schema()
		{
			// Yields null when the item has no Source.
			if (Source != null)
			{
				return Source.fieldGrouping;
			}
			return null;
		}

		public Spreadsheet4.CellModel FindItem(Types.EntryOptions options)
		{
			// Linear scan of the container's tag list; Container is assigned only by the container
			// constructor in this file.
			for (int i = 0; i < Container.GetTag().Count; i++)
			{
				Spreadsheet4.CellModel model = Container.GetTag().ItemAt(i);
				// Both style and ordinal must match; the first match in list order wins, and null
				// comes back when none does.
				if (model.style == options && Index == model.ordinal)
				{
					return model;
				}
			}
			return null;
		}

		public ArrayList FindAllItems()
		{
			ArrayList arrayList = new ArrayList();
			// Same scan as FindItem without the style test; an empty list comes back when nothing
			// matches.
			for (int i = 0; i < Container.GetTag().Count; i++)
			{
				Spreadsheet4.CellModel model = Container.GetTag().ItemAt(i);
				if (Index == model.ordinal)
				{
					arrayList.Add(model);
				}
			}
			return arrayList;
		}

		internal TreeItem(Rows.RowCollection host)
		{
			// Builds a root item: it owns every record and a child group and is its own Root,
			// while Source and Extra stay null.
			DefaultText = Config2.FeatureFlags.atbh(128062);
			Host = host;
			Display = new Definitions.FieldDefinition();
			BasicFlags = new App.Records.Mask(this);
			ExtendedFlags = new Styling4.CellStyle(this);
			ChildItems = new Grouping2.CellGroup(this);
			Root = this;
		}

		internal TreeItem(Rows.RowCollection host, TreeItem root)
		{
			DefaultText = Config2.FeatureFlags.atbh(128142);
			Host = host;
			// BasicFlags, ExtendedFlags and ChildItems stay null here, so only accessors that go
			// through Root, or that touch Display, can be used on this item.
			Root = root;
			Display = new Definitions.FieldDefinition(this);
			Kind = Axes2.AxisKind.Data;
		}

		/// <summary>
		/// A root-style item made by the table itself rather than taken from its field list, such
		/// as the data item placed over the data fields.
		/// </summary>
		internal TreeItem(Designer.ProjectDocument container, Rows.RowCollection host)
			: this(host)
		{
			// Runs the host-only constructor first, so the item is its own Root with all records
			// created.
			Container = container;
		}

		internal TreeItem()
		{
			// Only text and children are set; Host and Root stay null, so accessors reaching
			// through them cannot be used.
			DefaultText = Config2.FeatureFlags.atbh(128222);
			ChildItems = new Grouping2.CellGroup(this);
		}

		internal void CopyFrom(TreeItem other)
		{
			// The whole copy is gated by a feature check; when it is false the method changes
			// nothing.
			if (Config2.FeatureFlags.atbg(3724))
			{
				// Each record is copied only if this item owns one; the other item's matching
				// record is passed as it is.
				if (BasicFlags != null)
				{
					BasicFlags.CopyFrom(other.BasicFlags);
				}
				if (ExtendedFlags != null)
				{
					ExtendedFlags.CopyFrom(other.ExtendedFlags);
				}
				if (Display != null)
				{
					Display.CopyFrom(other.Display);
				}
				if (Extra != null)
				{
					// From Extra only the priority is carried over.
					Extra.CopyPriority(other.Extra);
				}
				Refreshing(other.Refreshing());
				Loaded = other.Loaded;
				Locked = other.Locked;
				if (ChildItems != null && other.ChildItems != null)
				{
					// Replaces the current child list, presized to the other's count, then adds
					// each of the other's cells in order.
					ChildItems.cells = new ArrayList(other.ChildItems.CellCount());
					for (int i = 0; i < other.ChildItems.CellCount(); i++)
					{
						ChildItems.AddCell(other.ChildItems.ItemAt(i));
					}
				}
			}
		}

		[SpecialName]
		internal int ItemId()
		{
			return Index;
		}

		[SpecialName]
		internal void ItemId(int value)
		{
			Index = value;
		}

		public void PopulateFromValues()
		{
			// Fills only an empty group, so repeated calls add nothing; with 3 shared items the
			// cells get indices 0, 1 and 2.
			if (ChildItems.CellCount() == 0 && Source != null && Source.sharedItems != null)
			{
				int count = Source.sharedItems.Count;
				for (int i = 0; i < count; i++)
				{
					Cells.Cell cell = new Cells.Cell(ChildItems);
					ChildItems.AddCell(cell);
					cell.Index(i);
				}
			}
		}

		internal void PopulateFromRows()
		{
			// Same lazy fill as PopulateFromValues, but the count comes from the source grouping's
			// children.
			if (ChildItems.CellCount() == 0 && Source != null && Source.fieldGrouping.Children != null)
			{
				int count = Source.fieldGrouping.Children.Count;
				for (int i = 0; i < count; i++)
				{
					Cells.Cell cell = new Cells.Cell(ChildItems);
					ChildItems.AddCell(cell);
					cell.Index(i);
				}
			}
		}

		internal void ResetChildren()
		{
			// Drops every existing cell; the new group is owned by this item.
			ChildItems = new Grouping2.CellGroup(this);
		}

		internal void RefreshChildStates()
		{
			if (ChildItems.CellCount() > 0)
			{
				for (int i = 0; i < ChildItems.CellCount(); i++)
				{
					Cells.Cell cell = ChildItems.ItemAt(i);
					// Stores each cell's current Value into its payload.
					cell.payload = cell.Value();
				}
			}
		}

		[SpecialName]
		internal bool HasLoadedData()
		{
			// Needs Root and Root.Source to be non-null.
			return Root.Source.GetColumnFlag();
		}

		[SpecialName]
		internal bool IsLocked()
		{
			// The lock lives on the root, so every item sharing a root locks and unlocks together.
			return Root.Locked;
		}

		[SpecialName]
		internal void IsLocked(bool value)
		{
			Root.Locked = value;
		}

		[SpecialName]
		public bool IsSourceEnabled()
		{
			if (Root != null && Root.Source != null)
			{
				// False when there is no root or no source.
				return Root.Source.IsCalculated();
			}
			return false;
		}

		public string GetSourceName()
		{
			if (Root != null && Root.Source != null)
			{
				// Returns the root source's formula text with leading equals signs trimmed, or
				// null without root or source.
				return Converters2.EnumTextMapper.TrimLeadingEquals(Root.Source.formulaText);
			}
			return null;
		}

		[SpecialName]
		internal bool IsPlaceholder()
		{
			// An Index of -2 or 65534 gives true; any other value, such as 5, gives false.
			if (Index != -2)
			{
				return Index == 65534;
			}
			return true;
		}

		[SpecialName]
		public int RootItemId()
		{
			// RootItemId and ApplyItemId both read or write Root.Index, not this item's own Index.
			return Root.ItemId();
		}

		[SpecialName]
		public void RootItemId(int value)
		{
			Root.ItemId(value);
		}

		internal void ApplyItemId(int value)
		{
			Root.ItemId(value);
		}

		[SpecialName]
		public int ImageIndex()
		{
			// Position of this item within the owner's list for its own Kind.
			return Host.owner.GetList(Kind).IndexOf(this);
		}

		// The readers and the painter use these names for the members above.
		internal TreeItem Parent { get { return Root; } set { Root = value; } }
		internal TreeItem org { get { return Root; } set { Root = value; } }
		internal Axes2.AxisKind Axis { get { return Kind; } }
		internal int GetPosition() { return ImageIndex(); }
		/// <summary>
		/// These three return the negation or the same value of the accessors they wrap.
		/// </summary>
		internal bool IsDisabled() { return !Enabled(); }
		internal bool IsCollapsed() { return !Expanded(); }
		internal bool IsGrouped() { return Collapsible(); }

		/// <summary>True for the last field on its axis, the one nearest the data.</summary>
		internal bool IsInnermost()
		{
			// With three items on the axis, the item at position 2 is innermost.
			return ImageIndex() == Host.owner.GetList(Kind).Count() - 1;
		}

		[SpecialName]
		public string DefaultCaption()
		{
			if (IsPlaceholder())
			{
				// Placeholders all take one caption stored on the container's tables, so Container
				// must be set.
				return Container.Tables.oqq;
			}
			if (Root.Source != null)
			{
				return Root.Source.fieldName;
			}
			return null;
		}

		[SpecialName]
		internal bool IsReadOnlyKind()
		{
			if (Host != null)
			{
				// Decided by where the host sits, not by this item's own Kind; no host gives
				// false.
				return Host.placement == Axes2.AxisKind.Data;
			}
			return false;
		}

		[SpecialName]
		public string Text()
		{
			// Placeholders read the shared caption, items whose host sits on the data axis read
			// the display name, and all others read BasicFlags.Label.
			if (IsPlaceholder())
			{
				return Container.Tables.oqq;
			}
			if (IsReadOnlyKind())
			{
				return Display.DisplayName();
			}
			return BasicFlags.Label;
		}

		[SpecialName]
		public void Text(string value)
		{
			if (IsPlaceholder())
			{
				// Renames the caption shared by every placeholder of this container.
				Container.Tables.oqq = value;
				return;
			}
			if (IsReadOnlyKind())
			{
				Display.BaseName(value);
				return;
			}
			BasicFlags.Label = value;
		}

		public void SetFlag(Flags3.AccessFlag flag, bool value)
		{
			// When the feature check is true the call is ignored without error.
			if (Config2.FeatureFlags.atbg(3728))
			{
				return;
			}
			EnsureNotPlaceholder();
			// A locked item of the data kind rejects any change.
			if (IsLocked() && Kind == Axes2.AxisKind.Data)
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(128302));
			}
			Host.owner.ogu = false;
			switch (flag)
			{
			default:
				// Ordinary flags are bits in ajce. With ajce at 1 (checked) and a flag of value 2
				// set to true: HasFlag is false, so ajce is first cleared to 0 and then becomes 2,
				// which leaves the checked state.
				if (HasFlag(flag) != value)
				{
					if (IsChecked())
					{
						BasicFlags.ajce = (ushort)(BasicFlags.ajce & 0xFEu);
					}
					ushort num = (ushort)(int)flag;
					BasicFlags.ajce = (ushort)(BasicFlags.ajce & (ushort)(~num));
					App.Records.Mask mask = BasicFlags;
					mask.ajce = (ushort)(mask.ajce | (ushort)(value ? ((uint)num) : 0u));
				}
				break;
			// True stores the flag's own numeric value as the whole word; false turns a cleared
			// word (0) into 1, the checked value.
			case Flags3.AccessFlag.None:
				if (value)
				{
					BasicFlags.ajce = (ushort)(int)flag;
				}
				else if (HasFlag(Flags3.AccessFlag.None))
				{
					BasicFlags.ajce = 1;
				}
				break;
			// Acts only when the checked state differs: true stores the flag's numeric value,
			// false clears the word to 0.
			case Flags3.AccessFlag.Automatic:
				if (IsChecked() != value)
				{
					if (value)
					{
						BasicFlags.ajce = (ushort)(int)flag;
					}
					else
					{
						BasicFlags.ajce = 0;
					}
				}
				break;
			}
		}

		public bool HasFlag(Flags3.AccessFlag flag)
		{
			if (!IsPlaceholder())
			{
				if (IsLocked() && Kind == Axes2.AxisKind.Data)
				{
					return false;
				}
				switch (flag)
				{
				case Flags3.AccessFlag.None:
					// These two compare the whole word with 0 or 1 instead of testing a bit.
					return BasicFlags.ajce == 0;
				case Flags3.AccessFlag.Automatic:
					return BasicFlags.ajce == 1;
				}
				// Any other flag is a bit test on ajce.
				return (BasicFlags.ajce & (ushort)(int)flag) != 0;
			}
			return false;
		}

		[SpecialName]
		internal bool IsFlagsClear()
		{
			if (!IsPlaceholder())
			{
				if (IsLocked() && Kind == Axes2.AxisKind.Data)
				{
					// A locked data-kind item reports its flags as clear, and so does a
					// placeholder.
					return true;
				}
				return BasicFlags.ajce == 0;
			}
			return true;
		}

		[SpecialName]
		public bool IsChecked()
		{
			if (IsPlaceholder())
			{
				return true;
			}
			if (IsFlagsClear())
			{
				return false;
			}
			// Checked means the word equals exactly 1; placeholders report checked.
			return BasicFlags.ajce == 1;
		}

		[SpecialName]
		public void SetChecked(bool value)
		{
			EnsureNotPlaceholder();
			// Items whose host sits on the data axis cannot be checked or unchecked.
			if (IsReadOnlyKind())
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(128392));
			}
			// True forces the word to 1; false clears it only when it is exactly 1, so other bit
			// patterns survive.
			if (value)
			{
				BasicFlags.ajce = 1;
			}
			else if (BasicFlags.ajce == 1)
			{
				BasicFlags.ajce = 0;
			}
			Host.owner.ogu = false;
		}

		[SpecialName]
		public bool Visible()
		{
			if (IsPlaceholder())
			{
				return true;
			}
			// These flags live on the root's ExtendedFlags. Visible is bit 4, Focusable 16,
			// Editable 2, Sortable 8 and Required 1; placeholders report true, except for
			// Sortable, which reports false, and the setters skip placeholders.
			return Root.ExtendedFlags.HasFlag(4);
		}

		[SpecialName]
		public void Visible(bool value)
		{
			if (!IsPlaceholder())
			{
				Root.ExtendedFlags.SetFlag(value, 4);
			}
		}

		[SpecialName]
		public bool Focusable()
		{
			if (IsPlaceholder())
			{
				return true;
			}
			return Root.ExtendedFlags.HasFlag(16);
		}

		[SpecialName]
		public void Focusable(bool value)
		{
			if (!IsPlaceholder())
			{
				Root.ExtendedFlags.SetFlag(value, 16);
			}
		}

		[SpecialName]
		public bool Editable()
		{
			if (IsPlaceholder())
			{
				return true;
			}
			return Root.ExtendedFlags.HasFlag(2);
		}

		[SpecialName]
		public void Editable(bool value)
		{
			if (!IsPlaceholder())
			{
				Root.ExtendedFlags.SetFlag(value, 2);
			}
		}

		[SpecialName]
		public bool Sortable()
		{
			if (IsPlaceholder())
			{
				return false;
			}
			return Root.ExtendedFlags.HasFlag(8);
		}

		[SpecialName]
		public void Sortable(bool value)
		{
			if (!IsPlaceholder())
			{
				Root.ExtendedFlags.SetFlag(value, 8);
			}
		}

		[SpecialName]
		public bool Enabled()
		{
			if (IsPlaceholder())
			{
				return true;
			}
			// Inverted bit: bit 32 set means disabled, so Enabled(false) sets bit 32. This setter
			// has no placeholder check.
			return !Root.ExtendedFlags.HasFlag(32);
		}

		[SpecialName]
		public void Enabled(bool value)
		{
			Root.ExtendedFlags.SetFlag(!value, 32);
		}

		[SpecialName]
		public bool Selected()
		{
			return SelectedState;
		}

		[SpecialName]
		public void Selected(bool value)
		{
			SelectedState = value;
		}

		[SpecialName]
		public bool Expanded()
		{
			return ExpandedState;
		}

		[SpecialName]
		public void Expanded(bool value)
		{
			ExpandedState = value;
		}

		[SpecialName]
		public bool Hovered()
		{
			return HoveredState;
		}

		[SpecialName]
		public void Hovered(bool value)
		{
			HoveredState = value;
		}

		[SpecialName]
		public bool Hidden()
		{
			// Bit 16384 on the root, read and written with no placeholder check.
			return Root.ExtendedFlags.HasFlag(16384);
		}

		[SpecialName]
		public void Hidden(bool value)
		{
			Root.ExtendedFlags.SetFlag(value, 16384);
		}

		[SpecialName]
		public bool Required()
		{
			if (IsPlaceholder())
			{
				return true;
			}
			return Root.ExtendedFlags.HasFlag(1);
		}

		[SpecialName]
		public void Required(bool value)
		{
			if (!IsPlaceholder())
			{
				Root.ExtendedFlags.SetFlag(value, 1);
			}
		}

		[SpecialName]
		public bool Collapsible()
		{
			if (IsPlaceholder())
			{
				return true;
			}
			// Only row, column and page items read bit 512, and they read it on this item's own
			// ExtendedFlags rather than the root's; other kinds give false.
			switch (Kind)
			{
			default:
				return false;
			case Axes2.AxisKind.Row:
			case Axes2.AxisKind.Column:
			case Axes2.AxisKind.Page:
				return ExtendedFlags.HasFlag(512);
			}
		}

		[SpecialName]
		public void Collapsible(bool value)
		{
			if (!IsPlaceholder())
			{
				switch (Kind)
				{
				case Axes2.AxisKind.Row:
				case Axes2.AxisKind.Column:
				case Axes2.AxisKind.Page:
					ExtendedFlags.SetFlag(value, 512);
					break;
				}
				// The owner flag is cleared even when the Kind causes the value to be ignored.
				Host.owner.ogu = false;
			}
		}

		[SpecialName]
		public bool Movable()
		{
			if (IsPlaceholder())
			{
				return true;
			}
			// A non-collapsible item reports true without reading bit 1024.
			if (!Collapsible())
			{
				return true;
			}
			return ExtendedFlags.HasFlag(1024);
		}

		[SpecialName]
		public void Movable(bool value)
		{
			EnsureNotPlaceholder();
			// Bit 1024 is written only while the item is collapsible.
			if (Collapsible())
			{
				ExtendedFlags.SetFlag(value, 1024);
			}
			Host.owner.ogu = false;
		}

		[SpecialName]
		public int IndentLevel()
		{
			if (IsPlaceholder())
			{
				return -1;
			}
			switch (Kind)
			{
			default:
				return -1;
			case Axes2.AxisKind.Row:
			case Axes2.AxisKind.Column:
			case Axes2.AxisKind.Page:
				// Row, column and page items take the level from the extended row index; other
				// kinds give -1.
				return ExtendedFlags.RowIndex();
			}
		}

		[SpecialName]
		public void IndentLevel(int value)
		{
			EnsureNotPlaceholder();
			switch (Kind)
			{
			default:
				break;
			case Axes2.AxisKind.Row:
			case Axes2.AxisKind.Column:
			case Axes2.AxisKind.Page:
				// Ignored silently when the item is not collapsible; the value is narrowed to
				// short.
				if (!Collapsible())
				{
					break;
				}
				ExtendedFlags.rowIndex = (short)value;
				Host.owner.ogu = false;
				break;
			}
		}

		[SpecialName]
		public bool Draggable()
		{
			// Placeholders and locked items report false.
			if (!IsPlaceholder() && !IsLocked())
			{
				return ExtendedFlags.HasFlag(2048);
			}
			return false;
		}

		[SpecialName]
		public void Draggable(bool value)
		{
			EnsureNotPlaceholder();
			if (!IsLocked())
			{
				ExtendedFlags.SetFlag(value, 2048);
			}
			Host.owner.ogu = false;
		}

		[SpecialName]
		public bool Droppable()
		{
			// True whenever the item is not draggable; otherwise bit 4096 decides.
			if (!Draggable())
			{
				return true;
			}
			return ExtendedFlags.HasFlag(4096);
		}

		[SpecialName]
		public void Droppable(bool value)
		{
			EnsureNotPlaceholder();
			if (Draggable())
			{
				ExtendedFlags.SetFlag(value, 4096);
			}
			Host.owner.ogu = false;
		}

		[SpecialName]
		public int Spacing()
		{
			if (!IsPlaceholder() && !IsLocked())
			{
				// With CustomSpacing at 0 and fontSize at 12 the result is 12; placeholders and
				// locked items give 10.
				if (CustomSpacing > 0)
				{
					return CustomSpacing;
				}
				return ExtendedFlags.fontSize;
			}
			return 10;
		}

		[SpecialName]
		public void Spacing(int value)
		{
			EnsureNotPlaceholder();
			// Stored only while Draggable; the byte cast wraps large values, so 300 is stored as
			// 44.
			if (Draggable())
			{
				ExtendedFlags.fontSize = (byte)value;
				Host.owner.ogu = false;
			}
		}

		[SpecialName]
		public int Padding()
		{
			if (!IsPlaceholder() && !IsLocked())
			{
				// Taken from the extended column index; placeholders and locked items give -1.
				return ExtendedFlags.ColumnIndex();
			}
			return -1;
		}

		[SpecialName]
		public void Padding(int value)
		{
			EnsureNotPlaceholder();
			// Needs the item to be unlocked and draggable; the value is narrowed to short.
			if (!IsLocked() && Draggable())
			{
				ExtendedFlags.columnIndex = (short)value;
			}
		}

		[SpecialName]
		public Values2.Alignment Alignment()
		{
			if (IsPlaceholder())
			{
				return Values2.Alignment.Default;
			}
			// The stored format is read only while locked; otherwise Default comes back.
			if (IsLocked())
			{
				return Display.format;
			}
			return Values2.Alignment.Default;
		}

		[SpecialName]
		public void Alignment(Values2.Alignment value)
		{
			EnsureNotPlaceholder();
			if (IsLocked())
			{
				Display.format = value;
			}
			Host.owner.ogu = false;
		}

		[SpecialName]
		public xo.Alignment DisplayMode()
		{
			if (IsPlaceholder())
			{
				return xo.Alignment.Normal;
			}
			// As with Alignment, the stored mode is read only while locked.
			if (IsLocked())
			{
				return Display.alignment;
			}
			return xo.Alignment.Normal;
		}

		[SpecialName]
		public void DisplayMode(xo.Alignment value)
		{
			EnsureNotPlaceholder();
			if (IsLocked())
			{
				Host.owner.ogu = false;
				Display.alignment = value;
				// Normal zeroes width and height; the four percent modes set order to 10;
				// RunningTotal and Index set order to 10 and height to 32763.
				switch (value)
				{
				default:
					break;
				case xo.Alignment.Normal:
					Display.width = 0;
					Display.height = 0;
					break;
				case xo.Alignment.PercentDifferenceFrom:
				case xo.Alignment.PercentOfRow:
				case xo.Alignment.PercentOfColumn:
				case xo.Alignment.PercentOfTotal:
					Display.order = 10;
					break;
				case xo.Alignment.RunningTotal:
				case xo.Alignment.Index:
					Display.order = 10;
					Display.height = 32763;
					break;
				}
			}
		}

		[SpecialName]
		public int Column()
		{
			if (IsPlaceholder())
			{
				return 0;
			}
			if (IsLocked())
			{
				return Display.width;
			}
			return 0;
		}

		[SpecialName]
		public void Column(int value)
		{
			EnsureNotPlaceholder();
			if (IsLocked())
			{
				// Only the four listed modes store the value, after looking up the owner's item at
				// that position; other modes ignore it but still clear the owner flag.
				switch (Display.alignment)
				{
				case xo.Alignment.DifferenceFrom:
				case xo.Alignment.PercentOf:
				case xo.Alignment.PercentDifferenceFrom:
				case xo.Alignment.RunningTotal:
					Host.owner.Items().GetAt(value);
					Display.width = value;
					break;
				}
				Host.owner.ogu = false;
			}
		}

		[SpecialName]
		public cil.ShadeLevel Shade()
		{
			if (IsPlaceholder())
			{
				return cil.ShadeLevel.Previous;
			}
			if (IsLocked())
			{
				// A height of 32764 gives Next; any other height, 32763 included, gives Previous.
				switch (Display.height)
				{
				default:
					return cil.ShadeLevel.Previous;
				case 32763:
					return cil.ShadeLevel.Previous;
				case 32764:
					return cil.ShadeLevel.Next;
				}
			}
			return cil.ShadeLevel.Previous;
		}

		[SpecialName]
		public void Shade(cil.ShadeLevel value)
		{
			EnsureNotPlaceholder();
			if (IsLocked())
			{
				// Stores the enum's numeric value, narrowed to short, into height.
				Display.height = (short)value;
				Host.owner.ogu = false;
			}
		}

		[SpecialName]
		public int ShadeIndex()
		{
			if (IsPlaceholder())
			{
				return 0;
			}
			if (IsLocked())
			{
				return Display.height;
			}
			return 0;
		}

		[SpecialName]
		public void ShadeIndex(int value)
		{
			EnsureNotPlaceholder();
			if (IsLocked())
			{
				// For the three listed modes, looks up the owner's item at Display.width and that
				// item's child at value, then stores value as height.
				switch (Display.alignment)
				{
				case xo.Alignment.DifferenceFrom:
				case xo.Alignment.PercentOf:
				case xo.Alignment.PercentDifferenceFrom:
					Host.owner.Items().GetAt(Display.width).ChildItems.ItemAt(value);
					Display.height = (short)value;
					break;
				}
				Host.owner.ogu = false;
			}
		}

		[SpecialName]
		public short Weight()
		{
			// Without an Extra record on the root the weight reads 32765, and the setter ignores
			// new values.
			if (Root.Extra != null)
			{
				return Root.Extra.priority;
			}
			return 32765;
		}

		[SpecialName]
		public void Weight(short value)
		{
			if (Root.Extra != null)
			{
				Root.Extra.priority = value;
				Host.owner.ogu = false;
			}
		}

		[SpecialName]
		public int Size()
		{
			if (IsPlaceholder())
			{
				return 0;
			}
			// Items on a data-axis host keep the size in Display.order; others keep it in the
			// extended indent.
			if (IsReadOnlyKind())
			{
				return Display.order;
			}
			return ExtendedFlags.indent;
		}

		[SpecialName]
		public void Size(int value)
		{
			EnsureNotPlaceholder();
			if (IsReadOnlyKind())
			{
				// Setting a number clears the title or text, and the Label setter zeroes the
				// number, so the last one set wins.
				Display.Title(null);
				Display.order = (short)value;
			}
			else
			{
				ExtendedFlags.Text(null);
				ExtendedFlags.indent = (short)value;
			}
			Host.owner.ogu = false;
		}

		[SpecialName]
		public bool Underlined()
		{
			if (IsPlaceholder())
			{
				return true;
			}
			// Underlined, Strikethrough and Bold are bits 0x40, 0x80 and 0x20 of the extended
			// alignment byte; placeholders report true.
			return (ExtendedFlags.alignment & 0x40) != 0;
		}

		[SpecialName]
		public void Underlined(bool value)
		{
			if (!IsPlaceholder())
			{
				if (value)
				{
					ExtendedFlags.alignment = (byte)(ExtendedFlags.alignment | 0x40u);
				}
				else
				{
					// Clears only this bit; the byte cast keeps the low eight bits.
					ExtendedFlags.alignment = (byte)(ExtendedFlags.alignment & 0xFFFFFFBFu);
				}
			}
		}

		[SpecialName]
		public bool Strikethrough()
		{
			if (IsPlaceholder())
			{
				return true;
			}
			return (ExtendedFlags.alignment & 0x80) != 0;
		}

		[SpecialName]
		public void Strikethrough(bool value)
		{
			if (!IsPlaceholder())
			{
				if (value)
				{
					ExtendedFlags.alignment = (byte)(ExtendedFlags.alignment | 0x80u);
				}
				else
				{
					ExtendedFlags.alignment = (byte)(ExtendedFlags.alignment & 0xFFFFFF7Fu);
				}
			}
		}

		[SpecialName]
		public bool Bold()
		{
			if (IsPlaceholder())
			{
				return true;
			}
			return (ExtendedFlags.alignment & 0x20) != 0;
		}

		[SpecialName]
		public void Bold(bool value)
		{
			if (!IsPlaceholder())
			{
				if (value)
				{
					ExtendedFlags.alignment = (byte)(ExtendedFlags.alignment | 0x20u);
				}
				else
				{
					ExtendedFlags.alignment = (byte)(ExtendedFlags.alignment & 0xFFFFFFDFu);
				}
			}
		}

		/// <summary>
		/// Same storage choice as the Size setter, but with no placeholder check, no clearing of
		/// text and no change to the owner flag.
		/// </summary>
		internal void ApplySize(int value)
		{
			if (IsReadOnlyKind())
			{
				Display.order = (short)value;
			}
			else
			{
				ExtendedFlags.indent = (short)value;
			}
		}

		[SpecialName]
		public string Label()
		{
			string text = "";
			// Placeholders give an empty string, and a null title or text also becomes empty.
			text = ((!IsPlaceholder()) ? (IsReadOnlyKind() ? Display.Title() : ExtendedFlags.Text()) : "");
			if (text == null)
			{
				text = "";
			}
			return text;
		}

		[SpecialName]
		public void Label(string value)
		{
			EnsureNotPlaceholder();
			if (IsReadOnlyKind())
			{
				Display.order = 0;
				Display.Title(value);
			}
			else
			{
				ExtendedFlags.indent = 0;
				ExtendedFlags.Text(value);
			}
			Host.owner.ogu = false;
		}

		public bool IsChildChecked(int index)
		{
			// Locked items and items with no children give false; otherwise index must fall within
			// the child cells.
			if (IsLocked())
			{
				return false;
			}
			if (ChildItems.CellCount() == 0)
			{
				return false;
			}
			return ChildItems.ItemAt(index).Checked();
		}

		public void SetChildChecked(int index, bool value)
		{
			// The check looks only at where the host sits; a locked item still reaches the cell.
			if (IsReadOnlyKind())
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(128482));
			}
			ChildItems.ItemAt(index).Checked(value);
		}

		public bool IsChildFlagged(int index)
		{
			if (IsLocked())
			{
				return false;
			}
			if (ChildItems.CellCount() == 0)
			{
				return false;
			}
			return ChildItems.ItemAt(index).Enabled();
		}

		public void SetChildFlagged(int index, bool value)
		{
			if (IsReadOnlyKind())
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(128552));
			}
			ChildItems.ItemAt(index).Enabled(value);
		}

		public void SetAllChildrenFlagged(bool value)
		{
			if (IsReadOnlyKind())
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(128644));
			}
			// Applies to every cell, so an empty group is left unchanged.
			for (int i = 0; i < ChildItems.CellCount(); i++)
			{
				ChildItems.ItemAt(i).Enabled(value);
			}
		}

		public void SetNamedChildChecked(string name, bool value)
		{
			if (IsReadOnlyKind())
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(128730));
			}
			Cells.Cell cell = ChildItems.FindCell(name);
			// A name that matches no cell is ignored.
			cell?.Checked(value);
		}

		[SpecialName]
		public string[] GetChildNames()
		{
			int num = ChildItems.CellCount();
			string[] array = new string[num];
			for (int i = 0; i < num; i++)
			{
				array[i] = ChildItems.ItemAt(i).DisplayText();
				// A child with no display text gets a fixed replacement string.
				if (array[i] == null)
				{
					array[i] = Config2.FeatureFlags.atbh(128800);
				}
			}
			return array;
		}

		[SpecialName]
		public string[] GetValueStrings()
		{
			// When the feature check is true, no list is produced.
			if (Config2.FeatureFlags.atbg(3732))
			{
				return null;
			}
			if (Source == null || Source.sharedItems == null)
			{
				return null;
			}
			// An empty shared list triggers a rebuild of the column index from the cached results;
			// an overflow before or after the rebuild gives null.
			if (Source.sharedItems.Count == 0)
			{
				if (Source.HasOverflow())
				{
					return null;
				}
				if (Source.GetCache().Results != null)
				{
					Source.GetCache().Results.BuildColumnIndex(Source);
				}
				if (Source.HasOverflow())
				{
					return null;
				}
			}
			int count = Source.sharedItems.Count;
			string[] array = new string[count];
			for (int i = 0; i < count; i++)
			{
				// Each shared item is read as a NamedValue, and a null value becomes a fixed
				// string.
				object obj = ((App.Data3.NamedValue)Source.sharedItems[i]).Value;
				if (obj == null)
				{
					array[i] = Config2.FeatureFlags.atbh(128818);
				}
				else
				{
					array[i] = obj.ToString();
				}
			}
			return array;
		}

		[SpecialName]
		public int ChildCount()
		{
			return ChildItems.CellCount();
		}

		public void AddValue(string name, string formula)
		{
			// Runs only when the feature check passes, and never for page or data items.
			if (Config2.FeatureFlags.atbg(3736))
			{
				Axes2.AxisKind kind = Kind;
				if (kind == Axes2.AxisKind.Page || kind == Axes2.AxisKind.Data)
				{
					return;
				}
				App.Formulas.Formula formulaItem = null;
				TreeItem target = null;
				// Shared values and the owning table come from the root when there is one.
				target = ((Root != null) ? Root : this);
				Spreadsheet.DataTable2 table = target.Host.owner.Model;
				if (target.Source.sharedItems == null)
				{
					target.Source.sharedItems = new ArrayList();
				}
				// The formula's position is the current shared count; with 4 shared items it is 4,
				// the index the new NamedValue takes next.
				formulaItem = new App.Formulas.Formula(table, this, name, formula, Kind, target.Source.sharedItems.Count);
				App.Data3.NamedValue namedValue = new App.Data3.NamedValue();
				namedValue.IsText = true;
				namedValue.Value = name;
				target.Source.sharedItems.Add(namedValue);
				// Header types are refreshed with this item's own id, while the formula is
				// compiled with the root's id.
				table.RefreshHeaderTypes(ItemId());
				if (table.Names == null)
				{
					table.Names = new App.Collections4.FormulaList();
				}
				table.Names.AddFormula(formulaItem);
				formulaItem.Compile(RootItemId(), formula);
				// The new cell takes an index equal to the count before it is added, and it is
				// made visible.
				if (Root != null && ChildItems != null)
				{
					Cells.Cell cell = new Cells.Cell(ChildItems);
					cell.Index(ChildItems.CellCount());
					ChildItems.AddCell(cell);
					cell.Visible(true);
				}
			}
		}

		[SpecialName]
		internal bool HasAnyChildFlag()
		{
			if (ChildItems != null)
			{
				for (int i = 0; i < ChildItems.CellCount(); i++)
				{
					Cells.Cell cell = ChildItems.ItemAt(i);
					// Stops at the first visible child; false when there are no children or none
					// is visible.
					if (cell.Visible())
					{
						return true;
					}
				}
			}
			return false;
		}

		[SpecialName]
		public bool Refreshing()
		{
			return refreshing;
		}

		[SpecialName]
		public void Refreshing(bool value)
		{
			refreshing = value;
		}

		private void EnsureNotPlaceholder()
		{
			// Every throwing setter that needs a real field routes through this check.
			if (IsPlaceholder())
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidOperation, Config2.FeatureFlags.atbh(128836));
			}
		}
	}
}
