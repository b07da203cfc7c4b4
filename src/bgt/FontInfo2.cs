using System.Runtime.InteropServices;

namespace bgt {
	/// <summary>
	/// A framed part of a chart (title, legend, plot area, data labels ...): its position and size
	/// (in 4000ths of the chart), how it is anchored and which of them are automatic, its frame
	/// (border line, area, shadow) and its font.
	/// </summary>
	[ComVisible(true)]
	public class FontInfo2 {
		private bpr.ChartModel2 chart;
		private int x;
		private int y;
		private int width;
		private int height;
		private bua.AnchorMode anchorMode;
		private bool autoPosition = true;
		private bool innerMode;
		private bool xSpecified;
		private bool ySpecified;
		private bool shadow;
		private bool autoFormat = true;
		private bom.AxisPositionKind backgroundMode;
		private pi.AreaFormatSource line;
		private chw.AxisLabelStyle area;
		private Formatting7.ShapeFormat shapeFormat;
		private bro.FontInfo2 textBounds;
		private Packets.Placement.PlacementInfo fontPlacement;

		/// <summary>
		/// The manual layout kept as read from the file, written back unchanged; null when none.
		/// </summary>
		internal ala.MarginModel rxk;

		/// <summary>
		/// True while the left position is chosen by the chart.
		/// </summary>
		internal bool rxl = true;

		/// <summary>
		/// True while the top position is chosen by the chart.
		/// </summary>
		internal bool rxm = true;

		/// <summary>
		/// True while the size is chosen by the chart.
		/// </summary>
		internal bool ryl = true;

		/// <summary>
		/// The font, built on first use by Font.
		/// </summary>
		protected internal App.Formatting2.CellFormat fontFormat;

		/// <summary>
		/// The record index of the workbook font the font copies, or -1 for the default font.
		/// </summary>
		protected internal int fontIndex = -1;

		protected internal bool autoScaleFont = true;

		internal FontInfo2(bpr.ChartModel2 chart) {
			this.chart = chart;
		}

		internal bpr.ChartModel2 GetChart() => chart;

		// ---- position and size ----

		public virtual int X {
			get { return x; }
			set { x = value; }
		}

		public virtual int Y {
			get { return y; }
			set { y = value; }
		}

		public virtual int Width {
			get { return width; }
			set { width = value; }
		}

		public virtual int Height {
			get { return height; }
			set { height = value; }
		}

		internal void SetXValue(int value) {
			x = value;
		}

		internal void SetYValue(int value) {
			y = value;
		}

		internal void SetHeightValue(int value) {
			height = value;
		}

		internal void SetWidthValue(int value) {
			width = value;
		}

		internal int GetXValue() => x;

		internal int GetYValue() => y;

		internal int GetHeightValue() => height;

		internal int GetWidthValue() => width;

		internal int GetLeft() => x;

		internal void SetLeft(int value) => SetXValue(value);

		internal int GetTop() => y;

		internal void SetTop(int value) => SetYValue(value);

		internal int GetWidth() => width;

		internal void SetWidth(int value) => SetWidthValue(value);

		internal int GetHeight() => height;

		internal void SetHeight(int value) => SetHeightValue(value);

		/// <summary>
		/// Sets position and size at once (x, y, width, height).
		/// </summary>
		internal void SetBounds(int left, int top, int newWidth, int newHeight) {
			x = left;
			y = top;
			width = newWidth;
			height = newHeight;
		}

		// ---- anchoring and automatic layout ----

		internal bua.AnchorMode GetAnchorMode() => anchorMode;

		internal void SetAnchorMode(bua.AnchorMode value) {
			anchorMode = value;
		}

		internal bool IsAutoX() => rxl;

		internal void SetAutoLeft(bool value) {
			rxl = value;
		}

		internal void SetXAutomatic(bool value) => SetAutoLeft(value);

		internal bool IsAutoLeft() => rxl;

		internal bool IsAutoY() => rxm;

		internal void SetAutoTop(bool value) {
			rxm = value;
		}

		internal void SetYAutomatic(bool value) => SetAutoTop(value);

		internal bool IsAutoTop() => rxm;

		/// <summary>
		/// True while the size is chosen by the chart.
		/// </summary>
		internal bool IsAutoSize() => ryl;

		internal bool IsAutoSized() => ryl;

		internal bool IsAutoLayout() => ryl;

		internal void SetAutoSize(bool value) {
			ryl = value;
		}

		/// <summary>
		/// True while the chart places the part (the automatic position flag of its frame).
		/// </summary>
		internal bool IsAutoPosition() => autoPosition;

		internal void SetAutoPosition(bool value) {
			autoPosition = value;
		}

		/// <summary>
		/// True when the position and size given are those of the inner area (without axis labels).
		/// </summary>
		internal bool IsInnerMode() => innerMode;

		internal void SetInnerMode(bool value) {
			innerMode = value;
		}

		internal void SetXSpecified(bool value) {
			xSpecified = value;
		}

		internal void SetYSpecified(bool value) {
			ySpecified = value;
		}

		/// <summary>
		/// True when the left (top) position was given rather than chosen by the chart.
		/// </summary>
		internal bool HasManualX() => xSpecified;

		internal bool HasManualY() => ySpecified;

		/// <summary>
		/// The position and size as the text properties record stored them, or null.
		/// </summary>
		internal bro.FontInfo2 GetTextBounds() => textBounds;

		/// <summary>
		/// The position and size as the text properties record stored them.
		/// </summary>
		internal void SetFontSettings(bro.FontInfo2 value) {
			textBounds = value;
		}

		/// <summary>
		/// Puts every setting back to the defaults of a new part.
		/// </summary>
		internal void Reset() {
			x = y = width = height = 0;
			rxl = rxm = ryl = true;
			autoPosition = true;
			innerMode = false;
			xSpecified = ySpecified = false;
			shadow = false;
			autoFormat = true;
			line = null;
			area = null;
			shapeFormat = null;
			textBounds = null;
		}

		// ---- frame ----

		/// <summary>
		/// The border line, created on first use.
		/// </summary>
		internal pi.AreaFormatSource GetLine() {
			if (line == null)
				line = new pi.AreaFormatSource(chart, this);
			return line;
		}

		internal pi.AreaFormatSource GetBorder() => GetLine();

		internal pi.AreaFormatSource GetAreaFormat() => GetLine();

		internal pi.AreaFormatSource PeekLine() => line;

		/// <summary>
		/// The area, created on first use.
		/// </summary>
		internal chw.AxisLabelStyle GetArea() {
			if (area == null)
				area = new chw.AxisLabelStyle(chart, this);
			return area;
		}

		internal chw.AxisLabelStyle GetLabelStyle() => GetArea();

		internal chw.AxisLabelStyle PeekArea() => area;

		/// <summary>
		/// The shape format (of the xlsx chart parts), created on first use.
		/// </summary>
		internal Formatting7.ShapeFormat GetShapeFormat() {
			if (shapeFormat == null)
				shapeFormat = new Formatting7.ShapeFormat(chart, this, avz.AnnotationSlot.Font);
			return shapeFormat;
		}

		/// <summary>
		/// True unless the area is turned off.
		/// </summary>
		internal bool IsFilled() => area == null || area.GetFillMode() != bzr.FillMode2.None;

		internal void SetFilled(bool value) {
			if (!value)
				GetArea().SetFillMode(bzr.FillMode2.None);
			else if (area != null && area.GetFillMode() == bzr.FillMode2.None)
				area.SetFillMode(bzr.FillMode2.Automatic);
		}

		internal bool IsShadowed() => shadow;

		internal bool HasShadow() => shadow;

		internal void SetShadow(bool value) {
			shadow = value;
		}

		/// <summary>
		/// True while the frame has the automatic formats; a change of its line or area clears it.
		/// </summary>
		internal bool IsAutoFormat() => autoFormat;

		internal void SetAutoFormat(bool value) {
			autoFormat = value;
		}

		internal void NotifyChanged(object source) {
			autoFormat = false;
		}

		internal bom.AxisPositionKind GetBackgroundMode() => backgroundMode;

		internal void SetBackgroundMode(bom.AxisPositionKind value) {
			backgroundMode = value;
		}

		// ---- font ----

		internal App.Formatting2.CellFormat ryh {
			get { return fontFormat; }
			set { fontFormat = value; }
		}

		internal bool ryj {
			get { return autoScaleFont; }
			set { autoScaleFont = value; }
		}

		/// <summary>
		/// The font: a copy of the workbook font the part refers to, or the default font.
		/// </summary>
		public virtual App.Formatting2.CellFormat Font {
			get {
				if (fontFormat == null) {
					Runtime2.Workbook2 workbook = chart.WorkbookContainer;
					fontFormat = new App.Formatting2.CellFormat(workbook, null, true);
					fontFormat.CopyFrom(fontIndex == -1 ? workbook.GetDefaultFont() : workbook.GetFont(fontIndex));
					if (fontPlacement != null)
						fontFormat.SetTag(fontPlacement);
					else if (autoScaleFont)
						fontFormat.SetTag(new Packets.Placement.PlacementInfo(chart, 10, true));
				}
				return fontFormat;
			}
		}

		internal App.Formatting2.CellFormat GetFont() => Font;

		internal App.Formatting2.CellFormat PeekFont() => fontFormat;

		public virtual bool AutoScaleFont {
			get { return autoScaleFont; }
			set { autoScaleFont = value; }
		}

		internal int FontIndex() => fontIndex;

		internal int GetColorIndex() => fontIndex;

		/// <summary>
		/// Makes the part use the workbook font with this record index.
		/// </summary>
		internal void SetColorIndex(int index) {
			fontIndex = index;
			fontFormat = null;
		}

		/// <summary>
		/// Sets whether the font scales with the chart, with the scaling it keeps.
		/// </summary>
		internal void SetPlacement(bool scaled, Packets.Placement.PlacementInfo placement) {
			autoScaleFont = scaled;
			fontPlacement = placement;
			if (fontFormat != null && placement != null)
				fontFormat.SetTag(placement);
		}

		// ---- copies ----

		/// <summary>
		/// Copies the position, the layout flags, the frame and the font settings of source.
		/// </summary>
		internal void CopyBaseFrom(FontInfo2 source) {
			x = source.x;
			y = source.y;
			width = source.width;
			height = source.height;
			anchorMode = source.anchorMode;
			rxl = source.rxl;
			rxm = source.rxm;
			ryl = source.ryl;
			autoPosition = source.autoPosition;
			innerMode = source.innerMode;
			xSpecified = source.xSpecified;
			ySpecified = source.ySpecified;
			shadow = source.shadow;
			backgroundMode = source.backgroundMode;
			textBounds = source.textBounds;
			fontIndex = source.fontIndex;
			autoScaleFont = source.autoScaleFont;
			fontPlacement = source.fontPlacement;
			rxk = source.rxk;
			if (source.line != null) {
				line = new pi.AreaFormatSource(chart, this);
				line.rxh(source.line);
			}
			if (source.area != null) {
				area = new chw.AxisLabelStyle(chart, this);
				area.CopyFrom(source.area);
			}
			if (source.shapeFormat != null)
				GetShapeFormat().CopyFrom(source.shapeFormat);
			if (source.fontFormat != null) {
				fontFormat = new App.Formatting2.CellFormat(chart.WorkbookContainer, null, true);
				fontFormat.CopyFrom(source.fontFormat);
			}
			autoFormat = source.autoFormat;
		}
	}
}
