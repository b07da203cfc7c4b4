/*
 * Holds the scale, crossing, tick, gridline, title and shape-area settings of one chart axis, tied
 * to the chart model passed to its constructor. Most sub-objects (label style, gridlines, tick
 * labels, axis line, title, shape areas) are created lazily by their public getters. The matching
 * ...Internal methods return the field as it is, possibly null, so callers can tell an unset part
 * from a set one. Several public setters check their input and clear a matching automatic flag,
 * while the ...Internal setters store the value without either step. Setting Minimum, Maximum or
 * Reference, or first reading TickLabels, raises isDirty. CopyFrom replicates another axis member
 * by member, rebuilding its sub-objects with this axis as owner.
 */
namespace Charting.Axes {
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public class Axis {
        internal System.Collections.ArrayList customValues;
        private bpr.ChartModel2 chartModel;
        private bvf.AxisType axisType;
        internal string captionText;
        internal string altText;
        private brt.AxisFormat format;
        private chw.AxisLabelStyle labelStyle;
        /// <summary>
        /// A double or DateTime once assigned through NumericValue, because ToStoredValue widens
        /// the other numeric types. isBlank decides whether the value counts.
        /// </summary>
        private object numericValue;
        private bool isBlank;
        private bool isDefaultValue;
        private object rawValue;
        private bool isMajorAuto;
        private double majorUnit;
        private bool isMinorAuto;
        private double minorUnit;
        private pi.AreaFormatSource gridlines;
        private azd.AxisBound minimum;
        private azd.AxisBound maximum;
        private amn.AxisReference reference;
        private double crossValue;
        internal bool isCrossAuto;
        private boe.AxisValueMode crossType;
        /// <summary>
        /// Raised by the Minimum, Maximum and Reference setters and by first creation of
        /// TickLabels, and copied as is by CopyFrom.
        /// </summary>
        private bool isDirty;
        private double logBase;
        private bool isLogScale;
        private bool isReversed;
        private bool isBetweenTicks;
        private Charting.Labels2.TickLabels tickLabels;
        private int tickLabelSpacing;
        private bool isTickLabelSpacingAuto;
        private int tickMarkSpacing;
        private p.RecordKind tickLabelPosition;
        private Reporting.ReportLabel axisLine;
        private bool isAxisLineVisible;
        private aq.AxisTitle title;
        internal bool showTitle;
        private ky.AxisDisplayUnit displayUnit;
        private hv.AxisUnitSetting maximumSetting;
        private bool isMaximumAuto;
        private hv.AxisUnitSetting majorUnitSetting;
        private hv.AxisUnitSetting minorUnitSetting;
        private bool isTextAxis;
        private pi.AreaFormatSource majorGridlines;
        private pi.AreaFormatSource minorGridlines;
        private bool isDateAxis;
        private Formatting7.ShapeFormat primaryArea;
        private Formatting7.ShapeFormat secondaryArea;
        private Formatting7.ShapeFormat tertiaryArea;

        /// <summary>
        /// A new axis of the chart with every scale setting automatic: the bounds, the units, the
        /// crossing and the label spacing. visible is what IsTextAxis reports (the image exporter
        /// shows the axis by it): the chart's primary axes start visible, the secondary ones
        /// hidden until a chart type needs them.
        /// </summary>
        internal Axis(bvf.AxisType axisType, bool visible, bpr.ChartModel2 chartModel) {
            this.axisType = axisType;
            this.isTextAxis = visible;
            this.chartModel = chartModel;
            captionText = "";
            altText = "";
            // Both flags start true, so NumericValue and RawValue count as unset until a non-null
            // value is assigned.
            isBlank = true;
            isDefaultValue = true;
            isMajorAuto = true;
            isMinorAuto = true;
            isCrossAuto = true;
            crossType = boe.AxisValueMode.Automatic;
            logBase = 10.0;
            isTickLabelSpacingAuto = true;
            tickLabelSpacing = 1;
            tickMarkSpacing = 1;
            isMaximumAuto = true;
            // Major tick marks outside, no minor ones, labels next to the axis.
            minimum = azd.AxisBound.Outside;
            maximum = azd.AxisBound.None;
            reference = amn.AxisReference.NextToAxis;
        }

        internal bpr.ChartModel2 ChartModel {
            get { return chartModel; }
        }

        internal bvf.AxisType AxisType {
            get { return axisType; }
            set { axisType = value; }
        }

        internal brt.AxisFormat Format {
            get { return format; }
            set { format = value; }
        }

        public chw.AxisLabelStyle LabelStyle {
            get {
                // Built on first read with this axis as owner and then cached. LabelStyleInternal
                // returns null until that happens.
                if (labelStyle == null) labelStyle = new chw.AxisLabelStyle(chartModel, this);
                return labelStyle;
            }
        }

        internal chw.AxisLabelStyle LabelStyleInternal() {
            return labelStyle;
        }

        internal bool IsBlankInternal {
            get { return isBlank; }
        }

        public bool IsBlank {
            get { return isBlank; }
            set { isBlank = value; }
        }

        public object NumericValue {
            get { return numericValue; }
            set {
                // Assignments are ignored unless atbg(5004) returns true. A null only marks the
                // value blank and leaves the previously stored value in numericValue.
                if (!Config2.FeatureFlags.atbg(5004)) return;
                if (value == null) {
                    isBlank = true;
                    return;
                }
                numericValue = ToStoredValue(value, 177302);
                isBlank = false;
            }
        }

        internal void NumericValueInternal(object value) {
            numericValue = value;
        }

        internal void RawValueInternal(object value) {
            rawValue = value;
        }

        public bool IsDefaultValue {
            get { return isDefaultValue; }
            set { isDefaultValue = value; }
        }

        internal bool IsDefaultValueInternal {
            get { return isDefaultValue; }
        }

        public object RawValue {
            get { return rawValue; }
            set {
                // This is the opposite test to NumericValue: assignments are ignored when
                // atbg(5008) returns true. A null sets isDefaultValue and keeps the old rawValue.
                if (Config2.FeatureFlags.atbg(5008)) return;
                if (value == null) {
                    isDefaultValue = true;
                    return;
                }
                rawValue = ToStoredValue(value, 177390);
                isDefaultValue = false;
            }
        }

        /// <summary>
        /// Widens each integer type, float and decimal to double, and passes double and DateTime
        /// through unchanged. For example, (short)7 becomes 7.0 and a DateTime stays a DateTime.
        /// Any other type, such as string or bool, throws a FormulaException whose message is
        /// looked up by messageKey. value must be non-null, and both callers check for null before
        /// calling.
        /// </summary>
        private static object ToStoredValue(object value, int messageKey) {
            switch (Type.GetTypeCode(value.GetType())) {
                case TypeCode.SByte:
                    return (double)(sbyte)value;
                case TypeCode.Byte:
                    return (double)(byte)value;
                case TypeCode.Int16:
                    return (double)(short)value;
                case TypeCode.UInt16:
                    return (double)(ushort)value;
                case TypeCode.Int32:
                    return (double)(int)value;
                case TypeCode.UInt32:
                    return (double)(uint)value;
                case TypeCode.Int64:
                    return (double)(long)value;
                case TypeCode.UInt64:
                    return (double)(ulong)value;
                case TypeCode.Single:
                    return (double)(float)value;
                case TypeCode.Decimal:
                    return (double)(decimal)value;
                case TypeCode.Double:
                case TypeCode.DateTime:
                    return value;
                default:
                    throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidType, Config2.FeatureFlags.atbh(messageKey));
            }
        }

        public bool IsMajorAuto {
            get { return isMajorAuto; }
            set { isMajorAuto = value; }
        }

        internal bool IsMajorAutoInternal {
            get { return isMajorAuto; }
        }

        public double MajorUnit {
            get { return majorUnit; }
            set {
                // Zero and negative values throw. A valid value also switches the unit from
                // automatic to fixed. MajorUnitInternal stores a value with neither the check nor
                // the flag change.
                if (value <= 0d) throw new ArgumentException(Config2.FeatureFlags.atbh(177478));
                majorUnit = value;
                isMajorAuto = false;
            }
        }

        internal void MajorUnitInternal(double value) {
            majorUnit = value;
        }

        public bool IsMinorAuto {
            get { return isMinorAuto; }
            set { isMinorAuto = value; }
        }

        internal bool IsMinorAutoInternal {
            get { return isMinorAuto; }
        }

        public double MinorUnit {
            get { return minorUnit; }
            set {
                // Same rule as MajorUnit. MinorUnitInternal skips both the check and the flag
                // change.
                if (value <= 0d) throw new ArgumentException(Config2.FeatureFlags.atbh(177580));
                minorUnit = value;
                isMinorAuto = false;
            }
        }

        internal void MinorUnitInternal(double value) {
            minorUnit = value;
        }

        public pi.AreaFormatSource Gridlines {
            get {
                // Unlike MajorGridlines and MinorGridlines, a new instance here is returned
                // without a SetVisible(false) call.
                if (gridlines == null) gridlines = new pi.AreaFormatSource(chartModel, this);
                return gridlines;
            }
        }

        internal pi.AreaFormatSource GridlinesInternal() {
            return gridlines;
        }

        public azd.AxisBound Minimum {
            get { return minimum; }
            set {
                minimum = value;
                isDirty = true;
            }
        }

        public azd.AxisBound Maximum {
            get { return maximum; }
            set {
                maximum = value;
                isDirty = true;
            }
        }

        public amn.AxisReference Reference {
            get { return reference; }
            set {
                reference = value;
                isDirty = true;
            }
        }

        public double CrossValue {
            get { return crossValue; }
            set {
                // isCrossAuto is cleared before any check. So a value rejected below still leaves
                // the crossing non-automatic, and on axis types other than Category and Value only
                // this flag changes.
                isCrossAuto = false;
                switch (axisType) {
                    case bvf.AxisType.Category:
                        // For chart types that WindowCollection.IsSpecialCase accepts, a category
                        // axis stores the value unchanged, fractions included.
                        if (App.Windows.WindowCollection.IsSpecialCase(chartModel.GetChartType())) {
                            crossValue = value;
                            crossType = boe.AxisValueMode.Custom;
                            return;
                        }
                        // Otherwise the value is truncated to a category number. For example, 2.7
                        // is stored as 2, while 0.5 (which becomes 0) or 32000 is dropped, leaving
                        // crossValue and crossType as they were.
                        int category = (int)value;
                        if (category >= 1 && category <= 31999) {
                            crossValue = category;
                            crossType = boe.AxisValueMode.Custom;
                        }
                        return;
                    case bvf.AxisType.Value:
                        crossValue = value;
                        crossType = boe.AxisValueMode.Custom;
                        return;
                }
            }
        }

        /// <summary>
        /// Unlike CrossValue there is no axis-type or range check; any value is stored as a custom
        /// crossing.
        /// </summary>
        internal void CrossValueInternal(double value) {
            crossValue = value;
            crossType = boe.AxisValueMode.Custom;
            isCrossAuto = false;
        }

        [Obsolete("Use Aixs.CrossType property instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public boe.AxisValueMode CrossTypeLegacy {
            get { return crossType; }
            set {
                // Only a non-Automatic value clears isCrossAuto. Setting Automatic does not set it
                // back to true.
                crossType = value;
                if (value != boe.AxisValueMode.Automatic) isCrossAuto = false;
            }
        }

        public boe.AxisValueMode CrossType {
            get { return crossType; }
            // Changes only crossType. isCrossAuto is left as it is, unlike CrossTypeLegacy.
            set { crossType = value; }
        }

        internal bool IsDirty {
            get { return isDirty; }
        }

        public double LogBase {
            get { return logBase; }
            set { logBase = value; }
        }

        public bool IsLogScale {
            get { return isLogScale; }
            set { isLogScale = value; }
        }

        public bool IsReversed {
            get { return isReversed; }
            set { isReversed = value; }
        }

        public bool IsBetweenTicks {
            get { return isBetweenTicks; }
            set { isBetweenTicks = value; }
        }

        public Charting.Labels2.TickLabels TickLabels {
            get {
                // Only the first read, which creates the tick labels, marks the axis dirty.
                if (tickLabels == null) {
                    tickLabels = new Charting.Labels2.TickLabels(this);
                    isDirty = true;
                }
                return tickLabels;
            }
        }

        internal Charting.Labels2.TickLabels TickLabelsInternal() {
            return tickLabels;
        }

        public int TickLabelSpacing {
            get { return tickLabelSpacing; }
            set {
                // Values outside 1 to 31999 throw. A valid value also turns automatic label
                // spacing off.
                if (value < 1 || value > 31999) throw new ArgumentException(Config2.FeatureFlags.atbh(177682));
                tickLabelSpacing = value;
                isTickLabelSpacingAuto = false;
            }
        }

        internal void TickLabelSpacingInternal(int value) {
            tickLabelSpacing = value;
        }

        internal bool IsTickLabelSpacingAuto {
            get { return isTickLabelSpacingAuto; }
            set { isTickLabelSpacingAuto = value; }
        }

        public int TickMarkSpacing {
            get { return tickMarkSpacing; }
            set {
                // Same range as TickLabelSpacing, but an out-of-range value is silently ignored
                // instead of throwing.
                if (value >= 1 && value <= 31999) tickMarkSpacing = value;
            }
        }

        public p.RecordKind TickLabelPosition {
            get { return tickLabelPosition; }
            set {
                // Setting the current value does nothing. None discards the axis line object.
                // Moving away from None creates a fresh ReportLabel only when the line is flagged
                // visible, so the discarded object is not brought back.
                if (tickLabelPosition == value) return;
                if (value == p.RecordKind.None) {
                    axisLine = null;
                    tickLabelPosition = value;
                    return;
                }
                if (tickLabelPosition == p.RecordKind.None && isAxisLineVisible) axisLine = new Reporting.ReportLabel(this);
                tickLabelPosition = value;
            }
        }

        public Reporting.ReportLabel AxisLine {
            get {
                // Creates the line whatever IsAxisLineVisible says, so reading this property alone
                // gives a non-null line.
                if (axisLine == null) axisLine = new Reporting.ReportLabel(this);
                return axisLine;
            }
        }

        internal Reporting.ReportLabel AxisLineInternal() {
            return axisLine;
        }

        public bool IsAxisLineVisible {
            get { return isAxisLineVisible; }
            set {
                // Turning visibility on creates a line if none exists. Turning it off keeps the
                // existing object.
                if (value && axisLine == null) axisLine = new Reporting.ReportLabel(this);
                isAxisLineVisible = value;
            }
        }

        internal void IsAxisLineVisibleInternal(bool value) {
            isAxisLineVisible = value;
        }

        internal aq.AxisTitle TitleInternal() {
            return title;
        }

        public aq.AxisTitle Title {
            get {
                // On first read, a value-axis title is rotated 90 degrees, and every new title
                // gets a hidden line and a transparent fill. Later reads return the same object
                // without redoing these steps.
                if (title == null) {
                    title = new aq.AxisTitle(this);
                    if (axisType == bvf.AxisType.Value) title.SetRotationAngle(90);
                    title.GetLine().SetVisible(false);
                    title.GetArea().SetFillMode(bzr.FillMode2.Transparent);
                }
                return title;
            }
        }

        public ky.AxisDisplayUnit DisplayUnit {
            get { return displayUnit; }
            set { displayUnit = value; }
        }

        public hv.AxisUnitSetting MaximumSetting {
            get { return maximumSetting; }
            set {
                // Assigning a setting turns the automatic maximum off. MaximumSettingInternal
                // stores a setting without that.
                maximumSetting = value;
                isMaximumAuto = false;
            }
        }

        internal void MaximumSettingInternal(hv.AxisUnitSetting value) {
            maximumSetting = value;
        }

        internal bool IsMaximumAuto {
            get { return isMaximumAuto; }
            set { isMaximumAuto = value; }
        }

        public hv.AxisUnitSetting MajorUnitSetting {
            get { return majorUnitSetting; }
            set {
                majorUnitSetting = value;
                isMajorAuto = false;
                // A fresh axis has majorUnit 0, so assigning a setting makes the unit 1. An
                // earlier explicit unit such as 5 is kept.
                if (majorUnit == 0d) majorUnit = 1d;
            }
        }

        internal void MajorUnitSettingInternal(hv.AxisUnitSetting value) {
            majorUnitSetting = value;
        }

        public hv.AxisUnitSetting MinorUnitSetting {
            get { return minorUnitSetting; }
            set {
                minorUnitSetting = value;
                isMinorAuto = false;
                // Same as MajorUnitSetting: a unit still at 0 becomes 1, and automatic minor units
                // are turned off.
                if (minorUnit == 0d) minorUnit = 1d;
            }
        }

        internal void MinorUnitSettingInternal(hv.AxisUnitSetting value) {
            minorUnitSetting = value;
        }

        public bool IsTextAxis {
            get { return isTextAxis; }
            set { isTextAxis = value; }
        }

        internal void CopyFrom(Axis source, Display2.DisplayState state) {
            // Does nothing unless atbg(5012) returns true. Plain fields are copied directly.
            // Sub-objects are rebuilt with this axis as owner and with this axis's own chartModel,
            // which is not copied, then filled from the source. A sub-object the source lacks is
            // set to null here, except the three shape areas at the end.
            if (!Config2.FeatureFlags.atbg(5012)) return;
            axisType = source.axisType;
            // The Gridlines getter reuses this axis's instance or creates one, and rxh then fills
            // it from the source's gridlines.
            if (source.gridlines != null) Gridlines.rxh(source.gridlines); else gridlines = null;
            isDateAxis = source.isDateAxis;
            isTextAxis = source.isTextAxis;
            rawValue = source.rawValue;
            numericValue = source.numericValue;
            majorUnit = source.majorUnit;
            minorUnit = source.minorUnit;
            isMajorAuto = source.isMajorAuto;
            isMinorAuto = source.isMinorAuto;
            isBlank = source.isBlank;
            isDefaultValue = source.isDefaultValue;
            minimum = source.minimum;
            maximum = source.maximum;
            // isDirty is taken from the source rather than raised by the copy.
            isDirty = source.isDirty;
            reference = source.reference;
            crossValue = source.crossValue;
            crossType = source.crossType;
            isLogScale = source.isLogScale;
            logBase = source.logBase;
            isReversed = source.isReversed;
            isBetweenTicks = source.isBetweenTicks;
            // A new TickLabels owned by this axis is filled by TickLabels.CopyFrom, which builds
            // its own font instead of sharing the source's.
            if (source.tickLabels != null) {
                tickLabels = new Charting.Labels2.TickLabels(this);
                tickLabels.CopyFrom(source.tickLabels);
            } else tickLabels = null;
            tickLabelSpacing = source.tickLabelSpacing;
            tickMarkSpacing = source.tickMarkSpacing;
            tickLabelPosition = source.tickLabelPosition;
            isAxisLineVisible = source.isAxisLineVisible;
            // The AxisLine getter reuses this axis's line or creates one before copying into it.
            if (source.axisLine != null) AxisLine.CopyFrom(source.axisLine); else axisLine = null;
            if (source.title != null) {
                title = new aq.AxisTitle(this);
                title.CopyFrom(source.title, state);
            } else title = null;
            displayUnit = source.displayUnit;
            maximumSetting = source.maximumSetting;
            isMaximumAuto = source.isMaximumAuto;
            majorUnitSetting = source.majorUnitSetting;
            minorUnitSetting = source.minorUnitSetting;
            if (source.majorGridlines != null) {
                // Built directly, skipping the SetVisible(false) call that the MajorGridlines getter
                // makes on a new instance.
                majorGridlines = new pi.AreaFormatSource(chartModel, this);
                majorGridlines.rxh(source.majorGridlines);
            } else majorGridlines = null;
            // Minor gridlines go through the getter, so a newly built instance gets
            // SetVisible(false) before rxh runs.
            if (source.minorGridlines != null) MinorGridlines.rxh(source.minorGridlines); else minorGridlines = null;
            // The three shape areas are replaced only when the source has them. If the source
            // lacks one, whatever this axis already held is kept.
            if (source.primaryArea != null) {
                primaryArea = new Formatting7.ShapeFormat(chartModel, this, avz.AnnotationSlot.Primary);
                primaryArea.CopyFrom(source.primaryArea);
            }
            if (source.secondaryArea != null) {
                secondaryArea = new Formatting7.ShapeFormat(chartModel, this, avz.AnnotationSlot.Secondary);
                secondaryArea.CopyFrom(source.secondaryArea);
            }
            if (source.tertiaryArea != null) {
                tertiaryArea = new Formatting7.ShapeFormat(chartModel, this, avz.AnnotationSlot.Tertiary);
                tertiaryArea.CopyFrom(source.tertiaryArea);
            }
        }

        internal pi.AreaFormatSource MajorGridlinesInternal() {
            return majorGridlines;
        }

        /// <summary>
        /// Replaces the major gridlines directly, without the SetVisible(false) call that the
        /// public getter makes.
        /// </summary>
        internal void MajorGridlinesInternal(pi.AreaFormatSource value) {
            majorGridlines = value;
        }

        public pi.AreaFormatSource MajorGridlines {
            // On first creation the gridlines get SetVisible(false) before they are returned.
            get {
                if (majorGridlines == null) {
                    majorGridlines = new pi.AreaFormatSource(chartModel, this);
                    majorGridlines.SetVisible(false);
                }
                return majorGridlines;
            }
        }

        internal pi.AreaFormatSource MinorGridlinesInternal() {
            return minorGridlines;
        }

        internal void MinorGridlinesInternal(pi.AreaFormatSource value) {
            minorGridlines = value;
        }

        public pi.AreaFormatSource MinorGridlines {
            get {
                if (minorGridlines == null) {
                    minorGridlines = new pi.AreaFormatSource(chartModel, this);
                    minorGridlines.SetVisible(false);
                }
                return minorGridlines;
            }
        }

        internal bool IsPrimaryAxis {
            // Compares reference identity against the chart model's category axis (GetCategoryAxis) or value
            // axis (GetValueAxis). Any other axis type always counts as primary.
            get {
                switch (axisType) {
                    case bvf.AxisType.Category:
                        return (object)chartModel.GetCategoryAxis() == (object)this;
                    case bvf.AxisType.Value:
                        return (object)chartModel.GetValueAxis() == (object)this;
                    default:
                        return true;
                }
            }
        }

        public bool IsDateAxis {
            get { return isDateAxis; }
            set { isDateAxis = value; }
        }

        internal Formatting7.ShapeFormat PrimaryArea {
            get {
                // Each shape area is created on first read with its own AnnotationSlot and then
                // cached.
                if (primaryArea == null) primaryArea = new Formatting7.ShapeFormat(chartModel, this, avz.AnnotationSlot.Primary);
                return primaryArea;
            }
        }

        internal Formatting7.ShapeFormat SecondaryArea {
            get {
                if (secondaryArea == null) secondaryArea = new Formatting7.ShapeFormat(chartModel, this, avz.AnnotationSlot.Secondary);
                return secondaryArea;
            }
        }

        internal Formatting7.ShapeFormat TertiaryArea {
            get {
                if (tertiaryArea == null) tertiaryArea = new Formatting7.ShapeFormat(chartModel, this, avz.AnnotationSlot.Tertiary);
                return tertiaryArea;
            }
        }

        // The names the chart map importer uses (MapXmlImport.MapImporter): the gridlines, the
        // reference, the tick labels, the title and the major gridlines.
        internal pi.AreaFormatSource GetGridlines() {
            return Gridlines;
        }

        internal void SetReference(amn.AxisReference value) {
            Reference = value;
        }

        internal Charting.Labels2.TickLabels GetTickLabels() {
            return TickLabels;
        }

        internal aq.AxisTitle GetTitle() {
            return Title;
        }

        internal pi.AreaFormatSource GetMajorGridlines() {
            return MajorGridlines;
        }
    }
}
