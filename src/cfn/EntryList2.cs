namespace cfn
{
	/// <summary>
	/// An icon set conditional format: the kind of icon set, its thresholds (one CellData per
	/// icon after the first), whether the cell value is shown and whether the icon order is
	/// reversed, and the icons chosen one by one when the set is a custom one.
	/// </summary>
	public class EntryList2
	{
		private App.Spreadsheet2.CellValue owner;

		private bdj.BdjKind kind = bdj.BdjKind.ThreeTrafficLights1;

		private ti.ThresholdList thresholds;

		private bool showValue = true;

		private bool reversed;

		/// <summary>
		/// The icons of a custom icon set; null for a built-in set.
		/// </summary>
		internal IconCollection CustomIcons;

		internal EntryList2(App.Spreadsheet2.CellValue owner)
		{
			this.owner = owner;
			this.thresholds = new ti.ThresholdList(owner);
		}

		/// <summary>
		/// A new icon set of three traffic lights that change at 33 and 67 percent.
		/// </summary>
		internal static EntryList2 CreateDefault(App.Spreadsheet2.CellValue owner)
		{
			EntryList2 icons = new EntryList2(owner);
			// Kind 4 is a percent threshold (see atu.Codec.ToValueObjectKind).
			icons.thresholds.Add(new App.Charting.Data.CellData(owner, (btf.BtfKind)4, 0));
			icons.thresholds.Add(new App.Charting.Data.CellData(owner, (btf.BtfKind)4, 33));
			icons.thresholds.Add(new App.Charting.Data.CellData(owner, (btf.BtfKind)4, 67));
			return icons;
		}

		internal ti.ThresholdList GetEntries()
		{
			return this.thresholds;
		}

		internal bdj.BdjKind GetKind()
		{
			return this.kind;
		}

		internal void SetKind(bdj.BdjKind value)
		{
			this.kind = value;
		}

		/// <summary>
		/// True when the icons are chosen one by one (a custom icon set).
		/// </summary>
		internal bool IsCustom()
		{
			return this.CustomIcons != null;
		}

		/// <summary>
		/// The icons of the custom set, created (and the set made custom) on first use.
		/// </summary>
		internal IconCollection GetCustomIcons()
		{
			if (this.CustomIcons == null)
			{
				this.CustomIcons = new IconCollection();
			}
			return this.CustomIcons;
		}

		/// <summary>
		/// True when the cell value is shown beside the icon.
		/// </summary>
		internal bool GetShowValue()
		{
			return this.showValue;
		}

		internal void SetShowValue(bool value)
		{
			this.showValue = value;
		}

		/// <summary>
		/// True when the icons are used in reverse order.
		/// </summary>
		internal bool IsReversed()
		{
			return this.reversed;
		}

		internal void SetReversed(bool value)
		{
			this.reversed = value;
		}

		/// <summary>
		/// Copies source, its thresholds moved by rowOffset and columnOffset as the rule is copied.
		/// </summary>
		internal void CopyFrom(EntryList2 source, Display2.DisplayState state, int rowOffset, int columnOffset)
		{
			Runtime2.Workbook2 sourceBook = source.owner.GetFormulaContext();
			Runtime2.Workbook2 targetBook = this.owner.GetFormulaContext();
			this.thresholds = new ti.ThresholdList(this.owner);
			for (int i = 0; i < source.thresholds.Count; i++)
			{
				App.Charting.Data.CellData copy = new App.Charting.Data.CellData(this.owner);
				copy.CopyFrom(source.thresholds.GetItem(i), sourceBook, targetBook, state, rowOffset, columnOffset);
				this.thresholds.Add(copy);
			}
			this.kind = source.kind;
			this.showValue = source.showValue;
			this.reversed = source.reversed;
			this.CustomIcons = null;
			if (source.CustomIcons != null)
			{
				this.CustomIcons = new IconCollection();
				this.CustomIcons.CopyFrom(source.CustomIcons);
			}
		}
	}
}
