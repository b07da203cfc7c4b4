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
		private bnc.dby gradient = bnc.dby.Open;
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
		internal static BarSettings kmo(Metadata7.Workbook2 workbook, App.Spreadsheet2.CellValue owner) {
			BarSettings bar = new BarSettings(workbook, owner);
			bar.klp = new App.Charting.Data.CellData(owner, btf.BtfKind.Min, null);
			bar.klq = new App.Charting.Data.CellData(owner, btf.BtfKind.Max, null);
			return bar;
		}

		internal App.Charting.Data.CellData kmp() => klp;

		internal App.Charting.Data.CellData kmq() => klq;

		internal App.Charting.Data.CellData Minimum => klp;

		internal App.Charting.Data.CellData Maximum => klq;

		/// <summary>
		/// The length of the shortest bar in percent of the cell width.
		/// </summary>
		internal int kmv() => minLength;

		internal void kmw(int value) {
			minLength = value;
		}

		/// <summary>
		/// The length of the longest bar in percent of the cell width.
		/// </summary>
		internal int kmx() => maxLength;

		internal void kmy(int value) {
			maxLength = value;
		}

		/// <summary>
		/// True when the cell value is shown beside the bar.
		/// </summary>
		internal bool kmz() => showValue;

		internal void kna(bool value) {
			showValue = value;
		}

		internal bnc.dby kmh() => gradient;

		internal void kmi(bnc.dby value) {
			gradient = value;
		}

		internal jf.AlignmentKind kmj() => direction;

		internal void kmk(jf.AlignmentKind value) {
			direction = value;
		}

		internal axv.AxvKind kmf() => axisPosition;

		internal void kmg(axv.AxvKind value) {
			axisPosition = value;
		}

		internal Fills.ColorChoice GetFillColor() => fillColor;

		internal void method_5(Fills.ColorChoice value) {
			fillColor.CopyFrom(value);
		}

		internal System.Drawing.Color kmt() => fillColor.ToColor(workbook);

		/// <summary>
		/// The colour of the axis between negative and positive bars.
		/// </summary>
		internal Fills.ColorChoice method_0() => axisColor;

		internal void method_1(Fills.ColorChoice value) {
			axisColor.CopyFrom(value);
		}

		internal BarBorder kml() => border;

		internal NegativeBarFormat kmm() => negative;

		/// <summary>
		/// Copies source, its values moved by rowOffset and columnOffset as the rule is copied.
		/// </summary>
		internal void kmn(BarSettings source, Display2.DisplayState state, int rowOffset, int columnOffset) {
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
