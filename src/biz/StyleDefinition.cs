using System.Drawing;

namespace biz
{
	/// <summary>
	/// A style read from a map layer: its action, colours, line, fill and border options, the
	/// font made for its fill (qxk, after method_22 gives it a workbook), text and arrow settings
	/// and the other options of its style element. Getters and setters come in pairs over one
	/// field each; a value that was never read keeps its default.
	/// </summary>
	internal class StyleDefinition
	{
		private string action;
		private ckw.ActionCode kind;
		private Color imageColor;
		private Color linkColor;
		private bool lineStyle;
		private bool fillStyle;
		private string imageKey;
		private fr.BorderStyle2 border;
		private string imageY;
		private string imageX;
		private ls.CapStyle capStyle = (ls.CapStyle)6;
		private string uploadTime;
		private App.Formatting2.CellFormat font;
		private bool textShape;
		private bool notEditable;
		private cfu.CfuKind layout;
		private int size;
		private bool noFill;
		private double createTime;
		private double pathLength;
		private bdb.DataKind distance = (bdb.DataKind)8;
		private string nameRef;
		private bool rotatable;
		private bool linePath;
		private bas.DisplayKind legend;
		private amn.AxisReference textGap;
		private bool isLine;
		private string licenseType;

		internal string method_0() { return this.action; }

		internal void method_1(string value) { this.action = value; }

		/// <summary>
		/// The chart kind the layer's object is made with (WindowCollection.tfp/tfq); nothing in
		/// the layer sets it, so it stays (ActionCode)0.
		/// </summary>
		internal ckw.ActionCode method_2() { return this.kind; }

		internal Color method_3() { return this.imageColor; }

		internal void method_4(Color value) { this.imageColor = value; }

		internal Color method_5() { return this.linkColor; }

		internal void method_6(Color value) { this.linkColor = value; }

		internal bool method_7() { return this.lineStyle; }

		internal void method_8(bool value) { this.lineStyle = value; }

		internal bool method_9() { return this.fillStyle; }

		internal void method_10(bool value) { this.fillStyle = value; }

		internal string method_11() { return this.imageKey; }

		internal void method_12(string value) { this.imageKey = value; }

		internal fr.BorderStyle2 method_13() { return this.border; }

		internal void method_14(fr.BorderStyle2 value) { this.border = value; }

		internal string method_15() { return this.imageY; }

		internal void method_16(string value) { this.imageY = value; }

		internal void method_17(string value) { this.imageX = value; }

		/// <summary>
		/// The cap style; (CapStyle)6 when none was read.
		/// </summary>
		internal ls.CapStyle method_18() { return this.capStyle; }

		internal void method_19(ls.CapStyle value) { this.capStyle = value; }

		internal string method_20() { return this.uploadTime; }

		internal void method_21(string value) { this.uploadTime = value; }

		/// <summary>
		/// Gives the style a font of its own in the workbook; qxk returns it.
		/// </summary>
		internal void method_22(Runtime2.Workbook2 workbook)
		{
			this.font = new App.Formatting2.CellFormat(workbook, null);
		}

		internal void method_23(bool value) { this.textShape = value; }

		internal bool method_24() { return this.notEditable; }

		internal void method_25(bool value) { this.notEditable = value; }

		internal cfu.CfuKind method_26() { return this.layout; }

		internal void method_27(cfu.CfuKind value) { this.layout = value; }

		internal int method_28() { return this.size; }

		internal void method_29(int value) { this.size = value; }

		internal bool method_30() { return this.noFill; }

		internal void method_31(bool value) { this.noFill = value; }

		internal double method_32() { return this.createTime; }

		internal void method_33(double value) { this.createTime = value; }

		internal double method_34() { return this.pathLength; }

		internal void method_35(double value) { this.pathLength = value; }

		/// <summary>
		/// The distance from the path; (DataKind)8 when none was read.
		/// </summary>
		internal bdb.DataKind method_36() { return this.distance; }

		internal void method_37(bdb.DataKind value) { this.distance = value; }

		internal string method_38() { return this.nameRef; }

		internal void method_39(string value) { this.nameRef = value; }

		internal bool method_40() { return this.rotatable; }

		internal void method_41(bool value) { this.rotatable = value; }

		internal bool method_42() { return this.linePath; }

		internal void method_43(bool value) { this.linePath = value; }

		internal bas.DisplayKind method_44() { return this.legend; }

		internal void method_45(bas.DisplayKind value) { this.legend = value; }

		internal amn.AxisReference method_46() { return this.textGap; }

		internal void method_47(amn.AxisReference value) { this.textGap = value; }

		internal bool qxf() { return this.textShape; }

		internal void qxg(bool value) { this.isLine = value; }

		internal string qxh() { return this.licenseType; }

		internal void qxi(string value) { this.licenseType = value; }

		internal string qxj() { return this.imageX; }

		internal App.Formatting2.CellFormat qxk() { return this.font; }

		internal bool qxl() { return this.isLine; }
	}
}
