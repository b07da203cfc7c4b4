namespace bmj {
	/// <summary>
	/// The data labels of a series, of one data point or of a trendline: what they show (value,
	/// percent, category name, bubble size, series name, legend key), their separator, position
	/// and number format, besides the text settings every chart text has.
	/// </summary>
	public class ConditionalRule : aq.AxisTitle {
		private object owner;
		private bool showValue;
		private bool showPercent;
		private bool showCategoryName;
		private bool showBubbleSize;
		private bool showSeriesName;
		private bool showLegendKey;
		private bas.DisplayKind separator;
		private bool separatorSet;
		private bdb.DataKind position;
		private string formatCode;
		private int formatIndex;
		private bool numberFormatSet;
		private bool linkedToSource = true;
		private bool emphasized;
		private int offsetX;
		private int offsetY;
		private int defaultX;
		private int defaultY;
		private bool defaultPositionKnown;

		/// <summary>
		/// True while the labels stay at the position the chart gives them.
		/// </summary>
		internal bool sny = true;

		/// <summary>
		/// True when every show flag is to be written, not only those that are set.
		/// </summary>
		internal bool snw;

		/// <summary>
		/// The record kept from the file the labels were read from, written back unchanged.
		/// </summary>
		internal byte[] payload;

		/// <summary>
		/// The owner is the series (ae.Cell), the data point (bge.ConnectorHost) or the trendline
		/// (ChartModel.ChartSeries) labelled.
		/// </summary>
		internal ConditionalRule(object owner, bpr.ChartModel2 chart) : base(chart) {
			this.owner = owner;
		}

		internal object GetParent() => owner;

		internal object GetOwner() => owner;

		/// <summary>
		/// True for the labels of a whole series.
		/// </summary>
		internal bool IsForSeries() => owner is ae.Cell;

		internal bool isSeriesLabel => owner is ae.Cell;

		/// <summary>
		/// True for the label of one data point.
		/// </summary>
		internal bool IsForPoint() => owner is bge.ConnectorHost;

		/// <summary>
		/// The chart type of the labelled series.
		/// </summary>
		internal ckw.ActionCode GetChartType() {
			if (owner is ae.Cell)
				return ((ae.Cell)owner).GetChartType();
			if (owner is bge.ConnectorHost)
				return ((bge.ConnectorHost)owner).GetSeries().GetChartType();
			return GetChart().ChartType;
		}

		// ---- what is shown ----

		/// <summary>
		/// Shows or hides one part of the labels.
		/// </summary>
		internal void SetContent(beh.LabelContent content, bool value) {
			switch (content) {
			case beh.LabelContent.Value:
				showValue = value;
				break;
			case beh.LabelContent.Percent:
				showPercent = value;
				break;
			case beh.LabelContent.CategoryName:
				showCategoryName = value;
				break;
			case beh.LabelContent.BubbleSize:
				showBubbleSize = value;
				break;
			case beh.LabelContent.SeriesName:
				showSeriesName = value;
				break;
			}
		}

		internal void SetContent(beh.LabelContentCode content, bool value) => SetContent((beh.LabelContent)(int)content, value);

		internal bool ShowValue() => showValue;

		internal bool GetShowValue() => showValue;

		internal void SetShowValue(bool value) {
			showValue = value;
		}

		internal bool ShowPercentage() => showPercent;

		internal bool GetShowPercent() => showPercent;

		internal void SetShowPercent(bool value) {
			showPercent = value;
		}

		internal bool ShowCategoryName() => showCategoryName;

		internal bool GetShowCategoryName() => showCategoryName;

		internal void SetShowCategoryName(bool value) {
			showCategoryName = value;
		}

		internal bool ShowBubbleSize() => showBubbleSize;

		internal void SetShowBubbleSize(bool value) {
			showBubbleSize = value;
		}

		internal bool ShowSeriesName() => showSeriesName;

		internal void SetShowSeriesName(bool value) {
			showSeriesName = value;
		}

		internal bool ShowLegendKey() => showLegendKey;

		internal void SetWriteAllFlags(bool value) {
			snw = value;
		}

		/// <summary>
		/// True when the labels show something.
		/// </summary>
		internal new bool IsVisible() => !IsHidden() && (showValue || showPercent || showCategoryName || showBubbleSize || showSeriesName || HasCustomText());

		internal bool HasCustomText() => text != null && text != "";

		// ---- separator and position ----

		internal bas.DisplayKind GetSeparator() => separator;

		internal void SetSeparator(bas.DisplayKind value) {
			separator = value;
			separatorSet = true;
		}

		/// <summary>
		/// True when a separator was given.
		/// </summary>
		internal bool HasSeparator() => separatorSet;

		internal bdb.DataKind GetPosition() => position;

		internal void SetPosition(bdb.DataKind value) {
			position = value;
			sny = false;
		}

		/// <summary>
		/// True when the chart layout has given the label its default position (else the chart is
		/// laid out to find it).
		/// </summary>
		internal bool IsDefaultPositionKnown() => defaultPositionKnown;

		/// <summary>
		/// The default position (left, top) the chart layout computed for the label; a moved
		/// label's offsets are measured from it.
		/// </summary>
		internal int GetDefaultX() => defaultX;

		internal int GetDefaultY() => defaultY;

		internal bool usesDefaultPosition => sny;

		/// <summary>
		/// True when the labels were moved by hand.
		/// </summary>
		internal bool IsMoved() => !sny && position == bdb.DataKind.Moved;

		internal bool HasLayout() => !IsAutoPosition();

		internal bool HasExtendedLayout() => HasLayout();

		internal bool HasManualLayout() => !IsAutoPosition() && !IsInnerMode();

		internal bool HasInnerLayout() => !IsAutoPosition() && IsInnerMode();

		internal int GetInnerX() => X;

		internal int GetInnerY() => Y;

		internal int GetInnerWidth() => Width;

		internal int GetInnerHeight() => Height;

		/// <summary>
		/// The offsets of moved labels from their place, in 4000ths of the chart.
		/// </summary>
		internal double GetOffsetX() => offsetX;

		internal double GetOffsetY() => offsetY;

		internal void SetOffsetX(int value) {
			offsetX = value;
		}

		internal void SetOffsetY(int value) {
			offsetY = value;
		}

		// ---- number format ----

		internal bool IsLinkedToSource() => linkedToSource;

		internal bool IsNumberFormatLinked() => linkedToSource;

		internal void SetLinkedToSource(bool value) {
			linkedToSource = value;
			numberFormatSet = true;
		}

		internal void SetLinkedToSourceQuiet(bool value) {
			linkedToSource = value;
		}

		internal string GetFormatCode() => formatCode;

		internal string GetNumberFormat() => formatCode;

		internal void SetFormatCode(string value) {
			formatCode = value;
			numberFormatSet = true;
		}

		internal void SetFormatCodeQuiet(string value) {
			formatCode = value;
		}

		internal int GetFormatIndex() => formatIndex;

		internal int GetNumberFormatIndex() => formatIndex;

		internal ushort sqe() => (ushort)formatIndex;

		internal void SetFormatIndex(int value) {
			formatIndex = value;
			numberFormatSet = true;
		}

		internal void SetFormatIndexQuiet(int value) {
			formatIndex = value;
		}

		/// <summary>
		/// True when a number format was given to the labels.
		/// </summary>
		internal bool HasNumberFormat() => numberFormatSet;

		internal bool IsNumberFormatSet() => numberFormatSet;

		// ---- text ----

		internal string GetStoredText() => text;

		internal System.Collections.ArrayList GetRuns() => GetCharacterRuns();

		internal System.Collections.ArrayList GetRichTextRuns() => GetCharacterRuns();

		internal App.Formatting2.CellFormat GetTextFormat() => Font;

		internal App.Formatting2.CellFormat GetFontFormat() => PeekFont();

		internal bool HasFontBlock() => PeekFont() != null;

		internal bool IsAutoFont() => fontIndex == -1 && PeekFont() == null;

		/// <summary>
		/// The formula of the text when it is linked to a cell, or null.
		/// </summary>
		internal byte[] FormulaData => linkedSource;

		internal byte[] snk {
			get { return linkedSource; }
			set { linkedSource = value; }
		}

		internal bool IsLinked() => linkedSource != null;

		internal void SetReference(byte[] value) {
			linkedSource = value;
		}

		internal byte[] ExtraRecord => payload;

		internal bool IsDeleted() => IsHidden();

		internal void SetDeleted(bool value) => SetHidden(value);

		internal void SetEmphasized(bool value) {
			emphasized = value;
			NotifyChanged(this);
		}

		internal void SetEmphasizedQuiet(bool value) {
			emphasized = value;
		}

		// ---- alignment and rotation ----

		internal new rv.LineStyle GetAlignment() => GetHorizontalAlignment();

		internal void SetAlignment(rv.LineStyle value) => SetHorizontalAlignment(value);

		internal new rv.LineStyle GetAnchor() => GetVerticalAlignment();

		internal void SetAnchor(rv.LineStyle value) => SetVerticalAlignment(value);

		internal new int GetRotation() => GetRotationAngle();

		internal void SetRotation(int value) => SetRotationAngle(value);

		internal jf.AlignmentKind GetReadingOrder() => GetAlignmentKind();

		internal void SetReadingOrder(jf.AlignmentKind value) => SetAlignmentKind(value);

		internal new jf.AlignmentKind GetFormat() => GetAlignmentKind();

		internal void SetFormat(jf.AlignmentKind value) => SetAlignmentKind(value);

		// ---- copies ----

		/// <summary>
		/// True when other shows the same parts in the same way, so that it need not be written
		/// on its own.
		/// </summary>
		internal bool HasSameSettings(ConditionalRule other) {
			return other != null && showValue == other.showValue && showPercent == other.showPercent
				&& showCategoryName == other.showCategoryName && showBubbleSize == other.showBubbleSize
				&& showSeriesName == other.showSeriesName && showLegendKey == other.showLegendKey
				&& separator == other.separator && sny == other.sny && position == other.position
				&& linkedToSource == other.linkedToSource && formatCode == other.formatCode
				&& formatIndex == other.formatIndex && IsHidden() == other.IsHidden()
				&& text == other.text && GetRotationAngle() == other.GetRotationAngle();
		}

		/// <summary>
		/// Copies every setting of source.
		/// </summary>
		internal void CopyFrom(ConditionalRule source) {
			CopyBaseFrom(source);
			SetHidden(source.IsHidden());
			SetAutoText(source.IsAutoText());
			text = source.text;
			linkedSource = source.linkedSource == null ? null : (byte[])source.linkedSource.Clone();
			SetHorizontalAlignment(source.GetHorizontalAlignment());
			SetVerticalAlignment(source.GetVerticalAlignment());
			SetAlignmentKind(source.GetAlignmentKind());
			if (source.GetRotationAngle() != GetRotationAngle())
				SetRotationAngle(source.GetRotationAngle());
			showValue = source.showValue;
			showPercent = source.showPercent;
			showCategoryName = source.showCategoryName;
			showBubbleSize = source.showBubbleSize;
			showSeriesName = source.showSeriesName;
			showLegendKey = source.showLegendKey;
			separator = source.separator;
			separatorSet = source.separatorSet;
			position = source.position;
			sny = source.sny;
			snw = source.snw;
			formatCode = source.formatCode;
			formatIndex = source.formatIndex;
			numberFormatSet = source.numberFormatSet;
			linkedToSource = source.linkedToSource;
			emphasized = source.emphasized;
			offsetX = source.offsetX;
			offsetY = source.offsetY;
			defaultX = source.defaultX;
			defaultY = source.defaultY;
			defaultPositionKnown = source.defaultPositionKnown;
			payload = source.payload;
		}
	}
}
