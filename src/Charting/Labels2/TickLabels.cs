/*
 * Holds the font, rotation, number format, offset and background mode of one axis's tick labels,
 * and reaches the chart model and workbook through the owning Axis. The font is built lazily by
 * TextFormatter. When StyleIndex is -1 it comes from the chart area font, otherwise from the
 * workbook format at that index. It carries a PlacementInfo tag tied to font auto-scaling. The
 * number format is kept either as FormatText or as an index from 0 to 58, and setting either one
 * unlinks the format. CopyFrom duplicates another instance and turns its font into a private copy.
 */
namespace Charting.Labels2 {
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public class TickLabels {
        private Charting.Axes.Axis owner;
        private App.Formatting2.CellFormat labelFont;
        private int styleIndex;
        private bool isAutoScaleFont;
        private bom.AxisPositionKind backgroundMode;
        private int rotationAngle;
        private bool isRotationAuto;
        private string formatText;
        private int numberFormatIndex;
        private bool isNumberFormatLinked;
        private int labelOffset;
        private jf.AlignmentKind textFormat;

        internal TickLabels(Charting.Axes.Axis axis) {
            // StyleIndex -1 selects the chart-area font path in TextFormatter. Auto-scaling
            // follows the chart area when one exists and is otherwise on.
            styleIndex = -1;
            isAutoScaleFont = true;
            isRotationAuto = true;
            isNumberFormatLinked = true;
            labelOffset = 100;
            owner = axis;
            if (axis.ChartModel.GetChartArea() != null) isAutoScaleFont = axis.ChartModel.GetChartArea().AutoScaleFont;
        }

        public App.Formatting2.CellFormat TextFormatter {
            get {
                // When atbg(5016) returns true, or the font already exists, the field is returned
                // as is, which may be null under that flag. Otherwise a size-10 font is built once
                // and cached.
                if (Config2.FeatureFlags.atbg(5016) || labelFont != null) return labelFont;
                labelFont = new App.Formatting2.CellFormat(owner.ChartModel.GetWorkbook(), (object)null, true);
                labelFont.SetWholeFontSize(10);
                // With no style index the chart-level font, if any, is copied, and it gets a fresh
                // placement tag only when auto-scaling is on.
                if (styleIndex == -1) {
                    if (owner.ChartModel.GetChartArea() != null) labelFont.CopyFrom(owner.ChartModel.GetChartArea().Font);
                    if (IsAutoScaleFont) labelFont.SetTag(new Packets.Placement.PlacementInfo(owner.ChartModel, labelFont.GetFontSizeRounded(), true));
                    return labelFont;
                }
                // With a style index, the workbook format is copied and made opaque. The tag gets
                // a new PlacementInfo copied from the one the chart model finds for that index, so
                // the label's tag is not that same object.
                labelFont.CopyFrom(owner.ChartModel.GetWorkbook().GetFormat(styleIndex));
                labelFont.Appearance.SetOpaque(true);
                Packets.Placement.PlacementInfo placement = owner.ChartModel.FindSeriesFormat(styleIndex);
                if (placement != null) {
                    Packets.Placement.PlacementInfo copy = new Packets.Placement.PlacementInfo(placement.Source, 0, false);
                    copy.CopyFrom(placement);
                    labelFont.SetTag(copy);
                }
                return labelFont;
            }
        }

        internal App.Formatting2.CellFormat TextFormatterInternal() {
            // Builds nothing. Before TextFormatter has run with a style index set, it returns the
            // workbook's GetFormat result for that index instead of a private font.
            if (labelFont == null && styleIndex != -1) return owner.ChartModel.GetWorkbook().GetFormat(styleIndex);
            return labelFont;
        }

        internal int StyleIndex {
            get { return styleIndex; }
            set { styleIndex = value; }
        }

        public bool IsAutoScaleFont {
            get { return isAutoScaleFont; }
            set {
                // Turning auto-scaling on tags an existing font with a new PlacementInfo. With no
                // font yet, only the flag changes, and TextFormatter adds the tag when it builds
                // the font. Turning it off goes through TextFormatter, which may build the font
                // (tagging it while the flag is still true) just before the tag is cleared.
                if (isAutoScaleFont == value) return;
                if (value) {
                    if (labelFont != null) labelFont.SetTag(new Packets.Placement.PlacementInfo(owner.ChartModel, labelFont.GetFontSizeRounded(), true));
                } else TextFormatter.SetTag(null);
                isAutoScaleFont = value;
            }
        }

        internal void IsAutoScaleFontInternal(bool value) {
            isAutoScaleFont = value;
        }

        public bom.AxisPositionKind BackgroundMode {
            get { return backgroundMode; }
            set { backgroundMode = value; }
        }

        [Obsolete("Use TickLabels.BackgroundMode property instead.")]
        public bom.AxisPositionKind BackgroundModeLegacy {
            get { return backgroundMode; }
            set { backgroundMode = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("Use TickLabels.RotationAngle property instead.")]
        public int RotationAngleLegacy {
            get { return rotationAngle; }
            set {
                // The valid range is -90 to 90 plus the single value 255. Any other value throws
                // an ArgumentException here, whereas RotationAngle throws a FormulaException.
                if ((value < -90 || value > 90) && value != 255)
                    throw new ArgumentException(Config2.FeatureFlags.atbh(177806));
                rotationAngle = value;
                isRotationAuto = false;
            }
        }

        public int RotationAngle {
            get { return rotationAngle; }
            set {
                if ((value < -90 || value > 90) && value != 255)
                    throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, Config2.FeatureFlags.atbh(177868));
                rotationAngle = value;
                isRotationAuto = false;
            }
        }

        /// <summary>
        /// Stores the angle with no range check, but still turns automatic rotation off.
        /// </summary>
        internal void RotationAngleInternal(int value) {
            rotationAngle = value;
            isRotationAuto = false;
        }

        internal bool IsRotationAuto {
            get { return isRotationAuto; }
        }

        // The font and the rotation under the names the chart map importer uses.
        internal App.Formatting2.CellFormat GetTextFormatter() {
            return TextFormatter;
        }

        internal void SetRotationAngle(int value) {
            RotationAngle = value;
        }

        public string FormatText {
            get { return formatText; }
            set {
                // Custom text resets the index to 0 and unlinks the format.
                numberFormatIndex = 0;
                formatText = value;
                isNumberFormatLinked = false;
            }
        }

        public int NumberFormatIndex {
            get {
                // The setter stores any value, but reads map anything outside 0 to 58 to 0. For
                // example, after setting 60, this returns 0 and NumberFormatIndexInternal returns
                // 60. Only an in-range value clears FormatText.
                if (numberFormatIndex >= 0 && numberFormatIndex < 59) return numberFormatIndex;
                return 0;
            }
            set {
                if (value < 59 && value >= 0) {
                    formatText = null;
                    numberFormatIndex = value;
                } else numberFormatIndex = value;
                IsNumberFormatLinked = false;
            }
        }

        internal int NumberFormatIndexInternal() {
            return numberFormatIndex;
        }

        internal void NumberFormatIndexInternal(int value) {
            numberFormatIndex = value;
        }

        public bool IsNumberFormatLinked {
            get { return isNumberFormatLinked; }
            set { isNumberFormatLinked = value; }
        }

        public int LabelOffset {
            get { return labelOffset; }
            set {
                // Offsets from 0 to 1000 are accepted, and anything else throws. The constructor
                // starts it at 100.
                if (value < 0 || value > 1000) throw new ArgumentException(Config2.FeatureFlags.atbh(177930));
                labelOffset = value;
            }
        }

        public jf.AlignmentKind TextFormat {
            get { return textFormat; }
            set { textFormat = value; }
        }

        internal void CopyFrom(TickLabels source) {
            // Skipped when atbg(5020) returns true. styleIndex is reset to -1 and the font is
            // copied out of source.TextFormatter, so the copy no longer depends on a workbook
            // style. Reading the source's TextFormatter may itself build the source's font. The
            // placement tag is copied only while the source auto-scales.
            if (Config2.FeatureFlags.atbg(5020)) return;
            isAutoScaleFont = source.isAutoScaleFont;
            styleIndex = -1;
            if (source.labelFont == null && source.styleIndex == -1) {
                labelFont = null;
            } else {
                labelFont = new App.Formatting2.CellFormat(owner.ChartModel.GetWorkbook(), (object)null, true);
                labelFont.CopyFrom(source.TextFormatter);
                if (source.TextFormatter.GetTag() != null && source.isAutoScaleFont) {
                    Packets.Placement.PlacementInfo sourcePlacement = (Packets.Placement.PlacementInfo)source.TextFormatter.GetTag();
                    Packets.Placement.PlacementInfo placement = new Packets.Placement.PlacementInfo(owner.ChartModel, 0, false);
                    placement.CopyFrom(sourcePlacement);
                    labelFont.SetTag(placement);
                }
            }
            formatText = source.formatText;
            numberFormatIndex = source.numberFormatIndex;
            isNumberFormatLinked = source.isNumberFormatLinked;
            rotationAngle = source.rotationAngle;
            isRotationAuto = source.isRotationAuto;
            labelOffset = source.labelOffset;
            backgroundMode = source.backgroundMode;
        }
    }
}
