/*
 * Holds the text, alignment, rotation, rich-text runs and placement of a title on a chart, on top
 * of the shared FontInfo2 formatting. The text is either a plain string or a compiled link stored
 * as bytes. Whenever a link is present, GetText re-evaluates it through a renderer and caches the
 * result in text, while SetText clears both the link and the runs. Visibility combines the hidden
 * flag with a non-empty text, and SetVisible(false) works by setting the text to null. CopyFrom
 * clones the runs and re-targets the link to this chart's sheet; the later members only forward to
 * earlier ones under other names.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using App.Formatting2;
using Charting.Axes;
using Display2;
using Factories;
using Spreadsheet.Columns;
using Spreadsheet3;
using ahc;
using aui;
using bgt;
using bua;
using bzr;
using Codes3;
using Config2;
using Errors2;
using jf;
using rv;
using Runtime3;
using wt;
#pragma warning disable

namespace aq {
using ChartModel2 = bpr.ChartModel2;

[ComVisible(true)]	public class AxisTitle : FontInfo2 {
	/// <summary>
	/// Set only when the title belongs to an axis; the chart-only constructor leaves it null.
	/// </summary>
	internal Axis axis;
	
	private LineStyle horizontalAlignment;
	
	private LineStyle verticalAlignment;
	
	/// <summary>
	/// Degrees from -90 to 90, or 255, as SetRotationAngle enforces; CopyFrom writes the field
	/// directly without that check.
	/// </summary>
	private int rotationAngle;
	
	/// <summary>
	/// ColumnInfo runs over character ranges of the text. Null means there are no runs, and
	/// SetText, SetVisible(false) and ClearCharacters all reset it to null.
	/// </summary>
	private ArrayList characterRuns;
	
	/// <summary>
	/// Plain text, or the last result read from linkedSource, which GetText and SetLinkedSource
	/// overwrite.
	/// </summary>
	internal string text;
	
	private bool isAutoText;
	
	private bool isHidden;

	private AlignmentKind alignmentKind;

	/// <summary>
	/// Compiled link formula; when non-null it takes precedence over text in GetText.
	/// </summary>
	internal byte[] linkedSource;

	private bool overlay;
	
	/// <summary>
	/// Records that SetOverlay was called, so a default false overlay can be told apart from an
	/// explicit one.
	/// </summary>
	internal bool overlaySet;
	
	private bool textWrapped;

	private int originX;

	private int originY;


	/// <summary>
	/// Starts centered both ways and wrapped, with automatic anchoring. Rotation, alignment kind
	/// and overlay keep their zero defaults, and with no text IsVisible stays false until text
	/// arrives.
	/// </summary>
	internal AxisTitle(ChartModel2 chart) : base(chart)
	{
		Bootstrap.Initialize();
		this.horizontalAlignment = LineStyle.Center;
		this.verticalAlignment = LineStyle.Center;
		this.textWrapped = true;
		base.SetAnchorMode(AnchorMode.Automatic);
	}

	/// <summary>
	/// The title of a stored axis (Charting.Axes.Axis.Title).
	/// </summary>
	internal AxisTitle(Axis axis) : this(axis.ChartModel)
	{
		// Runs after the chained constructor has already read axis.ChartModel, so a null axis
		// fails there before reaching this assignment.
		this.axis = axis;
	}
	
	public LineStyle GetHorizontalAlignment() {
		return this.horizontalAlignment;
	}
	
	public void SetHorizontalAlignment(LineStyle value)
	{
		// Only Center, Distributed, Justify, Left and Right are stored. CenterAcross, Fill,
		// General and any other value return without error and keep the old alignment, so
		// SetHorizontalAlignment(LineStyle.Fill) after Left still reads Left.
		switch (value)
		{
		case LineStyle.Center:
		case LineStyle.Distributed:
		case LineStyle.Justify:
		case LineStyle.Left:
		case LineStyle.Right:
			this.horizontalAlignment = value;
			return;
		case LineStyle.CenterAcross:
			return;
		case LineStyle.Fill:
			return;
		case LineStyle.General:
			return;
		default:
			return;
		}
	}
	
	public LineStyle GetVerticalAlignment() {
		return this.verticalAlignment;
	}
	
	public void SetVerticalAlignment(LineStyle value)
	{
		// Bottom, Center, Distributed, Justify and Top break out to the assignment below; every
		// other value returns early and is dropped silently. Left is not accepted here, even
		// though the horizontal setter takes it.
		switch (value)
		{
		case LineStyle.Bottom:
		case LineStyle.Center:
		case LineStyle.Distributed:
		case LineStyle.Justify:
		case LineStyle.Top:
			break;
		case LineStyle.CenterAcross:
			return;
		case LineStyle.Fill:
			return;
		case LineStyle.General:
			return;
		default:
			return;
		}
		this.verticalAlignment = value;
	}

	public int GetRotationAngle() {
		return this.rotationAngle;
	}
	
	public void SetRotationAngle(int value)
	{
		// Accepts -90 through 90 inclusive plus the single value 255. For example, 91 or -91
		// throws ArgumentException and the angle stays unchanged.
		if ((value < -90 || value > 90) && value != 255)
		{
			throw new ArgumentException(FeatureFlags.GetString(178020));
		}
		this.rotationAngle = value;
	}
	
	/// <summary>
	/// Hidden from designers and editors; both accessors go through the checked methods.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Obsolete("Use Title.RotationAngle property instead.")]
	public int Rotation
	{
		get
		{
			return this.GetRotationAngle();
		}
		set
		{
			this.SetRotationAngle(value);
		}
	}
	
	internal ArrayList GetCharacterRuns() {
		return this.characterRuns;
	}
	
	internal void SetCharacterRuns(ArrayList value) {
		this.characterRuns = value;
	}
	
	public void ClearCharacters() {
		this.characterRuns = null;
	}
	
	/// <summary>
	/// Returns the run whose start and end both match exactly, so asking again for the same range
	/// returns the same object and edits accumulate on it. A range that only overlaps an existing
	/// run gets a new one: with run (0,4) present, GetCharacters(0,4) returns it and
	/// GetCharacters(0,5) appends a second run.
	/// </summary>
	public ColumnInfo GetCharacters(int startIndex, int endIndex) {
		if (this.characterRuns == null)
		{
			this.characterRuns = new ArrayList();
		}
		int num = 0;
		while (num < this.characterRuns.Count)
		{
			ColumnInfo run = (ColumnInfo)this.characterRuns[num];
			if (run.GetEndIndex() == endIndex && run.GetStartIndex() == startIndex)
			{
				return run;
			}
			num++;
		}
		// New runs are bound to the chart's workbook, the same way CopyFrom builds its copies.
		ColumnInfo created = new ColumnInfo(startIndex, endIndex, base.GetChart().GetWorkbook(), true);
		this.characterRuns.Add(created);
		return created;
	}
	
	/// <summary>
	/// With a link, each call re-loads the bytes into a fresh renderer on this chart's sheet and
	/// overwrites text. The result therefore follows the current cell values, and the cached text
	/// changes as a side effect.
	/// </summary>
	public string GetText() {
		if (this.linkedSource != null)
		{
			ChartModel2 chart = base.GetChart();
			ControlEntry entry = RendererFactory.CreateRenderer(chart.GetWorkbook(), chart.GetSheet());
			entry.Load(this.linkedSource);
			this.text = entry.GetText();
		}
		return this.text;
	}

	public void SetText(string value)
	{
		// A null value skips the length check; 255 characters are allowed, and 256 throws
		// FormulaException before any field changes.
		if (value != null && value.Length > 255)
		{
			throw new FormulaException(ErrorCode.StringTooLong, FeatureFlags.GetString(178146));
		}
		this.text = value;
		this.isAutoText = false;
		// A null text hides the title and a non-null one unhides it; runs and link are dropped
		// because they describe the previous text.
		this.isHidden = value == null;
		this.characterRuns = null;
		this.linkedSource = null;
	}

	/// <summary>
	/// Unlike SetText, keeps the runs and link and skips the length limit. It only ever sets
	/// isHidden to true, never back to false.
	/// </summary>
	internal void SetTextInternal(string value)
	{
		this.text = value;
		this.isAutoText = false;
		if (value == null)
		{
			this.isHidden = true;
		}
	}
	
	/// <summary>
	/// Hidden wins; otherwise the title shows only when GetText yields a non-empty string, which
	/// for a linked title evaluates the link.
	/// </summary>
	public bool IsVisible() {
		if (this.isHidden)
		{
			return false;
		}
		
		string text = this.GetText();
		if (text != null && text != "")
		{
			return true;
		}
		
		return false;
	}


	/// <summary>
	/// True clears the hidden flag and, when there is no text, switches to automatic text rather
	/// than supplying a string. False goes through SetText(null), which hides the title and
	/// discards text, runs and link, so turning it back on does not restore the old text.
	/// </summary>
	public void SetVisible(bool value)
	{
		if (value)
		{
			this.isHidden = false;
			string text = this.GetText();
			if (text != null && text != "")
			{
				return;
			}
			this.isAutoText = true;
		}
		else
		{
			this.SetText(null);
		}
	}
	
	/// <summary>
	/// Resets a title font to a copy of the chart area font and then adjusts it; with feature flag
	/// 5024 set it does nothing at all.
	/// </summary>
	internal static void ApplyDefaultFont(ChartModel2 chart, CellFormat font, bool isMainTitle) {
		if (FeatureFlags.IsSet(5024))
		{
			return;
		}
		CellFormat defaultFont = chart.GetChartArea().Font;
		font.CopyFrom(defaultFont);
		font.ResetChangeMask();
		// Main title: bold unless the chart area font's bold was changed. If the chart area size
		// was changed, the title gets 1.2 times it (10 pt gives 12 pt) and returns before the
		// style color step; otherwise it gets 18 pt, and styles 41 to 48 turn the text white.
		if (isMainTitle)
		{
			if (!chart.GetChartArea().Font.HasChanged(FormatFlag.Bold))
			{
				font.ApplyBoldWeight(true);
			}
			if (chart.GetChartArea().Font.HasChanged(FormatFlag.FontSize))
			{
				font.SetFontSizeRaw(chart.GetChartArea().Font.GetFontSize() * 1.2);
				return;
			}
			int style = chart.GetStyle();
			font.SetFontSizeRaw(18.0);
			switch (style)
			{
			case 41:
			case 42:
			case 43:
			case 44:
			case 45:
			case 46:
			case 47:
			case 48:
				font.Appearance.SetColor(ValueKind.Rgb, Color.White.ToArgb());
				return;
			default:
				return;
			}
		}
		// Other titles use the same bold rule. A changed chart area size is copied as is rather
		// than scaled, no 18 pt default applies, and styles 41 to 48 always get white text because
		// nothing returns early here.
		if (!chart.GetChartArea().Font.HasChanged(FormatFlag.Bold))
		{
			font.ApplyBoldWeight(true);
		}
		if (chart.GetChartArea().Font.HasChanged(FormatFlag.FontSize))
		{
			font.SetFontSizeRaw(chart.GetChartArea().Font.GetFontSize());
		}
		switch (chart.GetStyle())
		{
		case 41:
		case 42:
		case 43:
		case 44:
		case 45:
		case 46:
		case 47:
		case 48:
			font.Appearance.SetColor(ValueKind.Rgb, Color.White.ToArgb());
			return;
		default:
			return;
		}
	}

	internal bool IsAutoText() {
		return this.isAutoText;
	}
	
	internal void SetAutoText(bool value) {
		this.isAutoText = value;
	}
	
	internal bool IsHidden() {
		return this.isHidden;
	}

	internal void SetHidden(bool value) {
		this.isHidden = value;
	}
	
	public override int X {
		get {
			return this.GetXValue();
		}
		// Setting X marks it specified and turns off both automatic positioning and automatic X,
		// so a title moved by hand stays put; the getter changes none of these flags.
		set {
			this.SetXValue(value);
			base.SetXSpecified(true);
			this.SetAutoPosition(false);
			base.SetXAutomatic(false);
		}
	}
	
	public override int Y {
		get {
			return this.GetYValue();
		}
		// Same as X, for the vertical position.
		set {
			this.SetYValue(value);
			base.SetYSpecified(true);
			this.SetAutoPosition(false);
			base.SetYAutomatic(false);
		}
	}
	
	public AlignmentKind GetAlignmentKind() {
		return this.alignmentKind;
	}
	
	public void SetAlignmentKind(AlignmentKind value) {
		this.alignmentKind = value;
	}
	
	/// <summary>
	/// Copies nothing when feature flag 5028 is set. Runs are rebuilt against this chart's workbook
	/// with their styles copied, so the two titles never share ColumnInfo objects.
	/// </summary>
	internal void CopyFrom(AxisTitle source, DisplayState state) {
		if (!FeatureFlags.IsSet(5028))
		{
			this.CopyBaseFrom(source);
			this.SetHidden(source.IsHidden());
			this.rotationAngle = source.rotationAngle;
			this.horizontalAlignment = source.horizontalAlignment;
			this.verticalAlignment = source.verticalAlignment;
			this.alignmentKind = source.alignmentKind;
			// Copied as stored; if the source is linked, this value may lag until GetText re-reads
			// the link.
			this.text = source.text;
			source.GetLinkedSource();
			// A null or empty source run list leaves this title's own runs unchanged.
			if (source.GetCharacterRuns() != null && source.GetCharacterRuns().Count > 0)
			{
				this.characterRuns = new ArrayList();
				int num = 0;
				while (num < source.characterRuns.Count)
				{
					ColumnInfo run = (ColumnInfo)source.characterRuns[num];
					ColumnInfo copy = new ColumnInfo(run.GetStartIndex(), run.GetEndIndex(), base.GetChart().GetWorkbook(), true);
					copy.GetStyle().CopyFrom(run.GetStyle());
					this.characterRuns.Add(copy);
					
					num++;
				}
			}
			// The link is re-targeted rather than copied byte for byte. It is loaded on the source
			// sheet, copied into a renderer on this chart's sheet using the source sheet position
			// and the caller's state, then serialized again. A source without a link leaves this
			// title's existing linkedSource in place.
			if (source.linkedSource != null)
			{
				Sheet sourceSheet = source.GetChart().GetSheet();
				Sheet targetSheet = base.GetChart().GetSheet();
				ControlEntry sourceEntry = RendererFactory.CreateRenderer(sourceSheet.Book(), sourceSheet);
				sourceEntry.Load(source.linkedSource);
				ControlEntry targetEntry = RendererFactory.CreateRenderer(targetSheet.Book(), targetSheet);
				targetEntry.CopyFrom(sourceEntry, sourceSheet.Position(), state);
				this.linkedSource = targetEntry.ToBytes();
			}
			this.isAutoText = source.isAutoText;
			this.textWrapped = source.textWrapped;
			this.overlay = source.overlay;
			this.overlaySet = source.overlaySet;
		}
	}
	
	/// <summary>
	/// True when the area is visible; with a hidden area, the result depends only on whether the
	/// border color mode is anything other than None.
	/// </summary>
	internal bool HasVisibleFormat() {
		if (!this.GetArea().IsVisible())
		{
			return this.GetBorder().GetColorMode() != awv.ColorMode.None;
		}
		return true;
	}
	
	/// <summary>
	/// Loads the compiled bytes into a renderer on this chart's sheet and reads them back as
	/// formula text; unlike GetText, this leaves the cached text untouched.
	/// </summary>
	public string GetLinkedSource() {
		if (this.linkedSource == null)
		{
			return null;
		}
		ChartModel2 chart = base.GetChart();
		ControlEntry entry = RendererFactory.CreateRenderer(chart.GetWorkbook(), chart.GetSheet());
		entry.Load(this.linkedSource);
		entry.SetTokenKind(rx.FormulaTokenKind.Formula);
		return entry.Values;
	}
	
	/// <summary>
	/// Compiles the formula through a named renderer, stores the bytes and caches the evaluated
	/// text. Unlike SetText, it leaves the runs and the hidden and auto-text flags alone.
	/// </summary>
	public void SetLinkedSource(string formula) {
		ChartModel2 chart = base.GetChart();
		ControlEntry entry = RendererFactory.CreateNamedRenderer(chart.GetWorkbook(), chart.GetSheet(), formula);
		this.linkedSource = entry.ToBytes();
		this.text = entry.GetText();
	}

	
	internal bool IsOverlay() {
		return this.overlay;
	}
	
	/// <summary>
	/// Any call, even with false, marks the overlay as explicitly given.
	/// </summary>
	internal void SetOverlay(bool value) {
		this.overlay = value;
		this.overlaySet = true;
	}
	
	internal bool IsTextWrapped() {
		return this.textWrapped;
	}
	
	internal void SetTextWrapped(bool value) {
		this.textWrapped = value;
	}

	// The stored chart text record (App.Styles.CellStyle) copies its look onto titles under these
	// names; each is the member named in its comment.

	/// <summary>
	/// GetHorizontalAlignment.
	/// </summary>
	internal LineStyle GetAlignment() {
		return this.GetHorizontalAlignment();
	}

	/// <summary>
	/// Goes through the public setter, so alignments that the setter rejects are dropped here too.
	/// </summary>
	internal void SetAlignment(LineStyle value) {
		this.SetHorizontalAlignment(value);
	}

	/// <summary>
	/// GetVerticalAlignment.
	/// </summary>
	internal LineStyle GetAnchor() {
		return this.GetVerticalAlignment();
	}

	internal void SetAnchor(LineStyle value) {
		this.SetVerticalAlignment(value);
	}

	/// <summary>
	/// GetRotationAngle.
	/// </summary>
	internal int GetRotation() {
		return this.GetRotationAngle();
	}

	internal void SetRotation(int value) {
		this.SetRotationAngle(value);
	}

	/// <summary>
	/// GetAlignmentKind (the reading order).
	/// </summary>
	internal AlignmentKind GetFormat() {
		return this.GetAlignmentKind();
	}

	internal void SetFormat(AlignmentKind value) {
		this.SetAlignmentKind(value);
	}

	/// <summary>
	/// GetLinkedSource.
	/// </summary>
	internal string GetReference() {
		return this.GetLinkedSource();
	}

	internal void SetReference(string formula) {
		this.SetLinkedSource(formula);
	}

	/// <summary>
	/// SetHidden: a deleted text is hidden.
	/// </summary>
	internal void SetDeleted(bool value) {
		this.SetHidden(value);
	}

	/// <summary>
	/// The linked source as compiled bytes (the linkedSource field).
	/// </summary>
	internal byte[] sourceData {
		get {
			return this.linkedSource;
		}
		// Assigning bytes bypasses SetLinkedSource, so text keeps its old value until the next
		// GetText; CompiledLinkedSource reads and writes the same field.
		set {
			this.linkedSource = value;
		}
	}

	// The chart record reader and writers (SheetProtocol/RecordDecoder, ChartExport, DesignerXml)
	// use these short names; each is the member named in its comment.

	/// <summary>
	/// The position the chart layout gives the title before any manual move; X and Y less these
	/// are the offsets the chart records store. Set by SetOrigin.
	/// </summary>
	internal int GetOriginX() {
		return this.originX;
	}

	internal int GetOriginY() {
		return this.originY;
	}

	/// <summary>
	/// Only stores the layout position; it neither moves the title nor changes the manual X and Y
	/// flags.
	/// </summary>
	internal void SetOrigin(int x, int y) {
		this.originX = x;
		this.originY = y;
	}

	/// <summary>The text (GetText/SetText).</summary>
	internal string ruy {
		get {
			return this.GetText();
		}
		set {
			this.SetText(value);
		}
	}

	/// <summary>IsHidden: a deleted title is not laid out.</summary>
	internal bool GetScaleChanged() {
		return this.IsHidden();
	}

	/// <summary>The linked source as compiled bytes (the linkedSource field).</summary>
	internal byte[] CompiledLinkedSource {
		get {
			return this.linkedSource;
		}
		set {
			this.linkedSource = value;
		}
	}

	/// <summary>GetCharacterRuns.</summary>
	internal ArrayList GetRichTextRuns() {
		return this.GetCharacterRuns();
	}

	/// <summary>True when the overlay was given explicitly (the overlaySet field).</summary>
	internal bool IsOverlaySet {
		get {
			return this.overlaySet;
		}
	}

	/// <summary>HasManualX: the X position was set.</summary>
	internal bool IsXSet() {
		return this.HasManualX();
	}

	/// <summary>HasManualY: the Y position was set.</summary>
	internal bool IsYSet() {
		return this.HasManualY();
	}
}
}
