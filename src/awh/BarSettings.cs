namespace awh {
	/// <summary>
	/// A data bar conditional format: the values the shortest and the longest bar stand for, the
	/// bar lengths in percent of the cell, the colours, and the options of the extended form
	/// (gradient, border, direction, axis, negative bars).
	/// </summary>
	public class BarSettings {
		private Metadata7.Workbook2 workbook;
		private App.Spreadsheet2.CellValue owner;
		private int minLength = 10;
		private int maxLength = 90;
		private bool showValue = true;
		private bnc.DataBarGradient gradient = bnc.DataBarGradient.Open;
		private jf.AlignmentKind direction;
		private axv.AxvKind axisPosition;
		private Fills.ColorChoice fillColor = new Fills.ColorChoice(true);
		private Fills.ColorChoice axisColor = new Fills.ColorChoice(true);
		private BarBorder border = new BarBorder();
		private NegativeBarFormat negative = new NegativeBarFormat();

		/// <summary>
		/// The value of the shortest bar.
		/// </summary>
		internal App.Charting.Data.CellData klp;

		/// <summary>
		/// The value of the longest bar.
		/// </summary>
		internal App.Charting.Data.CellData klq;

		internal BarSettings(Metadata7.Workbook2 workbook, App.Spreadsheet2.CellValue owner) {
			this.workbook = workbook;
			this.owner = owner;
		}

		/// <summary>
		/// A new rule whose bars run from the lowest to the highest value.
		/// </summary>
		internal static BarSettings CreateDefault(Metadata7.Workbook2 workbook, App.Spreadsheet2.CellValue owner) {
			BarSettings bar = new BarSettings(workbook, owner);
			bar.klp = new App.Charting.Data.CellData(owner, btf.BtfKind.Min, null);
			bar.klq = new App.Charting.Data.CellData(owner, btf.BtfKind.Max, null);
			return bar;
		}

		internal App.Charting.Data.CellData GetMinimum() => klp;

		internal App.Charting.Data.CellData GetMaximum() => klq;

		internal App.Charting.Data.CellData Minimum => klp;

		internal App.Charting.Data.CellData Maximum => klq;

		/// <summary>
		/// The length of the shortest bar in percent of the cell width.
		/// </summary>
		internal int GetMinLength() => minLength;

		internal void SetMinLength(int value) {
			minLength = value;
		}

		/// <summary>
		/// The length of the longest bar in percent of the cell width.
		/// </summary>
		internal int GetMaxLength() => maxLength;

		internal void SetMaxLength(int value) {
			maxLength = value;
		}

		/// <summary>
		/// True when the cell value is shown beside the bar.
		/// </summary>
		internal bool IsValueShown() => showValue;

		internal void SetValueShown(bool value) {
			showValue = value;
		}

		internal bnc.DataBarGradient GetGradient() => gradient;

		internal void SetGradient(bnc.DataBarGradient value) {
			gradient = value;
		}

		internal jf.AlignmentKind GetDirection() => direction;

		internal void SetDirection(jf.AlignmentKind value) {
			direction = value;
		}

		internal axv.AxvKind GetAxisPosition() => axisPosition;

		internal void SetAxisPosition(axv.AxvKind value) {
			axisPosition = value;
		}

		internal Fills.ColorChoice GetFillColor() => fillColor;

		internal void SetFillColor(Fills.ColorChoice value) {
			fillColor.CopyFrom(value);
		}

		internal System.Drawing.Color GetResolvedFillColor() => fillColor.ToColor(workbook);

		/// <summary>
		/// The colour of the axis between negative and positive bars.
		/// </summary>
		internal Fills.ColorChoice GetAxisColor() => axisColor;

		internal void SetAxisColor(Fills.ColorChoice value) {
			axisColor.CopyFrom(value);
		}

		internal BarBorder GetBorder() => border;

		internal NegativeBarFormat GetNegativeFormat() => negative;

		/// <summary>
		/// Copies source, its values moved by rowOffset and columnOffset as the rule is copied.
		/// </summary>
		internal void CopyFrom(BarSettings source, Display2.DisplayState state, int rowOffset, int columnOffset) {
			if (source.klp != null) {
				klp = new App.Charting.Data.CellData(owner);
				klp.CopyFrom(source.klp, source.workbook.Worksheets(), workbook.Worksheets(), state, rowOffset, columnOffset);
			}
			if (source.klq != null) {
				klq = new App.Charting.Data.CellData(owner);
				klq.CopyFrom(source.klq, source.workbook.Worksheets(), workbook.Worksheets(), state, rowOffset, columnOffset);
			}
			minLength = source.minLength;
			maxLength = source.maxLength;
			showValue = source.showValue;
			gradient = source.gradient;
			direction = source.direction;
			axisPosition = source.axisPosition;
			fillColor.CopyFrom(source.fillColor);
			axisColor.CopyFrom(source.axisColor);
			border.CopyFrom(source.border);
			negative.CopyFrom(source.negative);
		}
	}
}
